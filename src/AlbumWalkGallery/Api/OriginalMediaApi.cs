using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services.GeneralClient;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class OriginalMediaApi : IOriginalMediaApi
    {
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="OriginalMediaApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public OriginalMediaApi(HttpConfiguration configuration = null)
        {
            // With no configuration given, the instance uses HttpConfiguration.Default.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;

            // The delegates are copied from the HttpConfiguration statics once, here. Reassigning
            // those statics later does not affect an existing instance, but setting the properties
            // does.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public string GetBasePath()
        {
            // This is read from Configuration on each call, so replacing Configuration changes the
            // result.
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
                // A combined delegate would run every handler but hand back only the last one's
                // exception. The getter refuses it rather than drop the others silently.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the method that will be called if the response from the service was a success.
        /// The method must accept the method name of the caller, the <see cref="HttpResponseMessage"/>, and should
        /// return true if the response is valid, otherwise false.
        /// </summary>
        public Func<string ,HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        ///  Bulk [SECURE_FLOW] [ONLINE_REQUIRED]
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">A list of media actions</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of BulkCreateMediasResponse</returns>
        public async System.Threading.Tasks.Task<BulkCreateMediasResponse> BulkCreateOriginalMediasAsync(BulkCreateOriginalMediasRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling OriginalMediaApi->BulkCreateOriginalMedias");

            string localVarPath = "media/original/bulk";

            System.Collections.Generic.List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            System.Collections.Generic.Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };
            string localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                        "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Dictionary.Add throws if the copied default headers already hold an "Accept" key
            // with the same casing.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Authentication setting, if any
            Sync.JALTALOR.Services.Services.IAuthService authSetting = Configuration.AuthService;

            // No query parameters are built for this POST, so the path is sent as written.
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // Create the client
            Func<HttpClient, Task<HttpResponseMessage>> clientRequest = async (client) =>
            {
                var token = cancelToken;
                // Each attempt gets its own five-minute limit linked to the caller's token.
                // Whichever fires first cancels the POST, and both sources are disposed when the
                // attempt ends.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            };

            // The value we are deserializing to.
            BulkCreateMediasResponse resultValue = default;

            // Response check to determine whether or not to deserialize the value in the response.
            // This would be false in scenarios where we require a 204 Not Found in order to return true or false.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handleResponse = async (client, response) =>
            {
                // Reading the body uses only the caller's token, so the five-minute limit set up
                // in clientRequest does not bound this step.
                resultValue = await response.Content.ReadAsAsync<BulkCreateMediasResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;

            exceptionFactory = async (exceptionResponse) =>
            {

                // A 400 is checked before the content type, so its body is always read as Error
                // whatever media type it declares. Other statuses are read as Error only when they
                // are JSON.
                if (exceptionResponse.StatusCode == HttpStatusCode.BadRequest)
                {
                    Error exceptionValue = await exceptionResponse.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, object> localVarExceptionParams = new Dictionary<string, object>();
                    // The request body is attached so the caller can see what was sent with the
                    // failed call.
                    localVarExceptionParams["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)exceptionResponse.StatusCode,
                        string.Format("Error calling {0}. Status {1}",
                            exceptionResponse.RequestMessage?.RequestUri, exceptionResponse.StatusCode),
                        localVarExceptionParams,
                        exceptionValue);
                }

                if (exceptionResponse.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(exceptionResponse.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    Error exceptionValue = await exceptionResponse.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, object> localVarExceptionParams = new Dictionary<string, object>();
                    localVarExceptionParams["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)exceptionResponse.StatusCode,
                        string.Format("Error calling {0}. Status {1}",
                          exceptionResponse.RequestMessage?.RequestUri, exceptionResponse.StatusCode),
                        localVarExceptionParams,
                        exceptionValue);
                }

                // This is the fallback for non-JSON, non-400 errors. Reading the property throws
                // InvalidOperationException if several handlers were combined into it. Only an
                // HttpApiException gets the request body attached; any other result, including
                // null, is returned unchanged.
                var exception = await ExceptionFactory(exceptionResponse);
                var apiException = exception as Sync.JALTALOR.Services.GeneralClient.HttpApiException;
                if (apiException != null)
                {
                    apiException.OperationParameters = new Dictionary<string, object>
                        {
                            { "body", body}
                        };
                }
                return exception;
            };

            // The operation name lets one ResponseChecker tell the calls apart. The exchange uses
            // the caller's token here, while the request itself uses the linked one.
            await Configuration.ApiClient.PerformExchange(clientRequest,
                (response) => ResponseChecker.Invoke("BulkCreateOriginalMedias", response),
                handleResponse, localVarQueryParams, localVarHeaderParams, authSetting, cancelToken, exceptionFactory ?? ExceptionFactory, true);

            // This stays null unless PerformExchange invoked handleResponse.
            return resultValue;
        }

        /// <summary>
        ///  Create [SECURE_FLOW] [ONLINE_REQUIRED]
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Base dtoject of Media actions</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CreateMediaResponse</returns>
        public async System.Threading.Tasks.Task<CreateMediaResponse> CreateOriginalMediaAsync(CreateOriginalMediaRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling OriginalMediaApi->CreateOriginalMedia");

            string localVarPath = "media/original";

            System.Collections.Generic.List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            System.Collections.Generic.Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };
            string localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                        "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Authentication setting, if any
            Sync.JALTALOR.Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // Create the client
            Func<HttpClient, Task<HttpResponseMessage>> clientRequest = async (client) =>
            {
                var token = cancelToken;
                // Each attempt gets its own five-minute limit linked to the caller's token,
                // disposed when the attempt ends.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        return await client.POSTAsync(localVarPath, body, token);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            };

            // The value we are deserializing to.
            CreateMediaResponse resultValue = default;

            // Response check to determine whether or not to deserialize the value in the response.
            // This would be false in scenarios where we require a 204 Not Found in order to return true or false.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handleResponse = async (client, response) =>
            {
                // Reading the body uses only the caller's token, so it is not bounded by the
                // five-minute limit.
                resultValue = await response.Content.ReadAsAsync<CreateMediaResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;

            exceptionFactory = async (exceptionResponse) =>
            {

                // A 400 is read as Error whatever its content type. Other statuses are read that
                // way only when they are JSON.
                if (exceptionResponse.StatusCode == HttpStatusCode.BadRequest)
                {
                    Error exceptionValue = await exceptionResponse.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, object> localVarExceptionParams = new Dictionary<string, object>();
                    localVarExceptionParams["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)exceptionResponse.StatusCode,
                        string.Format("Error calling {0}. Status {1}",
                            exceptionResponse.RequestMessage?.RequestUri, exceptionResponse.StatusCode),
                        localVarExceptionParams,
                        exceptionValue);
                }

                if (exceptionResponse.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(exceptionResponse.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    Error exceptionValue = await exceptionResponse.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, object> localVarExceptionParams = new Dictionary<string, object>();
                    localVarExceptionParams["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)exceptionResponse.StatusCode,
                        string.Format("Error calling {0}. Status {1}",
                          exceptionResponse.RequestMessage?.RequestUri, exceptionResponse.StatusCode),
                        localVarExceptionParams,
                        exceptionValue);
                }

                // This is the fallback for non-JSON errors. It throws if ExceptionFactory holds
                // several handlers, and only an HttpApiException gets the body attached.
                var exception = await ExceptionFactory(exceptionResponse);
                var apiException = exception as Sync.JALTALOR.Services.GeneralClient.HttpApiException;
                if (apiException != null)
                {
                    apiException.OperationParameters = new Dictionary<string, object>
                        {
                            { "body", body}
                        };
                }
                return exception;
            };

            await Configuration.ApiClient.PerformExchange(clientRequest,
                (response) => ResponseChecker.Invoke("CreateOriginalMedia", response),
                handleResponse, localVarQueryParams, localVarHeaderParams, authSetting, cancelToken, exceptionFactory ?? ExceptionFactory, true);

            // This stays null unless handleResponse ran.
            return resultValue;
        }

        /// <summary>
        ///  List [SECURE_FLOW] [ONLINE_REQUIRED]
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="ownerServerId">Filter by owner server id (optional)</param>
        /// <param name="mediaType">Filter by media type (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OriginalMediaListResponse</returns>
        public async System.Threading.Tasks.Task<OriginalMediaListResponse> ListOriginalMediaAsync(string ownerServerId = default(string), string mediaType = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
            string localVarPath = "media/original";

            System.Collections.Generic.List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            System.Collections.Generic.Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };
            string localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                        "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // The list is always created. With both filters null it stays empty, and the path
            // below is left without a query string.
            localVarQueryParams = new List<KeyValuePair<String, String>>();
            // Only null filters are left out. An empty string is not null, so it is still sent as
            // an empty query value.
            if (ownerServerId != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "ownerServerId", ownerServerId)); // query parameter
            if (mediaType != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "mediaType", mediaType)); // query parameter

            // Authentication setting, if any
            Sync.JALTALOR.Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // Create the client
            Func<HttpClient, Task<HttpResponseMessage>> clientRequest = async (client) =>
            {
                var token = cancelToken;
                // Each attempt gets a five-minute limit linked to the caller's token.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        // ResponseContentRead asks for the whole body to be buffered before the
                        // call completes, rather than returning after the headers.
                        return await client.GETAsync(localVarPath, token, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            };

            // The value we are deserializing to.
            OriginalMediaListResponse resultValue = default;

            // Response check to determine whether or not to deserialize the value in the response.
            // This would be false in scenarios where we require a 204 Not Found in order to return true or false.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handleResponse = async (client, response) =>
            {
                // Reading the body uses only the caller's token, not the five-minute limit.
                resultValue = await response.Content.ReadAsAsync<OriginalMediaListResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;

            exceptionFactory = async (exceptionResponse) =>
            {

                // Unlike the create calls, a 400 gets no special case here. Only JSON error bodies
                // are read as Error.
                if (exceptionResponse.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(exceptionResponse.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    Error exceptionValue = await exceptionResponse.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, object> localVarExceptionParams = new Dictionary<string, object>();
                    // Both filters are recorded even when null, so the dictionary always has the
                    // two keys.
                    localVarExceptionParams["ownerServerId"] = ownerServerId;
                    localVarExceptionParams["mediaType"] = mediaType;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)exceptionResponse.StatusCode,
                        string.Format("Error calling {0}. Status {1}",
                          exceptionResponse.RequestMessage?.RequestUri, exceptionResponse.StatusCode),
                        localVarExceptionParams,
                        exceptionValue);
                }

                // ExceptionFactory throws if it holds several handlers. Only an HttpApiException
                // gets the filters attached.
                var exception = await ExceptionFactory(exceptionResponse);
                var apiException = exception as Sync.JALTALOR.Services.GeneralClient.HttpApiException;
                if (apiException != null)
                {
                    apiException.OperationParameters = new Dictionary<string, object>
                        {
                            { "ownerServerId", ownerServerId},
                            { "mediaType", mediaType}
                        };
                }
                return exception;
            };

            await Configuration.ApiClient.PerformExchange(clientRequest,
                (response) => ResponseChecker.Invoke("ListOriginalMedia", response),
                handleResponse, localVarQueryParams, localVarHeaderParams, authSetting, cancelToken, exceptionFactory ?? ExceptionFactory, true);

            // This stays null unless handleResponse ran.
            return resultValue;
        }

        /// <summary>
        ///  List Uncompleted [SECURE_FLOW] [ONLINE_REQUIRED]
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OriginalMediaListResponse</returns>
        public async System.Threading.Tasks.Task<OriginalMediaListResponse> ListUncompletedOriginalMediaAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
            string localVarPath = "media/original/uncompleted";

            System.Collections.Generic.List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            System.Collections.Generic.Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };
            string localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                        "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // Authentication setting, if any
            Sync.JALTALOR.Services.Services.IAuthService authSetting = Configuration.AuthService;

            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // Create the client
            Func<HttpClient, Task<HttpResponseMessage>> clientRequest = async (client) =>
            {
                var token = cancelToken;
                // Each attempt gets a five-minute limit linked to the caller's token.
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    token = linkedCts.Token;
                    try
                    {
                        return await client.GETAsync(localVarPath, token, HttpCompletionOption.ResponseContentRead);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            };

            // The value we are deserializing to.
            OriginalMediaListResponse resultValue = default;

            // Response check to determine whether or not to deserialize the value in the response.
            // This would be false in scenarios where we require a 204 Not Found in order to return true or false.
            Func<HttpClient, HttpResponseMessage, Task<bool>> handleResponse = async (client, response) =>
            {
                // Reading the body uses only the caller's token, not the five-minute limit.
                resultValue = await response.Content.ReadAsAsync<OriginalMediaListResponse>(cancelToken);
                return true;
            };

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;

            exceptionFactory = async (exceptionResponse) =>
            {

                if (exceptionResponse.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(exceptionResponse.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    Error exceptionValue = await exceptionResponse.Content.ReadAsAsync<Error>(cancelToken);
                    // This call takes no parameters, so the exception is built without operation
                    // parameters.
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)exceptionResponse.StatusCode,
                        string.Format("Error calling {0}. Status {1}",
                          exceptionResponse.RequestMessage?.RequestUri, exceptionResponse.StatusCode),
                        exceptionValue);
                }

                // The fallback's result is returned as is, with nothing attached. It throws if
                // ExceptionFactory holds several handlers.
                return await ExceptionFactory(exceptionResponse);
            };

            await Configuration.ApiClient.PerformExchange(clientRequest,
                (response) => ResponseChecker.Invoke("ListUncompletedOriginalMedia", response),
                handleResponse, localVarQueryParams, localVarHeaderParams, authSetting, cancelToken, exceptionFactory ?? ExceptionFactory, true);

            return resultValue;
        }
    }
}
