/*
 * Extends the limited persistent-connection pool so that each message handler it builds reports
 * download progress through the pool's own HttpReceiveProgress event.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Http.Handlers;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public class LimitedPersistentConnectionHttpClientWithProgressPool
        : LimitedPersistentConnectionHttpClientPool, IHttpClientWithProgressPool
    {
        public LimitedPersistentConnectionHttpClientWithProgressPool(
            int persistentConnectionCount,
            Uri basePath,
            DecompressionMethods decompress = DecompressionMethods.None,
            IHttpMessageHandlerProvider messageHandlerProvider = null)
            : base(persistentConnectionCount, basePath, decompress, messageHandlerProvider)
        { }

        protected override HttpMessageHandler GetMessageHandler()
        {
            var progressHandler = new ProgressMessageHandler();
            // The lambda reads the event when progress is reported, so subscribers added after the
            // handler was built still get notified.
            progressHandler.HttpReceiveProgress += (sender, args) => HttpReceiveProgress?.Invoke(sender, args);

            var innerHandler = base.GetMessageHandler();
            // When the base supplies no handler, InnerHandler keeps whatever the progress
            // handler's constructor gave it.
            if (innerHandler != null)
                progressHandler.InnerHandler = innerHandler;

            return progressHandler;
        }

        public event EventHandler<HttpProgressEventArgs> HttpReceiveProgress;
    }

}
