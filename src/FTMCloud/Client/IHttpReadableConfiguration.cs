using System;
using System.Collections.Generic;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;
using System.Net.Http;
using System.Threading.Tasks;
using Sync.JALTALOR.Utils;

namespace Sync.JALTALOR.FTMCloud.Client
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
        /// Settable, like AuthServiceProvider, AcceptVersion, ClientId and
        /// PerformExchangeExecutionObserver; the rest of this contract is get-only.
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
        /// Clients come from a pool, and each AcquireClient needs a matching FreeClient with the
        /// same instance.
        /// </summary>
        IHttpClientPool ClientPool { get; }
        IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; }
        ILogging Logging { get; }

        string ClientId { get; set; }

        IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set;
        }

        /// <summary>
        /// Built for a received response, unlike the network-error strategies, which the factory
        /// builds from an HttpRequestException.
        /// </summary>
        IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<Task> prepareBeforeRetry);
    }
}
