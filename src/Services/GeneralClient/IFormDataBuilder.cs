/*
 * Disposable builder of HTTP form content that reports whether the content can be created more
 * than once.
 */
using System;
using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IFormDataBuilder : IDisposable
    {
        HttpContent CreateFormData();
        bool CanDataBeCreatedMultitimes { get; }
    }
}
