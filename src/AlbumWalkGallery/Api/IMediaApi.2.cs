using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Media endpoints of the gallery service. Every method throws ApiException when the call
    /// fails. According to the remarks, downloads are limited to 60 requests per minute and
    /// upload-URL requests to 1500 per day, so bulk transfers should be paced to stay within these
    /// limits. UploadMediaAsync does not send any bytes; it returns a URL through which the media
    /// is uploaded, and CompleteMediaUploadAsync is a separate call on the same media id. The
    /// thumbnail flag on UploadMediaAsync and DownloadMediaOrThumbnailAsync is nullable and can be
    /// left unset. ListMediaAsync is described as paginated yet takes only a cancellation token,
    /// and like the album list it returns a raw stream provider that the caller must read and
    /// parse. BulkDeleteMediaAsync removes several media in one request, whereas DeleteMediaAsync
    /// removes a single media by its id.
    /// </summary>
    public interface IMediaApi
    {

        /// <summary>
        /// Bulk delete medias
        /// </summary>
        /// <remarks>
        /// Bulk delete medias
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">request body</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of void</returns>
        Task BulkDeleteMediaAsync(BulkDeleteMediasRequest body, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Complete Upload
        /// </summary>
        /// <remarks>
        /// Complete Upload
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">Media ID</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of void</returns>
        Task CompleteMediaUploadAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Create
        /// </summary>
        /// <remarks>
        /// Create
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">request body</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of CreateMediaResponse</returns>
        Task<CreateMediaResponse> CreateMediaAsync(CreateMediaRequest body, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Delete
        /// </summary>
        /// <remarks>
        /// Delete
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">Media ID</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of void</returns>
        Task DeleteMediaAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Download
        /// </summary>
        /// <remarks>
        /// Download the media .
        ///         * **Access-Control:** Members and Inherited Members &gt; FTM Users
        ///         * **Rate Limit:** 60 requests per minute
        /// 
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">Media ID</param>
        /// <param name="thumbnail">thumbnail (optional)</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        Task<Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider> DownloadMediaOrThumbnailAsync(string mediaId, bool? thumbnail = null, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// List
        /// </summary>
        /// <remarks>
        /// Get a paginated list of medias in nested albums
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of <see cref="Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider"/></returns>
        Task<Services.GeneralClient.IResponceStreamProvider> ListMediaAsync(CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Upload
        /// </summary>
        /// <remarks>
        /// Generate a URL you can use to upload the media.
        ///         * **Access-Control:** Members and Inherited Members &gt; FTM Users
        ///         * **Rate Limit:** 1500 requests per day
        /// 
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">Media ID</param>
        /// <param name="thumbnail">thumbnail (optional)</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of GetMediaURLResponse</returns>
        Task<GetMediaURLResponse> UploadMediaAsync(string mediaId, bool? thumbnail = null, CancellationToken cancelToken = default(CancellationToken));

    }
}
