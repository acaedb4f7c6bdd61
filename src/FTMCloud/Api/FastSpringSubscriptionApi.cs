using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class FastSpringSubscriptionApi : IFastSpringSubscriptionApi
    {
        /// <summary>
        /// This starts as a factory that returns null, so the field holds a delegate before the
        /// constructor replaces it.
        /// </summary>
        private Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

		/// <summary>
        /// Initializes a new instance of the <see cref="FastSpringSubscriptionApi"/> class
        /// using Configuration object
        /// </summary>
        public FastSpringSubscriptionApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration = null)
        {
            // A null configuration falls back to the shared default, whose headers and client all
            // such instances share.
            if (configuration == null) // use the default one in Configuration

                this.Configuration = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default; 
            else
                this.Configuration = configuration;
            
            // Both delegates are reset from the configuration defaults on every construction, so
            // custom ones must be set after the constructor runs.
            this.ResponseChecker = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.DefaultResponseCheckerMethod;
            this.ExceptionFactory = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Exception esFactory method
        /// </summary>
        /// <remarks>
        /// Used for creating exceptions when HTTP call returns an error response status code.
        /// When the exception factory returns null, the standard exceptions are created.
        /// When the exception factory returns an exception, the exception will be thrown by the caller.
        /// Exceptions can be created from the input response object.
        /// When the exception is an<see cref="HttpApiException"/>,
        /// the input parameters and operation name are automatically included in the exception.
        /// </remarks>
        public Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get {
                // A combined delegate would return only the last handler's exception, so reading
                // the property rejects it at the first call.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1) {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }
    
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }

		/// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Sync.JALTALOR.FTMCloud.Client.HttpConfiguration Configuration {get; set;}

        /// <summary>
        /// Sets the delegate used to process HTTP response status codes.
        /// </summary>
        /// <remarks>
        /// The delegate takes the name of the operation method and the instance of the
        /// System.Net.Http.HttpResponseMessage of the operation. It returns true when
        /// the received status code represents SUCCESS. Otherwise, it returns false.
        /// </remarks>
        public Func<string, HttpResponseMessage, bool> ResponseChecker
        {
            get;set;
        }
        /// <param name="body">SubscriptionFastSpringCheckoutRequest wrapper</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        public async Task<SubscriptionFastSpringCheckoutResponse> CheckoutAsync(SubscriptionFastSpringCheckoutRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling FastSpringSubscriptionApi->Checkout");
            
            var localVarPath = "subscription/fastspring/checkout";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // The default headers are copied so that adding Accept leaves the shared configuration
            // untouched. Add throws if the defaults already hold Accept.
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			
			// to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            
			// authentication (cookie) required
			var token = Configuration.AuthService;

			// make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // The body is serialized by POSTAsync, and only the caller's token can cancel this
            // request.
            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) => client.POSTAsync<SubscriptionFastSpringCheckoutRequest>(localVarPath, body, cancelToken);

            SubscriptionFastSpringCheckoutResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> readContent = async (client, response) =>
            {
				// resultValue is set only when PerformExchange invokes readContent, otherwise the
				// method returns null.
				resultValue = await response.Content.ReadAsAsync<SubscriptionFastSpringCheckoutResponse>(cancelToken);
                return true;
            };

            Services.GeneralClient.HttpExceptionFactory innerExceptionFactory = null;
            innerExceptionFactory = async response =>
            {
                // Checkout has no status-specific cases: every JSON error body becomes a
                // Model.Error with the request body attached.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var genericErrorModel = await response.Content.ReadAsAsync<Model.Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["body"] = body;
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        operationParameters,
                        genericErrorModel);
                }
                // Non-JSON errors go to the configured factory. If it returns an HttpApiException,
                // its operation parameters are replaced with the body.
                var exception = await ExceptionFactory(response);
                if (exception is Services.GeneralClient.HttpApiException apiException)
                {
                    apiException.OperationParameters = new Dictionary<string, object>();
                    apiException.OperationParameters["body"] = body;
                }
                return exception;
            };

           	await Configuration.ApiClient.PerformExchange(
                httpRequest,
                response => ResponseChecker("Checkout", response),
                readContent,
                localVarQueryParams,
                localVarHeaderParams,
                token,
                cancelToken,
                innerExceptionFactory ?? ExceptionFactory);
            return resultValue;
        }

        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        public async Task<SubscriptionFastspringProducts> GetProductsFSAsync(CancellationToken cancelToken = default(CancellationToken))
        {
            // This call has no body and no query, so the path is used as given.
            var localVarPath = "subscription/fastspring/products";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			
			// to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            
			// authentication (cookie) required
			var token = Configuration.AuthService;

			// make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // ResponseContentRead buffers the full body before readContent runs.
            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) => client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);

            SubscriptionFastspringProducts resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> readContent = async (client, response) =>
            {
				resultValue = await response.Content.ReadAsAsync<SubscriptionFastspringProducts>(cancelToken);
                return true;
            };

            Services.GeneralClient.HttpExceptionFactory innerExceptionFactory = null;
            innerExceptionFactory = async response =>
            {
                // A 404 means no product data was found and gets a fixed message without parsing
                // the body.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        "If no information for requested application is found. Error code **FASTSPRING_PRODUCTS_NOT_FOUND**");
                }
                // Other JSON error bodies are parsed into Model.Error. No operation parameters are
                // attached because this call takes no body.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var genericErrorModel = await response.Content.ReadAsAsync<Model.Error>(cancelToken);
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        genericErrorModel);
                }
                // A null result from the configured factory lets the standard exceptions be
                // created.
                return await ExceptionFactory(response);
            };

           	await Configuration.ApiClient.PerformExchange(
                httpRequest,
                response => ResponseChecker("GetProductsFS", response),
                readContent,
                localVarQueryParams,
                localVarHeaderParams,
                token,
                cancelToken,
                innerExceptionFactory ?? ExceptionFactory);
            return resultValue;
        }

        /// <param name="body">Crypto key for subscription</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        public async Task<UserSubscriptionResponse> SetUserSubscriptionAsync(FastSpringUserSubscriptionRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling FastSpringSubscriptionApi->SetUserSubscription");
            
            var localVarPath = "subscription/fastspring/order";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			
			// to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            
			// authentication (cookie) required
			var token = Configuration.AuthService;

			// make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // The order request gets its own five-minute limit, linked with the caller's token so
            // that either one cancels the send.
            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = async (client) => {
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                {
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        // Only the send uses the linked token. The body is later read with the
                        // caller's token alone, so the five-minute limit does not cover reading.
                        var newToken = linkedCts.Token;
                        try
                        {
                            return await client.POSTAsync<FastSpringUserSubscriptionRequest>(localVarPath, body, newToken);
                        }
                        catch (OperationCanceledException)
                        {
                            // This separates the two causes of cancellation. If the caller
                            // cancelled, a cancellation tied to cancelToken is thrown. Otherwise
                            // the time limit fired and the original exception is rethrown.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                }
            };

            // This stays null unless readContent runs on a successful response.
            UserSubscriptionResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, Task<bool>> readContent = async (client, response) =>
            {
				resultValue = await response.Content.ReadAsAsync<UserSubscriptionResponse>(cancelToken);
                return true;
            };

            Services.GeneralClient.HttpExceptionFactory innerExceptionFactory = null;
            innerExceptionFactory = async response =>
            {
                // Every JSON error body becomes a Model.Error with the request body attached as an
                // operation parameter.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var genericErrorModel = await response.Content.ReadAsAsync<Model.Error>(cancelToken);
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["body"] = body;
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        operationParameters,
                        genericErrorModel);
                }
                // The request body replaces any operation parameters on an HttpApiException from
                // the configured factory, so the exception always carries the body.
                var exception = await ExceptionFactory(response);
                if (exception is Services.GeneralClient.HttpApiException apiException)
                {
                    apiException.OperationParameters = new Dictionary<string, object>();
                    apiException.OperationParameters["body"] = body;
                }
                return exception;
            };

           	// innerExceptionFactory is always assigned, so the configured factory is reached only
           	// from inside it.
           	await Configuration.ApiClient.PerformExchange(
                httpRequest,
                response => ResponseChecker("SetUserSubscription", response),
                readContent,
                localVarQueryParams,
                localVarHeaderParams,
                token,
                cancelToken,
                innerExceptionFactory ?? ExceptionFactory);
            return resultValue;
        }
    }
}
