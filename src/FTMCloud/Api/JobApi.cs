using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.FTMCloud.Api
{
  /// <summary>
  /// Represents a collection of functions to interact with the API endpoints
  /// </summary>
  public class JobApi : IJobApi
  {
    /// <summary>
    /// Placeholder that yields no exception for any response. The constructor always replaces it
    /// with HttpConfiguration.DefaultExceptionFactory.
    /// </summary>
    private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

    /// <summary>
    /// Initializes a new instance of the <see cref="JobApi"/> class
    /// using Configuration object
    /// </summary>
    /// <param name="configuration">An instance of Configuration</param>
    /// <returns></returns>
    public JobApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration= null)
    {
      // A null argument falls back to HttpConfiguration.Default, so a parameterless JobApi uses
      // whatever that static configuration holds.
      if (configuration == null) // use the default one in Configuration
        this.Configuration = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default;
      else
        this.Configuration = configuration;

      // Every call invokes this checker through ResponseChecker.Invoke with no null check, so it
      // must stay non-null.
      this.ResponseChecker = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.DefaultResponseCheckerMethod;
      this.ExceptionFactory = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.DefaultExceptionFactory;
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
    /// Provides a factory method hook for the creation of exceptions.
    /// </summary>
    public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
    {
      get
      {
        // A multicast delegate would run every factory but hand back only the last one's
        // exception, so more than one target is refused here rather than silently losing results.
        if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
        {
          throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
        }
        return _exceptionFactory;
      }
      // Null is accepted here, but the per-call factories call Invoke on this value without a null
      // check, so it must be non-null whenever an error response arrives without a JSON body.
      set { _exceptionFactory = value; }
    }

    /// <summary>
    /// Used to slightly modify the response processing behavior for a single request.
    /// This delegation method allows checking the response details before the exception is processed.
    /// It is useful e.g. for ignoring particular responses.
    /// For example if you don't want to throw an exception on `401 Unauthorized` responses,
    /// then, you can use this method and return `false` if the status code is `401`. otherwise return `true` to continue 
    /// the standard response-processing pipeline, and the response status code will be handled.
    /// </summary>
    public Func<string, System.Net.Http.HttpResponseMessage, bool> ResponseChecker { get; set; }

    /// <summary>
    /// Cancel a sync job. Invoke when an error occurred in the middle of synchronization process This action closes the sync job and reverts back any committed data for the current sync session.
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="jobID">Unique job identifier</param>
    /// <param name="syncId">Unique sync identifier (optional)</param>
    /// <param name="errorCode">Error code to be saved in job&#x27;s sync history</param>
    /// <returns>Task of JobCancelResponse</returns>
    public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.JobCancelResponse> CancelSyncJobAsync(string jobID, string syncId = null, string errorCode = null, CancellationToken cancelToken = default(CancellationToken))
    {
      // verify the required parameter 'jobID' is set
      if (jobID == null)
        throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->CancelSyncJob");

      // The jobID is inserted as given; only null is rejected. For example, "42" gives
      // "jobs/42/cancel".
      var localVarPath = "jobs/" + jobID + "/cancel";
      // query params

      List<KeyValuePair<String, String>> localVarQueryParams = null;
     // This copies the default headers, so adding Accept below never changes
     // Configuration.DefaultHeader. Dictionary.Add throws ArgumentException if the defaults
     // already contain an "Accept" key.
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

      localVarQueryParams = new List<KeyValuePair<String, String>>(); 
      // Null optional values are left out of the query entirely rather than sent empty.
      if (syncId != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId)); // query parameter
      if (errorCode != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "errorCode", errorCode)); // query parameter

      var authService = this.Configuration.AuthService;

      // The path is rebuilt from the bare route only when a query parameter exists. With no syncId
      // or errorCode, the request goes to "jobs/{jobID}/cancel" unchanged.
      if (localVarQueryParams?.Count > 0)
      {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery("jobs/" + jobID + "/cancel", localVarQueryParams);
      }

      // A 5-minute limit is linked with the caller's token, so either one cancels the request. The
      // sources are created inside the lambda, so each time the delegate runs it gets a fresh
      // 5-minute window.
      Func<HttpClient, Task<HttpResponseMessage>> fetchApi = async client =>
      {
        CancellationToken token = cancelToken;
        using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
        {
          token = linkedCts.Token;

          try
          {
            return await client.POSTAsync(localVarPath, token);
          }
          catch (OperationCanceledException ex)
          {
            // If the caller's token fired, this rethrows as a cancellation tied to that token. If
            // it did not, the original exception is rethrown, and that is how the 5-minute timeout
            // reaches the caller.
            cancelToken.ThrowIfCancellationRequested();

            throw;
          }
        }
      };

      Sync.JALTALOR.FTMCloud.Model.JobCancelResponse resultValue = null;
      // The result comes back through the captured resultValue. If this handler never runs, the
      // method returns null.
      Func<HttpClient, HttpResponseMessage, Task<bool>> responseHandler = async (client, response) =>
      {

        // The body is read with the caller's token only, so the 5-minute limit does not cover
        // deserialising the response.
        resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.JobCancelResponse>(cancelToken);
        return true;
      };

      Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
      exceptionFactory = async (response) =>
      {
        // An error body marked as JSON is parsed as Error and attached together with this call's
        // arguments. ToLower makes the media-type check case-insensitive. A missing Content-Type
        // falls through to the configured factory.
        if (response.Content.Headers.ContentType is System.Net.Http.Headers.MediaTypeHeaderValue contentType && HttpApiClient.IsJsonMime(
contentType.MediaType.ToLower()))
        {
          return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            new Dictionary<string, object>
                            {
                              { "jobID", jobID },
                              { "syncId", syncId },
                              { "errorCode", errorCode }
                            },
                            await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken)
                          );
        }

        // The ExceptionFactory getter throws InvalidOperationException if a multicast delegate was
        // assigned. A null result from the configured factory is passed on as null.
        var exception = await this.ExceptionFactory.Invoke(response);
        // Use exception factory from the configuration if the sub-factory returns null
        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
        {
          // This replaces any OperationParameters the configured factory set, so the exception
          // always carries this call's arguments.
          apiException.OperationParameters = new Dictionary<string, object>
                { { "jobID", jobID },
                  { "syncId", syncId },
                  { "errorCode", errorCode }};
        }
        return exception;
      };

      // The operation name lets a single shared ResponseChecker tell the calls apart, for example
      // to ignore a status for "CancelSyncJob" only.
      await this.Configuration.ApiClient.PerformExchange(fetchApi, response => ResponseChecker.Invoke("CancelSyncJob", response), responseHandler, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? this.ExceptionFactory);
      return resultValue;
    }

    /// <summary>
    /// Commit data sync session. Indicate data transfer is complete for the provided sync session ID, which commits data to main data base. This is usually when the complete sync completed.
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="jobID">Unique job identifier</param>
    /// <param name="syncId">Unique sync identifier (optional)</param>
    /// <returns>Task of JobChangeStatusResponse</returns>
    public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.JobChangeStatusResponse> CommitSyncJobAsync(string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
    {
      // verify the required parameter 'jobID' is set
      if (jobID == null)
        throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->CommitSyncJob");

      // The commit route takes no body; only syncId travels, in the query.
      var localVarPath = "jobs/" + jobID + "/commit";
      // query params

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

      localVarQueryParams = new List<KeyValuePair<String, String>>(); 
      if (syncId != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId)); // query parameter

      var authService = this.Configuration.AuthService;

      if (localVarQueryParams?.Count > 0)
      {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery("jobs/" + jobID + "/commit", localVarQueryParams);
      }

      Func<HttpClient, Task<HttpResponseMessage>> fetchApi = async client =>
      {
        CancellationToken token = cancelToken;
        using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
        {
          token = linkedCts.Token;

          try
          {
            return await client.POSTAsync(localVarPath, token);
          }
          catch (OperationCanceledException ex)
          {
            cancelToken.ThrowIfCancellationRequested();

            throw;
          }
        }
      };

      Sync.JALTALOR.FTMCloud.Model.JobChangeStatusResponse resultValue = null;
      Func<HttpClient, HttpResponseMessage, Task<bool>> responseHandler = async (client, response) =>
      {

        // As in CancelSyncJobAsync, a response that never reaches this handler leaves the result
        // null.
        resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.JobChangeStatusResponse>(cancelToken);
        return true;
      };

      Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
      exceptionFactory = async (response) =>
      {
        // 408 and 422 are checked before the content type, so their bodies are always parsed as
        // Error, even when the response is not labelled JSON.
        if (response.StatusCode == HttpStatusCode.RequestTimeout)
        {
          return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            new Dictionary<string, object>
                            {
                              { "jobID", jobID },
                              { "syncId", syncId }
                            },
                            await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken)
                          );
        }

        // .NET Framework 4.8 has no named HttpStatusCode member for 422, so the number is cast.
        if (response.StatusCode == (System.Net.HttpStatusCode)422)
        {
          return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            new Dictionary<string, object>
                            {
                              { "jobID", jobID },
                              { "syncId", syncId }
                            },
                            await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken)
                          );
        }

        // For any other status, the Error body is parsed only when the response declares a JSON
        // media type.
        if (response.Content.Headers.ContentType is System.Net.Http.Headers.MediaTypeHeaderValue contentType && HttpApiClient.IsJsonMime(
contentType.MediaType.ToLower()))
        {
          return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            new Dictionary<string, object>
                            {
                              { "jobID", jobID },
                              { "syncId", syncId }
                            },
                            await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken)
                          );
        }

        var exception = await this.ExceptionFactory.Invoke(response);
        // Use exception factory from the configuration if the sub-factory returns null
        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
        {
          apiException.OperationParameters = new Dictionary<string, object>
                { { "jobID", jobID },
                  { "syncId", syncId }};
        }
        return exception;
      };

      await this.Configuration.ApiClient.PerformExchange(fetchApi, response => ResponseChecker.Invoke("CommitSyncJob", response), responseHandler, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? this.ExceptionFactory);
      return resultValue;
    }

    /// <summary>
    /// Continue Job session Continue job sync session, must be called from time to time to ensure the session does not expire/time-out (if service times-out by time set in config, it will rollback all committed data for the current job session)
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="jobID">Unique job identifier</param>
    /// <param name="syncId">Unique sync identifier (optional)</param>
    /// <returns>Task of void</returns>
    public async System.Threading.Tasks.Task ContinueJobAsync(string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
    {
      // verify the required parameter 'jobID' is set
      if (jobID == null)
        throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->ContinueJob");

      // This must be called periodically. According to the summary, the service rolls back
      // committed data for the job session if it times out.
      var localVarPath = "jobs/" + jobID + "/keep-alive";
      // query params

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

      localVarQueryParams = new List<KeyValuePair<String, String>>(); 
      if (syncId != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId)); // query parameter

      var authService = this.Configuration.AuthService;

      if (localVarQueryParams?.Count > 0)
      {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery("jobs/" + jobID + "/keep-alive", localVarQueryParams);
      }

      Func<HttpClient, Task<HttpResponseMessage>> fetchApi = async client =>
      {
        CancellationToken token = cancelToken;
        using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
        {
          token = linkedCts.Token;

          try
          {
            return await client.POSTAsync(localVarPath, token);
          }
          catch (OperationCanceledException ex)
          {
            cancelToken.ThrowIfCancellationRequested();

            throw;
          }
        }
      };

      // The keep-alive returns no body, so there is no handler and no result value.
      Func<HttpClient, HttpResponseMessage, Task<bool>> responseHandler = null; // void response and the exception handler for void response

      Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
      exceptionFactory = async (response) =>
      {
        if (response.Content.Headers.ContentType is System.Net.Http.Headers.MediaTypeHeaderValue contentType && HttpApiClient.IsJsonMime(
contentType.MediaType.ToLower()))
        {
          return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            new Dictionary<string, object>
                            {
                              { "jobID", jobID },
                              { "syncId", syncId }
                            },
                            await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken)
                          );
        }

        var exception = await this.ExceptionFactory.Invoke(response);
        // Use exception factory from the configuration if the sub-factory returns null
        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
        {
          apiException.OperationParameters = new Dictionary<string, object>
                { { "jobID", jobID },
                  { "syncId", syncId }};
        }
        return exception;
      };

      // Success yields nothing. Failure surfaces only through the exception factory.
      await this.Configuration.ApiClient.PerformExchange(fetchApi, response => ResponseChecker.Invoke("ContinueJob", response), responseHandler, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? this.ExceptionFactory);
    }

    /// <summary>
    /// Get the status of a sync job.
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="jobID">Unique job identifier</param>
    /// <param name="syncId">Unique sync identifier (optional)</param>
    /// <returns>Task of JobStatusResponse</returns>
    public async System.Threading.Tasks.Task<Sync.JALTALOR.FTMCloud.Model.JobStatusResponse> GetJobStatusAsync(string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
    {
      // verify the required parameter 'jobID' is set
      if (jobID == null)
        throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->GetJobStatus");

      // The route is kept separate from requestPath so the query can be appended to the bare
      // route, not to a path that may already carry one.
      var statusPath = "jobs/" + jobID + "/status";
      var requestPath = statusPath;

      var queryParams = new List<KeyValuePair<String, String>>();
      var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

      this.Configuration.ApiClient.SelectHeaderContentType(new String[] { "application/json" });

      String acceptHeader = this.Configuration.ApiClient.SelectHeaderAccept(new String[] { "application/json" });
      if (acceptHeader != null)
        headerParams.Add("Accept", acceptHeader);

      if (syncId != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId)); // query parameter

      var authService = this.Configuration.AuthService;

      // With no syncId, requestPath stays equal to statusPath.
      if (queryParams.Count > 0)
      {
        requestPath = Configuration.ApiClient.GeneratePathAndQuery(statusPath, queryParams);
      }

      Func<HttpClient, Task<HttpResponseMessage>> fetchApi = async client =>
      {
        using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
        {
          try
          {
            // ResponseContentRead asks for the body to be buffered before the response is
            // returned, so the linked 5-minute limit also covers downloading the status body.
            return await client.GETAsync(requestPath, linkedCts.Token, HttpCompletionOption.ResponseContentRead);
          }
          catch (OperationCanceledException)
          {
            // Same rule as in the POST calls: caller cancellation is reported against the caller's
            // token, and the timeout is rethrown unchanged.
            cancelToken.ThrowIfCancellationRequested();

            throw;
          }
        }
      };

      Sync.JALTALOR.FTMCloud.Model.JobStatusResponse status = null;
      Func<HttpClient, HttpResponseMessage, Task<bool>> responseHandler = async (client, response) =>
      {
        // Deserialising uses the caller's token only; the 5-minute limit has already ended by this
        // point.
        status = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.JobStatusResponse>(cancelToken);
        return true;
      };

      Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = async (response) =>
      {
        var contentType = response.Content.Headers.ContentType;
        // A null Content-Type skips JSON parsing and defers to the configured factory.
        if (contentType != null && HttpApiClient.IsJsonMime(contentType.MediaType.ToLower()))
        {
          var error = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
          var parameters = new Dictionary<string, object>
          {
            { "jobID", jobID },
            { "syncId", syncId }
          };
          return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            parameters,
                            error);
        }

        // If the configured factory returns something other than HttpApiException, it is passed on
        // without parameters.
        var exception = await this.ExceptionFactory.Invoke(response);
        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
        {
          apiException.OperationParameters = new Dictionary<string, object>
          {
            { "jobID", jobID },
            { "syncId", syncId }
          };
        }
        return exception;
      };

      await this.Configuration.ApiClient.PerformExchange(fetchApi, response => ResponseChecker.Invoke("GetJobStatus", response), responseHandler, queryParams, headerParams, authService, cancelToken, exceptionFactory ?? this.ExceptionFactory);
      return status;
    }

    /// <summary>
    /// Send job-processing log messages Method for sending client-side log messages to Live-Sync service log. This method allows client module to record sync-job related log messages on the cloud-layer and make it available for troubleshooting and monitoring
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="jobID">Unique job identifier</param>
    /// <param name="clientSideError"></param>
    /// <param name="syncId">Unique sync identifier (optional)</param>
    /// <returns>Task of void</returns>
    public async System.Threading.Tasks.Task SubmitJobsLogAsync(string jobID, Sync.JALTALOR.FTMCloud.Model.JobSubmitLogRequest clientSideError, string syncId = null, CancellationToken cancelToken = default(CancellationToken))
    {
      // verify the required parameter 'jobID' is set
      if (jobID == null)
        throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling JobApi->SubmitJobsLog");
      
      // verify the required parameter 'clientSideError' is set
      if (clientSideError == null)
        throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'clientSideError' when calling JobApi->SubmitJobsLog");

      // clientSideError is sent as the request body, and syncId, if given, goes in the query.
      var localVarPath = "jobs/" + jobID + "/submitLog";
      // query params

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

      localVarQueryParams = new List<KeyValuePair<String, String>>(); 
      if (syncId != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "syncId", syncId)); // query parameter

      var authService = this.Configuration.AuthService;

      if (localVarQueryParams?.Count > 0)
      {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery("jobs/" + jobID + "/submitLog", localVarQueryParams);
      }

      Func<HttpClient, Task<HttpResponseMessage>> fetchApi = async client =>
      {
        CancellationToken token = cancelToken;
        using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
        {
          token = linkedCts.Token;

          try
          {
            // The log request object is posted as the body; unlike the other POST calls, this one
            // carries content.
            return await client.POSTAsync(localVarPath, clientSideError, token);
          }
          catch (OperationCanceledException ex)
          {
            cancelToken.ThrowIfCancellationRequested();

            throw;
          }
        }
      };

      Func<HttpClient, HttpResponseMessage, Task<bool>> responseHandler = null; // void response and the exception handler for void response

      Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory exceptionFactory = null;
      exceptionFactory = async (response) =>
      {
        if (response.Content.Headers.ContentType is System.Net.Http.Headers.MediaTypeHeaderValue contentType && HttpApiClient.IsJsonMime(
contentType.MediaType.ToLower()))
        {
          return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode,
                            string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),
                            new Dictionary<string, object>
                            {
                              { "jobID", jobID },
                              { "clientSideError", clientSideError },
                              { "syncId", syncId }
                            },
                            await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken)
                          );
        }

        var exception = await this.ExceptionFactory.Invoke(response);
        // Use exception factory from the configuration if the sub-factory returns null
        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException apiException)
        {
          // This overwrites the configured factory's parameters with this call's three arguments,
          // including the log request object.
          apiException.OperationParameters = new Dictionary<string, object>
                { { "jobID", jobID },
                  { "clientSideError", clientSideError },
                  { "syncId", syncId }};
        }
        return exception;
      };

      // There is no response handler, so a successful submission returns nothing, and errors
      // surface only as exceptions from the factory.
      await this.Configuration.ApiClient.PerformExchange(fetchApi, response => ResponseChecker.Invoke("SubmitJobsLog", response), responseHandler, localVarQueryParams, localVarHeaderParams, authService, cancelToken, exceptionFactory ?? this.ExceptionFactory);
    }
  }
}
