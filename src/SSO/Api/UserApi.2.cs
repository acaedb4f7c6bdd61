/*
 * Wraps each user-account endpoint of the sign-on service in an async method that checks its
 * arguments, builds an HTTP request and hands it to Configuration.ApiClient.PerformExchange. Each
 * method copies the configured default headers, adds an Accept header, may append query
 * parameters, and then packs the request, the response-reading step and an error-to-exception
 * translator into delegates for PerformExchange. A result is written into a local captured by the
 * reading delegate and returned once the exchange completes. The instance-wide ResponseChecker is
 * handed to every exchange, and ExceptionFactory is the fallback inside every per-call translator,
 * so replacing either hook on the instance affects all methods. Form-encoded calls own a body
 * builder that a finally block disposes after the exchange.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Model;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class UserApi : IUserApi
    {
        /// <summary>
        /// Backing field for ExceptionFactory. Its starting delegate returns null for any response,
        /// but the constructor overwrites it with HttpConfiguration.DefaultExceptionFactory on
        /// every construction path.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public UserApi(Sync.JALTALOR.SSO.Client.HttpConfiguration configuration = null)
        {
            // A null argument falls back to the shared HttpConfiguration.Default. Every instance
            // built without a configuration therefore holds that same object and sees any change
            // made to it.
            if (configuration == null)
                Configuration = Sync.JALTALOR.SSO.Client.HttpConfiguration.Default;
            else
                Configuration = configuration;
            //初期値定義
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // Assigning through the property setter stores the delegate without the multicast
            // check. That check runs only when the getter is read, which the per-call translators
            // do when they fall back to this hook.
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads BasePath from whatever Configuration holds at the time of the call, so
            // assigning a different Configuration after construction changes the result.
            return this.Configuration.BasePath;
        }

        ///<inheritdoc />
        public Sync.JALTALOR.SSO.Client.HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            // The getter throws when the stored delegate combines more than one handler, because a
            // multicast delegate with a return value yields only the last handler's exception.
            // Every per-call translator in this class reads this property on its fallback path, so
            // a combined delegate surfaces as InvalidOperationException while a failed response is
            // being handled, not when it is assigned.
            get
            {
                // GetInvocationList().Length is 1 for a single delegate. Two handlers joined with
                // += give a length of 2, which triggers the throw. A null value skips the check
                // and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set
            {
                // Any value is accepted here, including null or a multicast delegate; only the
                // getter reacts to it.
                _exceptionFactory = value;
            }
        }

        /// <summary>
        /// Provides a method hook detecting the status of response.
        /// </summary>
        public Func<string, System.Net.Http.HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Activate the kin&#39;s next of kin Activate the kin&#39;s next of kin nomination as an existing next of kin. Is based on the next of kin using this login service
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="nokId">Activate the kin&#39;s next of kin Activate the kin&#39;s next of kin nomination as an existing next of kin. Is based on the next of kin using this login service</param>
        /// <param name="email">since this field will be used as a username</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of StatusSuccess</returns>
        public async System.Threading.Tasks.Task<StatusSuccess> ActivateUsersKinAsync(string nokId, string email, string newFirstName, string newLastName, string reasonForTransfer, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'nokId' is set
            if (nokId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'nokId' when calling UserApi->ActivateUsersKin");
            // verify the required parameter 'email' is set
            if (email == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'email' when calling UserApi->ActivateUsersKin");
            // verify the required parameter 'newFirstName' is set
            if (newFirstName == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'newFirstName' when calling UserApi->ActivateUsersKin");
            // verify the required parameter 'newLastName' is set
            if (newLastName == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'newLastName' when calling UserApi->ActivateUsersKin");
            // verify the required parameter 'reasonForTransfer' is set
            if (reasonForTransfer == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'reasonForTransfer' when calling UserApi->ActivateUsersKin");

            // Relative endpoint path. It stays as written because localVarQueryParams is never
            // filled in this method, so the rebuild through GeneratePathAndQuery below is skipped.
            var localVarPath = "nok/certificate/activation";
            // Left null for this endpoint. The (?.Count ?? 0) test inside the try then evaluates
            // to 0, and the path is not rebuilt.
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copies the configured default headers into a new dictionary, so the Accept header
            // added below does not change Configuration.DefaultHeader for later calls.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/x-www-form-urlencoded"
      };
            // The only listed type is "application/x-www-form-urlencoded", so this flag is false
            // and the next one is true. As a result, the builder choice below picks the
            // URL-encoded builder.
            bool localVarHasMultipartFormDataContent = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarHasFormUrlEncodedContent = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            // SelectHeaderAccept chooses the Accept value from the listed types. When it returns
            // null, no Accept header is added and only the default headers are sent.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Dictionary.Add throws ArgumentException if the copied default headers already
            // contain an "Accept" key under the dictionary's comparer.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);


            // The request delegate, the retry flag and the finally block all work through this
            // interface reference. The two typed references let AddPart be called on whichever
            // concrete builder was created; only one of them is set.
            Sync.JALTALOR.Services.GeneralClient.IFormDataBuilder localVarRequestFormDataContent = null;
            Sync.JALTALOR.Services.GeneralClient.MultipartFormDataContentBuilder localVarMultipartFormDataContentBuilder = null;
            Sync.JALTALOR.Services.GeneralClient.FormUrlEncodedContentBuilder localVarFormUrlEncodedContentBuilder = null;
            // This amounts to "multipart is listed, or URL-encoded is not". With only the
            // URL-encoded type it is false || (true && false) = false, so the else branch runs. A
            // list holding neither form type would also get the multipart builder.
            if (localVarHasMultipartFormDataContent || (!localVarHasMultipartFormDataContent && !localVarHasFormUrlEncodedContent))
            {
                // Both the typed reference and the interface reference point at the same builder
                // object, so the parts added through one are what the other later serializes and
                // disposes.
                localVarMultipartFormDataContentBuilder = new Sync.JALTALOR.Services.GeneralClient.MultipartFormDataContentBuilder();
                localVarRequestFormDataContent = localVarMultipartFormDataContentBuilder;
            }
            else
            {
                // Chosen for this endpoint. The multipart reference stays null, which routes every
                // AddPart below to the else side.
                localVarFormUrlEncodedContentBuilder = new Sync.JALTALOR.Services.GeneralClient.FormUrlEncodedContentBuilder();
                localVarRequestFormDataContent = localVarFormUrlEncodedContentBuilder;
            }
                // Fields are added in parameter order under their parameter names. Because the
                // builder was chosen once above, every field goes into the same body.
                if (nokId != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("nokId", nokId);
                    else localVarFormUrlEncodedContentBuilder.AddPart("nokId", nokId);
                }
                if (email != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("email", email);
                    else localVarFormUrlEncodedContentBuilder.AddPart("email", email);
                }
                if (newFirstName != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("newFirstName", newFirstName);
                    else localVarFormUrlEncodedContentBuilder.AddPart("newFirstName", newFirstName);
                }
                if (newLastName != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("newLastName", newLastName);
                    else localVarFormUrlEncodedContentBuilder.AddPart("newLastName", newLastName);
                }
                if (reasonForTransfer != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("reasonForTransfer", reasonForTransfer);
                    else localVarFormUrlEncodedContentBuilder.AddPart("reasonForTransfer", reasonForTransfer);
                }

            // The try begins after the builder is filled. The finally below therefore disposes it
            // whether the exchange succeeds, throws or is cancelled. Argument checks above throw
            // before any builder exists, so there is nothing to dispose on that path.
            try
            {
                // add path parameter, if any
                if ((localVarQueryParams?.Count ?? 0) > 0)
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery("nok/certificate/activation", localVarQueryParams);
                // CreateFormData is called inside the delegate. Each time httpRequestFunc runs, it
                // creates new content from the builder instead of reusing one HttpContent object.
                Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
                {
                    return client.POSTAsync(localVarPath, localVarRequestFormDataContent.CreateFormData(), cancelToken);
                };
                // Captured by the reading delegate below. It stays null unless httpResultFunc runs
                // and assigns the deserialized body.
                StatusSuccess resultValue = null;
                // Deserializes the response body as StatusSuccess and returns true. This is the
                // only place resultValue is assigned.
                Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
                {
                    resultValue = await response.Content.ReadAsAsync<StatusSuccess>(cancelToken);
                    return true;
                };
                Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
                
                // Turns a failed response into an exception in two steps. A JSON body is read as
                // Error and wrapped together with the five form values. Otherwise the shared
                // ExceptionFactory decides, and its result gets the same values attached if it is
                // an HttpApiException.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    // A response without a Content-Type skips the JSON branch and goes straight to
                    // the shared factory.
                    if (response.Content.Headers.ContentType != null)
                    {
                        // The media type is lower-cased before IsJsonMime is called, so a header
                        // such as "Application/JSON" also takes the JSON branch.
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            // The error body is deserialized as Error. The call's own arguments
                            // are recorded beside it, so whoever catches the exception can see
                            // which values the failed request carried.
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["nokId"] = nokId;
                            operationParameters["email"] = email;
                            operationParameters["newFirstName"] = newFirstName;
                            operationParameters["newLastName"] = newLastName;
                            operationParameters["reasonForTransfer"] = reasonForTransfer;
                            // The message reads the request URI through ?., so a response with no
                            // RequestMessage still produces a message, with an empty URI part.
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Reads the ExceptionFactory property. A multicast delegate stored there
                    // throws InvalidOperationException at this point, while the response is being
                    // handled.
                    var exception = await ExceptionFactory(response);
                    // Parameters are attached only to an HttpApiException. Any other exception
                    // type, or a null result, is returned unchanged.
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["nokId"] = nokId;
                        operationParameters["email"] = email;
                        operationParameters["newFirstName"] = newFirstName;
                        operationParameters["newLastName"] = newLastName;
                        operationParameters["reasonForTransfer"] = reasonForTransfer;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // Passes null where most other calls pass Configuration.AuthService. The final
                // argument is the builder's CanDataBeCreatedMultitimes, where JSON-body calls pass
                // true. ResponseChecker receives the operation name "ActivateUsersKin" with each
                // response.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("ActivateUsersKin", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, null, cancelToken, exceptionFactory ?? ExceptionFactory, localVarRequestFormDataContent.CanDataBeCreatedMultitimes);
                // Returns whatever httpResultFunc stored, or null if it did not run.
                return resultValue;
            }
            finally
            {
                // Runs on every path out of the try, including an exception thrown by
                // PerformExchange or by the translator it invokes.
                localVarRequestFormDataContent.Dispose();
            }
        }

        /// <summary>
        /// Change Email Change existing user email
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">The model with new email</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task ChangeEmailAsync(ChangeEmailRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->ChangeEmail");

            // POST endpoint that takes a JSON model. It sends no query parameters, so this path is
            // used unchanged.
            var localVarPath = "email/change";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // A fresh copy of the default headers for this call only; the Accept header added
            // below stays local to it.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            // When SelectHeaderAccept returns null, the request goes out with only the default
            // headers.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Read once, before the delegates are built, and handed to PerformExchange. Unlike
            // ActivateUsersKin and ResendConfirmationLetter, this call passes the configured auth
            // service.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("email/change", localVarQueryParams);
            // POSTAsync<ChangeEmailRequest> receives the request object itself. The body content
            // is produced inside that call each time the delegate runs.
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                return client.POSTAsync<ChangeEmailRequest>(localVarPath, body, cancelToken);
            };
            // No reading delegate is supplied. The method returns a plain Task, so the body of a
            // successful response is not read here.
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Three-step translation: a 400 response is read as plain text, any other JSON
                // error body as Error, and everything else goes to the shared factory. The body
                // object is attached in all three cases where an HttpApiException results.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    // Checked before the content type. A 400 is therefore read as a string even
                    // when its Content-Type is JSON, and the Error branch below only handles other
                    // status codes.
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest && true)
                    {
                        // Reads the whole 400 body as a string and passes it as the exception's
                        // payload in place of an Error model.
                        var value = await response.Content.ReadAsAsync<string>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                    }

                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["body"] = body;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Fallback for responses that are not 400 and not JSON. It goes through the
                    // property getter, so the multicast check applies here too.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // Passes the configured auth service and true as the final flag, where the
                // form-building methods pass their builder's CanDataBeCreatedMultitimes.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("ChangeEmail", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return;
        }

        /// <summary>
        /// Change Password Change user password
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">The model with previous and new password</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task ChangePasswordAsync(ChangePasswordRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->ChangePassword");

            // Follows the same steps as ChangeEmailAsync; only the path, the request model and the
            // operation name given to ResponseChecker differ.
            var localVarPath = "password/change";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Per-call copy of Configuration.DefaultHeader; adding Accept to it leaves the shared
            // defaults untouched.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The configured auth service is handed to PerformExchange below for this call.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("password/change", localVarQueryParams);
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                // The password request model is serialized inside POSTAsync<ChangePasswordRequest>
                // each time the delegate runs.
                return client.POSTAsync<ChangePasswordRequest>(localVarPath, body, cancelToken);
            };
            // Null because the endpoint returns no model; a successful call completes without
            // reading the response body.
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // The same order as ChangeEmailAsync applies: 400 as text first, then a JSON Error
                // body, then the shared factory. The request body is recorded as the only
                // operation parameter.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    // A 400 never reaches the JSON test below, whatever its Content-Type.
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest && true)
                    {
                        var value = await response.Content.ReadAsAsync<string>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                    }

                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["body"] = body;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Reached only for non-400 responses without a JSON content type. Its result
                    // is returned after the body is attached, when the result is an
                    // HttpApiException.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // The operation name "ChangePassword" is what ResponseChecker receives alongside
                // each response.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("ChangePassword", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return;
        }

        /// <summary>
        /// Client Information Returns client token information, such as IG IEAS info for example
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ModelClient</returns>
        public async System.Threading.Tasks.Task<ModelClient> ClientInformationAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // The endpoint takes no arguments, so there is nothing to check before building an
            // authenticated GET to this path.
            var localVarPath = "client";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copies the defaults so that the Accept value set below applies to this request only.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json", "application/x-www-form-urlencoded", "multipart/form-data"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            // Only "application/json" is offered, so any non-null choice from SelectHeaderAccept
            // is that type.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The configured auth service accompanies this GET through PerformExchange.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("client", localVarQueryParams);
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                // Requests HttpCompletionOption.ResponseContentRead, the HttpClient option under
                // which a request completes only after the whole response body has been read.
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
            // Stays null unless the reading delegate runs, and null is then what the method
            // returns.
            ModelClient resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
            {
                // Deserializes the body as ModelClient into the captured local and returns true.
                resultValue = await response.Content.ReadAsAsync<ModelClient>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // The method has no arguments to record, so the JSON branch uses the exception
                // constructor without a parameter dictionary.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    // A response without a Content-Type goes directly to the shared factory.
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            // The JSON error body is deserialized as Error and attached to the
                            // exception as its payload.
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", value);
                        }
                    }

                    // The shared factory's result is returned as it is, with no parameters added,
                    // because there are none to record.
                    return await ExceptionFactory(response);
                });

                // The operation name "ClientInformation" is passed to ResponseChecker with each
                // response.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("ClientInformation", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            // Returns the ModelClient stored by httpResultFunc, or null if it was not run.
            return resultValue;
        }

        /// <summary>
        /// Get Contacts Get all the contacts information such as NOK, POA, Trusted Contacts and Family Alerts
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        public async System.Threading.Tasks.Task<UserProfile> ContactsGetAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // Authenticated GET that takes no arguments and returns a UserProfile model.
            var localVarPath = "contacts";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Handed to PerformExchange so that the contacts request carries the configured
            // authentication.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("contacts", localVarQueryParams);
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                // Same completion option as the other GET calls: the body is fully read before the
                // request's task completes.
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
            UserProfile resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
            {
                // Deserialized as UserProfile, the same model UserProfileGetAsync and
                // UserProfileUpdateAsync return.
                resultValue = await response.Content.ReadAsAsync<UserProfile>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // With no arguments to record, this translator wraps a JSON error body as Error
                // and otherwise returns the shared factory's result unchanged.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", value);
                        }
                    }

                    return await ExceptionFactory(response);
                });

                // ResponseChecker is given "ContactsGet" as the operation name for this exchange.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("ContactsGet", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return resultValue;
        }

        /// <summary>
        /// Update NOK certificate by using service task id
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="designatedFullName">next kin name</param>
        /// <param name="designatedRelationship">next kin relation</param>
        /// <param name="alternateFullName">2rd kin name</param>
        /// <param name="alternateRelationship">2rd kin relation</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of UserNOK</returns>
        public async System.Threading.Tasks.Task<UserNOK> NokCertificateChangeAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'designatedFullName' is set
            if (designatedFullName == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedFullName' when calling UserApi->NokCertificateChange");
            // verify the required parameter 'designatedRelationship' is set
            if (designatedRelationship == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedRelationship' when calling UserApi->NokCertificateChange");
            // verify the required parameter 'alternateFullName' is set
            if (alternateFullName == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateFullName' when calling UserApi->NokCertificateChange");
            // verify the required parameter 'alternateRelationship' is set
            if (alternateRelationship == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateRelationship' when calling UserApi->NokCertificateChange");

            // Form POST endpoint. Its four name and relationship fields are all required and are
            // checked above before anything is built.
            var localVarPath = "nok/certificate/change";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Private copy of the default headers; the Accept header is added to this copy only.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json", "application/x-www-form-urlencoded", "multipart/form-data"
      };
            // All three content types are listed, so this flag is true (and so is the next). The
            // builder test below is then true on its first operand, and the multipart builder is
            // chosen.
            bool localVarHasMultipartFormDataContent = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarHasFormUrlEncodedContent = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            // The Accept header is added only when SelectHeaderAccept returns a value.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Unlike ActivateUsersKin, this form call passes the configured auth service to
            // PerformExchange.
            var authService = this.Configuration.AuthService;

            // Only the builder matching the test below is created. The interface reference is what
            // the request delegate uses, what supplies the retry flag and what gets disposed.
            Sync.JALTALOR.Services.GeneralClient.IFormDataBuilder localVarRequestFormDataContent = null;
            Sync.JALTALOR.Services.GeneralClient.MultipartFormDataContentBuilder localVarMultipartFormDataContentBuilder = null;
            Sync.JALTALOR.Services.GeneralClient.FormUrlEncodedContentBuilder localVarFormUrlEncodedContentBuilder = null;
            // With the multipart flag true, the test is true || ... = true, so the else branch
            // does not run and the URL-encoded reference stays null.
            if (localVarHasMultipartFormDataContent || (!localVarHasMultipartFormDataContent && !localVarHasFormUrlEncodedContent))
            {
                localVarMultipartFormDataContentBuilder = new Sync.JALTALOR.Services.GeneralClient.MultipartFormDataContentBuilder();
                localVarRequestFormDataContent = localVarMultipartFormDataContentBuilder;
            }
            else
            {
                localVarFormUrlEncodedContentBuilder = new Sync.JALTALOR.Services.GeneralClient.FormUrlEncodedContentBuilder();
                localVarRequestFormDataContent = localVarFormUrlEncodedContentBuilder;

            }
                // Each AddPart below goes to the multipart builder, since it is the only typed
                // reference that is non-null. Fields are added in parameter order.
                if (designatedFullName != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("designatedFullName", designatedFullName);
                    else localVarFormUrlEncodedContentBuilder.AddPart("designatedFullName", designatedFullName);
                }
                if (designatedRelationship != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("designatedRelationship", designatedRelationship);
                    else localVarFormUrlEncodedContentBuilder.AddPart("designatedRelationship", designatedRelationship);
                }
                if (alternateFullName != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("alternateFullName", alternateFullName);
                    else localVarFormUrlEncodedContentBuilder.AddPart("alternateFullName", alternateFullName);
                }
                if (alternateRelationship != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("alternateRelationship", alternateRelationship);
                    else localVarFormUrlEncodedContentBuilder.AddPart("alternateRelationship", alternateRelationship);
                }

            // Everything that can fail after the builder exists sits inside this try, so the
            // finally disposes the builder on success, on failure and on cancellation.
            try
            {
                // add path parameter, if any
                if ((localVarQueryParams?.Count ?? 0) > 0)
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery("nok/certificate/change", localVarQueryParams);
                // Calls CreateFormData on each invocation, so every run of the delegate sends
                // freshly created multipart content.
                Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
                {
                    return client.POSTAsync(localVarPath, localVarRequestFormDataContent.CreateFormData(), cancelToken);
                };
                // Captured by the delegate below; it is returned as null if that delegate never
                // assigns it.
                UserNOK resultValue = null;
                Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
                {
                    // Reads the success body as UserNOK, the same model the generate call returns.
                    resultValue = await response.Content.ReadAsAsync<UserNOK>(cancelToken);
                    return true;
                };
                Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
                
                // A JSON error body becomes an HttpApiException carrying Error and the four field
                // values. Any other response goes to the shared factory, whose HttpApiException,
                // if any, gets the same four values.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        // The lower-cased media type is tested, so a JSON type in any letter case
                        // is read as Error.
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["designatedFullName"] = designatedFullName;
                            operationParameters["designatedRelationship"] = designatedRelationship;
                            operationParameters["alternateFullName"] = alternateFullName;
                            operationParameters["alternateRelationship"] = alternateRelationship;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Fallback through the ExceptionFactory getter, where a multicast delegate
                    // throws.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["designatedFullName"] = designatedFullName;
                        operationParameters["designatedRelationship"] = designatedRelationship;
                        operationParameters["alternateFullName"] = alternateFullName;
                        operationParameters["alternateRelationship"] = alternateRelationship;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // The final flag comes from the builder, so whether the form body can be created
                // more than once is decided by the multipart builder rather than fixed to true.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("NokCertificateChange", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, localVarRequestFormDataContent.CanDataBeCreatedMultitimes);
                return resultValue;
            }
            finally
            {
                // The builder is released once the exchange is over, even if it threw.
                localVarRequestFormDataContent.Dispose();
            }
        }

        /// <summary>
        /// Download the certificate
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task NokCertificateDownloadAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // GET endpoint with no arguments. Unlike the other GET calls, it asks for a PDF in the
            // Accept header.
            var localVarPath = "nok/certificate/download";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json", "application/x-www-form-urlencoded", "multipart/form-data"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/pdf"
      };
            // Offers only "application/pdf". A JSON error reply is still recognised by the
            // translator below through its Content-Type.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Sent with the configured auth service.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("nok/certificate/download", localVarQueryParams);
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
            // No reading delegate is supplied, so this method does not read the PDF body or return
            // it to its caller.
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Only error responses pass through here. A JSON body is wrapped as Error with no
                // operation parameters, and anything else is left to the shared factory.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", value);
                        }
                    }

                    return await ExceptionFactory(response);
                });

                // "NokCertificateDownload" is the name ResponseChecker sees for this exchange.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("NokCertificateDownload", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return;
        }

        /// <summary>
        /// Generate NOK certificate
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="designatedFullName">next kin name</param>
        /// <param name="designatedRelationship">next kin relation</param>
        /// <param name="alternateFullName">2rd kin name</param>
        /// <param name="alternateRelationship">2rd kin relation</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of UserNOK</returns>
        public async System.Threading.Tasks.Task<UserNOK> NokCertificateGenerateAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'designatedFullName' is set
            if (designatedFullName == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedFullName' when calling UserApi->NokCertificateGenerate");
            // verify the required parameter 'designatedRelationship' is set
            if (designatedRelationship == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedRelationship' when calling UserApi->NokCertificateGenerate");
            // verify the required parameter 'alternateFullName' is set
            if (alternateFullName == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateFullName' when calling UserApi->NokCertificateGenerate");
            // verify the required parameter 'alternateRelationship' is set
            if (alternateRelationship == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateRelationship' when calling UserApi->NokCertificateGenerate");

            // Form POST with the same four required fields as NokCertificateChangeAsync; only the
            // path, the operation name and the error messages differ.
            var localVarPath = "nok/certificate/generate";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // The default headers are copied so that adding Accept leaves the configuration
            // unchanged.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json", "application/x-www-form-urlencoded", "multipart/form-data"
      };
            // Multipart is listed here, so this flag is true and the multipart builder is chosen
            // below, as in NokCertificateChangeAsync.
            bool localVarHasMultipartFormDataContent = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarHasFormUrlEncodedContent = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");
            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The configured auth service goes with this request.
            var authService = this.Configuration.AuthService;

            // The interface reference is what the request delegate, the retry flag and the finally
            // block use. Exactly one concrete builder is created and assigned to it.
            Sync.JALTALOR.Services.GeneralClient.IFormDataBuilder localVarRequestFormDataContent = null;
            Sync.JALTALOR.Services.GeneralClient.MultipartFormDataContentBuilder localVarMultipartFormDataContentBuilder = null;
            Sync.JALTALOR.Services.GeneralClient.FormUrlEncodedContentBuilder localVarFormUrlEncodedContentBuilder = null;
            // true because multipart is listed, which leaves the URL-encoded reference null.
            if (localVarHasMultipartFormDataContent || (!localVarHasMultipartFormDataContent && !localVarHasFormUrlEncodedContent))
            {
                localVarMultipartFormDataContentBuilder = new Sync.JALTALOR.Services.GeneralClient.MultipartFormDataContentBuilder();
                localVarRequestFormDataContent = localVarMultipartFormDataContentBuilder;
            }
            else
            {
                localVarFormUrlEncodedContentBuilder = new Sync.JALTALOR.Services.GeneralClient.FormUrlEncodedContentBuilder();
                localVarRequestFormDataContent = localVarFormUrlEncodedContentBuilder;

            }
                // The fields go into the multipart body in the order designatedFullName,
                // designatedRelationship, alternateFullName, alternateRelationship.
                if (designatedFullName != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("designatedFullName", designatedFullName);
                    else localVarFormUrlEncodedContentBuilder.AddPart("designatedFullName", designatedFullName);
                }
                if (designatedRelationship != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("designatedRelationship", designatedRelationship);
                    else localVarFormUrlEncodedContentBuilder.AddPart("designatedRelationship", designatedRelationship);
                }
                if (alternateFullName != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("alternateFullName", alternateFullName);
                    else localVarFormUrlEncodedContentBuilder.AddPart("alternateFullName", alternateFullName);
                }
                if (alternateRelationship != null)
                {
                    if (localVarMultipartFormDataContentBuilder != null) localVarMultipartFormDataContentBuilder.AddPart("alternateRelationship", alternateRelationship);
                    else localVarFormUrlEncodedContentBuilder.AddPart("alternateRelationship", alternateRelationship);
                }

            // The finally attached to this try disposes the builder on every exit path after this
            // point.
            try
            {
                // add path parameter, if any
                if ((localVarQueryParams?.Count ?? 0) > 0)
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery("nok/certificate/generate", localVarQueryParams);
                Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
                {
                    // New multipart content is created from the builder each time this delegate is
                    // invoked.
                    return client.POSTAsync(localVarPath, localVarRequestFormDataContent.CreateFormData(), cancelToken);
                };
                UserNOK resultValue = null;
                Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
                {
                    // The success body is deserialized as UserNOK into the captured local, and
                    // true is returned.
                    resultValue = await response.Content.ReadAsAsync<UserNOK>(cancelToken);
                    return true;
                };
                Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
                
                // Same two-step translation as NokCertificateChangeAsync, recording the four field
                // values on any HttpApiException it returns.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["designatedFullName"] = designatedFullName;
                            operationParameters["designatedRelationship"] = designatedRelationship;
                            operationParameters["alternateFullName"] = alternateFullName;
                            operationParameters["alternateRelationship"] = alternateRelationship;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Reads the shared hook. For a non-JSON error body, what it returns is what
                    // the caller eventually sees, with the parameters attached if it is an
                    // HttpApiException.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["designatedFullName"] = designatedFullName;
                        operationParameters["designatedRelationship"] = designatedRelationship;
                        operationParameters["alternateFullName"] = alternateFullName;
                        operationParameters["alternateRelationship"] = alternateRelationship;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // Hands the builder's CanDataBeCreatedMultitimes to PerformExchange together with
                // the per-call translator and the "NokCertificateGenerate" operation name.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("NokCertificateGenerate", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, localVarRequestFormDataContent.CanDataBeCreatedMultitimes);
                return resultValue;
            }
            finally
            {
                // Disposal of the multipart builder happens here, after PerformExchange returns or
                // throws.
                localVarRequestFormDataContent.Dispose();
            }
        }

        /// <summary>
        /// Action permissions Returns true if a certain action can be done
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="action">An action type, e.g. email:change</param>
        /// <param name="body">Action details</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of CanResponse</returns>
        public async System.Threading.Tasks.Task<CanResponse> PermissionsAsync(string action, ActionDetails body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'action' is set
            if (action == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'action' when calling UserApi->Permissions");
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->Permissions");

            // Base path for the permission query. The action name travels as a query parameter and
            // the details as a JSON body.
            var localVarPath = "can";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copying the defaults keeps the Accept header local to this call.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // This method builds a query list, unlike most in this class. Whatever pairs
            // ParameterToKeyValuePairs returns for the action are appended to it.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
                // action was already checked for null above, so this test passes on every path
                // that reaches it.
                if (action != null)
                    localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "action", action)); // query parameter
            // Read after the query list is built; it is passed to PerformExchange together with
            // that list.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("can", localVarQueryParams);
            // Posts the ActionDetails model as the body to the path. When the query list held
            // pairs, that path includes the query string from GeneratePathAndQuery.
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                return client.POSTAsync<ActionDetails>(localVarPath, body, cancelToken);
            };
            // Holds the CanResponse once it is deserialized; it stays null if the reading delegate
            // does not run.
            CanResponse resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
            {
                // Deserializes the success body as CanResponse.
                resultValue = await response.Content.ReadAsAsync<CanResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Records both the query value and the body model on an HttpApiException, whether
                // it came from the JSON Error branch or from the shared factory.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["action"] = action;
                            operationParameters["body"] = body;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Only reached for responses with no JSON Content-Type.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["action"] = action;
                        operationParameters["body"] = body;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // The query list is also handed to PerformExchange, along with the rebuilt path
                // already captured by the request delegate.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("Permissions", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return resultValue;
        }

        /// <summary>
        /// Confirm task Confirm task
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="action">An action type, e.g. email:change</param>
        /// <param name="actionId">Action id</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task Permissions_0Async(string action, string actionId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'action' is set
            if (action == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'action' when calling UserApi->Permissions_0");
            // verify the required parameter 'actionId' is set
            if (actionId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'actionId' when calling UserApi->Permissions_0");

            // Confirmation endpoint that carries both of its arguments only in the query string;
            // the POST has no body.
            var localVarPath = "confirm";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json", "application/x-www-form-urlencoded", "multipart/form-data"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json", "text/html"
      };
            // Two Accept types are offered, "application/json" and "text/html", and
            // SelectHeaderAccept decides which value, if any, is sent.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // A new list is created for this call. Pairs for action and then actionId are
            // appended, in that order, before the path is rebuilt.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
                if (action != null)
                    localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "action", action)); // query parameter
                // actionId was checked for null above, so this test passes and its pairs follow
                // those of action.
                if (actionId != null)
                    localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "actionId", actionId)); // query parameter
            // The configured auth service is passed with this confirmation request.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("confirm", localVarQueryParams);
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                // Uses the POSTAsync overload without a body argument, since all the data is in
                // localVarPath.
                return client.POSTAsync(localVarPath, cancelToken);
            };
            // No result is read; on success the method completes without looking at the response
            // body.
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Wraps a JSON error as Error with action and actionId recorded. Otherwise it
                // defers to the shared factory and attaches the same two values when the result is
                // an HttpApiException.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["action"] = action;
                            operationParameters["actionId"] = actionId;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["action"] = action;
                        operationParameters["actionId"] = actionId;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // The operation name "Permissions_0" is what ResponseChecker receives, matching
                // the method name rather than the path.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("Permissions_0", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return;
        }

        /// <summary>
        /// Resend Email Resend confirmation email
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">The email that the confirmation has been sent to.</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task ResendConfirmationLetterAsync(ResendConfirmationEmailRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->ResendConfirmationLetter");

            // POST with a JSON model. It is one of the two calls here that do not read
            // Configuration.AuthService.
            var localVarPath = "signup/resend";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copied per call, so the Accept header does not accumulate in the shared defaults.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("signup/resend", localVarQueryParams);
            // The ResendConfirmationEmailRequest model is serialized by POSTAsync each time the
            // delegate runs.
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                return client.POSTAsync<ResendConfirmationEmailRequest>(localVarPath, body, cancelToken);
            };
            // Null: a successful resend returns nothing, and the body is not read.
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Checks 400 first (read as text), then a JSON body (read as Error), then the
                // shared factory, recording the request body in each case.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    // Because this comes first, a 400 is read as a string even if its Content-Type
                    // is JSON.
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest && true)
                    {
                        var value = await response.Content.ReadAsAsync<string>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                    }

                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["body"] = body;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Responses that are neither 400 nor JSON end up here.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // Passes null where the authenticated calls pass authService, like
                // ActivateUsersKin, and true as the final flag.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("ResendConfirmationLetter", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, null, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return;
        }

        /// <summary>
        /// Restore password Restores password
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">The email that the restore instructions will be sent to.</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task RestorePasswordAsync(RestorePasswordRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->RestorePassword");

            // POST with a JSON model. Its error translator singles out 404 instead of the 400 used
            // by the other text-body calls.
            var localVarPath = "password/restore";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The configured auth service is handed to this call as well.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("password/restore", localVarQueryParams);
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                // The RestorePasswordRequest model is serialized inside POSTAsync on each
                // invocation of the delegate.
                return client.POSTAsync<RestorePasswordRequest>(localVarPath, body, cancelToken);
            };
            // No model is returned, so no reading delegate is set.
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Same three-step order as ChangeEmailAsync, except that the plain-text branch
                // matches 404.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    // A 404 is read as a plain string before the content type is looked at. A 400
                    // with a JSON body falls through to the Error branch instead.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound && true)
                    {
                        var value = await response.Content.ReadAsAsync<string>(cancelToken);
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                    }

                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["body"] = body;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Reached for any status other than 404 whose body is not JSON.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // "RestorePassword" is the operation name given to ResponseChecker.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("RestorePassword", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return;
        }

        /// <summary>
        /// Get User Profile Get the User profile
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        public async System.Threading.Tasks.Task<UserProfile> UserProfileGetAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // Authenticated GET of the current profile. UserProfileUpdateAsync uses the same path
            // with PUT, so the HTTP method alone separates the two calls.
            var localVarPath = "me";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The profile request is sent with the configured auth service.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("me", localVarQueryParams);
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                // The body is fully buffered before the request's task completes, as in the other
                // GET calls.
                return client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
            };
            // Returned as null if the reading delegate is not run.
            UserProfile resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
            {
                // Deserializes the success body as UserProfile into the captured local.
                resultValue = await response.Content.ReadAsAsync<UserProfile>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Takes no arguments, so no parameters are recorded. A JSON error becomes an
                // Error-bearing exception, and anything else is the shared factory's result.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", value);
                        }
                    }

                    return await ExceptionFactory(response);
                });

                // ResponseChecker is given "UserProfileGet" together with each response.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("UserProfileGet", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            return resultValue;
        }

        /// <summary>
        /// Update User Profile Update the user profile. It allows partial update though user service (/service/user)
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">The new signup model</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        public async System.Threading.Tasks.Task<UserProfile> UserProfileUpdateAsync(UserProfileUpdate body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->UserProfileUpdate");

            // Same path as UserProfileGetAsync; this call is distinguished by PUT and a JSON body.
            var localVarPath = "me";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copy of the default headers that only this request sees.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
        "application/json"
      };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
        "application/json"
      };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Sent with the configured auth service.
            var authService = this.Configuration.AuthService;
            // add path parameter, if any
            if ((localVarQueryParams?.Count ?? 0) > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("me", localVarQueryParams);
            // Builds the PUT request from the UserProfileUpdate model each time it is invoked.
            Func<HttpClient, Task<System.Net.Http.HttpResponseMessage>> httpRequestFunc = (client) =>
            {
                // PUTAsync<UserProfileUpdate> serializes the body model.
                return client.PUTAsync<UserProfileUpdate>(localVarPath, body, cancelToken);
            };
            // Receives the updated profile if the reading delegate runs.
            UserProfile resultValue = null;
            Func<HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> httpResultFunc = async (client, response) =>
            {
                // The reply is read as a full UserProfile, not as the UserProfileUpdate model that
                // was sent.
                resultValue = await response.Content.ReadAsAsync<UserProfile>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            
                // Records the update model on any HttpApiException, whether the body was JSON and
                // read as Error or the shared factory produced the exception.
                exceptionFactory = new JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                    if (response.Content.Headers.ContentType != null)
                    {
                        if (HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var value = await response.Content.ReadAsAsync<Error>(cancelToken);
                            var operationParameters = new Dictionary<string, object>();
                            operationParameters["body"] = body;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParameters, value);
                        }
                    }

                    // Fallback through the getter; a multicast hook throws
                    // InvalidOperationException here.
                    var exception = await ExceptionFactory(response);
                    if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException operationException)
                    {
                        var operationParameters = new Dictionary<string, object>();
                        operationParameters["body"] = body;
                        operationException.OperationParameters = operationParameters;
                    }
                    return exception;
                });

                // "UserProfileUpdate" is the name ResponseChecker receives, and true is the final
                // flag as in the other JSON-body calls.
                await Configuration.ApiClient.PerformExchange(httpRequestFunc, (response) => ResponseChecker("UserProfileUpdate", response), httpResultFunc, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? ExceptionFactory, true);
            // Returns the profile stored by httpResultFunc, or null if it was not run.
            return resultValue;
        }
    }
}
