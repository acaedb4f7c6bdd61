/*
 * Creates a new HttpClient for every AcquireClient call and never shares or reuses one. Each
 * client runs over its own HttpClientHandler with the configured decompression, optionally wrapped
 * by a delegating handler from the provider. Every client gets the current BasePath and no
 * timeout, and is recorded in a locked list so FreeClient or Dispose can dispose those still
 * outstanding.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Cache;
using System.Net.Http;
using System.Threading;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public class NoPersistentConnectionHttpClientPool : IHttpClientPool, IDisposable
    {
        private IHttpMessageHandlerProvider _messageHandlerProvider;
        private List<HttpClient> _acquiredClients;
        private DecompressionMethods _decompressionMethod;
        public NoPersistentConnectionHttpClientPool(Uri basePath, DecompressionMethods decompres = DecompressionMethods.None, IHttpMessageHandlerProvider messageHandlerProvider = null)
        {
            _messageHandlerProvider = messageHandlerProvider;
            _acquiredClients = new List<HttpClient>();
            BasePath = basePath;
            _decompressionMethod = decompres;
        }

        public HttpClient AcquireClient()
        {
            // With no provider, or a provider that returns no factory, the client uses the
            // HttpClientHandler directly.
            var handlerFactory = _messageHandlerProvider?.MessageHandlerFactory ;
            HttpClientHandler handler = null;
            if (_decompressionMethod != DecompressionMethods.None)
            {
                handler = new HttpClientHandler() {
                    AutomaticDecompression = _decompressionMethod
                };
            }
            else
            {
                handler = new HttpClientHandler();
            }
                
            HttpClient result = null;
            if (handlerFactory != null)
            {
                // The provider's handler becomes the outer one, so each request passes through it
                // before reaching the HttpClientHandler.
                var delHandler = handlerFactory.CreateHandler();
                if (handler != null) { 
                    delHandler.InnerHandler = handler;
                }
                
                result = new HttpClient(delHandler);
                
            }
            else if (handler == null)
            {
                result = new HttpClient();
            }
            else
            {
                result = new HttpClient(handler);
            }

            lock (_acquiredClients)
            {
                _acquiredClients.Add(result);
            }
            // BaseAddress is copied per client, so changing BasePath later affects only clients
            // acquired afterwards.
            result.BaseAddress = BasePath;
            // With no timeout, a request ends by completing, by failing or through the caller's
            // cancellation token.
            result.Timeout = Timeout.InfiniteTimeSpan;
            return result;
        }

        public void FreeClient(HttpClient acquiredClient)
        {
            var removed = false;
            lock (_acquiredClients)
            {
                // Only a client still recorded here is disposed, so freeing a client twice, or one
                // from elsewhere, does nothing.
                removed = _acquiredClients.Remove(acquiredClient);
            }
            if (removed)
            {
                acquiredClient.Dispose();
            }
        }

        public Uri BasePath { get; set; }
        #region IDisposable Support
        private bool _disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    lock (_acquiredClients)
                    {
                        // Disposes every client not yet freed and empties the list.
                        foreach (var cl in _acquiredClients)
                        {
                            cl.Dispose();
                        }
                        _acquiredClients.Clear();
                    }
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
