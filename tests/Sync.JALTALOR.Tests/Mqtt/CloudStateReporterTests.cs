using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CloudStandIn;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Mqtt
{
    public class CloudStateReporterTests
    {
        /// <summary>
        /// Upper bound on every wait in this class, so a test fails instead of hanging when an
        /// expected event never comes.
        /// </summary>
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        static (CloudUser user, string token) NewUser() => TestCloud.NewUser("mqtt");

        static async Task WaitAsync(Task task)
        {
            // WhenAny returns whichever task finished first. Asserting that it is the awaited task
            // fails the test when the 20-second delay wins.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(Patience)));
        }

        /// <summary>Publishes until the reporter has reacted: it subscribes in the background after connecting.</summary>
        static async Task PublishUntilAsync(Task reacted, string topic, string json)
        {
            var end = DateTime.UtcNow + Patience;
            // A message published before the background subscription exists may not reach the
            // reporter, so it is sent again every 250 ms until the event fires or the deadline
            // passes.
            while (!reacted.IsCompleted && DateTime.UtcNow < end)
            {
                TestCloud.Server.State.Publish(topic, json);
                await Task.WhenAny(reacted, Task.Delay(250));
            }
            // Fails the test when the deadline passed before the reporter reacted.
            Assert.True(reacted.IsCompleted);
        }

        [Fact]
        public async Task DocumentDeletedThroughTheApiReachesTheReporterOfThatDocument()
        {
            var (user, token) = NewUser();
            var documentId = Guid.NewGuid().ToString();
            TestCloud.State.Api().AddDocument(user.Email, documentId, "Lee family");
            using (var reporter = new CloudStateReporter(refresh => Task.FromResult(token)))
            {
                // RunContinuationsAsynchronously keeps the rest of the test off the thread that
                // raises the reporter's event, so the event handler returns without running test
                // code inline.
                var subscribed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                var updated = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                // TrySetResult rather than SetResult, because each repeated publish can raise
                // UserChanged again and a second SetResult would throw.
                reporter.UserChanged += (s, e) => subscribed.TrySetResult();
                reporter.DocumentSharingInfoUpdated += (s, e) => updated.TrySetResult();

                // Passing the document id as well makes the reporter subscribe to that document's
                // topic next to the user's.
                await reporter.ConnectAsync(user.Id, documentId);
                // The user's and the document's topics are subscribed together.
                await PublishUntilAsync(subscribed.Task, $"tv/{user.Id}/user", MqttBroker.Message("tv:user:updated", new { }));
                // A separate API client with the same user's bearer token deletes the document, so
                // the notification starts on the server side and not in the reporter.
                var configuration = new FTMCloud.Client.HttpConfiguration { BasePath = TestCloud.Server.ApiPath };
                configuration.AuthServiceProvider.AuthService = new BearerAuth(token);
                await new FTMCloud.Api.DocumentsApi(configuration).DeleteDocumentAsync(documentId);

                await WaitAsync(updated.Task);
                Assert.True(reporter.IsOnline);
            }
        }

        [Fact]
        public async Task RefusedTokenMakesTheReporterAskForAFreshOne()
        {
            var (user, token) = NewUser();
            // Records the refresh flag of each token request in order. It is locked because the
            // callback may run on another thread than the assertion.
            var asked = new List<bool>();
            using (var reporter = new CloudStateReporter(refresh =>
            {
                lock (asked) asked.Add(refresh);
                return Task.FromResult(refresh ? token : "expired-" + token);
            }))
            {
                var connected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                reporter.ConnectedToServer += (s, e) => connected.TrySetResult();

                await reporter.ConnectAsync(user.Id);
                await WaitAsync(connected.Task);
                // Exactly false then true: one refused attempt, one refreshed attempt, and no
                // further requests once connected.
                lock (asked) Assert.Equal(new[] { false, true }, asked);
            }
        }

        [Fact]
        public async Task DroppedConnectionComesBackWithItsSubscriptions()
        {
            var (user, token) = NewUser();
            using (var reporter = new CloudStateReporter(refresh => Task.FromResult(token)))
            {
                // A semaphore and not a one-shot task, because ConnectedToServer fires twice,
                // first for the initial connect and then for the reconnect, and each Release is
                // waited for separately.
                var connects = new SemaphoreSlim(0);
                var dropped = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                var userChanged = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                reporter.ConnectedToServer += (s, e) => connects.Release();
                reporter.DisconnectedFromServer += (s, e) => dropped.TrySetResult();
                reporter.UserChanged += (s, e) => userChanged.TrySetResult();

                await reporter.ConnectAsync(user.Id);
                Assert.True(await connects.WaitAsync(Patience));
                await TestCloud.Server.Mqtt.DropConnectionsAsync(user.Id);
                await WaitAsync(dropped.Task);
                // The second release shows the reporter connected again on its own.
                Assert.True(await connects.WaitAsync(Patience));
                // A UserChanged after the reconnect shows the user's topic was subscribed again.
                await PublishUntilAsync(userChanged.Task, $"tv/{user.Id}/user", MqttBroker.Message("tv:user:updated", new { }));
            }
        }
    }
}
