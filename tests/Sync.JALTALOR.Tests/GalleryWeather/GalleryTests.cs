/*
 * Drives the gallery media API directly over HTTP as a new signed-in user. It creates a media
 * record with zero declared sizes and sends the upload step without content. It then expects
 * completion to fail with status 400 and the gallery's not-uploaded error code.
 */
using System;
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

        [Fact]
        public async Task CompletingAnUploadWithNoBytesSentFailsWithTheGalleryErrorCode()
        {
            var media = new MediaApi(SignedInConfiguration());
            var mediaId = Guid.NewGuid().ToString();
            await media.CreateMediaAsync(new CreateMediaRequest(mediaId, "photo.jpg", null, null, null, null, 0L, 0L));
            await media.UploadMediaOrThumbnailAsync(mediaId, "device-1");

            var e = await Assert.ThrowsAsync<HttpApiException>(() => media.CompleteMediaUploadAsync(mediaId, "device-1"));
            Assert.Equal(400, e.ErrorCode);
            // ErrorContent must be an instance of the gallery's Error model, so the code is
            // checked as an enum value, not as text.
            Assert.Equal(Error.CodeEnum.MEDIAOBJECTWASNOTUPLOADED, Assert.IsType<Error>(e.ErrorContent).Code);
        }
    }
}
