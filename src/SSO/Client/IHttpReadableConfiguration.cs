using System;
using System.Collections.Generic;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.SSO.Client
{
    /// <summary>
    /// Represents a readable-only configuration contract.
    /// </summary>
    public interface IHttpReadableConfiguration
    {
        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>Base path.</value>
        string BasePath { get; }

        /// <summary>
        /// Gets the date time format.
        /// </summary>
        /// <value>Date time format.</value>
        string DateTimeFormat { get; }

        /// <summary>
        /// Gets the default header.
        /// </summary>
        /// <value>Default header.</value>
        IDictionary<string, string> DefaultHeader { get; }

        /// <summary>
        /// Settable, like AuthServiceProvider, AcceptVersion, ClientId and
        /// PerformExchangeExecutionObserver; every other member is get-only.
        /// </summary>
        string UserAgent { get; set; }

        /// <summary>
        /// Gets the temp folder path.
        /// </summary>
        /// <value>Temp folder path.</value>
        string TempFolderPath { get; }

        IAuthService AuthService { get; }
        IAuthServiceProvider AuthServiceProvider { get; set; }
        string AcceptVersion { get; set; }
        /// <summary>
        /// A client taken with AcquireClient is exclusive until FreeClient returns it.
        /// </summary>
        IHttpClientPool ClientPool { get; }
        IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; }
        ILogging Logging { get; }

        string ClientId { get; set; }

        IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        /// <summary>
        /// Separate type from the FTMCloud and FTMWeather configurations with the same members, so
        /// instances are not interchangeable.
        /// </summary>
        IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<Task> prepareBeforeRetry);
    }
}
