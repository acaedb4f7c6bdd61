using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Sync.JALTALOR.AlbumWalkGallery.Client
{
    // <summary>
    // ReadableConfiguration
    // </summary>
    public interface IHttpReadableConfiguration
    {
        // <summary>
        // Gets the base path.
        // </summary>
        // <value>The base path.</value>
        string BasePath { get; }

        // <summary>
        // Gets or sets how to format the In and Out DateTime values.
        // </summary>
        // <value>DateTime format.</value>
        string DateTimeFormat { get; }

        // <summary>
        // Gets the default header.
        // </summary>
        // <value>Dictionary of default header.</value>
        IDictionary<string, string> DefaultHeader { get; }

        // <summary>
        // Gets or sets the HTTP user agent.
        // </summary>
        // <value>Http user agent.</value>
        string UserAgent { get; set; }

        // <summary>
        // Gets the temp folder path.
        // </summary>
        // <value>Folder path.</value>
        string TempFolderPath { get; }

        IAuthService AuthService { get; }

        IAuthServiceProvider AuthServiceProvider { get; set; }

        string AcceptVersion { get; set; }

        IHttpClientPool ClientPool { get; }

        /// <summary>
        /// Covers network errors, where there is no response to pass to GetRepeatStrategy.
        /// </summary>
        IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; }

        ILogging Logging { get; }

        string ClientId { get; set; }

        IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        /// <summary>
        /// The strategy is picked per response, so different failures can be retried differently;
        /// prepareBeforeRetry is handed to the strategy to run before a repeat.
        /// </summary>
        IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<System.Threading.Tasks.Task> prepareBeforeRetry);
    }
}
