/*
 * Wraps a document sync web service behind one async method per operation. Each method checks its
 * required arguments and builds a relative path, adding a query string when optional values are
 * given. It copies the configured default headers, adds an Accept header, and passes three
 * delegates to Configuration.ApiClient.PerformExchange. The executor sends one GET, PUT or POST
 * under the caller's token linked with a five-minute timer. The result processor either
 * deserializes JSON into a model or wraps the open response in a stream provider. The per-call
 * exception factory turns a failed response into an HttpApiException that carries the call's
 * inputs.
 */
using Sync.JALTALOR.FTMCloud.Client;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Model;
using System.Threading;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using HttpClientResponceStreamProvider = Sync.JALTALOR.Services.GeneralClient.HttpClientResponceStreamProvider;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Each request method keeps its working data in locals captured by closures, so two concurrent
    /// calls share only Configuration, ResponseChecker and ExceptionFactory. Each call reads those
    /// members while it runs, so replacing one of them affects the calls that read it afterwards.
    /// </summary>
    public class DocumentApi : IDocumentApi
    {
        /// <summary>
        /// The constructor overwrites this through the ExceptionFactory setter with
        /// HttpConfiguration.DefaultExceptionFactory, so this null-returning delegate exists only
        /// between field initialization and the constructor body.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = new HttpExceptionFactory((HttpResponseMessage response) => null);

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public DocumentApi(HttpConfiguration configuration = null)
        {
            // A null argument selects HttpConfiguration.Default. Every request reads base path,
            // default headers, ApiClient, AuthService and ClientPool through the Configuration
            // property, never through a copy taken here.
            if (configuration == null) // use the default one in Configuration
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Both hooks start from static defaults on HttpConfiguration and stay public so
            // callers can replace them. Each method passes PerformExchange a lambda that calls
            // ResponseChecker with the operation's name, for example "GetDocumentStatus", and the
            // response.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // The value goes through the setter, which accepts anything, including null or a
            // combined delegate; the multicast check is made only when the property is read.
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public string GetBasePath()
        {
            // Reads BasePath from whatever Configuration holds at call time, so it reflects a
            // configuration assigned after construction.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when operating on a multicast delegate with more than one target.</exception>
        public HttpExceptionFactory ExceptionFactory
        {
            // The check runs on every read, including the reads inside each method's custom
            // factory when a request fails. A combined delegate (a += b) is accepted when assigned
            // and only throws at that later failure. A null factory passes the check and is
            // returned as null.
            get
            {
                // An ordinary delegate has one entry in its invocation list. A combined one has
                // one entry per target, and invoking it returns only the last target's result, so
                // more than one entry is refused.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Stores the value as given, without the multicast check the getter applies.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Provides a optional method for validating response if it have normal state.
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// count all records filtered by &#x60;FactType&#x60;s 
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, for which we want to count records)</param>
        /// <param name="factTypeIds">Fact type Ids separated with &#39;;&#39; </param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        public async System.Threading.Tasks.Task<TableRecordsCountResponse> CountFactTableFilteredRecordsAsync(string syncId, string factTypeIds, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->CountFactTableFilteredRecords");
            // verify the required parameter 'factTypeIds' is set
            if (factTypeIds == null)
                throw new HttpApiException(400, "Missing required parameter 'factTypeIds' when calling DocumentApi->CountFactTableFilteredRecords");

            // Builds the path by plain concatenation; syncId "d1" and factTypeIds "3;7" give
            // "documents/d1/table/filteredFact/3;7/count". Both values are inserted exactly as
            // passed.
            var localVarPath = "documents/" + syncId + "/table/filteredFact/" + factTypeIds + "/count";

            // This operation adds no query values, so the list stays null. `null?.Count > 0`
            // evaluates to false, so the branch below is skipped and localVarPath is sent
            // unchanged.
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // Copies the defaults into a new dictionary so the Accept entry added below does not
            // change Configuration.DefaultHeader. Dictionary.Add throws ArgumentException if the
            // copied defaults already contain the exact key "Accept".
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Accept is added only when SelectHeaderAccept returns a value. A null return leaves
            // the request with whatever the copied defaults hold.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Yields the same text as localVarPath, but through placeholder replacement. It is
            // consulted only when query pairs exist, as the input to GeneratePathAndQuery.
            string resourcePath = "documents/{syncId}/table/filteredFact/{factTypeIds}/count".Replace("{syncId}", syncId).Replace("{factTypeIds}", factTypeIds);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // PerformExchange supplies the HttpClient and decides when to call this. Each
            // invocation creates its own five-minute timer, so the limit applies to one send, not
            // to the whole exchange.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                // Starts as the caller's token and is replaced by the linked token before the
                // request is sent.
                var cancelToken1 = cancelToken;
                // The using blocks dispose the timer source and the linked source as soon as the
                // send returns or throws. No timer outlives one executor call.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    // The linked token is cancelled when either the caller cancels or five minutes
                    // pass since this executor call began.
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // ResponseContentRead makes the send finish only after the whole body is
                        // buffered. The five-minute limit therefore covers the body download, and
                        // the later JSON read works on content already in memory.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Separates the two causes of cancellation. If the caller's token is
                        // cancelled, this throws an OperationCanceledException tied to that token.
                        // If only the five-minute timer fired, the caller's token is untouched, so
                        // this line does nothing and the original exception goes on.
                        cancelToken.ThrowIfCancellationRequested();
                        // Rethrows with `throw;` so the timeout exception keeps its original stack
                        // trace.
                        throw;
                    }
                }
            };

            // The resultProcessor closure writes this variable. If PerformExchange never invokes
            // the processor, the method returns null.
            TableRecordsCountResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // Deserializes the buffered body with the caller's token, not the linked timer
                // token, which has already been disposed by this point. Returning true marks this
                // as the JSON path; the stream downloads return false.
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory customExceptionFactory = null;
            // Built anew on every call so it closes over this call's arguments. It chooses a JSON
            // Error body when the content type allows one. Otherwise it defers to the instance
            // ExceptionFactory and stamps the arguments onto the exception it returns.
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // ContentType is null when the response has no Content-Type header, and reading
                // MediaType would then throw, so it is tested first. The media type is lowercased
                // before IsJsonMime sees it.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // The deserialized Error model becomes the error payload of the
                    // HttpApiException built below, read with the caller's token.
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // Records the call's inputs under their parameter names, as passed; for
                    // example factTypeIds stays "3;7".
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["factTypeIds"] = factTypeIds
                    };
                    // Casting the status gives its number, for example HttpStatusCode.Conflict
                    // becomes 409. string.Format renders a null RequestUri as empty text, giving
                    // "Error calling . Status Conflict" when RequestMessage is missing.
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Reads the ExceptionFactory property, so the multicast check runs here, at
                // failure time. The instance factory may return any exception type, or null.
                var ex = await ExceptionFactory(response);
                // Only an HttpApiException has OperationParameters. Any other exception, or null,
                // is returned exactly as the instance factory produced it.
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["factTypeIds"] = factTypeIds
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // resultValue is read only after this await completes. The checker lambda passes the
            // fixed name "CountFactTableFilteredRecords", not the request path, so ResponseChecker
            // can tell operations apart.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("CountFactTableFilteredRecords", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// count preferred media file table records 
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, for which we want to count records)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        public async System.Threading.Tasks.Task<TableRecordsCountResponse> CountPreferredMediaFileTableRecordsAsync(string syncId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->CountPreferredMediaFileTableRecords");

            // Only syncId varies here; "d1" gives "documents/d1/table/preferredMediaFile/count".
            var localVarPath = "documents/" + syncId + "/table/preferredMediaFile/count";

            // No optional inputs exist, so the list stays null and localVarPath is sent as built.
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // This is a fresh copy for this call, so the Accept entry added below stays local to
            // this request.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Only syncId is substituted. The result matters only if query pairs exist, which this
            // operation does not add.
            string resourcePath = "documents/{syncId}/table/preferredMediaFile/count".Replace("{syncId}", syncId);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Identical in shape to the other JSON readers: a five-minute timer linked with the
            // caller's token, created per invocation and disposed when the send finishes.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // The count body is small and is read as JSON later, so the whole body is
                        // buffered before the send returns.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Turns cancellation back into the caller's own when the caller's token
                        // caused it. A timeout is passed on unchanged.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // Stays null unless PerformExchange runs the processor below on a response.
            TableRecordsCountResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // Writes the captured variable that the method returns after PerformExchange
                // finishes.
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory customExceptionFactory = null;
            // Only the JSON-body branch and the fallback exist here, so a 404 with a JSON body is
            // reported through the Error model like any other status.
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    // The exception carries the numeric status, the URI text, the syncId and the
                    // server's Error model.
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // A non-JSON failure, such as an HTML error page or an empty body, goes to the
                // instance factory.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // The operation name "CountPreferredMediaFileTableRecords" is what ResponseChecker
            // receives for this call.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("CountPreferredMediaFileTableRecords", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// count records 
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, for which we want to count records)</param>
        /// <param name="tableName">the requested table&#39;s name</param>
        /// <param name="_private"> (optional, default to false)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        public async System.Threading.Tasks.Task<TableRecordsCountResponse> CountTableRecordsAsync(string syncId, string tableName, bool? _private = default(bool?), CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->CountTableRecords");
            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->CountTableRecords");

            // tableName is inserted raw, between "table/" and "/count"; "d1" and "T1" give
            // "documents/d1/table/T1/count".
            var localVarPath = "documents/" + syncId + "/table/" + tableName + "/count";

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The list is created here even when it stays empty, so the query branch depends only
            // on whether _private was supplied.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            // Any supplied value is sent, including false. `_private = false` adds a "private"
            // pair and forces the query path; leaving it null adds nothing and sends the plain
            // path.
            if (_private.HasValue)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "private", _private));
            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Both placeholders are replaced in order; "{syncId}" first, then "{tableName}".
            string resourcePath = "documents/{syncId}/table/{tableName}/count".Replace("{syncId}", syncId).Replace("{tableName}", tableName);
            if (localVarQueryParams?.Count > 0)
            {
                // With _private set, the count is 1 and localVarPath becomes
                // GeneratePathAndQuery's result for "documents/d1/table/T1/count" with the private
                // pair.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Sends the GET to localVarPath as it stands when the executor runs, which is after
            // the query handling above.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // The count body is buffered completely before the send returns.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation surfaces with the caller's token. A timeout keeps
                        // the exception from the send.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            TableRecordsCountResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // The count model is deserialized only on a response PerformExchange hands to the
                // processor.
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // _private is stored as a nullable value, so the entry holds null when the
                    // flag was not supplied.
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["tableName"] = tableName,
                        ["_private"] = _private
                    };
                    // The message uses the request URI, which includes the private query pair when
                    // one was sent.
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // For responses without a JSON content type, the instance factory decides which
                // exception, if any, is produced.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["tableName"] = tableName,
                        ["_private"] = _private
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // The operation name "CountTableRecords" identifies this call to ResponseChecker.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("CountTableRecords", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Downloads all records of the filtered Fact table by &#x60;limit&#x60; Downloads a table, on the server, in a requsted &#x60;Content-Type&#x60; format.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, which we want to download)</param>
        /// <param name="factTypeIds">Fact type Ids separated with &#39;;&#39; </param>
        /// <param name="limit">Limit the downloaded records on the server (optional)</param>
        /// <param name="skip">Skip records on the server before downloading (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider> DownloadFactTableFilteredAsync(string syncId, string factTypeIds, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadFactTableFiltered");
            // verify the required parameter 'factTypeIds' is set
            if (factTypeIds == null)
                throw new HttpApiException(400, "Missing required parameter 'factTypeIds' when calling DocumentApi->DownloadFactTableFiltered");

            // Without limit or skip this concatenated path is sent as is; "d1" and "5" give
            // "documents/d1/table/filteredFact/5".
            var localVarPath = "documents/" + syncId + "/table/filteredFact/" + factTypeIds;

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Each optional value adds a pair only when it has a value. With limit 100 and skip
            // 200 the list holds two pairs, limit first; with both null it stays empty and the
            // plain path is used.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            if (limit.HasValue)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit));
            // skip 0 still counts as a value and is sent. Only null leaves it out.
            if (skip.HasValue)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip));
            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // This placeholder form is the base path that GeneratePathAndQuery receives whenever
            // limit or skip was given.
            string resourcePath = "documents/{syncId}/table/filteredFact/{factTypeIds}".Replace("{syncId}", syncId).Replace("{factTypeIds}", factTypeIds);
            if (localVarQueryParams?.Count > 0)
            {
                // The query form replaces the concatenated path entirely, so the executor below
                // uses the regenerated text.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Same timeout pattern as the JSON readers, but with a different completion mode on
            // the send.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // ResponseHeadersRead lets the send finish as soon as the headers arrive,
                        // leaving the table body unread for the stream provider.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseHeadersRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation is rethrown with the caller's token; a timeout
                        // passes through unchanged.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // Holds the stream provider the caller receives; null if PerformExchange never runs
            // the processor.
            IResponceStreamProvider resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
             {
                 // Opens the body stream without reading it, and without a token, because no token
                 // is passed to ReadAsStreamAsync here.
                 var stream = await response.Content.ReadAsStreamAsync();
                 // The provider is handed the HttpClient, the response, the open stream and
                 // Configuration.ClientPool. The caller reading the table holds all four through
                 // this one object.
                 resultValue = new HttpClientResponceStreamProvider(client, response, stream, Configuration.ClientPool);
                 // Returns false where the JSON readers return true. PerformExchange receives this
                 // flag for the streamed result.
                 return false;
             };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // A 404 is handled before any content-type check and reads no body. It yields an
                // HttpApiException whose payload is the fixed text "Content not found".
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // limit and skip are stored as nullable values, so an omitted one appears as
                    // null.
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["factTypeIds"] = factTypeIds,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    // The message format matches the other branches; only the payload differs, a
                    // string here instead of an Error model.
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, "Content not found");
                }
                // Any other failure with a JSON content type is read as an Error model.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["factTypeIds"] = factTypeIds,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Remaining failures go to the instance factory, read through the property at this
                // moment.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["factTypeIds"] = factTypeIds,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    // Attaches all four inputs, including null limit or skip, to an
                    // HttpApiException from the instance factory.
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // On success resultValue holds the provider once this await returns, with the response
            // body still unread.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("DownloadFactTableFiltered", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            // The caller gets the provider for the unread body, or null when PerformExchange did
            // not run the processor.
            return resultValue;
        }

        /// <summary>
        /// Download fact details Downloads all fact details and supplements for the given personId from FACT_ and RELATED tables.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, which we want to download)</param>
        /// <param name="personId">PersonId from the Person section</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider> DownloadFactTableFilteredByPersonIdAsync(string syncId, int personId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadFactTableFilteredByPersonId");

            // Built with placeholders instead of concatenation; syncId "d1" and personId 42 give
            // "documents/d1/table/personFacts/42". personId is a plain int, so it needs no null
            // check.
            var localVarPath = "documents/{syncId}/table/personFacts/{personId}"
                .Replace("{syncId}", syncId)
                .Replace("{personId}", personId.ToString());

            // No query values exist for this operation, so the path above is sent unchanged.
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // A fresh header copy for this call, with Accept added below.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Produces the same text as localVarPath. It is used only on the query branch, which
            // this operation never enters because the list is null.
            string resourcePath = "documents/{syncId}/table/personFacts/{personId}"
                .Replace("{syncId}", syncId)
                .Replace("{personId}", personId.ToString());
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Uses the same per-invocation five-minute timer linked with the caller's token as the
            // other operations.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // Returns once the headers arrive, so the person's fact data stays unread
                        // for the stream provider.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseHeadersRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Distinguishes caller cancellation from the timer firing, as in the other
                        // executors.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // Stays null unless the processor runs on a response.
            IResponceStreamProvider resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // The stream is opened here but not consumed; the caller reads it through the
                // provider.
                var stream = await response.Content.ReadAsStreamAsync();
                // The provider takes the client and the configuration's ClientPool along with the
                // response, so the caller receives them with the stream.
                resultValue = new HttpClientResponceStreamProvider(client, response, stream, Configuration.ClientPool);
                // The stream downloads report false here; the JSON readers report true.
                return false;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // A 404 becomes an HttpApiException with the fixed text "Content not found",
                // whatever body the server sent.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["personId"] = personId
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, "Content not found");
                }
                // A JSON failure body is read as the Error model for other statuses.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["personId"] = personId
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Non-JSON failures use the instance factory, read through the property getter
                // with its multicast check.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["personId"] = personId
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // "DownloadFactTableFilteredByPersonId" is the name ResponseChecker receives.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("DownloadFactTableFilteredByPersonId", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Download document MaxID values Downloads the document&#39;s current MaxID values.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, which we want to get MaxIDs)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of MaxidsRecord</returns>
        public async System.Threading.Tasks.Task<MaxidsRecord> DownloadMaxidsRecordAsync(string syncId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadMaxidsRecord");

            // Addresses the document's sync area; "d1" gives "documents/d1/sync/maxids".
            var localVarPath = "documents/" + syncId + "/sync/maxids";

            // No optional inputs exist, so no query string is ever added.
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // The header copy isolates this call's Accept entry from the shared defaults.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Kept in the same shape as the other methods; it matters only for a query string,
            // which this operation does not build.
            string resourcePath = "documents/{syncId}/sync/maxids".Replace("{syncId}", syncId);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Uses the same five-minute timer pattern as the other executors.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // The MaxidsRecord body is small JSON, so it is buffered fully before the
                        // send returns.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation is rethrown with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // Stays null unless the processor below runs.
            MaxidsRecord resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // Deserializes the buffered JSON straight into MaxidsRecord using the caller's
                // token.
                resultValue = await response.Content.ReadAsAsync<MaxidsRecord>(cancelToken);
                return true;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // A 404 is read as an Error model without checking the content type. The stream
                // downloads use fixed text for a 404 instead.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }
                // For statuses other than 404, the Error model is read only when the content type
                // is JSON.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Any remaining failure is handled by the instance factory.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // resultValue is read only after the exchange completes.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("DownloadMaxidsRecord", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Downloads a table&#39;s content. Downloads all records of the preferred media file table from the server. Additional parameters can be applied, to limit or skip the Elements.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, which we want to download)</param>
        /// <param name="limit">Limit the downloaded records on the server (optional)</param>
        /// <param name="skip">Skip records on the server before downloading (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider> DownloadPreferredMediaFileTableAsync(string syncId, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadPreferredMediaFileTable");

            // "d1" gives "documents/d1/table/preferredMediaFile" when neither limit nor skip is
            // given.
            var localVarPath = "documents/" + syncId + "/table/preferredMediaFile";

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The list is created even if it stays empty; its count decides whether the path is
            // regenerated.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            if (limit.HasValue)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit));
            // For example, limit null and skip 50 adds one "skip" pair, so the query form of the
            // path is used.
            if (skip.HasValue)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip));
            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Only syncId is substituted; this becomes the base for GeneratePathAndQuery when
            // limit or skip is present.
            string resourcePath = "documents/{syncId}/table/preferredMediaFile".Replace("{syncId}", syncId);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Each invocation of the executor gets its own timer and linked token.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // Headers-only completion leaves the media-file table body unread for the
                        // caller's stream.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseHeadersRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // The timeout and caller cancellation are told apart by checking only the
                        // caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // Null until the processor wraps a response.
            IResponceStreamProvider resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                var stream = await response.Content.ReadAsStreamAsync();
                // The provider receives the client, the response, the unread stream and the
                // ClientPool, and is returned to the caller.
                resultValue = new HttpClientResponceStreamProvider(client, response, stream, Configuration.ClientPool);
                return false;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // A 404 becomes "Content not found" without reading the body.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    // The status code and the request URI text go into the exception with the
                    // inputs.
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, "Content not found");
                }
                // JSON failure bodies for other statuses are read into Error.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Failures that are not JSON fall back to the instance factory.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // The caller receives resultValue after this exchange completes.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("DownloadPreferredMediaFileTable", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Downloads a table&#39;s content. Downloads all records of a requested table from the server. Additional parameters can be applied, to limit or skip the Elements.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, which we want to download)</param>
        /// <param name="tableName">the requested table&#39;s name</param>
        /// <param name="limit">Limit the downloaded records on the server (optional)</param>
        /// <param name="skip">Skip records on the server before downloading (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider> DownloadTableAsync(string syncId, string tableName, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadTable");
            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->DownloadTable");

            // Both syncId and tableName are inserted as given; "d1" and "T1" give
            // "documents/d1/table/T1".
            var localVarPath = "documents/" + syncId + "/table/" + tableName;

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // limit and skip are added independently. Each one adds a pair only when it has a
            // value.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            if (limit.HasValue)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit));
            // A skip with a value adds its pair after any limit pair, keeping the order limit,
            // skip.
            if (skip.HasValue)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip));
            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Placeholder form of the same path, used as GeneratePathAndQuery's base when a limit
            // or skip was given.
            string resourcePath = "documents/{syncId}/table/{tableName}".Replace("{syncId}", syncId).Replace("{tableName}", tableName);
            if (localVarQueryParams?.Count > 0)
            {
                // Replaces the concatenated path, so the executor sends the query form.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Same per-invocation timeout pattern as in the other methods.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // The send returns after the headers so the table can be streamed instead
                        // of buffered.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseHeadersRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation is rethrown under the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // Holds the provider returned to the caller; null if no response was processed.
            IResponceStreamProvider resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                var stream = await response.Content.ReadAsStreamAsync();
                // Wraps the client, the response, the open stream and the ClientPool in one
                // provider for the caller.
                resultValue = new HttpClientResponceStreamProvider(client, response, stream, Configuration.ClientPool);
                return false;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // A 404 yields "Content not found" with all four inputs and no body read.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["tableName"] = tableName,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, "Content not found");
                }
                // For other failures, a JSON body becomes the Error payload.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["tableName"] = tableName,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Failures that are not JSON go to the instance factory, which may return null.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["tableName"] = tableName,
                        ["limit"] = limit,
                        ["skip"] = skip
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // "DownloadTable" is the operation name that ResponseChecker receives.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("DownloadTable", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Get the document&#39;s status. Status of the server state and document initialization and backup complete status. 
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, of which we want to get the status)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DocumentGetStatusResponse</returns>
        public async System.Threading.Tasks.Task<DocumentGetStatusResponse> GetDocumentStatusAsync(string syncId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->GetDocumentStatus");

            // "d1" gives "documents/d1/status".
            var localVarPath = "documents/" + syncId + "/status";

            // No optional inputs exist, so no query string is ever added.
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Placeholder form of the same path; it matters only when query pairs exist.
            string resourcePath = "documents/{syncId}/status".Replace("{syncId}", syncId);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Same pattern: a five-minute timer linked with the caller's token, created per
            // invocation.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // The status body is buffered before the send returns, so the JSON read
                        // below has the whole body.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation is reported with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            DocumentGetStatusResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // Fills the captured resultValue with the parsed status model.
                resultValue = await response.Content.ReadAsAsync<DocumentGetStatusResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // There is no 404 branch here, so a missing document is reported through the JSON
                // or fallback path like any other status.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // A failure that is not JSON goes to the instance factory.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // The method returns resultValue after this exchange completes.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("GetDocumentStatus", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Load the server&#39;s status 
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, of which we want to get the server status)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of SyncStatusResponse</returns>
        public async System.Threading.Tasks.Task<SyncStatusResponse> GetServerStatusAsync(string syncId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->GetServerStatus");

            // Targets the sync status rather than the document status; "d1" gives
            // "documents/d1/sync/status".
            var localVarPath = "documents/" + syncId + "/sync/status";

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Placeholder form of the same path, relevant only with query pairs.
            string resourcePath = "documents/{syncId}/sync/status".Replace("{syncId}", syncId);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Each invocation gets its own timeout, linked with the caller's token.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // The sync status JSON is buffered before the send returns.
                        return await client.GETAsync(localVarPath, cancelToken1, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation is rethrown with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            SyncStatusResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // Parses the body into SyncStatusResponse.
                resultValue = await response.Content.ReadAsAsync<SyncStatusResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // A 404 reads an Error model without checking the content type, as
                // DownloadMaxidsRecord does.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }
                // Other failures read Error only when the content type is JSON.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Anything else falls back to the instance factory.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // "GetServerStatus" is what ResponseChecker receives.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("GetServerStatus", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Update the sync document&#39;s data Allows to update the document&#39;s data.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;syncId&#x60; given from a &#x60;GET /documents/{syncId}&#x60; call (the document, of which we want to update data)</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DocumentGetResponse</returns>
        public async System.Threading.Tasks.Task<DocumentGetResponse> UpdateDocumentAsync(string syncId, DocumentUpdateRequest body, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->UpdateDocument");
            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling DocumentApi->UpdateDocument");

            // The document itself is the target; "d1" gives "documents/d1", sent with PUT below.
            var localVarPath = "documents/" + syncId;

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            // This content-type choice is separate from the PUT call below, which receives only
            // the body object.
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Placeholder form of the document path.
            string resourcePath = "documents/{syncId}".Replace("{syncId}", syncId);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // The PUT is subject to the same five-minute timer as the reads.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // Passes the DocumentUpdateRequest object itself to PUTAsync, with the
                        // linked token.
                        return await client.PUTAsync(localVarPath, body, cancelToken1);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation is rethrown with the caller's token; a timeout
                        // passes through.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            DocumentGetResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = async (client, response) =>
            {
                // The server's reply is parsed as DocumentGetResponse, which the method returns.
                resultValue = await response.Content.ReadAsAsync<DocumentGetResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // The whole request body object is stored in the exception's parameters
                    // alongside syncId.
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["body"] = body
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // Failures that are not JSON fall back to the instance factory.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["syncId"] = syncId,
                        ["body"] = body
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // "UpdateDocument" is what ResponseChecker receives.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("UpdateDocument", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Upload document MaxID values Uploads the values in the maxIds record to the server.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="maxIds"></param>
        /// <param name="jobID">&#x60;jobID&#x60; given from a &#x60;POST /documents/{syncId}/sync/prepare&#x60; call (the upload job)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task UploadMaxidsRecordAsync(MaxidsRecord maxIds, string jobID, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'maxIds' is set
            if (maxIds == null)
                throw new HttpApiException(400, "Missing required parameter 'maxIds' when calling DocumentApi->UploadMaxidsRecord");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling DocumentApi->UploadMaxidsRecord");

            // Addressed by the upload job rather than the document; jobID "j1" gives
            // "jobs/j1/sync/maxids".
            var localVarPath = "jobs/" + jobID + "/sync/maxids";

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            string localVarHttpHeaderContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Only jobID is substituted into the placeholder path.
            string resourcePath = "jobs/{jobID}/sync/maxids".Replace("{jobID}", jobID);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // The POST runs under the same five-minute timer linked with the caller's token.
            Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
            {
                var cancelToken1 = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancelToken1 = linkedCts.Token;
                    try
                    {
                        // Posts the MaxidsRecord object itself as the request body.
                        return await client.POSTAsync(localVarPath, maxIds, cancelToken1);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Caller cancellation is rethrown with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // No result processor is given, so this method reads nothing from a successful
            // response and completes with no value.
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = null;

            HttpExceptionFactory customExceptionFactory = null;
            customExceptionFactory = new HttpExceptionFactory(async response =>
            {
                // A 400 reads the body as an Error model without checking the content type.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["maxIds"] = maxIds,
                        ["jobID"] = jobID
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }
                // Other statuses read Error only when the content type is JSON.
                if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var parameters = new Dictionary<string, object>()
                    {
                        ["maxIds"] = maxIds,
                        ["jobID"] = jobID
                    };
                    return new HttpApiException((int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        parameters, error);
                }

                // The instance factory handles failures that are not JSON.
                var ex = await ExceptionFactory(response);
                if (ex is HttpApiException apiException)
                {
                    var parameters = new Dictionary<string, object>()
                    {
                        ["maxIds"] = maxIds,
                        ["jobID"] = jobID
                    };
                    apiException.OperationParameters = parameters;
                }
                return ex;
            });

            // The method finishes when this exchange finishes; failures surface as the exceptions
            // the factory returns.
            await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("UploadMaxidsRecord", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory);
        }


        /// <summary>
        /// Upload table body Uploads a table, and inserts the records of the file on the server database. The content may be gzip compressed.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="tableData">Provider of the table&#39;s content, which must be in csv with windows linebreak format (CRLF), optionally gzipped.</param>
        /// <param name="jobID">&#x60;jobID&#x60; given from a &#x60;POST /documents/{syncId}/sync/prepare&#x60; call (the upload job)</param>
        /// <param name="tableName">the table&#39;s name</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task UploadTableContentAsync(IReadableStreamProvider tableData, string jobID, string tableName, CancellationToken cancelToken = default(CancellationToken), string contentType = null)
        {
            // Each required input is checked before any path or content is built, so a null fails
            // before anything is sent.
            if (tableData == null)
                throw new HttpApiException(400, "Missing required parameter 'tableData' when calling DocumentApi->UploadTableContent");

            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling DocumentApi->UploadTableContent");

            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->UploadTableContent");

            // jobID "j1" and tableName "T1" give "jobs/j1/upload/table/T1".
            var localVarPath = "jobs/" + jobID + "/upload/table/" + tableName;

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };

            // A null, empty or whitespace contentType falls back to the type
            // SelectHeaderContentType picks from the JSON list. Any other value is used as passed.
            if (string.IsNullOrWhiteSpace(contentType))
            {
                contentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            }

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Placeholder form with both values substituted, used only if query pairs existed.
            string resourcePath = "jobs/{jobID}/upload/table/{tableName}".Replace("{jobID}", jobID).Replace("{tableName}", tableName);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Wraps the provider's current stream with a 1048576-byte (1024 × 1024) buffer. This
            // content object is what the executor posts.
            var tableDataStreamContent = new StreamContent(tableData.Stream, 1048576);
            
            // The try starts right after the content is created, so the finally disposes it even
            // if a header below is rejected.
            try
            {
                // HttpContentHeaders.Add validates the value and throws FormatException for a
                // malformed media type; the finally still disposes the content.
                tableDataStreamContent.Headers.Add("Content-Type", contentType);

                // When the provider reports gzip data, Content-Encoding is set so the body is
                // declared as gzip-compressed.
                if (tableData.IsContentInGzip)
                {
                    tableDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                }

                // The lambda captures the variable tableDataStreamContent, not its current value.
                // After prepareBeforeRetry assigns new content, the next executor call posts the
                // new object.
                Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
                {
                    var cancelToken1 = cancelToken;
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        cancelToken1 = linkedCts.Token;
                        try
                        {
                            // Posts the current StreamContent under the linked token; the timer
                            // runs for this one send.
                            return await client.POSTAsync(localVarPath, tableDataStreamContent, cancelToken1);
                        }
                        catch (OperationCanceledException e)
                        {
                            // Caller cancellation is rethrown with the caller's token; a timeout
                            // keeps its own exception.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                };

                // No processor is given, so nothing is read from a successful upload response.
                Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = null;

                HttpExceptionFactory customExceptionFactory = null;
                customExceptionFactory = new HttpExceptionFactory(async response =>
                {
                    // A 400 reads an Error model from the body without checking the content type.
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        // The provider object itself is recorded as tableData, not its bytes.
                        var parameters = new Dictionary<string, object>()
                        {
                            ["tableData"] = tableData,
                            ["jobID"] = jobID,
                            ["tableName"] = tableName
                        };
                        return new HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            parameters, error);
                    }
                    // Other failures read Error only when the content type is JSON.
                    if (response.Content.Headers.ContentType != null
                            && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var parameters = new Dictionary<string, object>()
                        {
                            ["tableData"] = tableData,
                            ["jobID"] = jobID,
                            ["tableName"] = tableName
                        };
                        return new HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            parameters, error);
                    }

                    // Everything else goes to the instance factory; an HttpApiException it returns
                    // gets the three inputs attached.
                    var ex = await ExceptionFactory(response);
                    if (ex is HttpApiException apiException)
                    {
                        var parameters = new Dictionary<string, object>()
                        {
                            ["tableData"] = tableData,
                            ["jobID"] = jobID,
                            ["tableName"] = tableName
                        };
                        apiException.OperationParameters = parameters;
                    }
                    return ex;
                });

                // prepareBeforeRetry is named, and it rebuilds the content. A StreamContent over a
                // stream already sent cannot post the same bytes again.
                await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("UploadTableContent", response), resultProcessor, localVarQueryParams: localVarQueryParams, localVarHeaderParams: localVarHeaderParams, authSrv: authSettings, cancelToken: cancelToken, exceptionFactory: customExceptionFactory ?? ExceptionFactory, prepareBeforeRetry: async () =>
                {
                    // Disposes the old content first. Disposing a StreamContent also disposes the
                    // stream it wraps.
                    tableDataStreamContent.Dispose();
                    // The provider must supply a fresh readable Stream from its own source; this
                    // is awaited before the stream is read again.
                    await tableData.ReInitializeStream();
                    // Wraps the new stream with the same 1048576-byte buffer and assigns the
                    // captured variable the executor reads.
                    tableDataStreamContent = new StreamContent(tableData.Stream, 1048576);
                    // The headers are set again because they belong to the discarded content
                    // object: first Content-Type, then Content-Encoding below if the data is gzip.
                    tableDataStreamContent.Headers.Add("Content-Type", contentType);

                    if (tableData.IsContentInGzip)
                    {
                        // Declares gzip again on the rebuilt content, matching the first attempt.
                        tableDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                    }
                });

            }
            finally
            {
                // Disposes whichever content object is current, the original or the last one
                // rebuilt, together with its stream.
                tableDataStreamContent?.Dispose();
            }
        }

        /// <summary>
        /// Upload table body Uploads a table, and inserts the records of the file on the server database.
        /// </summary>
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="tableData">The table&#39;s content must be in csv with windows linebreak format (CRLF). Cannot be gzip compressed.</param>
        /// <param name="jobID">&#x60;jobID&#x60; given from a UploadManager's PrepareUpload call (the upload job)</param>
        /// <param name="tableName">the table&#39;s name</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task UploadTableContentAsync(System.IO.Stream tableData, string jobID, string tableName, CancellationToken cancelToken = default(CancellationToken))
        {
            // Same required-input checks as the provider overload; a null stream fails before
            // anything is sent.
            if (tableData == null)
                throw new HttpApiException(400, "Missing required parameter 'tableData' when calling DocumentApi->UploadTableContent");

            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling DocumentApi->UploadTableContent");

            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->UploadTableContent");

            // jobID "j1" and tableName "T1" give "jobs/j1/upload/table/T1", the same endpoint as
            // the provider overload.
            var localVarPath = "jobs/" + jobID + "/upload/table/" + tableName;

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (ApiKeyAuth) required
            var authSettings = Configuration.AuthService;

            // Placeholder form, used only if query pairs existed.
            string resourcePath = "jobs/{jobID}/upload/table/{tableName}".Replace("{jobID}", jobID).Replace("{tableName}", tableName);
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(resourcePath, localVarQueryParams);
            }

            // Wraps the caller's stream once with a 1048576-byte buffer. No Content-Type or
            // Content-Encoding header is added to this content.
            var tableDataStreamContent = new StreamContent(tableData, 1048576);
            try
            {
                // The executor posts the one content object created above. No delegate here can
                // rebuild it.
                Func<HttpClient, Task<HttpResponseMessage>> executor = async (client) =>
                {
                    var cancelToken1 = cancelToken;
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        cancelToken1 = linkedCts.Token;
                        try
                        {
                            // Posts the caller's stream under the linked five-minute token.
                            return await client.POSTAsync(localVarPath, tableDataStreamContent, cancelToken1);
                        }
                        catch (OperationCanceledException e)
                        {
                            // Caller cancellation is rethrown with the caller's token; a timeout
                            // passes through unchanged.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                };

                // No processor is given, so a successful upload yields nothing to the caller.
                Func<HttpClient, HttpResponseMessage, Task<bool>> resultProcessor = null;

                HttpExceptionFactory customExceptionFactory = null;
                customExceptionFactory = new HttpExceptionFactory(async response =>
                {
                    // A 400 reads the body as Error regardless of the content type.
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var parameters = new Dictionary<string, object>()
                        {
                            ["tableData"] = tableData,
                            ["jobID"] = jobID,
                            ["tableName"] = tableName
                        };
                        return new HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            parameters, error);
                    }
                    // Other failures read Error only when the content type is JSON.
                    if (response.Content.Headers.ContentType != null
                            && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var parameters = new Dictionary<string, object>()
                        {
                            ["tableData"] = tableData,
                            ["jobID"] = jobID,
                            ["tableName"] = tableName
                        };
                        return new HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            parameters, error);
                    }

                    // Failures that are not JSON are handled by the instance factory.
                    var ex = await ExceptionFactory(response);
                    if (ex is HttpApiException apiException)
                    {
                        var parameters = new Dictionary<string, object>()
                        {
                            ["tableData"] = tableData,
                            ["jobID"] = jobID,
                            ["tableName"] = tableName
                        };
                        apiException.OperationParameters = parameters;
                    }
                    return ex;
                });

                // The arguments are positional here, ending with false. No prepareBeforeRetry
                // delegate is passed, unlike in the provider overload.
                await Configuration.ApiClient.PerformExchange(executor, (response) => ResponseChecker("UploadTableContent", response), resultProcessor, localVarQueryParams, localVarHeaderParams, authSettings, cancelToken, customExceptionFactory ?? ExceptionFactory, false);
            }
            finally
            {
                // Disposing the StreamContent also disposes the caller's stream, so it cannot be
                // read after this method returns.
                tableDataStreamContent?.Dispose();
            }
        }
    }
}
