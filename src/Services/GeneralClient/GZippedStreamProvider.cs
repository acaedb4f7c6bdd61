/*
 * Compresses the content a subclass supplies into a GZip copy the first time Stream is read, and
 * hands out that compressed copy in place of the original. Subclasses provide the raw content
 * through GetStreamInternal and rewind it through ReInitializeStreamInternal. A source longer than
 * InMemoryStreamLimit (10485760 bytes, 10 MiB) is compressed into a temporary file when one can be
 * created; otherwise it is compressed into memory. ReInitializeStream either reopens that temp
 * file or rewinds the source and compresses it again, and Dispose deletes the temp file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using Sync.JALTALOR.Services.Services;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public abstract class GZippedStreamProvider : IReadableStreamProvider
    {
        /// <summary>
        /// Compressed copy created lazily by the Stream getter; it is null until first access and
        /// again after ReInitializeStream or Dispose clears it.
        /// </summary>
        private Stream _gzippedStream;
        /// <summary>
        /// Path of the temp file holding the compressed data, or null when compression went to
        /// memory; once set it survives ReInitializeStream so later reads reopen the same file.
        /// </summary>
        private string _tempFileName;
        private const int InMemoryStreamLimit = 10485760;

        protected abstract Stream GetStreamInternal();

        protected abstract Task ReInitializeStreamInternal();

        public bool IsContentInGzip
        {
            get { return true; }
        }

        public virtual Stream Stream
        {
            get
            {
                if (_gzippedStream == null)
                {
                    CreateGZipStream();
                }

                return _gzippedStream;
            }
        }

        private void CreateGZipStream()
        {
            var origStream = GetStreamInternal();
            // If Length throws, as it does for non-seekable streams, the value stays -1, so the
            // source counts as small and is compressed into memory.
            long origStreamLength = -1;
            try
            {
                origStreamLength = origStream.Length;
            }
            catch
            {
                // ignored
            }


            if (origStreamLength > InMemoryStreamLimit)
            {
                try
                {
                    // If no temp file can be created, _tempFileName stays null and the code below
                    // falls back to a MemoryStream.
                    _tempFileName =  Path.GetTempFileName();
                }
                catch
                {
                    // ignored
                }
            }

            var gzipCompressTarget =  _tempFileName == null ? (Stream) new MemoryStream() : new FileStream(_tempFileName, FileMode.OpenOrCreate);

            // leaveOpen is true so disposing the GZipStream writes the GZip trailer without
            // closing the target, which is kept and returned.
            var gzipStream = new GZipStream(gzipCompressTarget, CompressionMode.Compress, true);

            origStream.CopyTo(gzipStream);
            gzipStream.Flush();
            gzipStream.Dispose();
            if (_tempFileName != null)
            {
                gzipCompressTarget.Flush();
            }
            
            // Rewinds the target so readers start at the first compressed byte rather than at the
            // end where writing stopped.
            gzipCompressTarget.Position = 0;

            _gzippedStream = gzipCompressTarget;
        }

        public virtual async Task ReInitializeStream()
        {
            _gzippedStream?.Dispose();
            _gzippedStream = null;
            if (_tempFileName != null)
            {
                 // Reopens the finished compressed file, so a large source is not requested or
                 // compressed a second time.
                 _gzippedStream = new FileStream(_tempFileName, FileMode.Open);
            }
            else
            {
                await ReInitializeStreamInternal();
                CreateGZipStream();
            }
        }

        #region IDisposable Support
        private bool _disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _gzippedStream?.Dispose();
                    _gzippedStream = null;

                    if (_tempFileName != null)
                    {
                        try
                        {
                            // If deletion throws, _tempFileName keeps its value.
                            System.IO.File.Delete(_tempFileName);
                            _tempFileName = null;
                        }
                        catch {
                            // ignored
                        }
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
