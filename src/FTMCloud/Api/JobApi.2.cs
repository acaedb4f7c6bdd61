/*
 * Wraps the job endpoints of a remote HTTP service as asynchronous methods. Each method builds a
 * relative path under jobs/{jobID}, adds an optional syncId query parameter, and passes a request
 * delegate, a response reader and an error translator to Configuration.ApiClient.PerformExchange.
 * Every call reads the shared Configuration (default headers, ApiClient, AuthService) and the
 * instance's ResponseChecker and ExceptionFactory, which the constructor fills from
 * HttpConfiguration defaults. Results come back through closures: the reader assigns a local
 * variable that the method returns once the exchange has finished. Error responses go through a
 * per-call factory that decodes JSON bodies into Error and otherwise defers to ExceptionFactory.
 */
using System;
using System.Collections.Generic;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.ExtendFormatters;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class JobApi : IJobApi
    {

            /// <summary>
            /// Backing field for ExceptionFactory. Its initial lambda returns null, but the
            /// constructor replaces it with HttpConfiguration.DefaultExceptionFactory, so that
            /// default is what the methods use unless a caller sets another one.
            /// </summary>
            private HttpExceptionFactory _exceptionFactory = (response) => null;
    
        /// <summary>
        /// Initializes a new instance of the <see cref="JobApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public JobApi(HttpConfiguration configuration = null)
        {
                     
            // A null argument falls back to HttpConfiguration.Default, so the parameterless
            // constructor still leaves Configuration non-null before any endpoint method
            // dereferences it.
            if (configuration == null)
                Configuration = HttpConfiguration.Default;
            else
                Configuration = configuration;
    
            // ResponseChecker and ExceptionFactory start as per-instance copies of the static
            // defaults and can be replaced afterwards through their setters; the endpoint methods
            // read them at call time, so a replacement affects later calls.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
            
        }
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads through the current Configuration, so assigning a different configuration
            // later changes the value returned here; a null Configuration makes this throw
            // NullReferenceException.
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
            // The getter refuses a delegate that was combined with += or Delegate.Combine: a
            // multicast delegate would return only the last handler's result, so reading it throws
            // InvalidOperationException instead. Every error path in the endpoint methods reads
            // this property, so the check runs each time one of them falls back to the shared
            // factory.
            get
            {
                // GetInvocationList().Length is 1 for a plain delegate and greater than 1 once
                // several handlers are combined; a null value skips the check and is returned as
                // is.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts any value, including a multicast delegate; the error surfaces
            // only on the next read.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Checks the response of an operation
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }
        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"> (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of JobCancelResponse</returns>
        public async System.Threading.Tasks.Task<JobCancelResponse> CancelSyncJobAsync (string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
        {


            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->CancelSyncJob");
    

            // Base path without a query string. jobID is concatenated as given, so "42" yields
            // "jobs/42/cancel".
            var localVarPath = "jobs/" + jobID + "/cancel";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copies Configuration.DefaultHeader into a new dictionary, so the Accept header added
            // below stays with this request and does not change the shared defaults.
            // Dictionary.Add throws ArgumentException if the defaults already hold an "Accept"
            // key.
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            // The value returned here is not stored, so this call adds no Content-Type entry to
            // localVarHeaderParams.
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Only a non-null result from SelectHeaderAccept is added as the Accept header;
            // otherwise the request carries just the default headers.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
    
            // add paramters to query params list
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            // Only a null syncId is skipped. An empty string is not null, so it is still passed to
            // ParameterToKeyValuePairs and can add a pair to the query list.
            if (syncId != null)
            {
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId));
            }

            // The authentication service is taken from the shared configuration on every call and
            // passed to PerformExchange alongside the headers.
            var apiService = Configuration.AuthService;
            // With syncId "abc" the list is non-empty, so the path is rebuilt by
            // GeneratePathAndQuery from "jobs/{jobID}/cancel" and the pairs. With no syncId the
            // list is empty and the plain path from above is kept. The same list is also passed to
            // PerformExchange.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/cancel", localVarQueryParams);


            // The POST is only described here. It captures localVarPath and the token and runs
            // when PerformExchange supplies an HttpClient, so the path must be final before this
            // point.
            var requestFunc = new Func<HttpClient, Task<HttpResponseMessage>>(
                (client) => client.POSTAsync(localVarPath, cancelToken));

            // Captured by readerMethod. If the exchange completes without invoking the reader, it
            // stays null and the method returns null.
            JobCancelResponse resultValue = null;

            // Deserializes the body as JobCancelResponse into the captured local and reports true
            // to PerformExchange.
            Func<HttpClient, HttpResponseMessage, Task<Boolean>> readerMethod = async (client, response) =>
            {
                 resultValue = await response.Content.ReadAsAsync<JobCancelResponse>(cancelToken);
                 return true;
            };
            HttpExceptionFactory currentExceptionFactory = null;

            // Per-call error translator. A response whose Content-Type is JSON is decoded into
            // Error and wrapped in a new HttpApiException carrying the status code, request URI
            // and this call's arguments. Any other response is handed to the shared
            // ExceptionFactory.
            currentExceptionFactory = async (response) =>
            {
                // Requires a Content-Type header before reading MediaType; the media type is
                // lower-cased before the IsJsonMime test, so "Application/JSON" is tested as
                // "application/json".
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                var exceptionValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    return new HttpApiException((int) response.StatusCode,$"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        opParams, exceptionValue);
                }

                // Falls back to the instance's factory, read through the property, so a multicast
                // delegate set there throws InvalidOperationException here.
                var exception = await ExceptionFactory(response);
                // Only an HttpApiException gets OperationParameters attached. Any other exception
                // type, or a null result, is returned unchanged.
                if (exception is HttpApiException)
                {
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    (exception as HttpApiException).OperationParameters = opParams;
                }
                return exception;
            };

            // currentExceptionFactory is assigned just above, so it is the factory passed to
            // PerformExchange.
            await Configuration.ApiClient.PerformExchange(requestFunc,
                (response) =>
                {
                    // The operation name "CancelSyncJob" is passed with each response so the
                    // shared ResponseChecker can tell the endpoints apart.
                    return this.ResponseChecker("CancelSyncJob", response);
                },
                readerMethod,
                localVarQueryParams,
                localVarHeaderParams,
                apiService,
                cancelToken,
                currentExceptionFactory ?? ExceptionFactory
            );

            // Holds whatever readerMethod stored during the exchange.
            return resultValue;
        }

        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"> (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of JobChangeStatusResponse</returns>
        public async System.Threading.Tasks.Task<JobChangeStatusResponse> CommitSyncJobAsync (string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
        {


            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->CommitSyncJob");
    

            // Same construction as the cancel call, on the commit route: jobID "42" gives
            // "jobs/42/commit".
            var localVarPath = "jobs/" + jobID + "/commit";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // A fresh copy of the default headers for this request; a duplicate "Accept" key in
            // the defaults makes the later Add throw.
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
    
            // add paramters to query params list
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            // syncId is optional and becomes a query pair only when non-null.
            if (syncId != null)
            {
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId));
            }

            var apiService = Configuration.AuthService;
            // The path is rebuilt with a query string only when syncId produced at least one pair.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/commit", localVarQueryParams);


            // Deferred POST without a body, executed by PerformExchange.
            var requestFunc = new Func<HttpClient, Task<HttpResponseMessage>>(
                (client) => client.POSTAsync(localVarPath, cancelToken));

            // Returned after the exchange; it is null unless readerMethod ran.
            JobChangeStatusResponse resultValue = null;

            // Stores the deserialized JobChangeStatusResponse and signals success with true.
            Func<HttpClient, HttpResponseMessage, Task<Boolean>> readerMethod = async (client, response) =>
            {
                 resultValue = await response.Content.ReadAsAsync<JobChangeStatusResponse>(cancelToken);
                 return true;
            };
            HttpExceptionFactory currentExceptionFactory = null;

            // Unlike the other endpoints, this translator checks two status codes before looking
            // at Content-Type.
            currentExceptionFactory = async (response) =>
            {
                // Statuses 408 and 422 are decoded as Error whatever their Content-Type: a 422
                // labelled text/plain is still read as JSON here. Every other status falls through
                // to the generic checks below.
                switch((int)response.StatusCode) {
                    case 408:
                        var exceptionValueA = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var opParamsA = new Dictionary<string, object>
                            {
                                { "jobID", jobID},
                                { "syncId", syncId},
                            };
                        return new HttpApiException((int) response.StatusCode,$"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            opParamsA, exceptionValueA);
                    case 422:
                        var exceptionValueB = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var opParamsB = new Dictionary<string, object>
                            {
                                { "jobID", jobID},
                                { "syncId", syncId},
                            };
                        return new HttpApiException((int) response.StatusCode,$"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            opParamsB, exceptionValueB);
                }
                // Reached only for statuses other than 408 and 422; the JSON check then applies as
                // in the other endpoints.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                var exceptionValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    return new HttpApiException((int) response.StatusCode,$"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        opParams, exceptionValue);
                }

                // Non-JSON responses with other statuses are delegated to the shared factory.
                var exception = await ExceptionFactory(response);
                // Only an HttpApiException gets OperationParameters attached; any other result is
                // returned unchanged.
                if (exception is HttpApiException)
                {
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    (exception as HttpApiException).OperationParameters = opParams;
                }
                return exception;
            };

            await Configuration.ApiClient.PerformExchange(requestFunc,
                (response) =>
                {
                    // Identifies the operation as "CommitSyncJob" to the response checker.
                    return this.ResponseChecker("CommitSyncJob", response);
                },
                readerMethod,
                localVarQueryParams,
                localVarHeaderParams,
                apiService,
                cancelToken,
                currentExceptionFactory ?? ExceptionFactory
            );

            return resultValue;
        }

        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"> (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ContinueJobAsync (string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
        {


            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->ContinueJob");
    

            // Keep-alive route for the job; the HTTP request has no body.
            var localVarPath = "jobs/" + jobID + "/keep-alive";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Per-request copy of the default headers.
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // The Accept header is added only when a value was selected.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
    
            // add paramters to query params list
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            // A null syncId adds no query pair.
            if (syncId != null)
            {
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId));
            }

            var apiService = Configuration.AuthService;
            // An empty list leaves the plain "jobs/{jobID}/keep-alive" path unchanged.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/keep-alive", localVarQueryParams);


            // Deferred POST; the response body is not needed by the caller.
            var requestFunc = new Func<HttpClient, Task<HttpResponseMessage>>(
                (client) => client.POSTAsync(localVarPath, cancelToken));


            // No reader is supplied: the call returns no value, so nothing reads the success body
            // here.
            Func<HttpClient, HttpResponseMessage, Task<Boolean>> readerMethod = null;
            HttpExceptionFactory currentExceptionFactory = null;

            // Same error translation as the cancel call: JSON bodies become an Error-based
            // HttpApiException, and other responses go to the shared factory.
            currentExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                var exceptionValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    return new HttpApiException((int) response.StatusCode,$"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        opParams, exceptionValue);
                }

                // Delegates non-JSON failures to ExceptionFactory.
                var exception = await ExceptionFactory(response);
                // Only an HttpApiException gets the call's parameters attached.
                if (exception is HttpApiException)
                {
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    (exception as HttpApiException).OperationParameters = opParams;
                }
                return exception;
            };

            await Configuration.ApiClient.PerformExchange(requestFunc,
                (response) =>
                {
                    // Identifies the operation as "ContinueJob" to the response checker.
                    return this.ResponseChecker("ContinueJob", response);
                },
                readerMethod,
                localVarQueryParams,
                localVarHeaderParams,
                apiService,
                cancelToken,
                currentExceptionFactory ?? ExceptionFactory
            );

            // Completes the Task once PerformExchange has finished; a failure in the exchange
            // surfaces through the awaited call above.
            return ;
        }

        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"> (optional)</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of JobStatusResponse</returns>
        public async System.Threading.Tasks.Task<JobStatusResponse> GetJobStatusAsync (string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
        {


            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->GetJobStatus");
    

            // Status route for the job; with jobID "42" it is "jobs/42/status".
            var localVarPath = "jobs/" + jobID + "/status";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Per-request copy of the default headers.
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept is added only when SelectHeaderAccept returns a value.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
    
            // add paramters to query params list
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            // syncId becomes a query pair only when it is non-null.
            if (syncId != null)
            {
                localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId));
            }

            var apiService = Configuration.AuthService;
            // The query string is generated only when there are pairs.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/status", localVarQueryParams);


            // The only GET in this class. HttpCompletionOption.ResponseContentRead makes the
            // returned task finish only after the whole body has been buffered, before the reader
            // deserializes it.
            var requestFunc = new Func<HttpClient, Task<HttpResponseMessage>>(
                (client) => client.GETAsync(localVarPath, cancelToken,HttpCompletionOption.ResponseContentRead));

            // Stays null unless the reader runs.
            JobStatusResponse resultValue = null;

            // Deserializes the buffered body as JobStatusResponse into the captured local.
            Func<HttpClient, HttpResponseMessage, Task<Boolean>> readerMethod = async (client, response) =>
            {
                 resultValue = await response.Content.ReadAsAsync<JobStatusResponse>(cancelToken);
                 return true;
            };
            HttpExceptionFactory currentExceptionFactory = null;

            // Same error translation as the other endpoints, without special status codes.
            currentExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                var exceptionValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    return new HttpApiException((int) response.StatusCode,$"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        opParams, exceptionValue);
                }

                // Non-JSON failures are delegated to the shared factory.
                var exception = await ExceptionFactory(response);
                // Only an HttpApiException gets the call's parameters attached.
                if (exception is HttpApiException)
                {
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "syncId", syncId},
                        };
                    (exception as HttpApiException).OperationParameters = opParams;
                }
                return exception;
            };

            await Configuration.ApiClient.PerformExchange(requestFunc,
                (response) =>
                {
                    // Identifies the operation as "GetJobStatus" to the response checker.
                    return this.ResponseChecker("GetJobStatus", response);
                },
                readerMethod,
                localVarQueryParams,
                localVarHeaderParams,
                apiService,
                cancelToken,
                currentExceptionFactory ?? ExceptionFactory
            );

            // The status object the reader stored, or null if the reader was not invoked.
            return resultValue;
        }

        /// <exception cref="HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SubmitJobsLogAsync (string jobID, JobSubmitLogRequest clientSideError, CancellationToken cancelToken = default(CancellationToken))
        {


            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->SubmitJobsLog");
            
            // verify the required parameter 'clientSideError' is set
            if (clientSideError == null)
                throw new HttpApiException(400, "Missing required parameter 'clientSideError' when calling JobApi->SubmitJobsLog");

            // Both jobID and clientSideError were checked for null above, so the path and request
            // body are always present here.
            var localVarPath = "jobs/" + jobID + "/submitLog";

            // query params
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Per-request copy of the default headers.
            Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json"
            };
            Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept is added only when a value was selected.
            String localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // This method builds no query parameters, so localVarQueryParams stays null.
            var apiService = Configuration.AuthService;
            // null?.Count > 0 evaluates to false, so the plain "jobs/{jobID}/submitLog" path is
            // kept and null is passed to PerformExchange as the query list.
            if (localVarQueryParams?.Count > 0)
                localVarPath = Configuration.ApiClient.GeneratePathAndQuery($"jobs/{jobID}/submitLog", localVarQueryParams);


            // The only request here with a body: clientSideError is passed to POSTAsync as the
            // content.
            var requestFunc = new Func<HttpClient, Task<HttpResponseMessage>>(
                (client) => client.POSTAsync(localVarPath, clientSideError, cancelToken));


            // No reader: the method returns no value, so the success body is left unread.
            Func<HttpClient, HttpResponseMessage, Task<Boolean>> readerMethod = null;
            HttpExceptionFactory currentExceptionFactory = null;

            // Error translation as elsewhere, but the attached parameters are jobID and the
            // request object instead of syncId.
            currentExceptionFactory = async (response) =>
            {
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                var exceptionValue = await response.Content.ReadAsAsync<Error>(cancelToken);
                    // The whole JobSubmitLogRequest object is stored in the operation parameters,
                    // not a string form of it.
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "clientSideError", clientSideError},
                        };
                    return new HttpApiException((int) response.StatusCode,$"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                        opParams, exceptionValue);
                }

                // Non-JSON failures go to the shared factory.
                var exception = await ExceptionFactory(response);
                // Only an HttpApiException gets the call's parameters attached.
                if (exception is HttpApiException)
                {
                    var opParams = new Dictionary<string, object>
                        {
                            { "jobID", jobID},
                            { "clientSideError", clientSideError},
                        };
                    (exception as HttpApiException).OperationParameters = opParams;
                }
                return exception;
            };

            await Configuration.ApiClient.PerformExchange(requestFunc,
                (response) =>
                {
                    // Identifies the operation as "SubmitJobsLog" to the response checker.
                    return this.ResponseChecker("SubmitJobsLog", response);
                },
                readerMethod,
                localVarQueryParams,
                localVarHeaderParams,
                apiService,
                cancelToken,
                currentExceptionFactory ?? ExceptionFactory
            );

            // Completes once the exchange has finished; failures surface through the awaited
            // PerformExchange call.
            return ;
        }

    }
}
