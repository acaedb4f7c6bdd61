/*
 * Tests of FtmCloudSyncService's connection state, each run against a user signed in or registered
 * in TestCloud and ended by disposing the service. The maintenance and online tests drive the
 * service through requests, offline and online calls and broker notifications. They then read
 * InMaintenance, MaintenanceDescription and CloudStateReporter, and poll with Engine.Until for
 * events that can arrive after the awaited call returns. Event handlers add to plain lists under a
 * lock on the list, and the polling reads the list under the same lock. The other tests check the
 * error log and leftover jobs recorded in TestCloud's state, and how WaitForAuthorizeAsync follows
 * a running sign-in or sign-out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudStandIn;
using FTM.Shared;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;
using Xunit;

namespace Sync.JALTALOR.Tests.Engine
{
    /// <summary>Connection and maintenance state fed by the requests' observers and the notifications; error logs, unused jobs, waiting for a sign-in.</summary>
    public class ConnectionTests
    {
        /// <summary>
        /// A failed cloud request during maintenance must turn maintenance on. Successful cloud and
        /// SSO requests afterwards must turn it off. A maintenance notification is then raised both
        /// ways.
        /// </summary>
        [Fact]
        public async Task MaintenanceAnswerAndNotificationsSetTheMaintenanceState()
        {
            using (var service = await TestCloud.SignedInAsync("maint"))
            {
                // The bool in each completed-request pair is expected false after the failed
                // profile request and true after the successful ones.
                var apiErrors = new List<(HttpApiException exception, FtmServiceId ftmServiceId)>();
                var cloudRequests = new List<(bool, FtmServiceId)>();
                var requests = new List<(bool, FtmServiceId)>();
                // Each handler locks its list because the events may be raised on other threads
                // while Engine.Until reads the list.
                service.HttpApiException += (s, e) => { lock (apiErrors) apiErrors.Add(e); };
                service.CloudServiceRequestCompleted += (s, e) => { lock (cloudRequests) cloudRequests.Add(e); };
                service.ServiceRequestCompleted += (s, e) => { lock (requests) requests.Add(e); };
                var profiles = service.GetUserProfileService();
                // Maintenance answers 503 in the cloud; another status spares the test the slow repeats of a 503.
                TestCloud.State.Api().StartMaintenance(new DateTime(2030, 1, 1, 15, 5, 0, DateTimeKind.Utc), status: 500);
                // The 15:05 UTC end time set above must come out as "3:05 p.m." inside
                // MaintainceWork_Description.
                try
                {
                    await Assert.ThrowsAsync<HttpApiException>(() => profiles.GetProfileAsync());

                    Assert.True(service.InMaintenance);
                    Assert.Equal(string.Format(GlobalStrings.MaintainceWork_Description, "3:05 p.m."), service.MaintenanceDescription);
                    // The error and request events may follow the thrown exception, so they are
                    // polled for rather than asserted at once.
                    await Engine.Until(() => { lock (apiErrors) return apiErrors.Any(e => e.ftmServiceId == FtmServiceId.FtmCloud && e.exception.HasErrorCode(FTMCloud.Model.Error.CodeEnum.SERVERMAINTENANCE)); });
                    await Engine.Until(() => { lock (cloudRequests) return cloudRequests.Contains((false, FtmServiceId.FtmCloud)); });
                }
                finally
                {
                    // Maintenance is ended in finally, so a failed assertion above does not leave
                    // TestCloud's API in maintenance for the requests below.
                    TestCloud.State.Api().EndMaintenance();
                }

                // One cloud request and one SSO request, so that both the cloud and the SSO
                // success pairs get recorded.
                await profiles.GetProfileAsync();
                await service.SSOGetUserProfileService().GetUserProfileAsync();

                Assert.False(service.InMaintenance);
                Assert.Null(service.MaintenanceDescription);
                await Engine.Until(() => { lock (cloudRequests) return cloudRequests.Contains((true, FtmServiceId.FtmCloud)); });
                await Engine.Until(() => { lock (requests) return requests.Contains((true, FtmServiceId.Sso)); });

                // A maintenance notification is checked against the cloud: over already, it leaves no maintenance.
                await service.UserTopicsSubscribed();
                // The handler is added only after the earlier requests, so the list holds only the
                // changes caused by the notification.
                var maintenanceChanged = new List<bool>();
                service.InMaintenanceChanged += (s, e) => { lock (maintenanceChanged) maintenanceChanged.Add(e); };
                TestCloud.Server.Mqtt.SetMaintenance(true);
                // Each change is raised on its own pool task, so the two may reach the handler in either order.
                await Engine.Until(() => { lock (maintenanceChanged) return maintenanceChanged.Contains(true) && maintenanceChanged.Contains(false); });
                Assert.False(service.InMaintenance);
            }
        }

        /// <summary>
        /// Going offline and back online must restore the online state and the notification
        /// subscriptions.
        /// </summary>
        [Fact]
        public async Task OnlineAgainReconnectsTheNotifications()
        {
            using (var service = await TestCloud.SignedInAsync("online"))
            {
                // The online state follows sign-in asynchronously, so it is awaited before going
                // offline.
                await Engine.Until(() => service.CloudStateReporter.IsOnline);

                // IsOnline is asserted false right after HandleOffline returns, so the offline
                // state must be set by the time that call completes.
                await service.HandleOffline();
                Assert.False(service.CloudStateReporter.IsOnline);
                await service.HandleOnline();

                await Engine.Until(() => service.CloudStateReporter.IsOnline);
                await service.UserTopicsSubscribed();

                // Online again while connected: the open tree's topics stay subscribed.
                var noteChanged = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                // TrySetResult, because the note may be published and delivered more than once
                // below.
                service.CloudStateReporter.StickyNoteChanged += (s, e) => noteChanged.TrySetResult();
                await service.CloudStateReporter.UpdateSubscribeOnDocumentDataAsync("tree-1");
                await service.HandleOnline();
                await Engine.Until(() =>
                {
                    // The publish is repeated on each poll because one sent before the topic is
                    // subscribed again would be lost. Each pass then blocks up to 200 ms waiting
                    // for the note event.
                    TestCloud.State.Publish("tv/sticky_note/tree-1", CloudStandIn.MqttBroker.Message("tv:sticky_note:updated", new { notes = new[] { "n1" } }));
                    return noteChanged.Task.Wait(200);
                });
            }
        }

        [Fact]
        public async Task ErrorLogGoesToTheCloud()
        {
            using (var service = await TestCloud.SignedInAsync("log"))
            {
                var jobId = Guid.NewGuid().ToString("N");
                var syncId = Guid.NewGuid().ToString();

                // The numeric argument must come back as the log's SqlError, and the message and
                // stack text unchanged.
                await service.SendErrorLog(syncId, jobId, 11, "disk I/O error", "at Tree.Write()");

                var log = TestCloud.State.Api().JobLogs.Single(l => l.JobId == jobId);
                Assert.Equal((syncId, 11L, "disk I/O error", "at Tree.Write()"), (log.SyncId, log.SqlError.Value, log.Message, log.StackTrace));
            }
        }

        [Fact]
        public async Task JobsLeftOpenAreSettledAtSignIn()
        {
            // The service starts signed out here. The cloud jobs and the local job records are
            // prepared before SSOLoginAsync, which must settle them.
            using (var service = new FtmCloudSyncService(null))
            {
                var email = await service.Register("jobs");
                var api = TestCloud.State.Api();
                var document = api.AddDocument(email, Guid.NewGuid().ToString(), "Open jobs");
                // Two jobs on the same document, told apart only by their Lock value, "sync" or
                // "media".
                var dataJob = new ApiJob { Id = Guid.NewGuid().ToString("N"), SyncId = document.SyncId, OwnerEmail = email, Lock = "sync" };
                var mediaJob = new ApiJob { Id = Guid.NewGuid().ToString("N"), SyncId = document.SyncId, OwnerEmail = email, Lock = "media" };
                api.Jobs[dataJob.Id] = dataJob;
                api.Jobs[mediaJob.Id] = mediaJob;
                // An earlier run left them open: the data job with the error it stopped with.
                FileUtils.SetJobID(dataJob.Id, false, true);
                FileUtils.SetUncleanedJobError(dataJob.Id, false, "NetworkError:timeout", true);
                FileUtils.SetJobID(mediaJob.Id, true, true);

                await service.SSOLoginAsync(email, TestCloud.Password);

                // A data job left open is expected to be cancelled with its stored error as
                // reason, and a media job to be completed. Both local records must then be gone.
                Assert.True(dataJob.Cancelled);
                Assert.Equal("NetworkError:timeout", dataJob.CancelReason);
                Assert.Equal("completed", mediaJob.Status);
                Assert.DoesNotContain(dataJob.Id, FileUtils.GetUncleanedJobsID(false, true).Keys);
                Assert.DoesNotContain(mediaJob.Id, FileUtils.GetUncleanedJobsID(true, true).Keys);
            }
        }

        /// <summary>
        /// WaitForAuthorizeAsync must wait for a running sign-in, and a cancelled wait must leave a
        /// running sign-out's state untouched.
        /// </summary>
        [Fact]
        public async Task WaitForAuthorizeWaitsForTheRunningSignIn()
        {
            using (var service = new FtmCloudSyncService(null))
            {
                var email = await service.Register("wait");

                // Not awaited: IsAuthorizingNow must already be true when SSOLoginAsync returns
                // its task.
                var signingIn = service.SSOLoginAsync(email, TestCloud.Password);
                Assert.True(service.IsAuthorizingNow);
                // The default token never cancels, so this returns only when the sign-in is done,
                // which the asserts below check.
                var loggedIn = await service.WaitForAuthorizeAsync(default);

                Assert.True(loggedIn);
                Assert.True(signingIn.IsCompleted);
                Assert.False(service.IsAuthorizingNow);

                // A wait given up while the sign-out runs takes no turn from it.
                var signingOut = service.SSOLogoutAsync();
                // The token is cancelled before the call, so the wait must throw without waiting.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => service.WaitForAuthorizeAsync(new CancellationToken(true)));
                // Still true after the cancelled wait, so giving up does not clear or take over
                // the sign-out's authorizing state.
                Assert.True(service.IsAuthorizingNow);
                // Awaited so that the sign-out finishes before the service is disposed.
                await signingOut;
            }
        }
    }
}
