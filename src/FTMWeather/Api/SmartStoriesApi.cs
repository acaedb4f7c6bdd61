using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.FTMWeather.Client;
using Sync.JALTALOR.FTMWeather.Model;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.FTMWeather.Api
{
  /// <summary>
  /// Represents a collection of functions to interact with the API endpoints
  /// </summary>
  public class SmartStoriesApi : ISmartStoriesApi
  {
    /// <summary>
    /// The field starts as a delegate that yields no exception, so the getter's null check holds
    /// only if a caller assigns null.
    /// </summary>
    private HttpExceptionFactory _exceptionFactory = (response) => null;

    /// <summary>
    /// Initializes a new instance of the <see cref="SmartStoriesApi"/> class
    /// using Configuration object, default configuration object will be used if it set to null
    /// </summary>
    /// <param name="configuration"></param>
    public SmartStoriesApi(HttpConfiguration configuration = null)
    {
      if (configuration == null)
        this.Configuration = HttpConfiguration.Default;
      else
        this.Configuration = configuration;

      ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
      ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
    }

    /// <summary>
    ///  Gets the base path of API client.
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

    public HttpExceptionFactory ExceptionFactory
    {
      get
      {
        // A multicast delegate would run every handler and keep only the last result, so more than
        // one target is rejected on read rather than on assignment.
        if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
          throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
        return _exceptionFactory;
      }
      set { _exceptionFactory = value; }
    }

    public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="body"></param>
    /// <returns>GetSmartStoriesResponse</returns>
    public async System.Threading.Tasks.Task<GetSmartStoriesResponse> SmartStoriesAsync(GetSmartStoriesRequest body, CancellationToken cancelToken = default(CancellationToken))
    {
      // verify the required parameter 'body' is set
      if (body == null)
        throw new HttpApiException(400, "Missing required parameter 'body' when calling SmartStoriesApi->SmartStories");

      var localVarPath = "smart-stories";
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      // Copying the configured default headers keeps the Accept entry added below out of the
      // shared configuration dictionary.
      var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);

      // authentication (BearerAuth) required

      // HTTP header 'Content-Type'
      string[] localVarHttpContentTypes = new string[] {
                "application/json"
            };
      string localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

      // HTTP header 'Accept'
      string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
      string localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (localVarHttpHeaderAccept != null)
        localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

      IAuthService authSrv = Configuration.AuthService;

      // make the HTTP request
      if (localVarQueryParams?.Count > 0)
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery("smart-stories", localVarQueryParams);
      
      // The delegate captures the final path and the body, so every retry resends the same request
      // through whichever pooled client the exchange hands in.
      Func<HttpClient, Task<HttpResponseMessage>> sendAction = client => client.POSTAsync(localVarPath, body, cancelToken);

      GetSmartStoriesResponse resultValue = null;

      // Returning true tells PerformExchange it may dispose the response and free the client once
      // the body has been read into resultValue.
      Func<HttpClient, HttpResponseMessage, Task<bool>> processResponce = async (client, response) =>
      {
        resultValue = await response.Content.ReadAsAsync<GetSmartStoriesResponse>(cancelToken);
        return true;
      };
      HttpExceptionFactory exceptionFactory = null;
      // Error bodies are read as Error whenever the reply is 400 or carries a JSON media type; any
      // other reply falls back to the configurable factory.
      exceptionFactory = async response =>
      {
        // if that errors are described by swagger
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
          var err = await response.Content.ReadAsAsync<Error>(cancelToken);
          var operationParameters = new Dictionary<string, object>();
          operationParameters["body"] = body;
          return new HttpApiException((int)response.StatusCode,
                                   $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                   operationParameters,
                                   err);
        }

        if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
        {
          // if content is json and it not described by swagger
          // return service error with fields from swagger description
          var err = await response.Content.ReadAsAsync<Error>(cancelToken);
          var operationParameters = new Dictionary<string, object>();
          operationParameters["body"] = body;
          return new HttpApiException((int)response.StatusCode,
                                   $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                   operationParameters,
                                   err);
        }
        // This calls the property, so a multicast factory throws InvalidOperationException here,
        // while the exchange is already failing.
        var ex = await ExceptionFactory(response);
        if (ex is HttpApiException apiEx)
        {
          // optional text message from custom Exception factory
          // that can contain all available information
          var operationParameters = new Dictionary<string, object>();
          operationParameters["body"] = body;
          // The request body is attached so the caller can see which input produced the failure.
          apiEx.OperationParameters = operationParameters;
        }
        return ex;
      };

      // The local factory is never null at this point, so the fallback to ExceptionFactory is not
      // taken here.
      await Configuration.ApiClient.PerformExchange(sendAction,
                                                     response => ResponseChecker("SmartStories", response),
                                                     processResponce,
                                                     localVarQueryParams,
                                                     localVarHeaderParams,
                                                     authSrv,
                                                     cancelToken,
                                                     exceptionFactory ?? ExceptionFactory);

      // Stays null when the checker accepts the reply and processing does not set it.
      return resultValue;
    }

  }
}
