using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using HttpMethod = System.Net.Http.HttpMethod;

namespace Sync.JALTALOR.FTMWeather.Client
{
    /// <summary>
    /// API client is mainly responible for making the HTTP call to the API backend.
    /// </summary>
    public class HttpApiClient
    {
        public const string StandartMultipartFormData = "multipart/form-data";
        public const string NonStandartFormEncodedData = "application/x-www-form-urlencoded";

        /// <summary>
        /// Constructor 
        /// </summary>
        public HttpApiClient()
        {
            Configuration = HttpConfiguration.Default;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config">An instance of Configuration.</param>
        public HttpApiClient(HttpConfiguration config)
        {
            Configuration = config ?? HttpConfiguration.Default;
        }

        /// <summary>
        /// Gets or sets the Configuration.
        /// </summary>
        /// <value>An instance of the Configuration.</value>
        public IHttpReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Runs one HTTP exchange with two nested retry loops: the inner loop retries on
        /// unsuccessful responses using a status-code strategy, and the outer loop retries on
        /// HttpRequestException using a net-error strategy. Every failure leaves as an exception,
        /// and the client goes back to the pool unless proccessResponce keeps it.
        /// </summary>
        public async Task PerformExchange(Func<HttpClient, Task<HttpResponseMessage>> sendAction, Func<HttpResponseMessage, bool> checkResponce,
            Func<HttpClient, HttpResponseMessage, Task<bool>> proccessResponce, List<KeyValuePair<string, string>> localVarQueryParams, Dictionary<string, string> localVarHeaderParams
            , IAuthService authSrv, CancellationToken cancelToken, HttpExceptionFactory exceptionFactory, bool isRetriable = true, Func<Task> prepareBeforeRetry = null)
        {
            // One id per call, so all log lines of this exchange, retries included, can be grouped
            // together.
            string exchangeOpLogGuid = Guid.NewGuid().ToString("N");

            HttpClient client = Configuration.ClientPool.AcquireClient();
            // Headers go into DefaultRequestHeaders of a pooled client, so they apply to every
            // request sent through it until it is freed; localVarHeaderParams must not be null.
            InitClientHeader(client, localVarHeaderParams);
            authSrv?.PrepareHttpClient(client);

            // Stays true unless proccessResponce returns false, which means the callback took over
            // the client and response and the finally block must not dispose or free them.
            bool freeHttpClient = true;
            HttpResponseMessage response = null;
            try
            {
                // Declared outside the outer loop so its retry counter survives between
                // network-error attempts; it is reset only after a successful exchange.
                IRepeatRequestOnNetErrorStrategy repeatOnNetErrorStrategy = null;
                while (true)
                {
                    try
                    {
                        // Declared inside the outer loop, so a network-error retry starts a fresh
                        // status-code strategy with its own counter.
                        IRepeatRequestStrategy repeatStrategy = null;
                        while (true)
                        {
                            try
                            {
                                response = await sendAction(client);
                            }
                            catch (TaskCanceledException te)
                            {
                                Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching task canceled exception");

                                // The caller's token is cancelled, but the exception carries a
                                // different token. This is treated as caller cancellation, and the
                                // exception is rethrown with the caller's token so upstream checks
                                // match it.
                                if (te.CancellationToken != cancelToken && cancelToken.IsCancellationRequested)
                                {
                                    // NOTE:
                                    // it was not timeout, definetly it is manual cancelling
                                    // but .net framework generates exception with it's own cancellation token instead of one token that was passed to constructor
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Cancellation token in the exception doesn't match to cancellation token that was passed to the method");
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, te);

                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Re-throw as TaskCanceledException with the cancellation token that was passed to the method");
                                    throw new TaskCanceledException(Task.FromCanceled(cancelToken));
                                }

                                // A different token while the caller's token is not cancelled is
                                // treated as the HttpClient timeout. It is wrapped as
                                // HttpRequestException so the outer loop can apply network-error
                                // retries to it.
                                if (te.CancellationToken != cancelToken)
                                {
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching task canceled exception from .net framework:");
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, te);

                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Re-throw as WebException inside HttpRequestException");
                                    WebException webEx = new WebException("Timeout", te, WebExceptionStatus.Timeout, null);
                                    throw new HttpRequestException("Timeout", webEx);// re-throw as HttpRequestException with inner WebException with timeout status
                                }

                                // The token matches the caller's token, so this is plain caller
                                // cancellation: it passes straight up without retry.
                                throw;
                            }
                            catch (Exception ex) when (FindWebException(ex)?.Status == WebExceptionStatus.ProtocolError)
                            {
                                Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching protocol exception:");
                                Configuration.Logging?.Log(this, exchangeOpLogGuid, ex);

                                // for unexpectable http codes
                                response = HttpResponseMessageFromWebException(FindWebException(ex));
                                if (response == null) throw;
                            }

                            if (checkResponce(response))
                            {
                                if (proccessResponce != null) freeHttpClient = await proccessResponce(client, response);
                                break;
                            }


                            if (isRetriable)
                            {
                                // A strategy is kept across repeats only while it still covers the
                                // new status code, so its attempt counter keeps counting; a
                                // different code gets a new strategy from the factory.
                                if (repeatStrategy == null || !repeatStrategy.DoesCodeRelateToStrategy(response.StatusCode))
                                {
                                    repeatStrategy = RepeatRequestStrategyFactory.GetRepeatStrategy(response, client, authSrv, prepareBeforeRetry);
                                }
                            }

                            // With isRetriable false, repeatStrategy stays null, so any
                            // unsuccessful response throws on the first attempt.
                            if (repeatStrategy == null || !repeatStrategy.CanRequestBeRepeated(response))
                            {
                                if (repeatStrategy == null) Configuration.Logging?.Log(this, exchangeOpLogGuid, "Do not repeat because of no strategy exists");
                                else  Configuration.Logging?.Log(this, exchangeOpLogGuid, "Do not repeat because of repeated counter filled");

                                // The factory may return null, for example DefaultExceptionFactory
                                // for codes below 400; in that case the generic HttpApiException
                                // below is thrown.
                                if (exceptionFactory != null)
                                {
                                    var exception = await exceptionFactory(response);
                                    if (exception != null) throw exception;
                                }

                                // This HttpApiException is not an HttpRequestException, so it
                                // skips the network-error retry and goes to the outer catch and
                                // observer.
                                throw new HttpApiException((int)response.StatusCode, response.ReasonPhrase);
                            }

                            Configuration.Logging?.Log(this, exchangeOpLogGuid, "Prepare before repeat...");
                            await repeatStrategy.PrepareBeforeRepeating();

                            Configuration.Logging?.Log(this, exchangeOpLogGuid, "Repeat");
                        }

                        Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteSuccess(client);

                        repeatOnNetErrorStrategy = null;// reset repeaters counter on net error

                        break;// no exceptions and all done
                    }
                    catch (HttpRequestException hre)
                    {
                        Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching exception:");
                        Configuration.Logging?.Log(this, exchangeOpLogGuid, hre);

                        if (isRetriable)
                        {
                            // As with status strategies, a strategy is reused only for a related
                            // exception, so its counter carries over; otherwise the factory makes
                            // a new one. The factory may be unset, which means no retry.
                            if (repeatOnNetErrorStrategy == null || !repeatOnNetErrorStrategy.DoesExceptionRelateToStrategy(hre))
                            {
                                repeatOnNetErrorStrategy = Configuration.RepeatRequestOnNetErrorStrategyFactory?.Create(hre, prepareBeforeRetry);
                            }
                        }

                        // when retriable retrier not created, when retriable but retries counter fills, throw exception
                        if (repeatOnNetErrorStrategy == null || !repeatOnNetErrorStrategy.CanRequestBeRepeated())
                        {
                            if (repeatOnNetErrorStrategy == null) Configuration.Logging?.Log(this, exchangeOpLogGuid, "Throwing because of no strategy exists");
                            else  Configuration.Logging?.Log(this, exchangeOpLogGuid, "Throwing because of repeated counter filled");

                            // Wraps the network error so callers see one exception type. The
                            // observer is notified here and again in the outer catch, because the
                            // rethrow passes through it.
                            HttpServiceException httExc = new HttpServiceException(hre);
                            Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, httExc);
                            throw httExc;
                        }

                        // else repeat
                        Configuration.Logging?.Log(this, exchangeOpLogGuid, "Prepare before repeat...");
                        // Takes cancelToken, so the caller can cancel the wait between retries.
                        await repeatOnNetErrorStrategy.PrepareBeforeRepeating(cancelToken);//wait some time then doing repeat

                        Configuration.Logging?.Log(this, exchangeOpLogGuid, "Repeat");// and retry on next iteration
                    }
                }
            }
            catch (Exception ex)
            {
                Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Throwing exception:");
                Configuration.Logging?.Log(this, exchangeOpLogGuid, ex);

                Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, ex);

                throw;
            }
            finally
            {
                // Disposing the response also disposes any response stream that the callback
                // handed out, which is why the whole block depends on freeHttpClient.
                if (freeHttpClient)
                {
                    response?.Dispose();
                    Configuration.ClientPool.FreeClient(client);
                }
            }
        }

        /// <summary>
        /// TryAddWithoutValidation adds to any values already present, so a pooled client that was
        /// not cleared could send a header twice.
        /// </summary>
        private static void InitClientHeader(HttpClient client, Dictionary<string, string> localVarHeaderParams)
        {
            foreach (var headerParam in localVarHeaderParams)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation(headerParam.Key, headerParam.Value);
            }
        }

        /// <summary>
        /// Checks if the specified content type is recognized as JSON.
        /// </summary>
        /// <param name="mime">MIME</param>
        /// <returns>Returns True if MIME type is recognized as JSON, otherwise false.</returns>
        /// <remarks>
        /// JSON-MIME will be any include "application/json" and "application/*+json"
        /// </remarks>
        public static bool IsJsonMime(string mime)
        {
            // Matches "application/json" or any "type/sub+json", case-insensitive, with optional
            // parameters after ';'. For example, "application/vnd.api+json; charset=utf-8"
            // matches, but "text/plain" does not.
            var jsonRegex = new Regex("(?i)^(application/json|[^;/ \t]+/[^;/ \t]+[+]json)[ \t]*(;.*)?$");
            // The explicit json-patch check is exact and case-sensitive; the regex alone already
            // accepts that type.
            return mime != null && (jsonRegex.IsMatch(mime) || mime.Equals("application/json-patch+json"));
        }

        /// <summary>
        /// Checks if the specified contenttype is recognized as form related.
        /// </summary>
        /// <remarks>
        /// Form-MIME will be standart multipart/form-data and non-standart x-www-form-urlencoded
        /// </remarks>
        /// <param name="mime"></param>
        /// <returns></returns>
        public bool IsFormMime(string mime)
        {
            // Throws on a null mime.
            return mime.Equals(StandartMultipartFormData, StringComparison.OrdinalIgnoreCase)
                || mime.Equals(NonStandartFormEncodedData, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Select the Content-Type header's value from the given content-type array:
        /// if JSON exists in the given array, use it;
        /// otherwise use FormEncoded or OctetStream. If none of them is available an exception is thrown.
        /// </summary>
        /// <param name="contentTypes">The Content-Type array to select from.</param>
        /// <returns>The Content-Type header to use.</returns>
        public string SelectHeaderContentType(string[] contentTypes)
        {
            // An empty list defaults to JSON, not to an exception; a null array throws here.
            if (contentTypes.Length == 0)
                return "application/json";

            string octetResult = null;
            string formEncodedResult = null;

            // The first JSON entry wins at once. Otherwise a form type is preferred over
            // octet-stream, whatever their order. For example,
            // ["application/octet-stream","multipart/form-data"] gives multipart/form-data.
            foreach (var contentType in contentTypes)
            {
                if (IsJsonMime(contentType.ToLower()))
                {
                    return contentType;
                }
                else
                {
                    if (formEncodedResult == null)
                    {
                        if (IsFormMime(contentType))
                            formEncodedResult = contentType;
                    }

                    if (octetResult == null)
                    {
                        if (contentType.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase))
                            octetResult = contentType;
                    }
                }
            }

            if (formEncodedResult != null)
                return formEncodedResult;
            else if (octetResult != null)
                return octetResult;

            throw new HttpApiException(400, "Unsupported content type");
        }

        /// <summary>
        /// Select the Accept header's value from the given accepts array:
        /// if JSON exists in the given array, use it;
        /// otherwise use FormEncoded or OctetStream. If none of them is available an exception is thrown.
        /// </summary>
        /// <param name="accepts">The accepts array to select from.</param>
        /// <returns>The Accept header to use.</returns>
        public string SelectHeaderAccept(string[] accepts)
        {
            // An empty list returns null, unlike SelectHeaderContentType, which defaults to JSON.
            if (accepts.Length == 0)
                return null;

            string octetResult = null;
            string formEncodedResult = null;
            foreach (var accept in accepts)
            {
                // Only exact "application/json" counts here; "+json" variants are not chosen,
                // unlike in SelectHeaderContentType.
                if (accept.Equals("application/json", StringComparison.OrdinalIgnoreCase))
                {
                    return accept;
                }
                else
                {
                    if (formEncodedResult == null)
                    {
                        if (IsFormMime(accept))
                            formEncodedResult = accept;
                    }

                    if (octetResult == null)
                    {
                        if (accept.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase))
                            octetResult = accept;
                    }
                }
            }

            if (formEncodedResult != null)
                return formEncodedResult;
            else if (octetResult != null)
                return octetResult;

            throw new HttpApiException(400, "Unsupported content type");
        }

        /// <summary>
        /// If parameter is DateTime, output in a formatted string (default ISO 8601), customizable with Configuration.DateTime.Format.
        /// If parameter is a list, join the list with ",".
        /// Otherwise just return the string.
        /// </summary>
        /// <param name="obj">The parameter (header, path, query, form).</param>
        /// <returns>Formatted string.</returns>
        public string ParameterToString(object obj)
        {
            if (obj is DateTime)
                // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
                // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
                // https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-date-and-time-format-strings#Roundtrip
                // For example: 2009-06-15T13:45:30.0000000
                return ((DateTime)obj).ToString(Configuration.DateTimeFormat);
            else if (obj is DateTimeOffset)
                // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
                // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
                // https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-date-and-time-format-strings#Roundtrip
                // For example: 2009-06-15T13:45:30.0000000
                return ((DateTimeOffset)obj).ToString(Configuration.DateTimeFormat);
            else if (obj is System.Collections.IList list)
            {
                // Items are joined with Append(object), so each one uses its own ToString rather
                // than ParameterToString. Dates and bools inside a list are not formatted by the
                // rules above.
                System.Text.StringBuilder multipleValues = new System.Text.StringBuilder();
                foreach (var item in list)
                {
                    if (multipleValues.Length > 0)
                        multipleValues.Append(",");
                    multipleValues.Append(item);
                }
                return multipleValues.ToString();
            }
            else if (obj is bool)
                // Return the boolean as lowercase.
                return obj.ToString().ToLowerInvariant();
            else if (obj is bool?)
                return (obj as bool?) == null ? string.Empty : (obj as bool?).ToString().ToLowerInvariant();
            else
                return Convert.ToString(obj);
        }

        /// <summary>
        /// Generate list of key-value pair of query params.
        /// </summary>
        /// <param name="collectionFormat">Collection format.</param>
        /// <param name="name">Key name.</param>
        /// <param name="value">Value object.</param>
        /// <returns>A list of KeyValuePairs</returns>
        public IEnumerable<KeyValuePair<string, string>> ParameterToKeyValuePairs(string collectionFormat, string name, object value)
        {
            var parameters = new List<KeyValuePair<string, string>>();

            // Only the "multi" format expands a collection into repeated keys. For example,
            // ids=[1,2] gives ids=1 and ids=2. Any other format yields a single "1,2" pair through
            // ParameterToString.
            if (IsCollection(value) && collectionFormat == "multi")
            {
                var valueCollection = value as System.Collections.IEnumerable;
                parameters.AddRange(
                    from object item in valueCollection
                    select new KeyValuePair<string, string>(name, ParameterToString(item))
                );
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
        /// <param name="value">The generic object.</param>
        /// <returns>True if object is a collection type, otherwise false</returns>
        private static bool IsCollection(object value)
        {
            return value is System.Collections.IList || value is System.Collections.ICollection;
        }

        /// <summary>
        /// Generate full path (URL) with the query params included.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <param name="queryParams">Query parameters.</param>
        /// <returns>A string of the full path.</returns>
        public string GeneratePathAndQuery(string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            foreach (var queryParam in queryParams)
            {
                if (queryStringBuilder.Length > 0)
                    queryStringBuilder.Append('&');
                // Key and value are encoded separately with HttpUtility.UrlEncode, so a space
                // becomes '+', and the '=' and '&' added here stay literal.
                queryStringBuilder.Append(HttpUtility.UrlEncode(queryParam.Key) + "=");
                queryStringBuilder.Append(HttpUtility.UrlEncode(queryParam.Value));
            }

            // Resolution follows Uri rules: a relativePath starting with '/' replaces the base
            // path's own path segments, such as "v1/". BasePath should end with '/' so its last
            // segment is kept.
            var uriBuilder = new UriBuilder(new Uri(new Uri(Configuration.BasePath), relativePath));
            // Setting Query replaces any query string already in relativePath.
            uriBuilder.Query = queryStringBuilder.ToString();

            var pathAndQueryCombined = uriBuilder.Uri.PathAndQuery;
            // Only a leading backslash is stripped. PathAndQuery normally starts with '/', so that
            // character is kept.
            if(pathAndQueryCombined.StartsWith("\\")) pathAndQueryCombined = pathAndQueryCombined.Substring(1);

            return pathAndQueryCombined;
        }

        /// <summary>
        /// Static twin of the instance overload that takes an explicit base path instead of
        /// Configuration.BasePath; the two must stay in step.
        /// </summary>
        public static string GeneratePathAndQuery(string basePath, string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            foreach (var queryParam in queryParams)
            {
                if (queryStringBuilder.Length > 0)
                    queryStringBuilder.Append('&');
                queryStringBuilder.Append(HttpUtility.UrlEncode(queryParam.Key) + "=");
                queryStringBuilder.Append(HttpUtility.UrlEncode(queryParam.Value));
            }

            var uriBuilder = new UriBuilder(new Uri(new Uri(basePath), relativePath));
            uriBuilder.Query = queryStringBuilder.ToString();

            var pathAndQueryCombined = uriBuilder.Uri.PathAndQuery;
            if (pathAndQueryCombined.StartsWith("\\")) pathAndQueryCombined = pathAndQueryCombined.Substring(1);

            return pathAndQueryCombined;
        }

        private WebException FindWebException(Exception e)
        {
            WebException we = null;
            // Walks only the InnerException chain, so a WebException inside an
            // AggregateException's other inner exceptions is not found.
            for (Exception ex = e; ex != null; ex = ex.InnerException)
            {
                we = ex as WebException;
                if (we != null) break;
            }

            return we;
        }

        private HttpResponseMessage HttpResponseMessageFromWebException(WebException we)
        {
            HttpResponseMessage response = null;

            HttpWebResponse webResp = we.Response as HttpWebResponse;
            if (webResp != null)
            {
                response = new HttpResponseMessage(webResp.StatusCode);

                // The response stream is handed to StreamContent, so disposing this
                // HttpResponseMessage closes the WebException's response.
                HttpContent content = new StreamContent(webResp.GetResponseStream());
                response.Content = content;
            }

            return response;
        }

        private static System.Text.RegularExpressions.Regex _jsonRegex = new Regex("(?i)^(application/json|[^;/ \t]+/[^;/ \t]+[+]json)[ \t]*(;.*)?$");
    }

    static class HttpClientExtension
    {
        public static Task<HttpResponseMessage> POSTAsync<T>(
           this HttpClient httpClient
           , string requestUri
           , T data
           , CancellationToken cancellationToken)
        {
            // Content that is an HttpContent goes as is, whatever T is. Everything else is sent as
            // JSON by the Web API client formatter.
            if (data is HttpContent) return POSTAsync(httpClient, requestUri, data as HttpContent, cancellationToken);

            return HttpClientExtensions.PostAsJsonAsync(httpClient, requestUri, data, cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(
           this HttpClient httpClient
           , string requestUri
           , byte[] data
           , CancellationToken cancellationToken)
        {
            return httpClient.PostAsync(requestUri, new ByteArrayContent(data), cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(
           this HttpClient httpClient
           , string requestUri
           , CancellationToken cancellationToken)
        {
            // Sends an explicit empty body rather than null content.
            return httpClient.PostAsync(requestUri, new ByteArrayContent(new byte[] { }), cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(
            this HttpClient httpClient
            , string requestUri
            , HttpContent content
            , CancellationToken cancellationToken)
        {
            return httpClient.PostAsync(requestUri, content, cancellationToken);
        }

        public static Task<HttpResponseMessage> PUTAsync<T>(
           this HttpClient httpClient
           , string requestUri
           , T data
           , CancellationToken cancellationToken)
        {
            return HttpClientExtensions.PutAsJsonAsync(httpClient, requestUri, data, cancellationToken);
        }

        /// <summary>
        /// data is ignored; only content is sent.
        /// </summary>
        public static Task<HttpResponseMessage> PUTAsync<T>(
           this HttpClient httpClient
           , string requestUri
            , HttpContent content
            , T data
           , CancellationToken cancellationToken)
        {
            return httpClient.PutAsync(requestUri, content, cancellationToken);
        }

        public static Task<HttpResponseMessage> GETAsync(
            this HttpClient httpClient
            , string requestUri
            , CancellationToken cancellationToken
            , HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead)
        {
            return httpClient.GetAsync(requestUri, httpCompletionOption, cancellationToken);
        }

        public static Task<HttpResponseMessage> DELETEAsync(
         this HttpClient httpClient
         , string requestUri
         , CancellationToken cancellationToken)
        {
            return httpClient.DeleteAsync(requestUri, cancellationToken);
        }
    }
}
