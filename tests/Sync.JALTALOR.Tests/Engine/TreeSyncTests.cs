/*
 * Tests of a tree linked to the cloud. LinkedTree uploads a new sample tree through
 * JaltalorCloudTreeUploadService and builds the returned sync service up in Host's WorkItem, which
 * holds the UnlinkTree command and the UpdateTreeVaultSync topic. It records every SyncFailed
 * exception. Tests add Person rows straight into the tree's SQLite database, let automatic sync
 * run or call SyncNow, and read the cloud document from TestCloud under the document's SyncRoot
 * lock. They cover automatic sync with media, an expired subscription, a fork mismatch, a document
 * deleted in the cloud, cancellation and the media size quota.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CloudStandIn;
using FTM.Data.DB;
using FTM.Data.DB.SQLite;
using FTM.Shared.TreeVault;
using Microsoft.Practices.CompositeUI;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Utils;
using Xunit;

namespace Sync.JALTALOR.Tests.Engine
{
    /// <summary>A linked tree kept in sync through the service the engine gives for it, built up in the host's container.</summary>
    public class TreeSyncTests
    {
        /// <summary>
        /// Registered in Host's container as the ITreeVaultStatusMessageProvider. It adds no
        /// members of its own.
        /// </summary>
        class StatusMessages : ITreeVaultStatusMessageProvider
        {
        }

        /// <summary>The host's side of a linked tree: its container with the handlers of the tree's command and event topic.</summary>
        class Host
        {
            /// <summary>
            /// The container that LinkedTree.Attach builds the sync service up in.
            /// </summary>
            public readonly WorkItem WorkItem = new WorkItem();
            /// <summary>
            /// Every UpdateTreeVaultSync event's arguments, in arrival order, added under a lock on
            /// the list.
            /// </summary>
            public readonly List<TreeVaultEventArgs> UpdateTreeVaultSync = new List<TreeVaultEventArgs>();
            /// <summary>
            /// How many times the root work item's UnlinkTree command has executed.
            /// </summary>
            public int UnlinkTree;

            public Host()
            {
                WorkItem.Services.Add<ITreeVaultStatusMessageProvider>(new StatusMessages());
                WorkItem.RootWorkItem.Commands["UnlinkTree"].ExecuteAction += (s, e) => UnlinkTree++;
                // The list is locked because the topic may fire from the sync's own thread.
                WorkItem.RootWorkItem.EventTopics["UpdateTreeVaultSync"].AddSubscription((s, e) =>
                {
                    lock (UpdateTreeVaultSync)
                        UpdateTreeVaultSync.Add((TreeVaultEventArgs)e);
                });
            }
        }

        /// <summary>The open tree's cloud backup settings, as the host keeps them.</summary>
        class TreeSettings : MyFamily.Shared.ITreeVaultSettings
        {
            public bool? TreeVaultIncludeMedia { get; set; }
            public bool? TreeVaultAutoBackup { get; set; }
            /// <summary>
            /// Clears the setting to null, which the fork mismatch test checks after the tree is
            /// unlinked.
            /// </summary>
            public void ResetTreeVaultAutoBackup() => TreeVaultAutoBackup = null;
            public Uri LastFileLocationURI { get; set; }
            public bool? TotalMediaSizeValidityFlag { get; set; }
            public long? TotalMediaSize { get; set; }
        }

        /// <summary>
        /// The sample tree uploaded by the user, and the service keeping it in sync as the host gets it: built up in the
        /// host's container, its sync errors recorded.
        /// </summary>
        class LinkedTree : IDisposable
        {
            public readonly Host Host = new Host();
            public readonly TreeSettings Settings = new TreeSettings();
            /// <summary>
            /// Exceptions from SyncFailed, added under a lock on the list and read by Failed and
            /// the assertions.
            /// </summary>
            public readonly List<Exception> Failures = new List<Exception>();
            public SQLiteStorageProviderNext Tree;
            public IFileSyncJaltalorCloudService Sync;
            public ApiDocument Document;

            /// <summary>
            /// The media flag is set before the upload, so it is part of the settings the upload
            /// service gets. The cloud document is found by the SyncId of the returned service.
            /// </summary>
            public static async Task<LinkedTree> Upload(FtmCloudSyncService service, bool includeMedia = false)
            {
                var linked = new LinkedTree();
                linked.Settings.TreeVaultIncludeMedia = includeMedia;
                linked.Tree = TestCloud.NewTree();
                var next = linked.Tree.DatabaseManager.NextDB;
                linked.Sync = await new JaltalorCloudTreeUploadService(service).Upload(linked.Tree, next.DbMediaFileManager, next.DbStickyNoteManager,
                    DocumentType.TreeVaultDoc, Path.GetDirectoryName(linked.Tree.FileName), null, linked.Settings, next.DbDynamicFilterManager);
                linked.Attach(linked.Sync);
                linked.Document = TestCloud.State.Api().Documents[linked.Sync.SyncId];
                return linked;
            }

            void Attach(IFileSyncJaltalorCloudService sync)
            {
                // The instance BuildUp returns replaces Sync, so later calls and the SyncFailed
                // handler use the built-up service.
                Sync = Host.WorkItem.BuildUp(sync);
                Sync.SyncFailed += e => { lock (Failures) Failures.Add(e); };
            }

            /// <summary>The tree opened again by the host: the engine gives the service that keeps it in sync.</summary>
            public void Reopen(FtmCloudSyncService service)
            {
                // The upload's service is disposed first, so only the service given by
                // GetFileSyncService stays attached to the tree. Failures from both stay in the
                // same list.
                Sync.Dispose();
                var next = Tree.DatabaseManager.NextDB;
                Attach(service.GetFileSyncService(Tree.DatabaseManager, Path.GetDirectoryName(Tree.FileName), Settings, next.DbMediaFileManager, next.DbStickyNoteManager));
            }

            public void AddPerson(long id, string name)
            {
                // Runs on the database queue. The two parameters are unnamed and bind to the ?
                // marks in the order they are added.
                Tree.DatabaseManager.DatabaseQueue.ExecuteSync(conn =>
                {
                    using (var command = new SQLiteCommand("INSERT INTO Person (ID, FullName, Sex) VALUES (?, ?, 'U')", conn))
                    {
                        command.Parameters.AddWithValue(null, id);
                        command.Parameters.AddWithValue(null, name);
                        command.ExecuteNonQuery();
                    }
                });
            }

            public bool HasPerson(string name)
            {
                // Locked on the document's SyncRoot because the cloud side changes the tables
                // while requests are handled. It is false until a Person table exists.
                lock (Document.SyncRoot)
                    return Document.Tables.TryGetValue("Person", out var rows) && rows.Any(row => (string)row["FullName"] == name);
            }

            /// <summary>The jobs that brought media bytes to the tree.</summary>
            public int MediaJobs() => TestCloud.State.Api().Jobs.Values.Count(j => j.SyncId == Document.SyncId && j.MediaUploads.Count > 0);

            /// <summary>
            /// True when any recorded failure has the error code and, if contains is given, that
            /// text.
            /// </summary>
            public bool Failed(FTMCloud.Model.Error.CodeEnum code, string contains = null)
            {
                lock (Failures)
                    return Failures.Any(e => e.HasErrorCode(code, contains));
            }

            public void Dispose()
            {
                // Null-conditional, because Upload may fail before Sync or Tree is set.
                Sync?.Dispose();
                Tree?.Close();
            }
        }

        /// <summary>
        /// With automatic backup turned on, a new person, the sticky note and the photo must reach
        /// the cloud without SyncNow, and a later change must not upload media again.
        /// </summary>
        [Fact]
        public async Task LinkedTreeIsKeptInSync()
        {
            using (var service = await TestCloud.SignedInAsync("sync", paid: true))
            using (var linked = await LinkedTree.Upload(service, includeMedia: true))
            {
                linked.Reopen(service);
                // The host turns the tree's automatic backup on.
                linked.Settings.TreeVaultAutoBackup = true;
                // UpdateAutoSyncEnabled is called after the setting changes. The test then waits
                // for AutoSyncEnabled rather than reading it at once.
                linked.Sync.UpdateAutoSyncEnabled();
                await Engine.Until(() => linked.Sync.AutoSyncEnabled);

                linked.AddPerson(10, "Alice Smith");

                await Engine.Until(() => linked.HasPerson("Alice Smith"));
                await Engine.Until(() => linked.Document.StickyNotes.ContainsKey(SampleTree.NoteId));
                // The tree's photo follows in the media passes.
                await Engine.Until(() => linked.Document.Media.Keys.Any(m => m.MediaId == 1 && m.TypeId != 10000));
                // The count of media jobs is taken only after syncing stops, so no job still in
                // progress is counted in the baseline.
                await Engine.Until(() => !linked.Sync.IsSyncing);
                // Media once uploaded are not sent again with the next change.
                var mediaJobs = linked.MediaJobs();
                linked.AddPerson(11, "Bob Smith");
                // SyncNow is awaited, so Bob is asserted present at once, with no polling.
                await linked.Sync.SyncNow();
                Assert.True(linked.HasPerson("Bob Smith"));
                await linked.Sync.UpdateState();
                Assert.Equal(DocumentState.NoChanges, linked.Sync.State.DocumentState);
                // The same number of media jobs as before Bob was added: nothing was uploaded
                // again.
                Assert.Equal(mediaJobs, linked.MediaJobs());
                Assert.Empty(linked.Failures);
            }
        }

        /// <summary>
        /// After the subscription ends, a sync must fail with SUBSCRIPTIONEXPIRED, keep the change
        /// local and turn automatic sync off. Once paid, sync must resume unprompted.
        /// </summary>
        [Fact]
        public async Task ExpiredSubscriptionStopsTheSyncUntilPaid()
        {
            using (var service = await TestCloud.SignedInAsync("expired", paid: true))
            using (var linked = await LinkedTree.Upload(service))
            {
                TestCloud.State.EndSubscription(service.UserEmail);
                linked.AddPerson(10, "Alice Smith");

                await linked.Sync.SyncNow();

                Assert.True(linked.Failed(FTMCloud.Model.Error.CodeEnum.SUBSCRIPTIONEXPIRED));
                Assert.False(linked.HasPerson("Alice Smith"));
                // Automatic sync is off after the failure, so the later upload of Alice can only
                // come from the payment notification.
                Assert.False(linked.Sync.AutoSyncEnabled);
                await linked.Sync.UpdateState();
                Assert.Equal(DocumentState.OnlyLocalChangesPresent, linked.Sync.State.DocumentState);
                await Engine.Until(() => service.IsSubscriptionExpired == true);

                // Topics are subscribed before MakePaid, so that the payment's notification
                // reaches the service.
                await service.UserTopicsSubscribed();
                TestCloud.State.MakePaid(service.UserEmail);

                await Engine.Until(() => linked.HasPerson("Alice Smith"));
                Assert.True(linked.Sync.AutoSyncEnabled);
            }
        }

        /// <summary>
        /// A cloud document whose ForkId differs from the tree's must fail the sync, unlink the
        /// tree once and clear the automatic backup setting.
        /// </summary>
        [Fact]
        public async Task ForkMismatchUnlinksTheTree()
        {
            using (var service = await TestCloud.SignedInAsync("fork", paid: true))
            using (var linked = await LinkedTree.Upload(service))
            {
                // Set to true so that its reset to null at the end can be seen.
                linked.Settings.TreeVaultAutoBackup = true;
                // Another copy of the tree was uploaded over it.
                lock (linked.Document.SyncRoot)
                    linked.Document.ForkId = Guid.NewGuid().ToString();
                linked.AddPerson(10, "Alice Smith");

                await linked.Sync.SyncNow();

                Assert.True(linked.Failed(FTMCloud.Model.Error.CodeEnum.BADREQUEST, "forkId mismatch"));
                Assert.Equal(1, linked.Host.UnlinkTree);
                // Exactly one topic event, with DocumentNotFound false, which sets this case apart
                // from a deleted document.
                Assert.False(Assert.Single(linked.Host.UpdateTreeVaultSync).DocumentNotFound);
                Assert.Null(linked.Settings.TreeVaultAutoBackup);
            }
        }

        /// <summary>
        /// A document deleted in the cloud must raise DocumentNotFound once, report it on the
        /// host's topic and stop automatic sync.
        /// </summary>
        [Fact]
        public async Task TreeDeletedInTheCloudIsReportedToTheHost()
        {
            using (var service = await TestCloud.SignedInAsync("gone", paid: true))
            using (var linked = await LinkedTree.Upload(service))
            {
                var notFound = 0;
                linked.Sync.DocumentNotFound += () => notFound++;
                TestCloud.State.Api().DeleteDocument(linked.Document);
                linked.AddPerson(10, "Alice Smith");

                await linked.Sync.SyncNow();

                Assert.Equal(1, notFound);
                Assert.True(Assert.Single(linked.Host.UpdateTreeVaultSync).DocumentNotFound);
                Assert.False(linked.Sync.AutoSyncEnabled);
            }
        }
    
        /// <summary>
        /// Cancelling from within SyncStarted must stop that run with an OperationCanceledException
        /// in Failures. Later runs must still sync normally.
        /// </summary>
        [Fact]
        public async Task CancelStopsTheRunningSync()
        {
            using (var service = await TestCloud.SignedInAsync("cancel", paid: true))
            using (var linked = await LinkedTree.Upload(service))
            {
                Task cancelled = null;
                // Cancel's task is kept so the test can wait for it. Subscribing to SyncStarted
                // makes the cancel happen while the run is underway.
                Action cancel = () => cancelled = linked.Sync.Cancel();
                linked.Sync.SyncStarted += cancel;
                linked.AddPerson(10, "Alice Smith");

                // SyncNow does not throw on this cancellation. It is seen only through the
                // SyncFailed list.
                await linked.Sync.SyncNow();
                // ContinueWith gives a task that completes however the cancel task ends, so a
                // faulted cancel does not throw here.
                await Engine.Within(cancelled.ContinueWith(t => true));

                Assert.Contains(linked.Failures, e => e is OperationCanceledException);
                Assert.False(linked.HasPerson("Alice Smith"));
                Assert.False(linked.Sync.IsSyncing);
                // Unsubscribed, so the next SyncNow is not cancelled again.
                linked.Sync.SyncStarted -= cancel;
                await linked.Sync.SyncNow();
                Assert.True(linked.HasPerson("Alice Smith"));

                // Cancels made beside runs that start leave the sync free for the next run.
                for (int i = 0; i < 20; i++)
                    await Task.WhenAll(linked.Sync.Cancel(), linked.Sync.SyncNow());
                linked.AddPerson(11, "Bob Smith");
                await linked.Sync.SyncNow();
                Assert.True(linked.HasPerson("Bob Smith"));
            }
        }

        /// <summary>
        /// With the quota just above the bytes already used, turning media on must upload nothing
        /// and report one limit change. Restoring the default quota must let media upload.
        /// </summary>
        [Fact]
        public async Task MediaOverTheSizeLimitWaitsForRoom()
        {
            using (var service = await TestCloud.SignedInAsync("limit", paid: true))
            using (var linked = await LinkedTree.Upload(service))
            {
                var uploaded = linked.Document.Media.Count;
                var limitChanged = new List<bool?>();
                linked.Sync.SyncMediaSizeLimitChanged += e => { lock (limitChanged) limitChanged.Add(e); };
                var user = TestCloud.State.Users[service.UserEmail];
                // Quota in KB is used bytes / 1024 + 1. For 5,000,000 used bytes that gives 4883
                // KB, or 5,000,192 bytes, so less than 1024 bytes of room are left.
                TestCloud.State.Api().SetQuota(user.Email, (int)(TestCloud.State.Api().UsedBytesOf(user) / 1024) + 1);
                // The tree was uploaded with media off, so media are included only from this run
                // on.
                linked.Settings.TreeVaultIncludeMedia = true;

                await linked.Sync.SyncNow();

                // Exactly one SyncMediaSizeLimitChanged event, carrying false.
                Assert.Equal(false, Assert.Single(limitChanged));
                Assert.Equal(uploaded, linked.Document.Media.Count);

                TestCloud.State.Api().SetQuota(user.Email, ApiState.DefaultQuotaKb);
                await linked.Sync.SyncNow();
                Assert.True(linked.Document.Media.Count > uploaded);
            }
        }
    }
}
