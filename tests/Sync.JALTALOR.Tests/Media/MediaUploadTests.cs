/*
 * Tests of the tree's media service against TestCloud, each on a tree from MediaTree.UploadAsync
 * with media rows added by AddMediaKinds. They run StartUploadingMedia and check the stored media
 * by (type, id) pair, the jobs opened per lock kind and the queued cloud media rows. Progress
 * implements IProgressNotificationTV only to run a callback at Committed or PartOfComplete, which
 * the tests use to stop, cancel or restart an upload partway through. The download test copies the
 * tree's database to another folder, strips its thumbnails and publication XML, and downloads the
 * media back into that folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FTM.Data.DB.SQLite;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using FTM.Shared.Interfaces;
using FTM.Shared.TreeVault;
using CloudStandIn;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Media
{
    /// <summary>
    /// The sample tree uploaded by a paid user and media of every kind added, then uploaded in the background
    /// through the tree's media service as the engine joins it, stopped or cancelled, and downloaded again.
    /// </summary>
    public class MediaUploadTests
    {
        /// <summary>
        /// Counts jobs on the tree's document with the given Lock value. Tests compare counts taken
        /// before and after a run.
        /// </summary>
        private static int JobsOf(MediaTree t, string lockKind) =>
            TestCloud.State.Api().Jobs.Values.Count(j => j.SyncId == t.SyncId && j.Lock == lockKind);

        [Fact]
        public async Task EveryMediaKindIsUploadedInCommittedJobs()
        {
            var t = await MediaTree.UploadAsync("media-up");
            t.AddMediaKinds(publications: 41);
            // Baseline counts taken after the tree's upload, so the asserts below measure only
            // this run's jobs.
            int syncJobs = JobsOf(t, "sync"), mediaJobs = JobsOf(t, "media");
            var started = 0;

            var result = await t.Media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document, syncStarted: () => started++);

            // (true, true) after a full run. The stopped run below returns (false, false).
            Assert.Equal((true, true), result);
            var stored = t.Stored();
            Assert.Equal(t.Files["john_smith.jpg"], stored[(13, 1)]);
            Assert.Equal(t.Files["mary_smith.jpg"], stored[(13, 2)]);
            Assert.Equal(t.Files["letter.png"], stored[(13, 3)]);
            Assert.False(stored.ContainsKey((13, 4)));
            Assert.Equal(t.Files[Path.Combine("Backup", "john_smith_1.jpg")], stored[(14, 1)]);
            Assert.Equal(t.Files[Path.Combine("PersonProfiles", "2.jpg")], stored[(5, 2)]);
            Assert.Equal(t.Files["mary_smith.jpg"].Take(48), stored[(10000, 2)]);
            Assert.Equal(t.Files["letter.png"].Take(40), stored[(10000, 3)]);
            Assert.Equal(t.Files["john_smith.jpg"].Take(64), stored[(10000, 1)]);
            // Each of the 41 publications must be stored under type 21 with the bytes of
            // MediaTree.Xml for its id.
            for (int i = 1; i <= 41; i++)
                Assert.Equal(MediaTree.Xml(i), stored[(21, i)]);
            // 44 service media in jobs of 40, the 4 common media in one media job.
            Assert.Equal(2, JobsOf(t, "sync") - syncJobs);
            Assert.Equal(1, JobsOf(t, "media") - mediaJobs);
            // The syncStarted callback must have run twice.
            Assert.Equal(2, started);
            var journal = t.Db.GetTreeVaultJournalProvider();
            Assert.True(journal.IsMediaAllowed);
            Assert.Equal(TestCloud.State.Api().Documents[t.SyncId].Version.ToString(), journal.VersionMergedToCloud);
            // No cloud media rows remain after a full run. The stopped run below leaves 4 of them
            // Queued.
            Assert.Empty(t.CloudMediaRows());
        }

        [Fact]
        public async Task StopEndsBeforeTheNextJobAndCancelThrows()
        {
            var t = await MediaTree.UploadAsync("media-stop");
            t.AddMediaKinds(publications: 41);
            var media = t.Media;
            Task stopping = null;
            // The ?? makes StopUploadingMedia be called only once, even if Committed is reported
            // again.
            var stop = new Progress { OnCommitted = () => stopping = stopping ?? media.StopUploadingMedia() };

            var stopped = await media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document, stop);
            // The stop task is awaited only after the run returns, so the run is checked to end
            // without it.
            await stopping;

            Assert.Equal((false, false), stopped);
            // The first job of 40 service media was committed; nothing more.
            Assert.Equal(1 + 40, t.Stored().Count);
            Assert.Equal(4, t.CloudMediaRows().Count(r => r.State == (int)CloudMediaState.Queued));

            Task cancelling = null;
            var cancel = new Progress { OnPartOfComplete = () => cancelling = cancelling ?? media.CancelUploadingMedia() };
            // The cancel is issued at the first PartOfComplete, and the run must throw instead of
            // returning.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document, cancel));
            await cancelling;
            // No (13, id) entry reached the cloud during the cancelled run.
            Assert.DoesNotContain(t.Stored().Keys, k => k.Item1 == 13);

            // A run started while another runs cancels that one and uploads in its place.
            Task<(bool, bool)> second = null;
            var restart = new Progress();
            // Locked because PartOfComplete may be reported from more than one thread. The ??
            // starts the second run only once.
            restart.OnPartOfComplete = () => { lock (restart) second = second ?? media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document); };
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document, restart));
            Assert.Equal((true, true), await second);
            // 49 entries, the same total as in the full upload test: the second run finished
            // everything the stopped and cancelled runs left.
            Assert.Equal(1 + 44 + 4, t.Stored().Count);

            Assert.Equal((true, true), await media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document));
            // A run with nothing left to upload still returns (true, true) and stores nothing
            // more.
            Assert.Equal(1 + 44 + 4, t.Stored().Count);
        }

        [Fact]
        public async Task MediaAreDownloadedIntoAnEmptyFolderByteForByte()
        {
            var t = await MediaTree.UploadAsync("media-down");
            t.AddMediaKinds();
            await t.Media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document);
            // The same tree on another machine: its own file, none of the media files, thumbnails and publications not yet there.
            Directory.Delete(t.MediaDir, true);
            var copyPath = Path.Combine(Path.GetDirectoryName(t.Tree.FileName), "copy", "Smiths.ftm");
            Directory.CreateDirectory(Path.GetDirectoryName(copyPath));
            t.Db.FullBackupTo(copyPath);
            var copy = new SQLiteStorageProviderNext(copyPath);
            copy.Open();
            var copyDb = copy.DatabaseManager;
            copyDb.DatabaseQueue.ExecuteSync(conn =>
            {
                // Both statements run in one command, so the download must fill thumbnails and
                // publication XML as well as files.
                using (var cmd = new System.Data.SQLite.SQLiteCommand("UPDATE MediaFile SET Thumbnail = NULL; UPDATE Publication SET Xml = NULL", conn))
                    cmd.ExecuteNonQuery();
            });
            var folder = Path.Combine(Path.GetDirectoryName(copyPath), "Smiths Media");

            // As the tree's download does: service media with the tables, then the rest.
            await t.Media.DownloadMedias(copyDb, folder, true);
            await t.Media.DownloadMedias(copyDb, folder, false);

            foreach (var name in new[] { "john_smith.jpg", "mary_smith.jpg", "letter.png", Path.Combine("PersonProfiles", "2.jpg"), Path.Combine("Backup", "john_smith_1.jpg") })
                Assert.Equal(t.Files[name], File.ReadAllBytes(Path.Combine(folder, name)));
            // An empty media file is still created, with length 0.
            Assert.Equal(0, new FileInfo(Path.Combine(folder, "empty.txt")).Length);
            // Six files: the five compared above plus empty.txt.
            Assert.Equal(6, Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length);
            var rows = MediaTree.Rows(copyDb, "SELECT ID, FileName, Thumbnail FROM MediaFile ORDER BY ID");
            // FileName must point into the new folder. With ORDER BY ID, empty.txt is the fourth
            // MediaFile row.
            Assert.Equal(Path.Combine(folder, "john_smith.jpg"), rows[0][1]);
            Assert.Equal(Path.Combine(folder, "empty.txt"), rows[3][1]);
            // The thumbnail of person 1's picture; person 2's picture came as a profile picture of its own.
            Assert.Equal(t.Files["john_smith.jpg"].Take(64), (byte[])rows[0][2]);
            // The restored Xml column must equal MediaTree.Xml(1) read as UTF-8 text.
            Assert.Equal(Encoding.UTF8.GetString(MediaTree.Xml(1)), MediaTree.Rows(copyDb, "SELECT Xml FROM Publication WHERE ID = 1")[0][0]);
            copy.Close();
        }

        /// <summary>The host's progress display, here only to act at a given step.</summary>
        private sealed class Progress : IProgressNotificationTV
        {
            /// <summary>
            /// Invoked from Committed. Left null, it does nothing.
            /// </summary>
            public Action OnCommitted;
            /// <summary>
            /// Invoked from PartOfComplete, whatever its action and count. Left null, it does
            /// nothing.
            /// </summary>
            public Action OnPartOfComplete;

            public void Begin() { }
            public void ResetIteration() { }
            public void Commit() { }
            public void Committed() => OnCommitted?.Invoke();
            public void ContinueLoad(ProgressAction action) { }
            public void PartOfComplete(ProgressAction action, int count) => OnPartOfComplete?.Invoke();
            public void SetNumberOfParts(long count) { }
            public void End() { }
        }
    }
}
