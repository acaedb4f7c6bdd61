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
    /// Album endpoints of the gallery service. Every method throws ApiException when the call
    /// fails. ListAlbumsAsync returns a response stream provider instead of parsed albums, so the
    /// caller has to read and deserialize the body. GetAlbumAsync and DeleteAlbumAsync both address
    /// an album by its album id string, and CreateAlbumAsync takes the whole request body.
    /// </summary>
    public interface IAlbumApi
    {

        /// <summary>
        /// Create
        /// </summary>
        /// <remarks>
        /// Create
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">request body</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of CreateAlbumResponse</returns>
        Task<CreateAlbumResponse> CreateAlbumAsync(CreateAlbumRequest body, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Delete
        /// </summary>
        /// <remarks>
        /// Delete
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="albumId">Album ID</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of void</returns>
        Task DeleteAlbumAsync(string albumId, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Get
        /// </summary>
        /// <remarks>
        /// Get
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="albumId">Album ID</param>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of AlbumResponse</returns>
        Task<AlbumResponse> GetAlbumAsync(string albumId, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// List
        /// </summary>
        /// <remarks>
        /// List
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.AlbumWalkGallery.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">cancellation token to close async task</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        Task<Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider> ListAlbumsAsync(CancellationToken cancelToken = default(CancellationToken));

    }
}
