/*
 * Drives FtmCloudSyncService the way the host does (register, sign in by password or saved token,
 * sign out, be signed out by the cloud) and checks the engine's state together with the cloud's
 * records. A sign-in sets one OAuth2SessionService as the auth service of the default SSO,
 * FTMCloud, FTMWeather and AlbumWalkGallery client configurations. It also saves the tokens
 * through TV_RegistryTokenDataService, and a later service instance reads them at start-up.
 * AssertSignedOut checks that signing out clears all four and the saved refresh token. These
 * configurations are process-wide defaults, so the offline test puts the SSO base path back in a
 * finally block.
 */
using System;
using System.Security;
using System.Threading.Tasks;
using CloudStandIn;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Services;
using WebServiceProxies.TreeVault;
using Xunit;

namespace Sync.JALTALOR.Tests.Engine
{
    /// <summary>Register, sign in, sign in again at start-up, sign out and being signed out by the cloud, through the engine as the host creates it.</summary>
    public class SignInTests
    {
        /// <summary>
        /// Builds a SecureString one character at a time for the sign-in overload that takes one.
        /// </summary>
        static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
                secure.AppendChar(c);
            return secure;
        }

        [Fact]
        public async Task RegisterMakesTheUserInTheSignInService()
        {
            using (var service = new FtmCloudSyncService(null))
            {
                // Registering makes the user in the cloud but does not sign him in.
                var email = await service.Register("reg");

                var user = TestCloud.State.Users[email];
                // The names come from the Register helper, which always passes Ann Lee and
                // TestCloud.Password.
                Assert.Equal(("Ann", "Lee", TestCloud.Password), (user.FirstName, user.LastName, user.Password));
                Assert.False(service.IsLoggedIn);
            }
        }

        [Fact]
        public async Task SignInWiresTheSessionIntoTheFourClientsAndTellsTheHost()
        {
            using (var service = new FtmCloudSyncService(null))
            {
                var email = await service.Register("signin");
                // Listening starts before the sign-in call, so an event raised during the call,
                // possibly on another thread, is not missed.
                var loggedIn = service.NextLoginState(true);

                await service.SSOLoginAsync(email, Secure(TestCloud.Password));

                var args = await Engine.Within(loggedIn);
                // A password sign-in is reported as the user's own action, so UserAction is true.
                Assert.Equal((email, (bool?)true), (args.Login, args.UserAction));
                Assert.True(service.IsLoggedIn);
                // The engine's Id is the cloud's id for the user; the notification topics are
                // named with it.
                Assert.Equal(TestCloud.State.Users[email].Id, service.Id);
                var token = ((ICloudSyncManagementService)service).GetToken();
                Assert.Equal(email, TestCloud.State.UserOfAccessToken(token).Email);
                // IsType also fails on null; the same instance must then be the auth service of
                // the other three clients.
                var session = Assert.IsType<OAuth2SessionService>(SSO.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
                Assert.Same(session, FTMCloud.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
                Assert.Same(session, FTMWeather.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
                Assert.Same(session, AlbumWalkGallery.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
                // Each client's calls now carry the user's token.
                Assert.Equal(email, (await service.SSOGetUserProfileService().GetUserProfileAsync()).Email);
                Assert.Equal(email, (await service.GetUserProfileService().GetProfileAsync()).Email);
                // A new user has no nodes; the call matters because it must be accepted with the
                // user's token.
                Assert.Empty(await service.AlbumWalkGallery.GetListOfNodesAsync());
                // The saved token lets the next start sign in again.
                Assert.Equal((email, token), (new TV_RegistryTokenDataService().LoadToken().UserId, new TV_RegistryTokenDataService().LoadToken().AccessToken));
            }
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAndLeavesTheUserSignedOut()
        {
            using (var service = new FtmCloudSyncService(null))
            {
                var email = await service.Register("wrongpw");

                // The string overload of sign-in fails with the SSO error and must not leave a
                // half sign-in behind.
                var error = await Assert.ThrowsAsync<HttpApiException>(() => service.SSOLoginAsync(email, "not-the-password"));

                Assert.Equal(SSO.Model.Error.CodeEnum.WRONGEMAILORPASSWORD, ((SSO.Model.Error)error.ErrorContent).Code);
                Assert.False(service.IsLoggedIn);
                // No profile service exists until a sign-in succeeds.
                Assert.Null(service.GetUserProfileService());
            }
        }

        [Fact]
        public async Task GuestAccountIsSignedOutAtOnce()
        {
            using (var service = new FtmCloudSyncService(null))
            {
                var ui = new LoginUi();
                // The UI is set before sign-in so the engine can report the guest login to it.
                service.LoginUiService = ui;
                var email = await service.Register("guest");
                // The guest flag is set after registration, so the account exists and the password
                // is right.
                TestCloud.State.Users[email].Guest = true;
                var loggedIn = false;
                // The |= records whether any event ever said signed in.
                service.LoginStateChanged += (s, e) => loggedIn |= e.IsLoggedIn;

                await service.SSOLoginAsync(email, TestCloud.Password);

                Assert.False(service.IsLoggedIn);
                Assert.Equal(1, ui.GuestLogins);
                // Waits 200 ms so an event raised late on another thread is still caught before
                // the check.
                await Task.Delay(200);
                Assert.False(loggedIn);
            }
        }
    
        /// <summary>
        /// Reads the current access token through the management interface.
        /// </summary>
        static string TokenOf(FtmCloudSyncService service) => ((ICloudSyncManagementService)service).GetToken();

        /// <summary>A user signed in by an earlier run of the program, which ended without signing out.</summary>
        static async Task<(string email, string accessToken)> SignedInEarlier(string prefix)
        {
            // Disposing without signing out leaves the tokens saved and still valid, as after an
            // unclean exit.
            using (var earlier = await TestCloud.SignedInAsync(prefix))
                return (earlier.UserEmail, TokenOf(earlier));
        }

        [Fact]
        public async Task SavedTokenSignsInAgainAtStartUp()
        {
            var (email, savedToken) = await SignedInEarlier("restart");
            using (var service = new FtmCloudSyncService(null))
            {
                var loggedIn = service.NextLoginState(true);

                // No password is given: the sign-in can only come from the saved token.
                await service.TryLoginWithSavedCredentials();

                Assert.True(service.IsLoggedIn);
                Assert.Equal(email, (await Engine.Within(loggedIn)).Login);
                var token = TokenOf(service);
                // Start-up renews the access token, so it differs from the saved one, and the new
                // one is saved in its place.
                Assert.NotEqual(savedToken, token);
                Assert.Equal(email, TestCloud.State.UserOfAccessToken(token).Email);
                Assert.Equal(token, new TV_RegistryTokenDataService().LoadToken().AccessToken);
                Assert.Equal(email, (await service.GetUserProfileService().GetProfileAsync()).Email);
            }
        }

        [Fact]
        public async Task SavedTokenSignsInOfflineAndIsRefreshedWhenTheNetworkComesBack()
        {
            var (email, savedToken) = await SignedInEarlier("offline");
            var ssoPath = SSO.Client.HttpConfiguration.Default.BasePath;
            // The sign-in service cannot be reached: nothing listens on the discard port.
            SSO.Client.HttpConfiguration.Default.BasePath = "http://127.0.0.1:9/sso/";
            try
            {
                using (var service = new FtmCloudSyncService(null))
                {
                    var loggedIn = service.NextLoginState(true);

                    // With the SSO service unreachable, the saved token still signs the user in.
                    await service.TryLoginWithSavedCredentials();

                    Assert.True(service.IsLoggedIn);
                    await Engine.Within(loggedIn);
                    // The failed renewal shows as a connection error, and the saved token stays in
                    // use.
                    Assert.True(service.HasConnectionError);
                    Assert.Equal(savedToken, TokenOf(service));
                    // The profile comes from the FTMCloud API, which is still reachable, so the
                    // old token works and the success clears the error flag.
                    Assert.Equal(email, (await service.GetUserProfileService().GetProfileAsync()).Email);
                    Assert.False(service.HasConnectionError);

                    // The path is put back before the connectivity announcement so that the
                    // renewal it starts can reach the SSO service.
                    SSO.Client.HttpConfiguration.Default.BasePath = ssoPath;
                    await Engine.Until(() =>
                    {
                        // The announcement is repeated on every poll until the renewed token
                        // appears.
                        FTM.Shared.NetworkManager.InternetConnectivityWatcher.Announce(true);
                        return TokenOf(service) != savedToken;
                    });
                    Assert.Equal(email, TestCloud.State.UserOfAccessToken(TokenOf(service)).Email);
                }
            }
            finally
            {
                SSO.Client.HttpConfiguration.Default.BasePath = ssoPath;
            }
        }

        /// <summary>
        /// Checks every trace of a session. LoadToken may return null, hence the ?. before
        /// RefreshToken.
        /// </summary>
        static void AssertSignedOut(FtmCloudSyncService service)
        {
            Assert.False(service.IsLoggedIn);
            Assert.Null(service.GetUserProfileService());
            Assert.Null(SSO.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
            Assert.Null(FTMCloud.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
            Assert.Null(FTMWeather.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
            Assert.Null(AlbumWalkGallery.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService);
            Assert.True(string.IsNullOrEmpty(new TV_RegistryTokenDataService().LoadToken()?.RefreshToken));
        }

        [Fact]
        public async Task SignOutEndsTheSessionOnTheServerAndHere()
        {
            using (var service = await TestCloud.SignedInAsync("signout"))
            {
                var token = TokenOf(service);
                var loggedOut = service.NextLoginState(false);

                // Signing out must also revoke the token on the server, as the last check shows.
                await service.SSOLogoutAsync();

                await Engine.Within(loggedOut);
                AssertSignedOut(service);
                Assert.Null(TestCloud.State.UserOfAccessToken(token));
            }
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRenewedOnceDuringACall()
        {
            using (var service = await TestCloud.SignedInAsync("renew"))
            {
                var oldToken = TokenOf(service);
                // The cloud now refuses the user's current access token, while the refresh token
                // stays valid.
                TestCloud.State.ExpireAccessTokens(service.UserEmail);

                var profiles = service.GetUserProfileService();
                // Two calls at once both meet the expired token; both must succeed after the
                // renewal.
                var answers = await Task.WhenAll(profiles.GetProfileAsync(), profiles.GetProfileAsync());

                Assert.All(answers, profile => Assert.Equal(service.UserEmail, profile.Email));
                var token = TokenOf(service);
                Assert.NotEqual(oldToken, token);
                // The renewed token replaces the saved one for the next start.
                Assert.Equal(token, new TV_RegistryTokenDataService().LoadToken().AccessToken);
                Assert.True(service.IsLoggedIn);
            }
        }

        [Fact]
        public async Task RefusedRenewalSignsTheUserOut()
        {
            using (var service = await TestCloud.SignedInAsync("refused"))
            {
                var logoutedByCloud = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                service.LogoutedByCloud += (s, e) => logoutedByCloud.TrySetResult();
                // The user signed out elsewhere: his access and refresh tokens are gone.
                TestCloud.State.RevokeTokens(TestCloud.State.Users[service.UserEmail]);

                // The renewal is refused, so the call fails and the exception reaches the caller.
                await Assert.ThrowsAsync<HttpApiException>(() => service.GetUserProfileService().GetProfileAsync());

                // ContinueWith turns the plain Task into a Task<bool>, so the generic Within can
                // time it.
                await Engine.Within(logoutedByCloud.Task.ContinueWith(t => true));
                AssertSignedOut(service);
            }
        }

        [Fact]
        public async Task DeletedProfileSignsTheUserOut()
        {
            using (var service = await TestCloud.SignedInAsync("deleted"))
            {
                var logoutedByCloud = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                service.LogoutedByCloud += (s, e) => logoutedByCloud.TrySetResult();
                // The deletion reaches the engine only as a notification, so the topics must be
                // subscribed first.
                await service.UserTopicsSubscribed();

                // No call follows: the sign-out has to come from the notification alone.
                TestCloud.State.Api().DeleteProfile(service.UserEmail);

                await Engine.Within(logoutedByCloud.Task.ContinueWith(t => true));
                AssertSignedOut(service);
            }
        }
    }
}
