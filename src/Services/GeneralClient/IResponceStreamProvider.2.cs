/*
 * Provides a disposable response stream to which an IProgress receiver of HTTP progress events can
 * be attached.
 */
using System;
using System.IO;
using System.Net.Http.Handlers;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IResponceStreamProvider : IDisposable
    {
        Stream Stream { get; }

        void AttachProgressHandler(IProgress<HttpProgressEventArgs> progress);
    }
}
