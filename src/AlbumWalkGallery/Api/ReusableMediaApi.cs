/*
 * Wraps two calls on the reusable-media endpoint: a POST that creates an item and a GET that lists
 * items, optionally filtered by media type. Each method builds a relative path, a per-call copy of
 * the default headers and any query pairs. It then hands four lambdas to
 * Configuration.ApiClient.PerformExchange: one sends the request under a five-minute cap, one is a
 * response check, one stores the decoded body in a captured local, and one builds the error
 * exception. The constructor fills Configuration, ResponseChecker and ExceptionFactory, which
 * every call reads, and each method returns the captured local once the exchange completes.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class ReusableMediaApi : IReusableMediaApi
    {
        /// <summary>
        /// Placeholder factory whose delegate returns null; the constructor replaces it with the
        /// configuration's DefaultExceptionFactory, and callers can swap it through
        /// ExceptionFactory.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReusableMediaApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public ReusableMediaApi(HttpConfiguration configuration = null)
        {
            // A null argument falls back to the shared HttpConfiguration.Default object itself, so
            // every instance built without an argument sees changes made to that one object.
            if (configuration == null) // use the default one in Configuration
                Configuration = AlbumWalkGallery.Client.HttpConfiguration.Default;
            else
                Configuration = configuration;

            // Set the default response checker
            ResponseChecker = AlbumWalkGallery.Client.HttpConfiguration.DefaultResponseCheckerMethod;
            // Set the default exception factory
            ExceptionFactory = AlbumWalkGallery.Client.HttpConfiguration.DefaultExceptionFactory;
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
                // Setting a combined delegate is accepted, but reading it back throws
                // InvalidOperationException; because the error factories read this getter, such a
                // factory fails only when an error response arrives, not at assignment.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the response checker to be used for Http calls.
        /// </summary>
        /// <value>The ResponseChecker function.</value>
        public Func<String, System.Net.Http.HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Create a new reusable media
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns></returns> 
        public async System.Threading.Tasks.Task<CreateMediaResponse> CreateReusableMediaAsync(CreateReusableMediaRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling ReusableMediaApi->CreateReusableMedia");

            // Both methods in this class use this relative path; the HTTP verb alone separates
            // creating from listing.
            var localVarPath = "media/reusable";

            // Create sends no query parameters, so the list stays null and the null-conditional
            // count check below leaves the path unchanged.
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copying the configured defaults keeps the Accept header added below out of the
            // shared dictionary; Dictionary.Add throws ArgumentException if the defaults already
            // hold an Accept key.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            String[] localVarHttpContentTypes = new String[] { "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] { "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // When SelectHeaderAccept returns null, no Accept header is added and only the default
            // headers go out.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) { localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams); }

            // Sends the JSON body with a five-minute limit: the linked token trips when either the
            // caller's token or the timer fires, and both sources are disposed when the send
            // finishes.
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> POSTRequest = async(client) =>
            {
                CancellationToken req1Token = cancelToken;

                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                {
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        req1Token = linkedCts.Token;
                        try
                        {
                            return await client.POSTAsync(localVarPath, body, req1Token);
                        }
                        catch (OperationCanceledException)
                        {
                            // Separates the two cancel sources: if the caller cancelled, the
                            // exception is raised against the caller's token; otherwise the timer
                            // fired and the original exception is rethrown, so a timeout still
                            // surfaces as an OperationCanceledException the caller did not
                            // request.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                }
            };

            // Stays null unless PerformExchange invokes the reader below; the method returns
            // whatever this holds once the exchange completes.
            CreateMediaResponse localVarResultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponseLambda = async (client, localVarResponse) =>
            {
                // Decodes the success body as CreateMediaResponse into the captured local; the
                // true result goes back to PerformExchange.
                localVarResultValue = await localVarResponse.Content.ReadAsAsync<CreateMediaResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory localVarSpecificExceptionFactory = null;
            // Builds the exception for a failed response in three steps: a 400 yields an
            // HttpApiException carrying the decoded Error body; other statuses with a JSON content
            // type get the same treatment; anything else goes to ExceptionFactory. Each
            // HttpApiException produced here carries the request body under the key "body".
            localVarSpecificExceptionFactory = async (response) =>
            {
                switch ((int)response.StatusCode)
                {
                   case 400:
                        {
                            // For a 400 the body is decoded as Error without checking the content
                            // type, unlike the JSON branch below.
                            var exception = await response.Content.ReadAsAsync<Error>(cancelToken);
                            Dictionary<string, Object> operationParameters = new Dictionary<string, Object>();
                            operationParameters["body"] = body;
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, String.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), operationParameters, exception);
                        }
                }
                // MediaType is lowercased first, so a header such as Application/JSON reaches
                // IsJsonMime as application/json.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var exception = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> operationParameters = new Dictionary<string, Object>();
                    operationParameters["body"] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, String.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), operationParameters, exception);
                }
                // Reading ExceptionFactory here goes through its getter, so a multicast factory
                // throws at this point; the result may be null or any exception type, and only an
                // HttpApiException gets the operation parameters attached.
                Exception outerEx = await ExceptionFactory(response);
                if (outerEx is HttpApiException innerEx)
                {
                    Dictionary<string, Object> operationParameters = new Dictionary<string, Object>();
                    operationParameters["body"] = body;
                    innerEx.OperationParameters = operationParameters;
                }
                return outerEx;
            };
            

            // The response check receives the operation name "CreateReusableMedia" along with each
            // response, so one shared checker can tell operations apart.
            await Configuration.ApiClient.PerformExchange(
                POSTRequest,
                response => ResponseChecker("CreateReusableMedia", response),
                localVarResponseLambda,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                localVarSpecificExceptionFactory ?? ExceptionFactory);

            return localVarResultValue;
        }
        /// <summary>
        /// Get a list of reusable media that are available to augment walk content
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaType"> (optional)</param>
        /// <returns></returns> 
        public async System.Threading.Tasks.Task<ReusableMediaListResponse> ListReusableMediaAsync(string mediaType = default(string), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            var localVarPath = "media/reusable";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            String[] localVarHttpContentTypes = new String[] { "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] { "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // Unlike create, a list is always allocated here; with mediaType null it stays empty,
            // Count is 0, and the path stays "media/reusable" with no query string.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
			// Only null skips the filter; an empty string is still converted by
			// ParameterToKeyValuePairs and added to the query.
			if (mediaType != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "mediaType", mediaType)); // query parameter


            IAuthService authService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) { localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams); }

            // Same five-minute cap and cancel handling as the create request; it passes
            // ResponseContentRead, asking for the whole body to be read before the call completes.
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> GETRequest = async(client) =>
            {
                CancellationToken req2Token = cancelToken;

                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                {
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        req2Token = linkedCts.Token;
                        try
                        {
                            return await client.GETAsync(localVarPath, req2Token, System.Net.Http.HttpCompletionOption.ResponseContentRead);
                        }
                        catch (OperationCanceledException)
                        {
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                }
            };

            ReusableMediaListResponse localVarResultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponseLambda = async (client, localVarResponse) =>
            {
                // Stores the decoded list in the captured local that the method returns.
                localVarResultValue = await localVarResponse.Content.ReadAsAsync<ReusableMediaListResponse>(cancelToken);
                return true;
            };

            HttpExceptionFactory localVarSpecificExceptionFactory = null;
            // Has no status-specific branch: a JSON error body becomes an HttpApiException that
            // records mediaType, possibly null, and other responses go to ExceptionFactory.
            localVarSpecificExceptionFactory = async (response) =>
            {

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var exception = await response.Content.ReadAsAsync<Error>(cancelToken);
                    Dictionary<string, Object> operationParameters = new Dictionary<string, Object>();
                    operationParameters["mediaType"] = mediaType;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, String.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), operationParameters, exception);
                }
                Exception outerEx = await ExceptionFactory(response);
                if (outerEx is HttpApiException innerEx)
                {
                    Dictionary<string, Object> operationParameters = new Dictionary<string, Object>();
                    operationParameters["mediaType"] = mediaType;
                    innerEx.OperationParameters = operationParameters;
                }
                return outerEx;
            };
            

            await Configuration.ApiClient.PerformExchange(
                GETRequest,
                response => ResponseChecker("ListReusableMedia", response),
                localVarResponseLambda,
                localVarQueryParams,
                localVarHeaderParams,
                authService,
                cancelToken,
                localVarSpecificExceptionFactory ?? ExceptionFactory);

            // Null if the exchange completed without running the reader.
            return localVarResultValue;
        }

    }
}
