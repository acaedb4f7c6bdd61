using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.IO;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IMediaApi
    {
        /// <summary>
        /// Deletes media file from sync document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job id</param>
        /// <param name="mediaId">Media id of media to delete.</param>
        /// <param name="typeId">Media type id.</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteMediaFileAsync(string jobID, long mediaId, int typeId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Downloads media file for a given document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="mediaId">Media id of media to download.</param>
        /// <param name="typeId">Media type id.</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> DownloadMediaAsync(string syncId, long mediaId, int typeId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets the associated public/private media id list for the synchronized document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="fields">csv list of fields in the response (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> GetDocumentMediaMetaListAsync(string syncId, string fields = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets media file info
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="mediaId">Media id of media to get info.</param>
        /// <param name="typeId">Media type id.</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of MedialistResponse</returns>
        System.Threading.Tasks.Task<MedialistResponse> GetMediaInfoAsync(string syncId, long mediaId, int typeId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Uploads media file for a given document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaData"></param>
        /// <param name="jobID">Job id</param>
        /// <param name="mediaId">Media id of media to upload.</param>
        /// <param name="typeId">Media type id.</param>
        /// <param name="service">A flag if media file is associated with document file (like Stamps)  (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UploadMediaFileAsync(Stream mediaData, string jobID, long mediaId, int typeId, bool? service = default(bool?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Uploads media file for a given document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaData"></param>
        /// <param name="jobID">Job id</param>
        /// <param name="mediaId">Media id of media to upload.</param>
        /// <param name="typeId">Media type id.</param>
        /// <param name="service">A flag if media file is associated with document file (like Stamps)  (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <param name="contentType">Content type for the body (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UploadMediaFileAsync(Services.Services.IReadableStreamProvider mediaData, string jobID, long mediaId, int typeId, bool? service = default(bool?), System.Threading.CancellationToken cancelToken = default(CancellationToken), string contentType = null);
        /// <summary>
        /// Gets summary size of all media files for the given document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebUIDocumentGetMediaSizeResponse</returns>
        System.Threading.Tasks.Task<WebUIDocumentGetMediaSizeResponse> WebUIGetDocumentMediaSizeAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
