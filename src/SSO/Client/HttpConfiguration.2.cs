using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Sync.JALTALOR.Services.GeneralClient;
using FTM.Shared;
using Sync.JALTALOR.Services.GeneralClientImpl;
using System.Net.Security;
using System.Net.Http;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.SSO.Client
{
    /// <summary>
    /// Represents a set of configuration settings
    /// </summary>
    public class HttpConfiguration : IHttpReadableConfiguration, IHttpMessageHandlerProvider
    {
        /// <summary>
        /// Version of the package.
        /// </summary>
        /// <value>Version of the package.</value>
        public const string Version = "1.0.0";

        /// <summary>
        /// Identifier for ISO 8601 DateTime Format
        /// </summary>
        /// <remarks>See https://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx#Anchor_8 for more information.</remarks>
        // ReSharper disable once InconsistentNaming
        public const string ISO8601_DATETIME_FORMAT = "o";

        /// <summary>
        /// Default host
        /// </summary>
        public const string DefaultHost = "https://auth.prod.example/";

        /// <summary>
        /// Stage 
        /// </summary>
        public const string StageHost = "https://auth-stage.cloud.example/";

        /// <summary>
        /// Prod 
        /// </summary>
        public const string ProdHost = "https://auth.prod.example/";

        public const string QAHost = "https://auth-qa.cloud.example/";
        public const string DevHost = "https://auth-dev.cloud.example/";
        public const string PentestHost = "https://auth-pentest.cloud.example/";

        /// <summary>
        /// Default URL of the service path
        /// </summary>
        public const string ContextPath = "";

        /// <summary>
        /// All non-production environments share one client id; only production differs.
        /// </summary>
        public const string StageClientId = "<STAGE_CLIENT_ID>";
        public const string ProdClientId = "<PRODUCTION_CLIENT_ID>";
        public const string QAClientId = "<STAGE_CLIENT_ID>";
        public const string DevClientId = "<STAGE_CLIENT_ID>";
        public const string PentestClientId = "<STAGE_CLIENT_ID>";
        
        public const string Scope = "user user:id user:email treevault.ftmcloud.com/personal";
        /// <summary>
        /// Must stay the percent-encoded form of Scope; change both together.
        /// </summary>
        public const string ScopeEncoded = "user%20user%3Aid%20user%3Aemail%20treevault.ftmcloud.com%2Fpersonal";

        private static readonly object GlobalConfigSync = new object();
        private static HttpConfiguration _globalConfiguration;


        private IDictionary<String, String> _apiKey;
        private IDictionary<String, String> _apiKeyPrefix;
        private string _dateTimeFormat = ISO8601_DATETIME_FORMAT;
        private string _tempFolderPath = Path.GetTempPath();

        private HttpApiClient _apiClient;
        private string _basePath;

        /// <summary>
        /// Default exception factory. It's used in the case there is no other way to get info about the error.
        /// It's kind of universal rule.
        /// </summary>
        public static readonly HttpExceptionFactory DefaultExceptionFactory =
            async requestMessage =>
            {
                // Returns null for codes below 400, which makes PerformExchange throw its generic
                // HttpApiException instead. The body is read as a string.
                int status = (int) requestMessage.StatusCode;
                if (status >= 400)
                {
                    var content = await requestMessage.Content.ReadAsStringAsync();
                    return new HttpApiException(status,
                        string.Format("Error calling {0}. Status {1}", (requestMessage.RequestMessage?.RequestUri),
                            requestMessage.StatusCode),
                        content);
                }

                return null;
            };

        /// <summary>
        /// Method can be used as default response-result processing method at PerformExchange methods
        /// </summary>
        public static readonly Func<string, HttpResponseMessage, bool> DefaultResponseCheckerMethod =
            (methodName, response) =>
            {
                // Status 0 comes from a response converted from a failed transport and is not
                // counted as success.
                var status = (int) response.StatusCode;
                if (status >= 400)
                    return false;
                if (status == 0)
                    return false;
                return true;
            };


        /// <summary>
        /// Gets or sets the default Configuration.
        /// </summary>
        /// <value>Configuration.</value>
        public static HttpConfiguration Default
        {
            // Reads are not locked; the lock only orders writers.
            get { return _globalConfiguration; }
            set
            {
                lock (GlobalConfigSync)
                {
                    _globalConfiguration = value;
                }
            }
        }

        static HttpConfiguration()
        {
            _globalConfiguration = new HttpConfiguration();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration" /> class.
        /// </summary>
        public HttpConfiguration() : this(Utils.GetFtmCloudServiceId())
        {
        }

        /// <summary>
        /// The host and client id are set before the pool exists, so the BasePath setter skips the
        /// pool update here.
        /// </summary>
        public HttpConfiguration(Utils.FtmCloudServiceId cloudServiceId)
        {
            UserAgent =
                $"FTMWin v{typeof(HttpConfiguration).Assembly.GetName().Version}";
            AcceptVersion = "2.1.16";
            UsedServerId = cloudServiceId;
            SetPathAndClientIdByServerId(UsedServerId);
            // ContextPath is empty, so this branch never runs.
            if (!String.IsNullOrWhiteSpace(ContextPath))
            {
                BasePath = BasePath ?? ContextPath; // to be used after merging
            }

            // Add throws on a duplicate key; AddDefaultHeader overwrites instead.
            DefaultHeader = new ConcurrentDictionary<string, string>();
            DefaultHeader.Add("Accept-Version", AcceptVersion);
            DefaultHeader.Add("User-Agent", UserAgent);
            DefaultHeader.Add("Accept-Encoding",
                "gzip, deflate");
            AuthServiceProvider = new HttpAuthServiceProvider();
            // BasePath must already be absolute here, or the Uri constructor throws.
            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri(BasePath),
                DecompressionMethods.GZip | DecompressionMethods.Deflate, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration" /> class
        /// </summary>
        /// <param name="defaultHeader">Dictionary of default HTTP header</param>
        /// <param name="basePath">base path</param>
        public HttpConfiguration(IDictionary<string, string> defaultHeader, string basePath = DefaultHost) : this()
        {
            if (string.IsNullOrWhiteSpace(basePath))
                throw new ArgumentException("The provided basePath is invalid.", "basePath");
            if (defaultHeader == null)
                throw new ArgumentNullException("defaultHeader");

            BasePath = basePath;

            foreach (var keyValuePair in defaultHeader)
                DefaultHeader[keyValuePair.Key] = keyValuePair.Value;

            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri(BasePath),
                DecompressionMethods.GZip | DecompressionMethods.Deflate, this);
        }
        #region Properties

        /// <summary>
        /// Gets an instance of api client
        /// </summary>
        /// <value>An api client</value>
        public virtual HttpApiClient ApiClient
        {
            // Lazily created and not locked, so concurrent first reads may build two clients.
            get
            {
                if (_apiClient == null)
                    _apiClient = CreateApiClient();

                return _apiClient;
            }
        }

        /// <summary>
        /// Gets or sets the base path for API access.
        /// </summary>
        public virtual String BasePath
        {
            get { return _basePath; }
            set
            {
                _basePath = value;
                // Keeps the pool in step with later host changes; the value must be an absolute
                // URI.
                if (_clientPool != null) _clientPool.BasePath = new Uri(_basePath);
            }
        }

        /// <summary>
        /// Gets or sets the default header.
        /// </summary>
        public virtual IDictionary<String, String> DefaultHeader { get; set; }

        /// <summary>
        /// Gets or sets the HTTP user agent.
        /// </summary>
        public virtual String UserAgent { get; set; }

        /// <summary>
        /// Gets or sets the username (HTTP request signing) for accessing the API service.
        /// </summary>
        public virtual String Username { get; set; }

        /// <summary>
        /// Gets or sets the password (HTTP request signing) for accessing the API service.
        /// </summary>
        public virtual String Password { get; set; }

        /// <summary>
        /// Gets the API key with prefix.
        /// </summary>
        /// <param name="apiKeyIdentifier">API key identifier (authentication scheme).</param>
        /// <returns>API key with prefix.</returns>
        public string GetApiKeyWithPrefix(string apiKeyIdentifier)
        {
            // ApiKey is never set in this class, so this throws NullReferenceException until
            // ApiKey and ApiKeyPrefix are assigned. A prefix, when present, is joined with a
            // space, for example "Bearer abc".
            var apiKeyValue = "";
            ApiKey.TryGetValue(apiKeyIdentifier, out apiKeyValue);
            var apiKeyPrefix = "";
            if (ApiKeyPrefix.TryGetValue(apiKeyIdentifier, out apiKeyPrefix))
            {
                return apiKeyPrefix + " " + apiKeyValue;
            }
            else
            {
                return apiKeyValue;
            }
        }

        /// <summary>
        /// Gets or sets the access token for OAuth2 authentication.
        /// </summary>
        public virtual String AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the temporary folder path to store the files downloaded from the server.
        /// </summary>
        /// <value>Folder path.</value>
        public virtual String TempFolderPath
        {
            get { return _tempFolderPath; }

            set
            {
                // Null or empty resets to the system temp folder; any other value creates the
                // folder if needed and always ends with a separator.
                if (String.IsNullOrEmpty(value))
                {
                    _tempFolderPath = Path.GetTempPath();
                    return;
                }

                // create the directory if it does not exist
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }

                // check if the path contains directory separator at the end
                if (value[value.Length - 1] == Path.DirectorySeparatorChar)
                {
                    _tempFolderPath = value;
                }
                else
                {
                    _tempFolderPath = value + Path.DirectorySeparatorChar;
                }
            }
        }

        /// <summary>
        /// Gets or sets the date time format used when serializing in the ApiClient
        /// By default, it's set to ISO 8601 - "o", for others see:
        /// https://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx
        /// and https://msdn.microsoft.com/en-us/library/8kb3ddd4(v=vs.110).aspx
        /// No validation is done to ensure that the string you're providing is valid
        /// </summary>
        /// <value>The DateTimeFormat string</value>
        public virtual String DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    // Never allow a blank or null string, go back to the default
                    _dateTimeFormat = ISO8601_DATETIME_FORMAT;
                    return;
                }

                // Caution, no validation when you choose date time format other than ISO 8601
                // Take a look at the above links
                _dateTimeFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets the prefix (e.g. Token) of the API key based on the authentication name.
        /// </summary>
        /// <value>The prefix of the API key.</value>
        public virtual IDictionary<String, String> ApiKeyPrefix
        {
            get { return _apiKeyPrefix; }
            set
            {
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
        public virtual IDictionary<String, String> ApiKey
        {
            get { return _apiKey; }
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
        /// Gets an instance of current authentication service config
        /// </summary>
        /// <value>An instance of current authentication service config</value>
        public IAuthService AuthService => AuthServiceProvider?.AuthService;

        /// <summary>
        /// Gets an instance of authentication service config provider
        /// </summary>
        /// <value>An instance of authentication service config</value>
        public IAuthServiceProvider AuthServiceProvider { get; set; }

        /// <summary>
        /// Gets or sets the header for response Accept-Version response header validation
        /// </summary>
        public string AcceptVersion { get; set; }

        #endregion

        public event EventHandler MessageHandlerFactoryChanged;

        #region IHttpMessageHandlerProvider

        /// <summary>
        /// DelegatingHandler factory influencing on client creation process
        /// </summary>
        public IDelegatingHandlerFactory MessageHandlerFactory
        {
            get { return _customMsgHandlerFactory; }
            set
            {
                // Fires only on a real reference change, so setting the same factory twice doesn't
                // make listeners rebuild clients.
                if (!ReferenceEquals(_customMsgHandlerFactory, value))
                {
                    _customMsgHandlerFactory = value;
                    MessageHandlerFactoryChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        private IDelegatingHandlerFactory _customMsgHandlerFactory;
        private IHttpClientPool _clientPool;

        #endregion

        #region IHttpConfiguration

        public IHttpClientPool ClientPool
        {
            get { return _clientPool; }
            set { _clientPool = value; }
        }

        public IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; set; }
        public ILogging Logging { get; set; }

        /// <summary>
        /// Gets or sets application client id that is used at sign-in, sign-up, social beside account processing
        /// </summary>
        public string ClientId { get; set; }

        public Utils.FtmCloudServiceId UsedServerId { get; }


        public IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        #endregion

        /// <summary>
        /// Add Header.
        /// </summary>
        /// <param name="key">Header field name.</param>
        /// <param name="value">Header field value.</param>
        public void AddDefaultHeader(string key, string value)
        {
            DefaultHeader[key] = value;
        }

        /// <summary>
        /// Creates new instance of API client
        /// </summary>
        public HttpApiClient CreateApiClient()
        {
            return new HttpApiClient(this);
        }

        /// <summary>
        /// Returns a string with essential information for debugging.
        /// </summary>
        public static String ToDebugReport()
        {
            String report = "C# SDK (Sync.JALTALOR.SSO) Debug Report:\n";
            report += "    OS: " + System.Environment.OSVersion + "\n";
            report += "    .NET Framework Version: " + System.Environment.Version + "\n";
            report += "    Version of the API: 2.1.16\n";
            report += "    SDK Package Version: " + Version + "\n";

            return report;
        }

        /// <summary>
        /// An unknown server id falls back to production.
        /// </summary>
        private void SetPathAndClientIdByServerId(Utils.FtmCloudServiceId serverId)
        {
            switch (serverId)
            {
                case Utils.FtmCloudServiceId.DefaultStage:
                    BasePath = StageHost;
                    ClientId = StageClientId;
                    break;
                case Utils.FtmCloudServiceId.DefaultProd:
                    BasePath = ProdHost;
                    ClientId = ProdClientId;
                    break;
                case Utils.FtmCloudServiceId.DefaultQA:
                    BasePath = QAHost;
                    ClientId = QAClientId;
                    break;
                case Utils.FtmCloudServiceId.DefaultDev:
                    BasePath = DevHost;
                    ClientId = DevClientId;
                    break;
                case Utils.FtmCloudServiceId.DefaultPentest:
                    BasePath = PentestHost;
                    ClientId = PentestClientId;
                    break;
                default:
                    BasePath = ProdHost;
                    ClientId = ProdClientId;
                    break;
            }
        }

        public IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client,
            IAuthService authSrv, Func<Task> prepareBeforeRetry)
        {
            IRepeatRequestStrategy repeatStrategy = null;
            // Only applies to status codes the refresh strategy handles, and only for OAuth
            // services on a live client; otherwise it returns null and the shared factory decides.
            if (UpdateRefreshTokenStrategy.DoesCodeRelateToStrategy(respMsg.StatusCode))
            {
                if (authSrv is IOAuthService oAuthSrv && client != null)
                {
                    repeatStrategy = UpdateRefreshTokenStrategy.CreateInstanceForResponce(respMsg, client,
                        oAuthSrv, prepareBeforeRetry);
                }
            }

            return repeatStrategy;
        }
    }
}
