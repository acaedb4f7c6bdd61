using System;
using System.Net.Http.Handlers;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Http client pool interface
    /// </summary>
    public interface IHttpClientWithProgressPool
    {
        /// <summary>
        /// Raised as response bytes arrive, so it can drive download progress.
        /// </summary>
        event EventHandler<HttpProgressEventArgs> HttpReceiveProgress;
    }
}
