/*
 * Wraps the remote document endpoints: a size check, create, delete, get, home person picture and
 * list. Each async method builds a relative path (query string only for the size check) and copies
 * the configuration's default headers, adding Accept when one is selected. It then hands a
 * requestor delegate, an optional response handler and a per-call exception factory to
 * Configuration.ApiClient.PerformExchange. Where a result is returned, the handler reads the body
 * into a local that the method returns after the exchange. Each per-call factory turns error
 * responses into HttpApiException carrying the call's arguments, and otherwise defers to the
 * instance ExceptionFactory.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DocumentsApi : IDocumentsApi
    {
        /// <summary>
        /// The initial lambda yields no exception for any response. The constructor always
        /// overwrites it through the ExceptionFactory setter, so this value is only seen before
        /// construction finishes.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) =>
        {
            return null;
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public DocumentsApi(HttpConfiguration configuration = null)
        {
            // A null or omitted configuration falls back to HttpConfiguration.Default; the other
            // members read Configuration on every call, so later reassignment takes effect on the
            // next request.
            if (configuration == null)
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // The checker and factory come from HttpConfiguration's static defaults, not from the
            // configuration passed in, so a custom configuration does not change them.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            this.ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Read from the current Configuration on each call, so it follows any later
            // reassignment of that property.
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
            // Every per-call exception factory below reads this getter when it falls back, so the
            // check runs on each error path, not on assignment.
            get
            {
                // Invoking a multicast delegate with a return value yields only the last target's
                // result. The getter therefore refuses such a value with InvalidOperationException
                // instead of silently dropping exceptions from earlier targets.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }

                return _exceptionFactory;
            }
            // No validation on set; a multicast value is stored and only rejected when read.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the Response evaluator method.
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Returns if the document is too large or not.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="documentSize">Size of the database document (optional)</param>
        /// <param name="mediaSize">Size of the media database document (optional)</param>
        /// <param name="totalRecordCount">Total record count of the document (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task CanCreateSyncDocumentAsync(long? documentSize = default(long?), long? mediaSize = default(long?), long? totalRecordCount = default(long?), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            // Relative path; the query string is appended further down only when at least one size
            // argument is given.
            var localVarPath = "documents/cancreate";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // create a dictionary of all the header parameters to be used
            var localVarHttpHeaders = new Dictionary<string, string>(Configuration.DefaultHeader);
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(new String[] { "application/json" });
            if (localVarHttpHeaderAccept != null)
            {
                localVarHttpHeaders.Add("Accept", localVarHttpHeaderAccept);
            }
            // The list starts empty rather than null so that omitted arguments simply leave it
            // with a count of zero.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            // Each size is added only when it has a value. Example: documentSize 1000 with the
            // other two null adds pairs for documentSize alone, and the query carries no mediaSize
            // or totalRecordCount key.
            if (documentSize != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "documentSize", documentSize));

            if (mediaSize != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "mediaSize", mediaSize));

            if (totalRecordCount != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "totalRecordCount", totalRecordCount));

            // The auth service is passed through to PerformExchange unchanged.
            var authService = Configuration.AuthService;
            // With no sizes supplied the list has zero entries and the path stays
            // "documents/cancreate"; otherwise the query pairs are appended to it.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            // The lambda captures the variable localVarPath, and it is created after the query has
            // been appended, so the request uses the full path and query.
            Func<HttpClient, Task<HttpResponseMessage>> requestor = client => client.GETAsync(localVarPath, cancelToken);
            // No handler is given, so a successful response body is never read; the method just
            // completes or throws.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handler = null;
            // Branches are tried in order: status 400, then status 429, then any JSON content
            // type, then the instance factory. The first two match on status alone, so a 400 or
            // 429 body is read as Error whatever its content type.
            HttpExceptionFactory exceptionFactory = async (response) =>
            {
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    // The error body read honours the caller's cancellation token.
                    var errorObject = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["documentSize"] = documentSize;
                    parameters["mediaSize"] = mediaSize;
                    parameters["totalRecordCount"] = totalRecordCount;
                    // RequestMessage may be null, in which case the message simply omits the URI.
                    // The parameters dictionary records the three sizes, including nulls, so the
                    // exception shows what the call was made with.
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, errorObject);
                }
                // 429 is compared as a plain integer; its body and parameters are handled exactly
                // like the 400 branch.
                if ((int)response.StatusCode == 429)
                {
                    var errorObject = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["documentSize"] = documentSize;
                    parameters["mediaSize"] = mediaSize;
                    parameters["totalRecordCount"] = totalRecordCount;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, errorObject);
                }
                // Non-binary response
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["documentSize"] = documentSize;
                    parameters["mediaSize"] = mediaSize;
                    parameters["totalRecordCount"] = totalRecordCount;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, content);
                }
                // Falls back to the instance factory through the getter, which throws
                // InvalidOperationException if it holds a multicast delegate.
                var exception = await ExceptionFactory.Invoke(response);
                // Only an HttpApiException gets this call's arguments attached. Any other
                // exception type, or null, is returned unchanged.
                if (exception is HttpApiException)
                {
                    var casted = exception as HttpApiException;
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["documentSize"] = documentSize;
                    parameters["mediaSize"] = mediaSize;
                    parameters["totalRecordCount"] = totalRecordCount;
                    casted.OperationParameters = parameters;
                }
                return exception;
            };
            // exceptionFactory was just assigned, so the ?? operand never selects the instance
            // factory here; that fallback happens inside the lambda. The operation name lets one
            // shared ResponseChecker tell calls apart.
            await Configuration.ApiClient.PerformExchange(requestor, response => ResponseChecker.Invoke("CanCreateSyncDocument", response), handler, localVarQueryParams, localVarHttpHeaders, authService, cancelToken, exceptionFactory ?? ExceptionFactory);
        }

        /// <summary>
        /// Create a SYNC document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DocumentResponse</returns>
        public async System.Threading.Tasks.Task<DocumentResponse> CreateSyncDocumentAsync(DocumentRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling DocumentsApi->CreateSyncDocument");

            // The null check above throws HttpApiException with code 400 locally, before any
            // headers are built or any request is sent.
            var localVarPath = "documents";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // create a dictionary of all the header parameters to be used
            var localVarHttpHeaders = new Dictionary<string, string>(Configuration.DefaultHeader);
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(new String[] { "application/json" });
            if (localVarHttpHeaderAccept != null)
            {
                localVarHttpHeaders.Add("Accept", localVarHttpHeaderAccept);
            }

            var authService = Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            // The body object is handed to POSTAsync as is; no query parameters are ever added, so
            // the path stays "documents".
            Func<HttpClient, Task<HttpResponseMessage>> requestor = client => client.POSTAsync(localVarPath, body, cancelToken);

            // The handler assigns this captured local. If the handler never runs, the method
            // returns the type's default value.
            DocumentResponse resultValue = default(DocumentResponse);
            // The handler reads the whole success body as DocumentResponse using the caller's
            // token.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handler = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<DocumentResponse>(cancelToken);
                return true;
            };

            // Unlike the size check there is no 429 branch. A 429 with a JSON body is still caught
            // by the JSON branch; otherwise it reaches the instance factory.
            HttpExceptionFactory exceptionFactory = async (response) =>
            {
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorObject = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    // The parameters dictionary holds a reference to the same request object the
                    // caller passed, not a snapshot.
                    parameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, errorObject);
                }
                // Non-binary response
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, content);
                }
                var exception = await ExceptionFactory.Invoke(response);
                if (exception is HttpApiException)
                {
                    var casted = exception as HttpApiException;
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["body"] = body;
                    casted.OperationParameters = parameters;
                }
                return exception;
            };
            await Configuration.ApiClient.PerformExchange(requestor, response => ResponseChecker.Invoke("CreateSyncDocument", response), handler, localVarQueryParams, localVarHttpHeaders, authService, cancelToken, exceptionFactory ?? ExceptionFactory);
            // Returns whatever the handler stored during PerformExchange.
            return resultValue;
        }

        /// <summary>
        /// Delete a document, by syncId
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document ID</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task DeleteDocumentAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentsApi->DeleteDocument");

            // The null check does not reject an empty string; an empty syncId gives the path
            // "documents/".
            var localVarPath = "documents/" + syncId;

            // The query list stays null, so the ?.Count > 0 test below is false and the path is
            // left as built.
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // create a dictionary of all the header parameters to be used
            var localVarHttpHeaders = new Dictionary<string, string>(Configuration.DefaultHeader);
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(new String[] { "application/json" });
            if (localVarHttpHeaderAccept != null)
            {
                localVarHttpHeaders.Add("Accept", localVarHttpHeaderAccept);
            }

            var authService = Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            Func<HttpClient, Task<HttpResponseMessage>> requestor = client => client.DELETEAsync(localVarPath, cancelToken);
            // No handler: a successful delete returns no result and its body is not read.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handler = null;
            // No status-specific branches: a JSON error body becomes an HttpApiException with
            // syncId, and anything else goes to the instance factory.
            HttpExceptionFactory exceptionFactory = async (response) =>
            {
                // Non-binary response
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["syncId"] = syncId;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, content);
                }
                var exception = await ExceptionFactory.Invoke(response);
                if (exception is HttpApiException)
                {
                    var casted = exception as HttpApiException;
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["syncId"] = syncId;
                    casted.OperationParameters = parameters;
                }
                return exception;
            };
            await Configuration.ApiClient.PerformExchange(requestor, response => ResponseChecker.Invoke("DeleteDocument", response), handler, localVarQueryParams, localVarHttpHeaders, authService, cancelToken, exceptionFactory ?? ExceptionFactory);
        }

        /// <summary>
        /// Get a document, by syncId
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document ID</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DocumentGetResponse</returns>
        public async System.Threading.Tasks.Task<DocumentGetResponse> GetDocumentAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentsApi->GetDocument");

            // Same path as DeleteDocumentAsync; only the HTTP verb differs.
            var localVarPath = "documents/" + syncId;

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // create a dictionary of all the header parameters to be used
            var localVarHttpHeaders = new Dictionary<string, string>(Configuration.DefaultHeader);
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(new String[] { "application/json" });
            if (localVarHttpHeaderAccept != null)
            {
                localVarHttpHeaders.Add("Accept", localVarHttpHeaderAccept);
            }

            var authService = Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            Func<HttpClient, Task<HttpResponseMessage>> requestor = client => client.GETAsync(localVarPath, cancelToken);

            DocumentGetResponse resultValue = default(DocumentGetResponse);
            // Deserializes the success body as DocumentGetResponse into the captured local
            // returned below.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handler = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<DocumentGetResponse>(cancelToken);
                return true;
            };

            // Same error mapping as DeleteDocumentAsync, recording only syncId.
            HttpExceptionFactory exceptionFactory = async (response) =>
            {
                // Non-binary response
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["syncId"] = syncId;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, content);
                }
                var exception = await ExceptionFactory.Invoke(response);
                if (exception is HttpApiException)
                {
                    var casted = exception as HttpApiException;
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["syncId"] = syncId;
                    casted.OperationParameters = parameters;
                }
                return exception;
            };
            await Configuration.ApiClient.PerformExchange(requestor, response => ResponseChecker.Invoke("GetDocument", response), handler, localVarQueryParams, localVarHttpHeaders, authService, cancelToken, exceptionFactory ?? ExceptionFactory);
            // Holds the handler's value, or the default if the handler did not run.
            return resultValue;
        }

        /// <summary>
        /// Get a document's home person picture, by syncId
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document ID</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DocumentGetHomePersonPictureResponse</returns>
        public async System.Threading.Tasks.Task<DocumentGetHomePersonPictureResponse> GetDocumentHomePersonPictureAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentsApi->GetDocumentHomePersonPicture");

            // Sub-resource of the document path; an empty syncId gives
            // "documents//homepersonpicture".
            var localVarPath = "documents/" + syncId + "/homepersonpicture";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // create a dictionary of all the header parameters to be used
            var localVarHttpHeaders = new Dictionary<string, string>(Configuration.DefaultHeader);
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(new String[] { "application/json" });
            if (localVarHttpHeaderAccept != null)
            {
                localVarHttpHeaders.Add("Accept", localVarHttpHeaderAccept);
            }

            var authService = Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            // Unlike the other calls, the GET here is bounded to five minutes in addition to the
            // caller's token.
            Func<HttpClient, Task<HttpResponseMessage>> requestor = async (client) =>
            {
                // Fresh sources are created each time the requestor runs, so each invocation gets
                // its own five-minute limit. Both are disposed once the awaited GET finishes or
                // throws.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    try
                    {
                        // The linked token fires when either the caller cancels or the five
                        // minutes elapse. The handler below reads the body with cancelToken alone,
                        // so that read is outside the time limit.
                        return await client.GETAsync(localVarPath, linkedCts.Token);
                    }
                    catch (OperationCanceledException) // catch cancellation
                    {
                        // If the caller cancelled, this throws OperationCanceledException tied to
                        // the caller's token. Example: the caller never cancels but no response
                        // arrives within five minutes, so this line does nothing and the original
                        // exception is rethrown.
                        cancelToken.ThrowIfCancellationRequested(); // throw approriate exception
                        // A bare throw keeps the original exception and stack trace for the
                        // timeout case, so callers can tell a timeout from their own cancellation
                        // by checking their token.
                        throw; // any uncatched canceled state should rethrow.
                    }
            };

            DocumentGetHomePersonPictureResponse resultValue = default(DocumentGetHomePersonPictureResponse);
            Func<HttpClient, HttpResponseMessage, Task<bool>> handler = async (client, response) =>
            {
                // Deserializes the success body as DocumentGetHomePersonPictureResponse into the
                // captured local.
                resultValue = await response.Content.ReadAsAsync<DocumentGetHomePersonPictureResponse>(cancelToken);
                return true;
            };

            // Same mapping as GetDocumentAsync: a JSON error body becomes an HttpApiException
            // tagged with syncId.
            HttpExceptionFactory exceptionFactory = async (response) =>
            {
                // Non-binary response
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["syncId"] = syncId;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", parameters, content);
                }
                var exception = await ExceptionFactory.Invoke(response);
                if (exception is HttpApiException)
                {
                    var casted = exception as HttpApiException;
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>();
                    parameters["syncId"] = syncId;
                    casted.OperationParameters = parameters;
                }
                return exception;
            };
            await Configuration.ApiClient.PerformExchange(requestor, response => ResponseChecker.Invoke("GetDocumentHomePersonPicture", response), handler, localVarQueryParams, localVarHttpHeaders, authService, cancelToken, exceptionFactory ?? ExceptionFactory);
            return resultValue;
        }

        /// <summary>
        /// Get list of documents
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DocumentsListResponse</returns>
        public async System.Threading.Tasks.Task<DocumentsListResponse> GetListOfDocumentsAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            // Same relative path as CreateSyncDocumentAsync; the verb distinguishes listing from
            // creating.
            var localVarPath = "documents";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // create a dictionary of all the header parameters to be used
            var localVarHttpHeaders = new Dictionary<string, string>(Configuration.DefaultHeader);
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(new String[] { "application/json" });
            if (localVarHttpHeaderAccept != null)
            {
                localVarHttpHeaders.Add("Accept", localVarHttpHeaderAccept);
            }

            var authService = Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            Func<HttpClient, Task<HttpResponseMessage>> requestor = client => client.GETAsync(localVarPath, cancelToken);

            DocumentsListResponse resultValue = default(DocumentsListResponse);
            // Reads the success body as DocumentsListResponse into the local returned after the
            // exchange.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handler = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<DocumentsListResponse>(cancelToken);
                return true;
            };

            // The method takes no arguments, so no parameters dictionary is built on either path.
            HttpExceptionFactory exceptionFactory = async (response) =>
            {
                // Non-binary response
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var content = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // Uses the constructor overload without parameters, so the exception carries
                    // only the status, message and parsed Error.
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", content);
                }
                // The instance factory's result is returned unchanged; OperationParameters is not
                // touched here.
                return await ExceptionFactory.Invoke(response);
            };
            await Configuration.ApiClient.PerformExchange(requestor, response => ResponseChecker.Invoke("GetListOfDocuments", response), handler, localVarQueryParams, localVarHttpHeaders, authService, cancelToken, exceptionFactory ?? ExceptionFactory);
            // Holds the handler's value, or the default if the handler never ran.
            return resultValue;
        }
    }
}
