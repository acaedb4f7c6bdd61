/*
 * Exposes two POST operations of a remote job service as async methods: cancelling the jobs of one
 * document and creating a sync job. Each method checks its required argument and builds a relative
 * path and a header dictionary from Configuration. It then hands three closures to
 * Configuration.ApiClient.PerformExchange: one sends the request, one reads the JSON success body
 * into a captured local, and one turns error responses into exceptions. After the exchange it
 * returns that local. Configuration, ResponseChecker and ExceptionFactory are read at call time,
 * so reassigning them after construction affects later calls.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Sync.JALTALOR.Services.GeneralClient;
using System.Net.Http;
using HttpClient = System.Net.Http.HttpClient;
using HttpContentHeaders = System.Net.Http.Headers.HttpContentHeaders;
using HttpResponseMessage = System.Net.Http.HttpResponseMessage;
using ByteArrayContent = System.Net.Http.ByteArrayContent;
using FormUrlEncodedContent = System.Net.Http.FormUrlEncodedContent;
using HttpContentExtensions = System.Net.Http.HttpContentExtensions;

using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Threading;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Holds no per-request state; each call builds its own path, headers and closures, and only
    /// the three public properties are shared between calls.
    /// </summary>
    public class JobsApi : IJobsApi
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobsApi"/> class
        /// using Configuration.default
        /// </summary>
        public JobsApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration = null)
        {
            // A null argument, including the default, falls back to HttpConfiguration.Default, so
            // new JobsApi() works without setup.
            if (configuration == null)
                Configuration = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default;
            else
                Configuration = configuration;

            // These assignments replace the field initializer's factory, which returns null, with
            // the configuration defaults, so a freshly built instance uses the default checker and
            // factory.
            ResponseChecker = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.DefaultExceptionFactory;
        }
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // The base path comes from the current Configuration, so assigning a new configuration
            // changes what this returns.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Sync.JALTALOR.FTMCloud.Client.HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;
        /// <summary>
        /// A factory combined with += has more than one entry in its invocation list, and the
        /// getter throws InvalidOperationException in that case, so a custom factory must be
        /// assigned with =, not added.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // A null factory passes this check and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the the method that will be called automatically by the <see cref="ApiClient" />
        /// when a response has been received.
        /// </summary>
        /// <value>An instance of the ResponseChecker function.</value>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Cancels ongoing sync jobs for specified document. 
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">synchronization job ID</param>
        /// <param name="cancelToken">Cancellation token which permits to cancel requests.</param>
        /// <returns>Task of JobCancelResponse</returns>
        public async Task<Sync.JALTALOR.FTMCloud.Model.JobCancelResponse> CancelJobsForDocumentAsync (string syncId, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling JobsApi->CancelJobsForDocument");

            // syncId is concatenated as given, so "abc" yields "documents/abc/jobs/cancel".
            var localVarPath = "documents/" + syncId + "/jobs/cancel";
            // The query list starts null, and nothing in this method fills it.
            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // The copy constructor lets the Accept entry below go into a private dictionary
            // instead of Configuration.DefaultHeader. Add throws ArgumentException if
            // DefaultHeader already holds an "Accept" key under the copy's default comparer.
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            // A null result from SelectHeaderAccept leaves the Accept header out entirely.
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerAuth) required
            var localAuthService = Configuration.AuthService;

            // With a null list, ?.Count gives null and the lifted comparison null > 0 is false, so
            // the path from above is kept.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/jobs/cancel", localVarQueryParams);

            // make the HTTP request
            System.Func<HttpClient, Task<HttpResponseMessage>> performRequest = client => client.POSTAsync(localVarPath, cancelToken);

            // Captured by handleResponse. It stays null unless PerformExchange invokes that
            // closure, and a null here is what the method then returns.
            Sync.JALTALOR.FTMCloud.Model.JobCancelResponse resultValue = null;

            System.Func<HttpClient, HttpResponseMessage, Task<bool>> handleResponse = async (client, response) =>
            {
                // The success body is deserialized as JSON into JobCancelResponse, and the same
                // cancellation token aborts the read.
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.JobCancelResponse>(cancelToken);
                return true;
            };

            // Declared and assigned separately. Because it is never null by the time of the
            // exchange call, the ?? fallback there always picks this converter.
            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionConverter = null;
            exceptionConverter = async (response) =>
            {
                var status = (int)response.StatusCode;

                // A 422 status is handled first with the fixed text "Server database error", and
                // the body is not read. This takes precedence over the JSON branch below even when
                // the 422 body is JSON.
                if (status == 422)
                {
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                        },
                        "Server database error");
                }

                // The media type is lowercased before the JSON test, so "Application/JSON" is
                // checked as "application/json". A response without a Content-Type header skips to
                // the fallback factory.
                if (response.Content.Headers.ContentType != null &&
                    Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    // A JSON error body is parsed into the Error model and attached to the
                    // exception, along with syncId as the operation parameter.
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                            ["syncId"] = syncId,
                        },
                        exceptionValue);
                }

                // This fallback goes through the ExceptionFactory getter, so the multicast check
                // applies here as well.
                var exception = await ExceptionFactory.Invoke(response);
                // Only an HttpApiException gets syncId attached. Any other exception type, or
                // null, is returned unchanged.
                if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
                {
                    apiException.OperationParameters = new Dictionary<string, object>
                    {
                        ["syncId"] = syncId,
                    };
                }
                return exception;
            };

            // ResponseChecker is called with the operation name "CancelJobsForDocument", so one
            // checker can tell operations apart.
            await Configuration.ApiClient.PerformExchange(
                performRequest,
                response => ResponseChecker.Invoke("CancelJobsForDocument", response),
                handleResponse,
                localVarQueryParams,
                localVarHeaderParams,
                localAuthService,
                cancelToken,
                exceptionConverter ?? ExceptionFactory,
                true,
                null);

            // This value is whatever handleResponse stored during the exchange, or null if it
            // never ran.
            return resultValue;
        }

        /// <summary>
        /// Create a new sync job with given properties and resources. 
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">sync job creation data</param>
        /// <param name="cancelToken">Cancellation token which permits to cancel requests.</param>
        /// <returns>Task of JobCreationResponse</returns>
        public async Task<Sync.JALTALOR.FTMCloud.Model.JobCreationResponse> CreateSyncJobAsync (Sync.JALTALOR.FTMCloud.Model.JobCreationRequest body, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling JobsApi->CreateSyncJob");

            // Unlike the cancel path, this path has no parameter in it, and the request data
            // travels in the body.
            var localVarPath = "jobs";
            List<KeyValuePair<String, String>> localVarQueryParams = null;

            // The copy keeps Configuration.DefaultHeader unchanged when Accept is added, and as
            // above, Add throws if DefaultHeader already has "Accept".
            var localVarHeaderParams = new Dictionary<String, String>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (BearerAuth) required
            var localAuthService = Configuration.AuthService;

            // The query list is null, so this condition is false and the path stays "jobs".
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery("jobs", localVarQueryParams);

            // make the HTTP request
            System.Func<HttpClient, Task<HttpResponseMessage>> performRequest = client => client.POSTAsync<Sync.JALTALOR.FTMCloud.Model.JobCreationRequest>(localVarPath, body, cancelToken);

            // Set only inside handleResponse, and otherwise returned as null.
            Sync.JALTALOR.FTMCloud.Model.JobCreationResponse resultValue = null;

            // The success response is read as JobCreationResponse JSON, and the closure reports
            // true after storing it.
            System.Func<HttpClient, HttpResponseMessage, Task<bool>> handleResponse = async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.JobCreationResponse>(cancelToken);
                return true;
            };

            // Assigned immediately below, so the ?? in the exchange call never falls back to
            // ExceptionFactory.
            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionConverter = null;
            exceptionConverter = async (response) =>
            {
                var status = (int)response.StatusCode;

                // For 422 this operation reads the body as an Error model. The cancel operation's
                // 422 branch uses fixed text instead. The body is read without checking
                // Content-Type.
                if (status == 422)
                {
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int) response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                            ["body"] = body,
                        },
                        exceptionValue);
                }

                // Other statuses with a JSON Content-Type get the same Error-model treatment. The
                // request object itself is recorded as the "body" operation parameter.
                if (response.Content.Headers.ContentType != null &&
                    Sync.JALTALOR.FTMCloud.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var exceptionValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                        (int)response.StatusCode,
                        $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        new Dictionary<string, object>
                        {
                            ["body"] = body,
                        },
                        exceptionValue);
                }

                // Responses that are neither 422 nor JSON go to the configured factory. The
                // default factory installed by the constructor decides what comes back.
                var exception = await ExceptionFactory.Invoke(response);
                // Only HttpApiException results receive the request object as an operation
                // parameter.
                if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
                {
                    apiException.OperationParameters = new Dictionary<string, object>
                    {
                        ["body"] = body,
                    };
                }
                return exception;
            };

            // ResponseChecker is invoked with "CreateSyncJob" here. The same header dictionary,
            // auth service and cancellation token are passed through as in the cancel operation.
            await Configuration.ApiClient.PerformExchange(
                performRequest,
                response => ResponseChecker.Invoke("CreateSyncJob", response),
                handleResponse,
                localVarQueryParams,
                localVarHeaderParams,
                localAuthService,
                cancelToken,
                exceptionConverter ?? ExceptionFactory,
                true,
                null);

            // Null if PerformExchange completed without calling handleResponse.
            return resultValue;
        }
    }
}
