/*
 * Gathers named parts and turns them into multipart/form-data HTTP content. Each AddPart overload
 * only stores a small part builder, and nothing is read or converted until CreateFormData. That
 * call makes a new MultipartFormDataContent, asks every stored builder for a fresh HttpContent in
 * the order added, and remembers the result so Dispose can dispose each form it created. The
 * nested builders cover streams sent as octet-stream file parts, strings, byte arrays, and any
 * object whose runtime type offers ToByteArray.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;


namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Represents the builder for the generation of HTTP content over multipart/form-data.
    /// </summary>
    public class MultipartFormDataContentBuilder : IFormDataBuilder, IDisposable
    {
        /// <summary>
        /// Holds an arbitrary object and turns it into a byte-array part only when the form is
        /// built, so the bytes reflect the object's state at CreateFormData time.
        /// </summary>
        public class DynamicPartBuilder : IPartBuilder {
            private object _content;
            private string _partName;

            public DynamicPartBuilder(string partName, object content) {
                _content = content;
                _partName = partName;
            }

            public HttpContent BuildPart() {
                return Build(_partName, _content);
            }

            public static HttpContent Build(string partName, dynamic content) {
                // Dynamic dispatch resolves ToByteArray on the runtime type; if that type has no
                // such method, the runtime binder throws when the form is built, not when the part
                // is added.
                HttpContent result = new ByteArrayContent(content.ToByteArray());
                result.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { 
                    Name = partName
                };
                return result;
            }
        }

        public class FilePartBuilder : IPartBuilder
        {
            private string _partName;
            private IStreamProvider _fileProvider;
            private Stream _fileStream;
            public FilePartBuilder(string partName, IStreamProvider fileProvider)
            {
                _fileProvider = fileProvider;
                _partName = partName;
            }

            public FilePartBuilder(string partName, Stream fileStream)
            {
                _fileStream = fileStream;
                _partName = partName;
            }

            public HttpContent BuildPart()
            {
                // A stream given directly takes precedence; otherwise the provider's Stream
                // property is read again on every build.
                return Build(_partName, _fileStream ?? _fileProvider.Stream );
            }

            public static HttpContent Build(string partName, Stream file)
            {
                var fileName = "no_file_name_provided";
                // Reflection looks for a public Name property on the stream's runtime type, as
                // FileStream has, and uses its value as the file name.
                var nameData = file.GetType().GetProperty("Name");
                if (nameData != null)
                {
                    var value = nameData.GetValue(file, null);
                    // A null or non-string Name keeps the placeholder name.
                    if (value is string)
                    {
                        fileName = value as string;
                        if (fileName == null)
                            fileName = "";
                    }
                }
                
                // StreamContent reads from the stream's current position when sent, and it
                // disposes the stream along with itself.
                var filePartMultipart = new StreamContent(file)
                {
                    Headers =
                    {
                        ContentDisposition =
                            new ContentDispositionHeaderValue("form-data")
                            {
                                Name = partName,
                                FileName = fileName
                            },
                        ContentType = MediaTypeHeaderValue.Parse("application/octet-stream")
                    }
                };
                return filePartMultipart;
            }
        }

        public class StringPartBuilder : IPartBuilder
        {
            private string _stringContent;
            private string _partName;

            public StringPartBuilder(string partName, string stringContent)
            {
                _stringContent = stringContent;
                _partName = partName;
            }

            public HttpContent BuildPart()
            {
                return Build(_partName, _stringContent);
            }

            public static HttpContent Build(string partName, string stringContent)
            {
                // StringContent keeps its defaults here, UTF-8 text/plain, and the part gets a
                // name but no file name.
                var filePartMultipart = new StringContent(stringContent)
                {
                    Headers =
                    {
                        ContentDisposition =
                            new ContentDispositionHeaderValue("form-data")
                            {
                                Name = partName
                            }
                    }
                };
                return filePartMultipart;
            }
        }

        public class ByteArrayPartBuilder : IPartBuilder
        {
            private byte[] _byteArrayContent;
            private string _partName;

            public ByteArrayPartBuilder(string partName, byte[] byteArrayContent)
            {
                _byteArrayContent = byteArrayContent;
                _partName = partName;
            }

            public HttpContent BuildPart()
            {
                return Build(_partName, _byteArrayContent);
            }

            public static HttpContent Build(string partName, byte[] byteArrayContent)
            {
                // No content type is set on this part, only the form-data name.
                var filePartMultipart = new ByteArrayContent(byteArrayContent)
                {
                    Headers =
                    {
                        ContentDisposition =
                            new ContentDispositionHeaderValue("form-data")
                            {
                                Name = partName
                            }
                    }
                };

                return filePartMultipart;
            }
        }

        /// <summary>
        /// Each implementation returns a new HttpContent object per call, which lets one stored
        /// builder feed several CreateFormData calls.
        /// </summary>
        public interface IPartBuilder
        {
            HttpContent BuildPart();
        }

        public bool CanDataBeCreatedMultitimes {
            get { return _canDataBeCreatedMultitimes; }
        }

        bool _canDataBeCreatedMultitimes;
        /// <summary>
        /// Part builders in the order added; that order is the order of parts in every built form.
        /// </summary>
        List<IPartBuilder> _parts = new List<IPartBuilder>();
        public void AddPart(string partName, IStreamProvider fileProvider)
        {
            _parts.Add(new FilePartBuilder(partName, fileProvider));
        }

        public void AddPart(string partName, Stream fileStream)
        {
            _canDataBeCreatedMultitimes = false;
            _parts.Add(new FilePartBuilder(partName, fileStream));
        }

        public void AddPart(string partName, string stringContent)
        {
            _parts.Add(new StringPartBuilder(partName, stringContent));
        }

        public void AddPart(string partName, byte[] byteArrayContent)
        {
            _parts.Add(new ByteArrayPartBuilder(partName, byteArrayContent));
        }

        public void AddPart(string partName, object content) {
            _parts.Add(new DynamicPartBuilder(partName, content));
        }

        /// <summary>
        /// Every form returned by CreateFormData, kept until Dispose.
        /// </summary>
        private List<MultipartFormDataContent> _builtContent = new List<MultipartFormDataContent>();

        public HttpContent CreateFormData()
        {
            var result = new MultipartFormDataContent();
            foreach (var p in _parts) {
                result.Add(p.BuildPart());
            }
            _builtContent.Add(result);
            return result;
        }

        private bool _disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Disposing a multipart content also disposes the parts inside it, so the
                    // streams wrapped by file parts are closed here too.
                    foreach (var cont in _builtContent)
                    {
                        cont.Dispose();
                    }
                }
                
                // Set even when called without disposing, so a later Dispose does nothing.
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
