/*
 * Tests the operations on cloud trees as the engine calls them, mostly through a CloudTree created
 * in TestCloud's API state with 3 persons, 5 facts and 2 places. They cover listing, the reasons a
 * tree cannot be created, deleting, reading and renaming, downloading into a new file, and
 * uploading local changes in batches. They also cover reading the journal back, sharing and its
 * daily limit, and job upkeep, from keep-alive, cancellation and error logs to settling jobs left
 * unfinished. Pending commits are settled with TreeVaultServerCommitResultHandler, as the engine's
 * sync does, before the stored state is checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.SQLiteImpl;
using FTM.Shared;
using FTM.Shared.TreeVault;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Xunit;

namespace Sync.JALTALOR.Tests.Trees
{
    /// <summary>The jobs on cloud trees, each through the services as the engine joins them.</summary>
    public class TreeJobsTests
    {
        /// <summary>
        /// Bounds every wait on an event, so an event that never fires fails the test instead of
        /// hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public async Task TheUsersCloudTreesAreListed()
        {
            var cloud = await CloudTree.CreateAsync("trees-list");

            var listed = Assert.Single(await cloud.Service.Documents.GetListOfDocuments(TimeSpan.Zero));

            // The listed tree carries the CloudTree's sync ID and name, is marked as uploaded, and
            // counts its 3 persons.
            Assert.Equal((cloud.SyncId, "Smiths", true, 3), (listed.SyncId, listed.DocName, listed.DatabaseAlreadyUploaded, listed.PersonsCount));
        }

        [Fact]
        public async Task CanCreateTellsWhyATreeCannotBeCreated()
        {
            var service = await TestCloud.SignedInAsync("trees-cancreate", paid: true);
            var api = CloudStandIn.CloudStateApiExtension.Api(TestCloud.State);
            var tree = TestCloud.NewTree();
            var mediaDirectory = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(tree.FileName), "Smiths Media");
            var none = CancellationToken.None;

            // A real tree with its media folder can be created while quota and document count are
            // untouched.
            Assert.Equal(CannotCreateDocumentReason.None, await service.Documents.CanCreateDocument(tree, mediaDirectory, none));

            // The media count against the quota as the tree does; the number of records does not.
            api.SetQuota(service.UserEmail, 1024);
            Assert.Equal(CannotCreateDocumentReason.SizeLimitExceeded, await service.Documents.CanCreateDocument(1000, 2 * 1024 * 1024, 10, none));
            Assert.Equal(CannotCreateDocumentReason.None, await service.Documents.CanCreateDocument(1000, 1000, 5000000, none));

            // The user is filled up to MaxDocumentsPerUser, so the next check reports the document
            // count.
            for (var i = 0; i < api.MaxDocumentsPerUser; i++)
                api.AddDocument(service.UserEmail, Guid.NewGuid().ToString(), "Tree " + i);
            Assert.Equal(CannotCreateDocumentReason.DocumentsAmountExceeded, await service.Documents.CanCreateDocument(1000, 0, 10, none));

            // With the document limit still reached, the next-of-kin lock is reported instead, so
            // it is checked with priority over the count.
            api.LockedByNextOfKin[service.UserEmail] = true;
            Assert.Equal(CannotCreateDocumentReason.LockedByNok, await service.Documents.CanCreateDocument(1000, 0, 10, none));

            // The server's busy answer comes first (the tests run one at a time).
            api.ServerBusy = true;
            try
            {
                // ServerBusy wins over both the lock and the limit that are still in effect.
                Assert.Equal(CannotCreateDocumentReason.ServerBusy, await service.Documents.CanCreateDocument(1000, 0, 10, none));
            }
            finally
            {
                api.ServerBusy = false;
            }
        }

        [Fact]
        public async Task ACreatedTreeIsStoredAndDeletedPlainlyOrSpecially()
        {
            var cloud = await CloudTree.CreateAsync("trees-delete");
            // A created tree is stored with its 3 persons, and its journal holds the stored
            // version and fork ID.
            Assert.Equal(3, cloud.Stored.Tables["Person"].Count);
            Assert.Equal((cloud.Stored.Version.ToString(), cloud.Stored.ForkId), (cloud.Journal.VersionMergedToCloud, cloud.Journal.ForkId));

            var deleted = new TaskCompletionSource<string>();
            // Only a Deleted operation completes the task, and the task's result is the deleted
            // document's ID.
            cloud.Service.DocumentsChanged += (s, e) => { if (e.operation == CloudDocumentOperation.Deleted) deleted.TrySetResult(e.documentId); };
            // Listing first and again after deletion, with the same one-hour argument, shows that
            // the second listing is already empty after DeleteDocument.
            await cloud.Service.Documents.GetListOfDocuments(TimeSpan.FromHours(1));
            await cloud.Service.Documents.DeleteDocument(cloud.SyncId);

            Assert.Equal(cloud.SyncId, await deleted.Task.WaitAsync(Wait));
            Assert.Empty(await cloud.Service.Documents.GetListOfDocuments(TimeSpan.FromHours(1)));
            Assert.False(cloud.Api.Documents.ContainsKey(cloud.SyncId));

            // An empty document counts as uploaded as soon as it is created.
            var empty = await cloud.Service.Documents.CreateEmptyDocument("Empty", DocumentType.TreeVaultDoc);
            Assert.True(cloud.Api.Documents[empty.Id].DatabaseUploaded);
            // This call also passes null and a list of two numbers, and the document is removed
            // just the same.
            await cloud.Service.Documents.DeleteDocument(empty.Id, null, new List<long> { 1, 2 });
            Assert.False(cloud.Api.Documents.ContainsKey(empty.Id));
        }

        [Fact]
        public async Task ATreesInfoAndStatusAreReadAndItIsRenamed()
        {
            var cloud = await CloudTree.CreateAsync("trees-info");
            var doc = cloud.Document;

            Assert.True((await doc.GetDocumentStatus(TimeSpan.Zero)).Exists);
            Assert.Equal(cloud.Journal.VersionMergedToCloud, (await doc.GetSyncStatus(TimeSpan.Zero)).Version);
            Assert.Equal(3, await doc.GetTableRecordsCount("Person"));
            // GetTablesRecordsCount is on the concrete FtmDocumentCloudService, hence the cast.
            // The counts are the fixture's 3 persons, 5 facts and 2 places.
            var counts = await ((FtmDocumentCloudService)doc).GetTablesRecordsCount(new List<string> { "Person", "Fact", "Place" });
            Assert.Equal((3L, 5L, 2L), (counts["Person"], counts["Fact"], counts["Place"]));

            await doc.UpdateName("Smiths of Boston");
            await doc.UpdateAncestryId(42);
            var model = await doc.GetModel(TimeSpan.Zero);
            Assert.Equal(("Smiths of Boston", 42L), (model.DocName, (long)model.AncestryTreeId));

            // Once the stored document is deleted, the same service reports that it no longer
            // exists.
            cloud.Api.DeleteDocument(cloud.Stored);
            Assert.False((await doc.GetDocumentStatus(TimeSpan.Zero)).Exists);
        }

        [Fact]
        public async Task ACloudTreeIsDownloadedPageByPageIntoANewFileJournaledUnderItsSyncId()
        {
            // More persons than one page of a table download.
            var cloud = await CloudTree.CreateAsync("trees-download",
                "BEGIN;" + string.Join(";", Enumerable.Range(100, 1200).Select(id => $"INSERT INTO Person (ID, FullName, Sex) VALUES ({id}, 'Person {id}', 'U')")) + ";COMMIT");

            var path = await cloud.DownloadIntoNewFileAsync();

            Assert.Equal("", cloud.CompareWith(path));
            // The download leaves no job of this tree in progress on the server.
            Assert.DoesNotContain(cloud.Api.Jobs.Values, job => job.SyncId == cloud.SyncId && job.InProgress);
            using (var copy = new SQLiteDatabaseManager(path, null, false, false))
            {
                var journal = copy.GetTreeVaultJournalProvider();
                // The new file carries the tree's sync ID, merged version and fork ID, and starts
                // with no local changes.
                Assert.Equal((cloud.SyncId, cloud.Journal.VersionMergedToCloud, cloud.Journal.ForkId, false),
                    (journal.SyncId.ToString(), journal.VersionMergedToCloud, journal.ForkId, journal.HasChanges));
            }
        }

        [Fact]
        public async Task LocalChangesAreUploadedCommittedAndDownloadedAgain()
        {
            var cloud = await CloudTree.CreateAsync("trees-changes");
            var versionBefore = cloud.Stored.Version;
            // Three journaled changes: one person renamed, fact 4 deleted and fact 6 added.
            cloud.Exec("UPDATE Person SET FullName = 'John A. Smith' WHERE ID = 1; DELETE FROM Fact WHERE ID = 4; " +
                "INSERT INTO Fact (ID, PersonID, FactTypeID, Date, PlaceID, Text) VALUES (6, 2, 2, '1920', 1, NULL)");

            // UploadChanges2 returns with the commit left pending in the journal. The handler
            // below waits for it and moves the merged version forward.
            await cloud.Document.UploadChanges2(cloud.Db, cloud.MediaDirectory);
            // As the engine's sync does, the commit of the job left pending is awaited.
            Assert.False(string.IsNullOrEmpty(cloud.Journal.PendingJobId));
            await new TreeVaultServerCommitResultHandler(cloud.Journal, cloud.Document).WaitAndHandleResult(CancellationToken.None);

            Assert.True(cloud.Stored.Version > versionBefore);
            Assert.Equal(cloud.Stored.Version.ToString(), cloud.Journal.VersionMergedToCloud);
            Assert.True(string.IsNullOrEmpty(cloud.Journal.PendingJobId));
            Assert.False(cloud.Journal.HasChanges);
            Assert.Equal("", cloud.CompareWith(await cloud.DownloadIntoNewFileAsync()));
        }

        [Fact]
        public async Task ManyChangesGoUpInSeveralBatches()
        {
            var cloud = await CloudTree.CreateAsync("trees-batches");
            // 400 persons of 1 KB each: more than one 300 KB batch of the journal.
            var name = new string('x', 1000);
            // 400 persons with a name of over 1000 characters each make about 400 KB of journal,
            // more than one 300 KB batch, so at least two batches go up.
            cloud.Exec("BEGIN;" + string.Join(";", Enumerable.Range(100, 400).Select(id => $"INSERT INTO Person (ID, FullName, Sex) VALUES ({id}, '{id}{name}', 'F')")) + ";COMMIT");

            // The progress the host shows moves on with each batch and ends at 100 %.
            var uploaded = new List<double>();
            // The invoker runs each report delegate at once and returns null, so progress is
            // collected synchronously during the upload.
            var progress = new TVNotificationProgress(report => { report.DynamicInvoke(); return null; });
            // Only work reports of the Uploaded action are kept, one percentage each.
            progress.ReportProgress += (s, e) => { if (e.State == ProgressState.Work && e.Action == ProgressAction.Uploaded) uploaded.Add(e.Percent); };

            await cloud.Document.UploadChanges2(cloud.Db, cloud.MediaDirectory, progress);

            Assert.True(uploaded.Count >= 2);
            // The last uploaded percentage must be 100 to three decimal places.
            Assert.Equal(100, uploaded.Last(), 3);
            // The fixture's 3 persons plus the 400 added.
            Assert.Equal(403, cloud.Stored.Tables["Person"].Count);
            Assert.Equal("", cloud.CompareWith(await cloud.DownloadIntoNewFileAsync()));
        }

        [Fact]
        public async Task TheTreesJournalIsReadBackFromAVersion()
        {
            var cloud = await CloudTree.CreateAsync("trees-journal");
            var created = cloud.Journal.VersionMergedToCloud;
            cloud.Exec("UPDATE Person SET FullName = 'Mary Ann Smith' WHERE ID = 2");
            await cloud.Document.UploadChanges2(cloud.Db, null);
            var firstUpload = cloud.Journal.VersionMergedToCloud;
            cloud.Exec("DELETE FROM Fact WHERE ID = 3");
            await cloud.Document.UploadChanges2(cloud.Db, null);

            // Read from the created version, the journal holds both uploads: the rename, then the
            // deletion. Read from the first upload's version, it holds only the deletion.
            var all = (await cloud.Document.GetJournalRecords(created)).ToList();
            var later = Assert.Single(await cloud.Document.GetJournalRecords(firstUpload));

            Assert.Equal(2, all.Count);
            // For an update, ValuesData carries the new column value.
            Assert.Equal(("Person", 2L, OperationType.Update, (object)"Mary Ann Smith"), (all[0].TableName, all[0].Id, all[0].OperationType, all[0].ValuesData["FullName"]));
            Assert.Equal(("Fact", 3L, OperationType.Delete), (all[1].TableName, all[1].Id, all[1].OperationType));
            Assert.Equal(("Fact", 3L), (later.TableName, later.Id));
        }

        [Fact]
        public async Task ATreeIsSharedWithViewersAndSharingIsStopped()
        {
            var cloud = await CloudTree.CreateAsync("trees-share");
            var doc = cloud.Document;
            var viewer = TestCloud.NewEmail("viewer");

            Assert.True(await doc.ShareDocument(new List<PersonalizedInvitation> { new PersonalizedInvitation(viewer) }, "Smiths"));
            Assert.Equal(viewer, Assert.Single((await doc.GetDocumentSharingInfoAsync(TimeSpan.Zero)).Viewers).Email);
            Assert.Equal(1, await doc.GetInvitedGuestsCount(TimeSpan.Zero));
            Assert.NotNull(await ((FtmDocumentCloudService)doc).GetSharedDocumentsListAsync(TimeSpan.Zero));
            // The invitation mail template contains the "{{link}}" placeholder.
            Assert.Contains("{{link}}", Encoding.UTF8.GetString(await doc.GetInvitationMailTemplate()));

            await doc.StopSharing(viewer, "Smiths");
            Assert.Equal(0, await doc.GetInvitedGuestsCount(TimeSpan.Zero));

            // Sharing with two viewers and then stopping with everyone brings the guest count from
            // 2 back to 0.
            Assert.True(await doc.ShareDocument(new List<PersonalizedInvitation> { new PersonalizedInvitation(TestCloud.NewEmail("v1")), new PersonalizedInvitation(TestCloud.NewEmail("v2")) }, "Smiths"));
            Assert.Equal(2, await doc.GetInvitedGuestsCount(TimeSpan.Zero));
            Assert.True(await doc.StopSharingWithEveryone("Smiths"));
            Assert.Equal(0, await doc.GetInvitedGuestsCount(TimeSpan.Zero));
        }

        [Fact]
        public async Task TheDailyInvitationLimitIsToldAsTheFailureCause()
        {
            var cloud = await CloudTree.CreateAsync("trees-share-limit");
            // Today's count for the user is set to the daily maximum, so the next invitation is
            // over the limit.
            cloud.Api.InvitationsSent[(cloud.Service.UserEmail, DateTime.UtcNow.Date)] = cloud.Api.MaxInvitationsPerDay;
            var completed = new TaskCompletionSource<TreeSharingOperationCompletedEventArgs>();
            cloud.Document.SharingOperationCompleted += (s, e) => completed.TrySetResult(e);

            Assert.False(await cloud.Document.ShareDocument(new List<PersonalizedInvitation> { new PersonalizedInvitation(TestCloud.NewEmail("viewer")) }, "Smiths"));

            // Besides the false result, the SharingOperationCompleted event names the cause.
            var args = await completed.Task.WaitAsync(Wait);
            Assert.Equal((false, TreeSharingOperationFailureCauses.InvitationCountLimitExceeded), (args.Success, args.FailureCause));
        }

        [Fact]
        public async Task AJobIsKeptAliveCancelledWithItsReasonAndItsErrorLogSent()
        {
            var cloud = await CloudTree.CreateAsync("trees-job");
            var job = await cloud.Document.StartJob(cloud.Journal, false);
            var stored = cloud.Api.Jobs[job.Id];
            // Last activity is moved four minutes into the past, so KeepAlive must visibly bring
            // it back to within a minute of now.
            stored.LastActivity = DateTime.UtcNow.AddMinutes(-4);

            await job.KeepAlive();
            Assert.True(DateTime.UtcNow - stored.LastActivity < TimeSpan.FromMinutes(1));

            await job.Cancel(job.CancelJobReasonToString(CancelJobReason.UserCanceled));
            // CancelJobReasonToString turns UserCanceled into "UserCanceled:not provided", which
            // is the reason stored on the server.
            Assert.Equal((true, "UserCanceled:not provided"), (stored.Cancelled, stored.CancelReason));

            // A job disposed on a failure is cancelled with the failure as its reason.
            var failed = await cloud.Document.StartJob(cloud.Journal, false);
            // An OperationCanceledException passed on disposal becomes the plain "UserCanceled"
            // reason.
            await failed.DisposeAsync(new OperationCanceledException());
            Assert.Equal("UserCanceled", cloud.Api.Jobs[failed.Id].CancelReason);

            await cloud.Service.SendErrorLog(cloud.SyncId, failed.Id, 11, "disk I/O error", "at Upload()");
            var log = Assert.Single(cloud.Api.JobLogs, l => l.JobId == failed.Id);
            // The log is stored with the sync ID, job ID, SQL error code, message and stack trace
            // exactly as sent.
            Assert.Equal((cloud.SyncId, 11L, "disk I/O error", "at Upload()"), (log.SyncId, log.SqlError, log.Message, log.StackTrace));
        }

        [Fact]
        public async Task JobsLeftOpenAreCancelledOrCommittedWhenUnusedJobsAreCleared()
        {
            var cloud = await CloudTree.CreateAsync("trees-clear");
            // The program stopped with a data job whose commit failed and a media job holding an upload.
            var job = await cloud.Document.StartJob(cloud.Journal, false);
            // Records locally that the data job's commit failed with a reason, the state a stopped
            // program would leave behind.
            FileUtils.SetUncleanedJobError(job.Id, false, "NetworkError:timeout", true);
            var mediaJob = await cloud.Document.StartJob(cloud.Journal, true);
            await cloud.Document.GetMediaService().UploadMedia(13, 77, new MemoryStream(new byte[100]), mediaJob, false);

            // ClearUnusedJobs cancels the data job with its recorded reason and commits the media
            // job, keeping its upload. Both local error records are removed.
            await cloud.Service.ClearUnusedJobs();

            Assert.Equal((true, "NetworkError:timeout"), (cloud.Api.Jobs[job.Id].Cancelled, cloud.Api.Jobs[job.Id].CancelReason));
            Assert.Equal("completed", cloud.Api.Jobs[mediaJob.Id].Status);
            Assert.True(cloud.Stored.Media.ContainsKey((13, 77)));
            Assert.Null(FileUtils.GetUncleanedJobError(job.Id));
            Assert.Null(FileUtils.GetUncleanedJobError(mediaJob.Id));
        }

        [Fact]
        public async Task JobsATreeLeftUnfinishedAreSettledBeforeItsNextUpload()
        {
            var cloud = await CloudTree.CreateAsync("trees-unfinished");
            // A sync was interrupted: its data job after a failed commit, its media job holding an upload.
            var job = await cloud.Document.StartJob(cloud.Journal, false);
            FileUtils.SetUncleanedJobError(job.Id, false, "CloudError:500", true);
            var mediaJob = await cloud.Document.StartJob(cloud.Journal, true);
            await cloud.Document.GetMediaService().UploadMedia(13, 78, new MemoryStream(new byte[100]), mediaJob, false);

            // Settling the tree's unfinished jobs returns true and gives the same outcome as
            // clearing unused jobs, for this one tree.
            Assert.True(await cloud.Document.CancelNonCompletedJobs());

            Assert.Equal((true, "CloudError:500"), (cloud.Api.Jobs[job.Id].Cancelled, cloud.Api.Jobs[job.Id].CancelReason));
            Assert.True(cloud.Stored.Media.ContainsKey((13, 78)));
            Assert.Null(FileUtils.GetUncleanedJobError(job.Id));
            Assert.Null(FileUtils.GetUncleanedJobError(mediaJob.Id));
        }
    }
}
