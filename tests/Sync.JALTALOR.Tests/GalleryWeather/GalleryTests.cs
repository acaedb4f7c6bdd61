using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Sync.JALTALOR.AlbumWalkGallery.Api;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Xunit;

namespace Sync.JALTALOR.Tests.GalleryWeather
{
    public class GalleryTests
    {
        private static HttpConfiguration SignedInConfiguration()
        {
            var configuration = new HttpConfiguration();
            configuration.BasePath = TestCloud.Server.GalleryPath;
            configuration.AuthServiceProvider.AuthService = BearerAuth.ForNewUser();
            return configuration;
        }

        private static async Task<byte[]> ReadAll(Stream stream)
        {
            var buffer = new MemoryStream();
            await stream.CopyToAsync(buffer);
            return buffer.ToArray();
        }

        [Fact]
        public async Task UploadedMediaComesBackByteForByte()
        {
            var media = new MediaApi(SignedInConfiguration());
            var bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
            var mediaId = Guid.NewGuid().ToString();

            await media.CreateMediaAsync(new CreateMediaRequest(mediaId, "photo.jpg", null, "caption", "description", null, 0L, 0L));
            var upload = await media.UploadMediaOrThumbnailAsync(mediaId, "device-1");
            using (var storage = new HttpClient())
                (await storage.PutAsync(upload.Url, new ByteArrayContent(bytes))).EnsureSuccessStatusCode();
            await media.CompleteMediaUploadAsync(mediaId, "device-1");

            var listed = (await media.ListMediaAsync()).Medias.Single(m => m.Id == mediaId);
            Assert.Equal("photo.jpg", listed.FileName);
            Assert.True(listed.IsUploaded);
            using (var download = await media.DownloadMediaOrThumbnailAsync(mediaId))
                Assert.Equal(bytes, await ReadAll(download.Stream));
            var urls = await media.DownloadMediaAndThumbnailURLsAsync(mediaId);
            using (var storage = new HttpClient())
                Assert.Equal(bytes, await storage.GetByteArrayAsync(urls.MediaUrl));
        }

        [Fact]
        public async Task CompletingAnUploadWithNoBytesSentFailsWithTheGalleryErrorCode()
        {
            var media = new MediaApi(SignedInConfiguration());
            var mediaId = Guid.NewGuid().ToString();
            await media.CreateMediaAsync(new CreateMediaRequest(mediaId, "photo.jpg", null, null, null, null, 0L, 0L));
            await media.UploadMediaOrThumbnailAsync(mediaId, "device-1");

            var e = await Assert.ThrowsAsync<HttpApiException>(() => media.CompleteMediaUploadAsync(mediaId, "device-1"));
            Assert.Equal(400, e.ErrorCode);
            Assert.Equal(Error.CodeEnum.MEDIAOBJECTWASNOTUPLOADED, Assert.IsType<Error>(e.ErrorContent).Code);
        }

        [Fact]
        public async Task NodeTreeIsKeptAndDeleted()
        {
            var nodes = new NodeApi(SignedInConfiguration());
            var album = new NodeObject(clientId: "album-1", objectType: NodeObject.ObjectTypeEnum.APVAlbum,
                customProperties: new Dictionary<string, string> { ["title"] = "Summer" }, mediaIds: new List<string> { "m1" });
            var root = new NodeObject(clientId: "root-1", objectType: NodeObject.ObjectTypeEnum.RootNode, children: new List<NodeObject> { album });

            var mapping = await nodes.CreateNodesAsync(new CreateNodeRequest(new List<NodeObject> { root }));
            var albumServerId = mapping.Nodes.Single(n => n.ClientId == "album-1").ServerId;
            var rootServerId = mapping.Nodes.Single(n => n.ClientId == "root-1").ServerId;

            var listedRoot = (await nodes.ListOfNodesAsync()).Nodes.Single();
            Assert.Equal(NodeObject.ObjectTypeEnum.RootNode, listedRoot.ObjectType);
            Assert.Equal(albumServerId, listedRoot.Children.Single().ServerId);
            var gotAlbum = (await nodes.GetNodeAsync(albumServerId)).Nodes.Single();
            Assert.Equal("Summer", gotAlbum.CustomProperties["title"]);
            Assert.Equal(new[] { "m1" }, gotAlbum.MediaIds);

            await nodes.DeleteNodeAsync(rootServerId, "device-1");
            Assert.Empty((await nodes.ListOfNodesAsync()).Nodes);
        }
    }
}
