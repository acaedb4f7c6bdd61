using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using System.Net;

using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class HtmlApi : IHtmlApi
    {
        /// <summary>
        /// This initial factory, which always yields no exception, is replaced in the constructor.
        /// It only matters if ExceptionFactory is read before construction finishes.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public HtmlApi(HttpConfiguration configuration = null)
        {
            // A null argument selects the shared HttpConfiguration.Default. Every instance built
            // without a configuration therefore uses the same settings object, its DefaultHeader
            // and its ApiClient.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;

            // Both hooks are reset from the HttpConfiguration defaults on every construction.
            // Changes to them made on one instance do not carry over to new ones.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // The assignment goes through the property setter, which accepts any delegate. The
            // multicast check happens only when the property is read.
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // BasePath is read from the current Configuration on each call. Replacing the
            // Configuration property later changes what this returns.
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
            get
            {
                // ExceptionFactory refuses a multicast delegate because a factory returns one
                // exception per response, and with several handlers only the last handler's result
                // would be kept. The check runs on every get, not on set, so a combined delegate
                // can be stored without error. It then fails each time a request's error path
                // reads the property, which happens inside the local factories after the response
                // has arrived.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // This fires whenever the invocation list has more than one entry, so even two
                    // identical handlers are rejected.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // A null factory can be returned here without error. Callers that invoke it must
                // handle that case.
                return _exceptionFactory;
            }
            // No validation is done on set. Both null and multicast values are stored as given.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the response checker which determines if a given response is considered valid or not.
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }
    

    /// <summary>
    /// Change email address confirmation 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="email">New email address to be confirmed</param>
    /// <param name="token">Confirmation token received in a letter (123456)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ChangeEmailConfirmationAsync (string email, string token, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'email' is set
        if (email == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'email' when calling HtmlApi->ChangeEmailConfirmation");

        // verify the required parameter 'token' is set
        if (token == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'token' when calling HtmlApi->ChangeEmailConfirmation");

        // The e-mail change is confirmed with a GET, and email and token travel in the query
        // string rather than in a body. Both were checked for null above, so each call adds
        // exactly two query pairs.
        var localVarPath = "email/change/confirmation";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            // "text/html" is listed before "application/json". SelectHeaderAccept decides which of
            // the two is sent. When it returns null, no Accept header is added and the server
            // picks the format.
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // The header dictionary is a fresh copy of Configuration.DefaultHeader, so adding
            // Accept here never changes the shared defaults. Dictionary.Add throws
            // ArgumentException if DefaultHeader already has an "Accept" key.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        // query params
        localVarQueryStringParams = new List<KeyValuePair<string, string>>();
        // The query keys are the server's names, "email" and "token". Pairs go into the URL in the
        // order they are added.
        if (email != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "email", email)); // query parameter
        if (token != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "token", token)); // query parameter


        // Worked value: with email and token set, Count is 2, so the query form from
        // GeneratePathAndQuery is used. When the list is null or empty, the bare path is the URL.
        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // The request is wrapped in a delegate so that the exchange chooses when to run it and on
        // which HttpClient. ResponseContentRead means the task completes only after the whole body
        // has been buffered.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        // resultValue is set only by the response delegate below. If the exchange never runs that
        // delegate, the method returns null.
        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                // The body is read through the System.Net.Http.Formatting formatters as a String,
                // under the same cancellation token as the request.
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // This per-call factory wraps the shared ExceptionFactory. A JSON error body is read into
        // the Error model and the call's arguments are attached. Any other body goes to the shared
        // factory, and if that returns an HttpApiException the same arguments are added to it. The
        // keys are the C# parameter names, not the query keys.
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                // A JSON error body is deserialized into the Error model and attached to the
                // exception as its payload.
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"email", email}, {"token", token}},
                    ex
                );
            }
            // When the body is not JSON, the shared ExceptionFactory handles the response. A null
            // result passes through unchanged, because the "is" test is false for null. The shared
            // factory must not be null here, or the call fails with NullReferenceException while
            // it is handling the error.
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"email", email}, {"token", token}};
            }
            return exception;
        };
        // The operation name passed to ResponseChecker must match the name the checker expects for
        // this call. A null ResponseChecker makes every call fail with NullReferenceException when
        // the check runs.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ChangeEmailConfirmation", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        // The value comes from the captured variable that the response delegate set, not from the
        // exchange's return value.
        return resultValue;
    }

    /// <summary>
    /// Runs when e-mail submit form 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="email">E-mail address that was specified when completing the form. (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistrationAsync (string email, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'email' is set
        if (email == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'email' when calling HtmlApi->ClientRegistration");

        // This call posts a form to the password-restore path, not to a registration path. The
        // single field "email" is sent url-encoded.
        var localVarPath = "restore/password/email";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // Only url-encoded content is declared for this form. The next line turns that into the
        // builder choice.
        var localVarHttpContentTypes = new[] { "application/x-www-form-urlencoded" };
        // Worked value: the array holds only "application/x-www-form-urlencoded".
        // Contains("multipart/form-data") is false and !Contains(url-encoded) is false, so the
        // result is false. Multipart is chosen only if multipart is listed or url-encoded is
        // missing.
        bool localVarHttpContentType = localVarHttpContentTypes.Contains("multipart/form-data") || !localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");

        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        IFormDataBuilder localVarFormDataBuilderResult;
        MultipartFormDataContentBuilder localVarMultipartBuilder = null;
        FormUrlEncodedContentBuilder localVarUrlEncodedBuilder = null;
        // The content-type test at the top of the method is false, so the url-encoded builder is
        // created and the multipart one stays null. Exactly one of the two locals is ever
        // non-null, and localVarAddPart relies on that to choose where a field goes.
        if (localVarHttpContentType)
            localVarFormDataBuilderResult = localVarMultipartBuilder = new MultipartFormDataContentBuilder();
        else
            localVarFormDataBuilderResult = localVarUrlEncodedBuilder = new FormUrlEncodedContentBuilder();
        // The helper hides which builder is live. It relies on exactly one of the two locals being
        // non-null.
        Action<string, string> localVarAddPart = (key, value) =>
        {
            if (localVarMultipartBuilder != null) localVarMultipartBuilder.AddPart(key, value);
            else localVarUrlEncodedBuilder.AddPart(key, value);
        };
        // form params
        if (email != null) localVarAddPart("email", email); // form parameter

        // The exchange is awaited inside this try, so the builder is disposed only after the
        // request and the response handling have finished or failed. Disposing earlier could
        // release the form body while it is still being sent.
        try
        {
            var localVarURL = localVarQueryStringParams?.Count > 0 ?
              Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
              localVarPath;

            // The body is built inside the delegate, so each run of the request gets content from
            // CreateFormData.
            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                        client.POSTAsync(localVarURL,  localVarFormDataBuilderResult.CreateFormData(), cancelToken);

            // Make the HTTP request

            String resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
                async (client, response) =>
                {
                    // On success the body is read as a String. The resulting value is what the
                    // method returns.
                    resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                    return true;
                };

            HttpExceptionFactory thisExceptionFactory = null;
            // The factory captures email, so the argument value is recorded on any
            // HttpApiException raised for this call.
            thisExceptionFactory = async (response) =>
            {
                // Handle response content-types
                if (response.Content.Headers.ContentType != null &&
                HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
                )
                {
                    var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        new Dictionary<string, object> {{"email", email}},
                        ex
                    );
                }
                var exception = await ExceptionFactory(response);
                if (exception is HttpApiException)
                {
                    (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"email", email}};
                }
                return exception;
            };
            // CanDataBeCreatedMultitimes is passed on because the request delegate calls
            // CreateFormData every time it runs. If the exchange invokes that delegate more than
            // once, the builder has to be able to produce the body again, and the flag tells the
            // exchange whether it can.
            await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory, formParamsInExchange: localVarFormDataBuilderResult.CanDataBeCreatedMultitimes);

            // The return happens inside try, so the finally block still disposes the builder
            // before the task completes.
            return resultValue;
        }
        finally
        {
            ((IDisposable)localVarFormDataBuilderResult).Dispose();
        }
    }

    /// <summary>
    /// Runs when e-mail submit form 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="email">E-mail address that was specified when completing the form. (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistration_0Async (string email, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'email' is set
        if (email == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'email' when calling HtmlApi->ClientRegistration_0");

        // This method sends the same request as ClientRegistrationAsync to
        // "restore/password/email". It differs only in the operation name "ClientRegistration_0"
        // that is passed to ResponseChecker and used in the error text.
        var localVarPath = "restore/password/email";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        var localVarHttpContentTypes = new[] { "application/x-www-form-urlencoded" };
        // Worked value: as above, the expression is false, so the url-encoded builder is used.
        bool localVarHttpContentType = localVarHttpContentTypes.Contains("multipart/form-data") || !localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");

        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        IFormDataBuilder localVarFormDataBuilderResult;
        MultipartFormDataContentBuilder localVarMultipartBuilder = null;
        FormUrlEncodedContentBuilder localVarUrlEncodedBuilder = null;
        if (localVarHttpContentType)
            localVarFormDataBuilderResult = localVarMultipartBuilder = new MultipartFormDataContentBuilder();
        else
            localVarFormDataBuilderResult = localVarUrlEncodedBuilder = new FormUrlEncodedContentBuilder();
        Action<string, string> localVarAddPart = (key, value) =>
        {
            if (localVarMultipartBuilder != null) localVarMultipartBuilder.AddPart(key, value);
            else localVarUrlEncodedBuilder.AddPart(key, value);
        };
        // form params
        if (email != null) localVarAddPart("email", email); // form parameter

        // Disposal of the form builder waits for the awaited exchange below, whatever its outcome.
        try
        {
            var localVarURL = localVarQueryStringParams?.Count > 0 ?
              Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
              localVarPath;

            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                        client.POSTAsync(localVarURL,  localVarFormDataBuilderResult.CreateFormData(), cancelToken);

            // Make the HTTP request

            String resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
                async (client, response) =>
                {
                    resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                    return true;
                };

            HttpExceptionFactory thisExceptionFactory = null;
            thisExceptionFactory = async (response) =>
            {
                // Handle response content-types
                if (response.Content.Headers.ContentType != null &&
                HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
                )
                {
                    var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        new Dictionary<string, object> {{"email", email}},
                        ex
                    );
                }
                var exception = await ExceptionFactory(response);
                if (exception is HttpApiException)
                {
                    (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"email", email}};
                }
                return exception;
            };
            // "ClientRegistration_0" is the key that ResponseChecker sees for this call. Renaming
            // it changes how responses are validated.
            await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration_0", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory, formParamsInExchange: localVarFormDataBuilderResult.CanDataBeCreatedMultitimes);

            return resultValue;
        }
        finally
        {
            ((IDisposable)localVarFormDataBuilderResult).Dispose();
        }
    }

    /// <summary>
    /// Client registration 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistration_1Async (System.Threading.CancellationToken cancelToken = default) {

        // This is a plain GET of "create-client" with no parameters. Because the query list stays
        // null, the URL is the bare path.
        var localVarPath = "create-client";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        // The query list is null here, so the null-conditional Count makes the test false and
        // GeneratePathAndQuery is not called.
        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // GET with the whole body buffered before the task completes.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // No arguments exist for this call, so the JSON case builds the exception without a
        // parameter dictionary. Any other body gets the shared factory's result unchanged.
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            // The shared factory's exception is returned as is, with no OperationParameters added.
            return await ExceptionFactory(response);
        };
        // "ClientRegistration_1" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration_1", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Client registration 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistration_2Async (System.Threading.CancellationToken cancelToken = default) {

        // This is the same GET of "create-client" as ClientRegistration_1Async. Only the checker
        // key "ClientRegistration_2" differs.
        var localVarPath = "create-client";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // Same as the other parameterless calls: a JSON error becomes an HttpApiException without
        // parameters, and other bodies go to the shared factory.
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            return await ExceptionFactory(response);
        };
        // "ClientRegistration_2" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration_2", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Client registration 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistration_3Async (System.Threading.CancellationToken cancelToken = default) {

        // This is the same GET of "create-client" again, with the checker key
        // "ClientRegistration_3".
        var localVarPath = "create-client";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            return await ExceptionFactory(response);
        };
        // "ClientRegistration_3" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration_3", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Submit form 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="name">New client name. It is displayed to the user when requesting authorization from him (123)</param>
    /// <param name="clientWebsite">Client site URL where the site request token to verify his or her identity (123)</param>
    /// <param name="redirectURL">Redirect request-token to this URL on successful verification. Must belong to the same domain as the site (123)</param>
    /// <param name="comments">Client description. Can ask a question to the administrator (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistration_4Async (string name, string clientWebsite, string redirectURL, string comments, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'name' is set
        if (name == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'name' when calling HtmlApi->ClientRegistration_4");

        // verify the required parameter 'clientWebsite' is set
        if (clientWebsite == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientWebsite' when calling HtmlApi->ClientRegistration_4");

        // verify the required parameter 'redirectURL' is set
        if (redirectURL == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'redirectURL' when calling HtmlApi->ClientRegistration_4");

        // verify the required parameter 'comments' is set
        if (comments == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'comments' when calling HtmlApi->ClientRegistration_4");

        // The client-registration form is posted to "create-client" with four url-encoded fields.
        // All four are required and were null-checked above.
        var localVarPath = "create-client";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        var localVarHttpContentTypes = new[] { "application/x-www-form-urlencoded" };
        // Worked value: the expression is false for the url-encoded-only list, so the four fields
        // go into a url-encoded body.
        bool localVarHttpContentType = localVarHttpContentTypes.Contains("multipart/form-data") || !localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");

        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        IFormDataBuilder localVarFormDataBuilderResult;
        MultipartFormDataContentBuilder localVarMultipartBuilder = null;
        FormUrlEncodedContentBuilder localVarUrlEncodedBuilder = null;
        if (localVarHttpContentType)
            localVarFormDataBuilderResult = localVarMultipartBuilder = new MultipartFormDataContentBuilder();
        else
            localVarFormDataBuilderResult = localVarUrlEncodedBuilder = new FormUrlEncodedContentBuilder();
        Action<string, string> localVarAddPart = (key, value) =>
        {
            if (localVarMultipartBuilder != null) localVarMultipartBuilder.AddPart(key, value);
            else localVarUrlEncodedBuilder.AddPart(key, value);
        };
        // form params
        if (name != null) localVarAddPart("name", name); // form parameter
        // Fields are added in a fixed order: name, clientWebsite, redirectURL, comments. The field
        // names match the C# parameter names.
        if (clientWebsite != null) localVarAddPart("clientWebsite", clientWebsite); // form parameter
        if (redirectURL != null) localVarAddPart("redirectURL", redirectURL); // form parameter
        if (comments != null) localVarAddPart("comments", comments); // form parameter

        // From here on the builder is owned by this method and is disposed in the finally block
        // after the exchange.
        try
        {
            var localVarURL = localVarQueryStringParams?.Count > 0 ?
              Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
              localVarPath;

            // CreateFormData runs on every invocation of the request delegate, not once up front.
            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                        client.POSTAsync(localVarURL,  localVarFormDataBuilderResult.CreateFormData(), cancelToken);

            // Make the HTTP request

            String resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
                async (client, response) =>
                {
                    resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                    return true;
                };

            HttpExceptionFactory thisExceptionFactory = null;
            // All four form values are attached to the exception under their C# names, for both
            // JSON and non-JSON error bodies.
            thisExceptionFactory = async (response) =>
            {
                // Handle response content-types
                if (response.Content.Headers.ContentType != null &&
                HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
                )
                {
                    var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        new Dictionary<string, object> {{"name", name}, {"clientWebsite", clientWebsite}, {"redirectURL", redirectURL}, {"comments", comments}},
                        ex
                    );
                }
                var exception = await ExceptionFactory(response);
                if (exception is HttpApiException)
                {
                    (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"name", name}, {"clientWebsite", clientWebsite}, {"redirectURL", redirectURL}, {"comments", comments}};
                }
                return exception;
            };
            // "ClientRegistration_4" is the ResponseChecker key. The builder's re-creation flag is
            // passed along for the exchange to use.
            await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration_4", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory, formParamsInExchange: localVarFormDataBuilderResult.CanDataBeCreatedMultitimes);

            return resultValue;
        }
        finally
        {
            ((IDisposable)localVarFormDataBuilderResult).Dispose();
        }
    }

    /// <summary>
    /// Submit form 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="name">New client name. It is displayed to the user when requesting authorization from him (123)</param>
    /// <param name="clientWebsite">Client site URL where the site request token to verify his or her identity (123)</param>
    /// <param name="redirectURL">Redirect request-token to this URL on successful verification. Must belong to the same domain as the site (123)</param>
    /// <param name="comments">Client description. Can ask a question to the administrator (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistration_5Async (string name, string clientWebsite, string redirectURL, string comments, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'name' is set
        if (name == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'name' when calling HtmlApi->ClientRegistration_5");

        // verify the required parameter 'clientWebsite' is set
        if (clientWebsite == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientWebsite' when calling HtmlApi->ClientRegistration_5");

        // verify the required parameter 'redirectURL' is set
        if (redirectURL == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'redirectURL' when calling HtmlApi->ClientRegistration_5");

        // verify the required parameter 'comments' is set
        if (comments == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'comments' when calling HtmlApi->ClientRegistration_5");

        // This posts the same four-field form to "create-client" as ClientRegistration_4Async. It
        // differs only in the checker key "ClientRegistration_5".
        var localVarPath = "create-client";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        var localVarHttpContentTypes = new[] { "application/x-www-form-urlencoded" };
        // The result is false, so the url-encoded builder is selected.
        bool localVarHttpContentType = localVarHttpContentTypes.Contains("multipart/form-data") || !localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");

        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        IFormDataBuilder localVarFormDataBuilderResult;
        MultipartFormDataContentBuilder localVarMultipartBuilder = null;
        FormUrlEncodedContentBuilder localVarUrlEncodedBuilder = null;
        if (localVarHttpContentType)
            localVarFormDataBuilderResult = localVarMultipartBuilder = new MultipartFormDataContentBuilder();
        else
            localVarFormDataBuilderResult = localVarUrlEncodedBuilder = new FormUrlEncodedContentBuilder();
        Action<string, string> localVarAddPart = (key, value) =>
        {
            if (localVarMultipartBuilder != null) localVarMultipartBuilder.AddPart(key, value);
            else localVarUrlEncodedBuilder.AddPart(key, value);
        };
        // form params
        if (name != null) localVarAddPart("name", name); // form parameter
        if (clientWebsite != null) localVarAddPart("clientWebsite", clientWebsite); // form parameter
        if (redirectURL != null) localVarAddPart("redirectURL", redirectURL); // form parameter
        if (comments != null) localVarAddPart("comments", comments); // form parameter

        try
        {
            var localVarURL = localVarQueryStringParams?.Count > 0 ?
              Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
              localVarPath;

            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                        client.POSTAsync(localVarURL,  localVarFormDataBuilderResult.CreateFormData(), cancelToken);

            // Make the HTTP request

            String resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
                async (client, response) =>
                {
                    resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                    return true;
                };

            HttpExceptionFactory thisExceptionFactory = null;
            // The four form values are attached to any HttpApiException raised for this call.
            thisExceptionFactory = async (response) =>
            {
                // Handle response content-types
                if (response.Content.Headers.ContentType != null &&
                HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
                )
                {
                    var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        new Dictionary<string, object> {{"name", name}, {"clientWebsite", clientWebsite}, {"redirectURL", redirectURL}, {"comments", comments}},
                        ex
                    );
                }
                var exception = await ExceptionFactory(response);
                if (exception is HttpApiException)
                {
                    (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"name", name}, {"clientWebsite", clientWebsite}, {"redirectURL", redirectURL}, {"comments", comments}};
                }
                return exception;
            };
            // "ClientRegistration_5" is the ResponseChecker key for this call.
            await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration_5", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory, formParamsInExchange: localVarFormDataBuilderResult.CanDataBeCreatedMultitimes);

            return resultValue;
        }
        finally
        {
            ((IDisposable)localVarFormDataBuilderResult).Dispose();
        }
    }

    /// <summary>
    /// Submit form 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="name">New client name. It is displayed to the user when requesting authorization from him (123)</param>
    /// <param name="clientWebsite">Client site URL where the site request token to verify his or her identity (123)</param>
    /// <param name="redirectURL">Redirect request-token to this URL on successful verification. Must belong to the same domain as the site (123)</param>
    /// <param name="comments">Client description. Can ask a question to the administrator (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ClientRegistration_6Async (string name, string clientWebsite, string redirectURL, string comments, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'name' is set
        if (name == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'name' when calling HtmlApi->ClientRegistration_6");

        // verify the required parameter 'clientWebsite' is set
        if (clientWebsite == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientWebsite' when calling HtmlApi->ClientRegistration_6");

        // verify the required parameter 'redirectURL' is set
        if (redirectURL == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'redirectURL' when calling HtmlApi->ClientRegistration_6");

        // verify the required parameter 'comments' is set
        if (comments == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'comments' when calling HtmlApi->ClientRegistration_6");

        // This is the same four-field POST to "create-client", with the checker key
        // "ClientRegistration_6".
        var localVarPath = "create-client";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        var localVarHttpContentTypes = new[] { "application/x-www-form-urlencoded" };
        // The result is false, so the url-encoded builder is selected.
        bool localVarHttpContentType = localVarHttpContentTypes.Contains("multipart/form-data") || !localVarHttpContentTypes.Contains("application/x-www-form-urlencoded");

        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        IFormDataBuilder localVarFormDataBuilderResult;
        MultipartFormDataContentBuilder localVarMultipartBuilder = null;
        FormUrlEncodedContentBuilder localVarUrlEncodedBuilder = null;
        if (localVarHttpContentType)
            localVarFormDataBuilderResult = localVarMultipartBuilder = new MultipartFormDataContentBuilder();
        else
            localVarFormDataBuilderResult = localVarUrlEncodedBuilder = new FormUrlEncodedContentBuilder();
        Action<string, string> localVarAddPart = (key, value) =>
        {
            if (localVarMultipartBuilder != null) localVarMultipartBuilder.AddPart(key, value);
            else localVarUrlEncodedBuilder.AddPart(key, value);
        };
        // form params
        if (name != null) localVarAddPart("name", name); // form parameter
        if (clientWebsite != null) localVarAddPart("clientWebsite", clientWebsite); // form parameter
        if (redirectURL != null) localVarAddPart("redirectURL", redirectURL); // form parameter
        if (comments != null) localVarAddPart("comments", comments); // form parameter

        try
        {
            var localVarURL = localVarQueryStringParams?.Count > 0 ?
              Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
              localVarPath;

            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                        client.POSTAsync(localVarURL,  localVarFormDataBuilderResult.CreateFormData(), cancelToken);

            // Make the HTTP request

            String resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
                async (client, response) =>
                {
                    resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                    return true;
                };

            HttpExceptionFactory thisExceptionFactory = null;
            thisExceptionFactory = async (response) =>
            {
                // Handle response content-types
                if (response.Content.Headers.ContentType != null &&
                HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
                )
                {
                    var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                    return new HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        new Dictionary<string, object> {{"name", name}, {"clientWebsite", clientWebsite}, {"redirectURL", redirectURL}, {"comments", comments}},
                        ex
                    );
                }
                var exception = await ExceptionFactory(response);
                if (exception is HttpApiException)
                {
                    (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"name", name}, {"clientWebsite", clientWebsite}, {"redirectURL", redirectURL}, {"comments", comments}};
                }
                return exception;
            };
            // "ClientRegistration_6" is the ResponseChecker key for this call.
            await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("ClientRegistration_6", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory, formParamsInExchange: localVarFormDataBuilderResult.CanDataBeCreatedMultitimes);

            return resultValue;
        }
        finally
        {
            ((IDisposable)localVarFormDataBuilderResult).Dispose();
        }
    }

    /// <summary>
    /// Cookie test 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> CookiesAsync (System.Threading.CancellationToken cancelToken = default) {

        // The empty path is used unchanged as the request URL, since no query is added. The
        // exchange resolves it against its client.
        var localVarPath = "";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // A GET with no parameters. The whole body is buffered before the response handling runs.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // No arguments exist, so exceptions from this call carry no OperationParameters.
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            return await ExceptionFactory(response);
        };
        // "Cookies" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Cookies", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Cookie test 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Cookies_0Async (System.Threading.CancellationToken cancelToken = default) {

        // This is the same GET of the empty path as CookiesAsync. Only the checker key "Cookies_0"
        // differs.
        var localVarPath = "";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            return await ExceptionFactory(response);
        };
        // "Cookies_0" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Cookies_0", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Authorization when user goes to create new client. 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="responseType">Should be token</param>
    /// <param name="clientId">Id of client that requests for authorisation and access to (123)</param>
    /// <param name="redirectUri">Server redirect to browser on successful authentication (123)</param>
    /// <param name="scope">Obtained permissions. Should be \&quot;pwa\&quot; (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> OauthAsync (string responseType, string clientId, string redirectUri, string scope, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'responseType' is set
        if (responseType == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'responseType' when calling HtmlApi->Oauth");

        // verify the required parameter 'clientId' is set
        if (clientId == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientId' when calling HtmlApi->Oauth");

        // verify the required parameter 'redirectUri' is set
        if (redirectUri == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'redirectUri' when calling HtmlApi->Oauth");

        // verify the required parameter 'scope' is set
        if (scope == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'scope' when calling HtmlApi->Oauth");

        // The authorisation dialog is requested with a GET, and all four arguments travel as query
        // parameters. Each was null-checked above, so the list always ends with four pairs.
        var localVarPath = "dialog/authorize";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        // query params
        localVarQueryStringParams = new List<KeyValuePair<string, string>>();
        // The query keys use the server's snake_case names, response_type, client_id, redirect_uri
        // and scope. The exception parameters below keep the C# names.
        if (responseType != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "response_type", responseType)); // query parameter
        if (clientId != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "client_id", clientId)); // query parameter
        if (redirectUri != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "redirect_uri", redirectUri)); // query parameter
        if (scope != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "scope", scope)); // query parameter


        // Worked value: four pairs give Count 4, so the query form is used.
        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // The four arguments are recorded under their C# names on any HttpApiException, whether or
        // not the error body is JSON.
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"responseType", responseType}, {"clientId", clientId}, {"redirectUri", redirectUri}, {"scope", scope}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"responseType", responseType}, {"clientId", clientId}, {"redirectUri", redirectUri}, {"scope", scope}};
            }
            return exception;
        };
        // "Oauth" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Oauth", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Authorization when user goes to create new client. 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="responseType">Should be token</param>
    /// <param name="clientId">Id of client that requests for authorisation and access to (123)</param>
    /// <param name="redirectUri">Server redirect to browser on successful authentication (123)</param>
    /// <param name="scope">Obtained permissions. Should be \&quot;pwa\&quot; (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Oauth_0Async (string responseType, string clientId, string redirectUri, string scope, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'responseType' is set
        if (responseType == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'responseType' when calling HtmlApi->Oauth_0");

        // verify the required parameter 'clientId' is set
        if (clientId == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientId' when calling HtmlApi->Oauth_0");

        // verify the required parameter 'redirectUri' is set
        if (redirectUri == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'redirectUri' when calling HtmlApi->Oauth_0");

        // verify the required parameter 'scope' is set
        if (scope == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'scope' when calling HtmlApi->Oauth_0");

        // This is the same dialog GET with four query parameters as OauthAsync. Only the checker
        // key "Oauth_0" differs.
        var localVarPath = "dialog/authorize";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        // query params
        localVarQueryStringParams = new List<KeyValuePair<string, string>>();
        // The query pairs are added in the same fixed order and with the same snake_case keys as
        // in OauthAsync.
        if (responseType != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "response_type", responseType)); // query parameter
        if (clientId != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "client_id", clientId)); // query parameter
        if (redirectUri != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "redirect_uri", redirectUri)); // query parameter
        if (scope != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "scope", scope)); // query parameter


        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"responseType", responseType}, {"clientId", clientId}, {"redirectUri", redirectUri}, {"scope", scope}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"responseType", responseType}, {"clientId", clientId}, {"redirectUri", redirectUri}, {"scope", scope}};
            }
            return exception;
        };
        // "Oauth_0" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Oauth_0", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Authorization when user goes to create new client. 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="responseType">Should be token</param>
    /// <param name="clientId">Id of client that requests for authorisation and access to (123)</param>
    /// <param name="redirectUri">Server redirect to browser on successful authentication (123)</param>
    /// <param name="scope">Obtained permissions. Should be \&quot;pwa\&quot; (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Oauth_1Async (string responseType, string clientId, string redirectUri, string scope, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'responseType' is set
        if (responseType == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'responseType' when calling HtmlApi->Oauth_1");

        // verify the required parameter 'clientId' is set
        if (clientId == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientId' when calling HtmlApi->Oauth_1");

        // verify the required parameter 'redirectUri' is set
        if (redirectUri == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'redirectUri' when calling HtmlApi->Oauth_1");

        // verify the required parameter 'scope' is set
        if (scope == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'scope' when calling HtmlApi->Oauth_1");

        // This is the same dialog GET again, with the checker key "Oauth_1".
        var localVarPath = "dialog/authorize";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        // query params
        localVarQueryStringParams = new List<KeyValuePair<string, string>>();
        // The query pairs are added in the same fixed order and with the same snake_case keys.
        if (responseType != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "response_type", responseType)); // query parameter
        if (clientId != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "client_id", clientId)); // query parameter
        if (redirectUri != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "redirect_uri", redirectUri)); // query parameter
        if (scope != null) localVarQueryStringParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "scope", scope)); // query parameter


        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"responseType", responseType}, {"clientId", clientId}, {"redirectUri", redirectUri}, {"scope", scope}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"responseType", responseType}, {"clientId", clientId}, {"redirectUri", redirectUri}, {"scope", scope}};
            }
            return exception;
        };
        // "Oauth_1" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Oauth_1", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Authorization request on query 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="body">Choice: allow or refuse. Obtained permissions. Should be \&quot;pwa\&quot; (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Oauth_2Async (DecisionRequest body, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'body' is set
        if (body == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling HtmlApi->Oauth_2");

        // The user's decision is posted as a DecisionRequest body. No query or form parameters are
        // used, and only JSON is declared for both the content and Accept.
        var localVarPath = "dialog/authorize/decision";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            // Unlike the HTML calls, only "application/json" is offered here. Whether any Accept
            // header is sent still depends on SelectHeaderAccept.
            var localVarHttpHeaderAccepts = new[] { "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }


        // The query list stays null, so the bare path is the URL.
        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // The body object is passed straight to POSTAsync, which serializes it. It is not built
        // into form content and nothing is disposed afterwards.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.POSTAsync(localVarURL,  body, cancelToken);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // The DecisionRequest object itself is stored under "body" on any HttpApiException for
        // this call.
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"body", body}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"body", body}};
            }
            return exception;
        };
        // "Oauth_2" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Oauth_2", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Authorization request on query 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="body">Choice: allow or refuse. Obtained permissions. Should be \&quot;pwa\&quot; (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Oauth_3Async (DecisionRequest body, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'body' is set
        if (body == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling HtmlApi->Oauth_3");

        // This posts the decision body as Oauth_2Async does. Only the checker key "Oauth_3"
        // differs.
        var localVarPath = "dialog/authorize/decision";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }


        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // The body object is passed to POSTAsync as is, just as in Oauth_2Async.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.POSTAsync(localVarURL,  body, cancelToken);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"body", body}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"body", body}};
            }
            return exception;
        };
        // "Oauth_3" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Oauth_3", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Authorization request on query 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="body">Choice: allow or refuse. Obtained permissions. Should be \&quot;pwa\&quot; (123)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Oauth_4Async (DecisionRequest body, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'body' is set
        if (body == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling HtmlApi->Oauth_4");

        // This is the same decision POST again, with the checker key "Oauth_4".
        var localVarPath = "dialog/authorize/decision";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }


        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // The body object is passed to POSTAsync as is.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.POSTAsync(localVarURL,  body, cancelToken);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"body", body}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"body", body}};
            }
            return exception;
        };
        // "Oauth_4" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Oauth_4", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Profile page rendering for not authorized client 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> ProfileAsync (System.Threading.CancellationToken cancelToken = default) {

        // The profile page is requested with a plain GET and no parameters. The body is returned
        // as a String.
        var localVarPath = "profile";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // The whole body is buffered before the response delegate reads it.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // No arguments exist, so exceptions from this call carry no OperationParameters.
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            return await ExceptionFactory(response);
        };
        // "Profile" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Profile", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Profile page rendering for not authorized client 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Profile_0Async (System.Threading.CancellationToken cancelToken = default) {

        // This is the same GET of "profile" as ProfileAsync. Only the checker key "Profile_0"
        // differs.
        var localVarPath = "profile";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            return await ExceptionFactory(response);
        };
        // "Profile_0" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Profile_0", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Profile page rendering for not authorized client 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of string</returns>
    public async System.Threading.Tasks.Task<string> Profile_1Async (System.Threading.CancellationToken cancelToken = default) {

        // This is the same GET of "profile" again, with the checker key "Profile_1".
        var localVarPath = "profile";
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.GETAsync(localVarURL, cancelToken, completionOption: HttpCompletionOption.ResponseContentRead);

        String resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<String>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    ex
                );
            }
            return await ExceptionFactory(response);
        };
        // "Profile_1" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Profile_1", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Remove client revocation 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="clientId">Client id whose revocation should be removed</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of Error</returns>
    public async System.Threading.Tasks.Task<Error> Profile_2Async (string clientId, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'clientId' is set
        if (clientId == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientId' when calling HtmlApi->Profile_2");

        // clientId becomes the last path segment as given, so "abc" gives "revoke/abc". The null
        // check above is the only validation, and the id is not sent anywhere else.
        var localVarPath = "revoke/" + clientId;
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // The POST carries no body. The client id travels only in the path.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.POSTAsync(localVarURL, cancelToken);

        // On success this call returns an Error model rather than a string. The same model type is
        // used for JSON error payloads below.
        Error resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                // The success body is deserialized as Error, so the return value can be null if
                // the exchange never runs this delegate.
                resultValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        // clientId is recorded on any HttpApiException for this call under the key "clientId".
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"clientId", clientId}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"clientId", clientId}};
            }
            return exception;
        };
        // "Profile_2" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Profile_2", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Remove client revocation 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="clientId">Client id whose revocation should be removed</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of Error</returns>
    public async System.Threading.Tasks.Task<Error> Profile_3Async (string clientId, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'clientId' is set
        if (clientId == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientId' when calling HtmlApi->Profile_3");

        // This posts to "revoke/" plus the client id, as Profile_2Async does. Only the checker key
        // "Profile_3" differs.
        var localVarPath = "revoke/" + clientId;
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // This is a POST without a body, with the id carried in the path.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.POSTAsync(localVarURL, cancelToken);

        Error resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                // The success body is read as the Error model.
                resultValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"clientId", clientId}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"clientId", clientId}};
            }
            return exception;
        };
        // "Profile_3" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Profile_3", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    /// <summary>
    /// Remove client revocation 
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="clientId">Client id whose revocation should be removed</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of Error</returns>
    public async System.Threading.Tasks.Task<Error> Profile_4Async (string clientId, System.Threading.CancellationToken cancelToken = default) {
        // verify the required parameter 'clientId' is set
        if (clientId == null)
            throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientId' when calling HtmlApi->Profile_4");

        // This posts to "revoke/" plus the client id again, with the checker key "Profile_4".
        var localVarPath = "revoke/" + clientId;
        // query params
        List<KeyValuePair<string, string>> localVarQueryStringParams = null;
        // header params
        Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
        // HTTP header content type
        Configuration.ApiClient.SelectHeaderContentType(new string[] { "application/json", "application/x-www-form-urlencoded", "multipart/form-data" });
        // HTTP header accept (only one, otherwise use SelectHeaderAccept(new[] { "application/json", "text/json", "text/html" }))
        {
            var localVarHttpHeaderAccepts = new[] { "text/html", "application/json" };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
        }

        var localVarURL = localVarQueryStringParams?.Count > 0 ?
          Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryStringParams) :
          localVarPath;

        // This is a POST without a body, with the id carried in the path.
        Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) =>
                    client.POSTAsync(localVarURL, cancelToken);

        Error resultValue = null;
        Func<HttpClient, HttpResponseMessage, Task<bool>> httpResponse =
            async (client, response) =>
            {
                // The success body is read as the Error model.
                resultValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                return true;
            };

        // make the HTTP request
        HttpExceptionFactory thisExceptionFactory = null;
        thisExceptionFactory = async (response) =>
        {
            // Handle response content-types
            if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())
            )
            {
                var ex = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                return new HttpApiException(
                    (int)response.StatusCode,
                    string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                    new Dictionary<string, object> {{"clientId", clientId}},
                    ex
                );
            }
            var exception = await ExceptionFactory(response);
            if (exception is HttpApiException)
            {
                (exception as HttpApiException).OperationParameters = new Dictionary<string, object> {{"clientId", clientId}};
            }
            return exception;
        };
        // "Profile_4" is the ResponseChecker key for this call.
        await Configuration.ApiClient.PerformExchange(httpRequest, (response) => ResponseChecker("Profile_4", response), httpResponse, localVarQueryStringParams, localVarHeaderParams, null, cancelToken, thisExceptionFactory ?? ExceptionFactory);

        return resultValue;
    }

    }
}
