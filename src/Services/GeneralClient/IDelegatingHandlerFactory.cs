using System.Net.Http;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Generates Web Server DelegatingMessageHandler to process HTTP requests and responses
    /// </summary>
    public interface IDelegatingHandlerFactory
    {
        /// <summary>
        /// Generates Web Server DelegatingMessageHandler to process HTTP requests and responses
        /// </summary>
        DelegatingHandler CreateHandler();
    }
}
