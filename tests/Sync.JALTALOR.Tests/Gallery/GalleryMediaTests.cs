/*
 * One test takes the album walk gallery through the engine: upload of a photo and a sound,
 * listing, sequential and parallel download, deletion, the local media cache and ClearCache. The
 * bool in each download tuple selects the saved name. True saves under the uploaded file name.
 * False saves under the media id with an extension, as the asserted paths show. A photo deleted on
 * the server still downloads from the cache until ClearCache empties it. A later download of it
 * then reports an error and writes no file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Shared.Controls;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Gallery
{
    /// <summary>The gallery's media through the engine.</summary>
    public class GalleryMediaTests
    {
        /// <summary>
        /// Sums the values passed to Increment. SetPosition is ignored.
        /// </summary>
        private class Progress : IProgressCallback
        {
            public int Items;
            public void Increment(int value) => Items += value;
            public void SetPosition(int position) { }
        }

        [Fact]
        public async Task MediaAreUploadedListedDownloadedCachedAndDeleted()
        {
            using (var service = await TestCloud.SignedInAsync("gallery-media"))
            {
                var gallery = service.AlbumWalkGallery;
                // The int is cast to byte, so values wrap modulo 256. For example, i = 20 gives
                // 260, which becomes 4.
                var photo = Enumerable.Range(0, 50000).Select(i => (byte)(i * 13)).ToArray();
                var sound = Enumerable.Range(0, 3000).Select(i => (byte)(i * 5)).ToArray();
                var photoId = Guid.NewGuid().ToString();
                var soundId = Guid.NewGuid().ToString();
                await gallery.UploadAlbumWalkMediaAsync(new MemoryStream(photo), photoId, "photo.png", 1, null, "caption");
                await gallery.UploadAlbumWalkMediaAsync(new MemoryStream(sound), soundId, "voice.m4a", 1, null);

                // ToDictionary throws on a repeated Id, so each media must be listed once.
                var listed = (await gallery.GetMediaObjects()).ToDictionary(m => m.Id);
                Assert.Equal("photo.png", listed[photoId].FileName);
                Assert.True(listed[soundId].IsUploaded);

                var dir = Directory.CreateTempSubdirectory().FullName;
                var progress = new Progress();
                var sequential = await gallery.DownloadMedia(new List<(string, string, bool)> { (photoId, dir, true), (soundId, dir, false) }, progress, 0, CancellationToken.None);
                // (false, false) is the result expected of a download in which nothing failed. The
                // single-media overload's isAbortedByError, true further down, is what a failure
                // sets.
                Assert.Equal((false, false), sequential);
                Assert.Equal(photo, File.ReadAllBytes(Path.Combine(dir, "photo.png")));
                Assert.Equal(sound, File.ReadAllBytes(Path.Combine(dir, soundId + ".m4a")));
                // Two items for the two media downloaded.
                Assert.Equal(2, progress.Items);

                await gallery.DeleteAlbumWalkMediaAsync(photoId);
                Assert.DoesNotContain(await gallery.GetMediaObjects(), m => m.Id == photoId);

                // Deleted on the server, the photo still comes from the local cache; the sound is downloaded again.
                var parallelDir = Directory.CreateTempSubdirectory().FullName;
                var parallel = await gallery.DownloadMediaParallel(new List<(string, string, bool)> { (photoId, parallelDir, false), (soundId, parallelDir, true) }, CancellationToken.None);
                Assert.Equal((false, false), parallel);
                Assert.Equal(photo, File.ReadAllBytes(Path.Combine(parallelDir, photoId + ".jpeg")));
                Assert.Equal(sound, File.ReadAllBytes(Path.Combine(parallelDir, "voice.m4a")));

                gallery.ClearCache();
                Assert.Empty(Directory.GetFiles(FtmAlbumWalkGalleryCloudService.AWGalleryCachedMediaDir));
                var afterClear = await gallery.DownloadMedia(photoId, Path.Combine(parallelDir, "again.png"), null, 0, CancellationToken.None);
                // The photo was deleted on the server and its cached copy cleared, so this
                // download must abort with an error and leave no file.
                Assert.True(afterClear.isAbortedByError);
                Assert.False(File.Exists(Path.Combine(parallelDir, "again.png")));

                // One uncached media for two folders reaches both.
                var twice = await gallery.DownloadMediaParallel(new List<(string, string, bool)> { (soundId, dir, true), (soundId, parallelDir, false) }, CancellationToken.None);
                // The one sound gets the file name in the first folder (true) and the id name in
                // the second (false).
                Assert.Equal((false, false), twice);
                Assert.Equal(sound, File.ReadAllBytes(Path.Combine(dir, "voice.m4a")));
                Assert.Equal(sound, File.ReadAllBytes(Path.Combine(parallelDir, soundId + ".m4a")));
            }
        }
    }
}
