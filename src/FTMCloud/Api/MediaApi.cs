/*
 * Client wrapper for the media endpoints of a remote HTTP service: deleting, downloading and
 * uploading media files, listing a document's media and reading media info and size. Every
 * operation takes one path: reject a null required identifier with a 400 HttpApiException, build a
 * relative path plus an optional query, copy the default headers and add Accept, then hand a
 * request delegate, a result handler and a per-call exception factory to
 * Configuration.ApiClient.PerformExchange. All operations share Configuration, ResponseChecker and
 * ExceptionFactory, which the constructor fills. Download-style calls return a stream provider
 * instead of a parsed model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Threading;
using System.Threading.Tasks;


using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class MediaApi : IMediaApi
    {
        /// <summary>
        /// Backing field for ExceptionFactory. The initializer gives a factory that returns null
        /// for any response, but the constructor always replaces it with
        /// HttpConfiguration.DefaultExceptionFactory, so this value only lasts until construction
        /// finishes.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public MediaApi(HttpConfiguration configuration = null)
        {
            // A null argument falls back to HttpConfiguration.Default; otherwise the given
            // instance is used as is. Every call on this object then reads its ApiClient, default
            // headers, auth service and client pool from whichever configuration lands here.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;

            // Both hooks are reset to the configuration-wide defaults on every construction, so
            // callers who want other behaviour must set the properties afterwards. The operations
            // read these properties inside their lambdas, when a response arrives, so a later
            // assignment also affects calls already in flight.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through the current Configuration, so replacing the Configuration property
            // later changes the value returned here.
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
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // Guards against multicast delegates: invoking a combined delegate runs every
                // factory but keeps only the last one's result, so more than one entry in the
                // invocation list makes the getter throw InvalidOperationException instead. A null
                // field passes this check and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts any delegate, including a multicast one; the problem only
            // surfaces on the next read of the getter, which each operation performs on its error
            // path.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the Response Checker
        /// </summary>
        /// <value>An instance of the Response Checker</value>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Delete Media file 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job identifier</param>
        /// <param name="mediaId">Api identifier of Media</param>
        /// <param name="typeId">Media type identifier</param>
        public async System.Threading.Tasks.Task DeleteMediaFileAsync (string jobID, long mediaId, int typeId, System.Threading.CancellationToken cancelToken = default(CancellationToken)) {
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling MediaApi->DeleteMediaFile");

            // Identifiers are interpolated in the order job, type, media: jobID "J1", typeId 3 and
            // mediaId 42 give "jobs/J1/media/3/42".
            var localVarPath = $"jobs/{jobID}/media/{typeId}/{mediaId}"; ;

            // Delete sends no query, so this list stays null and the later Count check leaves the
            // path alone.
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // The default headers are copied into a new dictionary so that adding Accept for this
            // call does not change Configuration.DefaultHeader for other calls; Dictionary.Add
            // throws ArgumentException if the defaults already hold an Accept key.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            // SelectHeaderAccept chooses from the JSON list; when it returns null no Accept header
            // is added and the request goes out with the copied defaults only.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The auth service is taken from the configuration at call time and passed to
            // PerformExchange together with the headers.
            IAuthService localVarAuthService = Configuration.AuthService;
            // With a null list the lifted comparison null > 0 is false, so the path built above is
            // kept; this branch only rewrites the path when query pairs exist.
            if (localVarQueryParams?.Count > 0) {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/media/{typeId}/{mediaId}", localVarQueryParams);
            }

            // The request runs under a linked token that cancels when the caller's token does or
            // when the five-minute timer fires, whichever comes first. Both token sources are
            // disposed once the request completes or fails.
            Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {

                var linkCancelToken = cancelToken;
                using (var tokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, tokenSource.Token)) {
                    // linkCancelToken starts as the caller's token and is swapped for the linked
                    // token here; the linked one is what the DELETE request receives.
                    linkCancelToken = cts.Token;

                    try {
                        return await client.DELETEAsync(localVarPath, linkCancelToken);
                    }
                    catch (OperationCanceledException) {
                        // Tells the two cancellation causes apart: if the caller cancelled,
                        // ThrowIfCancellationRequested throws a new exception tied to the caller's
                        // token; if only the five-minute timer fired, this line does nothing and
                        // the original exception is rethrown unchanged.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            // Delete reads no result body, so no handler is supplied.
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

            // Builds the exception for a failed response. A 400 is read as an Error body whatever
            // its content type; any other status with a JSON content type is read the same way;
            // everything else goes to the ExceptionFactory property. Each path records jobID,
            // mediaId and typeId as operation parameters.
            effectiveExceptionFactory = async (response) => {
                HttpStatusCode status = response.StatusCode;

                if (status == System.Net.HttpStatusCode.BadRequest) {
                    // Reading the error body uses the caller's token, not the linked one, so the
                    // five-minute timer does not bound this read.
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["jobID"] = jobID;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    content
                    ); 
                }

                // The media type is lower-cased before IsJsonMime so a header such as
                // Application/JSON still matches; a missing Content-Type header skips this branch
                // and falls through to the shared factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["jobID"] = jobID;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    content
                    ); 
                }

                // The shared factory is read through its property here, so a multicast delegate
                // assigned to ExceptionFactory surfaces as InvalidOperationException at this
                // point, during error handling.
                var exception = await ExceptionFactory(response);

                // The type pattern is false for null and for any exception that is not an
                // HttpApiException, so those are returned without parameters; only
                // HttpApiException instances get the call's arguments attached.
                if (exception is HttpApiException httpApiException) {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["jobID"] = jobID;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    httpApiException.OperationParameters = operationParameters;
                }

                return exception;
            };

            // PerformExchange receives the request delegate, a checker that forwards to
            // ResponseChecker under the name DeleteMediaFile, the null handler, headers, auth
            // service, caller token and the per-call factory. Delete returns nothing, so
            // completing without an exception is its only success signal.
            await Configuration.ApiClient.PerformExchange (
                    transaction,
                    (response) => {
                        return ResponseChecker("DeleteMediaFile", response);
                    },
                    resultHandler,
                    localVarQueryParams,
                    localVarHeaderParams,
                    localVarAuthService,
                    cancelToken,
                    effectiveExceptionFactory ?? ExceptionFactory
                );
        }

        /// <summary>
        /// Download Media file 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">Api identifier of Media</param>
        /// <param name="typeId">Media type identifier</param>
        /// <returns>IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider> DownloadMediaAsync (string syncId, long mediaId, int typeId, System.Threading.CancellationToken cancelToken = default(CancellationToken)) 
            {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->DownloadMedia");

            // Downloads address documents rather than jobs: syncId "D7", typeId 2 and mediaId 10
            // give "documents/D7/media/2/10".
            var localVarPath = $"documents/{syncId}/media/{typeId}/{mediaId}"; ;

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService localVarAuthService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"documents/{syncId}/media/{typeId}/{mediaId}", localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {
                var linkCancelToken = cancelToken;
                // Unlike delete, no five-minute timer is linked in, so only the caller's token can
                // cancel. ResponseHeadersRead lets the request complete once the headers arrive,
                // leaving the body unread on the response.
                return await client.GETAsync(localVarPath, linkCancelToken, HttpCompletionOption.ResponseHeadersRead);
            };

            // Captured by the handler below; it stays null unless the handler runs, and that value
            // is what the method returns.
            Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider resultValue = null;
            // Opens the body as a stream and wraps client, response, stream and
            // Configuration.ClientPool in an HttpClientResponceStreamProvider for the caller to
            // read. It returns false, as the other stream-returning handler does, while handlers
            // that deserialise the body themselves return true.
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = async (client, response) => {
                var stream = await response.Content.ReadAsStreamAsync();
                resultValue = new Sync.JALTALOR.Services.GeneralClient.HttpClientResponceStreamProvider(client, response, stream, Configuration.ClientPool);
                return false;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

            effectiveExceptionFactory = async (response) => {
                HttpStatusCode status = response.StatusCode;

                // A 404 gets the fixed text "Content not found" as its content and the body is
                // never read; other statuses take the JSON or shared-factory paths below. All
                // paths record syncId, mediaId and typeId.
                if (status == System.Net.HttpStatusCode.NotFound) {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    "Content not found"
                    ); ;
                }

                // There is no separate 400 case here: a 400 with a JSON body lands in this branch,
                // while a 400 with another content type goes to the shared factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    content
                    ); 
                }

                var exception = await ExceptionFactory(response);

                if (exception is HttpApiException httpApiException) {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    httpApiException.OperationParameters = operationParameters;
                }

                return exception;
            };

            // Reported to ResponseChecker as DownloadMedia; once this returns, resultValue holds
            // the provider built by the handler, or null if it never ran.
            await Configuration.ApiClient.PerformExchange (
                    transaction,
                    (response) => {
                        return ResponseChecker("DownloadMedia", response);
                    },
                    resultHandler,
                    localVarQueryParams,
                    localVarHeaderParams,
                    localVarAuthService,
                    cancelToken,
                    effectiveExceptionFactory ?? ExceptionFactory
                );

            // Nothing in this method disposes the response or stream wrapped by the returned
            // provider.
            return resultValue;
        }

        /// <summary>
        /// Get document MEDIA Meta list
        /// </summary>
        /// <remarks>
        /// Get document MEDIA Meta list
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document sync ID</param>
        /// <returns>IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider> GetDocumentMediaMetaListAsync (string syncId, string fields = null, System.Threading.CancellationToken cancelToken = default(CancellationToken)) 
            {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->GetDocumentMediaMetaList");

            // Built by concatenation: syncId "D7" gives "documents/D7/medialist".
            var localVarPath = "documents/" + syncId + "/medialist"; ;

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // query params
            localVarQueryParams = new List<KeyValuePair<String, String>>();

            // The list is created empty and fields is the only query parameter; when fields is
            // null the list stays at zero entries and the plain path is used.
            if (fields != null) {
                // Only null is filtered out, so an empty fields string still reaches
                // ParameterToKeyValuePairs, and whatever pairs it returns are appended as they
                // are.
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "fields", fields));
            }

            IAuthService localVarAuthService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) {
                // GeneratePathAndQuery receives the plain path again plus the pairs, and its
                // result replaces the path the request uses.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/medialist", localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {
                var linkCancelToken = cancelToken;
                // Same streaming pattern as the download: no timer, completion once headers
                // arrive, and the body left for the caller through the provider.
                return await client.GETAsync(localVarPath, linkCancelToken, HttpCompletionOption.ResponseHeadersRead);
            };

            Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider resultValue = null;
            // The metadata list comes back as a raw stream provider rather than a parsed model, so
            // reading the body is left to the caller.
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = async (client, response) => {
                var stream = await response.Content.ReadAsStreamAsync();
                resultValue = new Sync.JALTALOR.Services.GeneralClient.HttpClientResponceStreamProvider(client, response, stream, Configuration.ClientPool);
                return false;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

            effectiveExceptionFactory = async (response) => {
                // There is no status-specific branch here: JSON error bodies become
                // HttpApiException with syncId and fields, and everything else goes to the shared
                // factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["fields"] = fields;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    content
                    ); 
                }

                var exception = await ExceptionFactory(response);

                if (exception is HttpApiException httpApiException) {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["fields"] = fields;
                    httpApiException.OperationParameters = operationParameters;
                }

                return exception;
            };

            await Configuration.ApiClient.PerformExchange (
                    transaction,
                    (response) => {
                        // Reported to ResponseChecker as GetDocumentMediaMetaList.
                        return ResponseChecker("GetDocumentMediaMetaList", response);
                    },
                    resultHandler,
                    localVarQueryParams,
                    localVarHeaderParams,
                    localVarAuthService,
                    cancelToken,
                    effectiveExceptionFactory ?? ExceptionFactory
                );

            return resultValue;
        }
        /// <summary>
        /// Returns a list of medias of a document 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document sync identifier</param>
        /// <param name="limit">Limit (optional)</param>
        /// <param name="skip">Skip (optional)</param>
        /// <returns>DocumentMediaListResponse</returns>
        public async System.Threading.Tasks.Task<DocumentMediaListResponse> GetListMediaOfDocumentAsync (string syncId, int? limit = null, int? skip = null, string modifiedSince = null, System.Threading.CancellationToken cancelToken = default(CancellationToken)) {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->GetListMediaOfDocument");

            // syncId "D7" gives "documents/D7/media/list"; the query is appended below when any
            // paging argument is set.
            var localVarPath = "documents/" + syncId + "/media/list"; ;

            List<KeyValuePair<String, String>> localVarQueryParams;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // query params
            localVarQueryParams = new List<KeyValuePair<String, String>>() ;
            // Query pairs are appended in the order limit, skip, modifiedSince, each only when
            // non-null: limit 50 and skip 100 with no modifiedSince give two parameters, and with
            // none set the plain path is used.
            if (limit != null) {
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit));
            }
            if (skip != null) {
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "skip", skip));
            }
            
            if(modifiedSince != null) {
                // modifiedSince goes through as the caller's string, with no parsing or format
                // check here.
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "modifiedSince", modifiedSince));
            }

            IAuthService localVarAuthService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/media/list", localVarQueryParams);
            }

            // This call returns a parsed model, so it uses the five-minute linked timeout and
            // ResponseContentRead: the request waits for the whole body to be buffered before
            // completing.
            Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {

                var linkCancelToken = cancelToken;
                using (var tokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, tokenSource.Token)) {
                    linkCancelToken = cts.Token;

                    try {
                        return await client.GETAsync(localVarPath, linkCancelToken, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException) {
                        // As in delete, a caller cancellation is rethrown against the caller's
                        // token, and a timeout as the original exception.
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            DocumentMediaListResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = async (client, response) => {
                // Deserialises the buffered body into DocumentMediaListResponse with the caller's
                // token and returns true, the value every handler here that consumes the body
                // itself returns.
                resultValue = await response.Content.ReadAsAsync<DocumentMediaListResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

            // Records all four arguments, nulls included, so an error shows which paging values
            // were sent.
            effectiveExceptionFactory = async (response) => {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["limit"] = limit;
                    operationParameters["skip"] = skip;
                    operationParameters["modifiedSince"] = modifiedSince;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    content
                    ); 
                }

                var exception = await ExceptionFactory(response);

                if (exception is HttpApiException httpApiException) {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["limit"] = limit;
                    operationParameters["skip"] = skip;
                    operationParameters["modifiedSince"] = modifiedSince;
                    httpApiException.OperationParameters = operationParameters;
                }

                return exception;
            };

            await Configuration.ApiClient.PerformExchange (
                    transaction,
                    (response) => {
                        // Reported to ResponseChecker as GetListMediaOfDocument; resultValue stays
                        // null if the handler never ran.
                        return ResponseChecker("GetListMediaOfDocument", response);
                    },
                    resultHandler,
                    localVarQueryParams,
                    localVarHeaderParams,
                    localVarAuthService,
                    cancelToken,
                    effectiveExceptionFactory ?? ExceptionFactory
                );

            return resultValue;
        }
        /// <summary>
        /// Get Media metadata by Media id 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document sync Id</param>
        /// <param name="mediaId">Api identifier of Media</param>
        /// <param name="typeId">Media type identifier</param>
        /// <returns>MedialistResponse</returns>
        public async System.Threading.Tasks.Task<MedialistResponse> GetMediaInfoAsync (string syncId, long mediaId, int typeId, System.Threading.CancellationToken cancelToken = default(CancellationToken)) {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->GetMediaInfo");
            
            // Same segments as the download path plus /info: syncId "D7", typeId 2 and mediaId 10
            // give "documents/D7/media/2/10/info".
            var localVarPath = $"documents/{syncId}/media/{typeId}/{mediaId}/info"; ;
            
            List<KeyValuePair<String, String>> localVarQueryParams = null; 
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader); 

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService localVarAuthService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"documents/{syncId}/media/{typeId}/{mediaId}/info", localVarQueryParams);
            }

            // Parsed-model pattern again: five-minute linked timeout and the full body buffered by
            // the request.
            Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {

                var linkCancelToken = cancelToken;
                using (var tokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, tokenSource.Token)) {
                    linkCancelToken = cts.Token;

                    try {
                        return await client.GETAsync(localVarPath, linkCancelToken, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException) {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            MedialistResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = async (client, response) => {
                // The body is deserialised into MedialistResponse and the handler returns true.
                resultValue = await response.Content.ReadAsAsync<MedialistResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

            effectiveExceptionFactory = async (response) => {
                // JSON error bodies and shared-factory exceptions both carry syncId, mediaId and
                // typeId.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    content
                    ); 
                }

                var exception = await ExceptionFactory(response);

                if (exception is HttpApiException httpApiException) {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    operationParameters["mediaId"] = mediaId;
                    operationParameters["typeId"] = typeId;
                    httpApiException.OperationParameters = operationParameters;
                }

                return exception;
            };

            await Configuration.ApiClient.PerformExchange (
                    transaction,
                    (response) => {
                        // Reported to ResponseChecker as GetMediaInfo.
                        return ResponseChecker("GetMediaInfo", response);
                    },
                    resultHandler,
                    localVarQueryParams,
                    localVarHeaderParams,
                    localVarAuthService,
                    cancelToken,
                    effectiveExceptionFactory ?? ExceptionFactory
                );

            return resultValue;
        }
        /// <summary>
        /// Upload Media file 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job identifier</param>
        /// <param name="mediaId">Api identifier of Media</param>
        /// <param name="typeId">Media type identifier</param>
        /// <param name="service">is it invoked by service (optional)</param>
        /// <param name="contentType">content type if known</param>
        public async System.Threading.Tasks.Task UploadMediaFileAsync (IReadableStreamProvider mediaData, string jobID, long mediaId, int typeId, bool? service = null, CancellationToken cancelToken = default(CancellationToken), string contentType = null) 
            {
            // verify the required parameter 'mediaData' is set
            if (mediaData == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaData' when calling MediaApi->UploadMediaFile");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling MediaApi->UploadMediaFile");
            
            // Uploads go to the job route with an upload segment: jobID "J1", typeId 3 and mediaId
            // 42 give "jobs/J1/upload/media/3/42".
            string localVarPath = $"jobs/{jobID}/upload/media/{typeId}/{mediaId}"; ;

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            
            String[] localVarHttpContentTypes = new String[] {
                "application/octet-stream"
            };
            // A caller-supplied contentType wins; null, empty or whitespace falls back to the
            // value selected from the octet-stream list, and that value is used for the first body
            // and for any rebuilt one.
            if (string.IsNullOrWhiteSpace(contentType)) {
                contentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            }

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // query params
            localVarQueryParams = new List<KeyValuePair<String, String>>();

            if (service != null) {
                // service is the only query parameter; false still reaches
                // ParameterToKeyValuePairs, since only null is skipped.
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "service", service));
            }

            IAuthService localVarAuthService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/upload/media/{typeId}/{mediaId}", localVarQueryParams);
            }

            // Declared outside the try so the finally block can dispose whichever body is current,
            // including one created by the rebuild callback.
            StreamContent mediaDataStreamContent = null;
            try {
                // Wraps the provider's current stream with a buffer of 1024 * 1024 = 1,048,576
                // bytes.
                mediaDataStreamContent = new StreamContent(mediaData.Stream, 1024 * 1024);
                mediaDataStreamContent.Headers.Add("Content-Type", contentType);
                // When the provider reports its data as already gzip-compressed, Content-Encoding:
                // gzip is declared and the bytes go out as they are; nothing is compressed here.
                if (mediaData.IsContentInGzip) {
                    mediaDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                }

                // The lambda captures the variable mediaDataStreamContent, not its current value,
                // so after the rebuild callback assigns new content, the next run of this delegate
                // posts the new content. No timer is linked, so only the caller's token can cancel
                // an upload.
                Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {

                    var linkCancelToken = cancelToken;

                    return await client.POSTAsync(localVarPath, mediaDataStreamContent, linkCancelToken);
                };

                // Upload reads no response body, so no handler is supplied.
                Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = null;

                Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

                // Same three-way mapping as delete: a 400 or a JSON body is read as Error,
                // anything else goes to the shared factory. The recorded parameters include the
                // mediaData provider object itself next to the identifiers and service.
                effectiveExceptionFactory = async (response) => {
                    HttpStatusCode status = response.StatusCode;

                    if (status == System.Net.HttpStatusCode.BadRequest) {
                        var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["mediaData"] = mediaData;
                        operationParameters["jobID"] = jobID;
                        operationParameters["mediaId"] = mediaId;
                        operationParameters["typeId"] = typeId;
                        operationParameters["service"] = service;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        operationParameters, 
                        content
                        ); 
                    }

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                        var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["mediaData"] = mediaData;
                        operationParameters["jobID"] = jobID;
                        operationParameters["mediaId"] = mediaId;
                        operationParameters["typeId"] = typeId;
                        operationParameters["service"] = service;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        operationParameters, 
                        content
                        ); 
                    }

                    var exception = await ExceptionFactory(response);

                    if (exception is HttpApiException httpApiException) {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["mediaData"] = mediaData;
                        operationParameters["jobID"] = jobID;
                        operationParameters["mediaId"] = mediaId;
                        operationParameters["typeId"] = typeId;
                        operationParameters["service"] = service;
                        httpApiException.OperationParameters = operationParameters;
                    }

                    return exception;
                };

                // Besides the usual arguments, this overload passes true and a rebuild callback,
                // while the Stream overload passes false and none, so only this overload gives
                // PerformExchange a way to produce a fresh body.
                await Configuration.ApiClient.PerformExchange (
                    transaction,
                    (response) =>
                    {
                        return ResponseChecker("UploadMediaFile", response);
                    },
                    resultHandler,
                    localVarQueryParams,
                    localVarHeaderParams,
                    localVarAuthService,
                    cancelToken,
                    effectiveExceptionFactory ?? ExceptionFactory,
                    true,
                    async () => {
                        // Disposes the spent content first, asks the provider to reinitialise its
                        // stream, then wraps the new stream with the same buffer size,
                        // Content-Type and, if needed, gzip header. Because the local is
                        // reassigned, both the request delegate and the finally block see the new
                        // content.
                        mediaDataStreamContent.Dispose();
                        await mediaData.ReInitializeStream();
                        mediaDataStreamContent = new StreamContent(mediaData.Stream, 1024 * 1024);
                        mediaDataStreamContent.Headers.Add("Content-Type", contentType);
                        if (mediaData.IsContentInGzip) {
                            mediaDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                        }
                    });
            }
            finally {
                // Disposes the last content built, whether the exchange succeeded or threw;
                // disposing StreamContent also disposes the stream it wraps, so the provider's
                // current stream is closed after this call.
                mediaDataStreamContent?.Dispose();
            }
        }

        /// <summary>
        /// Upload Media file 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job identifier</param>
        /// <param name="mediaId">Api identifier of Media</param>
        /// <param name="typeId">Media type identifier</param>
        /// <param name="service">is it invoked by service (optional)</param>
        public async System.Threading.Tasks.Task UploadMediaFileAsync (Stream mediaData, string jobID, long mediaId, int typeId, bool? service = null, CancellationToken cancelToken = default(CancellationToken)) 
            {
            // verify the required parameter 'mediaData' is set
            if (mediaData == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaData' when calling MediaApi->UploadMediaFile");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling MediaApi->UploadMediaFile");
            
            // Same upload route as the provider overload: jobID "J1", typeId 3 and mediaId 42 give
            // "jobs/J1/upload/media/3/42".
            string localVarPath = $"jobs/{jobID}/upload/media/{typeId}/{mediaId}"; ;

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            
            String[] localVarHttpContentTypes = new String[] {
                    "application/octet-stream"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // query params
            localVarQueryParams = new List<KeyValuePair<String, String>>();

            // As in the other overload, service is the only query parameter and only null is
            // skipped.
            if (service != null) {
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "service", service));
            }

            IAuthService localVarAuthService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/upload/media/{typeId}/{mediaId}", localVarQueryParams);
            }

            // Declared outside the try so the finally block can dispose it even if building or
            // sending the request throws.
            StreamContent mediaDataStreamContent = null;
            try {
                 // Wraps the caller's stream directly with a 1 MiB buffer; this overload sets no
                 // Content-Type or Content-Encoding header on the content.
                 mediaDataStreamContent = new StreamContent(mediaData, 1024 * 1024);

                // No timer is linked, and since the variable is never reassigned in this overload,
                // every run of this delegate posts the same content object.
                Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {

                    var linkCancelToken = cancelToken;

                    return await client.POSTAsync(localVarPath, mediaDataStreamContent, linkCancelToken);
                };

                Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = null;

                Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

                // Same mapping as the provider overload, with the raw Stream recorded as mediaData
                // next to the identifiers and service.
                effectiveExceptionFactory = async (response) => {
                    HttpStatusCode status = response.StatusCode;

                    if (status == System.Net.HttpStatusCode.BadRequest) {
                        var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["mediaData"] = mediaData;
                        operationParameters["jobID"] = jobID;
                        operationParameters["mediaId"] = mediaId;
                        operationParameters["typeId"] = typeId;
                        operationParameters["service"] = service;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        operationParameters, 
                        content
                        ); 
                    }

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                        var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["mediaData"] = mediaData;
                        operationParameters["jobID"] = jobID;
                        operationParameters["mediaId"] = mediaId;
                        operationParameters["typeId"] = typeId;
                        operationParameters["service"] = service;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        operationParameters, 
                        content
                        ); 
                    }

                    var exception = await ExceptionFactory(response);

                    if (exception is HttpApiException httpApiException) {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["mediaData"] = mediaData;
                        operationParameters["jobID"] = jobID;
                        operationParameters["mediaId"] = mediaId;
                        operationParameters["typeId"] = typeId;
                        operationParameters["service"] = service;
                        httpApiException.OperationParameters = operationParameters;
                    }

                    return exception;
                };

                // Passes false and no rebuild callback, so this method offers PerformExchange no
                // way to produce a fresh body once the stream has been read.
                await Configuration.ApiClient.PerformExchange (
                        transaction,
                        (response) => {
                            return ResponseChecker("UploadMediaFile", response);
                        },
                        resultHandler,
                        localVarQueryParams,
                        localVarHeaderParams,
                        localVarAuthService,
                        cancelToken,
                        effectiveExceptionFactory ?? ExceptionFactory,
                        false
                    );
            }
            finally {
                // Disposing the content also disposes the caller's stream, so the stream passed in
                // is closed once this method returns or throws.
                mediaDataStreamContent?.Dispose();
            }
        }

        /// <summary>
        /// Get document media size
        /// </summary>
        /// <remarks>
        /// Get document media size
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document sync ID</param>
        /// <returns>WebUIDocumentGetMediaSizeResponse</returns>
        public async System.Threading.Tasks.Task<WebUIDocumentGetMediaSizeResponse> WebUIGetDocumentMediaSizeAsync (string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken)) {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->WebUIGetDocumentMediaSize");
            
            // syncId "D7" gives "documents/D7/mediasize"; no query is ever added, so the path
            // stays as built.
            var localVarPath = "documents/" + syncId + "/mediasize"; ;
            
            List<KeyValuePair<String, String>> localVarQueryParams = null; 
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader); 

            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService localVarAuthService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/mediasize", localVarQueryParams);
            }

            // Parsed-model pattern: five-minute linked timeout, with caller cancellation and
            // timeout told apart as in the other timed calls.
            Func<HttpClient, Task<HttpResponseMessage>> transaction = async (client) => {

                var linkCancelToken = cancelToken;
                using (var tokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, tokenSource.Token)) {
                    linkCancelToken = cts.Token;

                    try {
                        return await client.GETAsync(localVarPath, linkCancelToken, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException) {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };

            WebUIDocumentGetMediaSizeResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultHandler = async (client, response) => {
                // Deserialises the buffered body into WebUIDocumentGetMediaSizeResponse and
                // returns true.
                resultValue = await response.Content.ReadAsAsync<WebUIDocumentGetMediaSizeResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory effectiveExceptionFactory = null;

            effectiveExceptionFactory = async (response) => {
                // Only syncId is recorded; JSON error bodies become HttpApiException directly, and
                // other responses go to the shared factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                    $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                    operationParameters, 
                    content
                    ); 
                }

                var exception = await ExceptionFactory(response);

                if (exception is HttpApiException httpApiException) {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["syncId"] = syncId;
                    httpApiException.OperationParameters = operationParameters;
                }

                return exception;
            };

            await Configuration.ApiClient.PerformExchange (
                    transaction,
                    (response) => {
                        // Reported to ResponseChecker as WebUIGetDocumentMediaSize.
                        return ResponseChecker("WebUIGetDocumentMediaSize", response);
                    },
                    resultHandler,
                    localVarQueryParams,
                    localVarHeaderParams,
                    localVarAuthService,
                    cancelToken,
                    effectiveExceptionFactory ?? ExceptionFactory
                );

            // Null when the handler did not run; otherwise the deserialised size response.
            return resultValue;
        }
    }
}
