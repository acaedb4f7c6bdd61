/*
 * Sends POST requests to the login, logout, oauth/token and signup endpoints and turns each reply
 * into a model object or an exception. Each public method checks its required arguments, copies
 * the configured default headers and adds an Accept header, and builds a request body. It then
 * wraps the POST in a requester delegate and hands it, with a result reader and an exception
 * builder, to Configuration.ApiClient.PerformExchange. The reader stores the parsed reply in a
 * captured local, which the method returns once the exchange completes. All methods share the
 * Configuration, ResponseChecker and ExceptionFactory set in the constructor, and each tags its
 * response check with its own operation name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class AuthenticateApi : IAuthenticateApi
    {
        #region Fields

        /// <summary>
        /// Backing store for ExceptionFactory. It starts as a factory whose task result is null,
        /// but the constructor replaces it with the configuration's default factory, so this
        /// starting value only matters if nothing else is assigned.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticateApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public AuthenticateApi(HttpConfiguration configuration = null)
        {
            // A null argument falls back to the shared HttpConfiguration.Default instance, so
            // callers that pass nothing all use one configuration object.
            if (configuration == null)
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Both hooks start from the configuration's static defaults. Callers can replace them
            // through the public setters after construction, and every later call reads the
            // current value.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // Assigned through the property setter, which stores any delegate without checking it;
            // the multicast check only runs when the property is read.
            this.ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the base path for the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through the current Configuration, so replacing Configuration later changes
            // the base path this returns.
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
            // The per-call exception builders read this property when a failed reply has no JSON
            // content type, so an invalid delegate surfaces only at that point, not when it is
            // set.
            get
            {
                // A delegate combined with += has an invocation list longer than one. Awaiting
                // such a delegate would yield only the last handler's result, so reading it is
                // refused. A null field skips the check and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // No validation here; null or multicast values are accepted and are only checked, as
            // above, when read.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Used for select the reactions of the responses
        /// </summary>
        /// <value>The reaction methods</value>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        #endregion Properties

        #region Methods


        /// <summary>
        /// Login a user 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="email">Email of user</param>
        /// <param name="password">Password of user</param>
        /// <param name="uniqueMachineDescription">An unique description of the machine</param> 
        /// <param name="uniqueMachineId">An unique Id of the machine</param> 
        /// <param name="cancelToken">Token that enables callers to cancel the request. (optional)</param>
        /// <returns>A Task containing UserProfile</returns>
        public async System.Threading.Tasks.Task<UserProfile> LoginAsync(string email, string password, string uniqueMachineDescription, string uniqueMachineId, CancellationToken cancelToken = default(CancellationToken))
        { 
            // verify the required parameter 'email' is set
            if (email == null)
                throw new HttpApiException(400, "Missing required parameter 'email' when calling AuthenticateApi->Login");

            // verify the required parameter 'password' is set
            if (password == null)
                throw new HttpApiException(400, "Missing required parameter 'password' when calling AuthenticateApi->Login");

            // verify the required parameter 'uniqueMachineDescription' is set
            if (uniqueMachineDescription == null)
                throw new HttpApiException(400, "Missing required parameter 'uniqueMachineDescription' when calling AuthenticateApi->Login");

            // verify the required parameter 'uniqueMachineId' is set
            if (uniqueMachineId == null)
                throw new HttpApiException(400, "Missing required parameter 'uniqueMachineId' when calling AuthenticateApi->Login");

            // Relative path for the request. When query parameters are present it is replaced by
            // the path-and-query string built below.
            var localVarPath = "login";
            // Login collects no query parameters, so this stays null. At the check inside the try
            // block, null?.Count gives a null int?, and comparing that with 0 is false, so the
            // plain "login" path is kept.
            List<KeyValuePair<string, string>> localVarQueryAndQueryParams = null;
            // Copying the default headers keeps the Add below from changing the dictionary shared
            // through Configuration. Dictionary.Add throws if the defaults already contain an
            // "Accept" key with the same casing.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // Only these two strings decide the body format; no Content-Type header is chosen from
            // them in this method.
            string[] _contentTypes = new string[] {
                "application/json", 
                "application/x-www-form-urlencoded"
            };
            // With this list, _hasFile is false and _hasUrlEncoded is true, and these two flags
            // choose the builder further down.
            bool _hasFile = _contentTypes.Contains("multipart/form-data");
            bool _hasUrlEncoded = _contentTypes.Contains("application/x-www-form-urlencoded");

            // to determine the Accept header
            string[] _accepts = new string[] {
                "text/html",
                "application/json"
            };
            // When SelectHeaderAccept returns null, no Accept header is sent and the copied
            // defaults are used unchanged.
            string _accept = Configuration.ApiClient.SelectHeaderAccept(_accepts);
            if (_accept != null)
            {
                localVarHeaderParams.Add("Accept", _accept);
            }

            // The general interface reference is what the requester, the exchange flag and the
            // finally block use. The two typed references exist only so that AddPart can be called
            // on whichever builder was created.
            IFormDataBuilder formDataBuilder = null;
            var multipartFormDataBuilder = default(MultipartFormDataContentBuilder);
            var formUrlEncodedContentBuilder = default(FormUrlEncodedContentBuilder);
            // Multipart is chosen when a file type is listed or when neither form type is listed.
            // Here _hasFile is false and _hasUrlEncoded is true, so the condition is false and the
            // url-encoded builder is created, leaving multipartFormDataBuilder null.
            if (_hasFile || (!_hasFile && !_hasUrlEncoded))
            {
                multipartFormDataBuilder = new MultipartFormDataContentBuilder();
                formDataBuilder = multipartFormDataBuilder;
            }
            else
            {
                formUrlEncodedContentBuilder = new FormUrlEncodedContentBuilder();
                formDataBuilder = formUrlEncodedContentBuilder;
            }
            // All four arguments were already rejected above when null, so each of these blocks
            // adds its part. Because multipartFormDataBuilder is null, each value goes to the
            // url-encoded builder under the field name given here.
            if (email != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("email", email);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("email", email);
                }
            }
            if (password != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("password", password);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("password", password);
                }
            }
            if (uniqueMachineDescription != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("uniqueMachineDescription", uniqueMachineDescription);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("uniqueMachineDescription", uniqueMachineDescription);
                }
            }
            if (uniqueMachineId != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("uniqueMachineId", uniqueMachineId);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("uniqueMachineId", uniqueMachineId);
                }
            }
            // Everything from here on runs inside try, so the form builder created above is
            // disposed whether the exchange returns or throws.
            try
            {
                if (localVarQueryAndQueryParams?.Count > 0)
                {
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery("login", localVarQueryAndQueryParams);
                }

                // The POST is wrapped in a delegate so that PerformExchange supplies the
                // HttpClient and decides when to run it. CreateFormData is called inside the
                // delegate, so every run asks the builder for a new body.
                Func<HttpClient, Task<HttpResponseMessage>> httpRequester = async (client) =>
                {
                    // This first value is overwritten with the linked token before any request is
                    // sent.
                    var token = cancelToken; 
                    // using for the new HttpRequest timeouts
                    using (var timeCts = new System.Threading.CancellationTokenSource(new TimeSpan(0, 5, 0))) // using for the new HttpRequest timeouts with a default of 300sec == 5 minutes
                    {
                        // The linked token cancels when either the caller's token or the
                        // five-minute timer fires. Both sources are disposed when the delegate
                        // returns, so each run gets its own timer.
                        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                        {
                            token = linkedCts.Token;
                            try
                            {
                                return await client.POSTAsync(localVarPath, formDataBuilder.CreateFormData(), token);
                            }
                            catch (OperationCanceledException)
                            {
                                // If the caller cancelled, this throws an
                                // OperationCanceledException tied to the caller's token. Otherwise
                                // the timer caused the cancellation, and the bare throw rethrows
                                // the original exception with its stack trace kept.
                                cancelToken.ThrowIfCancellationRequested();
                                throw;
                            }
                        }
                    }
                };

                // Captured by the reader below and returned after the exchange. If PerformExchange
                // never calls the reader, the method returns this default value.
                var resultValue = default(UserProfile);
                Func<HttpClient, HttpResponseMessage, Task<bool>> resultChecker = async (client, response ) =>
                {
                    // Parses the reply body as UserProfile with the caller's token only; the
                    // five-minute timer does not cover reading the body. Returning true passes the
                    // result on to PerformExchange.
                    resultValue = await response.Content.ReadAsAsync<UserProfile>(cancelToken);
                    return true;
                };

                // Per-call builder that turns a failed reply into an exception carrying this
                // call's arguments, which the shared ExceptionFactory cannot see.
                HttpExceptionFactory exceptionFactory = null;
                exceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    // The media type is lowercased before the JSON test, so "Application/JSON" is
                    // treated like "application/json". A reply without a Content-Type header skips
                    // straight to the shared factory.
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        // Inside this JSON branch the body is parsed as an Error model and put
                        // directly into the new exception. The message names the request URI, or
                        // shows nothing for it when the response has no RequestMessage, because
                        // string.Format turns a null argument into an empty string.
                        var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var dictionaryOperationParameters = new Dictionary<string, object>();
                        dictionaryOperationParameters["email"] = email;
                        dictionaryOperationParameters["password"] = password;
                        dictionaryOperationParameters["uniqueMachineDescription"] = uniqueMachineDescription;
                        dictionaryOperationParameters["uniqueMachineId"] = uniqueMachineId;
                        return new HttpApiException( (int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionaryOperationParameters, result);
                    }
                    // For any other reply, the shared factory decides. Reading the property runs
                    // the multicast check, and awaiting a null property value would throw
                    // NullReferenceException.
                    var exceptionResult = await ExceptionFactory(response);
                    var result2 = exceptionResult as HttpApiException;
                    // Only an HttpApiException gets this call's arguments attached. Any other
                    // exception type, or a null result, is returned unchanged.
                    if (result2 != null)
                    {
                        var dictionaryOperationParameters = new Dictionary<string, object>();
                        dictionaryOperationParameters["email"] = email;
                        dictionaryOperationParameters["password"] = password;
                        dictionaryOperationParameters["uniqueMachineDescription"] = uniqueMachineDescription;
                        dictionaryOperationParameters["uniqueMachineId"] = uniqueMachineId;
                        result2.OperationParameters = dictionaryOperationParameters;
                    }
                    return exceptionResult;
                });
                // PerformExchange receives the requester, a response check tagged "Login", the
                // reader and the exception builder. Login passes null where Logout passes
                // Configuration.AuthService, and it passes the builder's
                // CanDataBeCreatedMultitimes value where Logout and Registration pass true.
                await Configuration.ApiClient.PerformExchange(httpRequester, response => ResponseChecker("Login", response), resultChecker, localVarQueryAndQueryParams, localVarHeaderParams, null, cancelToken, exceptionFactory ?? ExceptionFactory, formDataBuilder.CanDataBeCreatedMultitimes, null);
                return resultValue;
            }
            finally
            {
                // Releases the form builder and its content after the exchange, on both success
                // and failure.
                formDataBuilder.Dispose();
            }
        }

        /// <summary>
        /// Log out a user 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request. (optional)</param>
        /// <returns>A Task containing </returns>
        public async System.Threading.Tasks.Task LogoutAsync(CancellationToken cancelToken = default(CancellationToken))
        { 

            // Logout sends no body and collects no query parameters, so the request is a bare POST
            // to this path.
            var localVarPath = "logout";
            List<KeyValuePair<string, string>> localVarQueryAndQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] _contentTypes = new string[] {
                "application/json", 
                "application/x-www-form-urlencoded"
            };
            // The chosen content type is only stored in this local; no body is built, so nothing
            // else in this method reads it.
            string _contentType = Configuration.ApiClient.SelectHeaderContentType(_contentTypes);

            // to determine the Accept header
            string[] _accepts = new string[] {
                "text/html",
                "application/json"
            };
            string _accept = Configuration.ApiClient.SelectHeaderAccept(_accepts);
            if (_accept != null)
            {
                localVarHeaderParams.Add("Accept", _accept);
            }

            if (localVarQueryAndQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("logout", localVarQueryAndQueryParams);
            }

            // Same timeout and cancellation handling as in LoginAsync, but with the POSTAsync
            // overload that takes no body.
            Func<HttpClient, Task<HttpResponseMessage>> httpRequester = async (client) =>
            {
                var token = cancelToken; 
                // using for the new HttpRequest timeouts
                using (var timeCts = new System.Threading.CancellationTokenSource(new TimeSpan(0, 5, 0))) // using for the new HttpRequest timeouts with a default of 300sec == 5 minutes
                {
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        token = linkedCts.Token;
                        try
                        {
                            // No body is created per run, which fits the constant true passed as
                            // the last flag to PerformExchange below.
                            return await client.POSTAsync(localVarPath, token);
                        }
                        catch (OperationCanceledException)
                        {
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                }
            };

            // No reader is given because the method returns no value; how PerformExchange handles
            // a null reader is up to that method.
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultChecker = null;
            HttpExceptionFactory exceptionFactory = null;
            // Unlike the other builders, this one attaches no operation parameters, because Logout
            // takes none apart from the token.
            exceptionFactory = new HttpExceptionFactory(async (response) =>
            {
                // For a JSON reply, the parsed Error model goes straight into the exception;
                // otherwise the shared factory's result, whatever its type, is returned as is.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException( (int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), result);
                }
                var exceptionResult = await ExceptionFactory(response);
                return exceptionResult;
            });
            // This is the one call that passes Configuration.AuthService to PerformExchange
            // instead of null, and it tags its response check "Logout".
            await Configuration.ApiClient.PerformExchange(httpRequester, response => ResponseChecker("Logout", response), resultChecker, localVarQueryAndQueryParams, localVarHeaderParams, Configuration.AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);
        }

        /// <summary>
        /// Used to request OAuth2 token
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="grantType">Grant type</param>
        /// <param name="scope">Scope</param>
        /// <param name="clientId">Client Id</param>
        /// <param name="clientSecret">Client Secret</param>
        /// <param name="code">Code (optional)</param>
        /// <param name="refreshToken">Refresh token (optional)</param>
        /// <param name="redirectUri">Redirect uri (optional)</param>
        /// <param name="username">Username (optional)</param>
        /// <param name="password">Password (optional)</param>
        /// <param name="mfaToken">Access token needed for MFA grant type (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request. (optional)</param>
        /// <returns>A Task containing Oauth2Response</returns>
        public async System.Threading.Tasks.Task<Oauth2Response> OauthAsync(string grantType, string scope, string clientId, string clientSecret, string code = null, string refreshToken = null, string redirectUri = null, string username = null, string password = null, string mfaToken = null, CancellationToken cancelToken = default(CancellationToken))
        { 
            // verify the required parameter 'grantType' is set
            if (grantType == null)
                throw new HttpApiException(400, "Missing required parameter 'grantType' when calling AuthenticateApi->Oauth");

            // verify the required parameter 'scope' is set
            if (scope == null)
                throw new HttpApiException(400, "Missing required parameter 'scope' when calling AuthenticateApi->Oauth");

            // verify the required parameter 'clientId' is set
            if (clientId == null)
                throw new HttpApiException(400, "Missing required parameter 'clientId' when calling AuthenticateApi->Oauth");

            // verify the required parameter 'clientSecret' is set
            if (clientSecret == null)
                throw new HttpApiException(400, "Missing required parameter 'clientSecret' when calling AuthenticateApi->Oauth");

            // Path of the token endpoint; no query parameters are ever added, so it is sent
            // unchanged.
            var localVarPath = "oauth/token";
            List<KeyValuePair<string, string>> localVarQueryAndQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // Only url-encoded is listed, so _hasFile is false and _hasUrlEncoded is true, and the
            // url-encoded builder is chosen below.
            string[] _contentTypes = new string[] {
                "application/x-www-form-urlencoded"
            };
            bool _hasFile = _contentTypes.Contains("multipart/form-data");
            bool _hasUrlEncoded = _contentTypes.Contains("application/x-www-form-urlencoded");

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };
            // Only JSON is offered as the Accept value for this endpoint.
            string _accept = Configuration.ApiClient.SelectHeaderAccept(_accepts);
            if (_accept != null)
            {
                localVarHeaderParams.Add("Accept", _accept);
            }

            IFormDataBuilder formDataBuilder = null;
            var multipartFormDataBuilder = default(MultipartFormDataContentBuilder);
            var formUrlEncodedContentBuilder = default(FormUrlEncodedContentBuilder);
            // Same choice as in LoginAsync: the condition is false here, so only
            // formUrlEncodedContentBuilder is created and multipartFormDataBuilder stays null.
            if (_hasFile || (!_hasFile && !_hasUrlEncoded))
            {
                multipartFormDataBuilder = new MultipartFormDataContentBuilder();
                formDataBuilder = multipartFormDataBuilder;
            }
            else
            {
                formUrlEncodedContentBuilder = new FormUrlEncodedContentBuilder();
                formDataBuilder = formUrlEncodedContentBuilder;
            }
            // Field names on the wire use snake_case (grant_type, refresh_token, redirect_uri,
            // client_id, client_secret, mfa_token). The exception parameters further down use the
            // C# parameter names instead, so the two sets of keys differ.
            if (grantType != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("grant_type", grantType);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("grant_type", grantType);
                }
            }
            // Optional fields are added only when non-null, so omitted arguments are left out of
            // the body entirely instead of being sent empty. For example, passing only the four
            // required values yields grant_type, scope, client_id and client_secret.
            if (code != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("code", code);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("code", code);
                }
            }
            if (scope != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("scope", scope);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("scope", scope);
                }
            }
            if (refreshToken != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("refresh_token", refreshToken);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("refresh_token", refreshToken);
                }
            }
            if (redirectUri != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("redirect_uri", redirectUri);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("redirect_uri", redirectUri);
                }
            }
            if (clientId != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("client_id", clientId);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("client_id", clientId);
                }
            }
            if (clientSecret != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("client_secret", clientSecret);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("client_secret", clientSecret);
                }
            }
            // username and password, like code, refresh_token, redirect_uri and mfa_token, are
            // optional here; which combination the server accepts depends on grantType and is not
            // checked in this method.
            if (username != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("username", username);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("username", username);
                }
            }
            if (password != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("password", password);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("password", password);
                }
            }
            if (mfaToken != null)
            {
                if (multipartFormDataBuilder != null)
                {
                    multipartFormDataBuilder.AddPart("mfa_token", mfaToken);
                }
                else
                {
                    formUrlEncodedContentBuilder.AddPart("mfa_token", mfaToken);
                }
            }
            try
            {
                if (localVarQueryAndQueryParams?.Count > 0)
                {
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery("oauth/token", localVarQueryAndQueryParams);
                }

                // Same requester pattern as in LoginAsync. The url-encoded body is recreated from
                // the builder on each run, and it is bounded by the caller's token and a
                // five-minute timer.
                Func<HttpClient, Task<HttpResponseMessage>> httpRequester = async (client) =>
                {
                    var token = cancelToken; 
                    // using for the new HttpRequest timeouts
                    using (var timeCts = new System.Threading.CancellationTokenSource(new TimeSpan(0, 5, 0))) // using for the new HttpRequest timeouts with a default of 300sec == 5 minutes
                    {
                        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                        {
                            token = linkedCts.Token;
                            try
                            {
                                return await client.POSTAsync(localVarPath, formDataBuilder.CreateFormData(), token);
                            }
                            catch (OperationCanceledException)
                            {
                                cancelToken.ThrowIfCancellationRequested();
                                throw;
                            }
                        }
                    }
                };

                // Holds the parsed token response. It keeps its default when the reader is not
                // called, and the method returns that default.
                var resultValue = default(Oauth2Response);
                Func<HttpClient, HttpResponseMessage, Task<bool>> resultChecker = async (client, response ) =>
                {
                    // Parses the reply with the caller's token only, so reading the body is not
                    // limited by the five-minute timer.
                    resultValue = await response.Content.ReadAsAsync<Oauth2Response>(cancelToken);
                    return true;
                };

                HttpExceptionFactory exceptionFactory = null;
                exceptionFactory = new HttpExceptionFactory(async (response) =>
                {
                    // All ten arguments are recorded, including the optional ones that are null.
                    // For example, a call without a code still produces a "code" key whose value
                    // is null.
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var dictionaryOperationParameters = new Dictionary<string, object>();
                        dictionaryOperationParameters["grantType"] = grantType;
                        dictionaryOperationParameters["scope"] = scope;
                        dictionaryOperationParameters["clientId"] = clientId;
                        dictionaryOperationParameters["clientSecret"] = clientSecret;
                        dictionaryOperationParameters["code"] = code;
                        dictionaryOperationParameters["refreshToken"] = refreshToken;
                        dictionaryOperationParameters["redirectUri"] = redirectUri;
                        dictionaryOperationParameters["username"] = username;
                        dictionaryOperationParameters["password"] = password;
                        dictionaryOperationParameters["mfaToken"] = mfaToken;
                        return new HttpApiException( (int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionaryOperationParameters, result);
                    }
                    // Non-JSON replies go to the shared factory. A returned HttpApiException has
                    // its OperationParameters replaced by a dictionary built the same way as in
                    // the JSON branch.
                    var exceptionResult = await ExceptionFactory(response);
                    var result2 = exceptionResult as HttpApiException;
                    if (result2 != null)
                    {
                        var dictionaryOperationParameters = new Dictionary<string, object>();
                        dictionaryOperationParameters["grantType"] = grantType;
                        dictionaryOperationParameters["scope"] = scope;
                        dictionaryOperationParameters["clientId"] = clientId;
                        dictionaryOperationParameters["clientSecret"] = clientSecret;
                        dictionaryOperationParameters["code"] = code;
                        dictionaryOperationParameters["refreshToken"] = refreshToken;
                        dictionaryOperationParameters["redirectUri"] = redirectUri;
                        dictionaryOperationParameters["username"] = username;
                        dictionaryOperationParameters["password"] = password;
                        dictionaryOperationParameters["mfaToken"] = mfaToken;
                        result2.OperationParameters = dictionaryOperationParameters;
                    }
                    return exceptionResult;
                });
                // Tagged "Oauth" for the response checker. As in LoginAsync, no auth service is
                // passed, and the builder reports whether its data can be created more than once.
                await Configuration.ApiClient.PerformExchange(httpRequester, response => ResponseChecker("Oauth", response), resultChecker, localVarQueryAndQueryParams, localVarHeaderParams, null, cancelToken, exceptionFactory ?? ExceptionFactory, formDataBuilder.CanDataBeCreatedMultitimes, null);
                return resultValue;
            }
            finally
            {
                // Disposes the url-encoded builder once the exchange has finished or failed.
                formDataBuilder.Dispose();
            }
        }

        /// <summary>
        /// Create a new user 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">User attributes</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request. (optional)</param>
        /// <returns>A Task containing UserProfile</returns>
        public async System.Threading.Tasks.Task<UserProfile> RegistrationAsync(SignupRequest body, CancellationToken cancelToken = default(CancellationToken))
        { 
            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling AuthenticateApi->Registration");

            // Registration sends the SignupRequest object itself as the body, so no form builder
            // and no try/finally are needed.
            var localVarPath = "signup";
            List<KeyValuePair<string, string>> localVarQueryAndQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            string[] _contentTypes = new string[] {
                "application/json"
            };
            // This local is not used afterwards; how the body is encoded is left to the POSTAsync
            // overload that takes an object.
            string _contentType = Configuration.ApiClient.SelectHeaderContentType(_contentTypes);

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };
            string _accept = Configuration.ApiClient.SelectHeaderAccept(_accepts);
            if (_accept != null)
            {
                localVarHeaderParams.Add("Accept", _accept);
            }

            if (localVarQueryAndQueryParams?.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("signup", localVarQueryAndQueryParams);
            }

            Func<HttpClient, Task<HttpResponseMessage>> httpRequester = async (client) =>
            {
                var token = cancelToken; 
                // using for the new HttpRequest timeouts
                using (var timeCts = new System.Threading.CancellationTokenSource(new TimeSpan(0, 5, 0))) // using for the new HttpRequest timeouts with a default of 300sec == 5 minutes
                {
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        token = linkedCts.Token;
                        try
                        {
                            // The same body instance is passed on every run of the requester, so
                            // nothing is rebuilt between runs.
                            return await client.POSTAsync(localVarPath, body, token);
                        }
                        catch (OperationCanceledException)
                        {
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                }
            };

            // Set by the reader below, and returned unchanged if PerformExchange never calls the
            // reader.
            var resultValue = default(UserProfile);
            Func<HttpClient, HttpResponseMessage, Task<bool>> resultChecker = async (client, response ) =>
            {
                resultValue = await response.Content.ReadAsAsync<UserProfile>(cancelToken);
                return true;
            };

            HttpExceptionFactory exceptionFactory = null;
            // The whole request object is stored under the single key "body", in both the JSON
            // branch and the shared-factory branch.
            exceptionFactory = new HttpExceptionFactory(async (response) =>
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var dictionaryOperationParameters = new Dictionary<string, object>();
                    dictionaryOperationParameters["body"] = body;
                    return new HttpApiException( (int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionaryOperationParameters, result);
                }
                var exceptionResult = await ExceptionFactory(response);
                var result2 = exceptionResult as HttpApiException;
                if (result2 != null)
                {
                    var dictionaryOperationParameters = new Dictionary<string, object>();
                    dictionaryOperationParameters["body"] = body;
                    result2.OperationParameters = dictionaryOperationParameters;
                }
                return exceptionResult;
            });
            // Passes true as the flag, unlike LoginAsync and OauthAsync, which pass the builder's
            // flag, and passes null for the auth service. The response check is tagged
            // "Registration".
            await Configuration.ApiClient.PerformExchange(httpRequester, response => ResponseChecker("Registration", response), resultChecker, localVarQueryAndQueryParams, localVarHeaderParams, null, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);
            return resultValue;
        }

        #endregion Methods
    }
}
