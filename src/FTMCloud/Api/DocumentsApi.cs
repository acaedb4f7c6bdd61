/*
 * Wraps the documents endpoints of an HTTP service as async methods. They check whether a document
 * of given sizes can be created, create one, delete one (plain, or with a body of person ids),
 * fetch one document or its home-person picture, and list documents. Each method validates
 * required arguments, builds a relative path and optional query string, and copies the default
 * headers plus Accept. It then builds a sender delegate with a five-minute timeout linked to the
 * caller's token, an optional reader that stores the success body in a captured local, and an
 * error mapper producing HttpApiException, and passes them all to the configured ApiClient's
 * PerformExchange. Configuration, ResponseChecker and ExceptionFactory are instance state shared
 * by every call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Sync.JALTALOR.FTMCloud.Api {
    /// <summary>
    /// Holds no per-request state: every method builds its own path, header copy and delegates, so
    /// concurrent calls share only Configuration, ResponseChecker and ExceptionFactory.
    /// </summary>
    public class DocumentsApi : IDocumentsApi {
        /// <summary>
        /// Initializes a new instance with the given configuration, or the default configuration if none is given.
        /// </summary>
        /// <param name="configuration">a <see cref="Client.HttpConfiguration"/> instance providing additional configuration data (e.g. custom service addresses)</param>
        public DocumentsApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration = null)
        {
            // create default configuration, if not provided
            if (configuration == null)
            {
                // With no argument the shared HttpConfiguration.Default is used, so its base path,
                // headers, ApiClient and AuthService apply to this instance and to any other
                // instance built the same way.
                Configuration = Client.HttpConfiguration.Default;
            }
            else
            {
                Configuration = configuration;
            }

            // default response checker and exception factory
            ResponseChecker = Client.HttpConfiguration.DefaultResponseCheckerMethod;
            // Replaces the field's initial lambda that returns null, so after construction
            // ExceptionFactory is the configuration's default unless a caller sets it again.
            ExceptionFactory = Client.HttpConfiguration.DefaultExceptionFactory;
            
        }
        
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through the current Configuration, so replacing the Configuration property
            // changes the result of later calls.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Client.HttpConfiguration Configuration {get; set;}
        
        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        private Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;
        /// <summary>
        /// Gets or sets an optional method which can create exceptions for a received invalid response.
        /// </summary>
        /// <value>Method with HttpExceptionFactory signature or <c>NULL</c>.</value>
        /// <exception cref="InvalidOperationException">Thrown when operation is invoked on a property that uses a multicast delegate, which is not supported</exception>
        public Services.GeneralClient.HttpExceptionFactory ExceptionFactory {
            // Every operation's error mapper falls back to this getter, so a multicast value makes
            // those fallbacks throw at the moment an error response is being mapped.
            get
            {
                // GetInvocationList has more than one entry only when several delegates were
                // combined, for example with +=; a single lambda has length 1 and passes.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }

                // May return null if a caller assigned null; the getter does not substitute a
                // default.
                return _exceptionFactory;
            }
            // No check is made on assignment; a multicast delegate is only rejected later, when
            // the getter runs.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets a <see cref="Func{T, TResult}"/> which can analyze a response for a given API name and method.
        /// </summary>
        /// <value>a <see cref="Func{String, HttpResponseMessage, Boolean}"/> method</value>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Check whether a sync document of the given sizes can be created.
        /// </summary>
        /// <exception cref="Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken"></param>
        /// <param name="documentSize"> (optional)</param>
        /// <param name="mediaSize"> (optional)</param>
        /// <param name="totalRecordCount"> (optional)</param>
        /// <returns></returns>
        
        public async System.Threading.Tasks.Task CanCreateSyncDocumentAsync (long? documentSize = null, long? mediaSize = null, long? totalRecordCount = null, CancellationToken cancelToken = default(CancellationToken))
        {
            
            // create path and map variables
            var localVarPath = "documents/cancreate";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copies the default headers into a new dictionary so adding Accept below leaves
            // Configuration.DefaultHeader unchanged between calls. Dictionary.Add throws on a
            // duplicate key, so DefaultHeader must not already hold an "Accept" entry.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // The selected Content-Type is not stored or added to the headers here.
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // The ApiClient picks one value from the candidate list; only "application/json" is
            // offered, and a null result means no Accept header is added.
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            
            // query params
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            
            // Each size is sent only when it has a value: with documentSize = 10 and the other two
            // null, exactly one pair is added for documentSize and the other names are absent from
            // the query. The empty first argument is passed as the collection format.
            if (documentSize != null)  localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "documentSize", documentSize));  // query parameter

            if (mediaSize != null)  localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "mediaSize", mediaSize));  // query parameter

            if (totalRecordCount != null)  localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "totalRecordCount", totalRecordCount));  // query parameter


            // Captured now and passed to PerformExchange, so a later change to
            // Configuration.AuthService does not affect this request.
            var authService = this.Configuration.AuthService;
            
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
            {
                // Runs only when at least one pair was added; with all three sizes null the list
                // stays empty and the path remains "documents/cancreate" with no query string.
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Builds a sender delegate rather than sending now; PerformExchange supplies the
            // HttpClient and decides when the delegate runs.
            Func<HttpClient, Task<HttpResponseMessage>> localVarAsynClient = async client =>
            {
                var token = cancelToken;
                // A fresh five-minute timer is created each time the delegate runs, linked with
                // the caller's token, so the send is cancelled by whichever fires first. Both
                // sources are disposed when the delegate returns or throws.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    // Only the linked token reaches the HTTP call; the caller's own token is still
                    // checked in the catch below.
                    token = linkedCts.Token;
                    try
                    {
                        // ResponseContentRead means the returned task completes only after the
                        // whole body is buffered, so the five-minute limit covers the download as
                        // well as the headers.
                        return await HttpClientExtension.GETAsync(client, localVarPath, token,
                            HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // Separates the two cancellation causes: if the caller cancelled, this
                        // throws an OperationCanceledException carrying the caller's token.
                        // Otherwise the timer fired and the original exception is rethrown
                        // unchanged.
                        cancelToken.ThrowIfCancellationRequested();
                        // Reached only on a timeout or a cancellation not triggered by the
                        // caller's token.
                        throw;
                    }
                }
            };
            // This endpoint returns no body to read, so no reader is passed and the method
            // completes with no value.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarAsyncResult = null;

            Services.GeneralClient.HttpExceptionFactory localVarAsyncExceptionFactory = null;
            // Maps a failed response to an exception. Every branch attaches the three size
            // arguments, so the exception records what was asked for.
            localVarAsyncExceptionFactory = async response =>
            {
                // For 400 the body is read as Error whatever its Content-Type, unlike the JSON
                // check further down. Deserialization uses the caller's token, not the five-minute
                // linked token.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "documentSize", documentSize},
                                { "mediaSize", mediaSize},
                                { "totalRecordCount", totalRecordCount},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // 429 has no named member in this HttpStatusCode usage, so the numeric value is
                // cast; like 400, its body is read as Error without checking the media type.
                if (response.StatusCode == (HttpStatusCode) 429)
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "documentSize", documentSize},
                                { "mediaSize", mediaSize},
                                { "totalRecordCount", totalRecordCount},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // For other statuses the body is parsed as Error only when a Content-Type is
                // present and IsJsonMime accepts it. The media type is lower-cased first so the
                // test ignores case.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "documentSize", documentSize},
                                { "mediaSize", mediaSize},
                                { "totalRecordCount", totalRecordCount},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // Non-JSON errors go to the instance ExceptionFactory, which is read through its
                // getter and so throws if it holds a multicast delegate.
                var e = await ExceptionFactory.Invoke(response).ConfigureAwait(false);
                // The factory may return null or an exception of another type; only an
                // HttpApiException gets the arguments attached, and anything else is returned as
                // it is.
                if (e is Services.GeneralClient.HttpApiException httpApiException)
                {
                    // Replaces any OperationParameters the factory set with this call's three
                    // sizes, null values included.
                    httpApiException.OperationParameters = new Dictionary<string, object>
                    {
                                { "documentSize", documentSize},
                                { "mediaSize", mediaSize},
                                { "totalRecordCount", totalRecordCount},
                    };
                }
                // Returned as is, null included.
                return e;
            };

            // make the HTTP request
            await this.Configuration.ApiClient.PerformExchange(
                localVarAsynClient,
                response => ResponseChecker("CanCreateSyncDocument", response),
                localVarAsyncResult,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                    localVarAsyncExceptionFactory ?? ExceptionFactory,
                true,
                null
            ).ConfigureAwait(false);
            
        }
        /// <summary>
        /// Create a sync document based on the DocumentRequest The document files are uploaded to blob, if present. Returns a URL for the blob to put to.
        /// </summary>
        /// <exception cref="Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken"></param>
        /// <returns>Task of DocumentResponse</returns>
        public async System.Threading.Tasks.Task<DocumentResponse> CreateSyncDocumentAsync (DocumentRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling DocumentsApi->CreateSyncDocument");
            
            // create path and map variables
            var localVarPath = "documents";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Same header copy as the other operations: DefaultHeader is not modified, and an
            // existing "Accept" key in it makes the Add below throw.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            

            var authService = this.Configuration.AuthService;
            
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Same timeout wrapper as the other operations: five minutes linked to the caller's
            // token, with the caller's cancellation told apart from the timer in the catch block.
            Func<HttpClient, Task<HttpResponseMessage>> localVarAsynClient = async client =>
            {
                var token = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        // The body object is handed to the POST helper, which serializes it; this
                        // method does not choose the wire format itself.
                        return await HttpClientExtension.POSTAsync(client, localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };
            // Stays null unless the reader delegate below runs, so if PerformExchange never calls
            // the reader the method returns null.
            DocumentResponse resultValue = null;
            // Returns true after storing the parsed body; the method reads resultValue once
            // PerformExchange completes.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarAsyncResult = async (client, response) =>
            {
                // Reads with the caller's token, so the five-minute timer does not cover
                // deserialization.
                resultValue = await response.Content.ReadAsAsync<DocumentResponse>(cancelToken);
                return true;
            };

            Services.GeneralClient.HttpExceptionFactory localVarAsyncExceptionFactory = null;
            localVarAsyncExceptionFactory = async response =>
            {
                // A 400 body is always parsed as Error whatever its Content-Type; unlike the size
                // check, 429 has no special case here and goes through the JSON test.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "body", body},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // Lower-casing the media type makes IsJsonMime ignore case, e.g.
                // "Application/JSON" is treated the same as "application/json".
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "body", body},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // The request body itself, not a copy, is attached to the exception's parameters
                // below, so callers can see exactly what was sent.
                var e = await ExceptionFactory.Invoke(response).ConfigureAwait(false);
                if (e is Services.GeneralClient.HttpApiException httpApiException)
                {
                    httpApiException.OperationParameters = new Dictionary<string, object>
                    {
                                { "body", body},
                    };
                }
                return e;
            };

            // make the HTTP request
            await this.Configuration.ApiClient.PerformExchange(
                localVarAsynClient,
                response => ResponseChecker("CreateSyncDocument", response),
                localVarAsyncResult,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                    localVarAsyncExceptionFactory ?? ExceptionFactory,
                true,
                null
            ).ConfigureAwait(false);

            // Holds whatever the reader stored; null if the reader never ran.
            return resultValue;
        }
        /// <summary>
        /// Delete a sync document. At most one of the filters: person, family or project can be provided. If filter options are used, then specific document ID are not processed.  Either specific documets is processed, or a single filter option can be used.
        /// </summary>
        /// <exception cref="Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Sync ID</param>
        /// <param name="replace"> (optional)</param>
        /// <param name="cleanNotesPersonIds"> (optional)</param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        
        public async System.Threading.Tasks.Task DeleteDocumentAsync (string syncId, bool? replace = null, bool? cleanNotesPersonIds = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentsApi->DeleteDocument");
            
            // create path and map variables
            var localVarPath = "documents/" + syncId;

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copies DefaultHeader per call; Accept is added to this copy only.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            
            // query params
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            
            // replace and cleanNotesPersonIds are each sent only when non-null; with replace =
            // true and cleanNotesPersonIds = null, only the "replace" pair is added.
            if (replace != null)  localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "replace", replace));  // query parameter

            // The query name is "clean_notes_person_ids", while the parameter and the exception
            // dictionary use "cleanNotesPersonIds"; changing one does not change the other.
            if (cleanNotesPersonIds != null)  localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "clean_notes_person_ids", cleanNotesPersonIds));  // query parameter


            var authService = this.Configuration.AuthService;
            
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
            {
                // With both flags null the path stays "documents/" + syncId. An empty syncId
                // passes the null check and gives "documents/".
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> localVarAsynClient = async client =>
            {
                var token = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        // Sends a DELETE with no body; the linked token ends the call after five
                        // minutes if the caller has not cancelled first.
                        return await HttpClientExtension.DELETEAsync(client, localVarPath, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };
            // The delete response body is not read, so the method completes with no value on
            // success.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarAsyncResult = null;

            Services.GeneralClient.HttpExceptionFactory localVarAsyncExceptionFactory = null;
            // This operation has no status-specific branches; only the JSON media-type test
            // decides whether the body is parsed as Error.
            localVarAsyncExceptionFactory = async response =>
            {
                // A response without a Content-Type header skips straight to the instance
                // ExceptionFactory.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "syncId", syncId},
                                { "replace", replace},
                                { "cleanNotesPersonIds", cleanNotesPersonIds},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // The fallback factory's result has syncId, replace and cleanNotesPersonIds
                // attached if it is an HttpApiException.
                var e = await ExceptionFactory.Invoke(response).ConfigureAwait(false);
                if (e is Services.GeneralClient.HttpApiException httpApiException)
                {
                    httpApiException.OperationParameters = new Dictionary<string, object>
                    {
                                { "syncId", syncId},
                                { "replace", replace},
                                { "cleanNotesPersonIds", cleanNotesPersonIds},
                    };
                }
                return e;
            };

            // make the HTTP request
            await this.Configuration.ApiClient.PerformExchange(
                localVarAsynClient,
                response => ResponseChecker("DeleteDocument", response),
                localVarAsyncResult,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                    localVarAsyncExceptionFactory ?? ExceptionFactory,
                true,
                null
            ).ConfigureAwait(false);
            
        }
        /// <summary>
        /// Get information on a sync document and/or a download link to the document.
        /// </summary>
        /// <exception cref="Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Sync ID</param>
        /// <param name="cancelToken"></param>
        /// <returns>Task of DocumentGetResponse</returns>
        public async System.Threading.Tasks.Task<DocumentGetResponse> GetDocumentAsync (string syncId, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentsApi->GetDocument");
            
            // create path and map variables
            var localVarPath = "documents/" + syncId;

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Per-call header copy; an "Accept" key already in DefaultHeader makes the Add below
            // throw.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            

            var authService = this.Configuration.AuthService;
            
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Same sender pattern as the other GET operations: buffered read with
            // ResponseContentRead and a five-minute linked timeout.
            Func<HttpClient, Task<HttpResponseMessage>> localVarAsynClient = async client =>
            {
                var token = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        return await HttpClientExtension.GETAsync(client, localVarPath, token, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };
            // Null until the reader runs; the method returns whatever is stored here.
            DocumentGetResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarAsyncResult = async (client, response) =>
            {
                // Parses the success body with the caller's token, outside the five-minute limit
                // on the send.
                resultValue = await response.Content.ReadAsAsync<DocumentGetResponse>(cancelToken);
                return true;
            };

            Services.GeneralClient.HttpExceptionFactory localVarAsyncExceptionFactory = null;
            localVarAsyncExceptionFactory = async response =>
            {
                // Errors with a JSON body become HttpApiException carrying the parsed Error and
                // the syncId.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "syncId", syncId},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // Other errors depend on the instance ExceptionFactory, which may return null.
                var e = await ExceptionFactory.Invoke(response).ConfigureAwait(false);
                if (e is Services.GeneralClient.HttpApiException httpApiException)
                {
                    httpApiException.OperationParameters = new Dictionary<string, object>
                    {
                                { "syncId", syncId},
                    };
                }
                return e;
            };

            // make the HTTP request
            await this.Configuration.ApiClient.PerformExchange(
                localVarAsynClient,
                response => ResponseChecker("GetDocument", response),
                localVarAsyncResult,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                    localVarAsyncExceptionFactory ?? ExceptionFactory,
                true,
                null
            ).ConfigureAwait(false);

            // Null if PerformExchange completed without calling the reader.
            return resultValue;
        }
        /// <summary>
        /// Get information on a sync document and/or a download link to the document and home person picture.
        /// </summary>
        /// <exception cref="Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Sync ID</param>
        /// <param name="cancelToken"></param>
        /// <returns>Task of DocumentGetHomePersonPictureResponse</returns>
        public async System.Threading.Tasks.Task<DocumentGetHomePersonPictureResponse> GetDocumentHomePersonPictureAsync (string syncId, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentsApi->GetDocumentHomePersonPicture");
            
            // create path and map variables
            var localVarPath = "documents/" + syncId + "/homepersonpicture";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // The path ends with "/homepersonpicture", so a syncId of "abc" gives
            // "documents/abc/homepersonpicture".
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            

            var authService = this.Configuration.AuthService;
            
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Same timeout pattern as GetDocumentAsync; the picture request is also buffered
            // completely before the task completes.
            Func<HttpClient, Task<HttpResponseMessage>> localVarAsynClient = async client =>
            {
                var token = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        return await HttpClientExtension.GETAsync(client, localVarPath, token, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };
            // Captured by the reader below and returned after the exchange.
            DocumentGetHomePersonPictureResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarAsyncResult = async (client, response) =>
            {
                // The picture information arrives as a JSON-deserialized
                // DocumentGetHomePersonPictureResponse, not as a raw stream.
                resultValue = await response.Content.ReadAsAsync<DocumentGetHomePersonPictureResponse>(cancelToken);
                return true;
            };

            Services.GeneralClient.HttpExceptionFactory localVarAsyncExceptionFactory = null;
            localVarAsyncExceptionFactory = async response =>
            {
                // Error mapping matches GetDocumentAsync: parse Error from a JSON body, or else
                // defer to ExceptionFactory and attach the syncId.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "syncId", syncId},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                var e = await ExceptionFactory.Invoke(response).ConfigureAwait(false);
                if (e is Services.GeneralClient.HttpApiException httpApiException)
                {
                    httpApiException.OperationParameters = new Dictionary<string, object>
                    {
                                { "syncId", syncId},
                    };
                }
                return e;
            };

            // make the HTTP request
            await this.Configuration.ApiClient.PerformExchange(
                localVarAsynClient,
                response => ResponseChecker("GetDocumentHomePersonPicture", response),
                localVarAsyncResult,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                    localVarAsyncExceptionFactory ?? ExceptionFactory,
                true,
                null
            ).ConfigureAwait(false);

            return resultValue;
        }
        /// <summary>
        /// List all sync documents accessible by the user.
        /// </summary>
        /// <exception cref="Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken"></param>
        /// <returns>Task of DocumentsListResponse</returns>
        public async System.Threading.Tasks.Task<DocumentsListResponse> GetListOfDocumentsAsync (CancellationToken cancelToken = default(CancellationToken))
        {
            
            // create path and map variables
            var localVarPath = "documents";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // This operation takes no arguments, so the path is always "documents" and no query is
            // built.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            

            var authService = this.Configuration.AuthService;
            
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> localVarAsynClient = async client =>
            {
                var token = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        return await HttpClientExtension.GETAsync(client, localVarPath, token,
                            HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };
            // Null until the reader stores the parsed list.
            DocumentsListResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarAsyncResult = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<DocumentsListResponse>(cancelToken);
                return true;
            };

            Services.GeneralClient.HttpExceptionFactory localVarAsyncExceptionFactory = null;
            localVarAsyncExceptionFactory = async response =>
            {
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Uses the constructor form without a parameters dictionary, since this
                    // operation has no arguments to record.
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // The fallback result is returned without setting OperationParameters, unlike the
                // other operations.
                return await ExceptionFactory.Invoke(response).ConfigureAwait(false);
            };

            // make the HTTP request
            await this.Configuration.ApiClient.PerformExchange(
                localVarAsynClient,
                response => ResponseChecker("GetListOfDocuments", response),
                localVarAsyncResult,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                    localVarAsyncExceptionFactory ?? ExceptionFactory,
                true,
                null
            ).ConfigureAwait(false);

            // Returns the parsed list, or null if the reader did not run.
            return resultValue;
        }
        /// <summary>
        /// Delete a sync document. At most one of the filters: person, family or project can be provided. If filter options are used, then specific document ID are not processed.  Either specific documets is processed, or a single filter option can be used.
        /// </summary>
        /// <exception cref="Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Sync ID</param>
        /// <param name="body">ids to cleanup</param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        
        public async System.Threading.Tasks.Task SpecialDeleteDocumentAsync (string syncId, PersonIdsToCleanupInStickyNotes body, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentsApi->SpecialDeleteDocument");
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling DocumentsApi->SpecialDeleteDocument");
            
            // create path and map variables
            var localVarPath = "documents/specialdelete/" + syncId;

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Per-call header copy; both syncId and body were already checked for null, so no
            // request is built without them.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            

            var authService = this.Configuration.AuthService;
            
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Same sender pattern, but it POSTs to "documents/specialdelete/" + syncId instead of
            // sending a DELETE.
            Func<HttpClient, Task<HttpResponseMessage>> localVarAsynClient = async client =>
            {
                var token = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        // Sends the PersonIdsToCleanupInStickyNotes object as the request body.
                        return await HttpClientExtension.POSTAsync(client, localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        throw;
                    }
                }
            };
            // No response body is read; success completes the task with no value.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarAsyncResult = null;

            Services.GeneralClient.HttpExceptionFactory localVarAsyncExceptionFactory = null;
            // Both syncId and the body object are attached to any HttpApiException produced here.
            localVarAsyncExceptionFactory = async response =>
            {
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    return new Services.GeneralClient.HttpApiException((int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            new Dictionary<string, object>
                            {
                                { "syncId", syncId},
                                { "body", body},
                            }, await response.Content.ReadAsAsync<Error>(cancelToken));
                }
                // The instance ExceptionFactory is the fallback for responses without a JSON
                // Content-Type; its result gets syncId and body attached only if it is an
                // HttpApiException.
                var e = await ExceptionFactory.Invoke(response).ConfigureAwait(false);
                if (e is Services.GeneralClient.HttpApiException httpApiException)
                {
                    httpApiException.OperationParameters = new Dictionary<string, object>
                    {
                                { "syncId", syncId},
                                { "body", body},
                    };
                }
                return e;
            };

            // make the HTTP request
            await this.Configuration.ApiClient.PerformExchange(
                localVarAsynClient,
                response => ResponseChecker("SpecialDeleteDocument", response),
                localVarAsyncResult,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                    localVarAsyncExceptionFactory ?? ExceptionFactory,
                true,
                null
            ).ConfigureAwait(false);
            
        }
    }
}
