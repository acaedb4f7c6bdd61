using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.SSO.Client
{
    /// <summary>
    /// Represents a set of configuration settings 
    /// </summary>
    public class HttpConfiguration : IHttpReadableConfiguration, IHttpMessageHandlerProvider
    {
        #region Constants

        /// <summary>
        /// Version of the package.
        /// </summary>
        /// <value>Version of the package.</value>
        public const string Version = "1.0.0";

        /// <summary>
        /// Identifier for ISO 8601 DateTime Format
        /// </summary>
        /// <remarks>See http://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx#Anchor_8 for more information.</remarks>
        // ReSharper disable once InconsistentNaming
        public const string ISO8601_DATETIME_FORMAT = "o";



        /// <summary>
        /// DefaultHost is used only as the default basePath of the header constructor. The
        /// parameterless constructor takes its address from SetPathAndClientIdByServerId instead.
        /// </summary>
        public const string DefaultHost = "https://auth.vendor.example/";

        public const string StageHost = "https://auth-stage.stage.vendorcloud.example/";
        public const string ProdHost = "https://auth.vendor.example/";
        public const string QAHost = "https://auth.stage.vendorcloud.example/";
        public const string DevHost = "https://auth-dev.stage.vendorcloud.example/";
        public const string PentestHost = "https://auth-pentest.stage.vendorcloud.example/";
        public const string ContextPath = "";

        /// <summary>
        /// Client ids go with the hosts above. SetPathAndClientIdByServerId picks one host and id
        /// pair per FtmCloudServiceId.
        /// </summary>
        public const string StageClientId = "<stage-client-id>";
        public const string ProdClientId = "<production-client-id>";
        public const string QAClientId = "<stage-client-id>";
        public const string DevClientId = "<stage-client-id>";
        public const string PentestClientId = "<stage-client-id>";

        /// <summary>
        /// Scope is space-separated. ScopeEncoded must stay its percent-encoded form (space as %20,
        /// colon as %3A, slash as %2F), so change both together.
        /// </summary>
        public const string Scope = @"user user:id user:email treevault.vendorcloud.example/personal";
        public const string ScopeEncoded = @"user%20user%3Aid%20user%3Aemail%20treevault.vendorcloud.example%2Fpersonal";
        #endregion Constants

        #region Static Members
        /// <summary>
        /// Gets or sets the default Configuration.
        /// </summary>
        /// <value>Configuration.</value>
        public static HttpConfiguration Default
        {
            get { return _globalConfiguration; }
            set
            {
                // Only the setter takes the lock. The static constructor assigns an instance, so
                // Default has a value before any caller sets it.
                lock (GlobalConfigSync)
                {
                    _globalConfiguration = value;
                }
            }
        }

        private static readonly object GlobalConfigSync = new { };
        private static HttpConfiguration _globalConfiguration;

        /// <summary>
        /// Gets or sets the factory-creating exceptions on ApiClient's calling results.
        /// </summary>
        /// <value>The http exception factory.</value>
        public static readonly HttpExceptionFactory DefaultExceptionFactory = async (response) =>
        {
            // Statuses of 400 and above become an HttpApiException that carries the response body.
            // Anything below 400 yields null.
            int status = (int)response.StatusCode;
            if (status >= 400)
            {
                // The body is read only for error statuses, so success responses keep their
                // content unread.
                string content = await response.Content.ReadAsStringAsync();
                var ethernalErr = new HttpApiException(
                    status,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    content);

                return ethernalErr;

            }
            else
                return null;
        };

        /// <summary>
        /// Gets or sets the predicate method,
        /// checking results of the FtmEthernal Api calling 
        /// and detect, whether to repeat or to recall that again. 
        /// </summary>
        /// <value>The repeat request predicate method.</value>
        public static readonly Func<string, HttpResponseMessage, bool> DefaultResponseCheckerMethod =
            (methodName, response) =>
            {
                // Returns true only for a nonzero status below 400. Status 0 is treated like an
                // error status.
                int code = (int)response.StatusCode;

                if (code >= 400)
                {
                    return false;
                }
                if (code == 0)
                {
                    return false;
                }
                return true;
            };

        static HttpConfiguration()
        {
            _globalConfiguration = new HttpConfiguration();
        }
        #endregion Static Members

        #region Instance Members
        private IDictionary<string, string> _apiKey = new ConcurrentDictionary<string, string>();

        private IDictionary<string, string> _apiKeyPrefix = new ConcurrentDictionary<string, string>();


        private HttpApiClient _apiClient;
        private string _basePath;


        private IDelegatingHandlerFactory _customMsgHandlerFactory;
        #endregion Instance Members

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration" /> class
        /// </summary>
        public HttpConfiguration()
            : this(FTM.Shared.Utils.GetFtmCloudServiceId())
        { }

        public HttpConfiguration(FTM.Shared.Utils.FtmCloudServiceId cloudServiceId)
        {
            UserAgent = $"FTMWin v{typeof(HttpConfiguration).Assembly.GetName().Version}";
            // Keep in step with the API version literal in ToDebugReport.
            AcceptVersion = "3.2.0";

            UsedServerId = cloudServiceId;
            // This must run before the pool is built, because it sets BasePath and new
            // Uri(BasePath) below throws on null. The BasePath setter skips the pool here because
            // _clientPool is still null.
            SetPathAndClientIdByServerId(UsedServerId);

            if (!string.IsNullOrWhiteSpace(ContextPath))
                BasePath = BasePath ?? ContextPath;

            DefaultHeader = new ConcurrentDictionary<string, string>();

            // Add throws on an existing key, so extra headers added later must not repeat these
            // three.
            DefaultHeader.Add("Accept-Version", AcceptVersion);
            DefaultHeader.Add("User-Agent", UserAgent);
            DefaultHeader.Add("Accept-Encoding", "gzip, deflate");

            AuthServiceProvider = new HttpAuthServiceProvider();

            // The pool is built last, from the BasePath chosen above, and receives this
            // configuration.
            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri(BasePath), DecompressionMethods.GZip | DecompressionMethods.Deflate, this);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfiguration" /> class
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="defaultHeader">defaultHeader.</param>
        public HttpConfiguration(IDictionary<string, string> defaultHeader,
                                string basePath = DefaultHost) : this()
        {
            // These checks run after this(), so the environment defaults are already in place and
            // only the overrides are checked.
            if (String.IsNullOrWhiteSpace(basePath))
                throw new ArgumentException("The provided basePath is invalid.", "basePath");
            if (defaultHeader == null)
                throw new ArgumentNullException("defaultHeader");

            // The setter also points the pool built by this() at the new address before that pool
            // is replaced below.
            BasePath = basePath;

            // A key already present, such as User-Agent or Accept-Version from this(), is
            // overwritten, as AddDefaultHeader does.
            foreach (var keyValuePair in defaultHeader)
            {
                DefaultHeader[keyValuePair.Key] = keyValuePair.Value;
            }

            // The pool is rebuilt from the overriding basePath. A relative or malformed basePath
            // makes new Uri throw UriFormatException.
            _clientPool = new NoPersistentConnectionHttpClientPool(new Uri(BasePath), DecompressionMethods.GZip | DecompressionMethods.Deflate, this);

        }

        private string _dateTimeFormat = ISO8601_DATETIME_FORMAT;
        private string _tempFolderPath = Path.GetTempPath();

        /// <summary>
        /// Gets the API Client.
        /// </summary>
        /// <value>Api Client</value>
        public virtual HttpApiClient ApiClient
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_apiClient == null)
                    _apiClient = CreateApiClient();

                return _apiClient;
            }
        }

        /// <summary>
        /// The base path URL of the FtmCloud API.
        /// </summary>
        /// <value>The base path URL to the API.</value>
        public virtual string BasePath
        {
            get { return _basePath; }
            set
            {
                // Keeps the pool's base address in step with BasePath. Once a pool exists, a null
                // or relative value makes new Uri throw.
                _basePath = value;
                if (_clientPool != null)
                    _clientPool.BasePath = new Uri(_basePath);
            }
        }

        /// <summary>
        /// Gets or sets the default header.
        /// </summary>
        /// <value>The default header.</value>
        public virtual IDictionary<string, string> DefaultHeader { get; set; }

        /// <summary>
        /// Gets or sets the HTTP user agent.
        /// </summary>
        /// <value>Http user agent.</value>
        public virtual string UserAgent { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        public virtual string Username { get; set; }

        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        public virtual string Password { get; set; }

        /// <summary>
        /// Gets the API key with prefix.
        /// </summary>
        /// <param name="apiKeyIdentifier">API key identifier (authentication scheme).</param>
        /// <returns>API key with prefix and delimiter.</returns>
        public string GetApiKeyWithPrefix(string apiKeyIdentifier)
        {
            // A missing key yields null. A prefix is joined with one space, e.g. prefix "Bearer"
            // and key "abc" give "Bearer abc".
            var apiKeyValue = "";
            ApiKey.TryGetValue(apiKeyIdentifier, out apiKeyValue);
            var apiKeyPrefix = "";
            if (ApiKeyPrefix.TryGetValue(apiKeyIdentifier, out apiKeyPrefix))
                return apiKeyPrefix + " " + apiKeyValue;
            else
                return apiKeyValue;
        }

        /// <summary>
        /// Gets or Sets AccessToken
        /// </summary>
        public virtual string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the temporary folder path to store the files downloaded from the server.
        /// </summary>
        /// <value>Folder path.</value>
        public virtual string TempFolderPath
        {
            get
            {
                return _tempFolderPath;
            }
            set
            {
                // Null or empty resets the path to the system temp folder instead of storing it.
                if (String.IsNullOrEmpty(value))
                {
                    _tempFolderPath = Path.GetTempPath();
                    return;
                }

                // create the directory if it does not exist
                if (!Directory.Exists(value))
                    Directory.CreateDirectory(value);

                // check if the path contains directory separator at the end
                if (value[value.Length - 1] == Path.DirectorySeparatorChar)
                {
                    // The path is stored with a trailing separator so file names can be appended
                    // directly, e.g. "C:\tmp" is stored as "C:\tmp\".
                    _tempFolderPath = value;
                }
                else
                {
                    _tempFolderPath = value + Path.DirectorySeparatorChar;
                }
            }
        }

        /// <summary>
        /// Gets or sets the the date time format used when serializing in the FtmCloudClient
        /// By default, it's set to ISO 8601 - "o", for others see:
        /// https://msdn.microsoft.com/en-us/library/system.datetime.tostring(v=vs.110).aspx
        /// and https://msdn.microsoft.com/en-us/library/8kb3ddd4(v=vs.110).aspx
        /// No validation is done to ensure that the string you're providing is valid
        /// </summary>
        /// <value>The DateTimeFormat string</value>
        public virtual string DateTimeFormat
        {
            get
            {
                return _dateTimeFormat;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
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
        /// Gets or sets the prefix (e.g. Token) of the API key based on the authentication scheme.
        /// </summary>
        /// <value>API key prefix.</value>
        public virtual IDictionary<string, string> ApiKeyPrefix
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
        /// Gets or sets the API key based on the authentication scheme.
        /// </summary>
        /// <value>API key.</value>
        public virtual System.Collections.Generic.IDictionary<string, string> ApiKey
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
        /// Gets an IAuthService
        /// </summary>
        /// <value>IAuthService</value>
        public IAuthService AuthService
        {
            get
            {
                // Null when no provider is set.
                return AuthServiceProvider?.AuthService;
            }
        }

        public IAuthServiceProvider AuthServiceProvider { get; set; }

        public string AcceptVersion { get; set; }

        /// <summary>
        /// Gets oR Sets an MessageHandlerFactory
        /// </summary>
        /// <value>IDelegatingHandlerFactory</value>
        public event EventHandler MessageHandlerFactoryChanged;
        public IDelegatingHandlerFactory MessageHandlerFactory
        {
            get
            {
                return _customMsgHandlerFactory;
            }
            set
            {
                // The event is raised only when a different instance is assigned. Assigning the
                // same factory again raises nothing.
                if (!object.ReferenceEquals(_customMsgHandlerFactory, value))
                {
                    _customMsgHandlerFactory = value;
                    MessageHandlerFactoryChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets oR Sets an ClientPool
        /// </summary>
        /// <value>IHttpClientPool</value>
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
        /// Gets or Sets a factory creating the strategy for repeating the request with new token in NR (net error)
        /// </summary>
        /// <value>IRepeatRequestOnNetErrorStrategyFactory</value>
        public IRepeatRequestOnNetErrorStrategyFactory RepeatRequestOnNetErrorStrategyFactory { get; set; }

        /// <summary>
        /// Gets or Sets an factory for creatining custom loggers for client's requests 
        /// 
        /// </summary>
        /// <value>ILogging</value>
        public ILogging Logging { get; set; }

        /// <summary>
        /// Gets or Sets a client id for use the cloud service request for authentication
        /// </summary>
        /// <value>ClientId</value>
        public string ClientId { get; set; }

        public FTM.Shared.Utils.FtmCloudServiceId UsedServerId { get; }

        public IPerformExchangeExecutionObserver PerformExchangeExecutionObserver { get; set; }

        /// <summary>
        /// Add Api Key Header.
        /// </summary>
        /// <param name="key">Header field name.</param>
        /// <param name="value">Header field value.</param>
        /// <returns></returns>
        public void AddDefaultHeader(string key, string value)
        {
            // The indexer overwrites an existing value, unlike DefaultHeader.Add, which throws on
            // a duplicate key.
            DefaultHeader[key] = value;
        }

        public HttpApiClient CreateApiClient() => new HttpApiClient(this);

        private IHttpClientPool _clientPool;

        public static string ToDebugReport()
        {
            // Keep this literal in step with AcceptVersion set in the constructor.
            string report = "C# SDK (Sync.JALTALOR.SSO) Debug Report:\n";
            report += "    OS: " + Environment.OSVersion + "\n";
            report += "    .NET Framework Version: " + Environment.Version + "\n";
            report += "    Version of the API: 3.2.0\n";
            report += "    SDK Package Version: " + Version + "\n";

            return report;
        }

        private void SetPathAndClientIdByServerId(FTM.Shared.Utils.FtmCloudServiceId serverId)
        {
            // Unknown ids fall back to the production host and client id, so this method never
            // leaves BasePath null.
            switch (serverId)
            {
                case FTM.Shared.Utils.FtmCloudServiceId.Staging:
                    BasePath = StageHost;
                    ClientId = HttpConfiguration.StageClientId;
                    break;

                case FTM.Shared.Utils.FtmCloudServiceId.Production:
                    BasePath = ProdHost;
                    ClientId = HttpConfiguration.ProdClientId;
                    break;

                case FTM.Shared.Utils.FtmCloudServiceId.Test:
                    BasePath = QAHost;
                    ClientId = HttpConfiguration.StageClientId;
                    break;

                case FTM.Shared.Utils.FtmCloudServiceId.Development:
                    BasePath = DevHost;
                    ClientId = HttpConfiguration.StageClientId;
                    break;

                case FTM.Shared.Utils.FtmCloudServiceId.Pentest:
                    BasePath = PentestHost;
                    ClientId = HttpConfiguration.StageClientId;
                    break;


                default:
                    BasePath = ProdHost;
                    ClientId = HttpConfiguration.ProdClientId;
                    break;
            }
        }

        public IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<Task> prepareBeforeRetry)
        {
            // Stays null, meaning no retry strategy, unless UpdateRefreshTokenStrategy handles the
            // status, the auth service is an IOAuthService and a client is given.
            IRepeatRequestStrategy retryOnAuthStrategy = null;
            if (UpdateRefreshTokenStrategy.DoesCodeRelateToStrategy(respMsg.StatusCode))
            {
                var authSrvOAuth = authSrv as IOAuthService;
                if (authSrvOAuth != null && client != null)
                {
                    retryOnAuthStrategy = UpdateRefreshTokenStrategy.CreateInstanceForResponce(respMsg, client, authSrvOAuth, prepareBeforeRetry);
                }
            }
            return retryOnAuthStrategy;
        }
    }
}
