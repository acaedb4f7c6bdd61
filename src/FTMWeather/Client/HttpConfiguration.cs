/*
 * Holds the settings that HttpApiClient reads for each exchange: base address, default headers,
 * date format, temp folder, API keys, auth provider, net-error retry factory, logging, observer
 * and the pool that hands out HttpClient instances. The main constructor picks host and client id
 * from the cloud service id, appends the context path, fills the default headers and only then
 * builds the client pool on the resulting base path. Later BasePath changes are pushed into the
 * pool. A shared Default instance serves callers that pass no configuration, and
 * GlobalConfiguration.Init adds the net-error retry factory to it.
 */
using FTM.Shared;
using Newtonsoft.Json.Serialization;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace Sync.JALTALOR.FTMWeather.Client
{
    using Utils = FTM.Shared.Utils;
    public class HttpConfiguration : IHttpReadableConfiguration, IHttpMessageHandlerProvider
    {
        /// <summary>
        /// Both key maps are looked up by the same identifier in GetApiKeyWithPrefix.
        /// </summary>
        private IDictionary<string, string> _apiKey = new ConcurrentDictionary<string, string>();
        private IDictionary<string, string> _apiKeyPrefix = new ConcurrentDictionary<string, string>();
        private HttpApiClient _apiClient;
        private string _basePath;
        private string _dateTimeFormat = "o";
        private string _tempFolderPath = Path.GetTempPath();
        private IDelegatingHandlerFactory _customMsgHandlerFactory;
        /// <summary>
        /// Still null while the constructor sets BasePath through SetPathAndClientIdByServerId, so
        /// the BasePath setter skips the pool until it is created at the end of the constructor.
        /// </summary>
        private IHttpClientPool _clientPool;

        /// <summary>
        /// Version of the package.
        /// </summary>
        /// <value>Version of the package.</value>
        public const string Version = "1.0.0";

        /// <summary>
        /// Only the Default setter takes this lock; the getter reads the field without it.
        /// </summary>
        private static readonly object GlobalConfigSync = new object();
        /// <summary>
        /// The static initializer runs the parameterless constructor, so the service id lookup
        /// happens when the type is first used.
        /// </summary>
        private static HttpConfiguration _globalConfiguration = new HttpConfiguration();

        public const string ISO8601_DATETIME_FORMAT = "o";

        /// <summary>
        /// Builds an HttpApiException carrying the response body only for status 400 or higher. For
        /// lower codes it returns null, and PerformExchange then throws its own HttpApiException
        /// with the reason phrase instead.
        /// </summary>
        public static readonly HttpExceptionFactory DefaultExceptionFactory = async (response) =>
        {
            int status = (int)response.StatusCode;
            if (status >= 400)
            {
                var responseText = await response.Content.ReadAsStringAsync();

                return new HttpApiException(
                    status
                    , string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode)
                    , responseText);
            }

            return null;
        };

        /// <summary>
        /// The method name argument is ignored. Codes 1 to 399 pass, so 200 and 304 count as
        /// success, while 404 and 0 fail.
        /// </summary>
        public static readonly Func<string, HttpResponseMessage, bool> DefaultResponseCheckerMethod = (methodName, response) =>
        {
            int status = (int)response.StatusCode;
            if (status >= 400) return false;
            if (status == 0) return false;

            return true;
        };
        
        /// <summary>
        /// Gets or sets the default Configuration.
        /// </summary>
        /// <value>Configuration.</value>
        public static HttpConfiguration Default
        {
            get { return _globalConfiguration; }
            set
            {
                lock(GlobalConfigSync)
                {
                    _globalConfiguration = value;
                }
            }
        }

        public const string DefaultHost = "https://weather.service.example/";
        public const string StageHost = "https://weather.stage.service.example/";
        public const string ProdHost = "https://weather.service.example/";
        public const string QAHost = "https://weather-qa.stage.service.example/";

        public const string DevHost = "https://weather.stage.service.example/";
        public const string PentestHost = "https://weather-qa.stage.service.example/";

        /// <summary>
        /// Context path for api.
        /// </summary>
        /// <value>Part of the Url.</value>
        public const string ContextPath = "v1/";

        public const string StageClientId = "";
        public const string ProdClientId = "";
        public const string QAClientId = "";

        public const string DevClientId = "";
        public const string PentestClientId = "";

        public const string Scope = "";

        public const string ScopeEncoded = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration"/> class.
        /// </summary>
        public HttpConfiguration() : this(Utils.GetFtmCloudServiceId())
        {
        }

        /// <summary>
        /// Order matters: the host must be set before the context path is appended, and the pool is
        /// built last so it receives the final base path.
        /// </summary>
        public HttpConfiguration(Utils.FtmCloudServiceId cloudServiceId)
        {
            UserAgent = "FTMWin v" + typeof(HttpConfiguration).Assembly.GetName().Version;
            AcceptVersion = "1.8.3";

            UsedServerId = cloudServiceId;
            SetPathAndClientIdByServerId(UsedServerId);

            if (!string.IsNullOrWhiteSpace(ContextPath))
            {
                // For example, a host ending in a slash plus "v1/" gives that host followed by
                // "v1/".
                BasePath = BasePath + ContextPath;
            }

            // Add throws on a duplicate key. This dictionary is new and the three keys differ, so
            // these calls cannot collide.
            DefaultHeader = new ConcurrentDictionary<string, string>() ;
            DefaultHeader.Add("Accept-Version", AcceptVersion);
            DefaultHeader.Add("User-Agent", UserAgent);
            DefaultHeader.Add("Accept-Encoding", "gzip, deflate");

            AuthServiceProvider = new HttpAuthServiceProvider();

            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri($"{BasePath}"), System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration"/> class
        /// with customized BasePath and DefaultHeaders.
        /// </summary>
        /// <param name="defaultHeader">The repository that have been configured</param>
        public HttpConfiguration(IDictionary<string, string> defaultHeader, string basePath = "https://weather.service.example/v1/")
            : this()
        {
            // The parameterless constructor has already run, so the default base path and a pool
            // already exist when these checks run.
            if (string.IsNullOrWhiteSpace(basePath))
            {
                throw new ArgumentException("The provided basePath is invalid.", "basePath");
            }
            if (defaultHeader == null)
            {
                throw new ArgumentNullException("defaultHeader");
            }

            // Replaces the whole host plus context path chosen by the service id. The setter also
            // moves the existing pool to the new address before it is replaced below.
            BasePath = basePath;

            foreach(var p in defaultHeader)
            {
                // A header already set by default, such as User-Agent, is replaced by the
                // provided value.
                DefaultHeader[p.Key] = p.Value;
            }

            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri($"{BasePath}"), System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate, this);
        }

        /// <summary>
        /// Gets an instance of the ApiClient for this configuration,
        /// creating it if it doesn't exist.
        /// </summary>
        /// <value>An instance of the ApiClient.</value>
        public virtual HttpApiClient ApiClient
        {
            get
            {
                // Created on first read and then reused, so every caller of this property shares
                // one HttpApiClient.
                if (_apiClient == null)
                {
                    _apiClient = CreateApiClient();
                }
                return _apiClient;
            }
        }

        public virtual string BasePath
        {
            get { return _basePath; }
            set
            {
                // Once a pool exists, each change is forwarded as a Uri. The value must therefore
                // be an absolute URI string, or the Uri constructor throws after the field has
                // already changed.
                _basePath = value;
                if (_clientPool != null)
                {
                    _clientPool.BasePath = new Uri(_basePath);
                }
            }
        }

        public virtual IDictionary<string, string> DefaultHeader { get; set; }

        public virtual string UserAgent { get; set; }

        public virtual string Username { get; set; }

        public virtual string Password { get; set; }
        
        /// <summary>
        /// TryGetValue sets its out value to null when the key is missing. For example, prefix
        /// "Bearer" with key "abc" gives "Bearer abc"; no prefix gives "abc"; no key gives null, or
        /// "Bearer " when only a prefix exists.
        /// </summary>
        public string GetApiKeyWithPrefix(string apiKeyIdentifier)
        {
            var apiKeyValue = "";

            // A missing key leaves apiKeyValue null.
            ApiKey.TryGetValue(apiKeyIdentifier, out apiKeyValue);

            var apiKeyPrefix = "";

            if(ApiKeyPrefix.TryGetValue(apiKeyIdentifier, out apiKeyPrefix))
            {
                return apiKeyPrefix + " " + apiKeyValue;
            }
            else
            {
                return apiKeyValue;
            }
        }
        
        public virtual string AccessToken { get; set; }

        public virtual string TempFolderPath
        {
            get { return _tempFolderPath; }
            set
            {
                // Null or empty restores the system temp path instead of storing an empty folder.
                if (string.IsNullOrEmpty(value))
                {
                    _tempFolderPath = Path.GetTempPath();
                    return;
                }

                // Assigning a folder creates it on disk if it does not exist yet.
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }

                // create a directory path string that always ends with / on any operating system
                _tempFolderPath = (value[value.Length - 1] == Path.DirectorySeparatorChar) ?
                    value : value + Path.DirectorySeparatorChar;
            }
        }

        public virtual string DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set
            {
                // Null or empty falls back to the round-trip format "o", which
                // HttpApiClient.ParameterToString uses for DateTime and DateTimeOffset values.
                if (string.IsNullOrEmpty(value))
                {
                    _dateTimeFormat = "o";
                    return;
                }

                _dateTimeFormat = value;
            }
        }

        public virtual IDictionary<string, string> ApiKeyPrefix
        {
            get
            {
                return _apiKeyPrefix;
            }
            set
            {
                // Rejecting null keeps GetApiKeyWithPrefix able to call TryGetValue without a null
                // check.
                if (value == null)
                {
                    throw new InvalidOperationException("ApiKeyPrefix collection may not be null.");
                }
                _apiKeyPrefix = value;
            }
        }
        public virtual IDictionary<string, string> ApiKey
        {
            get
            {
                return _apiKey;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException("ApiKey collection may not be null.");
                }
                _apiKey = value;
            }
        }

        /// <summary>
        /// Null when no provider is set.
        /// </summary>
        public IAuthService AuthService => AuthServiceProvider?.AuthService;

        public IAuthServiceProvider AuthServiceProvider { get; set; }

        public string AcceptVersion { get; set; }

        public event EventHandler MessageHandlerFactoryChanged;

        public IDelegatingHandlerFactory MessageHandlerFactory
        {
            get => _customMsgHandlerFactory;
            set
            {
                // The event fires only when a different instance is assigned. Assigning the same
                // factory again raises nothing.
                if (!ReferenceEquals(_customMsgHandlerFactory, value))
                {
                    _customMsgHandlerFactory = value;
                    MessageHandlerFactoryChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public IHttpClientPool ClientPool
        {
            get => _clientPool;
            // Replacing the pool does not pass it the current BasePath. Only later BasePath
            // assignments reach it.
            set => _clientPool = value;
        }
        
        /// <summary>
        /// When null, PerformExchange finds no strategy for an HttpRequestException and throws
        /// HttpServiceException on the first network error.
        /// </summary>
        public IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; set; }

        public ILogging Logging { get; set; }

        public string ClientId {get; set;}

        /// <summary>
        /// Fixed at construction; changing it later would need a new configuration, since host and
        /// client id are derived from it only once.
        /// </summary>
        public Utils.FtmCloudServiceId UsedServerId { get; }

        public IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        public void AddDefaultHeader(string key, string value)
        {
            // The indexer overwrites an existing header, where Add would throw.
            DefaultHeader[key] = value;
        }

        /// <summary>
        /// Creates a new HttpApiClient using this Configuration.
        /// </summary>
        /// <returns>An new ApiClient.</returns>
        public HttpApiClient CreateApiClient()
        {
            // Returns a new client on each call, unlike the ApiClient property, which caches one.
            return new HttpApiClient(this);
        }
        
        /// <summary>
        /// Returns a string with essential information for debugging.
        /// </summary>
        /// <returns>a string with essential information for debugging.</returns>
        public static string ToDebugReport()
        {
            // Static, so it reports no values from any configuration instance.
            string report = "C# SDK (Sync.JALTALOR.FTMWeather) Debug Report:\n";
            report += "    OS: " + System.Environment.OSVersion + "\n";
            report += "    .NET Framework Version: " + System.Environment.Version + "\n";
            report += "    Version of the API: 1.8.3\n";
            report += "    SDK Package Version: " + Version + "\n";

            return report;
        }

        private void SetPathAndClientIdByServerId(Utils.FtmCloudServiceId serverId)
        {
            // Any id not listed falls back to the production host and client id.
            switch (serverId)
            {
                case Utils.FtmCloudServiceId.Stage: BasePath = StageHost; ClientId = StageClientId; break;
                case Utils.FtmCloudServiceId.Production: BasePath = ProdHost; ClientId = ProdClientId; break;
                case Utils.FtmCloudServiceId.QA: BasePath = QAHost; ClientId = QAClientId; break;
                case Utils.FtmCloudServiceId.Development: BasePath = DevHost; ClientId = DevClientId; break;
                case Utils.FtmCloudServiceId.Pentest: BasePath = PentestHost; ClientId = PentestClientId; break;
                default: BasePath = ProdHost; ClientId = ProdClientId; break;
            }
        }
    }

    public class GlobalConfiguration : HttpConfiguration
    {
        public static void Init()
        {
            // Acts on whatever Default holds at call time. A Default assigned afterwards does not
            // get this factory.
            Default.RepeatRequestOnNetErrorStrategyFactory = new Services.GeneralClientImpl.RepeatRequestOnNetErrorStrategyFactory();
        }
    }
}
