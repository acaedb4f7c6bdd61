/*
 * Wraps the document-sharing endpoints of a remote service as async methods: reading one
 * document's sharing details, listing shared documents, fetching a mail template, sharing,
 * stopping one share, stopping all shares, and marking a share viewed. Every method follows the
 * same pipeline: check required arguments, build a relative path and a per-call copy of the
 * configured default headers with a JSON Accept header, then hand three closures to
 * Configuration.ApiClient.PerformExchange. One closure sends the request under a five-minute
 * timeout linked to the caller's token, one deserializes a success body into a captured local, and
 * one turns an error response into an exception. Configuration, ResponseChecker and
 * ExceptionFactory are instance state read during each call, so changing them affects later
 * requests.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DocumentSharingApi : IDocumentSharingApi
    {
        /// <summary>
        /// Backing field for ExceptionFactory; it starts as a delegate returning null, which the
        /// constructor overwrites with HttpConfiguration.DefaultExceptionFactory.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentSharingApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public DocumentSharingApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration = null)
        {
            // A null argument falls back to HttpConfiguration.Default, and whatever that supplies
            // provides the base path, default headers, ApiClient and AuthService read by every
            // request method below.
            if (configuration == null) // use the default one in Configuration
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Both hooks are reset to the configured defaults on every construction, whichever
            // configuration was passed; callers customise them afterwards through the setters.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            this.ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through the current Configuration, so reassigning the Configuration property
            // changes the reported base path at once.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Sync.JALTALOR.FTMCloud.Client.HttpConfiguration Configuration { get; set; }
        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // GetInvocationList has one entry for a single delegate and more for a combined
                // one, e.g. a += b gives two entries and the getter throws; invoking a multicast
                // delegate would return only the last target's result. A null factory is returned
                // without this check.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter stores any value, including null or a multicast delegate; the multicast
            // case is rejected only when the getter is read, which the non-JSON error branches
            // below do.
            set { _exceptionFactory = value; }
        }
        /// <summary>
        /// Gets or sets the ResponseChecker
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Get shared document information . Get shared document information for all with sinkId
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document SyncId</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of SharedDocumentInfoResponse</returns>
        public async System.Threading.Tasks.Task<SharedDocumentInfoResponse> GetSharedDocumentInfoAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->GetSharedDocumentInfo");

            // syncId is inserted into the path as given, with no escaping in this method; the
            // check above rejects only null, so an empty string yields "documents/sharing/".
            // ShareDocumentAsync uses this same path with POST and StopDocumentSharingAsync with
            // PUT; here it is read with GET.
            var localVarPath = $"documents/sharing/{syncId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copies the configured default headers into a new dictionary so the Accept header
            // added below stays local to this request instead of altering
            // Configuration.DefaultHeader. Dictionary.Add throws ArgumentException if the copied
            // defaults already hold an "Accept" key.
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // SelectHeaderAccept chooses from the listed media types; when it returns null, no
            // Accept header is added and the request carries only the defaults.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The auth service is read once here, so this request uses what
            // Configuration.AuthService held at this moment even if the property is replaced while
            // the call is in flight.
            var authService = Configuration.AuthService;

            // Query pairs are merged into the path only when the list is non-null and non-empty;
            // otherwise the path is sent exactly as built above.
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Request-sending callback for PerformExchange: it receives the HttpClient to use and
            // returns the raw response without inspecting its status.
            Func<HttpClient, Task<HttpResponseMessage>> clientAdapter = async (client) =>
            {
                var cancellationToken = cancelToken;
                // Each invocation of the adapter creates its own timer, which starts counting when
                // the adapter runs rather than when this method was called. Both sources are
                // disposed once the awaited call finishes, so the linked token is valid only
                // inside this block.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // By default set timeout for 5 minutes
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    // The linked token fires when either the caller cancels or five minutes pass,
                    // whichever comes first; for example, a caller token set to expire after ten
                    // minutes still stops this request at five.
                    cancellationToken = linkedCts.Token;

                    try
                    {
                        // Passes HttpCompletionOption.ResponseContentRead, under which an
                        // HttpClient request completes only after the whole body is buffered, so
                        // the five-minute window covers the download as well as the headers.
                        return await client.GETAsync(localVarPath, cancellationToken, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException ex)
                    {
                        // Tells the two cancellation causes apart: if the caller's own token is
                        // cancelled, this throws an OperationCanceledException carrying that
                        // token, so callers see their own cancellation.
                        cancelToken.ThrowIfCancellationRequested();

                        // Otherwise the cancellation came from the five-minute timer or from the
                        // client itself, and the original exception is rethrown with its stack
                        // trace intact.
                        throw;
                    }
                }
            };

            // Captured by getResultValue below and returned after PerformExchange completes; it
            // stays null if the exchange finishes without invoking that callback.
            SharedDocumentInfoResponse resultValue = null;

            // Success callback: it deserializes the body and returns true.
            Func<HttpClient, HttpResponseMessage, Task<bool>> getResultValue = async (client, response) =>
            {
                // Uses only the caller's token, not the linked one, so the five-minute limit set
                // in the adapter does not bound this read.
                resultValue = await response.Content.ReadAsAsync<SharedDocumentInfoResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory exceptionFactoryProcessing = null;

            // define exceptionFactory processing
            exceptionFactoryProcessing = async (response) =>
            {
                // define exceptionFactory processing 404
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 body is parsed as Error whatever its content type; for example, a 404
                    // sent as text/html still goes through ReadAsAsync<Error> here, while a 500
                    // sent as text/html falls through to ExceptionFactory below.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // The message shows the status by enum name, e.g. "Error calling <request
                    // uri>. Status NotFound", while the numeric code, 404, is the first argument.
                    // The URI part is empty if the response has no request message, and the
                    // dictionary records which syncId failed.
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                        },
                        apiException);

                    return exception;
                }

                // define exceptionFactory processing default
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Reached for any non-404 error whose lowercased Content-Type media type
                    // IsJsonMime accepts; a response with no Content-Type header skips this
                    // branch. The body is read as the service's Error model and wrapped together
                    // with syncId.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                        },
                        apiException);

                    return exception;
                }
                else
                {
                    // For non-JSON errors the instance ExceptionFactory builds the exception;
                    // reading the property throws InvalidOperationException if a multicast
                    // delegate was assigned.
                    var exception = await this.ExceptionFactory(response);
                    // Only HttpApiException results get syncId attached; any other exception type,
                    // or a null result, is returned untouched.
                    if (exception is HttpApiException httpApiException)
                    {
                        httpApiException.OperationParameters = new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                        };
                    }

                    return exception;
                }
            };

            // Hands the three callbacks, headers, auth service and caller token to the shared
            // ApiClient, which drives the exchange. The checker lambda reads the ResponseChecker
            // property each time it runs and passes the operation name, so one checker can treat
            // operations differently.
            await Configuration.ApiClient.PerformExchange(
                clientAdapter,
                response => ResponseChecker("GetSharedDocumentInfo", response),
                getResultValue,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                exceptionFactoryProcessing ?? this.ExceptionFactory);

            // Returns what getResultValue stored; if PerformExchange throws, this line is not
            // reached and the exception propagates to the caller.
            return resultValue;
        }

        /// <summary>
        /// Get shared documents List Get shared documents List
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of SharedDocumentsListResponse</returns>
        public async System.Threading.Tasks.Task<SharedDocumentsListResponse> GetSharedDocumentsListAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            // Fixed path with no identifiers, so this method has no argument checks and its error
            // exceptions carry no operation parameters.
            var localVarPath = "documents/sharing";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            var authService = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> clientAdapter = async (client) =>
            {
                var cancellationToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // By default set timeout for 5 minutes
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancellationToken = linkedCts.Token;

                    try
                    {
                        return await client.GETAsync(localVarPath, cancellationToken, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException ex)
                    {
                        // Same split as in GetSharedDocumentInfoAsync: cancellation by the caller
                        // surfaces with the caller's token, and a timeout rethrows the original
                        // exception.
                        cancelToken.ThrowIfCancellationRequested();

                        throw;
                    }
                }
            };

            // Holds the deserialized list once the success callback runs; null otherwise.
            SharedDocumentsListResponse resultValue = null;

            Func<HttpClient, HttpResponseMessage, Task<bool>> getResultValue = async (client, response) =>
            {
                // The list body is deserialized with the caller's token only, so the adapter's
                // five-minute timeout does not bound this read.
                resultValue = await response.Content.ReadAsAsync<SharedDocumentsListResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory exceptionFactoryProcessing = null;

            // define exceptionFactory processing
            exceptionFactoryProcessing = async (response) =>
            {
                // define exceptionFactory processing default
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // There is no dedicated status branch here: any error with a JSON content
                    // type, 404 included, is read as Error, and the exception is built without an
                    // operation-parameter dictionary.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        apiException);

                    return exception;
                }
                else
                {
                    // Non-JSON errors are left entirely to the instance factory, with nothing
                    // attached, since this call has no parameters.
                    var exception = await this.ExceptionFactory(response);

                    return exception;
                }
            };

            // "GetSharedDocumentsList" is the operation name ResponseChecker receives for this
            // call.
            await Configuration.ApiClient.PerformExchange(
                clientAdapter,
                response => ResponseChecker("GetSharedDocumentsList", response),
                getResultValue,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                exceptionFactoryProcessing ?? this.ExceptionFactory);

            // The list response, or null if the exchange completed without running the success
            // callback.
            return resultValue;
        }

        /// <summary>
        /// Get Sharing Mail Template Get sharing mail template
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of SharingMailTemplateResponse</returns>
        public async System.Threading.Tasks.Task<SharingMailTemplateResponse> GetSharingMailTemplateAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            // Reads the mail template from a fixed sub-path with GET; the request pipeline and
            // error handling match GetSharedDocumentsListAsync apart from the result type and the
            // operation name.
            var localVarPath = "documents/sharing/mail-template";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            var authService = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> clientAdapter = async (client) =>
            {
                var cancellationToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // By default set timeout for 5 minutes
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancellationToken = linkedCts.Token;

                    try
                    {
                        return await client.GETAsync(localVarPath, cancellationToken, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException ex)
                    {
                        cancelToken.ThrowIfCancellationRequested();

                        throw;
                    }
                }
            };

            // Set only by the success callback below and returned at the end of the method.
            SharingMailTemplateResponse resultValue = null;

            Func<HttpClient, HttpResponseMessage, Task<bool>> getResultValue = async (client, response) =>
            {
                // Reads with the caller's token, outside the adapter's five-minute window.
                resultValue = await response.Content.ReadAsAsync<SharingMailTemplateResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory exceptionFactoryProcessing = null;

            // define exceptionFactory processing
            exceptionFactoryProcessing = async (response) =>
            {
                // define exceptionFactory processing default
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // JSON error bodies of any status become an HttpApiException carrying the
                    // parsed Error, without operation parameters.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        apiException);

                    return exception;
                }
                else
                {
                    // Non-JSON errors come straight from the instance factory, with nothing
                    // attached.
                    var exception = await this.ExceptionFactory(response);

                    return exception;
                }
            };

            // Passes "GetSharingMailTemplate" as the operation name to ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                clientAdapter,
                response => ResponseChecker("GetSharingMailTemplate", response),
                getResultValue,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                exceptionFactoryProcessing ?? this.ExceptionFactory);

            return resultValue;
        }

        /// <summary>
        /// Share a document Share a document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document SyncId</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task ShareDocumentAsync(string syncId, DocumentShareRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->ShareDocument");
            // verify the required parameter 'body' is set
            if (body == null) throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling DocumentSharingApi->ShareDocument");

            // POSTs to the documents/sharing/{syncId} path that GetSharedDocumentInfoAsync reads
            // with GET; syncId and body are both checked for null above before anything is built.
            var localVarPath = $"documents/sharing/{syncId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            var authService = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> clientAdapter = async (client) =>
            {
                var cancellationToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // By default set timeout for 5 minutes
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancellationToken = linkedCts.Token;

                    try
                    {
                        // The request body goes to POSTAsync under the same linked
                        // caller-and-timeout token used by the read methods.
                        return await client.POSTAsync(localVarPath, body, cancellationToken);
                    }
                    catch (OperationCanceledException ex)
                    {
                        cancelToken.ThrowIfCancellationRequested();

                        throw;
                    }
                }
            };


            // No success callback: the method returns a plain Task and reads no success body, so
            // completing without an exception is the only success signal.
            Func<HttpClient, HttpResponseMessage, Task<bool>> getResultValue = null;

            HttpExceptionFactory exceptionFactoryProcessing = null;

            // define exceptionFactory processing
            exceptionFactoryProcessing = async (response) =>
            {
                // define exceptionFactory processing 409
                if (response.StatusCode == HttpStatusCode.Conflict)
                {
                    // A 409 gets a fixed message and its body is never read, so it is built the
                    // same way whatever content type the server sends; both syncId and body are
                    // attached.
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                            { "body", body },
                        },
                        "Document belongs to the user OR not yet registered user already in pending list to sharing");

                    return exception;
                }

                // define exceptionFactory processing default
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Other JSON errors carry the parsed Error plus both arguments; the 409 check
                    // runs first, so a JSON 409 never reaches this branch.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                            { "body", body },
                        },
                        apiException);

                    return exception;
                }
                else
                {
                    // Non-JSON errors go to the instance factory, and both arguments are attached
                    // when the result is an HttpApiException.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException httpApiException)
                    {
                        httpApiException.OperationParameters = new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                            { "body", body },
                        };
                    }

                    return exception;
                }
            };

            // Awaited only for completion or failure; nothing is returned to the caller.
            await Configuration.ApiClient.PerformExchange(
                clientAdapter,
                response => ResponseChecker("ShareDocument", response),
                getResultValue,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                exceptionFactoryProcessing ?? this.ExceptionFactory);
        }

        /// <summary>
        /// Stop exists document sharing Stop exists document sharing
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document SyncId</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task StopDocumentSharingAsync(string syncId, DocumentStopSharingRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->StopDocumentSharing");
            // verify the required parameter 'body' is set
            if (body == null) throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling DocumentSharingApi->StopDocumentSharing");

            // Same path as ShareDocumentAsync but sent with PUT and a DocumentStopSharingRequest
            // body; the HTTP method is what separates the two operations on this path.
            var localVarPath = $"documents/sharing/{syncId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            var authService = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> clientAdapter = async (client) =>
            {
                var cancellationToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // By default set timeout for 5 minutes
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancellationToken = linkedCts.Token;

                    try
                    {
                        // PUTAsync receives the stop-sharing body under the linked
                        // caller-and-timeout token.
                        return await client.PUTAsync(localVarPath, body, cancellationToken);
                    }
                    catch (OperationCanceledException ex)
                    {
                        cancelToken.ThrowIfCancellationRequested();

                        throw;
                    }
                }
            };


            // No result is read on success, as the method returns a plain Task.
            Func<HttpClient, HttpResponseMessage, Task<bool>> getResultValue = null;

            HttpExceptionFactory exceptionFactoryProcessing = null;

            // define exceptionFactory processing
            exceptionFactoryProcessing = async (response) =>
            {
                // define exceptionFactory processing 404
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 always becomes a fixed "User not found" exception without reading the
                    // body, so Error details the server sends with a 404 are not parsed here.
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                            { "body", body },
                        },
                        "User not found");

                    return exception;
                }

                // define exceptionFactory processing default
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Non-404 JSON errors are parsed as Error and carry both syncId and body.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                            { "body", body },
                        },
                        apiException);

                    return exception;
                }
                else
                {
                    // Fallback for non-JSON errors; the two arguments are attached only to
                    // HttpApiException results.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException httpApiException)
                    {
                        httpApiException.OperationParameters = new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                            { "body", body },
                        };
                    }

                    return exception;
                }
            };

            await Configuration.ApiClient.PerformExchange(
                clientAdapter,
                response => ResponseChecker("StopDocumentSharing", response),
                getResultValue,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                exceptionFactoryProcessing ?? this.ExceptionFactory);
        }

        /// <summary>
        /// Stop sharing document all active Stop sharing document all active
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Document SyncId</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task StopSharingAllAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null) throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->StopSharingAll");

            // Uses a separate stop/{syncId} sub-path and takes only syncId; unlike
            // StopDocumentSharingAsync, no body is sent, and the request goes out as GET.
            var localVarPath = $"documents/sharing/stop/{syncId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            var authService = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> clientAdapter = async (client) =>
            {
                var cancellationToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // By default set timeout for 5 minutes
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancellationToken = linkedCts.Token;

                    try
                    {
                        return await client.GETAsync(localVarPath, cancellationToken, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException ex)
                    {
                        cancelToken.ThrowIfCancellationRequested();

                        throw;
                    }
                }
            };


            // As with the other Task-only methods, no success body is read.
            Func<HttpClient, HttpResponseMessage, Task<bool>> getResultValue = null;

            HttpExceptionFactory exceptionFactoryProcessing = null;

            // define exceptionFactory processing
            exceptionFactoryProcessing = async (response) =>
            {
                // define exceptionFactory processing 400
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    // A 400 is passed to ReadAsAsync<Error> whatever its content type, so a 400
                    // sent as plain text is still handled here, whereas other plain-text errors go
                    // to ExceptionFactory.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                        },
                        apiException);

                    return exception;
                }

                // define exceptionFactory processing default
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Other JSON errors, 404 included, take this branch and carry syncId.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                        },
                        apiException);

                    return exception;
                }
                else
                {
                    // Non-JSON errors are built by the instance factory and tagged with syncId
                    // when it returns an HttpApiException.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException httpApiException)
                    {
                        httpApiException.OperationParameters = new Dictionary<string, object>()
                        {
                            { "syncId", syncId },
                        };
                    }

                    return exception;
                }
            };

            await Configuration.ApiClient.PerformExchange(
                clientAdapter,
                response => ResponseChecker("StopSharingAll", response),
                getResultValue,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                exceptionFactoryProcessing ?? this.ExceptionFactory);
        }

        /// <summary>
        /// Update shared document to viewed  Call for set viewed 1 to recipients_status
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task UpdateSharedDocumentViewedAsync(DocumentViewedRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null) throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling DocumentSharingApi->UpdateSharedDocumentViewed");

            // The document is identified only through the request body, so body is the sole
            // required argument and the sole entry in every error's operation parameters.
            var localVarPath = "documents/sharing/viewed";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            var authService = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> clientAdapter = async (client) =>
            {
                var cancellationToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // By default set timeout for 5 minutes
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    cancellationToken = linkedCts.Token;

                    try
                    {
                        // Sent as POST with the DocumentViewedRequest body under the linked
                        // caller-and-timeout token.
                        return await client.POSTAsync(localVarPath, body, cancellationToken);
                    }
                    catch (OperationCanceledException ex)
                    {
                        cancelToken.ThrowIfCancellationRequested();

                        throw;
                    }
                }
            };


            // No success body is read; the returned Task completes when the exchange does.
            Func<HttpClient, HttpResponseMessage, Task<bool>> getResultValue = null;

            HttpExceptionFactory exceptionFactoryProcessing = null;

            // define exceptionFactory processing
            exceptionFactoryProcessing = async (response) =>
            {
                // define exceptionFactory processing 404
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 is parsed as Error whatever its content type, unlike
                    // StopDocumentSharingAsync, where the 404 message is fixed and the body
                    // ignored.
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "body", body },
                        },
                        apiException);

                    return exception;
                }

                // define exceptionFactory processing default
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var apiException = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exception = new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>()
                        {
                            { "body", body },
                        },
                        apiException);

                    return exception;
                }
                else
                {
                    // Non-JSON errors fall back to the instance factory and are tagged with body
                    // if an HttpApiException comes back.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException httpApiException)
                    {
                        httpApiException.OperationParameters = new Dictionary<string, object>()
                        {
                            { "body", body },
                        };
                    }

                    return exception;
                }
            };

            // The operation name passed to ResponseChecker is "UpdateSharedDocumentViewed".
            await Configuration.ApiClient.PerformExchange(
                clientAdapter,
                response => ResponseChecker("UpdateSharedDocumentViewed", response),
                getResultValue,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                exceptionFactoryProcessing ?? this.ExceptionFactory);
        }
    }
}
