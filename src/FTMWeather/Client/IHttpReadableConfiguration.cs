using System;
using System.Collections.Generic;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.FTMWeather.Client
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
        /// <value>Date time foramt.</value>
        string DateTimeFormat { get; }

        /// <summary>
        /// Gets the default header.
        /// </summary>
        /// <value>Default header.</value>
        IDictionary<string, string> DefaultHeader { get; }

        /// <summary>
        /// Same members as the FTMCloud and SSO configurations, but a separate type, so a change
        /// here is not picked up by the other two.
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
        IHttpClientPool ClientPool { get; }
        IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; }
        ILogging Logging { get; }

        string ClientId { get; set; }

        IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set;
        }

        /// <summary>
        /// Status-code retries come from this method; HttpRequestException retries come from
        /// RepeatRequestOnNetErrorStrategyFactory.
        /// </summary>
        IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<Task> prepareBeforeRetry);
    }
}
