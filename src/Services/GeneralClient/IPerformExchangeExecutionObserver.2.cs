/*
 * Receives the outcome of an exchange on an HttpClient: either success, or an error with its
 * exception.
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
