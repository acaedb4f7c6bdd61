using System;
using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Creates <see cref="MultipartFormDataContent"/> by customized way.
    /// </summary>
    public interface IFormDataBuilder: IDisposable
    {
        /// <summary>
        /// Creates <see cref="MultipartFormDataContent"/>.
        /// </summary>
        HttpContent CreateFormData();

        /// <summary>
        /// Shows caller is it possible to call <see cref="CreateFormData"/> more than once.
        /// Some multipart form data content can't be reused.
        /// </summary>
        bool CanDataBeCreatedMultitimes { get; }
    }
}
