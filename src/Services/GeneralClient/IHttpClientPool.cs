using System;
using System.Net.Http;
using System.Net.Http.Handlers;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Each AcquireClient must be matched by FreeClient with the same instance; otherwise that
    /// client stays unavailable to other callers.
    /// </summary>
    public interface IHttpClientPool : IDisposable
    {
        Uri BasePath { get; set; }

        /// <summary>
        ///     Guarantees exclusive access to one of HttpClient-s in a pool queue
        /// </summary>
        HttpClient AcquireClient();

        /// <summary>
        ///     Frees acquired HttpClient
        /// </summary>
        /// <param name="acquiredClient"></param>
        void FreeClient(HttpClient acquiredClient);
    }

    /// <summary>
    /// Does not extend IHttpClientPool, so a pool needing both must implement both.
    /// </summary>
    public interface IHttpClientWithProgressPool
    {
        event EventHandler<HttpProgressEventArgs> HttpReceiveProgress;
    }

}
