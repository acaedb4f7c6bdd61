/*
 * Wraps the SSO authentication endpoints (three login variants, logout, OAuth token and signup) as
 * async methods that send requests through the HTTP client held by the configuration. Each method
 * copies the configuration's default headers and adds an Accept header chosen from that endpoint's
 * list. It then wraps the request in a delegate that takes an HttpClient and hands it to
 * Configuration.ApiClient.PerformExchange. Alongside the delegate it passes a checker keyed by
 * operation name, a success handler that stores the decoded body in a captured local, and a
 * per-call exception factory. The instance-level ResponseChecker and ExceptionFactory are seeded
 * from HttpConfiguration defaults in the constructor and shared by every method; the per-call
 * factory falls back to ExceptionFactory only when the error response is not JSON. The two
 * form-posting methods build their body with a disposable builder that is released in a finally
 * block after the exchange.
 */
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.SSO.Api {
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;
    #pragma warning disable  0105
    using System.Runtime.Serialization.Formatters;
    using System.Runtime.Serialization.Json;
    using System.Xml.Serialization;
    #pragma warning restore  0105

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class AuthenticateApi : IAuthenticateApi
    {
        /// <summary>
        /// With no argument, the instance uses HttpConfiguration.Default. The checker and exception
        /// factory are reset to the static defaults on each construction, and callers may replace
        /// them later through the property setters.
        /// </summary>
        public AuthenticateApi(Sync.JALTALOR.SSO.Client.HttpConfiguration configuration = null)
        {
            if (configuration == null)
                Configuration = Sync.JALTALOR.SSO.Client.HttpConfiguration.Default;
            else
                Configuration = configuration;
            // The checker receives an operation name plus the response. Each method below passes
            // its own name, such as "Login" or "Login_0", so a single checker can treat the
            // operations differently.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // The field initializer runs before this constructor body, so this assignment replaces
            // the null-returning lambda. As a result, the per-call fallbacks below reach the
            // configured default factory instead of one that produces no exception.
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Read through the current Configuration on each call, so assigning a different
            // configuration later changes the base path reported here.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Initial value only, since the constructor overwrites it. This lambda returns null,
        /// meaning it yields no exception for any response.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            // Only a single-target delegate is handed out. Invoking a combined delegate would
            // return just the last target's result, and each response needs exactly one exception.
            get
            {
                // A null field passes this test and is returned as null. GetInvocationList has one
                // entry per combined target, so a length of two or more means several factories
                // were joined with +=.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // The check happens when the property is read, not when it is set. Assigning a
                    // multicast delegate therefore succeeds, and this exception appears on the
                    // first non-JSON error response that reaches a fallback below.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Any value is accepted on assignment, including null and multicast delegates.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the response checker.
        /// </summary>
        /// <value>The Response Checker.</value>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<string> LoginAsync (System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
        
            // create path and map variables
            var localVarPath = "login";

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // The defaults are copied into a fresh dictionary, so adding Accept below never alters
            // Configuration.DefaultHeader and never leaks into the next call. The copy uses the
            // default case-sensitive comparer, whatever comparer the source dictionary has.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            // Captured by the success handler below. It stays null if PerformExchange returns
            // without invoking that handler.
            string resultValue = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                "text/html"
            };
            // Chooses from this endpoint's accepted types, here only "text/html". When the result
            // is null, this method adds no Accept header, though one may still come from the
            // copied defaults.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Dictionary.Add throws ArgumentException if the copied defaults already hold a key
            // spelled exactly "Accept". A key such as "accept" is kept beside it.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            if (localVarQueryParams?.Count > 0) localVarPath = Configuration.ApiClient.GeneratePathAndQuery("login", localVarQueryParams);

            // The request is wrapped in a delegate instead of being sent here, so PerformExchange
            // decides when it runs and which HttpClient it gets. The closure captures localVarPath
            // and cancelToken.
            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarFunc = (client) =>
            {
                // A GET with no request body to the relative "login" path.
                return client.GETAsync(localVarPath, cancelToken);
            };

            // The arguments go in this order: the request delegate, the checker, the success
            // handler, query parameters, headers, a null argument, the token, the exception
            // factory, and a trailing flag that this bodiless call sets to true.
            await Configuration.ApiClient.PerformExchange(localVarFunc
                , (response) => ResponseChecker("Login", (HttpResponseMessage)response)
                , async (client, response) =>
                   {
                        // The whole body is read as a string into the captured local, and then
                        // true is returned to PerformExchange.
                        resultValue = await response.Content.ReadAsAsync<string>(cancelToken);
                        return true;
                    }
                , localVarQueryParams, localVarHeaderParams, null
                , cancelToken
                , new HttpExceptionFactory(async (response) =>
                   {
	                   // The media type is lowercased before the JSON test, so "Application/JSON"
	                   // and "application/json" take the same branch. A response without a
	                   // Content-Type header goes straight to the fallback.
	                   if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
	                   {
	                       // A JSON error body is decoded into the Error model, which is attached
	                       // to the exception along with the numeric status code.
	                       var error = await response.Content.ReadAsAsync<Error>(cancelToken);
	                       // The request URI comes from the response's request message. If there
	                       // is none, interpolating null leaves a gap, giving for example "Error
	                       // calling . Status NotFound".
	                       return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", error);
	                   }
	                   // Non-JSON and typeless error responses go to the instance-level
	                   // ExceptionFactory. Reading that property throws InvalidOperationException
	                   // if a multicast delegate was assigned.
	                   return await ExceptionFactory(response);
                   })
               , true);

            // This is the deserialized string, or null when the success handler did not run.
            return resultValue;
        }
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<string> Login_0Async (System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
        
            // create path and map variables
            var localVarPath = "login";

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // Built from DefaultHeader afresh on every call, exactly as in LoginAsync.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            string resultValue = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                "text/html"
            };
            // The same single "text/html" candidate as LoginAsync, so both GET login calls send
            // matching headers.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            if (localVarQueryParams?.Count > 0) localVarPath = Configuration.ApiClient.GeneratePathAndQuery("login", localVarQueryParams);

            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarFunc = (client) =>
            {
                // The same GET to "login" as LoginAsync, with no body.
                return client.GETAsync(localVarPath, cancelToken);
            };

            // This exchange matches LoginAsync except for the operation name "Login_0" given to
            // ResponseChecker. That name is the only point where a checker can tell the two GET
            // calls apart.
            await Configuration.ApiClient.PerformExchange(localVarFunc
                , (response) => ResponseChecker("Login_0", (HttpResponseMessage)response)
                , async (client, response) =>
                   {
                        // The body is read as a string here too. Nothing else from the response,
                        // such as its headers, is kept.
                        resultValue = await response.Content.ReadAsAsync<string>(cancelToken);
                        return true;
                    }
                , localVarQueryParams, localVarHeaderParams, null
                , cancelToken
                , new HttpExceptionFactory(async (response) =>
                   {
	                   // This is the same JSON test as LoginAsync. No operation parameters are
	                   // attached because this call takes no arguments.
	                   if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
	                   {
	                       var error = await response.Content.ReadAsAsync<Error>(cancelToken);
	                       return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", error);
	                   }
	                   // The fallback's result is returned unchanged, whatever its type, including
	                   // null.
	                   return await ExceptionFactory(response);
                   })
               , true);

            // Null when the success handler did not run.
            return resultValue;
        }
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.SSO.Model.UserProfile>  Login_1Async (string email, string password, string uniqueMachineDescription, string uniqueMachineId, System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
        
            // verify the required parameter 'email' is set
            if (email == null)
                throw new HttpApiException(400, "Missing required parameter 'email' when calling AuthenticateApi->Login_1");

            // verify the required parameter 'password' is set
            if (password == null)
                throw new HttpApiException(400, "Missing required parameter 'password' when calling AuthenticateApi->Login_1");

            // verify the required parameter 'uniqueMachineDescription' is set
            if (uniqueMachineDescription == null)
                throw new HttpApiException(400, "Missing required parameter 'uniqueMachineDescription' when calling AuthenticateApi->Login_1");

            // verify the required parameter 'uniqueMachineId' is set
            if (uniqueMachineId == null)
                throw new HttpApiException(400, "Missing required parameter 'uniqueMachineId' when calling AuthenticateApi->Login_1");

            // create path and map variables
            var localVarPath = "login";

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            // Typed as the interface so the send and dispose code works with either builder. Both
            // branches below assign it, so it is set before the try block uses it.
            IFormDataBuilder localVarFormParams = null;
            // Holds the decoded profile once the success handler runs. It stays null otherwise.
            Sync.JALTALOR.SSO.Model.UserProfile resultValue = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json",
                "application/x-www-form-urlencoded"
            };
            // The list names "application/x-www-form-urlencoded" but not "multipart/form-data". So
            // this flag is false and the next one is true.
            bool localVarHttpContentTypeIsMultipart = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarHttpContentTypeIsFormEncoded = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");

            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                "text/html",
                "application/json"
            };
            // The Accept candidates here are "text/html" and "application/json".
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        
            // Exactly one of these two builders is created and the other stays null. The null test
            // on the multipart builder then decides which one receives each part.
            MultipartFormDataContentBuilder localVarMultipartFormParams = null;
            FormUrlEncodedContentBuilder localVarUrlEncodedFormParams = null;
            // Multipart is chosen when the list names it or names neither form type. Here the test
            // is false || (true && false), which is false, so the URL-encoded branch runs.
            if (localVarHttpContentTypeIsMultipart || (!localVarHttpContentTypeIsMultipart && !localVarHttpContentTypeIsFormEncoded))
            {
                localVarMultipartFormParams = new MultipartFormDataContentBuilder();
                localVarFormParams = localVarMultipartFormParams;
            }
            else
            {
                // Created before the try block and released by its finally once the exchange ends.
                localVarUrlEncodedFormParams = new FormUrlEncodedContentBuilder();
                localVarFormParams = localVarUrlEncodedFormParams;
            }
            // All four arguments passed the null checks at the top, so all four parts are always
            // added. They go in the order email, password, uniqueMachineDescription,
            // uniqueMachineId.
            if (email != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("email", email);
                    else 
                        localVarUrlEncodedFormParams.AddPart("email", email);
                }
            if (password != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("password", password);
                    else 
                        localVarUrlEncodedFormParams.AddPart("password", password);
                }
            if (uniqueMachineDescription != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("uniqueMachineDescription", uniqueMachineDescription);
                    else 
                        localVarUrlEncodedFormParams.AddPart("uniqueMachineDescription", uniqueMachineDescription);
                }
            if (uniqueMachineId != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("uniqueMachineId", uniqueMachineId);
                    else 
                        localVarUrlEncodedFormParams.AddPart("uniqueMachineId", uniqueMachineId);
                }

            // The try begins after the form is filled, so the finally disposes the builder whether
            // the exchange returns or throws.
            try
            {
                if (localVarQueryParams?.Count > 0) localVarPath = Configuration.ApiClient.GeneratePathAndQuery("login", localVarQueryParams);

                Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = (client) =>
                {
                    // CreateFormData is called inside the delegate. The form content is therefore
                    // produced each time PerformExchange invokes the delegate, not when the
                    // delegate is created.
                    return client.POSTAsync(localVarPath, localVarFormParams.CreateFormData(), cancelToken);
                };

                // Unlike the GET calls, the trailing flag comes from the builder's
                // CanDataBeCreatedMultitimes, and one more null argument follows it.
                await Configuration.ApiClient.PerformExchange(localVarFunc
                    , (response) => ResponseChecker("Login_1", (HttpResponseMessage)response)
                    , async (client, response) =>
                   {
                        // Decodes the body into a UserProfile and stores it in the captured local
                        // before returning true.
                        resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.UserProfile>(cancelToken);
                    return true;
                 }
                    , localVarQueryParams, localVarHeaderParams, null
                    , cancelToken
                    , new HttpExceptionFactory(async (response) =>
                        {
	                        // A JSON error body becomes an HttpApiException that carries the
	                        // decoded Error and a dictionary of the four arguments, keyed by their
	                        // parameter names.
	                        if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
	                        {
	                            var error = await response.Content.ReadAsAsync<Error>(cancelToken);
	                            // The dictionary holds the argument values exactly as the caller
	                            // passed them, password included.
	                            var exceptionWithParams = new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", new Dictionary<string, object>
                        { 
	                                { "email" , email}, 
	                                { "password" , password}, 
	                                { "uniqueMachineDescription" , uniqueMachineDescription}, 
	                                { "uniqueMachineId" , uniqueMachineId}
	                            }, error);
	                            return exceptionWithParams;
	                        }

	                        // For non-JSON errors the instance factory builds the exception, and
	                        // the same four arguments are attached afterwards.
	                        var exception = await ExceptionFactory(response);
                        // Only an HttpApiException receives OperationParameters. Any other
                        // exception type, or a null result, is returned untouched.
                        if(exception is HttpApiException ex)
                        {
	                        // Replaces any OperationParameters the factory may already have set.
	                        ex.OperationParameters = new Dictionary<string, object>
	                        { 
	                            { "email" , email}, 
	                            { "password" , password}, 
	                            { "uniqueMachineDescription" , uniqueMachineDescription}, 
	                            { "uniqueMachineId" , uniqueMachineId}
	                        };
                        }
                        return exception;
                    }
                )
                    , localVarFormParams.CanDataBeCreatedMultitimes
                    , null);
        
                // This return is inside the try, so the finally's Dispose still runs before the
                // caller gets the profile.
                return resultValue;
            }
            finally
            {
                // This runs only after the awaited exchange has finished, so the builder is not
                // disposed while the request delegate could still call CreateFormData.
                localVarFormParams.Dispose();
            }

        }
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task LogoutAsync (System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
        
            // create path and map variables
            var localVarPath = "logout";

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // A per-call header copy, as in the login methods.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json",
                "application/x-www-form-urlencoded"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                "text/html",
                "application/json"
            };
            // Offers "text/html" and "application/json" as Accept candidates, the same pair as the
            // form login.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            if (localVarQueryParams?.Count > 0) localVarPath = Configuration.ApiClient.GeneratePathAndQuery("logout", localVarQueryParams);

            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarFunc = (client) =>
            {
                // Sends a POST with no body. This overload takes only the path and the token.
                return client.POSTAsync(localVarPath, cancelToken);
            };

            // The success handler is null, so the response body is never read. The method
            // completes with no value once PerformExchange returns.
            await Configuration.ApiClient.PerformExchange(localVarFunc
                , (response) => ResponseChecker("Logout", (HttpResponseMessage)response)
                ,null
                , localVarQueryParams, localVarHeaderParams, null
                , cancelToken
                , new HttpExceptionFactory(async (response) =>
                   {
	                   // The same JSON error branch as the GET login calls. Logout takes no
	                   // arguments, so no parameters are attached.
	                   if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
	                   {
	                       var error = await response.Content.ReadAsAsync<Error>(cancelToken);
	                       return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", error);
	                   }
	                   // The fallback result is returned as produced, with no parameter dictionary
	                   // added.
	                   return await ExceptionFactory(response);
                   })
               , true);
        }
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.SSO.Model.Oauth2Response>  OauthAsync (string grantType, string scope, string clientId, string clientSecret, string code = null, string refreshToken = null, string redirectUri = null, string username = null, string password = null, string mfaToken = null, System.Threading.CancellationToken cancelToken = default(CancellationToken))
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

            // create path and map variables
            var localVarPath = "oauth/token";

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            // One of the two branches below assigns this before it is used.
            IFormDataBuilder localVarFormParams = null;
            Sync.JALTALOR.SSO.Model.Oauth2Response resultValue = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/x-www-form-urlencoded"
            };
            // The only listed type is the URL-encoded form, so this flag is false and the next is
            // true. The test false || (true && false) is then false, so the URL-encoded builder is
            // chosen below.
            bool localVarHttpContentTypeIsMultipart = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarHttpContentTypeIsFormEncoded = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");

            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                "application/json"
            };
            // Only "application/json" is offered, and the success handler decodes an
            // Oauth2Response from the body.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        
            // As in Login_1AsyncAsync's pattern, one builder is created and the other stays null
            // to steer AddPart.
            MultipartFormDataContentBuilder localVarMultipartFormParams = null;
            FormUrlEncodedContentBuilder localVarUrlEncodedFormParams = null;
            if (localVarHttpContentTypeIsMultipart || (!localVarHttpContentTypeIsMultipart && !localVarHttpContentTypeIsFormEncoded))
            {
                localVarMultipartFormParams = new MultipartFormDataContentBuilder();
                localVarFormParams = localVarMultipartFormParams;
            }
            else
            {
                localVarUrlEncodedFormParams = new FormUrlEncodedContentBuilder();
                localVarFormParams = localVarUrlEncodedFormParams;
            }
            // Form fields use snake_case names such as grant_type, refresh_token and mfa_token.
            // The exception dictionary below keys the same values by the camelCase parameter
            // names.
            if (grantType != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("grant_type", grantType);
                    else 
                        localVarUrlEncodedFormParams.AddPart("grant_type", grantType);
                }
            // Optional arguments left null are left out of the form entirely, while an empty
            // string is still sent. For example, grantType "password" with username and password
            // set and the other optional arguments null gives grant_type, scope, client_id,
            // client_secret, username and password, in that order.
            if (code != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("code", code);
                    else 
                        localVarUrlEncodedFormParams.AddPart("code", code);
                }
            // scope passed the required check above, so this field is always present and follows
            // any code field.
            if (scope != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("scope", scope);
                    else 
                        localVarUrlEncodedFormParams.AddPart("scope", scope);
                }
            if (refreshToken != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("refresh_token", refreshToken);
                    else 
                        localVarUrlEncodedFormParams.AddPart("refresh_token", refreshToken);
                }
            if (redirectUri != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("redirect_uri", redirectUri);
                    else 
                        localVarUrlEncodedFormParams.AddPart("redirect_uri", redirectUri);
                }
            // client_id and client_secret are both required, so both are always in the form, in
            // that order after redirect_uri.
            if (clientId != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("client_id", clientId);
                    else 
                        localVarUrlEncodedFormParams.AddPart("client_id", clientId);
                }
            if (clientSecret != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("client_secret", clientSecret);
                    else 
                        localVarUrlEncodedFormParams.AddPart("client_secret", clientSecret);
                }
            if (username != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("username", username);
                    else 
                        localVarUrlEncodedFormParams.AddPart("username", username);
                }
            if (password != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("password", password);
                    else 
                        localVarUrlEncodedFormParams.AddPart("password", password);
                }
            // mfa_token is the last field, so when it is set it ends the form.
            if (mfaToken != null) { 
                    if (localVarMultipartFormParams != null) localVarMultipartFormParams.AddPart("mfa_token", mfaToken);
                    else 
                        localVarUrlEncodedFormParams.AddPart("mfa_token", mfaToken);
                }

            // The builder is filled before this point, so disposal covers the whole exchange,
            // including failures inside it.
            try
            {
                if (localVarQueryParams?.Count > 0) localVarPath = Configuration.ApiClient.GeneratePathAndQuery("oauth/token", localVarQueryParams);

                Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = (client) =>
                {
                    // Form content is created inside the delegate at each invocation, just as in
                    // Login_1Async.
                    return client.POSTAsync(localVarPath, localVarFormParams.CreateFormData(), cancelToken);
                };

                // The trailing flag again comes from the builder's CanDataBeCreatedMultitimes and
                // is followed by a null argument.
                await Configuration.ApiClient.PerformExchange(localVarFunc
                    , (response) => ResponseChecker("Oauth", (HttpResponseMessage)response)
                    , async (client, response) =>
                   {
                        // Decodes the token response into Oauth2Response in the captured local,
                        // then returns true.
                        resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Oauth2Response>(cancelToken);
                    return true;
                 }
                    , localVarQueryParams, localVarHeaderParams, null
                    , cancelToken
                    , new HttpExceptionFactory(async (response) =>
                        {
	                        if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
	                        {
	                            var error = await response.Content.ReadAsAsync<Error>(cancelToken);
	                            // All ten arguments are copied, including null optional ones and
	                            // the client secret. An omitted argument therefore still appears
	                            // as a key with a null value.
	                            var exceptionWithParams = new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", new Dictionary<string, object>
                        { 
	                                { "grantType" , grantType}, 
	                                { "scope" , scope}, 
	                                { "clientId" , clientId}, 
	                                { "clientSecret" , clientSecret}, 
	                                { "code" , code}, 
	                                { "refreshToken" , refreshToken}, 
	                                { "redirectUri" , redirectUri}, 
	                                { "username" , username}, 
	                                { "password" , password}, 
	                                { "mfaToken" , mfaToken}
	                            }, error);
	                            return exceptionWithParams;
	                        }

	                        // Non-JSON errors go through the instance factory first, and the
	                        // ten-argument dictionary is attached afterwards.
	                        var exception = await ExceptionFactory(response);
                        // Only an HttpApiException gets the dictionary. Other results pass through
                        // unchanged.
                        if(exception is HttpApiException ex)
                        {
	                        ex.OperationParameters = new Dictionary<string, object>
	                        { 
	                            { "grantType" , grantType}, 
	                            { "scope" , scope}, 
	                            { "clientId" , clientId}, 
	                            { "clientSecret" , clientSecret}, 
	                            { "code" , code}, 
	                            { "refreshToken" , refreshToken}, 
	                            { "redirectUri" , redirectUri}, 
	                            { "username" , username}, 
	                            { "password" , password}, 
	                            { "mfaToken" , mfaToken}
	                        };
                        }
                        return exception;
                    }
                )
                    , localVarFormParams.CanDataBeCreatedMultitimes
                    , null);
        
                // The finally below still disposes the form builder before this value reaches the
                // caller.
                return resultValue;
            }
            finally
            {
                // Runs once the awaited exchange has finished, whether it returned or threw.
                localVarFormParams.Dispose();
            }

        }
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.SSO.Model.UserProfile>  RegistrationAsync (Sync.JALTALOR.SSO.Model.SignupRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
        
            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling AuthenticateApi->Registration");

            // create path and map variables
            var localVarPath = "signup";

            List<KeyValuePair<String, String>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            // Filled by the success handler. It stays null if PerformExchange returns without
            // calling it.
            Sync.JALTALOR.SSO.Model.UserProfile resultValue = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                "application/json"
            };
            // Offers only "application/json" as the Accept header.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            if (localVarQueryParams?.Count > 0) localVarPath = Configuration.ApiClient.GeneratePathAndQuery("signup", localVarQueryParams);

            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarFunc = (client) =>
            {
                // The SignupRequest object is handed to POSTAsync as the body. No form builder is
                // involved, so nothing is disposed afterwards.
                return client.POSTAsync(localVarPath, body, cancelToken);
            };

            // The trailing flag is true and no extra argument follows it, matching the GET and
            // logout calls rather than the form posts.
            await Configuration.ApiClient.PerformExchange(localVarFunc
                , (response) => ResponseChecker("Registration", (HttpResponseMessage)response)
                , async (client, response) =>
                   {
                        // The signup reply is decoded into the same UserProfile type that
                        // Login_1Async returns.
                        resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.UserProfile>(cancelToken);
                    return true;
                 }
                , localVarQueryParams, localVarHeaderParams, null
                , cancelToken
                , new HttpExceptionFactory(async (response) =>
                   {
	                   // JSON error responses are wrapped with the decoded Error, like the other
	                   // methods.
	                   if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
	                   {
	                       var error = await response.Content.ReadAsAsync<Error>(cancelToken);
	                       // Only the body is recorded, under the key "body", as the same object
	                       // reference the caller passed.
	                       var exceptionWithParams = new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", new Dictionary<string, object>
                        { 
	                                { "body" , body}
	                            }, error);
	                       return exceptionWithParams;
	                   }

	                   // Non-JSON errors use the instance factory. Its result gets the body
	                   // attached only if it is an HttpApiException.
	                   var exception = await ExceptionFactory(response);
                if(exception is HttpApiException ex)
                {
	                // Overwrites any OperationParameters the factory set with a one-entry
	                // dictionary.
	                ex.OperationParameters = new Dictionary<string, object>
	                { 
	                    { "body" , body}
	                };
                }
                return exception;
                   }
               )
               , true);

            // This is the decoded profile, or null when the success handler did not run.
            return resultValue;
        }
    }
}
