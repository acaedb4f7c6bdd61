/*
 * Observer that receives the HttpClient used when an exchange completes, either successfully or
 * with an exception.
 */
using System;
using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IPerformExchangeExecutionObserver
    {
        void ExecuteCompleteSuccess(HttpClient httpClient);
        void ExecuteCompleteWithError(HttpClient httpClient, Exception ex);
    }
}
