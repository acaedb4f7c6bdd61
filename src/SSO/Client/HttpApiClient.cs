using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Collections;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.GeneralClientImpl;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.SSO.Client
{
    /// <summary>
    /// API client is mainly responsible for making the HTTP call to the API backend.
    /// </summary>
    public class HttpApiClient
    {
        /// <summary>
        /// Constant for standart format of multi-part form data of content type.
        /// RFC 2046 https://tools.ietf.org/html/rfc2046#section-5.1.1
        /// </summary>
        public const string StandartMultipartFormData = "multipart/form-data";
        /// <summary>
        /// Constant for non-standart format of multi-part form data of content type.
        /// Also called "file upload format".
        /// MSFT server may support it.
        /// e.g. https://my-host/api/v2/files
        /// https://msdn.microsoft.com/en-us/library/dd461715.aspx
        /// </summary>
        public const string NonStandartFormEncodedData = "application/x-www-form-urlencoded";

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpApiClient"/> class
        /// using configuration object and default http client handler.
        /// </summary>
        public HttpApiClient()
        {
            Configuration = HttpConfiguration.Default;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpApiClient"/> class
        /// using configuration object and default http client handler.
        /// </summary>
        /// <param name="config">An instance of Configuration.</param>
        public HttpApiClient(HttpConfiguration config)
        {
            Configuration = config ?? HttpConfiguration.Default;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IHttpReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Sends one logical request, repeating it on retryable status codes and on
        /// HttpRequestException. The pooled client goes back to the pool unless proccessResponce
        /// returns false, in which case the caller owns both the client and the response.
        /// </summary>
        public async Task PerformExchange(
            Func<HttpClient, Task<HttpResponseMessage>> sendAction,
            Func<HttpResponseMessage, bool> checkResponce,
            Func<HttpClient, HttpResponseMessage, Task<bool>> proccessResponce,
            List<KeyValuePair<String, String>> localVarQueryParams, Dictionary<String, String> localVarHeaderParams,
            IAuthService authSrv, CancellationToken cancelToken, HttpExceptionFactory exceptionFactory,
            bool isRetriable = true, Func<Task> prepareBeforeRetry = null
        )
        {
            var exchangeOpLogGuid = Guid.NewGuid().ToString("N");
            // The client is taken before the outer try, so a failure in header setup below leaks
            // it from the pool.
            var client = Configuration.ClientPool.AcquireClient();
            // Headers go into DefaultRequestHeaders of a pooled client, so they stay on it for
            // later users of the same client unless the pool resets them.
            InitClientHeader(client, localVarHeaderParams);
            authSrv?.PrepareHttpClient(client);
            // Stays true on every error path; only proccessResponce can hand ownership of the
            // client and response to the caller.
            var freeHttpClient = true;
            HttpResponseMessage response = null;

            try
            {
                // Lives across outer-loop iterations so its repeat counter keeps counting over
                // successive network failures of the same kind.
                IRepeatRequestOnNetErrorStrategy repeatOnNetErrorStrategy = null;

                while (true)
                {
                    try
                    {
                        // Two slots: repeatStrategy1 is the active status-code strategy;
                        // repeatStrategy2 holds a paused multi-shot strategy while a one-shot
                        // strategy such as a token refresh takes over.
                        IRepeatRequestStrategy repeatStrategy1 = null;
                        IRepeatRequestStrategy repeatStrategy2 = null;

                        while (true)
                        {
                            try
                            {
                                response = await sendAction(client);
                            }
                            catch (TaskCanceledException tce)
                            {
                                Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                    "HttpClient: Catching task canceled exception");
                                // Our token was cancelled, but the exception carries another
                                // token; it is rethrown with the caller's token so callers that
                                // compare tokens see their own cancellation.
                                if (tce.CancellationToken != cancelToken && cancelToken.IsCancellationRequested)
                                {
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                        "HttpClient: Cancellation token in the exception doesn't match to cancellation token that was passed to the method");
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, tce);
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                        "HttpClient: Re-throw as TaskCanceledException with the cancellation token that was passed to the method");
                                    throw new TaskCanceledException(Task.FromCanceled(cancelToken));
                                }
                                else if (tce.CancellationToken != cancelToken)
                                {
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                        "HttpClient: Catching task canceled exception from .net framework:");
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid, tce);
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                        "HttpClient: Re-throw as WebException inside HttpRequestException");

                                    // convert to http operation timeout!
                                    var wexc = new WebException("Timeout", tce, WebExceptionStatus.Timeout, null);
                                    throw new HttpRequestException("Timeout", wexc);
                                }
                                else
                                {
                                    // The caller's own token was cancelled, so the exception
                                    // propagates and is not retried.
                                    throw;
                                }
                            }
                            catch (Exception e) when (FindWebException(e)?.Status == WebExceptionStatus.ProtocolError)
                            {
                                Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                    "HttpClient: Catching protocol exception:");
                                Configuration.Logging?.Log(this, exchangeOpLogGuid, e);

                                response = HttpResponseMessageFromWebException(FindWebException(e));
                                // A protocol error without an HttpWebResponse gives no status to
                                // act on.
                                if (response == null)
                                {
                                    throw;
                                }
                            }

                            // A response checkResponce accepts ends the exchange; with no
                            // proccessResponce the response is disposed in finally.
                            if (checkResponce(response))
                            {
                                if (proccessResponce == null)
                                {
                                    break;
                                }

                                freeHttpClient = await proccessResponce(client, response);
                                break;
                            }

                            if (isRetriable)
                            {
                                // Once the one-shot strategy has used its single repeat, the
                                // paused strategy is restored so its remaining repeats carry on.
                                if (repeatStrategy1?.IsOnceRepeated ?? false)
                                {
                                    if (repeatStrategy2 != null)
                                    {
                                        repeatStrategy1 = repeatStrategy2;
                                        repeatStrategy2 = null;
                                    }
                                }
                            }

                            if (isRetriable)
                            {
                                // A new strategy is looked up only when none is active or the
                                // status code changed; keeping the same one preserves its counter,
                                // so repeated 5xx can't loop forever.
                                if (repeatStrategy1 == null || !repeatStrategy1.DoesCodeRelateToStrategy(response.StatusCode))
                                {
                                    // Configuration strategies such as token refresh come first;
                                    // the shared factory is the fallback.
                                    var repeatStrategy =
                                        Configuration.GetRepeatStrategy(response, client, authSrv, prepareBeforeRetry)
                                        ?? RepeatRequestStrategyFactory.GetRepeatStrategy(response, client, authSrv,
                                            prepareBeforeRetry);

                                    if (repeatStrategy != null && repeatStrategy.IsOnceRepeated)
                                    {
                                        // Parks the current multi-shot strategy only when a
                                        // one-shot one replaces it; a one-shot strategy is never
                                        // parked.
                                        if (repeatStrategy1?.IsOnceRepeated == false)
                                        {
                                            repeatStrategy2 = repeatStrategy1;
                                        }
                                    }

                                    repeatStrategy1 = repeatStrategy;
                                }
                            }
                            
                            // A null strategy means the status is not retryable, and
                            // CanRequestBeRepeated returning false means its attempts are used up;
                            // either way the failure is final.
                            if (repeatStrategy1 == null || !repeatStrategy1.CanRequestBeRepeated(response))
                            {
                                if (repeatStrategy1 == null)
                                {
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                        "Do not repeat because of no strategy exists");
                                }
                                else
                                {
                                    Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                        "Do not repeat because of repeated counter filled");
                                }

                                if (exceptionFactory != null)
                                {
                                    // A null result from the factory falls through to the generic
                                    // HttpApiException carrying only the status code and reason
                                    // phrase.
                                    var excp = await exceptionFactory(response);
                                    if (excp != null)
                                    {
                                        throw excp;
                                    }
                                }

                                throw new HttpApiException((int) response.StatusCode, response.ReasonPhrase);
                            }

                            Configuration.Logging?.Log(this, exchangeOpLogGuid, "Prepare before repeat...");
                            await repeatStrategy1.PrepareBeforeRepeating();
                            Configuration.Logging?.Log(this, exchangeOpLogGuid, "Repeat");
                        }

                        // The success notice fires once, after the inner loop ends, however many
                        // repeats it took.
                        Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteSuccess(client);
                        repeatStrategy1 = null;
                        repeatStrategy2 = null;
                        break;
                    }
                    catch (HttpRequestException error)
                    {
                        Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching exception:");
                        Configuration.Logging?.Log(this, exchangeOpLogGuid, error);

                        if (isRetriable)
                        {
                            // The same logic as the status-code strategies: the net-error strategy
                            // is kept while it matches the exception type, so its counter
                            // persists.
                            if (repeatOnNetErrorStrategy == null || !repeatOnNetErrorStrategy.DoesExceptionRelateToStrategy(error))
                            {
                                repeatOnNetErrorStrategy =
                                    Configuration.RepeatRequestOnNetErrorStrategyFactory?.Create(error, prepareBeforeRetry);
                            }
                        }

                        // With isRetriable false and no earlier strategy this is always null, so
                        // the first network error is final.
                        if (repeatOnNetErrorStrategy == null || !repeatOnNetErrorStrategy.CanRequestBeRepeated())
                        {
                            if (repeatOnNetErrorStrategy == null)
                            {
                                Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                    "Throwing because of no strategy exists");
                            }
                            else
                            {
                                Configuration.Logging?.Log(this, exchangeOpLogGuid,
                                    "Throwing because of repeated counter filled");
                            }

                            var exc2 = new HttpServiceException(error);
                            // The observer is told about the error here and again in the outer
                            // catch, so it sees two error notices for one failure.
                            Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, exc2);
                            throw exc2;
                        }

                        Configuration.Logging?.Log(this, exchangeOpLogGuid, "Prepare before repeat...");
                        // Unlike the status-code repeat, this wait takes cancelToken, so a
                        // cancelled caller stops waiting between attempts.
                        await repeatOnNetErrorStrategy.PrepareBeforeRepeating(cancelToken);
                        Configuration.Logging?.Log(this, exchangeOpLogGuid, "Repeat");
                    }
                }
            }
            catch (Exception exc)
            {
                Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Throwing exception:");
                Configuration.Logging?.Log(this, exchangeOpLogGuid, exc);
                Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, exc);
                throw;
            }
            finally
            {
                // When proccessResponce returns false, the caller must dispose the response and
                // free the client itself.
                if (freeHttpClient)
                {
                    response?.Dispose();
                    Configuration.ClientPool.FreeClient(client);
                }
            }
        }

        /// <summary>
        /// TryAddWithoutValidation lets through values the typed header parser would reject; a key
        /// that is already there gets a second value instead of replacing the first.
        /// </summary>
        private static void InitClientHeader(HttpClient client, Dictionary<String, String> localVarHeaderParams)
        {
            foreach (KeyValuePair<String, String> headerParamsItem in localVarHeaderParams)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation(headerParamsItem.Key, headerParamsItem.Value);
            }
        }

        /// <summary>
        /// Returns true if the MIME is JSON.
        /// </summary>
        /// <param name="mime">The MIME.</param>
        /// <returns>True if the MIME correspond to JSON, otherwise false.</returns>
        public static bool IsJsonMime(String mime)
        {
            // Matches application/json and any type/subtype+json, with or without parameters, for
            // example "application/vnd.x+json; charset=utf-8"; json-patch is matched separately
            // and case-sensitively.
            return mime != null && (_jsonRegex.IsMatch(mime) || mime.Equals("application/json-patch+json"));
        }

        /// <summary>
        /// Throws on null mime, unlike IsJsonMime.
        /// </summary>
        public bool IsFormMime(String mime)
        {
            return mime.Equals(StandartMultipartFormData, StringComparison.OrdinalIgnoreCase) ||
                   mime.Equals(NonStandartFormEncodedData, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Select the Content-Type header's value from the given content-type array:
        /// if JSON type exists in the given array, use it;
        /// otherwise use the first one defined in 'consumes'
        /// </summary>
        /// <param name="contentTypes">The Content-Type array to select from.</param>
        /// <returns>The Content-Type header to use.</returns>
        public String SelectHeaderContentType(String[] contentTypes)
        {
            // An empty array defaults to JSON; a null array throws.
            if (contentTypes.Length == 0) return "application/json";

            String standardRes = null, nonStandardRes = null;
            foreach (var contentType in contentTypes)
            {
                // JSON wins at once, then the first form type, then octet-stream; any other type
                // ends in a 400 error raised on the client side.
                if (IsJsonMime(contentType.ToLower())) return contentType;
                if (standardRes == null && IsFormMime(contentType)) standardRes = contentType;
                if (nonStandardRes == null && contentType.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase)) nonStandardRes = contentType;
            }
            if (standardRes != null) return standardRes;
            if (nonStandardRes != null) return nonStandardRes;
            throw new HttpApiException(400, "Unsupported content type");
        }

        /// <summary>
        /// Select the Accept header's value from the given accepts array:
        /// if JSON exists in the given array, use it;
        /// otherwise use all of them (joining into a string)
        /// </summary>
        /// <param name="accepts">The accepts array to select from.</param>
        /// <returns>The Accept header to use.</returns>
        public String SelectHeaderAccept(String[] accepts)
        {
            // Returns null for an empty list, so no Accept header is sent.
            if (accepts.Length == 0) return null;

            String standartRes = null, nonStandardRes = null;
            foreach (var accept in accepts)
            {
                // Only exact application/json counts here; vendor +json types are not preferred
                // over form types.
                if (accept.Equals("application/json", StringComparison.OrdinalIgnoreCase)) return accept;
                if (standartRes == null && IsFormMime(accept)) standartRes = accept;
                if (nonStandardRes == null && accept.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase)) nonStandardRes = accept;
            }
            if (standartRes != null) return standartRes;
            if (nonStandardRes != null) return nonStandardRes;
            throw new HttpApiException(400, "Unsupported content type");
        }

        /// <summary>
        /// Encodes a parameter for a URL path.
        /// </summary>
        /// <param name="obj">The object to encode.</param>
        public String ParameterToString(object obj)
        {
            // DateTime values use Configuration.DateTimeFormat, which defaults to the round-trip
            // "o" format.
            if (obj is DateTime)
                // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
                // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
                // https://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx#Anchor_8
                // For example: 2009-06-15T13:45:30.0000000 (Local)
                return ((DateTime)obj).ToString(Configuration.DateTimeFormat);
            else if (obj is DateTimeOffset)
                // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
                // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
                // https://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx#Anchor_8
                // For example: 2009-06-15T13:45:30.0000000 (Local)
                return ((DateTimeOffset)obj).ToString(Configuration.DateTimeFormat);
            else if (obj is IList)
            {
                // List items are formatted with their own ToString, not through this method, so
                // dates and bools inside a list don't get the special formats above.
                StringBuilder commaSeparatedValues = new StringBuilder();
                foreach (Object item in (IList)obj)
                {
                    if (commaSeparatedValues.Length > 0) commaSeparatedValues.Append(",");
                    commaSeparatedValues.Append(item);
                }
                return commaSeparatedValues.ToString();
            }
            else if (obj is bool) // for primitive types, `bool.ToString()` produces `"True"` or `"False"` which cause compile/invalid errors. If JsonConvert.Serialize is used as workaround, extra double quotes will be added.
                return obj.ToString().ToLowerInvariant();
            else if (obj is bool?) // for nullable ptimitive types, `bool.ToString()` produces `"True"` or `"False"` which cause compile/invalid errors.
                return obj != null ? obj.ToString().ToLowerInvariant() : String.Empty;
            else
                return Convert.ToString(obj);
        }

        /// <summary>
        /// Get KeyValuePairs for a parameter for a multi-part form.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ParameterToKeyValuePairs(string collectionFormat, string name, object value)
        {
            List<KeyValuePair<string, string>> querys = new List<KeyValuePair<string, string>>();
            // Only the "multi" format repeats the key per item, for example ids=1&ids=2; any other
            // format gives one comma-joined value.
            if (IsCollection(value) && collectionFormat == "multi")
            {
                IEnumerable valueCollection = value as IEnumerable;
                querys.AddRange(from object item in valueCollection select new KeyValuePair<string, string>(name, ParameterToString(item)));
            }
            else
            {
                querys.Add(new KeyValuePair<string, string>(name, ParameterToString(value)));
            }
            return querys;
        }

        private static bool IsCollection(object value)
        {
            // Any IList is also an ICollection, so the first test adds nothing.
            return value is IList || value is ICollection;
        }

        /// <summary>
        /// Generates path and query string for the last HTTP client request 
        /// </summary>
        /// <param name="relativePath">The relative path of the request with query string</param>
        /// <param name="queryParams">Query parameters</param>
        /// <returns>Created path and query string</returns>
        public string GeneratePathAndQuery(string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
        {
            // get all query params so far
            var queryBuilder = new StringBuilder();
            // Keys and values are form-encoded, so a space becomes '+', not %20.
            foreach (var queryPair in queryParams)
            {
                if (queryBuilder.Length > 0)
                    queryBuilder.Append('&');
                var encodedKey = HttpUtility.UrlEncode(queryPair.Key);
                queryBuilder.Append(encodedKey + "=");
                var encodedValue = HttpUtility.UrlEncode(queryPair.Value);
                queryBuilder.Append(encodedValue);
            }
            // merge request's query params with basePath's query params
            // here request's query params will override basePath's query params (they come second)
            var uriBuilder = new UriBuilder(new Uri(new Uri(Configuration.BasePath), relativePath))
            {
                // Setting Query replaces any query already in relativePath or BasePath, so those
                // parameters are dropped rather than merged.
                Query = queryBuilder.ToString()
            };
            // remove leading "\\" that exists, why? I don't know...
            string pathAndQuery = uriBuilder.Uri.PathAndQuery;
            // Strips a leading backslash should one appear in the result.
            if (pathAndQuery.StartsWith("\\"))
                pathAndQuery = pathAndQuery.Substring(1);
            return pathAndQuery;
        }

        /// <summary>
        /// Generates path and query string for the last HTTP client request 
        /// </summary>
        /// <param name="basePath">The base path of the request without query string</param>
        /// <param name="relativePath">The relative path of the request with query string</param>
        /// <param name="queryParams">Query parameters</param>
        /// <returns>Created path and query string</returns>
        public static string GeneratePathAndQuery(string basePath, string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
        {
            // get all query params so far
            var queryBuilder = new StringBuilder();
            foreach (var queryPair in queryParams)
            {
                if (queryBuilder.Length > 0)
                    queryBuilder.Append('&');
                var encodedKey = HttpUtility.UrlEncode(queryPair.Key);
                queryBuilder.Append(encodedKey + "=");
                var encodedValue = HttpUtility.UrlEncode(queryPair.Value);
                queryBuilder.Append(encodedValue);
            }
            // merge request's query params with basePath's query params
            // here request's query params will override basePath's query params (they come second)
            var uriBuilder = new UriBuilder(new Uri(new Uri(basePath), relativePath))
            {
                Query = queryBuilder.ToString()
            };
            // remove leading "\\" that exists, why? I don't know...
            string pathAndQuery = uriBuilder.Uri.PathAndQuery;
            if (pathAndQuery.StartsWith("\\"))
                pathAndQuery = pathAndQuery.Substring(1);
            return pathAndQuery;
        }
        /// <summary>
        /// Search .net WebException in inner exceptions
        /// </summary>
        private WebException FindWebException(Exception e)
        {
            WebException exc = null;
            // Walks the InnerException chain and returns the first WebException found, or null.
            for (; e != null; e = e.InnerException)
            {
                exc = e as WebException;
                if (exc != null) break;
            }

            return exc;
        }

        /// <summary>
        /// Creates .net HttpResponseMessage from .net WebException
        /// </summary>
        private HttpResponseMessage HttpResponseMessageFromWebException(WebException we)
        {
            HttpResponseMessage httpResponse = null;
            HttpWebResponse webResponse = we.Response as HttpWebResponse;
            if (webResponse != null)
            {
                httpResponse = new HttpResponseMessage(webResponse.StatusCode);
                HttpContent content = new StreamContent(webResponse.GetResponseStream());
                httpResponse.Content = content;
            }

            return httpResponse;
        }
        /// <summary>
        /// Case-insensitive; it allows trailing whitespace and ;parameters after the media type.
        /// </summary>
        private static Regex _jsonRegex = new Regex("(?i)^(application/json|[^;/ \t]+/[^;/ \t]+[+]json)[ \t]*(;.*)?$");
    }

    /// <summary>
    /// Helpers
    /// </summary>
    static class HttpClientExtension
    {
        /// <summary>
        /// An HttpContent is sent as is, whatever T is; anything else is sent as JSON.
        /// </summary>
        public static Task<HttpResponseMessage> POSTAsync<T>(this HttpClient httpClient, string requestUri, T data,
                                                                      CancellationToken cancellationToken)
        {

            return data is HttpContent
                ? POSTAsync(httpClient, requestUri, data as HttpContent, cancellationToken)
                : httpClient.PostAsJsonAsync(requestUri, data, cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, byte[] data,
            CancellationToken cancellationToken)
        {
            return httpClient.PostAsync(requestUri, new ByteArrayContent(data), cancellationToken);
        }

        /// <summary>
        /// Sends an empty body, so the request still carries Content-Length: 0.
        /// </summary>
        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken)
        {
            return httpClient.PostAsync(requestUri, new ByteArrayContent(new byte[0]), cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            return httpClient.PostAsync(requestUri, content, cancellationToken);
        }

        public static Task<HttpResponseMessage> PUTAsync<T>(this HttpClient httpClient, string requestUri, T data,
                                                                    CancellationToken cancellationToken)
        {
            return httpClient.PutAsJsonAsync(requestUri, data, cancellationToken);
        }

        /// <summary>
        /// Sends content as given; data is ignored.
        /// </summary>
        public static Task<HttpResponseMessage> PUTAsync<T>(this HttpClient httpClient, string requestUri, HttpContent content, T data,
            CancellationToken cancellationToken)
        {
            return httpClient.PutAsync(requestUri, content, cancellationToken);
        }
		
        public static Task<HttpResponseMessage> GETAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead)
        {
            return httpClient.GetAsync(requestUri, httpCompletionOption, cancellationToken);
        }

        public static Task<HttpResponseMessage> DELETEAsync(this HttpClient httpClient, string requestUri,
                                                                    CancellationToken cancellationToken)
        {
            return httpClient.DeleteAsync(requestUri, cancellationToken);
        }

        //note: the HttpClient DELETE has no overload that accepts a body for the given request
        // hence we must build it manually here
        public static Task<HttpResponseMessage> DELETEAsync<T>(this HttpClient httpClient, string requestUri,
    T data, CancellationToken cancellationToken)
        {
            // A relative URI needs the client's BaseAddress to be set; the cancellation token is
            // not passed to SendAsync.
            var request = new HttpRequestMessage()
            {
                Content = data is HttpContent ? data as HttpContent : new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json"),
                Method = HttpMethod.Delete,
                RequestUri = new Uri(requestUri, System.UriKind.RelativeOrAbsolute)
            };

            return httpClient.SendAsync(request);
        }
    }
}
