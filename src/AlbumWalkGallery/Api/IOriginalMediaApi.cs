using System.Collections.Generic;
using System.Threading;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IOriginalMediaApi
    {
        /// <summary>
        /// Create original media metadata. Request body contains Media properties json-array.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>PhotoListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.BulkCreateMediasResponse> BulkCreateOriginalMediasAsync(Sync.JALTALOR.AlbumWalkGallery.Model.BulkCreateOriginalMediasRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Create Original Media metadata.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>CreateMediaResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.CreateMediaResponse> CreateOriginalMediaAsync(Sync.JALTALOR.AlbumWalkGallery.Model.CreateOriginalMediaRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Query original media.
        /// </summary>
        /// <remarks>
        /// If mediaType parameter isn&#x27;t present it return all available original media for the user&#x27;s cloud
        /// </remarks>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OriginalMediaListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.OriginalMediaListResponse> ListOriginalMediaAsync(string ownerServerId = null, string mediaType = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// List all original media metadata that are fully uploaded.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OriginalMediaListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.OriginalMediaListResponse> ListUncompletedOriginalMediaAsync(CancellationToken cancelToken = default(CancellationToken));
    }
}
