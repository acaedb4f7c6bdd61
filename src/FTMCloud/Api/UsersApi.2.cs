/*
 * Wraps the service's user endpoints as asynchronous methods over HTTP: subscription, resource
 * list, account size, profile and document sharing. Each public method follows one pipeline. Where
 * it has required arguments, it first rejects nulls. It then builds a relative path, copies the
 * configured default headers and adds an Accept header. Next it packs the HTTP call, a
 * body-parsing callback and an error-to-exception callback into delegates and hands them to
 * Configuration.ApiClient.PerformExchange. The parsing callback stores the decoded body in a local
 * that the method returns once the exchange finishes. Configuration, ResponseChecker and
 * ExceptionFactory are shared by every call on an instance and are filled in by the constructor,
 * so replacing any of them changes all later requests.
 */
using Microsoft.CSharp.RuntimeBinder;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Sync.JALTALOR.FTMCloud.Api {
    /// <summary>
    /// Holds only the three settings shared across calls. Each request's path, headers and result
    /// live in locals captured by that call's own lambdas, so two calls running at once never write
    /// to the same result variable.
    /// </summary>
    public class UsersApi : IUsersApi
    {
        /// <summary>
        /// The constructor overwrites this initial lambda with
        /// HttpConfiguration.DefaultExceptionFactory through the setter, so after construction the
        /// field holds that default until a caller assigns another factory.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (System.Net.Http.HttpResponseMessage response) => null;
        /// <summary>
        /// A null configuration falls back to HttpConfiguration.Default. The response checker and
        /// exception factory are always set to the HttpConfiguration defaults, whichever
        /// configuration is passed, so a custom checker or factory has to be assigned after
        /// construction.
        /// </summary>
        public UsersApi(HttpConfiguration configuration = null)
        {
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;
            // The checker is called with an operation name such as "GetUserSize" plus the raw
            // response, and every method forwards its bool result into PerformExchange.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // Goes through the property setter, which stores the delegate with no checks. The
            // multicast test happens only when the property is read.
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through Configuration on every call, so assigning a new Configuration later
            // changes what this returns.
            return this.Configuration.BasePath;
        }
        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public HttpConfiguration Configuration {get; set;}
        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory 
        {
            // The getter refuses combined delegates but lets null through. In this file it is read
            // only inside the error lambdas' non-JSON branch, so a bad value assigned earlier
            // shows up only when such a failure is being handled.
            get 
            {
                // Example: assigning factoryA + factoryB gives an invocation list of length 2, so
                // reading the property throws InvalidOperationException. A single delegate has
                // length 1 and passes.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                // A null factory is returned as is. The error lambdas below invoke the result
                // directly, so a non-null factory must be assigned before a non-JSON error
                // response is handled.
                return _exceptionFactory;
            }
            set {            	
                // No validation on write: null and multicast delegates are both accepted here, and
                // only the getter reacts to them.
                _exceptionFactory = value;
            }
        }

        /// <summary>
        /// Each method's checker lambda invokes this property without a null test, passing its own
        /// operation name, so the property has to hold a delegate whenever a request is made. The
        /// constructor sets it to HttpConfiguration.DefaultResponseCheckerMethod.
        /// </summary>
        public Func<string,HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Cancel subscription of current user. 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSubscriptionResponse</returns>
        public async System.Threading.Tasks.Task<UserSubscriptionResponse> CancelSubscriptionAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            // This is the same path that GetUserSubscriptionAsync reads and
            // UpdateSubscriptionAsync posts to. Only the DELETE verb used below marks this as a
            // cancellation.
            var localVarPath = "users/subscription";
            // Stays null because this endpoint takes no query string. The rewrite branch further
            // down therefore leaves the path exactly as built.
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // Copies the configured defaults into a fresh dictionary so that adding Accept below
            // leaves Configuration.DefaultHeader untouched. Because Add is used, a default header
            // already named "Accept" makes Dictionary.Add throw ArgumentException before any
            // request is sent.
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            // Only a non-null selection becomes the Accept header. With a null result the request
            // carries only the headers copied from DefaultHeader.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                // GeneratePathAndQuery merges the pairs into the relative path only when at least
                // one pair exists. A null or empty list leaves the path as built.
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            // Nothing is sent until the delegate is invoked with an HttpClient. It captures
            // localVarPath and cancelToken, so it sends whatever path the variable holds at that
            // moment.
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // DELETE sends no body. The caller's token is handed to the request so the caller
                // can abort it.
                var task = client.DELETEAsync(localVarPath, cancelToken);
                return await task;
            };
            // Starts as null and is filled only by the parse delegate. If that delegate never
            // runs, the method returns null.
            UserSubscriptionResponse localVarResult = default;
            // PerformExchange takes a callback returning Task<bool>, so the decoded model is
            // assigned to the captured local instead of being returned. Once decoding completes,
            // the callback reports true every time.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // The whole response body is read as a UserSubscriptionResponse using the caller's
                // token.
                localVarResult = await localVarResponse.Content.ReadAsAsync<UserSubscriptionResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            // Turns an error response into an exception. A JSON body becomes an HttpApiException
            // that carries the decoded Error. Anything else is handed to the shared
            // ExceptionFactory.
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                // The media type is lowercased before IsJsonMime, so "Application/JSON" is treated
                // like "application/json". A response with no Content-Type header goes straight to
                // the shared factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // Example: a 404 reply gives code 404 and a message ending "Status NotFound",
                    // because StatusCode is cast to int for the code and printed by enum name in
                    // the text. The ?. keeps the message buildable when the response has no
                    // request attached.
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", result);
                }

                // Non-JSON errors use whichever factory is assigned when the failure happens, not
                // the one present when the call started.
                return await ExceptionFactory(response);
            });

            // Passes the request delegate, a checker bound to "CancelSubscription", the parse
            // delegate, the query list, the copied headers, the auth service from Configuration,
            // the token and the error lambda. The result is read only after this await completes,
            // so by then the parse delegate has run if it is going to run at all.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("CancelSubscription", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Returns what the parse delegate stored, or null if no body was parsed.
            return localVarResult;
        }

        /// <summary>
        /// Gets list of resource names available for current user. 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ResourcesList</returns>
        public async System.Threading.Tasks.Task<ResourcesList> GetListOfResourcesAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // GET on "users/resources". Apart from the path, the model type and the name given to
            // the checker, this repeats the CancelSubscriptionAsync pipeline.
            var localVarPath = "users/resources";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // A new dictionary per call, so headers added for one request never reach another
            // request or the configuration.
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            // Accept is chosen from a JSON-only list, matching the ReadAsAsync<ResourcesList>
            // decode below.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            // GET sends no body, and the captured path is sent as built because no query pairs are
            // supplied.
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                var task = client.GETAsync(localVarPath, cancelToken);
                return await task;
            };
            // Remains null unless the parse delegate runs.
            ResourcesList localVarResult = default;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // The whole body is decoded as one ResourcesList. No paging or filtering happens
                // here.
                localVarResult = await localVarResponse.Content.ReadAsAsync<ResourcesList>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                // The JSON test comes first, so a structured Error body takes priority over the
                // generic factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", result);
                }

                return await ExceptionFactory(response);
            });
            
            // The checker receives "GetListOfResources", so a single shared checker can tell
            // operations apart by this name.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("GetListOfResources", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Null if parsing was never reached.
            return localVarResult;
        }

        /// <summary>
        /// Gets current size of files of user\'s account.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSizeResponse</returns>
        public async System.Threading.Tasks.Task<UserSizeResponse> GetUserSizeAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // GET on "users/size". The UserSizeResponse is returned exactly as the service reports
            // it; no unit conversion or arithmetic is done here.
            var localVarPath = "users/size";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            // The Accept value comes from the same JSON-only selection as in the other methods.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // Plain GET with the caller's token and no payload.
                var task = client.GETAsync(localVarPath, cancelToken);
                return await task;
            };
            UserSizeResponse localVarResult = default;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // Decodes the body as UserSizeResponse into the captured local.
                localVarResult = await localVarResponse.Content.ReadAsAsync<UserSizeResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                // Like the other methods, this falls back to the shared factory when there is no
                // Content-Type header or the type is not JSON.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", result);
                }

                return await ExceptionFactory(response);
            });
            
            // Bound to the operation name "GetUserSize" for the checker.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("GetUserSize", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Null unless a body was decoded.
            return localVarResult;
        }

        /// <summary>
        /// Gets subscription details of current user. 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSubscriptionResponse</returns>
        public async System.Threading.Tasks.Task<UserSubscriptionResponse> GetUserSubscriptionAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // GET on the path that CancelSubscriptionAsync deletes and UpdateSubscriptionAsync
            // posts to. All three decode the reply as UserSubscriptionResponse.
            var localVarPath = "users/subscription";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // Reading the subscription is a bodiless GET, unlike the POST in
                // UpdateSubscriptionAsync.
                var task = client.GETAsync(localVarPath, cancelToken);
                return await task;
            };
            UserSubscriptionResponse localVarResult = default;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // Stores the current subscription for return after the exchange.
                localVarResult = await localVarResponse.Content.ReadAsAsync<UserSubscriptionResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                // A JSON error body is turned into an Error model. Other bodies go to the shared
                // factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", result);
                }

                return await ExceptionFactory(response);
            });

            // Bound to "GetUserSubscription" for the checker.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("GetUserSubscription", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Returns the stored subscription, or null if parsing did not run.
            return localVarResult;
        }

        /// <summary>
        /// Updates subscription of current user. 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSubscriptionResponse</returns>
        public async System.Threading.Tasks.Task<UserSubscriptionResponse> UpdateSubscriptionAsync(UserSubscriptionUpdateRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling UsersApi->UpdateSubscription");

            // Reached only with a non-null body. A null body was already rejected above with an
            // HttpApiException coded 400, before any header or request work.
            var localVarPath = "users/subscription";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            // Accept is negotiated the same way as in the parameterless methods.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // Sends the caller's object as the POST payload typed as
                // UserSubscriptionUpdateRequest. POSTAsync decides how it is serialized.
                var task = client.POSTAsync<UserSubscriptionUpdateRequest>(localVarPath, body, cancelToken);
                return await task;
            };
            UserSubscriptionResponse localVarResult = default;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // The reply to the update is decoded as the resulting subscription.
                localVarResult = await localVarResponse.Content.ReadAsAsync<UserSubscriptionResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // Unlike the parameterless methods, the error lambda records the call's
                    // arguments. The dictionary holds the key "body" pointing at the same object
                    // the caller passed, attached to the thrown exception.
                    var data = new Dictionary<String, object>();
                    data["body"] = body;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", data, result);
                }

                // For non-JSON errors the shared factory builds the exception first, and the
                // parameters are attached afterwards.
                Exception exception = await ExceptionFactory(response);
                // Only an HttpApiException receives the parameters. Any other exception type, or a
                // null from the factory, is returned untouched.
                HttpApiException httpApiEx = exception as HttpApiException;
                if (httpApiEx != null)
                {
                    var data = new Dictionary<String, object>();
                    data["body"] = body;
                    // Assigns a new dictionary holding only "body", replacing any
                    // OperationParameters the factory may have set.
                    httpApiEx.OperationParameters = data;
                }
                return exception;
            });

            // Bound to "UpdateSubscription" for the checker.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("UpdateSubscription", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Null if the reply was not parsed.
            return localVarResult;
        }

        /// <summary>
        /// Gets info about files that %arrange% has shared with current email.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ListOfSharedDocumentsResponse</returns>
        public async System.Threading.Tasks.Task<ListOfSharedDocumentsResponse> WebUIGetListOfSharedDocumentsAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // GET on "users/sharing" with no arguments, so errors from this call carry no
            // parameter dictionary.
            var localVarPath = "users/sharing";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            // Same JSON Accept selection as the other endpoints.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // Bodiless GET.
                var task = client.GETAsync(localVarPath, cancelToken);
                return await task;
            };
            ListOfSharedDocumentsResponse localVarResult = default;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // The entire response is decoded as one ListOfSharedDocumentsResponse.
                localVarResult = await localVarResponse.Content.ReadAsAsync<ListOfSharedDocumentsResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                // A JSON Error body is preferred; otherwise the shared factory decides.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", result);
                }

                return await ExceptionFactory(response);
            });
            
            // Bound to "WebUIGetListOfSharedDocuments" for the checker.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("WebUIGetListOfSharedDocuments", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Null unless parsing ran.
            return localVarResult;
        }

        /// <summary>
        /// Gets name and owner email of document which shared by WEB UI.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="linkId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SharedDocumentInfoItem</returns>
        public async System.Threading.Tasks.Task<SharedDocumentInfoItem> WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByTokenAsync(string linkId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'linkId' is set
            if (linkId == null)
                throw new HttpApiException(400, "Missing required parameter 'linkId' when calling UsersApi->WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByToken");

            // linkId is concatenated without escaping, so the caller must pass a value that is
            // already a valid single path segment. An empty string passes the null check and gives
            // "users/sharing//info", and a value such as "a/b" adds an extra segment.
            var localVarPath = "users/sharing/" + linkId + "/info";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // Bodiless GET on the path built from linkId.
                var task = client.GETAsync(localVarPath, cancelToken);
                return await task;
            };
            SharedDocumentInfoItem localVarResult = default;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // The reply is decoded as a single SharedDocumentInfoItem.
                localVarResult = await localVarResponse.Content.ReadAsAsync<SharedDocumentInfoItem>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var data = new Dictionary<String, object>();
                    // Stores the raw linkId string so a failed call can be matched to the link it
                    // used.
                    data["linkId"] = linkId;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", data, result);
                }

                // The shared factory handles non-JSON bodies, and linkId is attached afterwards
                // when the result is an HttpApiException.
                Exception exception = await ExceptionFactory(response);
                HttpApiException httpApiEx = exception as HttpApiException;
                // Other exception types, and null, pass through without parameters.
                if (httpApiEx != null)
                {
                    var data = new Dictionary<String, object>();
                    data["linkId"] = linkId;
                    // Overwrites the factory's OperationParameters with a dictionary holding only
                    // linkId.
                    httpApiEx.OperationParameters = data;
                }
                return exception;
            });
            
            // Bound to the long operation name, which must match the name the checker expects,
            // character for character.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByToken", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Null if no body was parsed.
            return localVarResult;
        }

        /// <summary>
        /// Gets user profile for WebUI.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebUIUserProfileResponse</returns>
        public async System.Threading.Tasks.Task<WebUIUserProfileResponse> WebUIGetUserProfileAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // GET on "users/profile" with no arguments.
            var localVarPath = "users/profile";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // Bodiless GET.
                var task = client.GETAsync(localVarPath, cancelToken);
                return await task;
            };
            WebUIUserProfileResponse localVarResult = default;
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = async (client, localVarResponse) =>
            {
                // Decoded as WebUIUserProfileResponse.
                localVarResult = await localVarResponse.Content.ReadAsAsync<WebUIUserProfileResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                // A JSON error body becomes an Error-backed HttpApiException.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", result);
                }

                return await ExceptionFactory(response);
            });
            
            // Bound to "WebUIGetUserProfile" for the checker.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("WebUIGetUserProfile", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
            // Null unless the parse delegate ran.
            return localVarResult;
        }

        /// <summary>
        /// Sets value indicating that recipient accepted or not to view the document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="acceptState">1 - to Accept, 2 - to remove acception</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task WebUISetAcceptedOrNotToViewDocumentAsync(string syncId, string acceptState, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling UsersApi->WebUISetAcceptedOrNotToViewDocument");
            // verify the required parameter 'acceptState' is set
            if (acceptState == null)
                throw new HttpApiException(400, "Missing required parameter 'acceptState' when calling UsersApi->WebUISetAcceptedOrNotToViewDocument");

            // Both values go into the path rather than a body or query string. Example: syncId
            // "abc" with acceptState "1" gives "users/sharing/abc/accept/1". Neither value is
            // escaped or compared with the documented states, so any non-null string is sent as
            // given.
            var localVarPath = "users/sharing/" + syncId + "/accept/" + acceptState;
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // POST with no payload, since all the input is already in the path.
                var task = client.POSTAsync(localVarPath, cancelToken);
                return await task;
            };
            // A null parse delegate means no response body is decoded, and the method's Task
            // carries no value.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = null;
            
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var data = new Dictionary<String, object>();
                    data["syncId"] = syncId;
// Both path inputs are recorded, so the exception identifies the document and the state that was
// requested.
data["acceptState"] = acceptState;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", data, result);
                }

                // The factory's result gets the same two-key dictionary when it is an
                // HttpApiException.
                Exception exception = await ExceptionFactory(response);
                HttpApiException httpApiEx = exception as HttpApiException;
                if (httpApiEx != null)
                {
                    var data = new Dictionary<String, object>();
                    data["syncId"] = syncId;
// Matches the JSON branch, so both error paths carry the same keys.
data["acceptState"] = acceptState;
                    httpApiEx.OperationParameters = data;
                }
                return exception;
            });
            
            // Nothing follows this await, so the method's Task completes when the exchange does.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("WebUISetAcceptedOrNotToViewDocument", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
        }

        /// <summary>
        /// Sets setting for shared document.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task WebUISetSettingOfSharedDocumentsAsync(string syncId, SharedDocumentSetting body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new HttpApiException(400, "Missing required parameter 'syncId' when calling UsersApi->WebUISetSettingOfSharedDocuments");
            // verify the required parameter 'body' is set
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling UsersApi->WebUISetSettingOfSharedDocuments");

            // Example: syncId "abc" gives "users/sharing/abc/setting". The id is placed in the
            // path unescaped, while the setting travels as the POST body.
            var localVarPath = "users/sharing/" + syncId + "/setting";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
            "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
            "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (null != localVarHttpHeaderAccept)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (AuthScheme) required
            var service = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
            {
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
            }
            Func<HttpClient, Task<HttpResponseMessage>> localVarFunc = async client =>
            {
                // Sends the SharedDocumentSetting as the typed POST payload.
                var task = client.POSTAsync<SharedDocumentSetting>(localVarPath, body, cancelToken);
                return await task;
            };
            // No response body is decoded; completing the exchange is the whole result.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarParseFunc = null;
            
            HttpExceptionFactory localVarExceptionFactoryLambda = null;
            localVarExceptionFactoryLambda = (async (System.Net.Http.HttpResponseMessage response) => 
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var data = new Dictionary<String, object>();
                    data["syncId"] = syncId;
// Pairs the path id with the body object. The object itself is stored, not a copy.
data["body"] = body;
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", data, result);
                }

                // The shared factory builds the exception for non-JSON bodies before the
                // parameters are attached.
                Exception exception = await ExceptionFactory(response);
                HttpApiException httpApiEx = exception as HttpApiException;
                if (httpApiEx != null)
                {
                    var data = new Dictionary<String, object>();
                    data["syncId"] = syncId;
// Same two keys as the JSON branch.
data["body"] = body;
                    httpApiEx.OperationParameters = data;
                }
                return exception;
            });
            
            // Bound to "WebUISetSettingOfSharedDocuments" for the checker. Once this await
            // completes, the method is done.
            await this.Configuration.ApiClient.PerformExchange(localVarFunc, 
                localVarResponse => ResponseChecker("WebUISetSettingOfSharedDocuments", localVarResponse),
                localVarParseFunc,
                localVarQueryParams,
                localVarHeaderParams,
                service,
                cancelToken,
                localVarExceptionFactoryLambda ?? ExceptionFactory,
                true,
                null
            );
        }
    }
}
