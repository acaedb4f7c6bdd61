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
    public class AppStoreSubscriptionApi : IAppStoreSubscriptionApi
    {
        /// <summary>
        /// This starts as a factory that returns null, so the field holds a delegate before the
        /// constructor replaces it.
        /// </summary>
        private Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

		/// <summary>
        /// Initializes a new instance of the <see cref="AppStoreSubscriptionApi"/> class
        /// using Configuration object
        /// </summary>
        public AppStoreSubscriptionApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration = null)
        {
            // A null configuration falls back to the shared default. Instances built without one
            // share its headers and client.
            if (configuration == null) // use the default one in Configuration

                this.Configuration = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default; 
            else
                this.Configuration = configuration;
            
            // Both delegates are reset from the configuration defaults on every construction, so
            // custom ones must be assigned after the constructor runs.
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
                // Only a single delegate is accepted, because a combined delegate returns only the
                // last handler's exception. The check runs on every read, so a combined delegate
                // fails at the first call, not when it is set.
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
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        public async Task<SubscriptionAppStoreProducts> GetProductsAsync(CancellationToken cancelToken = default(CancellationToken))
        {
            var localVarPath = "subscription/appstore/products";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // The default headers are copied so that adding Accept per call leaves the shared
            // configuration untouched. Add throws if the defaults already hold an Accept entry.
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			
			// to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // The selected content type is not stored in the header map for this GET.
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

            // ResponseContentRead buffers the whole body before the task completes, so readContent
            // parses content that is already loaded.
            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) => client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);

            SubscriptionAppStoreProducts resultValue = null;
            // The lambda writes the captured resultValue. It is set only if PerformExchange calls
            // readContent, otherwise the method returns null.
            Func<HttpClient, HttpResponseMessage, Task<bool>> readContent = async (client, response) =>
            {
				resultValue = await response.Content.ReadAsAsync<SubscriptionAppStoreProducts>(cancelToken);
                return true;
            };

            // The variable is declared before it is assigned so the lambda could refer to itself.
            Services.GeneralClient.HttpExceptionFactory innerExceptionFactory = null;
            innerExceptionFactory = async response =>
            {
                // A 404 gets a fixed message carrying the server's error code text, and its body
                // is not parsed.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        "If no information for requested application is found. Error code **APPSTORE_PRODUCTS_NOT_FOUND**");
                }
                // Any other JSON error body is read into Model.Error. ToLower lets the media type
                // match regardless of case.
                if (response.Content.Headers.ContentType != null &&
                    HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var genericErrorModel = await response.Content.ReadAsAsync<Model.Error>(cancelToken);
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        genericErrorModel);
                }
                // Non-JSON errors go to the configured factory, which may return null so that
                // standard exceptions are created.
                return await ExceptionFactory(response);
            };

           	// innerExceptionFactory is always assigned here, so the ?? fallback never applies.
           	await Configuration.ApiClient.PerformExchange(
                httpRequest,
                response => ResponseChecker("GetProducts", response),
                readContent,
                localVarQueryParams,
                localVarHeaderParams,
                token,
                cancelToken,
                innerExceptionFactory ?? ExceptionFactory);
            return resultValue;
        }

        /// <param name="body">AppstoreVerifyReceiptRequest wrapper</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        public async Task VerifyReceiptAsync (AppStoreVerifyReceiptRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling AppStoreSubscriptionApi->VerifyReceipt");
            
            var localVarPath = "subscription/appstore/verifyReceipt";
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

            Func<HttpClient, Task<HttpResponseMessage>> httpRequest = (client) => client.POSTAsync<AppStoreVerifyReceiptRequest>(localVarPath, body, cancelToken);

            // There is no content reader, so a successful response body is ignored and the task
            // only signals completion.
            Func<HttpClient, HttpResponseMessage, Task<bool>> readContent = null;

            Services.GeneralClient.HttpExceptionFactory innerExceptionFactory = null;
            innerExceptionFactory = async response =>
            {
                // 400 and 403 get fixed messages listing the server error codes. The request body
                // is attached as an operation parameter so it travels with the exception.
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["body"] = body;
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        operationParameters,
                        "Error codes: * APPSTORE_INVALID_PURCHASE_DATA - invalid purchase data * APPSTORE_ERROR_SAVE_USER_PURCHASE - error save user to DB * or default codes of error ");
                }
                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    var operationParameters = new Dictionary<string, object>();
                    operationParameters["body"] = body;
                    return new Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                        operationParameters,
                        "Error code: APPSTORE_RECEIPT_DOES_NOT_BELONG_TO_USER - receipt does not belong to user ");
                }
                // The body is attached to parsed JSON errors too, so every path carries the same
                // parameters.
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
                // The body is attached to exceptions from the configured factory afterwards,
                // replacing any operation parameters that factory set.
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
                response => ResponseChecker("VerifyReceipt", response),
                readContent,
                localVarQueryParams,
                localVarHeaderParams,
                token,
                cancelToken,
                innerExceptionFactory ?? ExceptionFactory);
        }
    }
}
