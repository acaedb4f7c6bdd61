/*
 * Serializes an object to JSON with Newtonsoft.Json and supplies that JSON as the raw content that
 * GZippedStreamProvider compresses. Serialization happens once, on the first GetStreamInternal
 * call; ReInitializeStreamInternal only rewinds the cached JSON so the base class can compress it
 * again.
 */
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public class JsonObjectGZippedStream<T> : GZippedStreamProvider
    {
        private T _obj;
        private MemoryStream _jsonRepresentation;
        private StreamWriter _streamWriter;

        public JsonObjectGZippedStream(T obj)
        {
            _obj = obj;
        }

        protected override Stream GetStreamInternal()
        {
            if (_jsonRepresentation == null)
            {
                _jsonRepresentation = new MemoryStream();

                _streamWriter = new StreamWriter(_jsonRepresentation);
                using (var writer = new JsonTextWriter(_streamWriter))
                {
                    // Keeps the StreamWriter and MemoryStream open when the using block disposes
                    // the JsonTextWriter, so the JSON stays readable afterward.
                    writer.CloseOutput = false;
                    JsonSerializer serializer = new JsonSerializer();

                    serializer.Serialize(writer, _obj);

                    writer.Flush();
                }
                // Rewinds so the base class's CopyTo reads the JSON from its first byte.
                _jsonRepresentation.Position = 0;
            }

            return _jsonRepresentation;
        }

        protected override Task ReInitializeStreamInternal()
        {
            if (_jsonRepresentation != null)
            {
                _jsonRepresentation.Position = 0;
            }
            return Task.CompletedTask;
        }

        #region Disposability
        private bool _disposedValue;

        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _jsonRepresentation?.Dispose();
                    _jsonRepresentation = null;

                    _streamWriter?.Dispose();
                    _streamWriter = null;
                }

                _disposedValue = true;
            }

            // Base disposal runs after the JSON streams are released and disposes the compressed
            // copy and deletes any temp file.
            base.Dispose(disposing);
        }
        #endregion
    }
}
