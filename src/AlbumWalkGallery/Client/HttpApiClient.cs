using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.AlbumWalkGallery.Client
{
    /// <summary>
    /// API client is mainly responsible for making the HTTP call to the API backend.
    /// </summary>
    public class HttpApiClient
    {
        #region Variables

        public const string StandartMultipartFormData = "multipart/form-data";
        public const string NonStandartFormEncodedData = "application/x-www-form-urlencoded";
        
        #endregion
        
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpApiClient"/> class.
        /// </summary>
        public HttpApiClient()
        {
            this.Configuration = HttpConfiguration.Default;
        }
        
        
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpApiClient" /> class
        /// with default configuration and base path.
        /// </summary>
        /// <param name="config">An instance of HttpConfiguration.</param>
        public HttpApiClient(HttpConfiguration config)
        {
            this.Configuration = config ?? HttpConfiguration.Default;
        }
        #endregion

        #region Properties

        public IHttpReadableConfiguration Configuration { get; set; }

        #endregion

        #region Methods
        
        public async Task PerformExchange(Func<HttpClient, Task<HttpResponseMessage>>   sendAction, 
                                          Func<HttpResponseMessage, bool>               checkResponce, 
                                          Func<HttpClient, HttpResponseMessage, Task<bool>> proccessResponce, 
                                          List<KeyValuePair<string, string>>            localVarQueryParams, 
                                          Dictionary<string, string>                    localVarHeaderParams,
                                          IAuthService                                  authSrv, 
                                          CancellationToken                             cancelToken, 
                                          HttpExceptionFactory                          exceptionFactory, 
                                          Boolean                                       isRetriable = true, 
                                          Func<Task>                                    prepareBeforeRetry = null)
        {
            // One identifier per call, so every log line of this exchange, retries included, can
            // be grouped together.
            String exchangeOpLogGuid = Guid.NewGuid().ToString("N");
            var client = this.Configuration.ClientPool.AcquireClient();
            // Headers are added to the pooled client's DefaultRequestHeaders and are never removed
            // here, so they stay on the client after it is freed.
            InitClientHeader(client, localVarHeaderParams);

            authSrv?.PrepareHttpClient(client);
             
            // Stays true unless proccessResponce returns false. In that case neither the response
            // nor the client is released in finally, and ownership passes to the caller's handler.
            Boolean freeHttpClient = true;
            HttpResponseMessage response = null;
            try
            {
                // The network-error strategy lives outside the inner loop, so its repeat count
                // carries across retries after HttpRequestException.
                IRepeatRequestOnNetErrorStrategy repeatOnNetErrorStrategy = null;
                while (true)
                {
                    try
                    {
                        // These strategies are recreated on every pass of the outer loop, so the
                        // response-based repeat count restarts after each network-error retry.
                        IRepeatRequestStrategy repeatStrategy = null, repeatMultipleStrategy = null;
                        while (true)
                        {
                            try
                            {
                                response = await sendAction(client);
                            }
                            catch (TaskCanceledException e)
                            {
                                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching task canceled exception");
                                // The caller's token fired, but the cancellation came from a
                                // different token. It is rethrown tied to the caller's token so
                                // callers see their own cancellation.
                                if (e.CancellationToken != cancelToken && cancelToken.IsCancellationRequested)
                                {
                                    // Cancellation token was canceled outside.
                                    this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Cancellation token in the exception doesn't match to cancellation token that was passed to the method");
                                    this.Configuration.Logging?.Log(this, exchangeOpLogGuid, e);
                                    this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Re-throw as TaskCanceledException with the cancellation token that was passed to the method");
                                    // Task.FromCanceled requires a token that is already canceled,
                                    // and the condition above guarantees this.
                                    throw new TaskCanceledException(Task.FromCanceled(cancelToken));
                                }
                                else if (e.CancellationToken != cancelToken)
                                {
                                    // Timeout from .net framework. 
                                    // Parsing as WebException for detailed information
                                    this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching task canceled exception from .net framework:");
                                    this.Configuration.Logging?.Log(this, exchangeOpLogGuid, e);
                                    // A cancellation on a foreign token while the caller's token
                                    // is not canceled is treated as a timeout. Wrapping it in
                                    // HttpRequestException sends it to the network-error retry
                                    // path below.
                                    this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Re-throw as WebException inside HttpRequestException");
                                    var webE = new WebException("Timeout", e, WebExceptionStatus.Timeout, null);
                                    throw new HttpRequestException("Timeout", webE);
                                }
                                else
                                {
                                    // The exception carries the caller's own token, so genuine
                                    // cancellation propagates unchanged.
                                    throw;
                                }
                            }
                            // Special case for protocol errors (401).
                            // Although this is not true error, .NET Framework will throw WebException because it conains HTTP codes != 200 response codes
                            // I cannot rely on this because I don't want to parse throw WebException just because some code != 200, so it takes risk of parsing exception messages
                            catch (Exception e) when (FindWebException(e)?.Status == WebExceptionStatus.ProtocolError)
                            {
                                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching protocol exception:");
                                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, e);
                                
                                var we = FindWebException(e);
                                if (we == null) { throw; }
                                // The WebException's HTTP response is turned into a normal
                                // response, so non-success codes go through the same checkResponce
                                // and retry handling as a returned response.
                                response = HttpResponseMessageFromWebException(we);
                                if (response == null) { throw; }
                            }
                            
                            // Response from server is not success. Check is this response could be repeated.
                            if (checkResponce(response))
                            {
                                if (proccessResponce == null) break;
                                freeHttpClient = await proccessResponce(client, response);
                                break;
                            }
                            else
                            {
                                // Do not invoke factory method if repeat strategy already created.
                                // There are two repeat strategies necessary
                                // One repeat strategy implements repetition by some strategy (after 1 second, after authorize, skip repetition if server tell it).
                                // The other (repeatMultipleStrategy) just repeats request after any time. It's necessary because some request can be interrupted
                                // In the middle by protocol exception, but still must be repeated.
                                // For example, if execution request was performed with error server returns protocol error, so no repetition starts.
                                // But in the same time server asks for authentication in the response.
                                // So there are need of two strategies working paralelly.
                                if (isRetriable && repeatStrategy?.IsOnceRepeated == true && repeatMultipleStrategy != null)
                                {
                                    repeatStrategy = repeatMultipleStrategy;
                                    repeatMultipleStrategy = null;
                                }

                                // A new strategy is looked up only when none exists or the status
                                // code falls outside the current one. Repeated identical codes
                                // keep the same strategy and its counter.
                                if (isRetriable && (repeatStrategy == null 
                                                  || repeatStrategy.DoesCodeRelateToStrategy(response.StatusCode) == false))
                                {
                                    // For different cases different repeat strategies are created
                                    var newRepeatStrategy = this.Configuration.GetRepeatStrategy(response, client, authSrv, prepareBeforeRetry);
                                    if (newRepeatStrategy == null)
                                    {
                                        // The configured lookup takes priority, and the shared
                                        // factory is the fallback.
                                        newRepeatStrategy = RepeatRequestStrategyFactory.GetRepeatStrategy(response, client, authSrv, prepareBeforeRetry);
                                    }
                                    
                                    // Strategy was changed. Because of priorities, repeat strategy is stored in separately
                                    if (newRepeatStrategy?.IsOnceRepeated == true)
                                    {
                                        // Before a one-shot strategy replaces the current one, a
                                        // current multi-repeat strategy is saved so it can be
                                        // restored after the one-shot retry.
                                        if (repeatStrategy?.IsOnceRepeated == false)
                                        {
                                            repeatMultipleStrategy = repeatStrategy;
                                        }
                                    }

                                    repeatStrategy = newRepeatStrategy;
                                }

                                if (repeatStrategy == null || repeatStrategy.CanRequestBeRepeated(response) == false)
                                {
                                    // Server error is true reason. This is general error, not connected with connection to server.
                                    if (repeatStrategy == null)
                                    {
                                        this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Do not repeat because of no strategy exists");
                                    }
                                    else
                                    {
                                        this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Do not repeat because of repeated counter filled");
                                    }
                                    
                                    // When the factory returns null, a plain HttpApiException with
                                    // the status code is thrown instead.
                                    if (exceptionFactory != null)
                                    {
                                        var exception = await exceptionFactory(response);
                                        if (exception != null)
                                        {
                                            throw exception;
                                        }
                                        
                                        throw new HttpApiException((int)response.StatusCode, response.ReasonPhrase);
                                    }
                                    
                                    throw new HttpApiException((int)response.StatusCode, response.ReasonPhrase);
                                }

                                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Prepare before repeat...");
                                await repeatStrategy.PrepareBeforeRepeating();
                                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Repeat");
                            }
                        }
                        
                        this.Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteSuccess(client);
                        repeatStrategy = null;
                        repeatMultipleStrategy = null;
                        break;
                    }
                    catch (HttpRequestException webE)
                    {
                        this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching exception:");
                        this.Configuration.Logging?.Log(this, exchangeOpLogGuid, webE);

                        // The same rule as for responses: a strategy is replaced only when the new
                        // exception does not relate to it. When isRetriable is false, the first
                        // network error is never retried.
                        if (isRetriable && (repeatOnNetErrorStrategy == null 
                                           || repeatOnNetErrorStrategy.DoesExceptionRelateToStrategy(webE) == false))
                        {
                            // For different cases different repeat strategies are created
                            repeatOnNetErrorStrategy = this.Configuration.RepeatRequestOnNetErrorStrategyFactory?.Create(webE, prepareBeforeRetry);
                        }

                        if (repeatOnNetErrorStrategy == null || repeatOnNetErrorStrategy.CanRequestBeRepeated() == false)
                        {
                            if (repeatOnNetErrorStrategy == null)
                            {
                                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Throwing because of no strategy exists");
                            }
                            else
                            {
                                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Throwing because of repeated counter filled");
                            }
                            
                            // Wraps the exception before the observer is notified. The outer catch
                            // then notifies the observer again, so ExecuteCompleteWithError runs
                            // twice for this path.
                            HttpServiceException thr = new HttpServiceException(webE);
                            this.Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, thr);
                            throw thr;
                        }

                        this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Prepare before repeat...");
                        await repeatOnNetErrorStrategy.PrepareBeforeRepeating(cancelToken);
                        this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "Repeat");
                    }
                }
            }
            catch (Exception e)
            {
                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Throwing exception:");
                this.Configuration.Logging?.Log(this, exchangeOpLogGuid, e);

                // Every failure, including cancellation and the exceptions thrown by the factory,
                // reaches the observer before it is rethrown.
                this.Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, e);
                throw;
            }
            finally
            {
                if (freeHttpClient)
                {
                    response?.Dispose();
                    this.Configuration.ClientPool.FreeClient(client);
                }
            }
        }
        
		/// <summary>
        /// Initializes http client headers.
        /// </summary>
        /// <param name="client">An instance of http client</param>
        private static void InitClientHeader(HttpClient           client, 
                                             Dictionary<string, string> localVarHeaderParams)
        {
            foreach (var headerParam in localVarHeaderParams)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation(headerParam.Key, headerParam.Value);
            }
        }
        
        /// <summary>
        /// Matches application/json or any type/subtype+json, case-insensitive, optionally followed
        /// by parameters after ';'. For example, "text/vnd.x+json; v=1" matches.
        /// </summary>
        private static Regex _jsonRegex = new Regex(@"(?i)^(application/json|[^;/ \t]+/[^;/ \t]+[+]json)[ \t]*(;.*)?$");

        /// <summary>
        /// Checks if the given MIME is a JSON MIME.
        /// JSON MIME examples:
        ///     application/json
        ///     application/json; charset=UTF8
        ///     APPLICATION/JSON
        ///     application/vnd.company+json
        /// </summary>
        /// <param name="mime">MIME</param>
        /// <returns>Returns True if MIME type is json.</returns>
        public static bool IsJsonMime(String mime)
        {
            // application/json-patch+json already matches the pattern, so the extra comparison
            // adds nothing.
            return mime != null && (_jsonRegex.IsMatch(mime) || mime.Equals("application/json-patch+json"));
        }
        
        /// <summary>
        /// Determines if the media type is multipart form/data or something else (e.g. application/x-www-form-urlencoded).
        /// In the first case, the request body must be encoded by MultipartFormDataContent, in the second case
        /// the request body must be a simply string. That affects the rules of serializing request body.
        /// </summary>
        /// <param name="mime"></param>
        /// <returns></returns>
        public bool IsFormMime(string mime)
        {
            // Throws on a null mime. Exact matches only, so a value carrying parameters, such as a
            // boundary, does not count as a form type.
            return 
                mime.Equals(StandartMultipartFormData, StringComparison.OrdinalIgnoreCase) ||
                mime.Equals(NonStandartFormEncodedData, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Select the Content-Type header's value from the given content-type array:
        /// 1) if application/json exists, use it;
        /// 2) if multipart/form-data exists, use it;
        /// 3) if x-www-form-urlencoded exists, use it;
        /// 4) if octet stream exists, use it.
        /// otherwise throw.
        /// </summary>
        /// <param name="contentTypes">The Content-Type array to select from.</param>
        /// <returns>The Content-Type header to use.</returns>
        public String SelectHeaderContentType(String[] contentTypes)
        {
            // An empty array defaults to JSON. For the Accept header below, an empty array returns
            // null instead.
            if (contentTypes.Length == 0)
                return "application/json";

            string contentType = null;
            string octetStreamContentType = null;
            foreach (var header in contentTypes)
            {
                // JSON wins immediately wherever it appears. The first form type is preferred over
                // the first octet-stream type, whatever their order in the array.
                if (IsJsonMime(header.ToLower()))
                {
                    return header;
                }
                if (contentType == null && IsFormMime(header))
                {
                    contentType = header;
                }
                if (octetStreamContentType == null &&
                    header.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase))
                {
                    octetStreamContentType = header;
                }
            }

            if (contentType != null)
            {
                return contentType;
            }

            if (octetStreamContentType != null)
            {
                return octetStreamContentType;
            }

            throw new HttpApiException(400, "Unsupported content type");
        }

        /// <summary>
        /// Select the Accept header's value from the given accepts array:
        /// if contains application/json, use it;
        /// if contains multipart/form-data, use it;
        /// if contains x-www-form-urlencoded, use it;
        /// if contains octet stream, use it;
        /// otherwise throw.
        /// </summary>
        /// <param name="accepts">The accepts array to select from.</param>
        /// <returns>The Accept header to use.</returns>
        public String SelectHeaderAccept(String[] accepts)
        {
            if (accepts.Length == 0)
                return null;

            string contentType = null;
            string octetStreamContentType = null;
            foreach (var header in accepts)
            {
                // Unlike content-type selection, only the exact "application/json" qualifies here,
                // so a "+json" vendor type is not picked ahead of the others.
                if (header.Equals("application/json", StringComparison.OrdinalIgnoreCase))
                {
                    return header;
                }
                if (contentType == null && IsFormMime(header))
                {
                    contentType = header;
                }
                if (octetStreamContentType == null &&
                    header.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase))
                {
                    octetStreamContentType = header;
                }
            }

            if (contentType != null)
            {
                return contentType;
            }

            if (octetStreamContentType != null)
            {
                return octetStreamContentType;
            }

            throw new HttpApiException(400, "Unsupported content type");
        }
        
        /// <summary>
        /// If parameter is DateTime, output in a formatted string (default ISO 8601), customizable with Configuration.DateTimeFormat setting.
        /// If parameter is a list, join the list with ",".
        /// Otherwise just return the string.
        /// </summary>
        /// <param name="obj">The parameter (header, path, query, form).</param>
        /// <returns>Formatted string.</returns>
        public String ParameterToString(object obj)
        {
            if (obj is DateTime)
                // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
                // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
                // https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-date-and-time-format-strings#Roundtrip
                // For example: 2009-06-15T13:45:30.0000000
                return ((DateTime)obj).ToString(this.Configuration.DateTimeFormat);
            
            if (obj is DateTimeOffset)
                // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
                // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
                // https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-date-and-time-format-strings#Roundtrip
                // For example: 2009-06-15T13:45:30.0000000
                return ((DateTimeOffset)obj).ToString(this.Configuration.DateTimeFormat);
            
            // Items are joined with ',' and are not escaped, so an item containing a comma cannot
            // be told apart after joining. A null item appends nothing, so [a, null, b] gives
            // "a,,b".
            if (obj is IList)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var value in (IList)obj)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(value);
                }
                return sb.ToString();
            }
            else if(obj is bool)
                return ((bool)obj).ToString().ToLowerInvariant();
            else if(obj is bool?)
                return ((bool?)obj)?.ToString()?.ToLowerInvariant() ?? String.Empty;
            else
                return Convert.ToString(obj);
        }

        /// <summary>
        /// Helper method to add parameters to a list that is then translated to a query string. 
        /// This is used for query and form parameteters. 
        /// </summary>
        /// <param name="collectionFormat">"multi" adds one pair per item of a collection; otherwise a single pair is added</param>
        /// <param name="name">The name of the paramater</param>
        /// <param name="value">The value of the paramater</param>
        /// <returns>A collection out key-value pairs. </returns>
        public IEnumerable<KeyValuePair<string, string>> ParameterToKeyValuePairs(string collectionFormat, string name, object value)
        {
            var parameters = new List<KeyValuePair<string, string>>();

            // Only "multi" expands a collection into repeated pairs: ["a","b"] gives
            // name=a&name=b. Any other format gives a single pair with name=a,b.
            if (IsCollection(value) && collectionFormat == "multi")
            {
                var enumerable = value as IEnumerable;
                parameters.AddRange(enumerable.Cast<object>().Select(item => new KeyValuePair<string, string>(name, ParameterToString(item))));
            }
            else
            {
                parameters.Add(new KeyValuePair<string, string>(name, ParameterToString(value)));
            }

            return parameters;
        }

        /// <summary>
        /// Check if generic object is a collection. 
        /// </summary>
        /// <param name="value">class to test against the IList interface</param>
        /// <returns>true if the value is a collection</returns>
        private static bool IsCollection(object value)
        {
            return value is IList || value is ICollection;
        }
		
		        /// <summary>
        /// Generate the url-encoded query string using the query parameters
        /// </summary>
        /// <param name="queryParams">The query parameters</param>
        /// <returns>The query string.</returns>
        public string GeneratePathAndQuery(string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            foreach (var queryParamPair in queryParams)
            {
                if (queryStringBuilder.Length > 0)
                    queryStringBuilder.Append('&');

                // Keys and values are encoded separately, so '&' and '=' inside them cannot break
                // the pairing.
                var name = HttpUtility.UrlEncode(queryParamPair.Key);
                queryStringBuilder.Append(name + "=");
                var value = HttpUtility.UrlEncode(queryParamPair.Value);
                queryStringBuilder.Append(value);
            }

            // With standard Uri resolution, a relativePath starting with '/' replaces the base
            // path entirely, and a base path without a trailing '/' loses its last segment.
            var uriBuilder = new UriBuilder(new Uri(new Uri(this.Configuration.BasePath), relativePath));
            uriBuilder.Query = queryStringBuilder.ToString();
            var pathAndQuery = uriBuilder.Uri.PathAndQuery;
            
            // Only a leading backslash is stripped. A normal result begins with '/' and is
            // returned as is.
            if (pathAndQuery.StartsWith("\\")) pathAndQuery = pathAndQuery.Substring(1);

            return pathAndQuery;
        }
        
        /// <summary>
        /// The same as the instance overload, but takes the base path explicitly, so it can be used
        /// without a configuration.
        /// </summary>
        public static string GeneratePathAndQuery(string basePath, string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            foreach (var queryParamPair in queryParams)
            {
                if (queryStringBuilder.Length > 0)
                    queryStringBuilder.Append('&');

                var name = HttpUtility.UrlEncode(queryParamPair.Key);
                queryStringBuilder.Append(name + "=");
                var value = HttpUtility.UrlEncode(queryParamPair.Value);
                queryStringBuilder.Append(value);
            }

            var uriBuilder = new UriBuilder(new Uri(new Uri(basePath), relativePath));
            uriBuilder.Query = queryStringBuilder.ToString();
            var pathAndQuery = uriBuilder.Uri.PathAndQuery;

            if (pathAndQuery.StartsWith("\\")) pathAndQuery = pathAndQuery.Substring(1);

            return pathAndQuery;
        }
        #endregion

        #region Private

        
        /// <summary>
        /// Walks the InnerException chain only, so a WebException nested inside an
        /// AggregateException's other inner exceptions is not found.
        /// </summary>
        private WebException FindWebException(Exception e)
        {
            while (e != null)
            {
                var we = e as WebException;
                if (we != null) return we;

                e = e.InnerException;
            }

            return null;
        }

        /// <summary>
        /// Returns null when the WebException carries no HTTP response, for example on a connection
        /// failure. The caller then rethrows the original exception.
        /// </summary>
        private HttpResponseMessage HttpResponseMessageFromWebException(WebException we)
        {
            HttpResponseMessage msg = null;
            var wresp = we.Response as HttpWebResponse;
            if (wresp != null)
            {
                msg = new HttpResponseMessage(wresp.StatusCode);
                // Only the status code and body are copied. Headers and the reason phrase from the
                // WebException's response are not carried over.
                var content = new StreamContent(wresp.GetResponseStream());
                msg.Content = content;
            }

            return msg;
        }
        #endregion
    }
}
