using System;
using System.Threading.Tasks;
using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Returns the exception rather than throwing it, leaving the caller to throw. It is
    /// asynchronous, so it can await work on the response.
    /// </summary>
    public delegate Task<Exception> HttpExceptionFactory(HttpResponseMessage response);

    /// <summary>
    /// Provides instance of the <c>DelegatingHandler</c>
    /// </summary>
    public interface IHttpMessageHandlerProvider
    {
        /// <summary>
        /// fires on <c>MessageHandlerFactory</c> change to signal the fact to dependent objects
        /// </summary>
        event EventHandler MessageHandlerFactoryChanged;

        /// <summary>
        /// Provides the instance of <c>DelegatingHandler</c>
        /// </summary>
        IDelegatingHandlerFactory MessageHandlerFactory { get; }
    }

    /// <summary>
    /// Creates instances of an HttpMessageHandler
    /// </summary>
    public interface IDelegatingHandlerFactory
    {
        /// <summary>
        /// Creates prerequisites to instantiate the HttpClient object
        /// </summary>
        DelegatingHandler CreateHandler();
    }
}
