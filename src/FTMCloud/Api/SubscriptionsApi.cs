using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;

using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class SubscriptionsApi : ISubscriptionsApi
    {
        /// <summary>
        /// Until the constructor replaces it, this default returns no exception.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) =>
        {
            return null;
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        /// <returns></returns>
        public SubscriptionsApi(HttpConfiguration configuration = null)
        {
            // Passing no configuration shares HttpConfiguration.Default, so changes made through
            // Configuration on one instance are seen by every other instance built without one.
            if (configuration == null) // use the default one in Configuration
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Both hooks start from the shared HttpConfiguration defaults; assigning either
            // property later affects only this instance.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            this.ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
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
        public HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // Only a single-target delegate is returned; a combined delegate would run every
                // handler and keep just the last exception, so it is refused here.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Provides a factory method hook for the check of responses.
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }


        /// <summary>
        /// Retrieve subscription prices Retrieves subscription prices set by the FTMCloud administrator 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of SubscriptionGetPricesResponse</returns>
        public async System.Threading.Tasks.Task<SubscriptionGetPricesResponse> GetSubscriptionPricesAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken))
        {
            var localVarPath = "subscription/prices";
            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // The default headers are copied into a new dictionary so that adding Accept below
            // leaves Configuration.DefaultHeader unchanged.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            String[] localVarHttpContentTypes = new String[] {
                    "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Accept is only added when the API client returns a value for the offered types.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService localVarAuthService = Configuration.AuthService;
            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);

            // The whole body is buffered before the task completes, and the same token cancels
            // both the send and the later content read.
            var localVarRequestFunction = (Func<HttpClient, Task<HttpResponseMessage>>)((HttpClient client) => client.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseContentRead));

            SubscriptionGetPricesResponse resultValue = null;
            // The body is only read as SubscriptionGetPricesResponse once PerformExchange hands
            // over the response; resultValue is captured by this closure.
            Func<HttpClient, HttpResponseMessage, Task<bool>> localVarResponseFunction = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<SubscriptionGetPricesResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                switch (response.StatusCode)
                {

                    case HttpStatusCode.NotFound:
                        // A 404 gets its own message naming APPSTORE_PRODUCTS_NOT_FOUND and is
                        // handled before the JSON check, so its body is never parsed as an Error.
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", "If no information for requested application is found. Error code **APPSTORE_PRODUCTS_NOT_FOUND**");
                }

                // Handle known responses that return exceptions 
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // A JSON error body is read as the Error model and attached to the exception,
                    // letting callers see the service's own error details.
                    var result = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", result);
                }
                // Falls back to the instance ExceptionFactory when the status is not 404 and the
                // body is not JSON, so the outcome then depends on whatever hook the caller has
                // set on this instance.
                return await ExceptionFactory(response);
            };


            await this.Configuration.ApiClient.PerformExchange(localVarRequestFunction,
                response => this.ResponseChecker("GetSubscriptionPrices", response),
                localVarResponseFunction,
                localVarQueryParams,
                localVarHeaderParams,
                localVarAuthService,
                cancelToken,
                exceptionFactory ?? ExceptionFactory,
                true,
                null);

            // Returns null if PerformExchange completes without running the response function.
            return resultValue;
        }

    }

}
