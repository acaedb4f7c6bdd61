using System;
using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Http client pool interface
    /// </summary>
    public interface IHttpClientPool : IDisposable
    {
        /// <summary>
        /// Acquires Http client
        /// </summary>
        HttpClient AcquireClient();

        /// <summary>
        /// Frees Http client
        /// </summary>
        void FreeClient(HttpClient acquiredClient);

        /// <summary>
        /// The base path used for constructing Http request from relative paths.
        /// </summary>
        Uri BasePath { get; set; }
    }
}
