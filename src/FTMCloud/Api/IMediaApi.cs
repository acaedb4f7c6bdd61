using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IMediaApi
    {
        /// <summary>
        /// Delete the media file
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteMediaFileAsync(string jobID, long mediaId, int typeId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Download the media file
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> DownloadMediaAsync(string syncId, long mediaId, int typeId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get list of media (meta-information).  If the modifiedSince parameter is defined - returned list of updated media files.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> GetDocumentMediaMetaListAsync(string syncId, string fields = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get list of media (meta-information) which were added for a document. If the modifiedSince parameter is defined - returned list of updated media files.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<DocumentMediaListResponse> GetListMediaOfDocumentAsync(string syncId, int? limit = default(int?), int? skip = default(int?), string modifiedSince = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Retrieve information about a media.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MedialistItem</returns>
        System.Threading.Tasks.Task<MedialistResponse> GetMediaInfoAsync(string syncId, long mediaId, int typeId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload the media file
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadMediaFileAsync(System.IO.Stream mediaData, string jobID, long mediaId, int typeId, bool? service = default(bool?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload the media file
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadMediaFileAsync(IReadableStreamProvider mediaData, string jobID, long mediaId, int typeId, bool? service = default(bool?), CancellationToken cancelToken = default(CancellationToken), string contentType = null);
        /// <summary>
        /// Retrieve total size of media files associated with the current document. Only userss, sharing this document can use this API.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>WebUIDocumentGetMediaSizeResponse</returns>
        System.Threading.Tasks.Task<WebUIDocumentGetMediaSizeResponse> WebUIGetDocumentMediaSizeAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
    }
}
