/*
 * Wraps the media endpoints of an HTTP service as async methods: bulk delete, completing an
 * upload, creating, deleting, downloading a media file or its thumbnail, listing, and getting an
 * upload URL. Each method checks its required arguments for null and builds a relative path. It
 * copies the configured default headers, adds Accept, and then passes three pieces to
 * Configuration.ApiClient.PerformExchange: a request closure, an optional response-reading closure
 * and an error-mapping factory. Every per-call factory first maps the statuses and JSON error
 * bodies it knows and otherwise delegates to the instance ExceptionFactory. All calls also go
 * through the shared ResponseChecker. Results reach the caller through locals that the response
 * closure assigns before the method returns them.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Api {
  /// <summary>
  /// Represents a collection of functions to interact with the API endpoints
  /// </summary>
  
  public class MediaApi :  IMediaApi {
    /// <summary>
    /// Initial value only; the constructor replaces it with
    /// HttpConfiguration.DefaultExceptionFactory, and the ExceptionFactory property below is the
    /// only reader of this field.
    /// </summary>
    private HttpExceptionFactory _exceptionFactory = (response) => null;

    /// <summary>
    /// Initializes a new instance of the <see cref="MediaApi"/> class
    /// using Configuration object
    /// </summary>
    /// <param name="configuration">An instance of Configuration</param>
    /// <returns></returns>
    public MediaApi(HttpConfiguration configuration = null) {
      // A null argument falls back to HttpConfiguration.Default, so a parameterless new MediaApi()
      // still has a configuration to read BasePath, headers, ApiClient and AuthService from.
      if (configuration == null) {
        Configuration = HttpConfiguration.Default;
      }
      else {
        Configuration = configuration;
      }

      // Both hooks come from static HttpConfiguration members and can be replaced later through
      // the public setters. The per-call closures read these properties when a request runs rather
      // than capturing them here, so a replacement affects every call made after it.
      ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
      ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
    }

    /// <summary>
    /// Gets the base path of the API client.
    /// </summary>
    /// <value>The base path</value>
    public String GetBasePath() {
      // Reads through the Configuration property on each call, so it reflects a configuration
      // assigned through the setter after construction.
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
    /// <value>An ExceptionFactory for the api invokations</value>
    public HttpExceptionFactory ExceptionFactory {
      get {
        // Invoking a multicast delegate returns only the last target's result, so exceptions built
        // by earlier subscribers would be silently lost. The getter refuses that case outright
        // instead of picking one result.
        if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1) {
          throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
        }

        return _exceptionFactory;
      }
      // The setter does not validate. A multicast value is rejected only when the getter is next
      // read, which the per-call factories do when none of their own cases match a failed
      // response.
      set { _exceptionFactory = value; }
    }


    /// <summary>
    /// Gets or sets the ResponseChecker
    /// </summary>
    /// <value>A Checker for the api invokations</value>
    public Func<String, HttpResponseMessage, Boolean> ResponseChecker { get; set; }
    /// <summary>
    /// BulkDeleteMedia Delete the list of medias.
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="body"></param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    
    public async Task BulkDeleteMediaAsync(BulkDeleteMediasRequest body, CancellationToken cancelToken = default(CancellationToken)) {
      // verify the required parameter 'body' is set
      if (body == null) throw new HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->BulkDeleteMedia");

      // A fixed path with no id segment; what to remove travels in body, which the DELETEAsync
      // overload below sends with the request.
      var localVarPath = "media/remove";
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      // Copying DefaultHeader gives each call its own dictionary, so adding Accept does not change
      // the configuration's defaults. Dictionary.Add throws if the defaults already hold an Accept
      // key, so DefaultHeader must not contain one.
      Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarHttpContentTypes = new String[] {
            		"application/json"
        	};
      Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            var localVarHttpHeaderAccepts = new String[] {
            		"application/json"
        	};
      // SelectHeaderAccept chooses from the candidate list; when it yields null no Accept header
      // is added and the copied defaults are sent as they are.
      var accepts = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (accepts != null) localVarHeaderParams.Add("Accept", accepts);
      
      // Read from the configuration at call time and handed unchanged to PerformExchange; this
      // class does not inspect it.
      var authService = Configuration.AuthService;

      // The query list is null for this operation, and a null-conditional Count compared with 0
      // evaluates to false, so the path stays media/remove.
      if (localVarQueryParams?.Count > 0) {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
      }

      // The local function takes the HttpClient as a parameter, so the client comes from
      // PerformExchange rather than from this class. It captures localVarPath after the query step
      // above.
      async Task<HttpResponseMessage> HttpCall(HttpClient client) => await HttpClientExtension.DELETEAsync(client, localVarPath, body, cancelToken);
      // No success handler is supplied, so this method never reads a successful response body.
      Func<HttpClient, HttpResponseMessage, Task<Boolean>> HttpResponse = null;

      HttpExceptionFactory defaultExceptionFactory = null;

      // Per-call error mapping, tried in order. A 404 gets a fixed "Content not found" message
      // without reading the body. Any other JSON body is read as an Error. Anything else is handed
      // to the instance ExceptionFactory. Each result carries body as its operation parameter.
      defaultExceptionFactory = async response => {
        // Exception Case: UncaughtError - INTERNAL_SERVER_ERROR
        if (response.StatusCode == HttpStatusCode.NotFound)
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "body", body } },
                                      "Content not found");
        // The ContentType guard avoids dereferencing a missing content-type header. Lowercasing
        // MediaType normalises values such as Application/JSON before IsJsonMime checks them.
        if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "body", body } },
                                      error);
        }

        // Reading the property here, rather than a value captured earlier, runs the getter's
        // multicast check and picks up whatever factory is currently assigned.
        var exception = await ExceptionFactory(response);

        // The fallback factory knows nothing of this call, so body is attached afterwards as
        // OperationParameters. A result that is not an HttpApiException, including null, is
        // returned unchanged.
        if (exception is HttpApiException apiException) {
          apiException.OperationParameters =
            new Dictionary<string, object> { { "body", body } };
        }

        return exception;
      };


      // The lambda binds the operation name BulkDeleteMedia, so a single shared ResponseChecker
      // can tell operations apart. It reads the property each time it runs.
      await Configuration.ApiClient.PerformExchange(HttpCall,
                                                    response => ResponseChecker.Invoke("BulkDeleteMedia", response),
                                                    HttpResponse,
                                                    localVarQueryParams,
                                                    localVarHeaderParams,
                                                    authService,
                                                    cancelToken,
                                                    defaultExceptionFactory ?? ExceptionFactory);
    }

    /// <summary>
    /// CompleteMediaUpload Notify service that upload is done
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="mediaId"></param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    
    public async Task CompleteMediaUploadAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken)) {
      // verify the required parameter 'mediaId' is set
      if (mediaId == null) throw new HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->CompleteMediaUpload");

      // The id is concatenated as given: m42 gives media/m42/complete. An empty string passes the
      // null check and gives media//complete.
      var localVarPath = "media/" + mediaId + "/complete";
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarHttpContentTypes = new String[] {
            		"application/json"
        	};
      Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            var localVarHttpHeaderAccepts = new String[] {
            		"application/json"
        	};
      var accepts = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (accepts != null) localVarHeaderParams.Add("Accept", accepts);
      
      var authService = Configuration.AuthService;

      if (localVarQueryParams?.Count > 0) {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
      }

      // Sent as a GET; ResponseContentRead means the call returns only after the whole body has
      // been read into memory.
      async Task<HttpResponseMessage> HttpCall(HttpClient client) => await HttpClientExtension.GETAsync(client, localVarPath, cancelToken, HttpCompletionOption.ResponseContentRead);
      Func<HttpClient, HttpResponseMessage, Task<Boolean>> HttpResponse = null;

      HttpExceptionFactory defaultExceptionFactory = null;

      // The 400 and 403 branches read the body as an Error without the content-type test used in
      // the generic branch, so they expect an Error payload for those statuses.
      defaultExceptionFactory = async response => {
        // Exception Case: InvalidMedia - 400 & UncaughtError - INTERNAL_SERVER_ERROR
        if (response.StatusCode == HttpStatusCode.BadRequest) {
          // Built the same way as the other branches; only the status tested and this branch's
          // place in the order differ.
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId } },
                                      error);
        }
        // Exception Case: NotMediaOwner - 403 & UncaughtError - INTERNAL_SERVER_ERROR
        if (response.StatusCode == HttpStatusCode.Forbidden) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId } },
                                      error);
        }
        if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId } },
                                      error);
        }

        // Reached only for statuses other than 400 and 403 whose content type is missing or not
        // JSON. mediaId is then attached so the fallback exception carries the same parameter
        // context as the branches above.
        var exception = await ExceptionFactory(response);

        if (exception is HttpApiException apiException) {
          apiException.OperationParameters =
            new Dictionary<string, object> { { "mediaId", mediaId } };
        }

        return exception;
      };


      // The method returns no value, so its only outcomes are completing normally or throwing.
      await Configuration.ApiClient.PerformExchange(HttpCall,
                                                    response => ResponseChecker.Invoke("CompleteMediaUpload", response),
                                                    HttpResponse,
                                                    localVarQueryParams,
                                                    localVarHeaderParams,
                                                    authService,
                                                    cancelToken,
                                                    defaultExceptionFactory ?? ExceptionFactory);
    }

    /// <summary>
    /// CreateMedia Create an media.
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="body"></param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of CreateMediaResponse</returns>
    
    public async Task<CreateMediaResponse> CreateMediaAsync(CreateMediaRequest body, CancellationToken cancelToken = default(CancellationToken)) {
      // verify the required parameter 'body' is set
      if (body == null) throw new HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->CreateMedia");

      // Posts to the collection path; POSTAsync sends body, and the created record is read from
      // the response by the handler below.
      var localVarPath = "media";
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarHttpContentTypes = new String[] {
            		"application/json"
        	};
      Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            var localVarHttpHeaderAccepts = new String[] {
            		"application/json"
        	};
      var accepts = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (accepts != null) localVarHeaderParams.Add("Accept", accepts);
      
      var authService = Configuration.AuthService;

      if (localVarQueryParams?.Count > 0) {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
      }

      async Task<HttpResponseMessage> HttpCall(HttpClient client) => await HttpClientExtension.POSTAsync(client, localVarPath, body, cancelToken);
      // Assigned by the HttpResponse local function. It stays null if that handler is never
      // called, and the method then returns that null.
      CreateMediaResponse resultValue = null;
      // Deserializes the JSON body into CreateMediaResponse and returns true, as UploadMedia's
      // handler does. The streaming handlers in DownloadMediaOrThumbnail and ListMedia return
      // false instead.
      async Task<Boolean> HttpResponse(HttpClient client, HttpResponseMessage response) { 
        resultValue = await response.Content.ReadAsAsync<CreateMediaResponse>(cancelToken);
        return true;
      }

      HttpExceptionFactory defaultExceptionFactory = null;

      // Only 400 has a dedicated case here. Other JSON error bodies take the generic branch, and
      // the rest go to ExceptionFactory, each with body attached.
      defaultExceptionFactory = async response => {
        // Exception Case: InvalidMedia - INVALID_MIMETYPE
        if (response.StatusCode == HttpStatusCode.BadRequest) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "body", body } },
                                      error);
        }
        if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "body", body } },
                                      error);
        }

        var exception = await ExceptionFactory(response);

        if (exception is HttpApiException apiException) {
          apiException.OperationParameters =
            new Dictionary<string, object> { { "body", body } };
        }

        return exception;
      };


      await Configuration.ApiClient.PerformExchange(HttpCall,
                                                    response => ResponseChecker.Invoke("CreateMedia", response),
                                                    HttpResponse,
                                                    localVarQueryParams,
                                                    localVarHeaderParams,
                                                    authService,
                                                    cancelToken,
                                                    defaultExceptionFactory ?? ExceptionFactory);

      // Reached only after PerformExchange returns without throwing; the value is whatever the
      // success handler stored.
      return resultValue;
    }

    /// <summary>
    /// DeleteMedia Delete the media.
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="mediaId"></param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    
    public async Task DeleteMediaAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken)) {
      // verify the required parameter 'mediaId' is set
      if (mediaId == null) throw new HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->DeleteMedia");

      // This is the same path DownloadMediaOrThumbnail uses without its query; only the HTTP verb,
      // DELETE here and GET there, separates the two operations.
      var localVarPath = "media/" + mediaId;
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarHttpContentTypes = new String[] {
            		"application/json"
        	};
      Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            var localVarHttpHeaderAccepts = new String[] {
            		"application/json"
        	};
      var accepts = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (accepts != null) localVarHeaderParams.Add("Accept", accepts);
      
      var authService = Configuration.AuthService;

      if (localVarQueryParams?.Count > 0) {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
      }

      // This overload sends no body, unlike BulkDeleteMedia, which passes its request object to
      // DELETEAsync.
      async Task<HttpResponseMessage> HttpCall(HttpClient client) => await HttpClientExtension.DELETEAsync(client, localVarPath, cancelToken);
      Func<HttpClient, HttpResponseMessage, Task<Boolean>> HttpResponse = null;

      HttpExceptionFactory defaultExceptionFactory = null;

      // 403 is tested before 404, and both before the JSON check. A 403 is parsed as an Error,
      // while a 404, even with a JSON body, gets the fixed "Content not found" message instead of
      // a parsed Error.
      defaultExceptionFactory = async response => {
        // Exception Case: NotMediaOwner - 403 & UncaughtError - INTERNAL_SERVER_ERROR
        if (response.StatusCode == HttpStatusCode.Forbidden) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId } },
                                      error);
        }
        // Unlike the 403 branch, this one never touches the response content.
        if (response.StatusCode == HttpStatusCode.NotFound)
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId } },
                                      "Content not found");
        if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId } },
                                      error);
        }

        var exception = await ExceptionFactory(response);

        if (exception is HttpApiException apiException) {
          apiException.OperationParameters =
            new Dictionary<string, object> { { "mediaId", mediaId } };
        }

        return exception;
      };


      await Configuration.ApiClient.PerformExchange(HttpCall,
                                                    response => ResponseChecker.Invoke("DeleteMedia", response),
                                                    HttpResponse,
                                                    localVarQueryParams,
                                                    localVarHeaderParams,
                                                    authService,
                                                    cancelToken,
                                                    defaultExceptionFactory ?? ExceptionFactory);
    }

    /// <summary>
    /// DownloadMediaOrThumbnail Get the media object file or its thumbnail according to the flag value sent as a part of the request&amp;#39;s parameters
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="mediaId">Media ID of the media to be downloaded</param>
    /// <param name="thumbnail">If it is set as true, it will download the thumbnail of the media asset, else it will download the normal media. (optional, default to false)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of System.IO.Stream</returns>
    
    public async Task<IResponceStreamProvider> DownloadMediaOrThumbnailAsync(string mediaId, Boolean? thumbnail = null, CancellationToken cancelToken = default(CancellationToken)) {
      // verify the required parameter 'mediaId' is set
      if (mediaId == null) throw new HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->DownloadMediaOrThumbnail");

      // With thumbnail unset the request path is media/{mediaId}, the same one DeleteMediaAsync
      // sends a DELETE to.
      var localVarPath = "media/" + mediaId;
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarHttpContentTypes = new String[] {
            		"application/json"
        	};
      Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            var localVarHttpHeaderAccepts = new String[] {
            		"application/json"
        	};
      var accepts = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (accepts != null) localVarHeaderParams.Add("Accept", accepts);
      // A list is always created, but it changes the path only when thumbnail has a value. With
      // thumbnail null, Count is 0 and the path stays media/{mediaId}.
      localVarQueryParams = new List<KeyValuePair<string, string>>();
      // Only null is skipped, so thumbnail false is still sent. For mediaId m42 and thumbnail
      // true, the pairs are added here and GeneratePathAndQuery then combines them with media/m42.
      if (thumbnail != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "thumbnail", thumbnail)); // query parameter
      
      var authService = Configuration.AuthService;

      if (localVarQueryParams?.Count > 0) {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
      }

      // ResponseHeadersRead lets the call return once headers arrive and leaves the body
      // unbuffered, so the file can be read as a stream instead of being held in memory first.
      async Task<HttpResponseMessage> HttpCall(HttpClient client) => await HttpClientExtension.GETAsync(client, localVarPath, cancelToken, HttpCompletionOption.ResponseHeadersRead);
      IResponceStreamProvider resultValue = null;
      async Task<Boolean> HttpResponse(HttpClient client, HttpResponseMessage response) { 
        var _stream = await response.Content.ReadAsStreamAsync();
        // The client, response and ClientPool are passed along with the stream, so they stay
        // reachable by whoever reads from the provider after this method returns.
        resultValue = new HttpClientResponceStreamProvider(client, response, _stream, Configuration.ClientPool);
        // Returns false, whereas the handlers that fully read and deserialize their body return
        // true. The flag goes back to PerformExchange together with a client that the provider now
        // also references.
        return false;
      }

      HttpExceptionFactory defaultExceptionFactory = null;

      // A 400 returns a fixed message without reading the body, while 403 and 404 each read an
      // Error. Later checks run only for other statuses. Every branch attaches both mediaId and
      // thumbnail, and thumbnail may be null.
      defaultExceptionFactory = async response => {
        // Exception Case: InvalidFile - 400 & UncaughtError - INTERNAL_SERVER_ERROR & FileSizeMisMatch - 400
        if (response.StatusCode == HttpStatusCode.BadRequest)
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } },
                                      "Error AWS S3 - MEDIA_OBJECT_DOES_NOT_EXIST, MEDIA_OBJECT_DOES_NOT_UPLOADED, THUMBNAIL_DOES_NOT_EXIST, AWS_S3_SIGNED_URL_ERROR ");
        // Exception Case: AccessDenied - FIELD_UPLOADER_NOT_COMPLETED & UncaughtError - INTERNAL_SERVER_ERROR
        if (response.StatusCode == HttpStatusCode.Forbidden) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } },
                                      error);
        }
        // The body is read only after headers, because of ResponseHeadersRead, and it is still
        // available to this factory.
        if (response.StatusCode == HttpStatusCode.NotFound) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } },
                                      error);
        }
        if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } },
                                      error);
        }

        // The fallback path carries the same two parameters as the specific branches, set after
        // the factory returns.
        var exception = await ExceptionFactory(response);

        if (exception is HttpApiException apiException) {
          apiException.OperationParameters =
            new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } };
        }

        return exception;
      };


      await Configuration.ApiClient.PerformExchange(HttpCall,
                                                    response => ResponseChecker.Invoke("DownloadMediaOrThumbnail", response),
                                                    HttpResponse,
                                                    localVarQueryParams,
                                                    localVarHeaderParams,
                                                    authService,
                                                    cancelToken,
                                                    defaultExceptionFactory ?? ExceptionFactory);

      // Null only if the success handler never ran; otherwise the caller reads the open response
      // body through the provider.
      return resultValue;
    }

    /// <summary>
    /// ListMedia Fetch all the medias of the organization
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of System.IO.Stream</returns>
    
    public async Task<IResponceStreamProvider> ListMediaAsync(CancellationToken cancelToken = default(CancellationToken)) {
      // The path matches CreateMediaAsync; GET instead of POST selects listing. There are no
      // required parameters, so no null check comes first.
      var localVarPath = "media";
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarHttpContentTypes = new String[] {
            		"application/json"
        	};
      Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            var localVarHttpHeaderAccepts = new String[] {
            		"application/json"
        	};
      var accepts = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (accepts != null) localVarHeaderParams.Add("Accept", accepts);
      
      var authService = Configuration.AuthService;

      if (localVarQueryParams?.Count > 0) {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
      }

      // The listing is streamed like a download rather than deserialized, so the caller receives
      // the raw body through the provider and parses it itself.
      async Task<HttpResponseMessage> HttpCall(HttpClient client) => await HttpClientExtension.GETAsync(client, localVarPath, cancelToken, HttpCompletionOption.ResponseHeadersRead);
      IResponceStreamProvider resultValue = null;
      async Task<Boolean> HttpResponse(HttpClient client, HttpResponseMessage response) { 
        var _stream = await response.Content.ReadAsStreamAsync();
        resultValue = new HttpClientResponceStreamProvider(client, response, _stream, Configuration.ClientPool);
        return false;
      }

      HttpExceptionFactory defaultExceptionFactory = null;

      // No status-specific cases and no parameters. A JSON body becomes an exception carrying the
      // Error but no OperationParameters, and anything else is whatever ExceptionFactory returns.
      defaultExceptionFactory = async response => {
        // Exception Case: UncaughtError - INTERNAL_SERVER_ERROR
        if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      error);
        }

        // Returned without post-processing, since this operation has no arguments to attach.
        return await ExceptionFactory(response);
      };


      await Configuration.ApiClient.PerformExchange(HttpCall,
                                                    response => ResponseChecker.Invoke("ListMedia", response),
                                                    HttpResponse,
                                                    localVarQueryParams,
                                                    localVarHeaderParams,
                                                    authService,
                                                    cancelToken,
                                                    defaultExceptionFactory ?? ExceptionFactory);

      return resultValue;
    }

    /// <summary>
    /// UploadMedia Generates upload URL to upload media object or its thumbnail file according to the flag value sent as part of the request&amp;#39;s parameters. This URL should be used for uploading the file.
    /// </summary>
    /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
    /// <param name="mediaId">Media ID against which the object is uploaded</param>
    /// <param name="thumbnail">Flag for whether it is thumbnail file or main media file (optional, default to false)</param>
    /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
    /// <returns>Task of GetMediaURLResponse</returns>
    
    public async Task<GetMediaURLResponse> UploadMediaAsync(string mediaId, Boolean? thumbnail = null, CancellationToken cancelToken = default(CancellationToken)) {
      // verify the required parameter 'mediaId' is set
      if (mediaId == null) throw new HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->UploadMedia");

      // For mediaId m42 the base path is media/m42/upload; the optional thumbnail query is
      // appended below only when the flag is non-null.
      var localVarPath = "media/" + mediaId + "/upload";
      List<KeyValuePair<string, string>> localVarQueryParams = null;
      Dictionary<string, string> localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarHttpContentTypes = new String[] {
            		"application/json"
        	};
      Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            var localVarHttpHeaderAccepts = new String[] {
            		"application/json"
        	};
      var accepts = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
      if (accepts != null) localVarHeaderParams.Add("Accept", accepts);
      // Handled exactly as in DownloadMediaOrThumbnailAsync: null leaves the path bare, and true
      // or false becomes a query pair.
      localVarQueryParams = new List<KeyValuePair<string, string>>();
      if (thumbnail != null) localVarQueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "thumbnail", thumbnail)); // query parameter
      
      var authService = Configuration.AuthService;

      if (localVarQueryParams?.Count > 0) {
        localVarPath = Configuration.ApiClient.GeneratePathAndQuery(localVarPath, localVarQueryParams);
      }

      // GET with ResponseContentRead, so the JSON reply is fully buffered before HttpResponse
      // deserializes it.
      async Task<HttpResponseMessage> HttpCall(HttpClient client) => await HttpClientExtension.GETAsync(client, localVarPath, cancelToken, HttpCompletionOption.ResponseContentRead);
      GetMediaURLResponse resultValue = null;
      async Task<Boolean> HttpResponse(HttpClient client, HttpResponseMessage response) { 
        // Returns true like CreateMedia's handler; the deserialized object is kept in resultValue
        // until PerformExchange completes and the method returns it.
        resultValue = await response.Content.ReadAsAsync<GetMediaURLResponse>(cancelToken);
        return true;
      }

      HttpExceptionFactory defaultExceptionFactory = null;

      // 400 and 403 read an Error directly, the JSON branch covers other statuses that have a JSON
      // body, and ExceptionFactory handles the rest. Each result carries mediaId and thumbnail.
      defaultExceptionFactory = async response => {
        // Exception Case: UnallowedFileUpload - 400 & UncaughtError - INTERNAL_SERVER_ERROR
        if (response.StatusCode == HttpStatusCode.BadRequest) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } },
                                      error);
        }
        // Exception Case: NotMediaOwner - 403 & UncaughtError - INTERNAL_SERVER_ERROR
        if (response.StatusCode == HttpStatusCode.Forbidden) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } },
                                      error);
        }
        if (response.Content.Headers.ContentType != null &&
            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
          var error = await response.Content.ReadAsAsync
                              <Sync.JALTALOR.AlbumWalkGallery.Model.Error>(cancelToken);
          return new HttpApiException((Int32) response.StatusCode,
                                      $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                      new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } },
                                      error);
        }

        var exception = await ExceptionFactory(response);

        if (exception is HttpApiException apiException) {
          apiException.OperationParameters =
            new Dictionary<string, object> { { "mediaId", mediaId }, { "thumbnail", thumbnail } };
        }

        return exception;
      };


      await Configuration.ApiClient.PerformExchange(HttpCall,
                                                    response => ResponseChecker.Invoke("UploadMedia", response),
                                                    HttpResponse,
                                                    localVarQueryParams,
                                                    localVarHeaderParams,
                                                    authService,
                                                    cancelToken,
                                                    defaultExceptionFactory ?? ExceptionFactory);

      return resultValue;
    }
  }
}
