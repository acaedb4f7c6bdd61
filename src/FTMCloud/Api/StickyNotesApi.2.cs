/*
 * Wraps the sticky-note endpoints of a remote HTTP service as async methods. Each method builds a
 * relative path under "documents/{syncId}/sticky-notes", a header set copied from the
 * configuration's defaults, a request delegate and two callbacks, then hands them all to
 * Configuration.ApiClient.PerformExchange. The success callback deserializes the JSON body into a
 * captured result variable. A per-call exception factory turns failed responses into
 * HttpApiException carrying the call's inputs, and falls back to the instance-wide
 * ExceptionFactory. Configuration, ResponseChecker and ExceptionFactory are public and settable,
 * and each request reads them while it runs, so changes made to them apply to later calls.
 */
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.FTMCloud.Api
{
    ///<summary>
    ///Create a StickyNotesApi instance based on HttpConfiguration
    ///</summary>
    ///<param name="configuration">an instance of HttpConfiguration</param>
    public class StickyNotesApi : IStickyNotesApi
    {
        /// <summary>
        /// Starts as a factory that yields null, but the constructor replaces it through the
        /// ExceptionFactory setter with HttpConfiguration.DefaultExceptionFactory, so requests made
        /// on a constructed instance do not see this initial value.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory((response) => null);

        /// <summary>
        /// The configuration is optional. Passing nothing or null makes every request use
        /// HttpConfiguration.Default for its base path, default headers, client and auth service.
        /// </summary>
        public StickyNotesApi(HttpConfiguration configuration = null)
        {
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;

            // The checker and the factory come from static defaults on HttpConfiguration, not from
            // the configuration passed in. Two instances built with different configurations
            // therefore start with the same checker and factory until a caller sets them.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through the Configuration property on each call, so replacing Configuration
            // later changes the returned path. If Configuration has been set to null, this throws
            // NullReferenceException.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the HttpConfiguration</value>
        public HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate combined from several handlers would run all of them but hand back
                // only the last one's result, so the getter refuses any invocation list longer
                // than one. A null field passes this check and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter stores any value, including null or a combined delegate, without checking
            // it. A combined delegate is rejected only when it is next read, which for the request
            // methods happens inside their per-call factory while a failed response is being
            // handled.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the ResponseChecker
        /// </summary>
        public System.Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        public async Task<StickyNotesCreateManyResponse> CreateStickyNotesBulkAsync(string syncId, StickyNotesCreateManyRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->CreateStickyNotesBulk");
            // verify the required parameter 'body' is set
            if (body == null) throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->CreateStickyNotesBulk");

            // The null checks above throw their 400 exceptions before any header or network work
            // starts. An empty syncId still passes them. syncId is inserted as given, so "d1"
            // yields the relative path "documents/d1/sticky-notes/createMany", with no leading
            // slash.
            var localVarPath = "documents/" + syncId + "/sticky-notes/createMany";

            // This is always null here, so the query-string branch below never runs, and
            // PerformExchange receives null for its query parameters.
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copies the configured default headers into a new dictionary, so adding Accept for
            // this call leaves Configuration.DefaultHeader unchanged for other calls. If the
            // defaults already hold the exact key "Accept", the Add below throws
            // ArgumentException.
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            // SelectHeaderAccept chooses from the accepted types listed above. Only a non-null
            // choice becomes an Accept header; otherwise the request carries just the copied
            // defaults.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Read once, before the exchange. The auth service passed along is the one on
            // Configuration at this moment, even if Configuration is replaced while the request is
            // in flight.
            IAuthService authService = this.Configuration.AuthService;

            // With localVarQueryParams null, the null-conditional Count yields null and the
            // comparison null > 0 is false, so this branch is skipped. If parameters were
            // collected, the path would be rebuilt from the same segments plus a query string.
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sticky-notes/createMany", localVarQueryParams);
            }

            // make the HTTP request
            Func<HttpClient, Task<HttpResponseMessage>> localVarResponseFunc = (HttpClient client) => client.POSTAsync(localVarPath, body, cancelToken);

            // Object to be returned. Will be assigned when deserializing the response
            StickyNotesCreateManyResponse localVarResultValue = null;

            // To be invoked AFTER validating the response has the desired content-type.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> handleSuccessResponseContent = async (HttpClient client, HttpResponseMessage response) =>
            {
                // Writes the captured local that the method returns after PerformExchange
                // completes. If this callback is never invoked, the method returns null.
                localVarResultValue = await response.Content.ReadAsAsync<StickyNotesCreateManyResponse>(cancelToken);
                // Returns true only after the body has been parsed into a
                // StickyNotesCreateManyResponse.
                return true;
            };

            // Built fresh for every call, so the factory closes over this call's syncId and body
            // and can attach them to the exception it produces.
            HttpExceptionFactory wrappedExceptionFactory = null;
            wrappedExceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    // A 404 is tested first and ends here, so for this operation an error body on
                    // a 404 is never read. The exception carries the fixed detail "Content not
                    // found" instead of a parsed Error.
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Records the call's arguments under their parameter names, so code that
                        // catches the exception can see which document and request failed.
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        // Example message: a 404 on a request whose URI is U reads "Error calling
                        // U. Status NotFound", because the status enum is formatted by name. With
                        // no RequestMessage, the URI part is empty, giving "Error calling . Status
                        // NotFound".
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, "Content not found");
                    }

                    // Only responses that declare a content type reach the JSON test. The media
                    // type is lowercased first, so IsJsonMime sees "application/json" even when
                    // the server sent "Application/JSON".
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        // The error body is parsed as the Error model and attached whole to the
                        // exception, while the status is kept as its number, for example 400 for
                        // BadRequest.
                        var responseData = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, responseData);
                    }

                    // Failures that are neither 404 nor JSON go to the instance-wide factory, read
                    // through the property at this moment. Its multicast check applies here, and a
                    // factory set after this request started is the one used.
                    var exception = await ExceptionFactory(response);
                    // Only an HttpApiException gets this call's arguments attached. Any other
                    // exception type, or null, from the instance factory is passed on unchanged.
                    if (exception is HttpApiException realException)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        // Replaces whatever OperationParameters the instance factory put on the
                        // exception with this call's syncId and body.
                        realException.OperationParameters = operationParameters;
                    }
                    // May be null when the instance factory produced no exception.
                    return exception;
                }
            );

            // Hands the request delegate, the checker, the success callback, the headers, the auth
            // service and the per-call factory to the client held by Configuration at this moment.
            // That client decides when each callback runs.
            await Configuration.ApiClient.PerformExchange(
                localVarResponseFunc,
                (response) =>
                {
                    // The operation name "CreateStickyNotesBulk" lets one checker treat endpoints
                    // differently. ResponseChecker is read when this lambda runs, so a checker set
                    // to null would throw NullReferenceException here.
                    return ResponseChecker("CreateStickyNotesBulk", response);
                },
                handleSuccessResponseContent,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                wrappedExceptionFactory ?? ExceptionFactory,
                retryOnBadAuth: true);

            // Null unless the success callback ran, and also null if the JSON body itself was
            // null.
            return localVarResultValue;
        }

        /// <summary>
        /// V3, Returns all hints for sticky notes for this document that are grouped by person
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">document id</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        public async Task<StickyNoteGetHintsResponse> GetHintsForStickyNotesByPersonAsync(string syncId, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->GetHintsForStickyNotesByPerson");

            // Only syncId is required. For syncId "d1" the request goes to
            // "documents/d1/sticky-notes/hints", with no body and no query string.
            var localVarPath = "documents/" + syncId + "/sticky-notes/hints";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Each call gets its own header dictionary, so concurrent calls on one instance
            // neither share nor overwrite each other's header state.
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = this.Configuration.AuthService;

            // Skipped for the same reason as in the bulk create: this method never collects query
            // parameters.
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sticky-notes/hints", localVarQueryParams);
            }

            // make the HTTP request
            Func<HttpClient, Task<HttpResponseMessage>> localVarResponseFunc = (HttpClient client) => client.GETAsync(localVarPath, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

            // Object to be returned. Will be assigned when deserializing the response
            StickyNoteGetHintsResponse localVarResultValue = null;

            // To be invoked AFTER validating the response has the desired content-type.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> handleSuccessResponseContent = async (HttpClient client, HttpResponseMessage response) =>
            {
                // Parses the whole body as a StickyNoteGetHintsResponse into the captured result.
                localVarResultValue = await response.Content.ReadAsAsync<StickyNoteGetHintsResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory wrappedExceptionFactory = null;
            // Unlike the create, remove and upload methods, this factory has no 404 branch. A 404
            // with a JSON body is reported with its parsed Error, and a 404 without one falls
            // through to the instance factory.
            wrappedExceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var responseData = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                        };
                        // Only syncId is recorded, since this call has no other inputs.
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, responseData);
                    }

                    // Non-JSON failures, including any 404 without a content type, are delegated
                    // to the property-held factory.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException realException)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                        };
                        realException.OperationParameters = operationParameters;
                    }
                    return exception;
                }
            );

            await Configuration.ApiClient.PerformExchange(
                localVarResponseFunc,
                (response) =>
                {
                    // Passes "GetHintsForStickyNotesByPerson", so the checker can tell this hints
                    // request apart from the list request for the same document.
                    return ResponseChecker("GetHintsForStickyNotesByPerson", response);
                },
                handleSuccessResponseContent,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                wrappedExceptionFactory ?? ExceptionFactory,
                retryOnBadAuth: true);

            // Null if no success content was processed.
            return localVarResultValue;
        }

        /// <summary>
        /// Returns all sticky notes for the document associated with the provided id
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">document id</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        public async Task<StickyNoteGetListResponse> GetListOfStickyNotesAsync(string syncId, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->GetListOfStickyNotes");

            // The trailing slash is part of the path, so syncId "d1" requests
            // "documents/d1/sticky-notes/" rather than "documents/d1/sticky-notes". Removing it
            // changes the URL that is sent.
            var localVarPath = "documents/" + syncId + "/sticky-notes/";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = this.Configuration.AuthService;

            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sticky-notes/", localVarQueryParams);
            }

            // make the HTTP request
            Func<HttpClient, Task<HttpResponseMessage>> localVarResponseFunc = (HttpClient client) => client.GETAsync(localVarPath, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

            // Object to be returned. Will be assigned when deserializing the response
            StickyNoteGetListResponse localVarResultValue = null;

            // To be invoked AFTER validating the response has the desired content-type.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> handleSuccessResponseContent = async (HttpClient client, HttpResponseMessage response) =>
            {
                // The whole list arrives as one StickyNoteGetListResponse. Nothing here pages or
                // filters it.
                localVarResultValue = await response.Content.ReadAsAsync<StickyNoteGetListResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory wrappedExceptionFactory = null;
            // A 404 is not handled separately, just as in the hints and update calls.
            wrappedExceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var responseData = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                        };
                        // Example: a 400 with a JSON body yields an HttpApiException with code
                        // 400, the parsed Error, and parameters holding only syncId.
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, responseData);
                    }

                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException realException)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                        };
                        realException.OperationParameters = operationParameters;
                    }
                    return exception;
                }
            );

            await Configuration.ApiClient.PerformExchange(
                localVarResponseFunc,
                (response) =>
                {
                    // The operation name handed to the checker is "GetListOfStickyNotes".
                    return ResponseChecker("GetListOfStickyNotes", response);
                },
                handleSuccessResponseContent,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                wrappedExceptionFactory ?? ExceptionFactory,
                retryOnBadAuth: true);

            // Returns the parsed response object itself, or null. The method never substitutes an
            // empty list.
            return localVarResultValue;
        }

        /// <summary>
        /// Get sticky note
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">document id</param>
        /// <param name="noteId">note id</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        public async Task<StickyNoteGetResponse> GetStickyNoteByIdAsync(string syncId, string noteId, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->GetStickyNoteById");
            // verify the required parameter 'noteId' is set
            if (noteId == null) throw new HttpApiException(400, "Missing required parameter 'noteId' when calling StickyNotesApi->GetStickyNoteById");

            // Two path segments come from the caller: syncId "d1" and noteId "n7" give
            // "documents/d1/sticky-notes/n7". Both are checked only for null, and an empty noteId
            // turns this into the list path "documents/d1/sticky-notes/".
            var localVarPath = "documents/" + syncId + "/sticky-notes/" + noteId;

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = this.Configuration.AuthService;

            if (localVarQueryParams?.Count > 0)
            {
                // Would rebuild the path from the same two segments, keeping noteId last, if query
                // parameters were ever present.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sticky-notes/" + noteId, localVarQueryParams);
            }

            // make the HTTP request
            Func<HttpClient, Task<HttpResponseMessage>> localVarResponseFunc = (HttpClient client) => client.GETAsync(localVarPath, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

            // Object to be returned. Will be assigned when deserializing the response
            StickyNoteGetResponse localVarResultValue = null;

            // To be invoked AFTER validating the response has the desired content-type.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> handleSuccessResponseContent = async (HttpClient client, HttpResponseMessage response) =>
            {
                // Parses a single StickyNoteGetResponse into the captured result.
                localVarResultValue = await response.Content.ReadAsAsync<StickyNoteGetResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory wrappedExceptionFactory = null;
            // There is no 404 branch, so a missing note whose response has a JSON body comes back
            // as HttpApiException with status 404 and the parsed Error.
            wrappedExceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var responseData = await response.Content.ReadAsAsync<Error>(cancelToken);
                        // Both identifiers are recorded, so the failing note can be located from
                        // the exception alone.
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["noteId"] = noteId,
                        };
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, responseData);
                    }

                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException realException)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["noteId"] = noteId,
                        };
                        // Replaces any parameters the instance factory set with syncId and noteId.
                        realException.OperationParameters = operationParameters;
                    }
                    return exception;
                }
            );

            await Configuration.ApiClient.PerformExchange(
                localVarResponseFunc,
                (response) =>
                {
                    // The checker sees the name "GetStickyNoteById" for single-note reads.
                    return ResponseChecker("GetStickyNoteById", response);
                },
                handleSuccessResponseContent,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                wrappedExceptionFactory ?? ExceptionFactory,
                retryOnBadAuth: true);

            // Null when no success content was processed.
            return localVarResultValue;
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        public async Task RemoveStickyNotesAsync(string syncId, StickyNoteRemoveNotesRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->RemoveStickyNotes");
            // verify the required parameter 'body' is set
            if (body == null) throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->RemoveStickyNotes");

            // Removal is sent as DELETE with a request body to
            // "documents/{syncId}/sticky-notes/remove". Both syncId and body must be non-null.
            var localVarPath = "documents/" + syncId + "/sticky-notes/remove";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = this.Configuration.AuthService;

            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sticky-notes/remove", localVarQueryParams);
            }

            // make the HTTP request
            Func<HttpClient, Task<HttpResponseMessage>> localVarResponseFunc = (HttpClient client) => client.DELETEAsync(localVarPath, body, cancelToken);

            // There is no success callback, so nothing is read from a successful response, and the
            // method finishes with no value once the exchange completes.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> handleSuccessResponseContent = null;

            HttpExceptionFactory wrappedExceptionFactory = null;
            wrappedExceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    // As in create and upload, a 404 short-circuits before any body is read and
                    // gives the detail "Content not found".
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        // The body recorded here is the removal request the caller passed, so the
                        // exception shows which notes were being removed.
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, "Content not found");
                    }

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        // A non-404 failure with a JSON body is parsed as Error even though
                        // successful removals are never parsed.
                        var responseData = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, responseData);
                    }

                    // Failures without a JSON content type fall back to the property-held factory.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException realException)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        realException.OperationParameters = operationParameters;
                    }
                    return exception;
                }
            );

            // Awaiting the exchange is the method's whole result; no value is returned to the
            // caller.
            await Configuration.ApiClient.PerformExchange(
                localVarResponseFunc,
                (response) =>
                {
                    // The checker sees the name "RemoveStickyNotes".
                    return ResponseChecker("RemoveStickyNotes", response);
                },
                handleSuccessResponseContent,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                wrappedExceptionFactory ?? ExceptionFactory,
                retryOnBadAuth: true);
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        public async Task<StickyNotesUpdateResponse> UpdateStickyNotesAsync(string syncId, StickyNoteUpdatedNotesRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->UpdateStickyNotes");
            // verify the required parameter 'body' is set
            if (body == null) throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->UpdateStickyNotes");

            // Updates are sent as PUT to "documents/{syncId}/sticky-notes/update", with the body
            // handed to PUTAsync.
            var localVarPath = "documents/" + syncId + "/sticky-notes/update";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = this.Configuration.AuthService;

            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sticky-notes/update", localVarQueryParams);
            }

            // make the HTTP request
            Func<HttpClient, Task<HttpResponseMessage>> localVarResponseFunc = (HttpClient client) => client.PUTAsync(localVarPath, body, cancelToken);

            // Object to be returned. Will be assigned when deserializing the response
            StickyNotesUpdateResponse localVarResultValue = null;

            // To be invoked AFTER validating the response has the desired content-type.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> handleSuccessResponseContent = async (HttpClient client, HttpResponseMessage response) =>
            {
                // Parses a StickyNotesUpdateResponse into the captured result.
                localVarResultValue = await response.Content.ReadAsAsync<StickyNotesUpdateResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory wrappedExceptionFactory = null;
            // There is no 404 branch here, unlike create and remove. A 404 takes the JSON path or
            // the instance-factory path.
            wrappedExceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var responseData = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, responseData);
                    }

                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException realException)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        // Replaces any parameters set by the instance factory with this call's
                        // syncId and body.
                        realException.OperationParameters = operationParameters;
                    }
                    return exception;
                }
            );

            await Configuration.ApiClient.PerformExchange(
                localVarResponseFunc,
                (response) =>
                {
                    // The checker sees the name "UpdateStickyNotes".
                    return ResponseChecker("UpdateStickyNotes", response);
                },
                handleSuccessResponseContent,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                wrappedExceptionFactory ?? ExceptionFactory,
                retryOnBadAuth: true);

            // Null unless the success callback parsed a response.
            return localVarResultValue;
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        public async Task<StickyNoteUploadNotesResponse> UploadStickyNotesAsync(string syncId, StickyNoteUploadNotesRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->UploadStickyNotes");
            // verify the required parameter 'body' is set
            if (body == null) throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->UploadStickyNotes");

            // Upload uses POST like the bulk create, but goes to
            // "documents/{syncId}/sticky-notes/upload", takes a StickyNoteUploadNotesRequest body
            // and returns a StickyNoteUploadNotesResponse.
            var localVarPath = "documents/" + syncId + "/sticky-notes/upload";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = this.Configuration.AuthService;

            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/sticky-notes/upload", localVarQueryParams);
            }

            // make the HTTP request
            Func<HttpClient, Task<HttpResponseMessage>> localVarResponseFunc = (HttpClient client) => client.POSTAsync(localVarPath, body, cancelToken);

            // Object to be returned. Will be assigned when deserializing the response
            StickyNoteUploadNotesResponse localVarResultValue = null;

            // To be invoked AFTER validating the response has the desired content-type.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> handleSuccessResponseContent = async (HttpClient client, HttpResponseMessage response) =>
            {
                // Parses a StickyNoteUploadNotesResponse into the captured result.
                localVarResultValue = await response.Content.ReadAsAsync<StickyNoteUploadNotesResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory wrappedExceptionFactory = null;
            wrappedExceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    // A 404 is tested before the content type, so a 404 never reaches the Error
                    // parsing below.
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        // Example: syncId "d1" failing with 404 gives "Error calling U. Status
                        // NotFound", where U is the request URI ending in
                        // "documents/d1/sticky-notes/upload", plus the detail "Content not found".
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, "Content not found");
                    }

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        // Other failures that declare a JSON type are parsed as Error and attached
                        // with the status number.
                        var responseData = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        return new HttpApiException((int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}." +
                            $" Status {response.StatusCode}",
                            operationParameters, responseData);
                    }

                    // The remaining failures are built by the instance factory and then tagged
                    // with syncId and body below.
                    var exception = await ExceptionFactory(response);
                    if (exception is HttpApiException realException)
                    {
                        var operationParameters = new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                            ["body"] = body,
                        };
                        realException.OperationParameters = operationParameters;
                    }
                    return exception;
                }
            );

            await Configuration.ApiClient.PerformExchange(
                localVarResponseFunc,
                (response) =>
                {
                    // The checker sees the name "UploadStickyNotes", which is distinct from the
                    // bulk create even though both use POST.
                    return ResponseChecker("UploadStickyNotes", response);
                },
                handleSuccessResponseContent,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                wrappedExceptionFactory ?? ExceptionFactory,
                retryOnBadAuth: true);

            // Null unless the success callback ran and the body parsed to a non-null object.
            return localVarResultValue;
        }
    }
}
