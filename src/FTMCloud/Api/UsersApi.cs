/*
 * Calls the users endpoints of a remote HTTP service: subscription, resources, usage, status,
 * profile and document-sharing operations. Every public method follows the same steps. It builds a
 * relative path under users/ and copies the configured default headers, adding a JSON Accept
 * value. It then wraps a single GET or POST in a send callback, bounded by a five-minute timer
 * linked to the caller's token. That callback is handed to Configuration.ApiClient.PerformExchange
 * together with a response check tagged with the operation name, an optional body-reading callback
 * and an error-mapping callback. Results reach the caller through a local variable that the
 * reading callback fills by closure. Configuration, ResponseChecker and ExceptionFactory are the
 * state shared by all operations and are read on each call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class UsersApi : IUsersApi
    {
        /// <summary>
        /// Holds the delegate behind the ExceptionFactory property. Its initial lambda returns null
        /// for any response, but the constructor replaces it with
        /// HttpConfiguration.DefaultExceptionFactory through the property setter before any request
        /// method can run.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UsersApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public UsersApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration = null)
        {
            // A null argument falls back to HttpConfiguration.Default. Whichever object is chosen
            // supplies the default headers, ApiClient and AuthService that each request method
            // reads from the Configuration property at call time, so assigning a new Configuration
            // later affects every following call.
            if (configuration == null) // use the default one in Configuration
                this.Configuration = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Each operation wraps this checker in a lambda that passes the operation's own name,
            // for example "GetUserSize", with the response. Because the property is read when that
            // lambda runs, replacing it also changes the check for exchanges already under way.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // Assigned through the setter, which stores any delegate. A handler combined from
            // several delegates is only rejected later, when the getter reads it.
            this.ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Read through Configuration on every call, so the result follows any later
            // replacement of the Configuration property.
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
            // The getter is reached by the error callbacks for non-JSON failures and by the
            // fallback operand at the end of each PerformExchange call.
            get
            {
                // A delegate built with += or Delegate.Combine has more than one entry in its
                // invocation list. Invoking it would run every handler and keep only the last
                // returned task. For example, two combined handlers give a Length of 2 and are
                // refused here. A null field skips the check and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // Thrown on read, not on assignment. The setter stores a combined delegate
                    // without complaint, and the error only appears when an error callback next
                    // reads this property.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // A single-handler delegate, or null, is returned exactly as stored.
                return _exceptionFactory;
            }
            // No validation happens on assignment; the multicast check lives in the getter.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets the response checker.
        /// </summary>
        /// <value>
        /// The response checker.
        /// </value>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Cancel the user subscription Cancel the user subscription.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task CancelSubscriptionAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/subscription/cancel";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // The header dictionary is a fresh copy of Configuration.DefaultHeader. Adding Accept
            // here changes only this request's headers and leaves the configured defaults
            // untouched for other operations.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // A null choice adds no Accept entry. Dictionary.Add throws ArgumentException on a
            // duplicate key, so a default header stored under exactly "Accept" makes this call
            // fail before any request is sent.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Read once, before the exchange starts, and passed to PerformExchange as authSrv.
            // Changing Configuration.AuthService while this call runs does not affect it.
            IAuthService authenticationService = Configuration.AuthService;

            // localVarQueryParams is null, so the null-conditional Count yields null, null > 0 is
            // false, and the path stays the plain relative users/subscription/cancel.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/subscription/cancel", queryParams: localVarQueryParams);

            // PerformExchange supplies the HttpClient when it invokes this callback. Each
            // invocation builds its own timeout sources, so no cancellation state carries over
            // between runs.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // The linked source cancels when either the caller's token or the five-minute
                // timer fires. Both sources are disposed when the using blocks end, which is after
                // the awaited POST completes.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // The await sits inside the using blocks, so the sources stay alive until
                        // the POST finishes. Returning the bare task would dispose them while the
                        // request was still in flight. No payload argument is given to this POST.
                        return await client.POSTAsync(requestUri: localVarPath, cancellationToken: requestToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Tells the two causes of cancellation apart. If the caller's own token is
                        // cancelled, this throws a new OperationCanceledException that carries
                        // that token, so callers see their own cancellation.
                        cancelToken.ThrowIfCancellationRequested();
                        // Reached only while the caller's token is still live, which means the
                        // timer or some other source cancelled. The original exception is rethrown
                        // with its stack. Example: a call that stalls for five minutes with an
                        // uncancelled caller token ends here.
                        throw;
                    }
                }
            };

            // No processing callback is supplied, so the response body is not read here. The
            // method's Task completes with no value once PerformExchange returns.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = null;

            HttpExceptionFactory onErrorFunc = null;

            // Turns a failed response into an exception object for PerformExchange. Its result
            // depends on whether the body declares a JSON media type.
            onErrorFunc = async (response) =>
            {
                // Only a response whose Content-Type passes HttpApiClient.IsJsonMime is parsed as
                // an Error model. The media type is lower-cased first, so Application/JSON is
                // tested as application/json.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Deserialisation uses the caller's token only. The five-minute timer was
                    // disposed when the send step returned, so it does not bound this read.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // Builds the message from the request URI and the status name. For a 404 it
                    // reads "Error calling <uri>. Status NotFound", while the int cast passes 404.
                    // A null RequestMessage leaves the URI part empty.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Bodies with no JSON content type go to the class-level ExceptionFactory, which
                // is read at this moment. A multicast replacement therefore throws
                // InvalidOperationException here instead of producing the mapped exception.
                return await this.ExceptionFactory(response);
            };

            // PerformExchange receives the send, check and error callbacks, the header copy and
            // the auth service. The caller's token is passed unchanged; only the send step sees
            // the linked timeout token.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("CancelSubscription", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);
        }

        /// <summary>
        /// Get me list of my paid resources and their status Get me the list of my paid resources (Drive Space, FTMCloud, etc) and their status in minimal way.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.ResourcesList" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.ResourcesList> GetListOfResourcesAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/resources";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // SelectHeaderAccept is offered a single candidate, application/json. A non-null
            // answer becomes this request's Accept header.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // The auth service is fixed for this call as soon as it is read.
            IAuthService authenticationService = Configuration.AuthService;

            // With no query parameters the GeneratePathAndQuery branch is skipped, leaving the
            // relative path users/resources.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/resources", queryParams: localVarQueryParams);

            // This GET uses the same wrapping as the other send steps: PerformExchange hands in
            // the client and awaits the response task this callback returns.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // The five-minute source starts counting when the callback runs, not when
                // GetListOfResourcesAsync was entered. Time spent before the send, such as header
                // setup or auth work inside PerformExchange, is not counted.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // ResponseContentRead is requested. If GETAsync passes it on to
                        // HttpClient, the task finishes only after the whole body is buffered,
                        // which keeps the download inside the five-minute window.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // A caller-requested cancel surfaces as the caller's own
                        // OperationCanceledException.
                        cancelToken.ThrowIfCancellationRequested();
                        // A timeout keeps the original exception, rethrown unchanged.
                        throw;
                    }
                }
            };

            // Filled by the processing callback through the closure. It stays null if
            // PerformExchange returns without invoking that callback.
            Sync.JALTALOR.FTMCloud.Model.ResourcesList resultValue = null;

            // Runs with the response that PerformExchange obtained from the send step. The client
            // argument is not used.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.ResourcesList
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.ResourcesList>(cancelToken);

                // Reports true to PerformExchange once the body has been deserialised into
                // resultValue.
                return true;
            };

            // Unlike the processing callback, the error callback receives only the response.
            HttpExceptionFactory onErrorFunc = null;

            onErrorFunc = async (response) =>
            {
                // A response with no Content-Type header skips JSON parsing and goes straight to
                // the fallback factory.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // The parsed Error body is handed to the HttpApiException constructor
                    // alongside the numeric status.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The int cast gives the number, for example 500, while the interpolated
                    // Status part shows the enum name InternalServerError.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Non-JSON failures, such as a plain-text or HTML error page, fall back to
                // ExceptionFactory. If that factory returns null, this callback returns null as
                // well.
                return await this.ExceptionFactory(response);
            };

            // Completes when PerformExchange does. By then onResponseFunc has either stored the
            // parsed list or not run at all.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("GetListOfResources", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Returns the deserialised ResourcesList. The value is null when no body was processed
            // or when the JSON body was the literal null.
            return resultValue;
        }

        /// <summary>
        /// Get user copilot information. Get user copilot information.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.UserCoPilotResponse" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.UserCoPilotResponse> GetUserCoPilotAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/copilot";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept negotiation again offers only application/json.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Without a negotiated value the request carries only the copied default headers.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // The auth service is taken from the current Configuration, so a Configuration swapped
            // in between calls brings its own auth service.
            IAuthService authenticationService = Configuration.AuthService;

            // The condition is false for the null query list, so users/copilot is used as is.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/copilot", queryParams: localVarQueryParams);

            // The send callback closes over cancelToken and localVarPath. Each run reuses the same
            // path string computed above.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // A new timer source per run means a second invocation by PerformExchange starts a
                // fresh five-minute window.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // The linked token, not the caller's raw token, governs the GET, so either
                        // the timeout or the caller can abort it.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // Checks the caller's token alone. Example: the caller cancels after one
                        // minute, and this line throws with that token instead of rethrowing the
                        // linked one.
                        cancelToken.ThrowIfCancellationRequested();
                        // Only timeouts and other non-caller cancellations pass through here.
                        throw;
                    }
                }
            };

            // Holds the UserCoPilotResponse produced by the processing callback. It is written at
            // most once per processing run.
            Sync.JALTALOR.FTMCloud.Model.UserCoPilotResponse resultValue = null;

            // Reads the body as UserCoPilotResponse with the caller's token, after the send
            // callback has already released its timer.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.UserCoPilotResponse
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.UserCoPilotResponse>(cancelToken);

                // The true result goes back to PerformExchange after the read succeeds. A
                // deserialisation failure throws out of the callback instead.
                return true;
            };

            HttpExceptionFactory onErrorFunc = null;

            // Shared error mapping: a JSON body becomes an Error-carrying HttpApiException, and
            // anything else goes to ExceptionFactory.
            onErrorFunc = async (response) =>
            {
                // Both parts of the condition must hold. The first guards against a missing
                // Content-Type before MediaType is read.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // The caller's token can cancel this error-body read as well.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The exception carries no operation parameters here, since this call takes
                    // none besides the token.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Falls back to the factory read at failure time, not at construction.
                return await this.ExceptionFactory(response);
            };

            // The operation name "GetUserCoPilot" reaches ResponseChecker on every response this
            // exchange checks.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("GetUserCoPilot", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Null unless the processing callback stored a value.
            return resultValue;
        }

        /// <summary>
        /// Get user used size. Retrieve the storage usage information of the user.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.UserSizeResponse" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.UserSizeResponse> GetUserSizeAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/size";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // The Accept list holds one entry, so the only possible results are that entry or
            // null.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // The auth service is read before the exchange and stays fixed for it.
            IAuthService authenticationService = Configuration.AuthService;

            // No query string is appended. The path remains users/size.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/size", queryParams: localVarQueryParams);

            // The same send pattern applies: a fresh linked token per run and translation of
            // caller cancellation.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // The two using declarations dispose in reverse order: the linked source first,
                // then the timer.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // GET with full-content completion requested, bounded by the linked token.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // Separates caller cancellation from the timer firing. With an untouched
                        // caller token, control goes on to the rethrow.
                        cancelToken.ThrowIfCancellationRequested();
                        // Preserves the timeout exception exactly as the client raised it.
                        throw;
                    }
                }
            };

            // Receives the UserSizeResponse through the closure. The method returns whatever is
            // here after the exchange.
            Sync.JALTALOR.FTMCloud.Model.UserSizeResponse resultValue = null;

            // The usage data is parsed only when PerformExchange calls this callback with a
            // response.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.UserSizeResponse
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.UserSizeResponse>(cancelToken);

                // Signals completion of processing to PerformExchange.
                return true;
            };

            HttpExceptionFactory onErrorFunc = null;

            // Maps failures for the usage call. It behaves like the other parameterless
            // operations.
            onErrorFunc = async (response) =>
            {
                // The null test on ContentType must come first; otherwise reading MediaType would
                // throw on responses without that header.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // The body is parsed as the shared Error model type.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // Example: a 403 gives status code 403 and the text "Status Forbidden".
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Any exception object, or null, from the configured factory is returned
                // unchanged.
                return await this.ExceptionFactory(response);
            };

            // Tag "GetUserSize" lets the shared checker tell this operation apart.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("GetUserSize", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Hands back the parsed usage, or null.
            return resultValue;
        }

        /// <summary>
        /// Get user status Get user status.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task GetUserStatusAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/status";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // One JSON candidate is offered for Accept.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Auth is captured for this single exchange.
            IAuthService authenticationService = Configuration.AuthService;

            // No query parameters exist, so users/status stays unchanged.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/status", queryParams: localVarQueryParams);

            // Although this GET returns nothing to its caller, it still uses the full five-minute
            // wrapped send.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // The timer and the linked source are created fresh each time the callback runs.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // ResponseContentRead is still requested even though no processing
                        // callback will read the body.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // The caller's cancellation wins over the timer when both have fired.
                        cancelToken.ThrowIfCancellationRequested();
                        // Otherwise the caught exception continues unchanged.
                        throw;
                    }
                }
            };

            // With no processing callback, this method returns only success or failure. Any
            // response body is ignored here.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = null;

            HttpExceptionFactory onErrorFunc = null;

            // Error mapping is identical to the other parameterless calls; no parameter map is
            // attached.
            onErrorFunc = async (response) =>
            {
                // Checks for a JSON error body before trying to parse one.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Parsing uses the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The status is reported both as a number and by name.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Non-JSON failures are delegated to the configured factory.
                return await this.ExceptionFactory(response);
            };

            // The awaited exchange is the method's whole result; completing without an exception
            // means the check passed.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("GetUserStatus", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);
        }

        /// <summary>
        /// Get user subscription status Get the status of user subscription.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse> GetUserSubscriptionAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/subscription";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept offers application/json only.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // The auth service is taken now and used for the whole exchange.
            IAuthService authenticationService = Configuration.AuthService;

            // The relative path users/subscription is reused unchanged. The same path serves the
            // POST in UpdateSubscriptionAsync.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/subscription", queryParams: localVarQueryParams);

            // The send step for the subscription read is a plain GET.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // Five minutes per attempt, measured from when the callback runs.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // The GET shares the path string with the update operation but uses a
                        // different HTTP method.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // Caller cancellation is reported with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        // Timeouts keep their original exception.
                        throw;
                    }
                }
            };

            // Filled with the subscription state if the body is processed.
            Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse resultValue = null;

            // Reads the body as UserSubscriptionResponse, the same model the update call returns.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse>(cancelToken);

                // True is reported after a successful read.
                return true;
            };

            HttpExceptionFactory onErrorFunc = null;

            // No parameter map is attached, since this call has no inputs besides the token.
            onErrorFunc = async (response) =>
            {
                // Parsing the Error model requires a declared JSON media type.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Deserialises the error body with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The status number and name are both recorded in the exception.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Falls back to the shared factory.
                return await this.ExceptionFactory(response);
            };

            // The check runs under the tag "GetUserSubscription".
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("GetUserSubscription", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Returns the subscription model or null.
            return resultValue;
        }

        /// <summary>
        /// Resume canceled user subscription Resume canceled user subscription.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task ResumeCanceledSubscriptionAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/subscription/resume";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // The single JSON Accept candidate is negotiated here as well.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Auth is captured once per call.
            IAuthService authenticationService = Configuration.AuthService;

            // users/subscription/resume is used without a query string.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/subscription/resume", queryParams: localVarQueryParams);

            // The POST is wrapped with the same timeout and cancellation translation as the reads.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // A new five-minute limit applies to each run of the callback.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // No data argument is given, so only the path and headers describe this
                        // request.
                        return await client.POSTAsync(requestUri: localVarPath, cancellationToken: requestToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Caller cancellation is rethrown with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        // The timer or another source caused the cancel, so the original exception
                        // propagates.
                        throw;
                    }
                }
            };

            // No processing callback is given; success is shown only by the task completing.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = null;

            HttpExceptionFactory onErrorFunc = null;

            // Maps a failed resume to an exception without any parameter map.
            onErrorFunc = async (response) =>
            {
                // JSON detection uses the lower-cased media type.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // The Error body is read with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The message includes the URI of the POST that failed.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Other content types go to the configured factory.
                return await this.ExceptionFactory(response);
            };

            // The tag "ResumeCanceledSubscription" reaches ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("ResumeCanceledSubscription", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);
        }

        /// <summary>
        /// Update the user subscription Update the user subscription.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse> UpdateSubscriptionAsync(Sync.JALTALOR.FTMCloud.Model.UserSubscriptionUpdateRequest body, System.Threading.CancellationToken cancelToken = default)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UsersApi->UpdateSubscription");

            // create path and map variables
            var localVarPath = "users/subscription";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // The null check on body above throws HttpApiException with code 400 before any header
            // work or network traffic. Only null is rejected; an object with empty fields is sent
            // as is.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept asks for JSON because this POST returns a subscription model.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Auth is fixed for this exchange.
            IAuthService authenticationService = Configuration.AuthService;

            // The POST goes to users/subscription, the same path the read operation uses with GET.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/subscription", queryParams: localVarQueryParams);

            // Each run sends the same body object captured by the closure.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // A fresh five-minute window is created per run.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // POSTAsync<T> receives body as data. How it is serialised is decided
                        // inside that helper, while Accept still asks for JSON back.
                        return await client.POSTAsync<Sync.JALTALOR.FTMCloud.Model.UserSubscriptionUpdateRequest>(requestUri: localVarPath, data: body, cancellationToken: requestToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Caller cancellation is reported as the caller's.
                        cancelToken.ThrowIfCancellationRequested();
                        // Other cancellations are rethrown unchanged.
                        throw;
                    }
                }
            };

            // Receives the updated subscription as returned by the server.
            Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse resultValue = null;

            // The response to the update is read as UserSubscriptionResponse.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.UserSubscriptionResponse>(cancelToken);

                // True is reported after the read.
                return true;
            };

            HttpExceptionFactory onErrorFunc = null;

            // Unlike the parameterless operations, both error paths here attach the request
            // object.
            onErrorFunc = async (response) =>
            {
                // The JSON branch attaches parameters through the constructor; the other branch
                // sets them afterwards.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // The server's Error body is parsed with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The map is keyed by nameof(body), that is the string "body", and holds the
                    // very object that was sent.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", new Dictionary<string, object> { [nameof(body)] = body }, exceptionValue);
                }
                // The factory's exception is obtained first and then decorated.
                var exception = await this.ExceptionFactory(response);
                // Only an HttpApiException gets OperationParameters. Any other exception type, or
                // null, passes through untouched.
                if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
                    apiException.OperationParameters = new Dictionary<string, object> { [nameof(body)] = body };
                // Returns the possibly decorated exception, or null.
                return exception;
            };

            // The tag "UpdateSubscription" reaches ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("UpdateSubscription", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Returns the server's subscription after the update, or null when no body was
            // processed.
            return resultValue;
        }

        /// <summary>
        /// Get list of shared documents Get list of shared documents.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.ListOfSharedDocumentsResponse" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.ListOfSharedDocumentsResponse> WebUIGetListOfSharedDocumentsAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/sharing";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // The content-type list names only application/json.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // The Accept header again asks for JSON.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // The auth service is read once for the sharing list.
            IAuthService authenticationService = Configuration.AuthService;

            // The path users/sharing is used without query parameters.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/sharing", queryParams: localVarQueryParams);

            // A standard wrapped GET for the list of shared documents.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // The timer covers only the send, not the later parsing.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // The GET completes under the linked token.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // Caller cancellation is surfaced with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        // A timeout passes through as originally thrown.
                        throw;
                    }
                }
            };

            // Holds the list model set by the processing callback.
            Sync.JALTALOR.FTMCloud.Model.ListOfSharedDocumentsResponse resultValue = null;

            // Parses the body as ListOfSharedDocumentsResponse.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.ListOfSharedDocumentsResponse
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.ListOfSharedDocumentsResponse>(cancelToken);

                // True is reported after parsing.
                return true;
            };

            HttpExceptionFactory onErrorFunc = null;

            // Error mapping with no parameter map.
            onErrorFunc = async (response) =>
            {
                // Error bodies are parsed only when they declare JSON.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Error model read with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The message gives the failed URI and status name.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Falls back to ExceptionFactory for other bodies.
                return await this.ExceptionFactory(response);
            };

            // The tag "WebUIGetListOfSharedDocuments" reaches ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("WebUIGetListOfSharedDocuments", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Returns the list, or null.
            return resultValue;
        }

        /// <summary>
        /// Get name of shared document to user in email link Get name of shared document to user in email link.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="linkId"></param>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.SharedDocumentInfoItem" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.SharedDocumentInfoItem> WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByTokenAsync(string linkId, System.Threading.CancellationToken cancelToken = default)
        {
            // verify the required parameter 'linkId' is set
            if (linkId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'linkId' when calling UsersApi->WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByToken");

            // create path and map variables
            var localVarPath = "users/sharing/" + linkId + "/info";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // linkId goes into the path as given. For example, "abc123" gives
            // users/sharing/abc123/info. Only null is rejected above; an empty string yields
            // users/sharing//info.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept offers JSON only.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Auth is captured for the lookup.
            IAuthService authenticationService = Configuration.AuthService;

            // The path built from linkId is kept, since there is no query list.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/sharing/" + linkId + "/info", queryParams: localVarQueryParams);

            // The send callback closes over the path that already contains linkId.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // Per-run five-minute timer.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // The GET for the shared-document info, under the linked token.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // The caller's own cancellation is reported with its token.
                        cancelToken.ThrowIfCancellationRequested();
                        // Other cancellations keep their original exception.
                        throw;
                    }
                }
            };

            // Receives the SharedDocumentInfoItem parsed from the body.
            Sync.JALTALOR.FTMCloud.Model.SharedDocumentInfoItem resultValue = null;

            // Parses the body as SharedDocumentInfoItem.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.SharedDocumentInfoItem
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.SharedDocumentInfoItem>(cancelToken);

                // True is reported once parsed.
                return true;
            };

            HttpExceptionFactory onErrorFunc = null;

            // Both branches attach linkId, so a failed lookup records which link was asked for.
            onErrorFunc = async (response) =>
            {
                // The JSON branch parses Error and passes the parameter map to the constructor.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Reads the error body with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // nameof(linkId) stores the key "linkId" with the value used in the path.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", new Dictionary<string, object> { [nameof(linkId)] = linkId }, exceptionValue);
                }
                // The fallback exception is obtained before any decoration.
                var exception = await this.ExceptionFactory(response);
                // Parameters are added only to an HttpApiException.
                if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
                    apiException.OperationParameters = new Dictionary<string, object> { [nameof(linkId)] = linkId };
                // Returns the decorated exception, another type, or null.
                return exception;
            };

            // The tag passed to ResponseChecker is the full operation name.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByToken", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Returns the info item, or null.
            return resultValue;
        }

        /// <summary>
        /// Get user profile information. Get user profile information.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns><see cref="Sync.JALTALOR.FTMCloud.Model.WebUIUserProfileResponse" /></returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.WebUIUserProfileResponse> WebUIGetUserProfileAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // create path and map variables
            var localVarPath = "users/profile";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // A single JSON content type is listed.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept negotiation offers application/json.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Auth is captured for the profile read.
            IAuthService authenticationService = Configuration.AuthService;

            // users/profile is used unchanged.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/profile", queryParams: localVarQueryParams);

            // Wrapped GET for the profile.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // Per-run timer of five minutes.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // The GET requests full-content completion under the linked token.
                        return await client.GETAsync(requestUri: localVarPath, cancellationToken: requestToken, httpCompletionOption: HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        // The caller's token takes priority when deciding which exception escapes.
                        cancelToken.ThrowIfCancellationRequested();
                        // Timeouts propagate unchanged.
                        throw;
                    }
                }
            };

            // Receives the WebUIUserProfileResponse.
            Sync.JALTALOR.FTMCloud.Model.WebUIUserProfileResponse resultValue = null;

            // Parses the profile body.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = async (client, response) =>
            {
                // EntityType: Sync.JALTALOR.FTMCloud.Model.WebUIUserProfileResponse
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.WebUIUserProfileResponse>(cancelToken);

                // True is reported after the read.
                return true;
            };

            HttpExceptionFactory onErrorFunc = null;

            // Parameterless error mapping.
            onErrorFunc = async (response) =>
            {
                // JSON bodies are detected from the declared media type.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Error model read with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The exception records both the status number and its name.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", exceptionValue);
                }
                // Other failures fall back to the configured factory.
                return await this.ExceptionFactory(response);
            };

            // The tag "WebUIGetUserProfile" reaches ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("WebUIGetUserProfile", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);

            // Returns the profile, or null.
            return resultValue;
        }

        /// <summary>
        /// Set accepted or not to view document Set accepted or not to view document.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="acceptState"></param>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task WebUISetAcceptedOrNotToViewDocumentAsync(string syncId, string acceptState, System.Threading.CancellationToken cancelToken = default)
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling UsersApi->WebUISetAcceptedOrNotToViewDocument");

            // verify the required parameter 'acceptState' is set
            if (acceptState == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'acceptState' when calling UsersApi->WebUISetAcceptedOrNotToViewDocument");

            // create path and map variables
            var localVarPath = "users/sharing/" + syncId + "/accept/" + acceptState;

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // Both path values pass through unchanged: syncId "s1" with acceptState "true" gives
            // users/sharing/s1/accept/true. acceptState is a free string, so any text checked only
            // for null reaches the server.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept offers JSON.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Auth is captured for this POST.
            IAuthService authenticationService = Configuration.AuthService;

            // The composed path is kept, since there is no query list.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/sharing/" + syncId + "/accept/" + acceptState, queryParams: localVarQueryParams);

            // The send step closes over the path that already holds both values.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // A fresh five-minute timer per run.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // POST without a data argument; the decision is carried entirely by the
                        // path.
                        return await client.POSTAsync(requestUri: localVarPath, cancellationToken: requestToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Caller cancellation is surfaced with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        // Other cancellations are rethrown as caught.
                        throw;
                    }
                }
            };

            // No body is read for this operation.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = null;

            HttpExceptionFactory onErrorFunc = null;

            // Both error paths attach syncId and acceptState.
            onErrorFunc = async (response) =>
            {
                // JSON error bodies are parsed into Error.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Reads the error body with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The map has two keys, "syncId" and "acceptState", holding the values used in
                    // the path.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", new Dictionary<string, object> { [nameof(syncId)] = syncId, [nameof(acceptState)] = acceptState }, exceptionValue);
                }
                // The fallback exception is obtained first.
                var exception = await this.ExceptionFactory(response);
                // Parameters are set only on an HttpApiException.
                if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
                    apiException.OperationParameters = new Dictionary<string, object> { [nameof(syncId)] = syncId, [nameof(acceptState)] = acceptState };
                // Returns the exception as decorated, or null.
                return exception;
            };

            // The tag "WebUISetAcceptedOrNotToViewDocument" reaches ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("WebUISetAcceptedOrNotToViewDocument", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);
        }

        /// <summary>
        /// Set setting of shared documents Set setting of shared documents.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation token.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task WebUISetSettingOfSharedDocumentsAsync(string syncId, Sync.JALTALOR.FTMCloud.Model.SharedDocumentSetting body, System.Threading.CancellationToken cancelToken = default)
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling UsersApi->WebUISetSettingOfSharedDocuments");

            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UsersApi->WebUISetSettingOfSharedDocuments");

            // create path and map variables
            var localVarPath = "users/sharing/" + syncId + "/setting";

            // query parameters
            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // header parameters
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // With syncId "s1" the path is users/sharing/s1/setting. The SharedDocumentSetting
            // travels as the POST payload, not in the path. Both inputs were checked for null
            // above.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept again offers JSON.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);                        

            // Auth is captured for this update.
            IAuthService authenticationService = Configuration.AuthService;

            // The path stays as composed from syncId.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(relativePath: "users/sharing/" + syncId + "/setting", queryParams: localVarQueryParams);

            // Each run posts the same setting object captured by the closure.
            Func<HttpClient, Task<HttpResponseMessage>> performRequestFunc = async (client) =>
            {
                var requestToken = cancelToken;
                // Each run gets its own timer source.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    requestToken = linkedCts.Token;
                    try
                    {
                        // POSTAsync<T> sends body as data under the linked token.
                        return await client.POSTAsync<Sync.JALTALOR.FTMCloud.Model.SharedDocumentSetting>(requestUri: localVarPath, data: body, cancellationToken: requestToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Caller cancellation is rethrown with the caller's token.
                        cancelToken.ThrowIfCancellationRequested();
                        // Other cancellations keep their original exception.
                        throw;
                    }
                }
            };

            // No processing callback; success is signalled only by the task completing.
            Func<HttpClient, HttpResponseMessage, Task<bool>> onResponseFunc = null;

            HttpExceptionFactory onErrorFunc = null;

            // Both error paths record syncId and body.
            onErrorFunc = async (response) =>
            {
                // The JSON check guards the Error parse.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // Reads the error body with the caller's token.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    // The map holds "syncId" and "body", the latter being the setting object that
                    // was sent.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", new Dictionary<string, object> { [nameof(syncId)] = syncId, [nameof(body)] = body }, exceptionValue);
                }
                // The factory result is awaited before it is decorated.
                var exception = await this.ExceptionFactory(response);
                // Only an HttpApiException receives the parameter map.
                if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
                    apiException.OperationParameters = new Dictionary<string, object> { [nameof(syncId)] = syncId, [nameof(body)] = body };
                // Returns the exception, decorated where possible, or null.
                return exception;
            };

            // The tag "WebUISetSettingOfSharedDocuments" reaches ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                sendAction: performRequestFunc,
                checkResponce: (response) => ResponseChecker("WebUISetSettingOfSharedDocuments", response),
                proccessResponce: onResponseFunc,
                localVarQueryParams: localVarQueryParams,
                localVarHeaderParams: localVarHeaderParams,
                authSrv: authenticationService,
                cancelToken: cancelToken,
                exceptionFactory: onErrorFunc ?? ExceptionFactory);
        }

    }
}
