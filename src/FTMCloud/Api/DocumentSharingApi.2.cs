/*
 * Sends the document-sharing HTTP calls of a cloud service: reading one shared document's info,
 * listing documents shared with the caller, fetching a sharing mail template, sharing a document,
 * stopping sharing for some users, and stopping it for all. Every operation follows one pattern.
 * It copies the configured default headers, adds an Accept header and builds a relative path, plus
 * a query string when there are query parameters. It wraps the HTTP verb in a request delegate
 * and, for reads, adds a parser delegate that deserializes the body into a captured local, then
 * passes both with a per-call exception factory to Configuration.ApiClient.PerformExchange.
 * Configuration, ResponseChecker and ExceptionFactory are shared instance state that is read on
 * every call, so replacing them changes how later calls behave. Each per-call factory turns an
 * error response into an HttpApiException by trying endpoint-specific status codes first, then
 * JSON error bodies, then the instance ExceptionFactory.
 */
#nullable enable
namespace Sync.JALTALOR.FTMCloud.Api {
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using Sync.JALTALOR.Services.GeneralClient;
    using Sync.JALTALOR.FTMCloud.Client;
    using Sync.JALTALOR.FTMCloud.Model;

    /// <summary>
    /// Holds no per-request state: each operation builds its headers, path and delegates in locals,
    /// so the only state calls share is the three configurable members.
    /// </summary>
    public class DocumentSharingApi : IDocumentSharingApi
    {
        /// <summary>
        /// Placeholder that yields null for any response; the constructor overwrites it with
        /// HttpConfiguration.DefaultExceptionFactory before any operation can run.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentSharingApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public DocumentSharingApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration? configuration = null)
        {
            // A null argument falls back to the shared HttpConfiguration.Default, so instances
            // built without a configuration share that one object, with its ApiClient, default
            // headers and auth service.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;

            // Both delegates start from static defaults and can be swapped afterwards through the
            // setters; operations read them at call time, so a replacement affects every later
            // call.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Read from the current Configuration on each call, so it follows any later
            // replacement of that property.
            return Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Sync.JALTALOR.FTMCloud.Client.HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the exception factory.
        /// </summary>
        /// <value>An instance of ExceptionFactory</value>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            // The check runs on every read, which includes the fallback step inside each
            // operation's error handling.
            get
            {
                // A delegate combined with += has more than one entry in its invocation list, and
                // a normal call keeps only the last target's return value. Example: factory a + b
                // has a list of length 2, so the getter throws instead of silently dropping a's
                // exception. A null field passes the check.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // Returns the stored delegate unchanged, including null if null was assigned.
                return _exceptionFactory;
            }
            // Accepts any value, including null or a multicast delegate; nothing is checked here,
            // so a multicast value only fails when an operation's fallback step reads the getter.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the response checker method.
        /// </summary>
        /// <value>An instance of ResponseChecker</value>
        public Func<string, System.Net.Http.HttpResponseMessage, bool> ResponseChecker { get; set; }

    
        /// <summary>
        /// Get shared document metadata information
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of SharedDocumentInfoResponse</returns>
        public async System.Threading.Tasks.Task<SharedDocumentInfoResponse?> GetSharedDocumentInfoAsync(string syncId, global::System.Threading.CancellationToken cancelToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->GetSharedDocumentInfo");

            // syncId is inserted as given and the path is relative to the configured base path;
            // for example, "A1" gives "documents/sharing/A1".
            var localVarPath = $"documents/sharing/{syncId}";
            // This endpoint has no query parameters, so the list stays null.
            List<KeyValuePair<String, String>>? localVarQueryParams = null;
            // Copying the defaults keeps the Accept header added below out of the shared
            // Configuration.DefaultHeader. Dictionary.Add throws ArgumentException if the defaults
            // already hold an "Accept" key.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            String?[] localVarHttpContentTypes = new String?[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
        
            String?[] localVarHttpHeaderAccepts = new String?[] {
                "application/json"
            };
            // When SelectHeaderAccept returns null, the request goes out without an Accept header.
            String? localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // The auth service is read once per call and handed to PerformExchange with the other
            // pieces.
            var authService = Configuration.AuthService;
    
            // With a null list, ?.Count gives null and null > 0 is false, so the path is sent
            // exactly as built above.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
        
            // PerformExchange supplies the HttpClient; the lambda captures the path and the token.
            // ResponseContentRead makes the response task finish only after the body is buffered,
            // so the parser and the error factory below can read the content.
            Func<HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> requestFunction = (HttpClient client) => {
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
    
            // Captured by the parser closure below, which assigns it; if the parser never runs,
            // the method returns null.
            SharedDocumentInfoResponse? resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> resultParser = async (HttpClient client, System.Net.Http.HttpResponseMessage response) => {
                // Deserializes with the caller's token, so cancelling also stops the body read.
                resultValue = await response.Content.ReadAsAsync<SharedDocumentInfoResponse>(cancelToken);
                return true;
            };
    
            HttpExceptionFactory overrideExceptionFactory = null;
            // Special exception handling for Error codes for this endpoint
            overrideExceptionFactory = async (response) => 
            {
                // Status 404 is matched before the generic JSON branch. Example: GET
                // documents/sharing/A1 returns 404, the body is read as Error, and the result is
                // HttpApiException(404, "Error calling <uri>. Status NotFound") carrying syncId
                // "A1".
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, tempErrorResult);
                }
        
                // For any other status, the media type is lowercased before IsJsonMime, so
                // "Application/JSON" is tested as "application/json". A response without a content
                // type skips this branch.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType!.ToLower()))
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, tempErrorResult);
                }
                // Falls back to the instance ExceptionFactory through its getter, which throws
                // InvalidOperationException if a multicast delegate was assigned.
                var otherException = await ExceptionFactory(response);
                // Only an HttpApiException gets its OperationParameters replaced with the syncId
                // entry; any other exception type, or null, is returned unchanged.
                if (otherException is Sync.JALTALOR.Services.GeneralClient.HttpApiException realException)
                {
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    realException.OperationParameters = customData;
                }
                return otherException;
            };
        
            // The response checker is wrapped so that the shared ResponseChecker also receives the
            // operation name "GetSharedDocumentInfo", which lets one checker tell endpoints apart.
            await Configuration.ApiClient.PerformExchange(
                requestFunction,
                response => ResponseChecker("GetSharedDocumentInfo", response),
                resultParser,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                overrideExceptionFactory ?? ExceptionFactory,
                true, 
                null);
            // Holds whatever the parser stored during the exchange, or null if it never ran.
            return resultValue;
        }

        /// <summary>
        /// Get list of documents that were shared to me
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of SharedDocumentsListResponse</returns>
        public async System.Threading.Tasks.Task<SharedDocumentsListResponse?> GetSharedDocumentsListAsync(global::System.Threading.CancellationToken cancelToken = default(global::System.Threading.CancellationToken))
        {
            // Fixed path with no parameters, so there is nothing to validate before the request is
            // built.
            var localVarPath = "documents/sharing";
            List<KeyValuePair<String, String>>? localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            String?[] localVarHttpContentTypes = new String?[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
        
            String?[] localVarHttpHeaderAccepts = new String?[] {
                "application/json"
            };
            String? localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            var authService = Configuration.AuthService;
    
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
        
            Func<HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> requestFunction = (HttpClient client) => {
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
    
            SharedDocumentsListResponse? resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> resultParser = async (HttpClient client, System.Net.Http.HttpResponseMessage response) => {
                resultValue = await response.Content.ReadAsAsync<SharedDocumentsListResponse>(cancelToken);
                return true;
            };
    
            // The factory below has no status-specific branch; JSON error bodies and everything
            // else go through the same two steps.
            HttpExceptionFactory overrideExceptionFactory = null;
            // Special exception handling for Error codes for this endpoint
            overrideExceptionFactory = async (response) => 
            {
        
                // Without method arguments there is nothing to record, so the exception is built
                // without a customData dictionary, unlike the other operations.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType!.ToLower()))
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", tempErrorResult);
                }
                // The fallback result is returned as it is, with no OperationParameters attached.
                var otherException = await ExceptionFactory(response);
                return otherException;
            };
        
            // The checker receives the operation name "GetSharedDocumentsList".
            await Configuration.ApiClient.PerformExchange(
                requestFunction,
                response => ResponseChecker("GetSharedDocumentsList", response),
                resultParser,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                overrideExceptionFactory ?? ExceptionFactory,
                true, 
                null);
            // Null unless the parser ran and stored a deserialized list.
            return resultValue;
        }

        /// <summary>
        /// Get Document sharing (mail) template
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="format"> (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of SharingMailTemplateResponse</returns>
        public async System.Threading.Tasks.Task<SharingMailTemplateResponse?> GetSharingMailTemplateAsync(string? format = null, global::System.Threading.CancellationToken cancelToken = default(global::System.Threading.CancellationToken))
        {
            // The template path is a fixed sub-path of documents/sharing.
            var localVarPath = "documents/sharing/mail-template";
            List<KeyValuePair<String, String>>? localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            String?[] localVarHttpContentTypes = new String?[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
        
            String?[] localVarHttpHeaderAccepts = new String?[] {
                "application/json"
            };
            String? localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The list is created unconditionally but filled only when format is given. Example:
            // format null leaves Count at 0 and the path unchanged; a non-null format adds its
            // pairs, and GeneratePathAndQuery then builds the query string.
            localVarQueryParams = new List<KeyValuePair<String, String>>();
            if (format != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "format", format)); // query parameter
            var authService = Configuration.AuthService;
    
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
        
            Func<HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> requestFunction = (HttpClient client) => {
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
    
            SharingMailTemplateResponse? resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> resultParser = async (HttpClient client, System.Net.Http.HttpResponseMessage response) => {
                // The deserialized template is stored in the captured local returned at the end.
                resultValue = await response.Content.ReadAsAsync<SharingMailTemplateResponse>(cancelToken);
                return true;
            };
    
            HttpExceptionFactory overrideExceptionFactory = null;
            // Special exception handling for Error codes for this endpoint
            overrideExceptionFactory = async (response) => 
            {
        
                // This endpoint has no status-specific branch, so any error with a JSON content
                // type is parsed as Error.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType!.ToLower()))
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var customData = new Dictionary<string, object?>();
                    // The key is set even when format is null, so the dictionary always holds a
                    // "format" entry, possibly with a null value.
                    customData["format"] = format;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, tempErrorResult);
                }
                var otherException = await ExceptionFactory(response);
                // As in the other operations, only an HttpApiException from the fallback gets the
                // format entry attached.
                if (otherException is Sync.JALTALOR.Services.GeneralClient.HttpApiException realException)
                {
                    var customData = new Dictionary<string, object?>();
                    customData["format"] = format;
                    realException.OperationParameters = customData;
                }
                return otherException;
            };
        
            // The checker receives the operation name "GetSharingMailTemplate".
            await Configuration.ApiClient.PerformExchange(
                requestFunction,
                response => ResponseChecker("GetSharingMailTemplate", response),
                resultParser,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                overrideExceptionFactory ?? ExceptionFactory,
                true, 
                null);
            // Null unless the parser ran.
            return resultValue;
        }

        /// <summary>
        /// Share document to users.
        /// </summary>
        /// <remarks>
        /// For every user-email in the list will send a email and a push notification.
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ShareDocumentAsync(string syncId, DocumentShareRequest body, global::System.Threading.CancellationToken cancelToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->ShareDocument");
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling DocumentSharingApi->ShareDocument");

            // Same path as GetSharedDocumentInfo; only the verb, POST here, sets the two calls
            // apart.
            var localVarPath = $"documents/sharing/{syncId}";
            List<KeyValuePair<String, String>>? localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            String?[] localVarHttpContentTypes = new String?[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
        
            String?[] localVarHttpHeaderAccepts = new String?[] {
                "application/json"
            };
            String? localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            var authService = Configuration.AuthService;
    
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
        
            Func<HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> requestFunction = (HttpClient client) => {
                // The request body object is passed to POSTAsync, which does the serialization.
                return client.POSTAsync(localVarPath, body, cancelToken);
            };
        
            // The override factory below records both syncId and the body object in every
            // HttpApiException it builds.
            HttpExceptionFactory overrideExceptionFactory = null;
            // Special exception handling for Error codes for this endpoint
            overrideExceptionFactory = async (response) => 
            {
                // Status 409 is matched first and gets a fixed message instead of a parsed body,
                // so any error payload on a 409 is not read.
                if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    // The request body object itself is placed in customData next to syncId.
                    customData["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, "Document belongs to the user OR not yet registered user already in pending list to sharing");
                }
        
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType!.ToLower()))
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    customData["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, tempErrorResult);
                }
                // For non-JSON errors the instance factory decides the exception, and the
                // arguments are attached only if it returns an HttpApiException.
                var otherException = await ExceptionFactory(response);
                if (otherException is Sync.JALTALOR.Services.GeneralClient.HttpApiException realException)
                {
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    customData["body"] = body;
                    realException.OperationParameters = customData;
                }
                return otherException;
            };
        
            // A null parser is passed because this operation returns no value; the method
            // completes once the exchange does.
            await Configuration.ApiClient.PerformExchange(
                requestFunction,
                response => ResponseChecker("ShareDocument", response),
                null,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                overrideExceptionFactory ?? ExceptionFactory,
                true, 
                null);
        }

        /// <summary>
        /// Stop document sharing.
        /// </summary>
        /// <remarks>
        /// Users receive a push-notification that document is no longer shared to them.
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task StopDocumentSharingAsync(string syncId, DocumentStopSharingRequest body, global::System.Threading.CancellationToken cancelToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->StopDocumentSharing");
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling DocumentSharingApi->StopDocumentSharing");

            // The same resource path as sharing, but sent with PUT.
            var localVarPath = $"documents/sharing/{syncId}";
            List<KeyValuePair<String, String>>? localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            String?[] localVarHttpContentTypes = new String?[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
        
            String?[] localVarHttpHeaderAccepts = new String?[] {
                "application/json"
            };
            String? localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            var authService = Configuration.AuthService;
    
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
        
            Func<HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> requestFunction = (HttpClient client) => {
                // The stop-sharing request object is sent as the PUT body.
                return client.PUTAsync(localVarPath, body, cancelToken);
            };
        
            HttpExceptionFactory overrideExceptionFactory = null;
            // Special exception handling for Error codes for this endpoint
            overrideExceptionFactory = async (response) => 
            {
                // Status 404 gets the fixed message "User not found" without reading the body,
                // unlike GetSharedDocumentInfo, which parses an Error on 404.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    customData["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, "User not found");
                }
        
                // Other statuses with a JSON content type are parsed as Error and carry syncId and
                // body.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType!.ToLower()))
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    customData["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, tempErrorResult);
                }
                // The fallback runs the same getter check as the other operations.
                var otherException = await ExceptionFactory(response);
                if (otherException is Sync.JALTALOR.Services.GeneralClient.HttpApiException realException)
                {
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    customData["body"] = body;
                    realException.OperationParameters = customData;
                }
                return otherException;
            };
        
            // The checker receives "StopDocumentSharing", and no parser is given, since the call
            // has no result.
            await Configuration.ApiClient.PerformExchange(
                requestFunction,
                response => ResponseChecker("StopDocumentSharing", response),
                null,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                overrideExceptionFactory ?? ExceptionFactory,
                true, 
                null);
        }

        /// <summary>
        /// Stop sharing to all users
        /// </summary>
        /// <remarks>
        /// Remove all users from pending and active sharing lists. Users who receive a push notification that document is no longer shared to them
        /// </remarks>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task StopSharingAllAsync(string syncId, global::System.Threading.CancellationToken cancelToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling DocumentSharingApi->StopSharingAll");

            // Uses its own "stop" segment; for example, "A1" gives "documents/sharing/stop/A1".
            var localVarPath = $"documents/sharing/stop/{syncId}";
            List<KeyValuePair<String, String>>? localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            String?[] localVarHttpContentTypes = new String?[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
        
            String?[] localVarHttpHeaderAccepts = new String?[] {
                "application/json"
            };
            String? localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            var authService = Configuration.AuthService;
    
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
        
            Func<HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> requestFunction = (HttpClient client) => {
                // Sent as a GET with no request body, buffering the response content like the read
                // operations.
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
        
            HttpExceptionFactory overrideExceptionFactory = null;
            // Special exception handling for Error codes for this endpoint
            overrideExceptionFactory = async (response) => 
            {
                // Status 400 is matched first and its body is read as Error without checking the
                // content type, unlike the JSON branch below.
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, tempErrorResult);
                }
        
                // Other statuses are parsed as Error only when the lowercased media type is JSON.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType!.ToLower()))
                {
                    var tempErrorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", customData, tempErrorResult);
                }
                // Anything else goes to the instance factory, with syncId attached only to an
                // HttpApiException result.
                var otherException = await ExceptionFactory(response);
                if (otherException is Sync.JALTALOR.Services.GeneralClient.HttpApiException realException)
                {
                    var customData = new Dictionary<string, object?>();
                    customData["syncId"] = syncId;
                    realException.OperationParameters = customData;
                }
                return otherException;
            };
        
            // The checker receives "StopSharingAll"; the null parser means no response body is
            // deserialized.
            await Configuration.ApiClient.PerformExchange(
                requestFunction,
                response => ResponseChecker("StopSharingAll", response),
                null,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                overrideExceptionFactory ?? ExceptionFactory,
                true, 
                null);
        }
    }
}
#nullable restore
