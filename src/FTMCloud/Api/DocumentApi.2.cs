using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocumentApi : IDocumentApi
    {
        /// <summary>
        /// The initial lambda is replaced in the constructor. It stays only if a caller later sets
        /// ExceptionFactory back in some other way, and returning null from it means no exception
        /// is produced.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public DocumentApi(HttpConfiguration configuration = null)
        {
            // A null argument selects the shared HttpConfiguration.Default. Every DocumentApi
            // created without one therefore shares its ApiClient, headers and auth, and changes to
            // them affect all such instances.
            if (configuration == null) // use the default one in Configuration
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Both delegates start from the configuration's static defaults, not from the passed
            // configuration. A custom configuration does not change response checking or exception
            // creation unless these properties are set as well.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            this.ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // This reads through Configuration each time, so it reflects a Configuration replaced
            // after construction.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the delegate to use for the exception factory.
        /// </summary>
        public HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // Only a single-target delegate is allowed, because each call awaits one Task and
                // uses its one result. With several targets only the last result would be seen.
                // The check runs on every read, so adding a second handler with += fails on the
                // next API call, not at assignment.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException(
                       "Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the delegate to use for checking the API response.
        /// </summary>
        public Func<String, System.Net.Http.HttpResponseMessage, Boolean> ResponseChecker { get; set; }

        /// <summary>
        /// Count table filtered Fact records in the cloud database Count cloud database table Fact records, of potential descendants of
        /// factTypeId
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <param name="factTypeIds">An array of factTypeIds to filter the filtered records (required)</param>
        /// <returns>The number of records selected, if successful</returns>
        public async Task<TableRecordsCountResponse> CountFactTableFilteredRecordsAsync(string syncId, string factTypeIds, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->CountFactTableFilteredRecords");
            // verify the required parameter 'factTypeIds' is set
            if (factTypeIds == null)
                throw new HttpApiException(400, "Missing required parameter 'factTypeIds' when calling DocumentApi->CountFactTableFilteredRecords");

            // syncId and factTypeIds are joined into the path without escaping. They must already
            // be valid path segments: a "/" or "?" inside either would change the route. Only null
            // is rejected, so an empty string yields a path with an empty segment.
            var localVarPath = "documents/" + syncId + "/table/filteredFact/" + factTypeIds + "/count";

            List<KeyValuePair<String, String>> queryParams = null;
            // The default headers are copied into a new dictionary, so the Accept added below does
            // not leak into Configuration.DefaultHeader. If DefaultHeader already has an Accept
            // key, the Add below throws ArgumentException.
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            // The selected content type is discarded here. A GET has no body, so it has no effect
            // on the request.
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            // Accept is added only when the client picks a value. With a null result the request
            // goes out with no Accept beyond any default header.
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            // queryParams is null on routes without optional parameters, and "?." then yields
            // null, which compares as not greater than zero. The path stays untouched.
            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            // The request is a lambda over the HttpClient so PerformExchange chooses the client,
            // and may call it more than once. The path is captured fully built, including any
            // query.
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            TableRecordsCountResponse resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                // ResponseContentRead has already buffered the body, so this read does not hold
                // the connection open. The same cancellation token still applies to
                // deserialisation.
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            // The factory is assigned after being declared null so the lambda is a plain delegate.
            // Because it is never left null, the "?? this.ExceptionFactory" at the call always
            // picks this wrapper.
            wrapperExceptionFactory = async (response) =>
            {
                // A JSON error body is deserialised into Error and wrapped in a new
                // HttpApiException, so the shared ExceptionFactory is bypassed for JSON errors.
                // Content-Type may be absent on an error response, hence the null check before
                // reading MediaType.
                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["factTypeIds"] = factTypeIds;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                // Non-JSON errors fall back to the configured factory. Reading this property
                // throws InvalidOperationException if a multicast delegate was assigned, and the
                // default factory from the field initialiser returns null, which means no
                // exception.
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                // When the factory returns an HttpApiException, the call's own arguments replace
                // its OperationParameters, so a logged failure shows which sync and filter caused
                // it. Any other exception type is passed through unchanged.
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["factTypeIds"] = factTypeIds;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // The response checker is called with the operation name, so a shared checker can tell
            // calls apart, for example in logging. The name string must match the method for that
            // to stay useful.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("CountFactTableFilteredRecords", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            // resultValue is set only inside the success checker. If PerformExchange returns
            // without calling it, the method returns null and the caller must allow for that.
            return resultValue;
        }

        /// <summary>
        /// Count preferred media file table records in the cloud database Count cloud database preferred media file table records
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <returns>The number of records stored, if successful</returns>
        public async Task<TableRecordsCountResponse> CountPreferredMediaFileTableRecordsAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->CountPreferredMediaFileTableRecords");

            // Count and download for preferred media files share the "/table/preferredMediaFile"
            // prefix. The count adds "/count" and takes no query parameters.
            var localVarPath = "documents/" + syncId + "/table/preferredMediaFile/count";

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            TableRecordsCountResponse resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // This route has no query parameters, so the failure parameters hold only syncId.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("CountPreferredMediaFileTableRecords", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Count table records in the cloud database Count cloud database table records that had not been synchronized.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <param name="tableName">The table name. &lt;ul&gt;&lt;li&gt; achievements&lt;/li&gt; &lt;li&gt; births&lt;/li&gt; &lt;li&gt; burials&lt;/li&gt; &lt;li&gt; children&lt;/li&gt; &lt;li&gt; deaths&lt;/li&gt; &lt;li&gt; marriages&lt;/li&gt; &lt;li&gt; occupations&lt;/li&gt; &lt;li&gt; parents&lt;/li&gt; &lt;li&gt; places&lt;/li&gt; &lt;li&gt; residences&lt;/li&gt; &lt;li&gt; siblings&lt;/li&gt; &lt;li&gt; spouses&lt;/li&gt; &lt;li&gt; images&lt;/li&gt; &lt;/ul&gt;</param>
        /// <param name="_private">Fetch only private records (. (optional)</param>
        /// <returns>The number of records stored, if successful</returns>
        public async Task<TableRecordsCountResponse> CountTableRecordsAsync(string syncId, string tableName, bool? _private = default(bool?), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->CountTableRecords");
            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->CountTableRecords");

            // Count and download share "/table/{tableName}", so the same tableName values apply to
            // both. The count's only option is the private filter.
            var localVarPath = "documents/" + syncId + "/table/" + tableName + "/count";

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            // The list is always created, but a key is added only when _private has a value. With
            // null the count is 0 and no query string is built, so the server default applies
            // rather than "private=false".
            queryParams = new List<KeyValuePair<String, String>>();
            // The empty first argument is passed through as given. Only the key "private" reaches
            // the query, as in "?private=true" for true.
            if (_private != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "private", _private));

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            TableRecordsCountResponse resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["tableName"] = tableName;
                    excParams["_private"] = _private;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["tableName"] = tableName;
                    excParams["_private"] = _private;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // _private is attached to failures even when null, so the logged parameters show that
            // the filter was not sent.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("CountTableRecords", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        ///  Retrieve filtered fact records from the cloud based on fact types
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <param name="factTypeIds">An array of factTypeIds to filter the filetered records (required)</param>
        /// <param name="limit">Limit the number of returned records. (optional)</param>
        /// <param name="skip">Skip a number of returned records (for paging purposes). (optional)</param>
        /// <returns>Selected rows from all fact tables. Headers are permanent and don&#39;t change. Rows appear in the order corresponding to the headers.</returns>
        public async Task<IResponceStreamProvider> DownloadFactTableFilteredAsync(string syncId, string factTypeIds, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadFactTableFiltered");
            // verify the required parameter 'factTypeIds' is set
            if (factTypeIds == null)
                throw new HttpApiException(400, "Missing required parameter 'factTypeIds' when calling DocumentApi->DownloadFactTableFiltered");

            // Unlike the count route, this path has no "/count" suffix. The two methods differ
            // only by that segment, so the route strings must stay in step if the API changes.
            var localVarPath = "documents/" + syncId + "/table/filteredFact/" + factTypeIds;

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            queryParams = new List<KeyValuePair<String, String>>();
            // limit and skip are each added only when set. With limit 100 and skip 200 the path
            // becomes ".../table/births?limit=100&skip=200", asking for records 201 to 300.
            // Passing 0 sends "skip=0" explicitly, because 0 is not null.
            if (limit != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit));
            if (skip != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip));

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseHeadersRead);
            IResponceStreamProvider resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                // The streaming downloads request with ResponseHeadersRead and return false from
                // the success checker, unlike the buffered reads, which return true. The
                // HttpClient, the response and the open stream all go into the provider together
                // with the client pool. The reader of IResponceStreamProvider then holds the open
                // body and is expected to release the client and response through it.
                var stream = await response.Content.ReadAsStreamAsync();
                // The stream is handed over unread. Reading or disposing it here would leave the
                // caller's provider with an exhausted or closed body.
                resultValue = new HttpClientResponceStreamProvider(httpClient, response, stream, Configuration.ClientPool);
                return false;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                // A 404 on a streaming download is turned into an exception with the fixed text
                // "Content not found", and the body is never parsed. This holds whatever the
                // content type, so a JSON error body on a 404 is ignored here.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["factTypeIds"] = factTypeIds;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    "Content not found");
                    return exc;
                }

                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["factTypeIds"] = factTypeIds;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["factTypeIds"] = factTypeIds;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // The method returns an open provider on success and null if the success checker never
            // ran. The caller owns disposing whatever is returned.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("DownloadFactTableFiltered", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Retrieve filtered  fact records from the cloud based on person id
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <param name="personId">All the facts concerning the person</param>
        /// <returns>Selected rows from all fact tables. Headers are permanent and don&#39;t change. Rows appear in the order corresponding to the headers.</returns>
        public async Task<IResponceStreamProvider> DownloadFactTableFilteredByPersonIdAsync(string syncId, int personId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadFactTableFilteredByPersonId");

            // personId is an int, so it cannot be null and is written in its invariant-free
            // default ToString form. Negative IDs produce a path segment such as "-5".
            var localVarPath = "documents/" + syncId + "/table/personFacts/" + personId;

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseHeadersRead);
            IResponceStreamProvider resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                var stream = await response.Content.ReadAsStreamAsync();
                resultValue = new HttpClientResponceStreamProvider(httpClient, response, stream, Configuration.ClientPool);
                return false;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["personId"] = personId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    "Content not found");
                    return exc;
                }

                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["personId"] = personId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["personId"] = personId;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // Same ownership as the other streaming downloads: the returned provider holds the
            // client and response until the caller disposes it.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("DownloadFactTableFilteredByPersonId", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Download maxids Get record of last IDs in cloud database
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <returns>last IDs in record</returns>
        public async Task<MaxidsRecord> DownloadMaxidsRecordAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadMaxidsRecord");

            // The max-IDs download is keyed by syncId under "documents/", while the upload below
            // is keyed by jobID under "jobs/". The two are not interchangeable.
            var localVarPath = "documents/" + syncId + "/sync/maxids";

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            MaxidsRecord resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<MaxidsRecord>(cancelToken);
                return true;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                // Here a 404 is read as an Error body without checking the content type. A
                // non-JSON 404 makes ReadAsAsync fail, and that failure is raised instead of an
                // HttpApiException.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);
                    return exc;
                }

                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // The success checker deserialises the body as MaxidsRecord, and a JSON null body
            // yields null.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("DownloadMaxidsRecord", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Retrieve preferred media file table from the cloud
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <param name="limit">Limit the number of returned records. (optional)</param>
        /// <param name="skip">Skip a number of returned records (for paging purposes). (optional)</param>
        /// <returns>preferred media records</returns>
        public async Task<IResponceStreamProvider> DownloadPreferredMediaFileTableAsync(string syncId, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadPreferredMediaFileTable");

            // This route has no tableName segment. Paging works as in DownloadTableAsync, with
            // limit and skip sent only when set.
            var localVarPath = "documents/" + syncId + "/table/preferredMediaFile";

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            queryParams = new List<KeyValuePair<String, String>>();
            if (limit != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit));
            if (skip != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip));

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseHeadersRead);
            IResponceStreamProvider resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                var stream = await response.Content.ReadAsStreamAsync();
                resultValue = new HttpClientResponceStreamProvider(httpClient, response, stream, Configuration.ClientPool);
                return false;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                // As in the other downloads, a 404 skips body parsing and reports "Content not
                // found" with the paging arguments attached.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    "Content not found");
                    return exc;
                }

                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // As with the other downloads, the stream is not read before return, so network errors
            // while reading surface later, from the caller's reads.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("DownloadPreferredMediaFileTable", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        ///  Retrieve table from the cloud. This method will examine the number of records for the given tableName, and if necessary will concatenate required number of GET requests to retrieve all the records according to limit.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <param name="tableName">The table name. &lt;ul&gt;&lt;li&gt; achievements&lt;/li&gt; &lt;li&gt; births&lt;/li&gt; &lt;li&gt; burials&lt;/li&gt; &lt;li&gt; children&lt;/li&gt; &lt;li&gt; deaths&lt;/li&gt; &lt;li&gt; marriages&lt;/li&gt; &lt;li&gt; occupations&lt;/li&gt; &lt;li&gt; parents&lt;/li&gt; &lt;li&gt; places&lt;/li&gt; &lt;li&gt; residences&lt;/li&gt; &lt;li&gt; siblings&lt;/li&gt; &lt;li&gt; spouses&lt;/li&gt; &lt;li&gt; images&lt;/li&gt; &lt;/ul&gt;</param>
        /// <param name="limit">Limit the number of returned records. (optional)</param>
        /// <param name="skip">Skip a number of returned records (for paging purposes). (optional)</param>
        /// <returns>Selected rows from a preformatted table. Headers are permanent and don&#39;t change. Rows appear in the order corresponding to the headers.</returns>
        public async Task<IResponceStreamProvider> DownloadTableAsync(string syncId, string tableName, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->DownloadTable");
            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->DownloadTable");

            // tableName goes straight into the path. Any name outside the server's list yields
            // whatever error the server returns, most likely the 404 handled below.
            var localVarPath = "documents/" + syncId + "/table/" + tableName;

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            queryParams = new List<KeyValuePair<String, String>>();
            if (limit != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit));
            if (skip != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip));

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseHeadersRead);
            IResponceStreamProvider resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                var stream = await response.Content.ReadAsStreamAsync();
                resultValue = new HttpClientResponceStreamProvider(httpClient, response, stream, Configuration.ClientPool);
                return false;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                // A 404 here usually means an unknown table or sync. The message is fixed text,
                // not the server's body.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["tableName"] = tableName;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    "Content not found");
                    return exc;
                }

                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["tableName"] = tableName;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["tableName"] = tableName;
                    excParams["limit"] = limit;
                    excParams["skip"] = skip;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // Paging across the whole table is left to the caller. This method issues one GET with
            // the given limit and skip, whatever the summary says about concatenating requests.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("DownloadTable", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Get the data of the document Returns a job status together with information related to the job execution. This method supports long polling.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <returns>The job data of the document</returns>
        public async Task<DocumentGetStatusResponse> GetDocumentStatusAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->GetDocumentStatus");

            // The summary mentions long polling, but this method only issues a single GET with the
            // caller's token. Any waiting depends on the server holding the request, which the
            // HttpClient timeout bounds.
            var localVarPath = "documents/" + syncId + "/status";

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            DocumentGetStatusResponse resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<DocumentGetStatusResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // resultValue stays null unless the success checker ran, so callers should treat a
            // null status as a possible result.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("GetDocumentStatus", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Get the server sync status Retrieve the sync status from the cloud
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <returns></returns>
        public async Task<SyncStatusResponse> GetServerStatusAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->GetServerStatus");

            // This status route sits under "/sync/", unlike GetDocumentStatusAsync, which uses
            // "/status" directly under the document. The two return different response types.
            var localVarPath = "documents/" + syncId + "/sync/status";

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            SyncStatusResponse resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<SyncStatusResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                // Like the max-IDs download, a 404 here is parsed as Error without checking the
                // media type. Other statuses only read JSON bodies.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);
                    return exc;
                }

                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // A 404 takes the first branch, so the JSON branch below handles only the other error
            // statuses.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("GetServerStatus", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Update the status of the document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="syncId">Returned from &#x60;CreateSyncTaskAsync&#x60; (required)</param>
        /// <param name="body"></param>
        /// <returns>Document status after the update</returns>
        public async Task<DocumentGetResponse> UpdateDocumentAsync(string syncId, DocumentUpdateRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentApi->UpdateDocument");
            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling DocumentApi->UpdateDocument");

            // The update goes to the document root path. The PUT body carries the change, and the
            // response is parsed as DocumentGetResponse, not as the request type.
            var localVarPath = "documents/" + syncId;

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            // The body object is handed to PUTAsync for serialisation by that extension. Because
            // the lambda may run again, the same body object is sent on each attempt and must not
            // be changed while the call is in flight.
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.PUTAsync(localVarPath, body, cancelToken);
            DocumentGetResponse resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = async (httpClient, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<DocumentGetResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    // The request body is stored in the exception parameters by reference, so
                    // anything that logs OperationParameters will serialise the whole update
                    // request.
                    excParams["body"] = body;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["syncId"] = syncId;
                    excParams["body"] = body;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // The operation name passed to the checker is "UpdateDocument", although the call is a
            // PUT to the document path.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("UpdateDocument", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Upload maxids Send record of last IDs in cloud database
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="maxIds"></param>
        /// <param name="jobID">The job ID </param>
        /// <returns></returns>
        public async Task UploadMaxidsRecordAsync(MaxidsRecord maxIds, string jobID, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'maxIds' is set
            if (maxIds == null)
                throw new HttpApiException(400, "Missing required parameter 'maxIds' when calling DocumentApi->UploadMaxidsRecord");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling DocumentApi->UploadMaxidsRecord");

            // jobID, not a syncId, selects the job. Only null is rejected, and any other text,
            // including an empty string, is concatenated as is.
            var localVarPath = "jobs/" + jobID + "/sync/maxids";

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            // maxIds is passed as an object for POSTAsync to serialise on each attempt. A retry
            // therefore resends its current state, not a snapshot taken at call time.
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
            (httpClient) => httpClient.POSTAsync(localVarPath, maxIds, cancelToken);
            // No success checker is passed because this POST returns nothing the caller reads.
            // Whatever PerformExchange does with a null checker is what happens to the response
            // body.
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = null;
            HttpExceptionFactory wrapperExceptionFactory = null;
            wrapperExceptionFactory = async (response) =>
            {
                // A 400 is always parsed as an Error body, whatever its Content-Type. Any other
                // status is parsed only when the media type is JSON, and otherwise goes to the
                // shared ExceptionFactory.
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["maxIds"] = maxIds;
                    excParams["jobID"] = jobID;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);
                    return exc;
                }

                if (response.Content.Headers.ContentType != null
                && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var excParams = new Dictionary<string, object>();
                    excParams["maxIds"] = maxIds;
                    excParams["jobID"] = jobID;
                    var exc = new HttpApiException((int)response.StatusCode,
                                    string.Format("Error calling {0}. Status {1}",
                                    response.RequestMessage?.RequestUri,
                                    response.StatusCode),
                                    excParams,
                                    result);

                    return exc;
                }
                var exception = await this.ExceptionFactory(response);
                var apiException = exception as HttpApiException;
                if (apiException != null)
                {
                    var excParams = new Dictionary<string, object>();
                    excParams["maxIds"] = maxIds;
                    excParams["jobID"] = jobID;
                    apiException.OperationParameters = excParams;
                }
                return exception;
            };

            // No value is returned. Success is the task completing, and failures arrive as the
            // exception built by the wrapper factory.
            await Configuration.ApiClient.PerformExchange(wrapperRequest,
                (response) => ResponseChecker("UploadMaxidsRecord", response),
                wrapperSuccessChecker,
                queryParams,
                headerParams,
                authSettings,
                cancelToken,
                wrapperExceptionFactory ?? this.ExceptionFactory);

        }

        /// <summary>
        ///  Upload table contents to cloud database table. This method supports multiplex and continues to send data with chunks of requests
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="jobID">The job ID </param>
        /// <param name="tableName">The table name. &lt;ul&gt;&lt;li&gt; achievements&lt;/li&gt; &lt;li&gt; births&lt;/li&gt; &lt;li&gt; burials&lt;/li&gt; &lt;li&gt; children&lt;/li&gt; &lt;li&gt; deaths&lt;/li&gt; &lt;li&gt; marriages&lt;/li&gt; &lt;li&gt; occupations&lt;/li&gt; &lt;li&gt; parents&lt;/li&gt; &lt;li&gt; places&lt;/li&gt; &lt;li&gt; residences&lt;/li&gt; &lt;li&gt; siblings&lt;/li&gt; &lt;li&gt; spouses&lt;/li&gt; &lt;li&gt; images&lt;/li&gt; &lt;li&gt; fact &lt;/li&gt; &lt;/ul&gt;</param>
        /// <param name="tableData">The table data should contain an array with the first row as field names. The rest of the rows in the table array should match the fields definitions. This array is generic, according to the FTM table format, please look at conpfuence documents for further details.</param>
        /// <returns></returns>
        public async Task UploadTableContentAsync(IReadableStreamProvider tableData, string jobID, string tableName, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken), string contentType = null)
        {
            // verify the required parameter 'tableData' is set
            if (tableData == null)
                throw new HttpApiException(400, "Missing required parameter 'tableData' when calling DocumentApi->UploadTableContent");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling DocumentApi->UploadTableContent");
            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->UploadTableContent");

            // tableName is added as written. The upload list adds "fact" to the names accepted by
            // the download routes.
            var localVarPath = "jobs/" + jobID + "/upload/table/" + tableName;

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };

            // A caller-supplied content type wins. Only a null, empty or whitespace value falls
            // back to the negotiated JSON type. This is the only method that keeps the value
            // returned by SelectHeaderContentType; the others call it and discard the result.
            if (string.IsNullOrWhiteSpace(contentType))
                contentType = this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            // The content is built before the try block, so if the constructor or a header Add
            // throws, the finally does not run. In that case there is nothing yet to dispose.
            var tableDataStreamContent = new System.Net.Http.StreamContent(tableData.Stream);
            // Content-Type is set on the content headers rather than in headerParams, because it
            // describes this body. Content-Encoding is set only when the provider reports gzip, so
            // the server decompresses just the bodies that really are compressed.
            tableDataStreamContent.Headers.Add("Content-Type", contentType);
            // This flag must stay in step with the bytes in tableData.Stream. A true flag over
            // plain data, or the reverse, makes the server misread the upload.
            if (tableData.IsContentInGzip) tableDataStreamContent.Headers.Add("Content-Encoding", "gzip");

            try
            {
                // The lambda reads tableDataStreamContent at call time, not when it is created.
                // After the retry callback replaces the variable, the next attempt posts the new
                // content. Copying the variable into a local here would make retries resend the
                // disposed object.
                Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
                    (httpClient) => httpClient.POSTAsync(localVarPath, tableDataStreamContent, cancelToken);

                // A null success checker means no body is read. The task completes with no result
                // once PerformExchange accepts the response.
                Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = null;
                HttpExceptionFactory wrapperExceptionFactory = null;
                wrapperExceptionFactory = async (response) =>
                {
                    // As in UploadMaxidsRecordAsync, a 400 from the upload is parsed as Error
                    // without a media-type check, before the general JSON branch is considered.
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var excParams = new Dictionary<string, object>();
                        // tableData is stored in the exception parameters by reference. By the
                        // time an exception is read, its stream may already have been consumed or
                        // reinitialised.
                        excParams["tableData"] = tableData;
                        excParams["jobID"] = jobID;
                        excParams["tableName"] = tableName;
                        var exc = new HttpApiException((int)response.StatusCode,
                                        string.Format("Error calling {0}. Status {1}",
                                        response.RequestMessage?.RequestUri,
                                        response.StatusCode),
                                        excParams,
                                        result);
                        return exc;
                    }

                    if (response.Content.Headers.ContentType != null
                        && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var excParams = new Dictionary<string, object>();
                        excParams["tableData"] = tableData;
                        excParams["jobID"] = jobID;
                        excParams["tableName"] = tableName;
                        var exc = new HttpApiException((int)response.StatusCode,
                                        string.Format("Error calling {0}. Status {1}",
                                        response.RequestMessage?.RequestUri,
                                        response.StatusCode),
                                        excParams,
                                        result);

                        return exc;
                    }

                    var exception = await this.ExceptionFactory(response);
                    var apiException = exception as HttpApiException;
                    if (apiException != null)
                    {
                        var excParams = new Dictionary<string, object>();
                        excParams["tableData"] = tableData;
                        excParams["jobID"] = jobID;
                        excParams["tableName"] = tableName;
                        apiException.OperationParameters = excParams;
                    }
                    return exception;
                };

                // The trailing true and the callback make this the retrying form of the exchange:
                // between attempts PerformExchange is handed a way to rebuild the request body.
                // The Stream overload below passes false with no callback, because a raw Stream
                // gives no way to rewind it.
                await Configuration.ApiClient.PerformExchange(wrapperRequest,
                    (response) => ResponseChecker("UploadTableContent", response),
                    wrapperSuccessChecker,
                    queryParams,
                    headerParams,
                    authSettings,
                    cancelToken,
                    wrapperExceptionFactory ?? this.ExceptionFactory,
                    true,
                    async () =>
                    {
                        // Before each retry the previous content is disposed and rebuilt from a
                        // reinitialised stream. A StreamContent that has already been sent has
                        // consumed its source stream, so resending the same object would post an
                        // empty or partial body. The rebuild must repeat both headers, or a
                        // retried gzip upload would reach the server without its Content-Encoding.
                        tableDataStreamContent.Dispose();
                        await tableData.ReInitializeStream();
                        tableDataStreamContent = new System.Net.Http.StreamContent(tableData.Stream);
                        tableDataStreamContent.Headers.Add("Content-Type", contentType);
                        if (tableData.IsContentInGzip) tableDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                    });
            }
            finally
            {
                // This disposes whichever content object is current when the exchange ends, which
                // after retries is the last one built. Each earlier one is disposed in the retry
                // callback, so no content is left undisposed whether the upload succeeds, fails or
                // is cancelled.
                tableDataStreamContent?.Dispose();
            }
        }

        /// <summary>
        ///  Upload table contents to cloud database table. This method supports multiplex and continues to send data with chunks of requests
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a GeneralClient server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTMCloud server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when there is a FTM server error</exception>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">token to cancel the action (optional)</param>
        /// <param name="jobID">The job ID </param>
        /// <param name="tableName">The table name. &lt;ul&gt;&lt;li&gt; achievements&lt;/li&gt; &lt;li&gt; births&lt;/li&gt; &lt;li&gt; burials&lt;/li&gt; &lt;li&gt; children&lt;/li&gt; &lt;li&gt; deaths&lt;/li&gt; &lt;li&gt; marriages&lt;/li&gt; &lt;li&gt; occupations&lt;/li&gt; &lt;li&gt; parents&lt;/li&gt; &lt;li&gt; places&lt;/li&gt; &lt;li&gt; residences&lt;/li&gt; &lt;li&gt; siblings&lt;/li&gt; &lt;li&gt; spouses&lt;/li&gt; &lt;li&gt; images&lt;/li&gt; &lt;li&gt; fact &lt;/li&gt; &lt;/ul&gt;</param>
        /// <param name="tableData">The table data should contain an array with the first row as field names. The rest of the rows in the table array should match the fields definitions. This array is generic, according to the FTM table format, please look at conpfuence documents for further details.</param>
        /// <returns></returns>
        public async Task UploadTableContentAsync(System.IO.Stream tableData, string jobID, string tableName, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'tableData' is set
            if (tableData == null)
                throw new HttpApiException(400, "Missing required parameter 'tableData' when calling DocumentApi->UploadTableContent");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling DocumentApi->UploadTableContent");
            // verify the required parameter 'tableName' is set
            if (tableName == null)
                throw new HttpApiException(400, "Missing required parameter 'tableName' when calling DocumentApi->UploadTableContent");

            var localVarPath = "jobs/" + jobID + "/upload/table/" + tableName;

            List<KeyValuePair<String, String>> queryParams = null;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            String[] contentTypes = {
                "application/json"
            };
            // This overload ignores the selected type and sets no Content-Type on the body, so the
            // server receives the stream without one. Use the provider overload when the type or
            // gzip encoding matters.
            this.Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            String[] accepts =
            {
                "application/json"
            };
            var acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (acceptHeader != null)
                headerParams.Add("Accept", acceptHeader);

            var authSettings = this.Configuration.AuthService;

            if (queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);
            // The raw stream is sent from its current position. A stream already read to the end
            // uploads an empty body. Disposing the content in the finally below also disposes the
            // caller's stream, so the caller cannot reuse it afterwards.
            var tableDataStreamContent = new System.Net.Http.StreamContent(tableData);
            try
            {
                Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> wrapperRequest =
                (httpClient) => httpClient.POSTAsync(localVarPath, tableDataStreamContent, cancelToken);

                Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<Boolean>> wrapperSuccessChecker = null;
                HttpExceptionFactory wrapperExceptionFactory = null;
                wrapperExceptionFactory = async (response) =>
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var excParams = new Dictionary<string, object>();
                        // The caller's Stream object itself goes into the exception parameters. It
                        // is disposed by the time the exception reaches the caller.
                        excParams["tableData"] = tableData;
                        excParams["jobID"] = jobID;
                        excParams["tableName"] = tableName;
                        var exc = new HttpApiException((int)response.StatusCode,
                                        string.Format("Error calling {0}. Status {1}",
                                        response.RequestMessage?.RequestUri,
                                        response.StatusCode),
                                        excParams,
                                        result);
                        return exc;
                    }

                    if (response.Content.Headers.ContentType != null
                    && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var excParams = new Dictionary<string, object>();
                        excParams["tableData"] = tableData;
                        excParams["jobID"] = jobID;
                        excParams["tableName"] = tableName;
                        var exc = new HttpApiException((int)response.StatusCode,
                                        string.Format("Error calling {0}. Status {1}",
                                        response.RequestMessage?.RequestUri,
                                        response.StatusCode),
                                        excParams,
                                        result);

                        return exc;
                    }
                    var exception = await this.ExceptionFactory(response);
                    var apiException = exception as HttpApiException;
                    if (apiException != null)
                    {
                        var excParams = new Dictionary<string, object>();
                        excParams["tableData"] = tableData;
                        excParams["jobID"] = jobID;
                        excParams["tableName"] = tableName;
                        apiException.OperationParameters = excParams;
                    }
                    return exception;
                };

                // Retries are disabled here. A transient failure reaches the caller at once as an
                // exception.
                await Configuration.ApiClient.PerformExchange(wrapperRequest,
                    (response) => ResponseChecker("UploadTableContent", response),
                    wrapperSuccessChecker,
                    queryParams,
                    headerParams,
                    authSettings,
                    cancelToken,
                    wrapperExceptionFactory ?? this.ExceptionFactory,
                    false);
            }
            finally
            {
                tableDataStreamContent?.Dispose();
            }
        }
    }
}
