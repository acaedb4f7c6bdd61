using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.AlbumWalkGallery.Client
{
    /// <summary>
    /// Represents a readable-only configuration contract.
    /// </summary>
    public interface IHttpReadableConfiguration
    {
        /// <summary>
        /// Gets the base path.
        /// </summary>
        string BasePath { get; }

        /// <summary>
        /// Gets the date time format.
        /// </summary>
        string DateTimeFormat { get; }

        /// <summary>
        /// Gets the default header.
        /// </summary>
        IDictionary<string, string> DefaultHeader { get; }

        /// <summary>
        /// Gets or sets the user agent.
        /// </summary>
        string UserAgent { get; set; }

        /// <summary>
        /// Gets the temp folder path.
        /// </summary>
        string TempFolderPath { get; }

        /// <summary>
        /// Gets the authorization service.
        /// </summary>
        IAuthService AuthService { get; }

        /// <summary>
        /// Gets or sets the authorization service provider.
        /// </summary>
        IAuthServiceProvider AuthServiceProvider { get; set; }

        /// <summary>
        /// Gets or sets the accepted API version.
        /// </summary>
        string AcceptVersion { get; set; }

        /// <summary>
        /// Gets the HTTP client pool.
        /// </summary>
        IHttpClientPool ClientPool { get; }

        /// <summary>
        /// Gets the factory of strategies repeating a request on network errors.
        /// </summary>
        IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; }

        /// <summary>
        /// Gets the logging.
        /// </summary>
        ILogging Logging { get; }

        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the observer of request executions.
        /// </summary>
        IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        /// <summary>
        /// Gets the strategy repeating a request for the given response.
        /// </summary>
        IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<Task> prepareBeforeRetry);
    }
}
