/*
 * Wraps an existing stream and a gzip flag behind the stream-provider interfaces.
 * Re-initialization is handed to a callback supplied by the caller, which receives the current
 * stream and returns its replacement. Disposal can dispose whichever stream is current at that
 * moment.
 */
using Sync.JALTALOR.Services.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    public class CustomStreamProviderWrapper : Sync.JALTALOR.Services.IStreamProvider, IReadableStreamProvider
    {
        private Stream _stream;
        private bool _isGzipped;
        private Func<Stream, Task<Stream>> _onReinit;
        private bool _disposeStream;

        public CustomStreamProviderWrapper(Stream stream, bool isGzipped, Func<Stream, Task<Stream>> onReinit, bool disposeStream = true)
        {
            _stream = stream; _isGzipped = isGzipped; _onReinit = onReinit; _disposeStream = disposeStream;
        }

        public bool IsContentInGzip => _isGzipped;

        public Stream Stream => _stream;

        /// <summary>
        /// The callback gets the current stream, and whatever it returns becomes the exposed
        /// Stream; nothing here disposes the old one.
        /// </summary>
        public async Task ReInitializeStream()
        {
            _stream = await _onReinit(_stream);
        }

        #region IDisposable Support
        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // With disposeStream false the caller keeps ownership, and the stream stays
                    // open.
                    if (_disposeStream)
                    {
                        _stream?.Dispose();
                        _stream = null;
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
