/*
 * Fetches the API's version with one GET on the "version" path, sending no query parameters and no
 * body. The constructor fills Configuration, ResponseChecker and ExceptionFactory, which
 * GetVersionAsync reads. The method copies the default headers and adds Accept, then gives
 * Configuration.ApiClient.PerformExchange four lambdas: a request capped at five minutes, a
 * response check named "GetVersion", a reader that stores the decoded Version in a captured local,
 * and an error factory. It returns that local once the exchange completes.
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
    public class VersionApi : IVersionApi
    {
        /// <summary>
        /// Placeholder factory whose delegate returns null; the constructor replaces it with the
        /// configuration's DefaultExceptionFactory.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public VersionApi(HttpConfiguration configuration = null)
        {
            // Without an argument the instance uses the shared HttpConfiguration.Default object
            // itself, not a copy.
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
                // Combined delegates are rejected when read, not when set, so the failure appears
                // only once an error response reaches the factory.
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
        /// Returns the version of the API.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <returns></returns> 
        public async System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.Version> GetVersionAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            var localVarPath = "version";

            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // A per-call copy, so adding Accept never alters Configuration.DefaultHeader; Add
            // throws ArgumentException if the defaults already hold an Accept key.
            Dictionary<String, String> localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            String[] localVarHttpContentTypes = new String[] { "application/json"
            };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            String[] localVarHttpHeaderAccepts = new String[] { "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            IAuthService authService = Configuration.AuthService;

            if (localVarQueryParams?.Count > 0) { localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams); }

            // The linked token cancels the GET when either the caller's token or the five-minute
            // timer fires.
            Func<System.Net.Http.HttpClient, Task<System.Net.Http.HttpResponseMessage>> GETRequest = async(client) =>
            {
                CancellationToken req3Token = cancelToken;

                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                {
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        req3Token = linkedCts.Token;
                        try
                        {
                            return await client.GETAsync(localVarPath, req3Token, System.Net.Http.HttpCompletionOption.ResponseContentRead);
                        }
                        catch (OperationCanceledException)
                        {
                            // A caller cancel is raised against the caller's token; a timeout
                            // rethrows the original OperationCanceledException.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                }
            };

            // Stays null unless PerformExchange invokes the reader below.
            Sync.JALTALOR.AlbumWalkGallery.Model.Version localVarResultValue = null;
            Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, Task<bool>> localVarResponseLambda = async (client, localVarResponse) =>
            {
                localVarResultValue = await localVarResponse.Content.ReadAsAsync<Sync.JALTALOR.AlbumWalkGallery.Model.Version>(cancelToken);
                return true;
            };

            HttpExceptionFactory localVarSpecificExceptionFactory = null;
            localVarSpecificExceptionFactory = async (response) =>
            {

                // A JSON error body becomes an HttpApiException with no operation parameters,
                // since this call takes none; other responses go straight to ExceptionFactory,
                // whose result, possibly null, is returned unchanged.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var exception = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, String.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exception);
                }
                return await ExceptionFactory(response);
            };
            

            await Configuration.ApiClient.PerformExchange(
                GETRequest,
                response => ResponseChecker("GetVersion", response),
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
