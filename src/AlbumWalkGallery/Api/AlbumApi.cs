/*
 * Wraps album HTTP operations (create, delete, get one, list) behind IAlbumApi, and builds each
 * one the same way from the shared HttpConfiguration. Each method forms a path, copies the default
 * headers and adds Accept, then passes three delegates to Configuration.ApiClient.PerformExchange:
 * one sends the request, one reads the content and one turns a failed response into an exception.
 * Results come back through locals that the read delegate captures, so each method returns
 * whatever that delegate stored, or null if it never ran. The per-call error delegates parse Error
 * bodies into HttpApiException with the call's argument attached, and otherwise defer to the
 * class-wide ExceptionFactory. Configuration, ResponseChecker and ExceptionFactory are public and
 * read during each call, so replacing them affects every later call on the instance.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Apart from its three settable hooks the class keeps no state; every request-specific value
    /// lives in locals and closures inside each method.
    /// </summary>
    public class AlbumApi : IAlbumApi
    {
        /// <summary>
        /// The constructor always overwrites this initial delegate, so callers see
        /// DefaultExceptionFactory unless they assign another one.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbumApi"/> class
        /// using Configuration object
        /// </summary>
        public AlbumApi(HttpConfiguration configuration = null)
        {
            // Passing null, which is the default, uses HttpConfiguration.Default, the same object
            // as every other instance built without an argument.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;

            // Both hooks come from static defaults rather than from the supplied configuration, so
            // a custom configuration does not change them; assign the properties afterwards to
            // override them.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through the current Configuration, so the answer changes if Configuration is
            // reassigned.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public HttpConfiguration Configuration { get; set; }
        /// <summary>
        /// Gets or sets the ExceptionFactory 
        /// </summary>
        /// <value>ExceptionFactory instance</value>
        public HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate combined from several handlers would return only the last handler's
                // result, so reading the property throws when the invocation list has more than
                // one entry; each per-call error delegate reads it and would throw at that point.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts a multicast delegate; the check runs only when the property is
            // read.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets Http response checker
        /// </summary>
        public Func<String, HttpResponseMessage, bool> ResponseChecker { get; set; }
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make HTTP call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken"></param>
        /// <returns>CreateAlbumResponse</returns>
        public async System.Threading.Tasks.Task<CreateAlbumResponse> CreateAlbumAsync(CreateAlbumRequest body,
            System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)
            )
        {
            // A null body is rejected locally with status 400 before any header work, so no HTTP
            // call is made.
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling AlbumApi->CreateAlbum");

            // The query list below stays null, so `?.Count > 0` is false, GeneratePathAndQuery is
            // skipped and "album" is sent unchanged.
            var localVarPath = "album";

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new string[] { "application/json" };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new[] { "application/json" };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);

            // Copies Configuration.DefaultHeader so that adding Accept for this call leaves the
            // shared defaults untouched; if the defaults already hold an "Accept" key,
            // Dictionary.Add throws ArgumentException.
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            // When SelectHeaderAccept yields null, no Accept header is added and only the default
            // headers go out.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication required
            var localVarAuthService = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("album", localVarQueryParams);

            // The request is wrapped in a delegate that takes the HttpClient, so PerformExchange
            // supplies the client; the body object is handed as is to POSTAsync.
            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarHttpRequestMethod = (client) => client.POSTAsync(localVarPath, body, cancelToken);

            // Set only by the read delegate below; it stays null if that delegate never runs.
            CreateAlbumResponse resultValue = null;
            // Deserializes the response into CreateAlbumResponse and stores it in the captured
            // resultValue; it returns true, while the list reader returns false.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> readContentAsyncMethod = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<CreateAlbumResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localExceptionFactory = null;
            // Checks run in order and the first match wins, so a 400 is parsed as Error even when
            // its content type is not JSON.
            localExceptionFactory = async (response) =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("body", body);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }

                // Any other status with a JSON media type, lower-cased before IsJsonMime, is also
                // parsed as Error; a response without a Content-Type skips this branch.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("body", body);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }
                // Reads the ExceptionFactory property at failure time, so a later assignment takes
                // effect and a multicast value throws here.
                var exception = await ExceptionFactory.Invoke(response);
                // Only an HttpApiException gets the operation parameters; other exception types
                // and null are returned unchanged.
                if (exception is HttpApiException httpApiException)
                {
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("body", body);
                    httpApiException.OperationParameters = localVarOperationParameters;
                }
                return exception;
            };

            // Passes the operation name "CreateAlbum" to ResponseChecker so that one checker can
            // serve all four operations.
            await Configuration.ApiClient.PerformExchange(
                localVarHttpRequestMethod,
                (response) => ResponseChecker("CreateAlbum", response),
                readContentAsyncMethod,
                localVarQueryParams,
                localVarHeaderParams,
                localVarAuthService,
                cancelToken,
                localExceptionFactory ?? ExceptionFactory
                );

            // Holds whatever the reader stored, or null if it never ran.
            return resultValue;
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make HTTP call</exception>
        /// <param name="albumId">The albumId to delete</param>
        /// <param name="cancelToken"></param>
        public async System.Threading.Tasks.Task DeleteAlbumAsync(string albumId,
            System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)
            )
        {
            // Only null is rejected; an empty string passes and yields the path "album/".
            if (albumId == null)
                throw new HttpApiException(400, "Missing required parameter 'albumId' when calling AlbumApi->DeleteAlbum");

            // The id is appended as is, so "42" gives "album/42", and a '/' or '?' inside the id
            // becomes part of the path or query.
            var localVarPath = "album/" + albumId;

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new string[] { "application/json" };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new[] { "application/json" };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);

            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication required
            var localVarAuthService = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("album/" + albumId, localVarQueryParams);

            // DELETEAsync carries no body; the id travels only in the path.
            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarHttpRequestMethod = (client) => client.DELETEAsync(localVarPath, cancelToken);

            // No reader is supplied, so there is no result to capture and the task completes
            // without a value.
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> readContentAsyncMethod = null;
            HttpExceptionFactory localExceptionFactory = null;
            // Follows the create order with an extra 403 check: 400, then 403, then any JSON body,
            // then the class-wide factory, recording albumId instead of body.
            localExceptionFactory = async (response) =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }

                // A 403 is parsed as Error whatever its content type.
                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }
                // As in create, the property is read at failure time.
                var exception = await ExceptionFactory.Invoke(response);
                if (exception is HttpApiException httpApiException)
                {
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    httpApiException.OperationParameters = localVarOperationParameters;
                }
                return exception;
            };

            await Configuration.ApiClient.PerformExchange(
                localVarHttpRequestMethod,
                (response) => ResponseChecker("DeleteAlbum", response),
                readContentAsyncMethod,
                localVarQueryParams,
                localVarHeaderParams,
                localVarAuthService,
                cancelToken,
                localExceptionFactory ?? ExceptionFactory
                );
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make HTTP call</exception>
        /// <param name="albumId">The albumId to get</param>
        /// <param name="cancelToken"></param>
        /// <returns>AlbumResponse</returns>
        public async System.Threading.Tasks.Task<AlbumResponse> GetAlbumAsync(string albumId,
            System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken)
            )
        {
            // As in delete, only null is rejected.
            if (albumId == null)
                throw new HttpApiException(400, "Missing required parameter 'albumId' when calling AlbumApi->GetAlbum");

            // For example "42" gives "album/42".
            var localVarPath = "album/" + albumId;

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new string[] { "application/json" };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new[] { "application/json" };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);

            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication required
            var localVarAuthService = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("album/" + albumId, localVarQueryParams);

            // ResponseContentRead asks for the whole body to be buffered before the task
            // completes, unlike the ResponseHeadersRead option used by the list call.
            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarHttpRequestMethod = (client) => client.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseContentRead);

            // Stays null unless the reader runs.
            AlbumResponse resultValue = null;
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> readContentAsyncMethod = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<AlbumResponse>(cancelToken);
                return true;
            };
            HttpExceptionFactory localExceptionFactory = null;
            // Uses the same checks and order as delete, with albumId as the recorded parameter.
            localExceptionFactory = async (response) =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }

                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", localVarOperationParameters, errorResult);
                }
                var exception = await ExceptionFactory.Invoke(response);
                if (exception is HttpApiException httpApiException)
                {
                    var localVarOperationParameters = new Dictionary<string, object>();
                    localVarOperationParameters.Add("albumId", albumId);
                    httpApiException.OperationParameters = localVarOperationParameters;
                }
                return exception;
            };

            // Passes the operation name "GetAlbum" to ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                localVarHttpRequestMethod,
                (response) => ResponseChecker("GetAlbum", response),
                readContentAsyncMethod,
                localVarQueryParams,
                localVarHeaderParams,
                localVarAuthService,
                cancelToken,
                localExceptionFactory ?? ExceptionFactory
                );

            // Null if the reader never ran.
            return resultValue;
        }


        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make HTTP call</exception>
        /// <param name="cancelToken"></param>
        /// <returns>IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> ListAlbumsAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {

            // Takes no arguments, so there is no null check and the error delegate attaches no
            // operation parameters.
            var localVarPath = "album";

            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new string[] { "application/json" };
            String localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new[] { "application/json" };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);

            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication required
            var localVarAuthService = Configuration.AuthService;

            // make the HTTP request
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("album", localVarQueryParams);

            // ResponseHeadersRead lets the task complete once the headers arrive, leaving the body
            // to be read as a stream instead of buffered.
            Func<HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> localVarHttpRequestMethod = (client) => client.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseHeadersRead);

            // Holds a stream provider rather than a parsed list, so the caller reads the album
            // data itself.
            Services.GeneralClient.IResponceStreamProvider resultValue = null;
            Func<HttpClient, HttpResponseMessage, System.Threading.Tasks.Task<bool>> readContentAsyncMethod = async (client, response) =>
            {
                // The stream is opened without the cancellation token and is not disposed here; it
                // is handed on in the result.
                var stream = await response.Content.ReadAsStreamAsync();
                // The provider receives the client, the response, the open stream and
                // Configuration.ClientPool, so all of them outlive this call through the returned
                // object.
                resultValue = new Sync.JALTALOR.Services.GeneralClient.HttpClientResponceStreamProvider(client, response, stream, Configuration.ClientPool);
                // Returns false, unlike the create and get readers, which return true; this is
                // also the only reader that passes the open response on instead of consuming it.
                return false;
            };
            HttpExceptionFactory localExceptionFactory = null;
            // Has no status-specific branches: a JSON error body becomes HttpApiException with the
            // parsed Error, and anything else goes to the class-wide ExceptionFactory unchanged.
            localExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var errorResult = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException((int)response.StatusCode, $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}", errorResult);
                }
                return await ExceptionFactory.Invoke(response);
            };

            // Passes the operation name "ListAlbums" to ResponseChecker.
            await Configuration.ApiClient.PerformExchange(
                localVarHttpRequestMethod,
                (response) => ResponseChecker("ListAlbums", response),
                readContentAsyncMethod,
                localVarQueryParams,
                localVarHeaderParams,
                localVarAuthService,
                cancelToken,
                localExceptionFactory ?? ExceptionFactory
                );
            // Null if the reader never ran; otherwise the caller now holds the stream provider and
            // the open response behind it.
            return resultValue;
        }
    }
}
