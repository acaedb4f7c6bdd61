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
    public interface IReusableMediaApi
    {
        /// <summary>
        /// Create Reusable Media metadata.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>CreateMediaResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.CreateMediaResponse> CreateReusableMediaAsync(Sync.JALTALOR.AlbumWalkGallery.Model.CreateReusableMediaRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Query media.
        /// </summary>
        /// <remarks>
        /// If mediaType parameter isn&#x27;t present it return all available reusable media for the user&#x27;s cloud
        /// </remarks>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>ReusableMediaListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.ReusableMediaListResponse> ListReusableMediaAsync(string mediaType = null, CancellationToken cancelToken = default(CancellationToken));
    }
}
