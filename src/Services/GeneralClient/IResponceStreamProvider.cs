/*
 * Disposable holder of a response stream that can take a progress reporter for HTTP progress
 * events.
 */
using System;
using System.Net.Http;
using System.Net.Http.Handlers;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IResponceStreamProvider : IDisposable
    {
        System.IO.Stream Stream { get; }
        void AttachProgressHandler(IProgress<HttpProgressEventArgs> progress);
    }
}
