using System;
using System.Linq;
using System.Net.Http;
using Sync.JALTALOR.SSO.Client;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    using Services = Sync.JALTALOR.Services;

    /// <summary>
    /// Keeps no per-request state in fields: each method builds its own locals and closures, so
    /// concurrent calls on one instance share only Configuration, ResponseChecker and
    /// ExceptionFactory.
    /// </summary>
    public class UserApi : IUserApi
    {
        /// <summary>
        /// The only constructor always overwrites this initial factory, which returns null for
        /// every response, with HttpConfiguration.DefaultExceptionFactory. The setter can later
        /// store any delegate, including null.
        /// </summary>
        private Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// A null configuration, which is the default, falls back to HttpConfiguration.Default.
        /// ResponseChecker and ExceptionFactory are reset to the library defaults on every
        /// construction, so custom ones must be assigned through the setters afterwards.
        /// </summary>
        public UserApi(HttpConfiguration configuration = null)
        {
            if (configuration == null) Configuration = Client.HttpConfiguration.Default;
            else Configuration = configuration;

            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = Client.HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Reads BasePath from whatever Configuration holds at the moment of the call, so it
        /// follows any later reassignment of the Configuration property.
        /// </summary>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }
        /// <summary>
        /// Every request method reads DefaultHeader, ApiClient and, where used, AuthService from
        /// this property when it runs. Replacing it between calls redirects later calls. A null
        /// value makes the next call throw at its first access to DefaultHeader.
        /// </summary>
        public Sync.JALTALOR.SSO.Client.HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Per-call factories fall back to this property for any error response they do not convert
        /// themselves, and they read it at that moment rather than when the method started.
        /// </summary>
        public Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // GetInvocationList has one entry per combined delegate, so a factory built with
                // += from two delegates (Length 2) is rejected. Invoking a multicast delegate
                // would keep only the last delegate's result. A null factory is returned as null
                // without this check.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Each method wraps this in a lambda such as (response) =&gt;
        /// ResponseChecker("ChangeEmail", response) and gives that predicate to PerformExchange.
        /// The property is read each time the lambda runs, not when the method starts.
        /// </summary>
        public Func<string, System.Net.Http.HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Posts five required text fields as a form to nok/certificate/activation with no auth
        /// service. Returns the parsed StatusSuccess, or null if PerformExchange never called the
        /// success handler.
        /// </summary>
        public async System.Threading.Tasks.Task<StatusSuccess> ActivateUsersKinAsync(string nokId, string email, string newFirstName, string newLastName, string reasonForTransfer, System.Threading.CancellationToken cancelToken = default)
        {
            // All five arguments are checked before any header, form or request work. The first
            // null throws HttpApiException with status 400 locally, so nothing is sent and no
            // builder exists yet to dispose. Empty strings are not rejected here.
            if (nokId == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'nokId' when calling UserApi->ActivateUsersKin");
            if (email == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'email' when calling UserApi->ActivateUsersKin");
            if (newFirstName == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'newFirstName' when calling UserApi->ActivateUsersKin");
            if (newLastName == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'newLastName' when calling UserApi->ActivateUsersKin");
            if (reasonForTransfer == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'reasonForTransfer' when calling UserApi->ActivateUsersKin");

            // This is a relative path with no placeholders. Because localVarPathParams stays null,
            // GeneratePathAndQuery is skipped and the path is sent exactly as written.
            var localVarPath = "nok/certificate/activation";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            // Copies the configured defaults so that adding Accept for this call leaves
            // Configuration.DefaultHeader untouched. Dictionary.Add throws if the copied defaults
            // already hold an Accept key.
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/x-www-form-urlencoded"
            };
            // Only the url-encoded type is listed, so localVarMultipartFormData is false and
            // localVarFormUrlEncoded is true. That pair makes the branch below choose
            // FormUrlEncodedContentBuilder.
            bool localVarMultipartFormData = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarFormUrlEncoded = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");
            string[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // SelectHeaderAccept picks from the listed types. When it returns null, no Accept
            // header is added and the copied defaults are sent as they are.
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // This is the builder used by the request lambda, by isRetriable and by the finally
            // block. Exactly one of the two typed variables below is set, and it refers to the
            // same object.
            Services.GeneralClient.IFormDataBuilder localVarFormParams = null;

            Services.GeneralClient.MultipartFormDataContentBuilder localVarMultipartFormDataParams = null;
            Services.GeneralClient.FormUrlEncodedContentBuilder localVarFormUrlEncodedParams = null;

            // Multipart is chosen whenever it is listed, and also as the fallback when neither
            // form type is listed. Url-encoded is chosen only when it is listed without multipart.
            // Here multipart is false and url-encoded is true, so the else branch runs.
            if (localVarMultipartFormData || (!localVarMultipartFormData && !localVarFormUrlEncoded))
            {
                localVarMultipartFormDataParams = new Services.GeneralClient.MultipartFormDataContentBuilder();
                localVarFormParams = localVarMultipartFormDataParams;
            }
            else
            {
                localVarFormUrlEncodedParams = new Services.GeneralClient.FormUrlEncodedContentBuilder();
                localVarFormParams = localVarFormUrlEncodedParams;
            }
            // Each value is added under its parameter name to whichever builder exists. Because
            // nulls were rejected above, all five parts reach the form in this order: nokId,
            // email, newFirstName, newLastName, reasonForTransfer.
            if (nokId != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("nokId", nokId);
                else
                    localVarFormUrlEncodedParams.AddPart("nokId", nokId);
            }

            if (email != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("email", email);
                else
                    localVarFormUrlEncodedParams.AddPart("email", email);
            }

            if (newFirstName != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("newFirstName", newFirstName);
                else
                    localVarFormUrlEncodedParams.AddPart("newFirstName", newFirstName);
            }

            if (newLastName != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("newLastName", newLastName);
                else
                    localVarFormUrlEncodedParams.AddPart("newLastName", newLastName);
            }

            if (reasonForTransfer != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("reasonForTransfer", reasonForTransfer);
                else
                    localVarFormUrlEncodedParams.AddPart("reasonForTransfer", reasonForTransfer);
            }

            // The finally block below releases the form builder whether the exchange returns,
            // throws an HttpApiException or is cancelled. Builder creation happens before the try,
            // so a failure while adding parts would skip that disposal.
            try
            {

                // make the HTTP request

                if (localVarPathParams?.Count > 0)
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

                // The request is a delegate so that PerformExchange can run it with its own
                // HttpClient, possibly more than once. CreateFormData is called inside the
                // delegate, so each attempt builds fresh content from the same builder.
                var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
                {
                    // Each attempt gets its own five-minute limit. The linked token fires when
                    // either the caller's token or the timer fires, and both sources are disposed
                    // when the attempt ends, so a retry starts a new five-minute window.
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        var token = linkedCts.Token;
                        try
                        {
                            // HttpClientExtension convenience extension to POST
                            return await client.POSTAsync(localVarPath, localVarFormParams.CreateFormData(), token);
                        }
                        catch (OperationCanceledException)
                        {
                            // If the caller cancelled, ThrowIfCancellationRequested raises a
                            // cancellation bound to the caller's token. Otherwise the cancellation
                            // came from the timer, or from inside the client, and the original
                            // exception is rethrown. For example, a request stalled past five
                            // minutes with no caller cancel surfaces as the original exception.
                            cancelToken.ThrowIfCancellationRequested(); throw;
                        }
                    }
                });
                // Only the success handler writes this local, through the closure. It stays null
                // if PerformExchange completes without calling the handler.
                StatusSuccess localVarResultValue = null;
                // Reads the body as StatusSuccess using the caller's token rather than the
                // five-minute token, stores it in the captured local, and returns true in every
                // case.
                var localVarResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>>(async (client, response) =>
                {
                    localVarResultValue = await response.Content.ReadAsAsync<StatusSuccess>(cancelToken);
                    return true;
                });

                Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

                // Error mapping specific to this call. A response whose Content-Type is JSON is
                // parsed as Error and wrapped in an HttpApiException that carries the status, a
                // message and all five arguments. Anything else is handed to the instance
                // ExceptionFactory.
                localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
                 {
                     // The media type is lower-cased before IsJsonMime sees it, so
                     // "Application/JSON" and "application/json" take the same branch. A response
                     // without a Content-Type header skips JSON parsing entirely.
                     if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                     {
                         var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                         var errorParams = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "nokId", nokId },
                            { "email", email },
                            { "newFirstName", newFirstName },
                            { "newLastName", newLastName },
                            { "reasonForTransfer", reasonForTransfer }
                        };
                         // The null-conditional RequestUri lets the message be built even when no
                         // request message is attached, in which case that part of the text is
                         // empty. For example, a 409 response gives status 409 and text ending in
                         // "Status Conflict", because StatusCode prints its enum name.
                         return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                     }

                     // Non-JSON errors use the instance ExceptionFactory as it is at this moment.
                     // When that factory yields an HttpApiException, the five arguments are
                     // attached as OperationParameters, so the caller sees what was sent.
                     var error = await (ExceptionFactory?.Invoke(response));
                     if (error is Services.GeneralClient.HttpApiException httpEx)
                     {
                         httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "nokId", nokId },
                            { "email", email },
                            { "newFirstName", newFirstName },
                            { "newLastName", newLastName },
                            { "reasonForTransfer", reasonForTransfer }
                        };
                     }
                     // The factory's result is returned as is, whether it is an HttpApiException,
                     // another exception type or null.
                     return error;
                 });

                // PerformExchange receives the request, check, success and error delegates, the
                // copied headers and a null auth service, so this call is made without
                // Configuration.AuthService. Retrying is allowed only when the builder reports
                // that its form data can be created more than once, because every attempt calls
                // CreateFormData again.
                await Configuration.ApiClient.PerformExchange(localVarRequest,
                                                (response) => ResponseChecker("ActivateUsersKin", response),
                                                localVarResponse,
                                                localVarPathParams, localVarHeaderParams, null,
                                                cancelToken, localExcFactory ?? this.ExceptionFactory,
                                                isRetriable: localVarFormParams.CanDataBeCreatedMultitimes, prepareBeforeRetry: null);
                return localVarResultValue;
            }
            finally
            {
                // This runs only after the awaited exchange has finished, so the builder stays
                // alive through every attempt that PerformExchange makes.
                localVarFormParams.Dispose();
            }
        }

        /// <summary>
        /// Posts the JSON body to email/change with the configured AuthService. No success handler
        /// is passed, so the response body is never read on success and the task simply completes.
        /// </summary>
        public async System.Threading.Tasks.Task ChangeEmailAsync(ChangeEmailRequest body, System.Threading.CancellationToken cancelToken = default)
        {
            // A null body fails locally with status 400 before any header or request work starts.
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->ChangeEmail");

            var localVarPath = "email/change";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // The auth service is read once when the call starts. The exchange uses this captured
            // value even if Configuration.AuthService is replaced while the call is in flight.
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        // The same body instance is passed on every attempt. There is no builder
                        // or finally block, because nothing per call needs releasing.
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });

            // A null success handler gives PerformExchange nothing to run on a successful
            // response, so the method returns with no value.
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponse = null;


            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // A 400 response is handled first, and its body is read as a string rather than
                 // as Error, whatever its Content-Type. So a 400 with a JSON body never reaches
                 // the Error branch below, and its HttpApiException carries the string form.
                 if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                 {
                     var tmpError = await response.Content.ReadAsAsync<string>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }
                 // Any other status with a JSON Content-Type is parsed as Error. For example, a
                 // 401 with application/json produces status 401 and a parsed Error, together with
                 // the body argument.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }

                 // Responses that are neither 400 nor JSON, such as a 502 with text/html, use the
                 // instance factory. Only an HttpApiException result gets the body attached.
                 var error = await (ExceptionFactory?.Invoke(response));
                 if (error is Services.GeneralClient.HttpApiException httpEx)
                 {
                     httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                 }
                 return error;
             });

            // Retries are allowed unconditionally here, because the request delegate reuses the
            // same body object on every attempt. The operation name "ChangeEmail" tags the
            // ResponseChecker call.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("ChangeEmail", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, authSetting,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
        }

        /// <summary>
        /// Same flow as ChangeEmailAsync, sent to password/change: a JSON body, the configured
        /// AuthService, 400 bodies read as a string, and nothing returned on success.
        /// </summary>
        public async System.Threading.Tasks.Task ChangePasswordAsync(ChangePasswordRequest body, System.Threading.CancellationToken cancelToken = default)
        {
            // The body is the only required argument. A null body throws HttpApiException with
            // status 400 and the message names ChangePassword.
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->ChangePassword");

            var localVarPath = "password/change";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // Auth is taken from Configuration now, so changing AuthService afterwards does not
            // affect this call.
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });

            // There is no success handler, so any body on a 2xx response is left unread by this
            // method.
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponse = null;


            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // The 400 check comes before the JSON check. That order decides that a 400 error
                 // body becomes a string, while other JSON errors become an Error object.
                 if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                 {
                     var tmpError = await response.Content.ReadAsAsync<string>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }
                 // This branch is reached for statuses other than 400, and only when a
                 // Content-Type header is present and its media type is JSON.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }

                 // The instance factory is read here at error time, so assigning ExceptionFactory
                 // after starting the call still affects how this error is built.
                 var error = await (ExceptionFactory?.Invoke(response));
                 if (error is Services.GeneralClient.HttpApiException httpEx)
                 {
                     httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                 }
                 return error;
             });

            // The operation name passed to ResponseChecker is "ChangePassword". Retrying is always
            // permitted because the body object can be sent again.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("ChangePassword", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, authSetting,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
        }

        /// <summary>
        /// Posts the body to subscription/verify-auth with the configured auth service. Returns the
        /// parsed GetGarriVikStoreURLResponse, or null if the success handler never ran.
        /// </summary>
        public async System.Threading.Tasks.Task<GetGarriVikStoreURLResponse> GetGarrivikStoreUrlAsync(GetGarriVikStoreURLRequest body, System.Threading.CancellationToken cancelToken = default)
        {
            // A null body throws locally with status 400, before the auth service is read or any
            // request is built.
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->GetGarrivikStoreUrl");

            var localVarPath = "subscription/verify-auth";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // This call is authenticated with the configured AuthService, unlike the
            // subscription/verify-ftm call further down, which passes null.
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        // The body object is posted as is on every attempt, within that attempt's
                        // five-minute window.
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });
            // The returned value is null until the success handler below assigns it.
            GetGarriVikStoreURLResponse localVarResultValue = null;
            var localVarResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>>(async (client, response) =>
            {
                // Uses the caller's token, so deserializing the body is not bound by the
                // five-minute request timer.
                localVarResultValue = await response.Content.ReadAsAsync<GetGarriVikStoreURLResponse>(cancelToken);
                return true;
            });

            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // There is no special case for 400 here. Any error with a JSON Content-Type, 400
                 // included, is parsed as Error.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }

                 // Non-JSON errors get the body attached as OperationParameters only when the
                 // instance factory returns an HttpApiException.
                 var error = await (ExceptionFactory?.Invoke(response));
                 if (error is Services.GeneralClient.HttpApiException httpEx)
                 {
                     httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                 }
                 return error;
             });

            // Retrying is unconditionally allowed, and auth comes from the captured authSetting.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("GetGarrivikStoreUrl", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, authSetting,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
            return localVarResultValue;
        }

        /// <summary>
        /// Posts the body to subscription/verify-ftm with no auth service. Returns the parsed
        /// GetVerifyUserResponse, or null if the success handler was never called.
        /// </summary>
        public async System.Threading.Tasks.Task<GetVerifyUserResponse> GetVerifyUserByEmailAsync(GetVerifyUserRequest body, System.Threading.CancellationToken cancelToken = default)
        {
            // A null body is rejected with status 400 before any request is built.
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->GetVerifyUserByEmail");

            var localVarPath = "subscription/verify-ftm";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // localVarPathParams is null, so the path is used unchanged.
            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        // Posts the same body object on each attempt, and a timeout cancels only
                        // that attempt.
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });
            GetVerifyUserResponse localVarResultValue = null;
            var localVarResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>>(async (client, response) =>
            {
                // The parsed response is stored through the closure and later returned by the
                // method.
                localVarResultValue = await response.Content.ReadAsAsync<GetVerifyUserResponse>(cancelToken);
                return true;
            });

            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // Errors with a JSON Content-Type of any status, for example 404 with
                 // application/json, are parsed as Error and carry the body.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }

                 var error = await (ExceptionFactory?.Invoke(response));
                 if (error is Services.GeneralClient.HttpApiException httpEx)
                 {
                     httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                 }
                 return error;
             });

            // Passes null instead of an auth service, so this exchange runs without
            // Configuration.AuthService.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("GetVerifyUserByEmail", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, null,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
            return localVarResultValue;
        }

        /// <summary>
        /// Posts four required fields as a form to nok/certificate/change with the configured
        /// AuthService. Returns the parsed UserNOK, or null if the success handler never ran.
        /// </summary>
        public async System.Threading.Tasks.Task<UserNOK> NokCertificateChangeAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, System.Threading.CancellationToken cancelToken = default)
        {
            // Each of the four names and relationships must be non-null. The first null stops the
            // call with a local 400 before any builder is created.
            if (designatedFullName == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedFullName' when calling UserApi->NokCertificateChange");
            if (designatedRelationship == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedRelationship' when calling UserApi->NokCertificateChange");
            if (alternateFullName == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateFullName' when calling UserApi->NokCertificateChange");
            if (alternateRelationship == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateRelationship' when calling UserApi->NokCertificateChange");

            var localVarPath = "nok/certificate/change";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            // Three types are listed, but only the two form flags below choose the body format, so
            // JSON never decides it.
            String[] localVarHttpContentTypes = new String[] {
                "application/json",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };
            // Multipart is listed, so localVarMultipartFormData is true. The first branch below
            // then creates a MultipartFormDataContentBuilder and the url-encoded builder stays
            // null, even though url-encoded is listed as well.
            bool localVarMultipartFormData = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarFormUrlEncoded = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");
            string[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // This form call carries the configured auth service, while the activation form call
            // passes null.
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            Services.GeneralClient.IFormDataBuilder localVarFormParams = null;

            Services.GeneralClient.MultipartFormDataContentBuilder localVarMultipartFormDataParams = null;
            Services.GeneralClient.FormUrlEncodedContentBuilder localVarFormUrlEncodedParams = null;

            // With multipart true, the condition is true at its first operand and the else branch
            // does not run.
            if (localVarMultipartFormData || (!localVarMultipartFormData && !localVarFormUrlEncoded))
            {
                localVarMultipartFormDataParams = new Services.GeneralClient.MultipartFormDataContentBuilder();
                localVarFormParams = localVarMultipartFormDataParams;
            }
            else
            {
                localVarFormUrlEncodedParams = new Services.GeneralClient.FormUrlEncodedContentBuilder();
                localVarFormParams = localVarFormUrlEncodedParams;
            }
            // Parts are added to the multipart builder in this order: designatedFullName,
            // designatedRelationship, alternateFullName, alternateRelationship.
            if (designatedFullName != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("designatedFullName", designatedFullName);
                else
                    localVarFormUrlEncodedParams.AddPart("designatedFullName", designatedFullName);
            }

            if (designatedRelationship != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("designatedRelationship", designatedRelationship);
                else
                    localVarFormUrlEncodedParams.AddPart("designatedRelationship", designatedRelationship);
            }

            if (alternateFullName != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("alternateFullName", alternateFullName);
                else
                    localVarFormUrlEncodedParams.AddPart("alternateFullName", alternateFullName);
            }

            if (alternateRelationship != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("alternateRelationship", alternateRelationship);
                else
                    localVarFormUrlEncodedParams.AddPart("alternateRelationship", alternateRelationship);
            }

            // The finally block below disposes the multipart builder after the exchange, whatever
            // the outcome.
            try
            {

                // make the HTTP request

                if (localVarPathParams?.Count > 0)
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

                // The builder's CreateFormData runs inside this delegate, so each attempt posts
                // freshly created multipart content.
                var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
                {
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        var token = linkedCts.Token;
                        try
                        {
                            // HttpClientExtension convenience extension to POST
                            return await client.POSTAsync(localVarPath, localVarFormParams.CreateFormData(), token);
                        }
                        catch (OperationCanceledException)
                        {
                            // A cancel from the caller is rethrown as the caller's cancellation. A
                            // cancel caused by the five-minute timer rethrows the original
                            // exception.
                            cancelToken.ThrowIfCancellationRequested(); throw;
                        }
                    }
                });
                // Stays null unless the success handler runs, and it is returned as is.
                UserNOK localVarResultValue = null;
                var localVarResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>>(async (client, response) =>
                {
                    // Parses the success body as UserNOK using the caller's token and records it
                    // for the return below.
                    localVarResultValue = await response.Content.ReadAsAsync<UserNOK>(cancelToken);
                    return true;
                });

                Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

                localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
                 {
                     // JSON error bodies become HttpApiException objects whose OperationParameters
                     // list all four form fields by name.
                     if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                     {
                         var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                         var errorParams = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "designatedFullName", designatedFullName },
                            { "designatedRelationship", designatedRelationship },
                            { "alternateFullName", alternateFullName },
                            { "alternateRelationship", alternateRelationship }
                        };
                         return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                     }

                     // For non-JSON errors, the four fields are attached only if the instance
                     // factory yields an HttpApiException.
                     var error = await (ExceptionFactory?.Invoke(response));
                     if (error is Services.GeneralClient.HttpApiException httpEx)
                     {
                         httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "designatedFullName", designatedFullName },
                            { "designatedRelationship", designatedRelationship },
                            { "alternateFullName", alternateFullName },
                            { "alternateRelationship", alternateRelationship }
                        };
                     }
                     return error;
                 });

                // Whether retrying is allowed depends on the multipart builder's
                // CanDataBeCreatedMultitimes. If it is false, PerformExchange is told the request
                // cannot be repeated.
                await Configuration.ApiClient.PerformExchange(localVarRequest,
                                                (response) => ResponseChecker("NokCertificateChange", response),
                                                localVarResponse,
                                                localVarPathParams, localVarHeaderParams, authSetting,
                                                cancelToken, localExcFactory ?? this.ExceptionFactory,
                                                isRetriable: localVarFormParams.CanDataBeCreatedMultitimes, prepareBeforeRetry: null);
                return localVarResultValue;
            }
            finally
            {
                // Released only after PerformExchange has returned or thrown, so no attempt runs
                // with a disposed builder.
                localVarFormParams.Dispose();
            }
        }

        /// <summary>
        /// GETs nok/certificate/download and asks for application/pdf, using the configured
        /// AuthService. No success handler is passed, so the PDF body is neither read nor returned
        /// by this method.
        /// </summary>
        public async System.Threading.Tasks.Task NokCertificateDownloadAsync(System.Threading.CancellationToken cancelToken = default)
        {
            // No query or path parameters are involved, so the request URL is this relative path
            // alone.
            var localVarPath = "nok/certificate/download";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/pdf"
            };
            // Only application/pdf is offered. If SelectHeaderAccept returns null, the request
            // carries just the default headers.
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            // A GET with ResponseContentRead, so each attempt's task completes only after the
            // whole response body has been buffered, within the same five-minute window.
            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        // HttpClientExtension convenience extension to GET
                        return await client.GETAsync(localVarPath, token, System.Net.Http.HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });

            // With no success handler, a successful download ends the method without touching the
            // buffered content.
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponse = null;


            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // There are no arguments, so the exception built here carries only the status,
                 // the message and the parsed Error, with no OperationParameters.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", tmpError);
                 }

                 // The instance factory's result is returned untouched, because there are no
                 // parameters to attach.
                 var error = await (ExceptionFactory?.Invoke(response));
                 return error;
             });

            // Retrying is allowed unconditionally, and the GET is authenticated with the captured
            // authSetting.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("NokCertificateDownload", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, authSetting,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
        }

        /// <summary>
        /// Same four required fields and multipart choice as NokCertificateChangeAsync, posted to
        /// nok/certificate/generate with the configured AuthService. Returns the parsed UserNOK.
        /// </summary>
        public async System.Threading.Tasks.Task<UserNOK> NokCertificateGenerateAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, System.Threading.CancellationToken cancelToken = default)
        {
            // Each null check throws a local 400 whose message names NokCertificateGenerate, so
            // errors from the two certificate form calls can be told apart.
            if (designatedFullName == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedFullName' when calling UserApi->NokCertificateGenerate");
            if (designatedRelationship == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'designatedRelationship' when calling UserApi->NokCertificateGenerate");
            if (alternateFullName == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateFullName' when calling UserApi->NokCertificateGenerate");
            if (alternateRelationship == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'alternateRelationship' when calling UserApi->NokCertificateGenerate");

            var localVarPath = "nok/certificate/generate";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };
            // The listed types include multipart, so this flag is true and the multipart builder
            // is chosen below, as in the change call.
            bool localVarMultipartFormData = localVarHttpContentTypes.Contains("multipart/form-data");
            bool localVarFormUrlEncoded = localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");
            string[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            Services.GeneralClient.IFormDataBuilder localVarFormParams = null;

            Services.GeneralClient.MultipartFormDataContentBuilder localVarMultipartFormDataParams = null;
            Services.GeneralClient.FormUrlEncodedContentBuilder localVarFormUrlEncodedParams = null;

            // The url-encoded branch would be taken only if multipart were removed from the list
            // while url-encoded stayed.
            if (localVarMultipartFormData || (!localVarMultipartFormData && !localVarFormUrlEncoded))
            {
                localVarMultipartFormDataParams = new Services.GeneralClient.MultipartFormDataContentBuilder();
                localVarFormParams = localVarMultipartFormDataParams;
            }
            else
            {
                localVarFormUrlEncodedParams = new Services.GeneralClient.FormUrlEncodedContentBuilder();
                localVarFormParams = localVarFormUrlEncodedParams;
            }
            // The four fields are added as form parts under their own names, in the order they are
            // declared.
            if (designatedFullName != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("designatedFullName", designatedFullName);
                else
                    localVarFormUrlEncodedParams.AddPart("designatedFullName", designatedFullName);
            }

            if (designatedRelationship != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("designatedRelationship", designatedRelationship);
                else
                    localVarFormUrlEncodedParams.AddPart("designatedRelationship", designatedRelationship);
            }

            if (alternateFullName != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("alternateFullName", alternateFullName);
                else
                    localVarFormUrlEncodedParams.AddPart("alternateFullName", alternateFullName);
            }

            if (alternateRelationship != null)
            {
                if (localVarMultipartFormDataParams != null)
                    localVarMultipartFormDataParams.AddPart("alternateRelationship", alternateRelationship);
                else
                    localVarFormUrlEncodedParams.AddPart("alternateRelationship", alternateRelationship);
            }

            // The try/finally scope covers the request setup and the exchange, so the builder is
            // disposed even if PerformExchange throws.
            try
            {

                // make the HTTP request

                if (localVarPathParams?.Count > 0)
                    localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

                // Builds new form content on each attempt by calling CreateFormData on the shared
                // builder.
                var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
                {
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        var token = linkedCts.Token;
                        try
                        {
                            // HttpClientExtension convenience extension to POST
                            return await client.POSTAsync(localVarPath, localVarFormParams.CreateFormData(), token);
                        }
                        catch (OperationCanceledException)
                        {
                            cancelToken.ThrowIfCancellationRequested(); throw;
                        }
                    }
                });
                // Captured by the success handler and returned after the exchange. It is null if
                // no success response was processed.
                UserNOK localVarResultValue = null;
                var localVarResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>>(async (client, response) =>
                {
                    localVarResultValue = await response.Content.ReadAsAsync<UserNOK>(cancelToken);
                    return true;
                });

                Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

                // A missing Content-Type or a non-JSON media type skips parsing the body as Error,
                // and the instance factory is used instead.
                localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
                 {
                     if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                     {
                         var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                         var errorParams = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "designatedFullName", designatedFullName },
                            { "designatedRelationship", designatedRelationship },
                            { "alternateFullName", alternateFullName },
                            { "alternateRelationship", alternateRelationship }
                        };
                         return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                     }

                     // The fields are attached after the fact, and only when the instance
                     // factory's result is an HttpApiException.
                     var error = await (ExceptionFactory?.Invoke(response));
                     if (error is Services.GeneralClient.HttpApiException httpEx)
                     {
                         httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "designatedFullName", designatedFullName },
                            { "designatedRelationship", designatedRelationship },
                            { "alternateFullName", alternateFullName },
                            { "alternateRelationship", alternateRelationship }
                        };
                     }
                     return error;
                 });

                // Retrying follows CanDataBeCreatedMultitimes, the same rule as the other
                // form-based calls.
                await Configuration.ApiClient.PerformExchange(localVarRequest,
                                                (response) => ResponseChecker("NokCertificateGenerate", response),
                                                localVarResponse,
                                                localVarPathParams, localVarHeaderParams, authSetting,
                                                cancelToken, localExcFactory ?? this.ExceptionFactory,
                                                isRetriable: localVarFormParams.CanDataBeCreatedMultitimes, prepareBeforeRetry: null);
                return localVarResultValue;
            }
            finally
            {
                localVarFormParams.Dispose();
            }
        }

        /// <summary>
        /// Posts the JSON body to signup/resend with no auth service. A 400 body is read as a
        /// string, and nothing is returned on success.
        /// </summary>
        public async System.Threading.Tasks.Task ResendConfirmationLetterAsync(ResendConfirmationEmailRequest body, System.Threading.CancellationToken cancelToken = default)
        {
            // A null body throws a local 400 naming ResendConfirmationLetter.
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->ResendConfirmationLetter");

            var localVarPath = "signup/resend";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // With localVarPathParams null, this check is false and the path stays as written.
            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        // Sent without an auth service, because null is passed to PerformExchange
                        // below.
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });

            // There is no success handler, so the method completes with no result after a
            // successful exchange.
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponse = null;


            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // A 400 is read as a string before any Content-Type check, as in the email and
                 // password change calls.
                 if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                 {
                     var tmpError = await response.Content.ReadAsAsync<string>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }
                 // Other JSON errors, for example 429 with application/json, are parsed as Error
                 // and carry the body.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }

                 // Errors that are neither 400 nor JSON go to the instance factory, and the body
                 // is attached only to an HttpApiException result.
                 var error = await (ExceptionFactory?.Invoke(response));
                 if (error is Services.GeneralClient.HttpApiException httpEx)
                 {
                     httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                 }
                 return error;
             });

            // Auth is null and retrying is always allowed. ResponseChecker is tagged
            // "ResendConfirmationLetter".
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("ResendConfirmationLetter", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, null,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
        }

        /// <summary>
        /// Posts the JSON body to password/restore with the configured AuthService. Here 404 rather
        /// than 400 is the status read as a string, and nothing is returned on success.
        /// </summary>
        public async System.Threading.Tasks.Task RestorePasswordAsync(RestorePasswordRequest body, System.Threading.CancellationToken cancelToken = default)
        {
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->RestorePassword");

            // This path has no parameters and is sent unchanged.
            var localVarPath = "password/restore";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // The auth service is captured at the start of the call and passed to PerformExchange
            // below.
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });

            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponse = null;


            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // A 404 is handled first, and its body is read as a string whatever its
                 // Content-Type. A 400 with JSON falls through to the Error branch below.
                 if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                 {
                     var tmpError = await response.Content.ReadAsAsync<string>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }
                 // Every status other than 404 that has a JSON Content-Type, 400 included, is
                 // parsed as Error.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }

                 // For non-JSON errors other than 404, the instance factory decides the exception,
                 // and the body is attached only to an HttpApiException.
                 var error = await (ExceptionFactory?.Invoke(response));
                 if (error is Services.GeneralClient.HttpApiException httpEx)
                 {
                     httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                 }
                 return error;
             });

            // Retrying is always allowed. The body object is reused on every attempt.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("RestorePassword", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, authSetting,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
        }

        /// <summary>
        /// GETs the shared path "me" with the configured AuthService and returns the parsed
        /// UserProfile, or null if the success handler never ran.
        /// </summary>
        public async System.Threading.Tasks.Task<UserProfile> UserProfileGetAsync(System.Threading.CancellationToken cancelToken = default)
        {

            // The same relative path is used by UserProfileUpdateAsync. The two calls differ only
            // by HTTP method and body.
            var localVarPath = "me";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // The profile read is authenticated with the auth service captured here.
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            // A GET with ResponseContentRead, so the body is fully buffered before the success
            // handler parses it.
            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        // HttpClientExtension convenience extension to GET
                        return await client.GETAsync(localVarPath, token, System.Net.Http.HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });
            // Assigned only by the success handler, and returned after the exchange.
            UserProfile localVarResultValue = null;
            var localVarResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>>(async (client, response) =>
            {
                // Parses the buffered body as UserProfile using the caller's token.
                localVarResultValue = await response.Content.ReadAsAsync<UserProfile>(cancelToken);
                return true;
            });

            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // There are no arguments, so a JSON error produces an HttpApiException with only
                 // the status, the message and the parsed Error.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", tmpError);
                 }

                 // Non-JSON errors are left entirely to the instance factory, with nothing added.
                 var error = await (ExceptionFactory?.Invoke(response));
                 return error;
             });

            // Retrying is allowed, and the request is authenticated with the captured authSetting.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("UserProfileGet", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, authSetting,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
            return localVarResultValue;
        }

        /// <summary>
        /// PUTs the body to "me" with the configured AuthService and returns the UserProfile parsed
        /// from the response, or null if the success handler never ran.
        /// </summary>
        public async System.Threading.Tasks.Task<UserProfile> UserProfileUpdateAsync(UserProfileUpdate body, System.Threading.CancellationToken cancelToken = default)
        {
            // A null body is rejected locally with status 400 before anything is sent.
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling UserApi->UserProfileUpdate");

            var localVarPath = "me";
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> localVarPathParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            String localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarPathParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarPathParams);

            // Each attempt sends a PUT with the same body object and its own five-minute limit.
            var localVarRequest = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    var token = linkedCts.Token;
                    try
                    {
                        // HttpClientExtension convenience extension to PUT
                        return await client.PUTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelToken.ThrowIfCancellationRequested(); throw;
                    }
                }
            });
            // Holds the profile from the success handler. It is null if no success response was
            // handled.
            UserProfile localVarResultValue = null;
            var localVarResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>>(async (client, response) =>
            {
                // The updated profile is read from this call's response body, not fetched again
                // with a GET.
                localVarResultValue = await response.Content.ReadAsAsync<UserProfile>(cancelToken);
                return true;
            });

            Services.GeneralClient.HttpExceptionFactory localExcFactory = null;

            localExcFactory = new Services.GeneralClient.HttpExceptionFactory(async (response) =>
             {
                 // JSON errors of any status are parsed as Error and carry the update body as a
                 // parameter.
                 if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                 {
                     var tmpError = await response.Content.ReadAsAsync<Error>(cancelToken);
                     var errorParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                     return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorParams, tmpError);
                 }

                 // The update body is attached to an HttpApiException coming from the instance
                 // factory, and any other result is returned unchanged.
                 var error = await (ExceptionFactory?.Invoke(response));
                 if (error is Services.GeneralClient.HttpApiException httpEx)
                 {
                     httpEx.OperationParameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "body", body }
                    };
                 }
                 return error;
             });

            // Retrying is allowed unconditionally, so the PUT with the same body may be sent more
            // than once.
            await Configuration.ApiClient.PerformExchange(localVarRequest,
                                            (response) => ResponseChecker("UserProfileUpdate", response),
                                            localVarResponse,
                                            localVarPathParams, localVarHeaderParams, authSetting,
                                            cancelToken, localExcFactory ?? this.ExceptionFactory,
                                            isRetriable: true, prepareBeforeRetry: null);
            // Returns whatever the success handler stored, which is null if PerformExchange
            // finished without calling it.
            return localVarResultValue;
        }
    }
}
