using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CloudStandIn;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Media
{
    /// <summary>
    /// The sizes and counts planned before a media upload, and media kept in step with the tree's journal.
    /// </summary>
    public class MediaSyncTests
    {
        [Fact]
        public async Task SizesAndCountsArePlannedFromWhatIsNotInTheCloud()
        {
            var t = await MediaTree.UploadAsync("media-size");
            t.AddMediaKinds(originals: false);
            var media = t.Media;

            // Local media: 3 media files, a profile picture, 3 thumbnails (2 of them of pictures), a publication.
            Assert.Equal(8, media.GetMediaFileCountToUpload(t.Db, t.MediaDir, MediaType.All));
            Assert.Equal(4, media.GetMediaFileCountToUpload(t.Db, t.MediaDir, MediaType.SpecialDataImportant));
            // Files not in the cloud yet: 2048 + 3072 + 1536 (media) + 1024 (profile picture) bytes.
            Assert.Equal(7, await media.GetMediaSizeInKbToUpload(t.Db, t.MediaDir, MediaType.All));
            Assert.Equal(6, await media.GetMediaSizeInKbToUpload(t.Db, t.MediaDir, MediaType.CommonDataUsual));
            Assert.Equal(new[] { (13, (int?)null, 1L), (13, null, 2L), (13, null, 3L) },
                (await media.GetCommonMediaToUpload(t.Db, t.MediaDir)).OrderBy(m => m.MediaId));
            var (documentSize, mediaSize, _) = t.Service.Documents.CalculateTreeSize(t.Tree, t.MediaDir);
            Assert.Equal(6656, mediaSize);
            Assert.Equal(t.Tree.GetTreeSizeInfo().size + 1024, documentSize);

            await media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document);

            Assert.Equal(0, await media.GetMediaSizeInKbToUpload(t.Db, t.MediaDir, MediaType.All));
            Assert.Null(await media.GetCommonMediaToUpload(t.Db, t.MediaDir));
            Assert.Equal(t.Stored().Values.Sum(b => (long)b.Length), await media.GetSizeOfAllMedia());
        }

        [Fact]
        public async Task MediaAreKeptInStepWithTheJournal()
        {
            // A tree with media of every kind, that syncs its media.
            var t = await MediaTree.UploadAsync("media-journal", tree =>
            {
                tree.AddMediaKinds(originals: false);
                tree.Db.GetSettingsProvider().SetValue("TreeVaultSyncMedia", "1");
            });
            await t.Media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document);
            var before = t.Stored().Keys.ToList();
            t.Exec("DELETE FROM MediaFile WHERE ID = 3");
            t.Exec("DELETE FROM Publication WHERE ID = 1");
            File.Delete(Path.Combine(t.MediaDir, "letter.png"));
            // Photo 2 edited: new content, hash and thumbnail.
            var edited = Enumerable.Range(0, 2500).Select(i => (byte)(i * 17)).ToArray();
            File.WriteAllBytes(Path.Combine(t.MediaDir, "mary_smith.jpg"), edited);
            t.Exec("UPDATE MediaFile SET FileSize = ?, FileHash = 'edited', Thumbnail = ? WHERE ID = 2", edited.LongLength, edited.Take(32).ToArray());

            // As a sync does: the changes with their media, then the media still to upload.
            await t.Document.UploadChanges(t.Db, t.MediaDir);
            var gone = new[] { (13, 3L), (10000, 3L), (21, 1L) };
            Assert.Equal(before.Except(gone).Except(new[] { (13, 2L) }).OrderBy(k => k), t.Stored().Keys.OrderBy(k => k));
            Assert.Equal(edited.Take(32), t.Stored()[(10000, 2)]);
            Assert.False(t.Db.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault);
            await t.Media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.All, t.Document);

            Assert.Equal(before.Except(gone).OrderBy(k => k), t.Stored().Keys.OrderBy(k => k));
            Assert.Equal(edited, t.Stored()[(13, 2)]);
            Assert.Equal(TestCloud.State.Api().Documents[t.SyncId].Version.ToString(), t.Db.GetTreeVaultJournalProvider().VersionMergedToCloud);
        }
    }
}
