/*
 * Wraps the journal endpoints of a sync HTTP service. It counts and fetches journal records for a
 * document identified by a sync id, optionally restricted to named tables, and uploads journal
 * content for a job. Each operation checks its required arguments, builds a relative path with any
 * query parameters, copies the configuration's default headers and adds Accept. It then hands a
 * request delegate, a predicate wrapping ResponseChecker, a result reader and an exception factory
 * to Configuration.ApiClient.PerformExchange. Results come back through variables captured by
 * those delegates, not through PerformExchange's return value. Count calls deserialize a
 * TableRecordsCountResponse, search calls return a provider around the still-open response stream,
 * and the provider-based upload can rebuild its request body when the exchange asks for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class JournalApi : IJournalApi
    {
        /// <summary>
        /// Starts as a factory that produces no exception, but the constructor overwrites it
        /// through the ExceptionFactory setter with HttpConfiguration.DefaultExceptionFactory.
        /// Operations reach it through the getter for error responses that their own local
        /// factories do not classify.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (HttpResponseMessage response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="JournalApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public JournalApi(HttpConfiguration configuration = null)
        {
            // A null argument selects HttpConfiguration.Default. Every operation later reads
            // DefaultHeader, ApiClient, AuthService and ClientPool from whichever configuration is
            // stored here, so the Configuration property must hold a non-null object whenever an
            // operation runs.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;

            // ResponseChecker is invoked by each operation inside the predicate passed to
            // PerformExchange, with the operation's name (for example "CountJournalRecords") and
            // the response. It is a settable property, so the default can be replaced after
            // construction.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // Assigned through the property setter, which performs no check, so a multicast
            // delegate would be accepted here and only rejected later when an operation reads the
            // getter.
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads BasePath from the current Configuration on every call, so it reflects a
            // configuration object assigned after construction.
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
        public HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate combined from several handlers would return only the last handler's
                // exception when invoked, so the getter refuses any invocation list longer than
                // one. A single-method delegate has a list of length one and passes. The throw
                // happens at read time, inside an operation's error path, not when the value is
                // assigned.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Used to check the responses.
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Returns the rows amount of the table.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;SyncId&#x60; identifying the family. </param>
        /// <param name="fromVersion">Journal version</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        public async System.Threading.Tasks.Task<TableRecordsCountResponse> 
            CountJournalRecordsAsync(string syncId, string fromVersion, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling JournalApi->CountJournalRecords");
            // verify the required parameter 'fromVersion' is set
            if (fromVersion == null) throw new HttpApiException(400, "Missing required parameter 'fromVersion' when calling JournalApi->CountJournalRecords");

            // Path relative to Configuration.BasePath, with the sync id concatenated as is.
            // Because fromVersion has already been required, the query list built below is never
            // empty, so this string is always replaced by the GeneratePathAndQuery result before
            // the request is sent.
            var localVarPath = "documents/" + syncId + "/sync/journal/count";

            // query string
            List<KeyValuePair<string, string>> queryParams = null;

            // header parameters
            Dictionary<string, string> headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderAccepts);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // SelectHeaderAccept picks from the offered media types. A null result means no Accept
            // header is added, and the request carries only what DefaultHeader supplied.
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderAccept(localVarHttpContentTypes);
            // Dictionary.Add throws ArgumentException on a duplicate key, so a DefaultHeader that
            // already holds an "Accept" entry would make this line fail before any request is
            // made.
            if (localVarHttpContentType != null) headerParams.Add("Accept", localVarHttpContentType);

            // query params
            queryParams = new List<KeyValuePair<string, string>>();
            // ParameterToKeyValuePairs receives an empty collection format and the wire name
            // from_version. Its pairs are appended in call order, so the query lists parameters in
            // the order they are added here.
            if (fromVersion != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "from_version", fromVersion)); // query parameter

            // authentication setting, if any
            IAuthService client = this.Configuration.AuthService;

            // make the HTTP request
            if ((queryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sync/journal/count", queryParams);

            // The request is a delegate so PerformExchange can supply the HttpClient. It captures
            // localVarPath and cancelToken by variable, so both must hold their final values
            // before the exchange starts.
            System.Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarPathRequest = (httpClient) =>
            {
                // Send the request
                return httpClient.GETAsync(localVarPath, cancelToken);
            };


            // Written only by the reader delegate below. It stays null if PerformExchange
            // completes without invoking that reader.
            TableRecordsCountResponse resultValue = null;

            System.Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> localVarPathResultRequest = async (httpClient, response) =>
            {
                // Reads the whole body into the model. The count readers return true once the body
                // is consumed, whereas the search readers return false after handing the live
                // response to a stream provider; PerformExchange receives that flag.
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory localExceptionFactory = null;
            // Builds the exception for an error response and attaches this call's syncId and
            // fromVersion as operation parameters, so a failure report shows which document and
            // version were requested.
            localExceptionFactory = async (HttpResponseMessage response) =>
            {
                // The media type is lower-cased before IsJsonMime, so a header such as
                // "Application/JSON" still takes the JSON branch. A response without a
                // Content-Type header skips straight to the instance factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // The error body is deserialized into the Error model and attached to the
                    // exception, together with the numeric status code and the request URI in the
                    // message.
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"syncId", syncId},
                                {"fromVersion", fromVersion},
                        }, exceptionModel);
                }
                else
                {
                    // Falls back to the instance factory, which may return any Exception or null.
                    // Only an HttpApiException gets the operation parameters attached; any other
                    // result is passed back unchanged.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException apiException)
                        apiException.OperationParameters = new Dictionary<string, object>
                        {
                            {"syncId", syncId},
                            {"fromVersion", fromVersion},
                        };

                    return exception;
                }
            };

            // Runs the exchange with the request delegate, a predicate wrapping ResponseChecker,
            // the reader, the query list, the headers, the auth service, the token and the local
            // exception factory. Any result is read from the captured resultValue once this await
            // finishes.
            await Configuration.ApiClient.PerformExchange(localVarPathRequest, response =>
                {
                    return this.ResponseChecker("CountJournalRecords", response);
                }, localVarPathResultRequest, queryParams,
                headerParams, client, cancelToken, localExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Returns journal records for all tables after version &#x60;from_versuon&#x60;.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;SyncId&#x60; identifying the family. </param>
        /// <param name="fromVersion">Journal version</param>
        /// <param name="limit">Limit of records to return</param>
        /// <param name="skip">Records amount to skip</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider>
            SearchJournalRecordsAsync(string syncId, string fromVersion, int? limit = null, int? skip = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling JournalApi->SearchJournalRecords");
            // verify the required parameter 'fromVersion' is set
            if (fromVersion == null) throw new HttpApiException(400, "Missing required parameter 'fromVersion' when calling JournalApi->SearchJournalRecords");

            // Same path rule as the count call, without the /count suffix. The required
            // from_version always makes the query non-empty, so GeneratePathAndQuery always
            // rebuilds this path.
            var localVarPath = "documents/" + syncId + "/sync/journal";

            // query string
            List<KeyValuePair<string, string>> queryParams = null;

            // header parameters
            Dictionary<string, string> headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderAccepts);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderAccept(localVarHttpContentTypes);
            if (localVarHttpContentType != null) headerParams.Add("Accept", localVarHttpContentType);

            // query params
            queryParams = new List<KeyValuePair<string, string>>();
            if (fromVersion != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "from_version", fromVersion)); // query parameter
            // Optional paging values are sent only when supplied. A null limit or skip leaves that
            // parameter out entirely, whereas 0 is a non-null value and is sent. With both given,
            // the pairs are queued in the order from_version, limit, skip.
            if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
            if (skip != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip)); // query parameter

            // authentication setting, if any
            IAuthService client = this.Configuration.AuthService;

            // make the HTTP request
            if ((queryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sync/journal", queryParams);

            // Passes ResponseHeadersRead, the option that in HttpClient lets the call finish once
            // headers arrive, so the body can be consumed as a stream by the reader below instead
            // of being buffered first.
            System.Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarPathRequest = (httpClient) =>
            {
                // Send the request
                return httpClient.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseHeadersRead);
            };


            // Receives the stream provider built by the reader; it stays null if the reader never
            // runs.
            IResponceStreamProvider resultValue = null;

            System.Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> localVarPathResultRequest = async (httpClient, response) =>
            {
                // The open body stream, the HttpClient and the response are bundled with
                // Configuration.ClientPool into a provider that outlives this method, so the
                // response is not read to the end here.
                Stream responseStream = await response.Content.ReadAsStreamAsync();
                resultValue = new HttpClientResponceStreamProvider(httpClient, response, responseStream, Configuration.ClientPool);
                // Unlike the count reader this returns false, since the body is left unread and
                // its response, stream and client have been handed to the returned provider.
                return false;
            };

            HttpExceptionFactory localExceptionFactory = null;
            localExceptionFactory = async (HttpResponseMessage response) =>
            {
                // A 404 is checked first, so a not-found response yields an exception with the
                // fixed text "Content not found" and its body is never parsed, even when it is
                // JSON.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"syncId", syncId},
                                {"fromVersion", fromVersion},
                                {"limit", limit},
                                {"skip", skip},
                        }, "Content not found");
                }
                else if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Any other JSON error body becomes an Error model on the exception. The
                    // parameters also record limit and skip, including null when they were
                    // omitted.
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"syncId", syncId},
                                {"fromVersion", fromVersion},
                                {"limit", limit},
                                {"skip", skip},
                        }, exceptionModel);
                }
                else
                {
                    // Non-JSON errors go through the instance factory, and the operation
                    // parameters are attached only if it returns an HttpApiException.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException apiException)
                        apiException.OperationParameters = new Dictionary<string, object>
                        {
                            {"syncId", syncId},
                            {"fromVersion", fromVersion},
                            {"limit", limit},
                            {"skip", skip},
                        };

                    return exception;
                }
            };

            // Same exchange shape as the count calls. After it returns, the caller holds the
            // provider and, through it, the still-open response.
            await Configuration.ApiClient.PerformExchange(localVarPathRequest, response =>
                {
                    return this.ResponseChecker("SearchJournalRecords", response);
                }, localVarPathResultRequest, queryParams,
                headerParams, client, cancelToken, localExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Returns the rows amount of the table.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;SyncId&#x60; identifying the family. </param>
        /// <param name="fromVersion">Journal version</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        public async System.Threading.Tasks.Task<TableRecordsCountResponse>
            CountJournalRecordsByTableAsync(string syncId, string fromVersion, string tables, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling JournalApi->CountJournalRecordsByTable");
            // verify the required parameter 'fromVersion' is set
            if (fromVersion == null) throw new HttpApiException(400, "Missing required parameter 'fromVersion' when calling JournalApi->CountJournalRecordsByTable");
            // verify the required parameter 'tables' is set
            if (tables == null) throw new HttpApiException(400, "Missing required parameter 'tables' when calling JournalApi->CountJournalRecordsByTable");

            // Per-table count path. Both from_version and tables are required, so the query always
            // has at least two pairs and the path is always regenerated.
            var localVarPath = "documents/" + syncId + "/sync/journalbytables/count";

            // query string
            List<KeyValuePair<string, string>> queryParams = null;

            // header parameters
            Dictionary<string, string> headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
        };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderAccepts);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderAccept(localVarHttpContentTypes);
            // Accept is added here exactly as in the other calls, so the same duplicate-key rule
            // for DefaultHeader applies.
            if (localVarHttpContentType != null) headerParams.Add("Accept", localVarHttpContentType);

            // query params
            queryParams = new List<KeyValuePair<string, string>>();
            if (fromVersion != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "from_version", fromVersion)); // query parameter
            // tables is a single string and goes out as one tables pair. Its content is passed as
            // given, apart from whatever encoding ParameterToKeyValuePairs and
            // GeneratePathAndQuery apply.
            if (tables != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "tables", tables)); // query parameter

            // authentication setting, if any
            IAuthService client = this.Configuration.AuthService;

            // make the HTTP request
            if ((queryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sync/journalbytables/count", queryParams);

            // Plain GET without ResponseHeadersRead, because the count reader consumes the whole
            // body at once.
            System.Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarPathRequest = (httpClient) =>
            {
                // Send the request
                return httpClient.GETAsync(localVarPath, cancelToken);
            };


            TableRecordsCountResponse resultValue = null;

            System.Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> localVarPathResultRequest = async (httpClient, response) =>
            {
                // Fills the same count model as the whole-journal count call, read in one step
                // from the response body.
                resultValue = await response.Content.ReadAsAsync<TableRecordsCountResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory localExceptionFactory = null;
            // Identical classification to the whole-journal count, with tables added to the
            // recorded parameters. There is no special 404 case here, so a 404 follows the JSON or
            // instance-factory route.
            localExceptionFactory = async (HttpResponseMessage response) =>
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"syncId", syncId},
                                {"fromVersion", fromVersion},
                                {"tables", tables},
                        }, exceptionModel);
                }
                else
                {
                    // The instance factory result receives the three operation parameters only
                    // when it is an HttpApiException.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException apiException)
                        apiException.OperationParameters = new Dictionary<string, object>
                        {
                            {"syncId", syncId},
                            {"fromVersion", fromVersion},
                            {"tables", tables},
                        };

                    return exception;
                }
            };

            // Same exchange as the other count call, reported to ResponseChecker under its own
            // operation name.
            await Configuration.ApiClient.PerformExchange(localVarPathRequest, response =>
                {
                    return this.ResponseChecker("CountJournalRecordsByTable", response);
                }, localVarPathResultRequest, queryParams,
                headerParams, client, cancelToken, localExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Returns journal records for given &#x60;list_of_tables&#x60;
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">&#x60;SyncId&#x60; identifying the family. </param>
        /// <param name="fromVersion">Journal version</param>
        /// <param name="limit">Limit of records to return</param>
        /// <param name="skip">Records amount to skip</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider>
            SearchJournalRecordsByTableAsync(string syncId, string fromVersion, string tables, int? limit = null, int? skip = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling JournalApi->SearchJournalRecordsByTable");
            // verify the required parameter 'fromVersion' is set
            if (fromVersion == null) throw new HttpApiException(400, "Missing required parameter 'fromVersion' when calling JournalApi->SearchJournalRecordsByTable");
            // verify the required parameter 'tables' is set
            if (tables == null) throw new HttpApiException(400, "Missing required parameter 'tables' when calling JournalApi->SearchJournalRecordsByTable");

            // Per-table record path. With the required from_version and tables, plus optional
            // limit and skip, the query holds between two and four pairs.
            var localVarPath = "documents/" + syncId + "/sync/journalbytables";

            // query string
            List<KeyValuePair<string, string>> queryParams = null;

            // header parameters
            Dictionary<string, string> headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
        };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderAccepts);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderAccept(localVarHttpContentTypes);
            if (localVarHttpContentType != null) headerParams.Add("Accept", localVarHttpContentType);

            // query params
            queryParams = new List<KeyValuePair<string, string>>();
            if (fromVersion != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "from_version", fromVersion)); // query parameter
            if (tables != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "tables", tables)); // query parameter
            // Paging pairs follow from_version and tables, so a full query is queued as
            // from_version, tables, limit, skip.
            if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
            if (skip != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip)); // query parameter

            // authentication setting, if any
            IAuthService client = this.Configuration.AuthService;

            // make the HTTP request
            if ((queryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sync/journalbytables", queryParams);

            // Uses ResponseHeadersRead like the whole-journal search, because the body is handed
            // out as a stream.
            System.Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarPathRequest = (httpClient) =>
            {
                // Send the request
                return httpClient.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseHeadersRead);
            };


            IResponceStreamProvider resultValue = null;

            System.Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> localVarPathResultRequest = async (httpClient, response) =>
            {
                // The body stream is taken without a token, and the provider built next carries
                // the client, response, stream and ClientPool back to the caller.
                Stream responseStream = await response.Content.ReadAsStreamAsync();
                resultValue = new HttpClientResponceStreamProvider(httpClient, response, responseStream, Configuration.ClientPool);
                // Returns false for the same reason as the other search reader: the response is
                // still in use by the returned provider.
                return false;
            };

            HttpExceptionFactory localExceptionFactory = null;
            localExceptionFactory = async (HttpResponseMessage response) =>
            {
                // A 404 is again handled before the JSON check, giving the fixed "Content not
                // found" message with all five parameters recorded.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"syncId", syncId},
                                {"fromVersion", fromVersion},
                                {"tables", tables},
                                {"limit", limit},
                                {"skip", skip},
                        }, "Content not found");
                }
                else if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"syncId", syncId},
                                {"fromVersion", fromVersion},
                                {"tables", tables},
                                {"limit", limit},
                                {"skip", skip},
                        }, exceptionModel);
                }
                else
                {
                    // Non-JSON, non-404 errors fall through to the instance factory and gain the
                    // five operation parameters only when it returns an HttpApiException.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException apiException)
                        apiException.OperationParameters = new Dictionary<string, object>
                        {
                            {"syncId", syncId},
                            {"fromVersion", fromVersion},
                            {"tables", tables},
                            {"limit", limit},
                            {"skip", skip},
                        };

                    return exception;
                }
            };

            // Same exchange shape as the whole-journal search; the caller receives the provider
            // holding the open response.
            await Configuration.ApiClient.PerformExchange(localVarPathRequest, response =>
                {
                    return this.ResponseChecker("SearchJournalRecordsByTable", response);
                }, localVarPathResultRequest, queryParams,
                headerParams, client, cancelToken, localExceptionFactory ?? ExceptionFactory);

            return resultValue;
        }
        /// <summary>
        /// Upload journal content. Records in the uploaded file are imported into the database. Only applicable for json_lines and greylist.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="journalData">The data to upload. To allow the possibility of sending the data stream in the case where operation retrying execution is needed:   recieves a stream provider as a source. </param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <param name="contentType">The content type header to use, or null to use the default.  Defaults to the first value returned by the Api's SelectHeaderContentType method. (optional)</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task UploadJournalContentAsync(IReadableStreamProvider journalData, string jobID, CancellationToken cancelToken = default(CancellationToken), string contentType = null)
        {
            // verify the required parameter 'journalData' is set
            if (journalData == null) throw new HttpApiException(400, "Missing required parameter 'journalData' when calling JournalApi->UploadJournalContent");
            // verify the required parameter 'jobID' is set
            if (jobID == null) throw new HttpApiException(400, "Missing required parameter 'jobID' when calling JournalApi->UploadJournalContent");

            // Upload path is keyed by job id, not sync id. No query parameters are built, so
            // queryParams stays null, the check below is false and this path is used unchanged.
            var localVarPath = "jobs/" + jobID + "/sync/journal";

            // query string
            List<KeyValuePair<string, string>> queryParams = null;

            // header parameters
            Dictionary<string, string> headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"        };
            // A null, empty or whitespace content type falls back to what SelectHeaderContentType
            // picks from application/json. The chosen value is reused on every rebuilt
            // StreamContent.
            if (string.IsNullOrWhiteSpace(contentType))
            {
            	contentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderAccepts);
            }
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderAccept(localVarHttpContentTypes);
            // Accept is set the same way as in the read calls and is independent of the body's
            // Content-Type.
            if (localVarHttpContentType != null) headerParams.Add("Accept", localVarHttpContentType);

            // authentication setting, if any
            IAuthService client = this.Configuration.AuthService;

            // make the HTTP request

            if ((queryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("jobs/" + jobID + "/sync/journal", queryParams);

            // Wraps the provider's current stream. The request delegate captures the variable, not
            // this instance, so when the rebuild callback below assigns a new StreamContent, later
            // sends use it.
            var journalDataStreamContent = new StreamContent(journalData.Stream);
            // HttpContentHeaders validates the value on Add, so a malformed contentType makes this
            // line throw before any request is sent.
            journalDataStreamContent.Headers.Add("Content-Type", contentType);
            // Content-Encoding gzip only labels the body; nothing in this method compresses the
            // stream, so the provider must already supply gzip data when this flag is set.
            if(journalData.IsContentInGzip)
                journalDataStreamContent.Headers.Add("Content-Encoding", "gzip");
            // The finally disposes whichever StreamContent is current when the exchange ends,
            // including one created by the rebuild callback. Earlier instances are disposed by
            // that callback itself.
            try
            {

            // POSTs the captured content. Because the variable is read each time the delegate
            // runs, each send picks up the latest StreamContent.
            System.Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarPathRequest = (httpClient) =>
            {
                // Send the request
                return httpClient.POSTAsync(localVarPath, journalDataStreamContent, cancelToken);
            };




            // An upload produces no result value, so no reader delegate is passed.
            System.Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> localVarPathResultRequest = null;

            HttpExceptionFactory localExceptionFactory = null;
            localExceptionFactory = async (HttpResponseMessage response) =>
            {
                // A 400 is parsed as an Error body regardless of Content-Type, before the JSON
                // check. Other statuses follow the same JSON-or-instance-factory path as the read
                // operations.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // The recorded parameters hold the stream provider object itself, not the
                    // uploaded bytes, together with the job id.
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"journalData", journalData},
                                {"jobID", jobID},
                        }, exceptionModel);
                }
                else if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"journalData", journalData},
                                {"jobID", jobID},
                        }, exceptionModel);
                }
                else
                {
                    // For non-JSON errors other than 400, the instance factory's result gets the
                    // parameters only when it is an HttpApiException.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException apiException)
                        apiException.OperationParameters = new Dictionary<string, object>
                        {
                            {"journalData", journalData},
                            {"jobID", jobID},
                        };

                    return exception;
                }
            };

            // Unlike the read calls, two more arguments follow: true and a callback that rebuilds
            // the request content. PerformExchange decides whether and when to invoke it.
            await Configuration.ApiClient.PerformExchange(localVarPathRequest, response =>
            {
                return this.ResponseChecker("UploadJournalContent", response);
            }, localVarPathResultRequest, queryParams,
            headerParams, client, cancelToken, localExceptionFactory ?? ExceptionFactory, true, async ()  =>
                {
                    // Order matters: the consumed StreamContent is disposed first, then the
                    // provider reinitializes its stream, and only afterwards is journalData.Stream
                    // read, since reinitialization may give it a new stream object.
                    journalDataStreamContent.Dispose();
                    await journalData.ReInitializeStream();
                    // Reassigning the captured variable is what redirects the request delegate and
                    // the finally block to the new content.
                    journalDataStreamContent = new StreamContent(journalData.Stream);
                    // The rebuilt content gets the same Content-Type and, when flagged, the same
                    // gzip Content-Encoding, so every attempt is labelled like the first.
                    journalDataStreamContent.Headers.Add("Content-Type", contentType);
                    if (journalData.IsContentInGzip)
                        journalDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                });


            }
            finally
            {
            // Disposing StreamContent also disposes the stream it wraps, so the provider's current
            // stream is closed once the upload finishes or fails.
            journalDataStreamContent?.Dispose();
            }
            return;
        }

        /// <summary>
        /// Upload journal content. Records in the uploaded file are imported into the database. Only applicable for json_lines and greylist.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="journalData">The data to upload</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task UploadJournalContentAsync(Stream journalData, string jobID, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'journalData' is set
            if (journalData == null) throw new HttpApiException(400, "Missing required parameter 'journalData' when calling JournalApi->UploadJournalContent");
            // verify the required parameter 'jobID' is set
            if (jobID == null) throw new HttpApiException(400, "Missing required parameter 'jobID' when calling JournalApi->UploadJournalContent");

            // Same job-keyed path as the provider overload, with no query parameters, so it is
            // used unchanged.
            var localVarPath = "jobs/" + jobID + "/sync/journal";

            // query string
            List<KeyValuePair<string, string>> queryParams = null;

            // header parameters
            Dictionary<string, string> headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"        };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpHeaderAccepts);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // Accept is added as in the other upload, subject to the same duplicate-key rule for
            // DefaultHeader.
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderAccept(localVarHttpContentTypes);
            if (localVarHttpContentType != null) headerParams.Add("Accept", localVarHttpContentType);

            // authentication setting, if any
            IAuthService client = this.Configuration.AuthService;

            // make the HTTP request

            if ((queryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("jobs/" + jobID + "/sync/journal", queryParams);

            // The caller's stream is wrapped directly, with no Content-Type or Content-Encoding
            // set on the content, unlike the provider overload. Since StreamContent disposes the
            // stream it wraps, the caller's stream is closed by the finally block below.
            var journalDataStreamContent = new StreamContent(journalData);
            try
            {

            // POSTs the single StreamContent built above; this overload never replaces it.
            System.Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarPathRequest = (httpClient) =>
            {
                // Send the request
                return httpClient.POSTAsync(localVarPath, journalDataStreamContent, cancelToken);
            };




            // No result is read from a successful upload, so the reader is null.
            System.Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> localVarPathResultRequest = null;

            HttpExceptionFactory localExceptionFactory = null;
            localExceptionFactory = async (HttpResponseMessage response) =>
            {
                // As in the provider overload, a 400 body is always parsed as an Error model
                // before any Content-Type check.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"journalData", journalData},
                                {"jobID", jobID},
                        }, exceptionModel);
                }
                else if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Other JSON error bodies become Error models, with the caller's Stream object
                    // and job id recorded as parameters.
                    Error exceptionModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                                {"journalData", journalData},
                                {"jobID", jobID},
                        }, exceptionModel);
                }
                else
                {
                    // Non-JSON errors other than 400 use the instance factory, and the parameters
                    // are attached only to an HttpApiException.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException apiException)
                        apiException.OperationParameters = new Dictionary<string, object>
                        {
                            {"journalData", journalData},
                            {"jobID", jobID},
                        };

                    return exception;
                }
            };

            // Passing false and a null callback means, unlike the provider overload, the exchange
            // has no way to obtain fresh content between attempts.
            await Configuration.ApiClient.PerformExchange(localVarPathRequest, response =>
                {
                    return this.ResponseChecker("UploadJournalContent", response);
                }, localVarPathResultRequest, queryParams,
                headerParams, client, cancelToken, localExceptionFactory ?? ExceptionFactory, false, null);

            }
            finally
            {
            // Disposes the content and, with it, the caller's stream, whether the exchange
            // succeeded or threw.
            journalDataStreamContent?.Dispose();
            }
            return;
        }
    }
}
