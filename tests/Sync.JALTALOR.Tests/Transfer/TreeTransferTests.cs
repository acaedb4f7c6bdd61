/*
 * Tests that a local tree uploaded for the first time comes back row for row when downloaded into
 * a new file, and how the upload behaves when the server is busy, when it is cancelled midway and
 * when the server fails the commit. Each test signs in through TestCloud and reads or changes the
 * API state behind TestCloud.State. A test that sets ServerBusy clears it again in a finally
 * block, because that state outlives the test. ReadTables turns a tree file into sorted row
 * strings, so the uploaded and downloaded files can be compared table by table. Progress and the
 * two IProgressNotificationTV classes are the callbacks through which the tests watch or steer a
 * transfer.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudStandIn;
using FTM.Data.DB.SQLite;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.DownloadingServices;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;
using Xunit;

namespace Sync.JALTALOR.Tests.Transfer
{
    /// <summary>
    /// A local tree uploaded to the cloud for the first time and a cloud tree downloaded into a new tree file, through
    /// the upload and download services as the host joins them. One class, so they run one at a time: the engine's
    /// session is process-wide.
    /// </summary>
    public class TreeTransferTests
    {
        /// <summary>
        /// Download callback that only keeps each progress step, so the test can check afterwards
        /// which tables were reported.
        /// </summary>
        class Progress : IDownloadProgress
        {
            /// <summary>
            /// Each entry is (current, total, description). The test later looks for a step whose
            /// description is a table name and whose current does not exceed its total.
            /// </summary>
            public readonly List<(long, long, string)> Steps = new List<(long, long, string)>();
            public void DownloadService_DownloadStarted(ITreeDownloadService sender) { }
            public void DownloadService_DownloadProgressChanged(ITreeDownloadService sender, long current, long total, string description)
            {
                // The list is only appended under a lock on itself. It is read only after
                // DownloadAsync has returned.
                lock (Steps) Steps.Add((current, total, description));
            }
            public void DownloadService_DownloadFinished(ITreeDownloadService sender, TreeVaultDownloadArgs args) { }
        }

        /// <summary>Columns not uploaded with the tables (thumbnails travel as media, times come from the files, result sets are made anew).</summary>
        static readonly string[] Skipped = { "Thumbnail", "ModifiedTime", "ResultSetIsReady" };

        /// <summary>Tables that do not travel as tables: sticky notes have their own sync, CloudMedia is the local media state.</summary>
        static readonly string[] LocalOnly = { "StickyNote", "CloudMedia" };

        /// <summary>
        /// Reads every schema table except LocalOnly into a list of row strings. Each row is
        /// rendered as "name=value" pairs joined by "|", leaving out the Skipped columns. Byte
        /// arrays become Base64 and other values are formatted with the invariant culture, so two
        /// files give equal strings for equal data.
        /// </summary>
        static Dictionary<string, List<string>> ReadTables(string path)
        {
            var tables = new Dictionary<string, List<string>>();
            // With pooling off, disposing the connection closes the file instead of keeping it in
            // a pool.
            using (var conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString()))
            {
                conn.Open();
                foreach (var table in TreeSchema.Tables.Select(t => t.Name).Except(LocalOnly))
                {
                    var rows = new List<string>();
                    // The entry is added before the existence check, so a table missing from the
                    // file still gets an empty list. Both files then yield the same keys, and
                    // actual[table] in the test never misses.
                    tables[table] = rows;
                    if (!FTM.Data.DF.SQLiteImpl.SQLiteHelpers.IsTableExist(conn, table, false))
                        continue;
                    using (var cmd = new SQLiteCommand($"SELECT * FROM \"{table}\"", conn))
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Where(i => !Skipped.Contains(reader.GetName(i)))
                                .Select(i => reader.GetName(i) + "=" + (reader.GetValue(i) is byte[] b ? Convert.ToBase64String(b) : Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture)))));
                    // Ordinal sorting makes the comparison independent of the order SELECT returns
                    // rows in. Both sides are sorted the same way, so "ID=10|…" before "ID=2|…" is
                    // harmless.
                    rows.Sort(StringComparer.Ordinal);
                }
            }
            return tables;
        }

        [Fact]
        public async Task UploadThenDownloadGivesTheSameRows()
        {
            var service = await TestCloud.SignedInAsync("transfer", paid: true);
            var tree = TestCloud.NewTree();
            var dir = Path.GetDirectoryName(tree.FileName);
            // The media, sticky-note and dynamic-filter managers passed to Upload all come from
            // this NextDB object.
            var nextDb = tree.DatabaseManager.NextDB;
            // Residences enough for the Fact table to travel down in two pieces.
            tree.DatabaseManager.DatabaseQueue.ExecuteSync(conn =>
            {
                // Inserts 1200 facts, IDs 100 to 1299, in one transaction. Date is 1800 plus the
                // ID modulo 100, so ID 1234 gets "1834". Person, fact type and place are fixed at
                // 2, 3 and 1.
                using (var transaction = conn.BeginTransaction())
                using (var cmd = new SQLiteCommand("INSERT INTO Fact (ID, PersonID, FactTypeID, Date, PlaceID, Text) VALUES (?, 2, 3, ?, 1, ?)", conn))
                {
                    // One command is reused for all rows. The three positional parameters match
                    // the "?" placeholders in the order id, date, text.
                    SQLiteParameter id = new SQLiteParameter(), date = new SQLiteParameter(), text = new SQLiteParameter();
                    cmd.Parameters.Add(id);
                    cmd.Parameters.Add(date);
                    cmd.Parameters.Add(text);
                    for (int i = 100; i < 1300; i++)
                    {
                        id.Value = i;
                        date.Value = (1800 + i % 100).ToString();
                        text.Value = "Residence " + i;
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            });
            string syncId;
            using (var upload = new JaltalorCloudTreeUploadService(service))
            {
                // The returned file-sync object must carry the same SyncId the tree's journal
                // holds after the upload.
                using var fileSync = await upload.Upload(tree, nextDb.DbMediaFileManager, nextDb.DbStickyNoteManager, DocumentType.TreeVaultDoc,
                    Path.Combine(dir, "Smiths Media"), null, FTM.Shared.Settings.Default, nextDb.DbDynamicFilterManager);
                Assert.NotNull(fileSync);
                // The sync ID is read from the journal only after Upload, since the upload is what
                // assigns it.
                syncId = tree.DatabaseManager.GetTreeVaultJournalProvider().SyncId.ToString();
                Assert.Equal(syncId, fileSync.SyncId);
            }
            // The uploaded state is checked on the document record in TestCloud's API state, and
            // the journal must now name a merged cloud version.
            var document = TestCloud.State.Api().Documents[syncId];
            Assert.True(document.DatabaseUploaded);
            Assert.False(string.IsNullOrEmpty(tree.DatabaseManager.GetTreeVaultJournalProvider().VersionMergedToCloud));

            var downloaded = Path.Combine(dir, "Downloaded.ftm");
            var progress = new Progress();
            // The download goes into a new file and media folder next to the source tree, and
            // reports to the Progress instance.
            var download = new TreeDownloadAggregatorService().CreateDownloadService(service.Documents.GetDocument(syncId), downloaded, Path.Combine(dir, "Downloaded Media"), progress, true);
            await download.DownloadAsync();

            var expected = ReadTables(tree.FileName);
            var actual = ReadTables(downloaded);
            // Because ReadTables builds the same keys for both files, every expected table has a
            // counterpart. The failure message prints both sides' rows.
            foreach (var table in expected.Keys)
                Assert.True(expected[table].SequenceEqual(actual[table]), table + ":\n" + string.Join("\n", expected[table]) + "\n--\n" + string.Join("\n", actual[table]));
            // Every table in CommonTablesWithUidStrings must have been reported at least once as a
            // progress step whose current value is within its total.
            foreach (var table in FTM.Data.DF.SQLiteImpl.DataObjectProvider.SqLiteJournalProvider.CommonTablesWithUidStrings)
                Assert.Contains(progress.Steps, step => step.Item3 == table && step.Item1 <= step.Item2);

            // Opens the downloaded file through its storage provider to read its journal. Close
            // runs in finally so the file is released even when an assert fails.
            var copy = new SQLiteStorageProviderNext(downloaded);
            copy.Open();
            try
            {
                var journal = copy.IDatabaseManager().GetTreeVaultJournalProvider();
                Assert.Equal(syncId, journal.SyncId.ToString());
                // The downloaded tree is journaled under the same sync ID, and its merged version
                // equals the cloud document's version.
                Assert.Equal(document.Version.ToString(), journal.VersionMergedToCloud);
            }
            finally
            {
                copy.Close();
            }
            // An empty string from CompareWithLocalVersion is taken as no difference between the
            // cloud document and the local tree.
            Assert.Equal("", await service.Documents.GetDocument(syncId).CompareWithLocalVersion(tree.DatabaseManager));
        }

        /// <summary>The upload asks the busy server again only after 30 seconds: this test takes that long.</summary>
        [Fact]
        public async Task UploadWaitsWhileTheServerIsBusyAndGoesOnWhenItIsFree()
        {
            var service = await TestCloud.SignedInAsync("transfer-busy", paid: true);
            var tree = TestCloud.NewTree();
            var nextDb = tree.DatabaseManager.NextDB;
            var api = TestCloud.State.Api();
            string syncId = null;
            using (var upload = new JaltalorCloudTreeUploadService(service))
            {
                // RunContinuationsAsynchronously keeps TrySetResult, which is called inside the
                // upload's event, from running the test's continuation inline on the upload's
                // path.
                var waiting = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                // The event also fires when waiting ends, so the task is completed only while
                // IsWaitingForUploading is true.
                upload.UploadStartWaitingChanged += () => { if (upload.IsWaitingForUploading) waiting.TrySetResult(); };
                Task<IFileSyncJaltalorCloudService> uploading;
                // The server is made busy before Upload starts, so the first request already gets
                // the busy answer.
                api.ServerBusy = true;
                try
                {
                    uploading = upload.Upload(tree, nextDb.DbMediaFileManager, nextDb.DbStickyNoteManager, DocumentType.TreeVaultDoc,
                        null, null, FTM.Shared.Settings.Default, nextDb.DbDynamicFilterManager, id => syncId = id);
                    // WhenAny returns whichever task finishes first. Assert.Same passes only if
                    // the waiting state arrived within 20 seconds.
                    Assert.Same(waiting.Task, await Task.WhenAny(waiting.Task, Task.Delay(TimeSpan.FromSeconds(20))));
                }
                finally
                {
                    // Clearing ServerBusy in finally lets the pending upload go on, and keeps the
                    // busy flag from reaching later tests if an assert throws.
                    api.ServerBusy = false;
                }
                // While waiting, the sync-ID callback has not been called and the journal has not
                // started, so nothing has been created yet.
                Assert.Null(syncId);
                Assert.False(tree.DatabaseManager.GetTreeVaultJournalProvider().IsJournaling);

                // The upload is awaited only now that the server is free. It asks again after its
                // own delay, which is why the test takes about 30 seconds.
                using var fileSync = await uploading;
                Assert.NotNull(fileSync);
                Assert.False(upload.IsWaitingForUploading);
            }
            // The sync ID reached the test through the callback passed to Upload.
            Assert.True(api.Documents[syncId].DatabaseUploaded);
        }

        /// <summary>The host's progress of an upload; cancels the upload when the first records have gone up.</summary>
        class CancelOnFirstRecords : FTM.Shared.Interfaces.IProgressNotificationTV
        {
            /// <summary>
            /// Set after the upload service is built, because the service takes this progress
            /// object in its constructor.
            /// </summary>
            public JaltalorCloudTreeUploadService Upload;
            public int Parts;
            public void Begin() { }
            public void ResetIteration() { }
            public void Commit() { }
            public void Committed() { }
            public void ContinueLoad(FTM.Shared.TreeVault.ProgressAction action) { }
            public void PartOfComplete(FTM.Shared.TreeVault.ProgressAction action, int count)
            {
                // Interlocked.Increment lets only the first reported part start the cancel, even
                // if parts are reported concurrently. The cancel task is discarded, not awaited,
                // inside the callback.
                if (Interlocked.Increment(ref Parts) == 1)
                    _ = Upload.Cancel();
            }
            public void SetNumberOfParts(long count) { }
            public void End() { }
        }

        [Fact]
        public async Task CancelDuringUploadDeletesTheCloudDocument()
        {
            var service = await TestCloud.SignedInAsync("transfer-cancel", paid: true);
            var tree = TestCloud.NewTree();
            var nextDb = tree.DatabaseManager.NextDB;
            var progress = new CancelOnFirstRecords();
            string syncId = null;
            using (var upload = new JaltalorCloudTreeUploadService(service, progress))
            {
                progress.Upload = upload;
                // ThrowsAnyAsync accepts derived types such as TaskCanceledException as well as
                // OperationCanceledException itself.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => upload.Upload(tree, nextDb.DbMediaFileManager, nextDb.DbStickyNoteManager,
                    DocumentType.TreeVaultDoc, null, null, FTM.Shared.Settings.Default, nextDb.DbDynamicFilterManager, id => syncId = id));
            }
            // Records had gone up and a sync ID had been handed out, yet the document is gone from
            // the API state and the journal has stopped.
            Assert.True(progress.Parts > 0);
            Assert.NotNull(syncId);
            Assert.False(TestCloud.State.Api().Documents.ContainsKey(syncId));
            Assert.False(tree.DatabaseManager.GetTreeVaultJournalProvider().IsJournaling);
        }

        /// <summary>The host's progress of an upload; when the commit has been sent, the server fails to apply it.</summary>
        class CommitFailsOnTheServer : FTM.Shared.Interfaces.IProgressNotificationTV
        {
            public FTM.Data.DF.IDatabaseManager Tree;
            public ApiJob Job;
            public void Begin() { }
            public void ResetIteration() { }
            public void Commit() { }
            public void Committed() { }
            public void ContinueLoad(FTM.Shared.TreeVault.ProgressAction action) { }
            public void PartOfComplete(FTM.Shared.TreeVault.ProgressAction action, int count) { }
            public void SetNumberOfParts(long count) { }
            /// <summary>
            /// Runs once the commit has been sent. It looks up the job through the journal's
            /// PendingJobId and marks it failed with a SIZE_LIMIT_EXCEEDED commit error, which the
            /// upload then meets when it reads the result.
            /// </summary>
            public void End()
            {
                Job = TestCloud.State.Api().Jobs[Tree.GetTreeVaultJournalProvider().PendingJobId];
                Job.Status = "error";
                Job.CommitError = new System.Text.Json.Nodes.JsonObject { ["code"] = "SIZE_LIMIT_EXCEEDED", ["error"] = "Size limit exceeded" };
            }
        }

        [Fact]
        public async Task FailedCommitCancelsTheJobAndEndsTheJournal()
        {
            var service = await TestCloud.SignedInAsync("transfer-fail", paid: true);
            var tree = TestCloud.NewTree();
            var nextDb = tree.DatabaseManager.NextDB;
            // Tree is filled in here because End needs the journal to find the pending job.
            var progress = new CommitFailsOnTheServer { Tree = tree.DatabaseManager };
            using (var upload = new JaltalorCloudTreeUploadService(service, progress))
            {
                // ThrowsAsync demands exactly HttpApiException. The error code carried from the
                // commit error is checked next.
                var error = await Assert.ThrowsAsync<HttpApiException>(() => upload.Upload(tree, nextDb.DbMediaFileManager, nextDb.DbStickyNoteManager,
                    DocumentType.TreeVaultDoc, null, null, FTM.Shared.Settings.Default, nextDb.DbDynamicFilterManager));
                Assert.True(error.HasErrorCode(Sync.JALTALOR.FTMCloud.Model.Error.CodeEnum.SIZELIMITEXCEEDED));
            }
            // The failed job was cancelled on the server and the local journal was ended.
            Assert.True(progress.Job.Cancelled);
            Assert.False(tree.DatabaseManager.GetTreeVaultJournalProvider().IsJournaling);
        }

        [Fact]
        public async Task CompareWithACancelledTokenEndsInsteadOfWaitingForever()
        {
            var service = await TestCloud.SignedInAsync("transfer-compare");
            var tree = TestCloud.NewTree();
            // The token is already cancelled and the document ID is a fresh GUID that the server
            // does not know.
            var comparing = service.Documents.GetDocument(Guid.NewGuid().ToString()).CompareWithLocalVersion(tree.DatabaseManager, null, new CancellationToken(true));
            // The 10-second delay bounds the wait, so a compare that hangs fails the test instead
            // of blocking it.
            Assert.Same(comparing, await Task.WhenAny(comparing, Task.Delay(TimeSpan.FromSeconds(10))));
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => comparing);
        }
    }
}
