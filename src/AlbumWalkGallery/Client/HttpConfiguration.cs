using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.AlbumWalkGallery.Client
{
    /// <summary>
    /// Represents a set of configuration settings
    /// </summary>
    public class HttpConfiguration : IHttpReadableConfiguration, IHttpMessageHandlerProvider
    {
        /// <summary>
        /// SDK Version
        /// </summary>
        public const string Version = "1.0.0";

        /// <summary>
        /// Get the basepath (with host) for each instance.
        /// </summary>
        public virtual string BasePath
        {
            get { return _basePath; }
            set
            {
                _basePath = value;
                // Keeps an existing pool pointed at the new address. The pool is null while the
                // constructor is still picking the host. A value that is not an absolute URI makes
                // new Uri throw here, after _basePath has already been changed.
                if (_clientPool != null)
                {
                    _clientPool.BasePath = new Uri(_basePath);
                }
            }
        }

        /// <summary>
        /// ISO8601_DATETIME_FORMAT for the converting date api parameters to string format.
        /// </summary>
        public const string ISO8601_DATETIME_FORMAT = "o";

        private static readonly object GlobalConfigSync = new { };
        /// <summary>
        /// Built once, with the server id current at type initialization.
        /// </summary>
        private static HttpConfiguration _globalConfiguration = new HttpConfiguration();

        public HttpConfiguration()
            : this(FTM.Shared.Utils.GetFtmCloudServiceId())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration"/> class
        /// </summary>
        public HttpConfiguration(FTM.Shared.Utils.FtmCloudServiceId cloudServiceId)
        {
            DefaultHeader = new ConcurrentDictionary<string, string>();
            UserAgent = $"FTMWin v{typeof(HttpConfiguration).Assembly.GetName().Version}";
            AcceptVersion = Version;
            UsedServerId = cloudServiceId;
            // This runs before the pool exists, so the BasePath setter does not touch any pool
            // yet. An unknown server id falls through to the production host and client id.
            SetPathAndClientIdByServerId(UsedServerId);
            AuthServiceProvider = new HttpAuthServiceProvider();
            if (!string.IsNullOrWhiteSpace(ContextPath))
            {
                // This appends the version path to the host chosen above. For example, the
                // production host followed by "v1/" gives ".../v1/". Hosts end in '/', so no
                // separator is added here.
                BasePath += ContextPath;
            }
            DefaultHeader.Add("Accept-Version", AcceptVersion);
            DefaultHeader.Add("User-Agent", UserAgent);
            DefaultHeader.Add("Accept-Encoding", "gzip, deflate");

            // The pool is built only after the address is final, so it starts with the host plus
            // ContextPath. It gets this instance as its handler provider, and its GZip/Deflate
            // decompression matches the Accept-Encoding header added above.
            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri(BasePath),
                System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration"/> class
        /// </summary>
        /// <param name="basePath">Override Base Path</param>
        public HttpConfiguration(IDictionary<string, string> defaultHeader, string basePath = "https://api.albumwalk.service.example/" + ContextPath)
            : this()
        {
            if (string.IsNullOrWhiteSpace(basePath))
                throw new ArgumentException("The provided basePath is invalid.", "basePath");
            if (defaultHeader == null)
                throw new ArgumentNullException("defaultHeader");

            // The default basePath already ends with ContextPath, and this path is not appended
            // again. The setter also retargets the pool that the chained constructor built, before
            // that pool is replaced below.
            BasePath = basePath;
            foreach (var keyValuePair in defaultHeader)
            {
                // The chained constructor already added Accept-Version, User-Agent and
                // Accept-Encoding. Passing any of these keys again overwrites its value.
                DefaultHeader[keyValuePair.Key] = keyValuePair.Value;
            }

            // This replaces the pool so it uses the overridden address.
            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri(BasePath),
                System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate, this);
        }

        /// <summary>
        /// Gets the default API client for making HTTP calls.
        /// </summary>
        /// <value>The API client.</value>
        public virtual HttpApiClient ApiClient {
            // Created on first access and then reused. The client holds this configuration, so
            // later setting changes are seen through the same client.
            get { if (_apiClient == null) _apiClient = CreateApiClient(); return _apiClient; }
        }

        /// <summary>
        /// Gets or sets the default header.
        /// </summary>
        public virtual IDictionary<string, string> DefaultHeader { get; set; }

        /// <summary>
        /// Gets or sets the HTTP user agent.
        /// </summary>
        /// <value>Http user agent.</value>
        public virtual string UserAgent { get; set; }

        /// <summary>
        /// Gets or sets the username (HTTP basic authentication).
        /// </summary>
        /// <value>The username.</value>
        public virtual string Username { get; set; }

        /// <summary>
        /// Gets or sets the password (HTTP basic authentication).
        /// </summary>
        /// <value>The password.</value>
        public virtual string Password { get; set; }

        /// <summary>
        /// Gets the API key with prefix.
        /// </summary>
        /// <param name="apiKeyIdentifier">API key identifier (authentication scheme).</param>
        /// <returns>API key with prefix.</returns>
        public string GetApiKeyWithPrefix (string apiKeyIdentifier)
        {
            var apiKeyValue = "";
            // A missing identifier leaves the value null, not "".
            ApiKey.TryGetValue (apiKeyIdentifier, out apiKeyValue);
            var apiKeyPrefix = "";
            // With a prefix, the result is prefix, space, key. For example, "Token" and "abc" give
            // "Token abc". Without a prefix, the bare key is returned.
            if (ApiKeyPrefix.TryGetValue (apiKeyIdentifier, out apiKeyPrefix))
                return apiKeyPrefix + " " + apiKeyValue;
            else
                return apiKeyValue;
        }

        /// <summary>
        /// Gets or sets the access token for OAuth2 authentication
        /// </summary>
        /// <value>The access token.</value>
        public virtual string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the temporary folder path to store the files downloaded from the server.
        /// </summary>
        /// <value>Folder path.</value>
        public virtual string TempFolderPath {
            get { return _tempFolderPath; }

            set {
                // Null or empty resets to the system temp folder instead of failing.
                if (string.IsNullOrEmpty(value))
                {
                    _tempFolderPath = Path.GetTempPath();
                    return;
                }

                // create the directory if it does not exist
                if (!System.IO.Directory.Exists(value))
                {
                    // Creating the directory can throw for an invalid or inaccessible path. In
                    // that case the stored value stays unchanged.
                    System.IO.Directory.CreateDirectory(value);
                }

                // check if the path contains directory separator at the end
                if (value[value.Length - 1] == System.IO.Path.DirectorySeparatorChar)
                {
                    _tempFolderPath = value;
                }
                else
                {
                    // Keeps a trailing separator so file names can be concatenated directly. For
                    // example, "C:\tmp" is stored as "C:\tmp\".
                    _tempFolderPath = value + System.IO.Path.DirectorySeparatorChar;
                }
            }
        }

        /// <summary>
        /// Gets or sets the DateTime format used when serializing models.
        /// </summary>
        /// <value>The DateTimeFormat string</value>
        public virtual string DateTimeFormat {
            get { return _dateTimeFormat; }
            set {
                if (string.IsNullOrEmpty(value))
                {
                    // Never allow a blank or null string, go back to the default
                    _dateTimeFormat = ISO8601_DATETIME_FORMAT;
                    return;
                }

                // Caution, no vaildation when setting the format, so an invalid format string will cause an error later.
                _dateTimeFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets the prefix (e.g. Token) of the API key based on the authentication name.
        /// </summary>
        /// <value>The prefix of the API key.</value>
        public virtual IDictionary<string, string> ApiKeyPrefix {
            get { return _apiKeyPrefix; }
            set {
                // The collection may be emptied but never set to null, so lookups can always call
                // TryGetValue.
                if (value == null)
                {
                    throw new InvalidOperationException("ApiKeyPrefix collection may not be null.");
                }
                _apiKeyPrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the API key based on the authentication name.
        /// </summary>
        /// <value>The API key.</value>
        public virtual IDictionary<string, string> ApiKey {
            get { return _apiKey; }
            set {
                // The same non-null rule as ApiKeyPrefix applies, for the same reason.
                if (value == null)
                {
                    throw new InvalidOperationException("ApiKey collection may not be null.");
                }
                _apiKey = value;
            }
        }

        /// <summary>
        /// Gets authentication service for this instance.
        /// </summary>
        /// <value>Auth service</value>
        public IAuthService AuthService => AuthServiceProvider?.AuthService;

        /// <summary>
        /// Gets or sets the authentication service provider
        /// </summary>
        public IAuthServiceProvider AuthServiceProvider { get; set; }

        /// <summary>
        /// The API version for this instance
        /// </summary>
        public string AcceptVersion { get; set; }

        /// <summary>
        /// Raised if <see cref="MessageHandlerFactory"/> is changed.
        /// </summary>
        public event EventHandler MessageHandlerFactoryChanged;

        /// <summary>
        /// Custom instance of HttpMessageHandlerFactory to be used in the HttpClient.
        /// the best place to assign this property is in an Configuration.Default on start of the application.
        /// </summary>
        public IDelegatingHandlerFactory MessageHandlerFactory
        {
            get { return _customMsgHandlerFactory; }
            set
            {
                // The event fires only when the reference actually changes. Assigning the same
                // factory again does not notify listeners.
                if (_customMsgHandlerFactory != value)
                {
                    _customMsgHandlerFactory = value;
                    MessageHandlerFactoryChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets HttpClient pool for this instance.
        /// </summary>
        public IHttpClientPool ClientPool
        {
            get
            {
                return _clientPool;
            }
            set
            {
                _clientPool = value;
            }
        }

        /// <summary>
        /// Gets or sets factory for creation of repeat request strategy in case of net error
        /// It will be used for any new repeat actions
        /// </summary>
        public IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; set; }

        /// <summary>
        /// Gets or sets the logging implementation
        /// </summary>
        public ILogging Logging { get; set; }

        /// <summary>
        /// Gets or sets client Id
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets used FTM cloud server Id
        /// </summary>
        public FTM.Shared.Utils.FtmCloudServiceId UsedServerId { get; }

        /// <summary>
        /// Gets or sets http handling observer
        /// </summary>
        public IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        /// <summary>
        /// Add default header.
        /// </summary>
        /// <param name="key">Header field name.</param>
        /// <param name="value">Header field value.</param>
        public void AddDefaultHeader(string key, string value)
        {
            // The indexer overwrites an existing header of the same name. Add would throw on a
            // duplicate instead.
            DefaultHeader[key] = value;
        }

        /// <summary>
        /// Creates a new <see cref="HttpApiClient"/>
        /// </summary>
        /// <returns>An instance of the DefaultApi</returns>
        public HttpApiClient CreateApiClient()
        {
            return new HttpApiClient(this);
        }

        /// <summary>
        /// Gets or sets the default <see cref="HttpConfiguration"/>.
        /// </summary>
        /// <value>An instance of the Configuration.</value>
        public static HttpConfiguration Default
        {
            get { return _globalConfiguration; }
            set
            {
                // The lock covers only the assignment. Reads of Default take no lock.
                lock (GlobalConfigSync)
                {
                    _globalConfiguration = value;
                }
            }
        }

        /// <summary>
        /// Returns a string with essential information for debugging.
        /// </summary>
        public static string ToDebugReport()
        {
            // The reported API and package versions are fixed text and do not change with the
            // Version constant.
            string report = "C# SDK (Sync.JALTALOR.AlbumWalkGallery) Debug Report:\n";
            report += "    OS: " + System.Environment.OSVersion + "\n";
            report += "    .NET Framework Version: " + System.Environment.Version + "\n";
            report += "    Version of the API: 1.0.0\n";
            report += "    SDK Package Version: 1.0.0\n";
            return report;
        }

        /// <summary>
        /// Gets the Default Exception Factory.
        /// This could return null if there should be no exception thrown on failures.
        /// </summary>
        public static readonly HttpExceptionFactory DefaultExceptionFactory = async response =>
        {
            int status = (int)response.StatusCode;
            // Every 4xx and 5xx status becomes an exception that carries the response body.
            // Returning null means no error for statuses below 400.
            if (status >= 400)
            {
                // Reading the body here consumes the content for the caller.
                string messageBody = await response.Content.ReadAsStringAsync();
                return new HttpApiException(status,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    messageBody);
            }
            return null;
        };

        /// <summary>
        /// Gets the default Response Checker Method.
        /// Returns false if the response indicates an error, otherwise true.
        /// </summary>
        public static readonly Func<string, HttpResponseMessage, bool> DefaultResponseCheckerMethod = (methodName, response) =>
        {
            int status = (int)response.StatusCode;
            if (status >= 400)
            {
                return false;
            }

            // A zero status is treated as failure even though it is below 400.
            if (status == 0)
                return false; // Status Code 0 always means an error.

            // Anything from 1 to 399 counts as success, including redirects that were not
            // followed.
            return true; // Status codes in the range 100-399 are always non-error state
        };

        #region Private Members

        private IDictionary<string, string> _apiKey = new ConcurrentDictionary<string, string>();
        private IDictionary<string, string> _apiKeyPrefix = new ConcurrentDictionary<string, string>();
        private HttpApiClient _apiClient;
        private string _basePath;
        private IDelegatingHandlerFactory _customMsgHandlerFactory;
        private string _dateTimeFormat = ISO8601_DATETIME_FORMAT;
        private string _tempFolderPath = Path.GetTempPath();
        private IHttpClientPool _clientPool;

        private void SetPathAndClientIdByServerId(FTM.Shared.Utils.FtmCloudServiceId serverId)
        {
            switch (serverId)
            {
                case FTM.Shared.Utils.FtmCloudServiceId.CloudStage:
                    BasePath = StageHost;
                    ClientId = StageClientId;
                    break;
                case FTM.Shared.Utils.FtmCloudServiceId.CloudProd:
                    BasePath = ProdHost;
                    ClientId = ProdClientId;
                    break;
                case FTM.Shared.Utils.FtmCloudServiceId.CloudQA:
                    BasePath = QAHost;
                    ClientId = QAClientId;
                    break;
                case FTM.Shared.Utils.FtmCloudServiceId.CloudDev:
                    BasePath = DevHost;
                    ClientId = DevClientId;
                    break;
                case FTM.Shared.Utils.FtmCloudServiceId.CloudPentest:
                    BasePath = PentestHost;
                    ClientId = PentestClientId;
                    break;
                default:
                    BasePath = ProdHost;
                    ClientId = ProdClientId;
                    break;
            }
        }
        #endregion Private Members

        #region hosts
        public const string DefaultHost = "https://api.albumwalk.service.example/";
        public const string StageHost = "https://albumwalk-api.stage.service.example/";
        public const string ProdHost = "https://api.albumwalk.service.example/";
        public const string QAHost = "https://albumwalk-api-qa.stage.service.example/";
        public const string DevHost = "https://albumwalk-api.stage.service.example/";
        public const string PentestHost = "https://albumwalk-api-qa.stage.service.example/";
        #endregion hosts

        #region context
        public const string ContextPath = "v1/";
        #endregion context

        #region clientId
        public const string StageClientId = "";
        public const string ProdClientId = "";
        public const string QAClientId = "";
        public const string DevClientId = "";
        public const string PentestClientId = "";
        #endregion clientId

        #region Scope
        public const string Scope = "";
        public const string ScopeEncoded = "";
        #endregion Scope

        public IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg,
            HttpClient client,
            IAuthService authSrv,
            Func<System.Threading.Tasks.Task> prepareBeforeRetry)
        {
            return null;
        }
    }
    public class GlobalConfiguration : HttpConfiguration 
    {
	}
}
