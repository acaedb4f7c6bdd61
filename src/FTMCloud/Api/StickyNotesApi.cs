/*
 * Wraps the sticky-note endpoints of a per-document cloud service as async methods. Each method
 * turns its arguments into a relative path, optional query pairs and a header set, then hands
 * three closures to Configuration.ApiClient.PerformExchange: one sends the HTTP call under a
 * five-minute limit, one reads a successful body into a local result, and one builds an exception
 * from a failed response. All methods read the instance's Configuration, ResponseChecker and
 * ExceptionFactory at call time, so reassigning them affects later calls. Required arguments are
 * checked before any network work, and each method returns whatever its success closure stored.
 */
using System;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;
using FTM.Shared.Logging;
using System.Net.Http.Formatting;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// All eight endpoint methods repeat the same steps: argument checks, path, headers, query
    /// pairs, request closure, success closure, failure closure, then PerformExchange. A change to
    /// timeouts, header handling or error mapping usually has to be made in each of them to keep
    /// their behaviour consistent.
    /// </summary>
    public class StickyNotesApi : IStickyNotesApi 
    {
        /// <summary>
        /// Backing field for ExceptionFactory. The constructor always overwrites this starting
        /// value, so every instance begins with HttpConfiguration.DefaultExceptionFactory unless a
        /// caller assigns another factory.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;


        /// <summary>
        /// Passing null, which is the default, makes the instance use whatever
        /// HttpConfiguration.Default returns. Its ApiClient, DefaultHeader and AuthService then
        /// drive every request made through this object.
        /// </summary>
        public StickyNotesApi(HttpConfiguration configuration = null)
        {
            // A non-null configuration is kept as given. Later requests read its members on each
            // call, so changes made to that object after construction are seen by subsequent
            // calls.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;
            // The checker and the factory come from static members of HttpConfiguration, not from
            // the configuration chosen above. A custom configuration therefore does not change
            // them; assign the properties after construction to override them.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

/// <summary>
/// Gets the base path of the API client.
/// </summary>
/// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through Configuration on every call, so assigning a new Configuration later
            // changes the value returned here.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public HttpConfiguration Configuration{ get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public HttpExceptionFactory ExceptionFactory
        {
            // The invocation list is inspected on every read, not when the delegate is assigned. A
            // delegate combined with += would, when invoked, yield only the last handler's task.
            // The getter refuses such a delegate instead of silently dropping the other handlers'
            // results.
            get
            {
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // This throw happens wherever the property is read, and that includes the
                    // failure closures below. A multicast factory therefore surfaces as an
                    // InvalidOperationException while a failed response is being handled, not as
                    // an HTTP error.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts any value, including null and combined delegates. Checks happen
            // only in the getter, and the failure closures invoke whatever the getter returns, so
            // a usable single-target factory must be assigned before a request can fail.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the response checker delegate.
        /// </summary>
        public Func<String, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Create many sticky notes 
        /// </summary>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StickyNotesCreateManyResponse</returns>
        public async System.Threading.Tasks.Task<StickyNotesCreateManyResponse> CreateStickyNotesBulkAsync(string syncId, StickyNotesCreateManyRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->CreateStickyNotesBulk");

            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->CreateStickyNotesBulk");



            // The path is relative and syncId is concatenated as given; for example, syncId "abc"
            // yields "documents/abc/sticky-notes/create". The null check above is the only
            // validation applied to it.
            String localVarPath = "documents/" + syncId + "/sticky-notes/create";

            // This endpoint has no query parameters, so the list stays null. The later
            // "localVarQueryParams?.Count > 0" test then compares null with 0, which is false, so
            // the path is left as built.
            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // JSON is the only request content type offered for the body sent with this POST.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // DefaultHeader is copied into a fresh dictionary so the per-call Accept entry never
            // lands in the shared configuration. The copy uses the default case-sensitive
            // comparer, so if DefaultHeader already holds a key spelled exactly "Accept", the Add
            // below throws ArgumentException.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            // SelectHeaderAccept may return null. In that case no Accept header is added and the
            // request goes out with only the default headers.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // This closure is passed to PerformExchange rather than run here, so it executes only
            // when that call invokes it, with the HttpClient it supplies. Each invocation creates
            // fresh token sources, so every invocation gets its own five-minute window.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                // Starts as the caller's token and is replaced by the linked token before the
                // request is sent.
                CancellationToken serverSideCt = cancelToken;
                // The linked token fires when either the caller cancels or five minutes pass. Both
                // sources are disposed when the using blocks exit, and that happens only after the
                // awaited request has finished or thrown, so the timer covers the whole send.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    // When the send is cancelled, the catch first checks the caller's own token.
                    // If the caller cancelled, ThrowIfCancellationRequested throws a new
                    // OperationCanceledException tied to cancelToken, which callers can match
                    // against their token. Otherwise the original exception, such as one from the
                    // timer, is rethrown with its stack intact.
                    try
                    {
                        // The body object goes out with POST under the linked token, so either the
                        // caller or the five-minute timer can abort it.
                        return await client.POSTAsync(localVarPath, body, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // Filled only by the success closure. It stays null if PerformExchange finishes
            // without invoking that closure.
            StickyNotesCreateManyResponse resultValue = null;
            // The body is read with the caller's cancelToken, not the linked token, so the
            // five-minute limit does not cover reading the response here. The closure writes into
            // the captured local, and that local is how the parsed result reaches the return
            // statement.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<StickyNotesCreateManyResponse>(cancelToken);
                return true;
            };

            // Built per call so the error can carry this call's arguments in OperationParameters.
            // A failed response is mapped in a fixed order: not-found first, then a JSON error
            // body, then the configured ExceptionFactory.
            HttpExceptionFactory fallbackExceptionFactory = null;
                fallbackExceptionFactory = async (response) =>
                {
                    // A 404 is decided before the content is inspected, so any JSON error body on
                    // a 404 is never read. The status is formatted by enum name, giving a message
                    // like "Error calling <request URI>. Status NotFound", and the request URI
                    // part is empty when RequestMessage is null.
                    if(response.StatusCode == HttpStatusCode.NotFound)
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"body", body}}, "Content not found");

                    // The media type is lower-cased before the JSON test, so "Application/JSON" is
                    // checked as "application/json". A response with no Content-Type header skips
                    // straight to the configured factory.
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        // The server's error body is deserialized with the caller's token and
                        // attached to the exception together with the arguments.
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"body", body}}, error);
                    }

                    // ExceptionFactory is read at failure time. The multicast check runs now, and
                    // a factory assigned after the call began is the one that gets used.
                    Exception exception = await ExceptionFactory(response);

                    // Only an HttpApiException gets the call's arguments attached. Any other
                    // exception type, or a null result, is returned exactly as the factory
                    // produced it.
                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}, {"body", body}};

                    return exception;
                };
            // The shared ResponseChecker is wrapped so it receives this operation's name,
            // "CreateStickyNotesBulk", alongside the response. One checker can therefore treat
            // endpoints differently.
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("CreateStickyNotesBulk", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
            // Returns the value stored by the success closure, or null if that closure was never
            // invoked.
            return resultValue;
        }

        /// <summary>
        /// Fetch hints for sticky notes persons in the specified document. Hints: count, birthday, death day, birth location, permisions 
        /// </summary>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StickyNoteGetHintsResponse</returns>
        public async System.Threading.Tasks.Task<StickyNoteGetHintsResponse> GetHintsForStickyNotesByPersonAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->GetHintsForStickyNotesByPerson");



            // With syncId "abc" this becomes "documents/abc/sticky-notes/hints". No query pairs
            // are added, so the null list leaves it unchanged below.
            String localVarPath = "documents/" + syncId + "/sticky-notes/hints";

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // The same JSON content type list is offered here, even though this GET carries no
            // request body.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // This is a per-call copy of the default headers, so adding Accept does not change the
            // shared configuration, and a preexisting "Accept" key in DefaultHeader would make the
            // Add throw.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Each invocation sends a GET with no body and creates its own timer, linked with the
            // caller's token.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                CancellationToken serverSideCt = cancelToken;
                // Five minutes after the closure starts, the linked token cancels the GET even if
                // the caller never cancels.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    // A cancellation by the caller is rethrown against the caller's token. A
                    // timeout keeps its original exception, so callers can tell the two apart.
                    try
                    {
                        return await client.GETAsync(localVarPath, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // Holds the parsed hints. It stays null if PerformExchange never invokes the success
            // closure.
            StickyNoteGetHintsResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = async (client, response) =>
            {
                // This read uses the caller's token only; the five-minute timer has been disposed
                // by the time it runs.
                resultValue = await response.Content.ReadAsAsync<StickyNoteGetHintsResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory fallbackExceptionFactory = null;
                // Unlike the create, remove and upload methods, this mapping has no separate 404
                // branch. A 404 with a JSON body becomes an HttpApiException carrying the parsed
                // Error, and any other 404 goes to ExceptionFactory.
                fallbackExceptionFactory = async (response) =>
                {

                    // Only JSON error bodies are parsed here; a non-JSON body is left to the
                    // configured factory.
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}}, error);
                    }

                    // The getter runs here, so a multicast factory raises
                    // InvalidOperationException at this point instead of returning an exception.
                    Exception exception = await ExceptionFactory(response);

                    // Only syncId is recorded, because it is this endpoint's only argument.
                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}};

                    return exception;
                };
            // The checker receives the name "GetHintsForStickyNotesByPerson" for this call.
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("GetHintsForStickyNotesByPerson", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
            // Returns the parsed hints response, or null if no success body was read.
            return resultValue;
        }

        /// <summary>
        /// Fetch the list of persons with sticky notes in the specified document. 
        /// </summary>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StickyNoteGetPersonsListResponse</returns>
        public async System.Threading.Tasks.Task<StickyNoteGetPersonsListResponse> GetListOfPersonsInStickyNotesAsync(string syncId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->GetListOfPersonsInStickyNotes");



            // With syncId "abc" this is "documents/abc/sticky-notes/persons", a GET with no query
            // string.
            String localVarPath = "documents/" + syncId + "/sticky-notes/persons";

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // The headers are copied per call. A key spelled "Accept" already present in
            // DefaultHeader would make the Add below throw.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Every attempt to run this closure gets its own five-minute timer, linked with the
            // caller's token.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                CancellationToken serverSideCt = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    try
                    {
                        // Caller cancellation is rethrown against cancelToken; a timeout
                        // propagates as the original exception.
                        return await client.GETAsync(localVarPath, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // Stays null unless the success closure runs.
            StickyNoteGetPersonsListResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = async (client, response) =>
            {
                // The body is deserialized with the caller's token, outside the five-minute
                // window.
                resultValue = await response.Content.ReadAsAsync<StickyNoteGetPersonsListResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory fallbackExceptionFactory = null;
                // There is no 404 branch here. Failures go through the JSON check first, then the
                // configured factory.
                fallbackExceptionFactory = async (response) =>
                {

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}}, error);
                    }

                    // The factory is read at failure time, so the multicast check applies now.
                    Exception exception = await ExceptionFactory(response);

                    // A non-HttpApiException result from the factory is returned without the
                    // syncId attached.
                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}};

                    return exception;
                };
            // The checker is told the operation is "GetListOfPersonsInStickyNotes".
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("GetListOfPersonsInStickyNotes", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
            // Returns the persons list, or null if no success body was read.
            return resultValue;
        }

        /// <summary>
        /// Fetch the list of sticky notes for the specified document 
        /// </summary>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="includeOnlyPersonal">Exclude all notes not marked as personal</param>
        /// <param name="excludeDeletedByAuthor">Exclude notes that are self-deleted by their original author</param>
        /// <param name="extended">Fetch only the content that has been added more recently</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StickyNoteGetListResponse</returns>
        public async System.Threading.Tasks.Task<StickyNoteGetListResponse> GetListOfStickyNotesAsync(string syncId, bool? includeOnlyPersonal = null, bool? excludeDeletedByAuthor = null, bool? extended = null, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->GetListOfStickyNotes");



            // This is the collection path itself, "documents/abc/sticky-notes" for syncId "abc";
            // the optional flags are added as query pairs below.
            String localVarPath = "documents/" + syncId + "/sticky-notes";

            // The null value is replaced with an empty list further down, so this method always
            // hands PerformExchange a list rather than null.
            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // As in the other methods, a per-call copy of the defaults, with Accept added only
            // when SelectHeaderAccept returns non-null.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);


            // query params
            localVarQueryParams = new List<KeyValuePair<String, String>>();

            // Each flag contributes pairs only when it has a value; false is still sent, because
            // only null is skipped. For example, includeOnlyPersonal=false,
            // excludeDeletedByAuthor=null and extended=true add pairs for includeOnlyPersonal and
            // then extended, in that order. ParameterToKeyValuePairs decides how the bool is
            // written.
            if (includeOnlyPersonal != null)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "includeOnlyPersonal",includeOnlyPersonal)); // query parameter
            // A null excludeDeletedByAuthor adds nothing, so the server sees no value for it at
            // all instead of false.
            if (excludeDeletedByAuthor != null)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "excludeDeletedByAuthor",excludeDeletedByAuthor)); // query parameter
            // The extended flag is appended last, after the other two flags.
            if (extended != null)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "extended",extended)); // query parameter

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                // With all three flags null, the list is empty, Count is 0 and the path stays
                // unchanged. Otherwise GeneratePathAndQuery folds the pairs into the path, and the
                // same list is also passed to PerformExchange.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // The closure captures the final path, so any query string built above is part of the
            // GET.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                CancellationToken serverSideCt = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    try
                    {
                        // The GET runs under the linked token, so the caller's cancellation or the
                        // five-minute timer can end it.
                        return await client.GETAsync(localVarPath, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // Remains null unless the success closure stores the parsed list.
            StickyNoteGetListResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = async (client, response) =>
            {
                // Uses only the caller's token, so reading the body is not bounded by the
                // five-minute timer.
                resultValue = await response.Content.ReadAsAsync<StickyNoteGetListResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory fallbackExceptionFactory = null;
                // There is no 404 branch. The JSON check runs first, then the configured factory.
                fallbackExceptionFactory = async (response) =>
                {

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        // All four arguments are recorded, and null flags are stored as null
                        // values. A failure report therefore shows exactly which filters were
                        // omitted.
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"includeOnlyPersonal", includeOnlyPersonal}, {"excludeDeletedByAuthor", excludeDeletedByAuthor}, {"extended", extended}}, error);
                    }

                    // The factory is read now, at failure time, so a multicast factory throws
                    // InvalidOperationException here.
                    Exception exception = await ExceptionFactory(response);

                    // Only an HttpApiException receives the four recorded arguments.
                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}, {"includeOnlyPersonal", includeOnlyPersonal}, {"excludeDeletedByAuthor", excludeDeletedByAuthor}, {"extended", extended}};

                    return exception;
                };
            // The checker receives "GetListOfStickyNotes" as the operation name.
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("GetListOfStickyNotes", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
            // Returns the parsed list, or null if the success closure never ran.
            return resultValue;
        }

        /// <summary>
        /// Fetch the specified sticky note 
        /// </summary>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="noteId">Family Tree Maker Sticky Note Id to get</param>
        /// <param name="extended">Fetch only the content that has been added more recently</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StickyNoteItem</returns>
        public async System.Threading.Tasks.Task<StickyNoteItem> GetStickyNoteByIdAsync(string syncId, string noteId, bool? extended = null, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->GetStickyNoteById");

            // verify the required parameter 'noteId' is set
            if (noteId == null)
                throw new HttpApiException(400, "Missing required parameter 'noteId' when calling StickyNotesApi->GetStickyNoteById");



            // noteId becomes the final path segment, as given. For example, syncId "abc" and
            // noteId "n1" give "documents/abc/sticky-notes/n1", before any query string is added.
            String localVarPath = "documents/" + syncId + "/sticky-notes/" + noteId;

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // Headers are copied per call, so the Accept entry stays local to this request.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);


            // query params
            localVarQueryParams = new List<KeyValuePair<String, String>>();

            // extended is the only optional query value. When it is null the list stays empty, and
            // the path below is left as built.
            if (extended != null)
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "extended",extended)); // query parameter

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                // Runs only when extended was supplied, appending its pair to the note's path.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Each invocation creates its own linked token from the caller's token and a
            // five-minute timer.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                CancellationToken serverSideCt = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    try
                    {
                        // The GET is bounded by both the caller's cancellation and the five-minute
                        // timer.
                        return await client.GETAsync(localVarPath, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // Null until the success closure stores the parsed note.
            StickyNoteItem resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = async (client, response) =>
            {
                // Deserialized as a single StickyNoteItem using the caller's token.
                resultValue = await response.Content.ReadAsAsync<StickyNoteItem>(cancelToken);
                return true;
            };

            HttpExceptionFactory fallbackExceptionFactory = null;
                // There is no 404 branch here. A missing note with a JSON body becomes an
                // HttpApiException carrying the server's Error, and any other failure goes to the
                // factory.
                fallbackExceptionFactory = async (response) =>
                {

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        // syncId, noteId and extended are all recorded, so the failing note can be
                        // identified from the exception.
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"noteId", noteId}, {"extended", extended}}, error);
                    }

                    // The factory is read at failure time and must be a single-target delegate.
                    Exception exception = await ExceptionFactory(response);

                    // Only an HttpApiException gets these three arguments attached.
                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}, {"noteId", noteId}, {"extended", extended}};

                    return exception;
                };
            // The checker is given "GetStickyNoteById" for this call.
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("GetStickyNoteById", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
            // Returns the note, or null if the success closure never ran.
            return resultValue;
        }

        /// <summary>
        /// Remove the specified sticky notes 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task RemoveStickyNotesAsync(string syncId, StickyNoteRemoveNotesRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->RemoveStickyNotes");

            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->RemoveStickyNotes");


            // With syncId "abc" this is "documents/abc/sticky-notes/remove"; the notes to remove
            // travel in the body, not the path.
            String localVarPath = "documents/" + syncId + "/sticky-notes/remove";

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // Accept is still requested as JSON, even though no success body is read by this
            // method.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Each invocation gets its own five-minute limit, linked with the caller's token.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                CancellationToken serverSideCt = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    try
                    {
                        // The request body is sent with DELETE, so which notes to remove is
                        // carried in the request content, not the URL.
                        return await client.DELETEAsync(localVarPath, body, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // No success closure is supplied, so nothing is read from a successful response, and
            // the method has no result to return.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = null;
            HttpExceptionFactory fallbackExceptionFactory = null;
                // Mapping order: 404 first, then a JSON error body, then the configured factory.
                fallbackExceptionFactory = async (response) =>
                {
                    // A 404 becomes an HttpApiException with the text "Content not found" and the
                    // two arguments, without reading the body.
                    if(response.StatusCode == HttpStatusCode.NotFound)
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"body", body}}, "Content not found");

                    // A JSON error body is parsed into Error with the caller's token and attached
                    // together with syncId and body.
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"body", body}}, error);
                    }

                    // The factory is read at failure time, so the multicast check applies here.
                    Exception exception = await ExceptionFactory(response);

                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}, {"body", body}};

                    return exception;
                };
            // The method completes once the exchange completes; failures surface through
            // PerformExchange and the closures above.
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("RemoveStickyNotes", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
        }

        /// <summary>
        /// Update an existing sticky note 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StickyNotesUpdateResponse</returns>
        public async System.Threading.Tasks.Task<StickyNotesUpdateResponse> UpdateStickyNotesAsync(string syncId, StickyNoteUpdatedNotesRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->UpdateStickyNotes");

            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->UpdateStickyNotes");


            // With syncId "abc" this is "documents/abc/sticky-notes/update"; the changed notes go
            // in the body.
            String localVarPath = "documents/" + syncId + "/sticky-notes/update";

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // Per-call copy of the defaults; a key spelled "Accept" already in DefaultHeader would
            // make the Add throw.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // A fresh timer is linked with the caller's token for every invocation.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                CancellationToken serverSideCt = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    try
                    {
                        // The body is sent with PUT under the linked token.
                        return await client.PUTAsync(localVarPath, body, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // Null until the success closure stores the parsed update response.
            StickyNotesUpdateResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = async (client, response) =>
            {
                // The update response is read with the caller's token only.
                resultValue = await response.Content.ReadAsAsync<StickyNotesUpdateResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory fallbackExceptionFactory = null;
                // There is no 404 branch here, unlike remove and upload. Failures go through the
                // JSON check, then the factory.
                fallbackExceptionFactory = async (response) =>
                {

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        // syncId and the body object are recorded for the error report.
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"body", body}}, error);
                    }

                    // The factory is read at failure time, not when the call began.
                    Exception exception = await ExceptionFactory(response);

                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}, {"body", body}};

                    return exception;
                };
            // The checker receives the name "UpdateStickyNotes".
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("UpdateStickyNotes", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
            // Returns the parsed update response, or null if the success closure never ran.
            return resultValue;
        }

        /// <summary>
        /// Upload a sticky note 
        /// </summary>
        /// <param name="syncId">Family Tree Maker Cloud ID of document to be synchronized. This GUID will be identical across all FTM clients.</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StickyNoteUploadNotesResponse</returns>
        public async System.Threading.Tasks.Task<StickyNoteUploadNotesResponse> UploadStickyNotesAsync(string syncId, StickyNoteUploadNotesRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)) 
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling StickyNotesApi->UploadStickyNotes");

            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling StickyNotesApi->UploadStickyNotes");



            // With syncId "abc" this is "documents/abc/sticky-notes/upload". It is POSTed like the
            // bulk-create path but ends in "upload".
            String localVarPath = "documents/" + syncId + "/sticky-notes/upload";

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };

            // Headers are copied per call, so Accept stays local to this request.
            Dictionary<string, String> localVarHeaderParams = new Dictionary<string, String>(Configuration.DefaultHeader);
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerTokenScheme) required
            IAuthService authService = Configuration.AuthService;

            // make the HTTP request


            if (localVarQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }

            // Each invocation gets its own five-minute timer, linked with the caller's token.
            Func<HttpClient, Task<HttpResponseMessage>> request = async client =>
            {
                CancellationToken serverSideCt = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    serverSideCt = linkedCts.Token;
                    
                    try
                    {
                        // The body is sent with POST under the linked token.
                        return await client.POSTAsync(localVarPath, body, serverSideCt);
                    }
                    catch (OperationCanceledException)
                    {
                        // Client cancellation
                        cancelToken.ThrowIfCancellationRequested();
                        
                        // The only other case that we know about is a server-side timeout.
                        throw;
                    }
                }
            };

            // Null until the success closure stores the upload response.
            StickyNoteUploadNotesResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> onSucess = async (client, response) =>
            {
                // The upload response is read with the caller's token, outside the five-minute
                // window.
                resultValue = await response.Content.ReadAsAsync<StickyNoteUploadNotesResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory fallbackExceptionFactory = null;
                // Same mapping order as create and remove: 404, then a JSON error body, then the
                // factory.
                fallbackExceptionFactory = async (response) =>
                {
                    // A 404 gets the "Content not found" text without its body being read.
                    if(response.StatusCode == HttpStatusCode.NotFound)
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"body", body}}, "Content not found");

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        Error error = await response.Content.ReadAsAsync<Error>(cancelToken);
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> {{"syncId", syncId}, {"body", body}}, error);
                    }

                    // The factory is read at failure time and must be single-target.
                    Exception exception = await ExceptionFactory(response);

                    // An exception of any type other than HttpApiException is returned without the
                    // arguments attached.
                    if(exception is HttpApiException same)
                        same.OperationParameters = new Dictionary<string, object> {{"syncId", syncId}, {"body", body}};

                    return exception;
                };
            // The checker receives the name "UploadStickyNotes".
            await Configuration.ApiClient.PerformExchange(
                request,
                (response) => ResponseChecker("UploadStickyNotes", response), 
                onSucess,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                fallbackExceptionFactory ?? ExceptionFactory 
            );
            // Returns the upload response, or null if the success closure never ran.
            return resultValue;
        }

    }
}
