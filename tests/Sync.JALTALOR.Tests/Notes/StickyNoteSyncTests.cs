using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CloudStandIn;
using FTM.Data.DB;
using FTM.Data.DB.SQLite;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Managers.StickyNotes;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services;
using Xunit;

namespace Sync.JALTALOR.Tests.Notes
{
    public class StickyNoteSyncTests
    {
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Polls every 100 ms for up to 20 seconds. The final assertion evaluates done once more,
        /// so a condition that turns true right at the deadline still passes.
        /// </summary>
        static async Task Until(Func<bool> done)
        {
            var end = DateTime.UtcNow + Patience;
            while (!done() && DateTime.UtcNow < end)
                await Task.Delay(100);
            Assert.True(done());
        }

        /// <summary>
        /// The sample tree uploaded by a paid user and linked as the engine links it; its sticky-note sync
        /// started, the sample's note on the server.
        /// </summary>
        sealed class LinkedTree : IDisposable
        {
            public FtmCloudSyncService Service;
            public SQLiteStorageProviderNext Tree;
            public IFileSyncJaltalorCloudService FileSync;
            public StickyNoteSyncService Notes;
            public IDbStickyNoteManager Manager;
            public ApiDocument Document;
            /// <summary>
            /// The event handlers append from the sync service's threads, so every read and write
            /// of these two lists locks the list itself.
            /// </summary>
            public readonly List<StickyNotesChagedArgs> Changed = new List<StickyNotesChagedArgs>();
            public readonly List<StickyNotesCountChagedArgs> Counted = new List<StickyNotesCountChagedArgs>();

            /// <summary>
            /// beforeStart runs on the note manager after the upload and before StartSyncingAsync,
            /// so notes it creates exist only locally and must reach the server through sync.
            /// </summary>
            public static async Task<LinkedTree> UploadAsync(Action<IDbStickyNoteManager> beforeStart = null)
            {
                var linked = new LinkedTree { Service = await TestCloud.SignedInAsync("notes", paid: true), Tree = TestCloud.NewTree() };
                var next = linked.Tree.DatabaseManager.NextDB;
                linked.Manager = next.DbStickyNoteManager;
                linked.FileSync = await new JaltalorCloudTreeUploadService(linked.Service).Upload(linked.Tree, next.DbMediaFileManager, next.DbStickyNoteManager,
                    DocumentType.TreeVaultDoc, Path.GetDirectoryName(linked.Tree.FileName), null, FTM.Shared.Settings.Default, next.DbDynamicFilterManager);
                // Cast to the concrete service for SyncNow, StopErrorTimer, StopSyncingAsync and
                // ForceSyncAsync, which the tests call directly.
                linked.Notes = (StickyNoteSyncService)linked.FileSync.StickyNoteSyncService;
                linked.Document = TestCloud.State.Api().Documents[linked.FileSync.SyncId];
                linked.Notes.StickyNotesChaged += (s, e) => { lock (linked.Changed) linked.Changed.Add(e); };
                linked.Notes.StickyNotesCountChaged += (s, e) => { lock (linked.Counted) linked.Counted.Add(e); };
                beforeStart?.Invoke(linked.Manager);
                // The notifications of the tree come once the engine's reporter is online.
                await Until(() => linked.Service.CloudStateReporter.IsOnline);
                await linked.Notes.StartSyncingAsync();
                // A push round now rather than at the next tick of the 2-second timer.
                await linked.Notes.SyncNow();
                // Every test starts with the sample note already present on the server.
                await Until(() => linked.Document.StickyNotes.ContainsKey(SampleTree.NoteId));
                return linked;
            }

            /// <summary>
            /// Null when no local note has this NoteID. Deleted notes are still found here, since
            /// one test reads IsDeleted through it.
            /// </summary>
            public IDbStickyNote Local(string noteId) => Manager.EnumerateAllObjects().SingleOrDefault(n => n.NoteID == noteId);

            public void Dispose()
            {
                // Disposes the file sync before the engine it was made from, then closes the tree.
                FileSync.Dispose();
                Service.Dispose();
                Tree.Close();
            }
        }

        [Fact]
        public async Task NotesMadeLocallyReachTheServer()
        {
            var made = new List<string>();
            using (var linked = await LinkedTree.UploadAsync(manager =>
            {
                // More than one upload batch (25) of new notes on Mary Smith.
                for (int i = 0; i < 30; i++)
                    made.Add(manager.CreateStickyNote(2, "Mary Smith", Guid.NewGuid().ToString(), "note " + i, "ann@example.test", "Ann", null, null, false,
                        DateTime.UtcNow, DateTime.UtcNow).NoteID);
            }))
            {
                // Waits until all 30 created notes are on the server, the last 5 of which go past
                // the first batch.
                await Until(() => made.All(linked.Document.StickyNotes.ContainsKey));
                var sample = linked.Document.StickyNotes[SampleTree.NoteId];
                Assert.Equal("Do you have his army records?", (string)sample["note"]);
                // The sample note is on person 1, whose family name is Smith.
                Assert.Equal(1, (long)sample["personId"]);
                Assert.Equal("Smith", (string)sample["familyName"]);
                // made[29] is the last note created, so its text "note 29" confirms the second
                // batch arrived intact.
                Assert.Equal("note 29", (string)linked.Document.StickyNotes[made[29]]["note"]);
            }
        }

        [Fact]
        public async Task LocalLikeReachesTheServer()
        {
            using (var linked = await LinkedTree.UploadAsync())
            {
                var note = linked.Local(SampleTree.NoteId);
                note.IsLiked = true;
                // PendingChanges tells the push which change to send. ScheduleUpdateStickyNote
                // then queues the saved note for the next push.
                note.PendingChanges = StickyNoteChangesType.IsLiked;
                note.Save();
                linked.Notes.ScheduleUpdateStickyNote(note);

                await Until(() => (bool?)linked.Document.StickyNotes[SampleTree.NoteId]["liked"] == true);
                // Once the server accepts the like, the local note's pending flag goes back to
                // None.
                await Until(() => linked.Local(SampleTree.NoteId).PendingChanges == StickyNoteChangesType.None);
            }
        }

        [Fact]
        public async Task NoteMadeOnTheServerReachesTheLocalTree()
        {
            using (var linked = await LinkedTree.UploadAsync())
            {
                // Returns the new note's id; person 2 is Mary Smith, who has no other note.
                var noteId = TestCloud.State.Api().AddStickyNote(linked.FileSync.SyncId, 2, "Her maiden name?", "cousin@example.test", "Cousin Joe",
                    givenName: "Mary", familyName: "Smith");

                await Until(() => linked.Local(noteId) != null);
                var note = linked.Local(noteId);
                Assert.Equal("Her maiden name?", note.Text);
                Assert.Equal(2, note.PersonID);
                Assert.Equal("Cousin Joe", note.CreatorAlias);
                lock (linked.Changed)
                    Assert.Contains(linked.Changed, e => e.PersonId == 2 && e.Added.Any(n => n.NoteID == noteId));
                lock (linked.Counted)
                    Assert.Contains(linked.Counted, e => e.PersonId == 2 && e.Count == 1);
            }
        }

        [Fact]
        public async Task NoteDeletedOnTheServerIsDeletedLocally()
        {
            using (var linked = await LinkedTree.UploadAsync())
            {
                // The local database ID is kept before the deletion, since the Deleted list of the
                // change event holds these IDs and not NoteIDs.
                var id = linked.Local(SampleTree.NoteId).ID;
                // A second note on John Smith, which stays.
                var other = TestCloud.State.Api().AddStickyNote(linked.FileSync.SyncId, 1, "Which regiment?", "cousin@example.test", "Cousin Joe",
                    givenName: "John", familyName: "Smith");
                await Until(() => linked.Local(other) != null);
                // Waits for the count event caused by the added note, then clears the list so the
                // check below sees only the count that follows the deletion.
                await Until(() => { lock (linked.Counted) return linked.Counted.Any(e => e.PersonId == 1); });
                lock (linked.Counted)
                    linked.Counted.Clear();
                TestCloud.State.Api().DeleteStickyNote(linked.FileSync.SyncId, SampleTree.NoteId);

                // The deleted note stays in the local table with IsDeleted set.
                await Until(() => linked.Local(SampleTree.NoteId).IsDeleted);
                lock (linked.Changed)
                    Assert.Contains(linked.Changed, e => e.PersonId == 1 && e.Deleted.Contains(id));
                await Until(() => { lock (linked.Counted) return linked.Counted.Any(e => e.PersonId == 1); });
                lock (linked.Counted)
                    Assert.Equal(1, linked.Counted.Single(e => e.PersonId == 1).Count);
                // Not uploaded again by the next push.
                await linked.Notes.SyncNow();
                Assert.False(linked.Document.StickyNotes.ContainsKey(SampleTree.NoteId));
            }
        }

        [Fact]
        public async Task FailedPushPausesAndQueuesTheChangeAgain()
        {
            using (var linked = await LinkedTree.UploadAsync())
            {
                // With syncing stopped and IsSyncing false, the pushes below come from the
                // explicit SyncNow calls.
                await linked.Notes.StopSyncingAsync();
                await Until(() => !linked.Notes.IsSyncing);
                var api = TestCloud.State.Api();
                var syncId = linked.FileSync.SyncId;
                var note = linked.Local(SampleTree.NoteId);
                note.IsLiked = true;
                note.PendingChanges = StickyNoteChangesType.IsLiked;
                note.Save();
                linked.Notes.ScheduleUpdateStickyNote(note);

                // The document is out of reach for a while: the push fails.
                Assert.True(api.Documents.TryRemove(syncId, out var document));
                await linked.Notes.SyncNow();
                // Put back at once, so the next push could succeed if it were not paused.
                api.Documents[syncId] = document;

                // Paused: nothing is pushed until the pause ends.
                await linked.Notes.SyncNow();
                // NotEqual to true passes whether the server's flag is false or null.
                Assert.NotEqual(true, (bool?)document.StickyNotes[SampleTree.NoteId]["liked"]);
                // The change is still pending locally, queued again after the failed push.
                Assert.Equal(StickyNoteChangesType.IsLiked, linked.Local(SampleTree.NoteId).PendingChanges);

                // The pause's end (what its timer does after 5 minutes): the queued change goes out.
                linked.Notes.StopErrorTimer();
                await linked.Notes.SyncNow();
                Assert.True((bool?)document.StickyNotes[SampleTree.NoteId]["liked"]);
                Assert.Equal(StickyNoteChangesType.None, linked.Local(SampleTree.NoteId).PendingChanges);
            }
        }

        [Fact]
        public async Task ExpiredSubscriptionLeavesTheNotesAloneUntilPaid()
        {
            // An unpaid user's tree linked to a cloud document of his.
            using (var service = await TestCloud.SignedInAsync("notes"))
            {
                var tree = TestCloud.NewTree();
                var next = tree.DatabaseManager.NextDB;
                var syncId = Guid.NewGuid();
                // Links the tree to syncId by hand instead of uploading it. AddDocument then
                // creates the cloud document under the same id as a string.
                tree.DatabaseManager.GetTreeVaultJournalProvider().StartJournaling(syncId);
                var document = TestCloud.State.Api().AddDocument(service.UserEmail, syncId.ToString(), "Smiths");
                // Builds the file sync for the already linked tree; its using block disposes it
                // before the tree is closed.
                using (var fileSync = service.GetFileSyncService(tree.DatabaseManager, Path.GetDirectoryName(tree.FileName), FTM.Shared.Settings.Default,
                    next.DbMediaFileManager, next.DbStickyNoteManager))
                {
                    var notes = (StickyNoteSyncService)fileSync.StickyNoteSyncService;
                    await Until(() => service.CloudStateReporter.IsOnline);

                    // The pull is answered SUBSCRIPTION_EXPIRED and let be: nothing merged, nothing pushed.
                    await notes.StartSyncingAsync();
                    await notes.SyncNow();
                    // Nothing pushed: the sample note is absent on the server after the expired
                    // pull.
                    Assert.Empty(document.StickyNotes);

                    // Paid: the next pull (as on reconnecting) finds the sample's note missing on the server.
                    TestCloud.State.MakePaid(service.UserEmail);
                    // ForceSyncAsync brings a new pull, which now sees a paid user and finds the
                    // sample note missing on the server.
                    await notes.ForceSyncAsync();
                    await notes.SyncNow();
                    Assert.True(document.StickyNotes.ContainsKey(SampleTree.NoteId));
                }
                tree.Close();
            }
        }
    }
}
