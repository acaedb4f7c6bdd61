using System;
using System.Collections.Generic;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Engine
{
    /// <summary>Waiting for what the engine raises on its own threads, and the host's login UI.</summary>
    static class Engine
    {
        public static readonly TimeSpan Patience = TimeSpan.FromSeconds(15);

        public static async Task Until(Func<bool> done)
        {
            var end = DateTime.UtcNow + Patience;
            while (!done() && DateTime.UtcNow < end)
                await Task.Delay(50);
            Assert.True(done());
        }

        public static async Task<T> Within<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(Patience)));
            return await task;
        }

        /// <summary>The first LoginStateChanged with the given state.</summary>
        public static Task<LoginStateChangedArgs> NextLoginState(this FtmCloudSyncService service, bool isLoggedIn)
        {
            var raised = new TaskCompletionSource<LoginStateChangedArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            service.LoginStateChanged += (s, e) =>
            {
                if (e.IsLoggedIn == isLoggedIn)
                    raised.TrySetResult(e);
            };
            return raised.Task;
        }

        /// <summary>
        /// Waits until the engine's notification client has subscribed the user's topics: they are subscribed
        /// together, so once a user message gets through, the others do too.
        /// </summary>
        public static async Task UserTopicsSubscribed(this FtmCloudSyncService service)
        {
            var userChanged = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler handler = (s, e) => userChanged.TrySetResult();
            service.CloudStateReporter.UserChanged += handler;
            try
            {
                await Until(() =>
                {
                    TestCloud.State.Publish($"tv/{service.Id}/user", CloudStandIn.MqttBroker.Message("tv:user:updated", new { }));
                    return userChanged.Task.Wait(200);
                });
            }
            finally
            {
                service.CloudStateReporter.UserChanged -= handler;
            }
        }

        /// <summary>A user registered through the engine (not signed in).</summary>
        public static async Task<string> Register(this FtmCloudSyncService service, string prefix)
        {
            _ = TestCloud.Server;
            var email = TestCloud.NewEmail(prefix);
            await service.SSORegisterAsync(email, "Ann", "Lee", TestCloud.Password, new DateTime(1970, 1, 2), "US", null, null, "en");
            return email;
        }
    }

    /// <summary>The host's login UI: records what the engine asks of it; a sign-in it is asked for uses the given account.</summary>
    class LoginUi : ICloudSyncLoginUiService
    {
        public string Email;
        public string Password = TestCloud.Password;
        public int GuestLogins;
        public int Logins;

        public Task LogoutTreeVault() => Task.CompletedTask;

        public void LoginWindowTreeVault()
        {
        }

        public async Task Login(ILoginDelegate loginDelegate)
        {
            Interlocked.Increment(ref Logins);
            if (Email == null)
                return;
            var password = new SecureString();
            foreach (var c in Password)
                password.AppendChar(c);
            await loginDelegate.Login(Email, password, CancellationToken.None);
        }

        public Task ProcessUserHasBeenLockedByNOKError(string email) => Task.CompletedTask;

        public void ProcessGuestUserLogin() => Interlocked.Increment(ref GuestLogins);
    }
}
