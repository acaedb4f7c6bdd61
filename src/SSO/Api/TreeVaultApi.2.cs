using System;
using System.Threading;
using System.Collections.Generic;
using System.Net.Http;

using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class TreeVaultApi : ITreeVaultApi
    {
        /// <summary>
        /// The exception factory.
        /// </summary>
        private Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeVaultApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="Configuration">An instance of Configuration</param>
        public TreeVaultApi(HttpConfiguration configuration = null)
        {
            // A null argument falls back to the shared HttpConfiguration.Default, so changes made
            // through that instance affect every client built without a configuration.
            if(configuration == null) // use Configuration object

                Configuration = HttpConfiguration.Default;

            else
                Configuration = configuration;

            // The response checker and exception factory always start from the HttpConfiguration
            // defaults, whichever configuration was passed in.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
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
        /// Gets or sets the exception factory.
        /// </summary>
        /// <value>The exception factory.</value>
        public Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast factory would return only its last handler's exception, so more than
                // one handler is refused here rather than letting the others' results be lost.
                if(_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the response checker method in the API client.
        /// </summary>
        /// <value>The response checker function.</value>
        public Func<string, System.Net.Http.HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// TreeVault Link Manager  Uses the provided linkKey to automatically log the user in.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="linkKey">Key used to log the user in</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Error</returns>
        public async System.Threading.Tasks.Task<Error> TreeVaultLinkManagerAsync (string linkKey, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'linkKey' is set
            if (linkKey == null)
                throw new Services.GeneralClient.HttpApiException(400, "Missing required parameter 'linkKey' when calling TreeVaultApi->TreeVaultLinkManager");

            // linkKey is appended as given, without URL encoding, so a key holding '/', '?' or '#'
            // changes the path; an empty key gives "treevault/link/manager/".
            var localVarPath = $"treevault/link/manager/" + linkKey;

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            // The default headers are copied, so adding Accept below does not change
            // Configuration.DefaultHeader.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                    "application/json",
                    "application/x-www-form-urlencoded",
                    "multipart/form-data"
                };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "text/html",
                    "application/json"
                };
            // Accept is added only when a value is selected; Add throws if the default headers
            // already hold an "Accept" key with the same casing.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);


            // The query list is always null here, so this branch never runs and localVarPath keeps
            // the value built above.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"treevault/link/manager/" + linkKey, localVarQueryParams);
            // make the HTTP request

            Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> resourceRequest = (client) =>
                client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);

            Error resultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> httpResponse = async (client, response) =>
            {
                // The success body is read as an Error model as well; resultValue stays null if
                // the exchange never invokes this handler.
                resultValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                return true;
            };
            Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {

                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var operationParams = new Dictionary<string, object> {
                        {"linkKey", linkKey}
                    };
                    // A 404 is answered here before any body is read, so a missing link always
                    // yields "Link not found" with the linkKey attached, whatever the server sent
                    // as content.
                    return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParams, "Link not found");
                }

                // Only a JSON body is parsed as an Error; MediaType is lowercased first so a
                // header such as "Application/JSON" still counts as JSON.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var operationParams = new Dictionary<string, object> {
                        {"linkKey", linkKey}
                    };
                    return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", operationParams, error);
                }
                // For all other cases, let the caller determine what should be done
                var genericApiException = await ExceptionFactory(response);

                // The linkKey is attached only when the instance factory returns an
                // HttpApiException; a null result or another exception type is passed back
                // unchanged.
                if (genericApiException is Services.GeneralClient.HttpApiException)
                {
                    var operationParams = new Dictionary<string, object> {
                        {"linkKey", linkKey}
                    };
                    (genericApiException as Services.GeneralClient.HttpApiException).OperationParameters = operationParams;
                }
                return genericApiException;
            };
            // This call-local factory is never null, so the fallback to ExceptionFactory after ??
            // is not reached.
            await Configuration.ApiClient.PerformExchange(resourceRequest,
                (response) => ResponseChecker("TreeVaultLinkManager", response),
                httpResponse,
                localVarQueryParams,
                localVarHeaderParams,
                default,
                cancelToken,
                exceptionFactory ?? ExceptionFactory,
                true,
                null);


            // Returns null when no success body was read.
            return resultValue;
        }

        /// <summary>
        /// Privacy and consent agreement as a text blob.  Contains markup.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task TreeVaultPrivacyAgreementTextAsync (CancellationToken cancelToken = default(CancellationToken))
        {
            var localVarPath = $"treevault/signup/privacy/agreement/text";

            List<KeyValuePair<string, string>> localVarQueryParams = null;

            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                    "application/json",
                    "application/x-www-form-urlencoded",
                    "multipart/form-data"
                };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "text/html"
                };
            // Only text/html is offered, so Accept is "text/html" unless the selector returns
            // null.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);


            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"treevault/signup/privacy/agreement/text", localVarQueryParams);
            // make the HTTP request

            Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> resourceRequest = (client) =>
                client.GETAsync(localVarPath, cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);

            // No success handler is given, so the agreement body is never read and the method
            // returns nothing even when the call succeeds.
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> httpResponse = null;
            Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // A JSON failure body is turned into an Error-carrying exception; other content
                // types go to the instance factory.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var error = await response.Content.ReadAsAsync<Error>(cancelToken);

                    // Unlike the link call, no operation parameters are attached, since this
                    // request takes none.
                    return new Services.GeneralClient.HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", error);
                }
                // For all other cases, let the caller determine what should be done
                var genericApiException = await ExceptionFactory(response);

                return genericApiException;
            };
            await Configuration.ApiClient.PerformExchange(resourceRequest,
                (response) => ResponseChecker("TreeVaultPrivacyAgreementText", response),
                httpResponse,
                localVarQueryParams,
                localVarHeaderParams,
                default,
                cancelToken,
                exceptionFactory ?? ExceptionFactory,
                true,
                null);


        }

    }
}
