/*
 * Checks the album-walk gallery end to end against the test cloud. A helper signs a user in,
 * uploads a photo and a voice recording, and creates one node tree whose root holds two
 * containers: an albums container and an audio-track container. The first test reads that tree
 * back both as nodes and as built albums, then deletes the root and expects both views to be
 * empty. The second turns the album's story into a .tap zip and compares each entry with the
 * uploaded bytes. Both tests depend on the client ids and property keys the helper sets, so a
 * rename there must be matched in the assertions.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.AlbumWalk;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Gallery
{
    /// <summary>The gallery's node tree and the albums built from it, through the engine.</summary>
    public class GalleryAlbumTests
    {
        /// <summary>
        /// These are fixed byte patterns, so a downloaded entry can be compared byte for byte with
        /// what was uploaded. The two arrays also differ in length, 4000 against 2500.
        /// </summary>
        private static readonly byte[] Photo = Enumerable.Range(0, 4000).Select(i => (byte)(i * 3)).ToArray();
        private static readonly byte[] Voice = Enumerable.Range(0, 2500).Select(i => (byte)(i * 11)).ToArray();

        /// <summary>
        /// Passing null gives empty property and media collections, so callers spell out only what
        /// a node needs. Children become the node's child list in the order given.
        /// </summary>
        private static NodeObject Node(string clientId, NodeObject.ObjectTypeEnum type, Dictionary<string, string> properties = null,
            List<string> mediaIds = null, params NodeObject[] children) =>
            new NodeObject(clientId: clientId, objectType: type, customProperties: properties ?? new Dictionary<string, string>(),
                mediaIds: mediaIds ?? new List<string>(), children: children.ToList());

        /// <summary>
        /// A signed-in user whose gallery has a photo and a voice recording uploaded and a root node holding
        /// an album ("Summer 1950") with one story: the photo and a spot telling of it over the recording.
        /// </summary>
        private static async Task<FtmCloudSyncService> SignedInWithAlbumAsync(string prefix)
        {
            var service = await TestCloud.SignedInAsync(prefix);
            var gallery = service.AlbumWalkGallery;
            // Fresh GUIDs give each run its own media ids. The story refers to the photo by this
            // id both in its media list and in its primary-media property.
            var photoId = Guid.NewGuid().ToString();
            var voiceId = Guid.NewGuid().ToString();
            await gallery.UploadAlbumWalkMediaAsync(new MemoryStream(Photo), photoId, "lake.png", 1, null);
            await gallery.UploadAlbumWalkMediaAsync(new MemoryStream(Voice), voiceId, "voice.m4a", 1, null);

            // The fragment names the audio track by the track's client id, not by a media id.
            // Offset and duration are strings because custom properties map strings to strings.
            var fragment = Node("fragment-1", NodeObject.ObjectTypeEnum.APVAudioFragment,
                new Dictionary<string, string> { ["trackIdentifier"] = "track-1", ["offsetInTrack"] = "0", ["fragmentDuration"] = "2.5" });
            var spot = Node("spot-1", NodeObject.ObjectTypeEnum.APVSpot,
                new Dictionary<string, string> { ["citationText"] = "Grandpa at the lake", ["playIdx"] = "0" }, null, fragment);
            var story = Node("story-1", NodeObject.ObjectTypeEnum.APVStory,
                new Dictionary<string, string> { ["name"] = "At the lake", ["syncableMediaPrefixPrimaryMedia"] = photoId }, new List<string> { photoId }, spot);
            var album = Node("album-1", NodeObject.ObjectTypeEnum.APVAlbum, new Dictionary<string, string> { ["albumTitle"] = "Summer 1950" }, null, story);
            var albums = Node("albums", NodeObject.ObjectTypeEnum.APVContainer, new Dictionary<string, string> { ["containedType"] = "APVAlbum" }, null, album);
            // The track holds the voice media id and sits in its own container beside the albums.
            // The fragment reaches the recording through this track's client id.
            var track = Node("track-1", NodeObject.ObjectTypeEnum.APVAudioTrack, null, new List<string> { voiceId });
            var tracks = Node("tracks", NodeObject.ObjectTypeEnum.APVContainer, new Dictionary<string, string> { ["containedType"] = "APVAudioTrack" }, null, track);
            // One call creates the whole tree from the root down, built with client ids alone.
            // Server ids are read back only afterwards.
            await gallery.CreateNodesAsync(Node("root", NodeObject.ObjectTypeEnum.RootNode, null, null, albums, tracks));
            return service;
        }

        [Fact]
        public async Task NodesAreCreatedListedGotAndDeletedAndAlbumsBuiltFromThem()
        {
            using (var service = await SignedInWithAlbumAsync("gallery-nodes"))
            {
                var gallery = service.AlbumWalkGallery;

                // Exactly one node is listed, the root, and the containers are reached through its
                // children.
                var root = Assert.Single(await gallery.GetListOfNodesAsync());
                Assert.Equal("root", root.ClientId);
                // The cloud assigns server ids, so the album's id is found by walking from the
                // root to the only child of the albums container.
                var albumServerId = root.Children.Single(n => n.ClientId == "albums").Children.Single().ServerId;
                var albumNode = await gallery.GetNodeAsync(albumServerId);
                Assert.Equal("Summer 1950", albumNode.CustomProperties["albumTitle"]);

                // GetAlbums builds albums from the node tree. The album title becomes the name,
                // the album node's server id is kept, and each story appears as a tap whose file
                // carries the story name and its spots' citation texts.
                var album = Assert.Single(await gallery.GetAlbums());
                Assert.Equal("Summer 1950", album.Name);
                Assert.Equal(albumServerId, album.ServerId);
                var story = Assert.Single(album.Taps).TapFile;
                Assert.Equal("At the lake", story.Name);
                Assert.Equal("Grandpa at the lake", Assert.Single(story.Spots).CitationText);

                // DeleteNodeAsync takes a dynamic object, so the id and deviceid members are
                // supplied on an ExpandoObject. Deleting the root is expected to take its whole
                // subtree with it.
                dynamic node = new ExpandoObject();
                node.id = root.ServerId;
                node.deviceid = "device-1";
                await gallery.DeleteNodeAsync(node);
                Assert.Empty(await gallery.GetListOfNodesAsync());
                // With no nodes left, GetAlbums returns null rather than an empty list.
                Assert.Null(await gallery.GetAlbums());
            }
        }

        [Fact]
        public async Task AnAlbumsStoryBecomesATapFileWithItsDataAndMedia()
        {
            using (var service = await SignedInWithAlbumAsync("gallery-tap"))
            {
                var gallery = service.AlbumWalkGallery;
                var story = (await gallery.GetAlbums()).Single().Taps.Single();

                // The tap data built by GetAlbums is used here, not the raw node. The story's
                // media are fetched through gallery.DownloadMedia, and the returned path names a
                // zip that ends with the story name.
                var tapPath = await AlbumWalkUtils.CreateTapFileFromAWTapData(story, gallery.DownloadMedia, null, 0, CancellationToken.None);

                Assert.EndsWith("At the lake.tap", tapPath);
                using (var zip = ZipFile.OpenRead(tapPath))
                {
                    // GetEntry returns null for a missing name, so a missing entry throws here
                    // instead of failing at the assertion.
                    byte[] Entry(string name)
                    {
                        using (var stream = zip.GetEntry(name).Open())
                        using (var buffer = new MemoryStream())
                        {
                            stream.CopyTo(buffer);
                            return buffer.ToArray();
                        }
                    }

                    // The JSON data entry is only checked to contain the quoted story name; it is
                    // not parsed.
                    Assert.Contains("\"At the lake\"", System.Text.Encoding.UTF8.GetString(Entry(AlbumWalkUtils.AWJsonDataFileName)));
                    // The photo was uploaded as lake.png but is stored as image.jpeg. The voice
                    // entry is named from the track's client id, and the citation text goes to a
                    // .transcription entry named from the spot's client id.
                    Assert.Equal(Photo, Entry("image.jpeg"));
                    Assert.Equal(Voice, Entry("track-1.m4a"));
                    Assert.Equal("Grandpa at the lake", System.Text.Encoding.UTF8.GetString(Entry("spot-1.transcription")));
                }
            }
        }
    }
}
