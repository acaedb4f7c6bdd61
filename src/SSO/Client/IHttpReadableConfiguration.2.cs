using System.Collections.Generic;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using System.Threading.Tasks;
using System;

namespace Sync.JALTALOR.SSO.Client
{
    /// <summary>
    /// Public read-only access to Configuration
    /// </summary>
    public interface IHttpReadableConfiguration
    {
        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>The base path.</value>
        string BasePath { get; }
        /// <summary>
        /// Gets the date time format.
        /// </summary>
        /// <value>The date time foramt.</value>
        string DateTimeFormat { get; }

        /// <summary>
        /// Gets the default header.
        /// </summary>
        /// <value>The default header.</value>
        IDictionary<string, string> DefaultHeader { get; }
        /// <summary>
        /// Gets or sets the HTTP user agent.
        /// </summary>
        /// <value>Http user agent.</value>
        string UserAgent { get; set; }

        /// <summary>
        /// Gets the temporary folder path.
        /// </summary>
        /// <value>Folder path.</value>
        string TempFolderPath { get; }

        /// <summary>
        /// Gets the AuthService
        /// </summary>
        IAuthService AuthService { get; }

        /// <summary>
        /// Settable, so the auth provider can be swapped after the configuration is built.
        /// </summary>
        IAuthServiceProvider AuthServiceProvider { get; set; }

        string AcceptVersion { get; set; }

        string ClientId { get; set; }

        IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        /// <summary>
        /// Shared HTTP clients for requests.
        /// </summary>
        IHttpClientPool ClientPool { get; }

        IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; }

        ILogging Logging { get; }

        /// <summary>
        /// Picks how to retry after this response; prepareBeforeRetry runs before each new attempt.
        /// </summary>
        IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<Task> prepareBeforeRetry);
    }
}
