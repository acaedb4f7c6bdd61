/*
 * Collects named form fields and turns them into URL-encoded HTTP content. Every content object it
 * hands out is kept so that Dispose can release them all, which lets CreateFormData be called any
 * number of times.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public class FormUrlEncodedContentBuilder : IFormDataBuilder
    {
        private Dictionary<string, string> _formUrlencodedParams = new Dictionary<string, string>();

        private List<FormUrlEncodedContent> _builtContent = new List<FormUrlEncodedContent>();

        #region Implement IFormDataBuilder


        /// <summary>
        /// A repeated part name overwrites the earlier value, so only the last value is sent.
        /// </summary>
        public void AddPart(string partName, string content) => _formUrlencodedParams[partName] = content;

        public HttpContent CreateFormData()
        {
            var result = new FormUrlEncodedContent(_formUrlencodedParams);
            // Kept so that Dispose can release it together with any earlier results from this
            // builder.
            _builtContent.Add(result);

            return result;
        }

        public bool CanDataBeCreatedMultitimes => true;

        #endregion

        #region DisposablePattern

        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {

                    foreach (var content in _builtContent)
                    {
                        content.Dispose();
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
