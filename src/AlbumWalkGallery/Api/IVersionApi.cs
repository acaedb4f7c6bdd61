using System;
using System.Threading;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using System.Net.Http;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IVersionApi
    {
        /// <summary>
        /// Returns information about the server version.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Version</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.Version> GetVersionAsync(CancellationToken cancelToken = default(CancellationToken));
    }
}
