/*
 * Bundles an HTTP response stream with its response message and the pooled HttpClient that
 * produced it, so disposing the provider releases all three. When a progress handler is attached
 * and the pool implements IHttpClientWithProgressPool, the provider subscribes to the pool's
 * receive-progress event and passes on only the events raised for this response's request. Dispose
 * unsubscribes, disposes the stream and then the message, and returns the client through
 * FreeClient.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Handlers;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Stream provider that releases <see cref="HttpClient"/> connection on disposal
    /// </summary>
    public class HttpClientResponceStreamProvider : IResponceStreamProvider
    {
        private HttpClient _httpClient;
        private HttpResponseMessage _responceMsg;
        private Stream _responceStream;
        private IHttpClientPool _clientPool;
        private IProgress<HttpProgressEventArgs> _progress;

        public HttpClientResponceStreamProvider(HttpClient httpClient, HttpResponseMessage responceMsg, Stream responceStream, IHttpClientPool httpClientPool)
        {
            _httpClient = httpClient;
            _responceMsg = responceMsg;
            _responceStream = responceStream;
            _clientPool = httpClientPool;
        }

        /// <summary>
        /// The subscription stays in place until Dispose, which unsubscribes only while _progress
        /// is non-null, so passing null here never subscribes.
        /// </summary>
        public void AttachProgressHandler(IProgress<HttpProgressEventArgs> progress)
        {
            _progress = progress;
            if (_progress != null)
            {
                var progressPool = _clientPool as IHttpClientWithProgressPool;
                if (progressPool != null)
                {
                    progressPool.HttpReceiveProgress += ClientPoolOnHttpReceiveProgress;
                }
            }
        }

        private void ClientPoolOnHttpReceiveProgress(object sender, HttpProgressEventArgs e)
        {
            // The pool raises this event for the requests of every client it owns; comparing
            // against this response's RequestMessage limits reporting to this one download.
            if (sender == _responceMsg.RequestMessage)
            {
                _progress.Report(e);
            }
        }

        public Stream Stream
        {
            get { return _responceStream; }
        }

        #region IDisposable Support
        private bool _disposedValue = false; // To detect redundant Dispose call

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_progress != null)
                    {
                        var progressPool = _clientPool as IHttpClientWithProgressPool;
                        if (progressPool != null)
                        {
                            progressPool.HttpReceiveProgress -= ClientPoolOnHttpReceiveProgress;
                        }
                    }

                    _responceStream?.Dispose();
                    _responceStream = null;

                    // The message is disposed after its content stream, and both are released
                    // before the client goes back to the pool.
                    _responceMsg?.Dispose();
                    _responceMsg = null;

                    if (_httpClient != null)
                    {
                        // The client is handed back rather than disposed; the pool decides whether
                        // to reuse it or dispose it.
                        _clientPool.FreeClient(_httpClient);

                        _httpClient = null;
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
