/*
 * Supplies a request body from an IFormDataBuilder as a stream. The form content is copied into
 * memory once, and the same buffer is rewound each time the base provider asks for the stream
 * again.
 */
using System.IO;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public class FormDataGZipStreamProvider : GZippedStreamProvider
    {
        private IFormDataBuilder _formDataBuilder;
        /// <summary>
        /// Null until the stream is first requested, then holds the whole form body.
        /// </summary>
        private MemoryStream _content;

        public FormDataGZipStreamProvider(IFormDataBuilder formDataBuilder)
        {
            _formDataBuilder = formDataBuilder;
        }

        protected override Stream GetStreamInternal()
        {
            if (_content == null)
            {
                _content = new MemoryStream();
                // Wait blocks the calling thread until the copy ends, and a failure surfaces as an
                // AggregateException.
                _formDataBuilder.CreateFormData().CopyToAsync(_content).Wait();
                // Rewound so reading starts at the first byte, not at the end where the copy
                // stopped.
                _content.Position = 0;
            }

            return _content;
        }

        protected override Task ReInitializeStreamInternal()
        {
            if (_content != null)
                _content.Position = 0;

            return Task.CompletedTask;
        }


        #region DisposablePattern

        private bool _disposedValue = false;

        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _formDataBuilder?.Dispose();
                    _formDataBuilder = null;
                }

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
