/*
 * Wraps the media endpoints of an HTTP service, covering deleting, downloading, listing,
 * describing, sizing and uploading media for jobs and documents. Each method first rejects missing
 * required arguments with a 400 HttpApiException. It then builds a relative path, copies the
 * configured default headers and adds Accept. Finally it hands
 * Configuration.ApiClient.PerformExchange a request delegate, a ResponseChecker call tagged with
 * the operation name, an optional success handler and an error-mapping delegate. Success handlers
 * either deserialize the body into a model or wrap the still-open response stream in a provider.
 * Error delegates turn failed responses into HttpApiException objects carrying the call's
 * arguments, falling back to ExceptionFactory for anything else.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Holds one Configuration, one ResponseChecker and one ExceptionFactory per instance, and
    /// every operation reads them when it runs. Replacing any of them after construction therefore
    /// changes how later calls build headers, authenticate and map errors.
    /// </summary>
    public class MediaApi : IMediaApi
    {
        /// <summary>
        /// A null configuration falls back to the shared HttpConfiguration.Default. Instances
        /// created without an argument therefore share that object's base path, default headers,
        /// ApiClient, AuthService and ClientPool.
        /// </summary>
        public MediaApi(Sync.JALTALOR.FTMCloud.Client.HttpConfiguration configuration = null)
        {
            if (configuration == null)
                this.Configuration = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Each operation passes every response through this checker together with its own
            // operation name, such as "DeleteMediaFile". A single replacement delegate can
            // therefore tell the operations apart by that string.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            // Overwrites the field initializer's null-returning lambda. Error delegates that match
            // neither a listed status nor a JSON body therefore consult the configuration's
            // default factory.
            this.ExceptionFactory = Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads Configuration at call time, so the result follows any configuration assigned
            // after construction.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the HttpConfiguration</value>
        public Sync.JALTALOR.FTMCloud.Client.HttpConfiguration Configuration { get; set; }

        /// <summary>
        /// Backing store for ExceptionFactory. Its initial lambda returns null for any response,
        /// but the constructor replaces it before any operation can run.
        /// </summary>
        private HttpExceptionFactory _exceptionFactory = (response) => null;
        /// <summary>
        /// Error delegates below await the single value this factory produces. A combined delegate
        /// would only yield its last target's result, so the getter refuses multicast delegates
        /// rather than silently dropping the other targets.
        /// </summary>
        public HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // A null factory passes this check and is returned as null; only a delegate with
                // two or more targets throws.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set
            {
                _exceptionFactory = value;
            }
        }

        /// <summary>
        /// Receives the operation name and the raw HttpResponseMessage. Each operation invokes it
        /// inside a lambda that reads this property when the lambda runs, so reassigning it also
        /// affects exchanges already in progress.
        /// </summary>
        public Func<String, HttpResponseMessage, Boolean> ResponseChecker { get; set; }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Numeric ID of the job</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        public async System.Threading.Tasks.Task DeleteMediaFileAsync(String jobID, long mediaId, int typeId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling MediaApi->DeleteMediaFile");

            // The type id comes before the media id in the route. For example, jobID "42", typeId
            // 3 and mediaId 1001 give "jobs/42/media/3/1001".
            var localVarPath = String.Format("jobs/{0}/media/{1}/{2}", jobID, typeId, mediaId);
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            // Copying DefaultHeader into a new dictionary keeps the Accept header added below out
            // of the shared configuration. Because Dictionary.Add is used, an "Accept" key already
            // present in the defaults makes that Add throw ArgumentException.
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // authentication (bearer) required

            // to determine the Content-Type header

            String[] httpContentTypes = new String[] {
                "application/json"
            };
            String httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header

            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            // Accept is added only when SelectHeaderAccept returns a value; a null result leaves
            // the request without an explicit Accept header.
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);
            // The auth service is read once into a local and passed into the exchange. A later
            // change to Configuration.AuthService therefore does not affect this call.
            var authService = Configuration.AuthService;
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(String.Format("jobs/{0}/media/{1}/{2}", jobID, typeId, mediaId), localVarQueryParams);

            // The success handler argument is null because a delete returns no value and reads no
            // body on success. The trailing true and null are the retry flag and the
            // stream-rebuild callback, which only the provider-based upload fills in.
            await Configuration.ApiClient.PerformExchange(async (client) => { return await client.DELETEAsync(localVarPath, cancelToken); }, 
                (response) => { return ResponseChecker("DeleteMediaFile", response); },
                null,
                localVarQueryParams, localVarHeaderParams, authService, cancelToken,
                async (response) =>
                {
                    // A 400 response is parsed as the Error model before any content-type check. A
                    // Bad Request body is therefore read as Error even when its Content-Type
                    // header is missing or not JSON.
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                        // The call's arguments travel with the exception as OperationParameters,
                        // so a handler can tell which job, type and media the failure concerned.
                        var operationParameters = new Dictionary<string, dynamic>() { { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId } };
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            operationParameters,
                            content);
                    }

                    // Any other failing status whose media type is JSON also yields an Error-model
                    // exception. ToLower makes the media type comparison case-insensitive, so
                    // "Application/JSON" matches as well.
                    if (response.Content.Headers.ContentType != null &&
                        HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                        var operationParameters = new Dictionary<string, dynamic>() { { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId } };
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            operationParameters,
                            content);
                    }

                    // Responses that are neither 400 nor JSON fall through to ExceptionFactory.
                    // Arguments are attached only when it returns an HttpApiException; any other
                    // exception type, or null, is returned unchanged.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException)
                    {
                        var operationParameters = new Dictionary<string, dynamic>() { { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId } };
                        (exception as HttpApiException).OperationParameters = operationParameters;
                    }
                    return exception;
                },
                true,
                null);
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">SyncID of the job</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>HttpClientResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<Sync.JALTALOR.Services.GeneralClient.IResponceStreamProvider> DownloadMediaAsync(String syncId, long mediaId, int typeId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->DownloadMedia");

            // Downloads use the documents route keyed by syncId rather than a job ID, again with
            // typeId before mediaId. For example, syncId "S1", typeId 2 and mediaId 7 give
            // "documents/S1/media/2/7".
            var localVarPath = String.Format("documents/{0}/media/{1}/{2}", syncId, typeId, mediaId);
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // authentication (bearer) required

            // to determine the Content-Type header

            String[] httpContentTypes = new String[] {
                "application/json"
            };
            String httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header

            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);
            var authService = Configuration.AuthService;
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(String.Format("documents/{0}/media/{1}/{2}", syncId, typeId, mediaId), localVarQueryParams);

            // Stays null unless the success handler runs, so the method returns null when the
            // exchange completes without invoking it.
            IResponceStreamProvider resultValue = null;

            // Passing ResponseHeadersRead lets the request complete once headers arrive, without
            // buffering the media body first. The body can therefore be handed on as a live stream
            // instead of being held in memory.
            await Configuration.ApiClient.PerformExchange(async (client) => { return await client.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseHeadersRead); },
                (response) => {   return ResponseChecker("DownloadMedia", response); },
                async (client, response) =>
                 {
                     // The open response stream is passed to HttpClientResponceStreamProvider
                     // together with the client, the response and Configuration.ClientPool.
                     // Callers read the media through that provider rather than receiving bytes.
                     var responseStream = await response.Content.ReadAsStreamAsync();
                     resultValue = new HttpClientResponceStreamProvider(client, response, responseStream, Configuration.ClientPool);
                     // Returns false, whereas the handlers that deserialize a body return true.
                     // Here the body is still unread and has been given to the provider.
                     return false;
                 },
                localVarQueryParams, localVarHeaderParams, authService, cancelToken,
                async (response) =>
                {
                    // A 404 becomes an HttpApiException with the fixed text "Content not found" in
                    // place of a parsed body, so the content of a not-found response is never
                    // read.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId }, { "mediaId", mediaId }, { "typeId", typeId } };
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            operationParameters,
                            "Content not found"
                        );
                    }

                    // Other failing responses with a JSON media type carry the Error model.
                    // Non-JSON failures go on to ExceptionFactory below.
                    if (response.Content.Headers.ContentType != null &&
                        HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId }, { "mediaId", mediaId }, { "typeId", typeId } };
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int) response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            operationParameters,
                            content);
                    }

                    // The factory's result gets the syncId, mediaId and typeId attached only when
                    // it is an HttpApiException.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException)
                    {
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId }, { "mediaId", mediaId }, { "typeId", typeId } };
                        (exception as HttpApiException).OperationParameters = operationParameters;
                    }
                    return exception;
                },
                true,
                null);

            // Either the provider built by the success handler or null; the caller is the one who
            // reads from it.
            return resultValue;
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">SyncID of the job</param>
        /// <param name="fields">Fields to load (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>HttpClientResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider> GetDocumentMediaMetaListAsync(String syncId, String fields = null, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->GetDocumentMediaMetaList");

            // The list route has no type or media segments, only the document's syncId, for
            // example "documents/S1/medialist".
            var localVarPath = "documents/" + syncId + "/medialist";
            // Unlike the fixed-route methods, this list is created up front because the optional
            // fields filter may add a pair to it.
            var localVarQueryParams = new List<KeyValuePair<String, String>>();
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // authentication (bearer) required

            // to determine the Content-Type header

            String[] httpContentTypes = new String[] {
                "application/json"
            };
            String httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header

            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);

            // query params
            if (fields != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "fields", fields));
            // Read once and passed to the exchange, like the other operations.
            var authService = Configuration.AuthService;
            // When fields was given, the list is non-empty and GeneratePathAndQuery rebuilds the
            // path from the bare route plus the query pairs. With fields null, the plain route
            // built above is sent.
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/medialist", localVarQueryParams);

            IResponceStreamProvider resultValue = null;

            // The meta list is also returned as a stream provider rather than a parsed model, so
            // parsing the list is left to the caller.
            await Configuration.ApiClient.PerformExchange(async (client) => { return await client.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseHeadersRead); }, 
                (response) => { return ResponseChecker("GetDocumentMediaMetaList", response); },
                async (client, response) =>
                 {
                     var responseStream = await response.Content.ReadAsStreamAsync();
                     resultValue = new HttpClientResponceStreamProvider(client, response, responseStream, Configuration.ClientPool);
                     return false;
                 },
                localVarQueryParams, localVarHeaderParams, authService, cancelToken,
                async (response) =>
                {
                    // This operation maps no specific status codes. JSON error bodies become
                    // Error-model exceptions and everything else is passed to ExceptionFactory.
                    if (response.Content.Headers.ContentType != null &&
                        HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var content = await response.Content.ReadAsAsync<Model.Error>(cancelToken);
                        // fields is recorded even when it is null, so this dictionary always holds
                        // both keys.
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId }, { "fields", fields } };
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int) response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            operationParameters,
                            content);
                    }

                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException)
                    {
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId }, { "fields", fields } };
                        (exception as HttpApiException).OperationParameters = operationParameters;
                    }
                    return exception;
                },
                true,
                null);

            return resultValue;
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">SyncID of the job</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>MedialistResponse</returns>
        public async System.Threading.Tasks.Task<MedialistResponse> GetMediaInfoAsync(String syncId, long mediaId, int typeId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->GetMediaInfo");

            // Adds an "/info" segment to the download route. For example, syncId "S1", typeId 2
            // and mediaId 7 give "documents/S1/media/2/7/info".
            var localVarPath = String.Format("documents/{0}/media/{1}/{2}/info", syncId, typeId, mediaId);
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // authentication (bearer) required

            // to determine the Content-Type header

            String[] httpContentTypes = new String[] {
                "application/json"
            };
            String httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header

            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);
            var authService = Configuration.AuthService;
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(String.Format("documents/{0}/media/{1}/{2}/info", syncId, typeId, mediaId), localVarQueryParams);

            // Stays null unless the success handler deserializes a body.
            MedialistResponse resultValue = null;

            // ResponseContentRead waits for the whole body before the handler runs, which suits a
            // reply that is deserialized at once rather than streamed.
            await Configuration.ApiClient.PerformExchange(async (client) => { return await client.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseContentRead); },
                (response) => { return ResponseChecker("GetMediaInfo", response); },
                async (client, response) =>
                 {
                     // The body is read into MedialistResponse and the handler returns true. The
                     // stream-returning handlers, which leave the body open, return false instead.
                     resultValue = await response.Content.ReadAsAsync<MedialistResponse>(cancelToken);
                     return true;
                 },
                localVarQueryParams, localVarHeaderParams, authService, cancelToken,
                async (response) =>
                {
                    // Only JSON failures are parsed into the Error model here; there is no
                    // separate 400 or 404 branch.
                    if (response.Content.Headers.ContentType != null &&
                        HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId }, { "mediaId", mediaId }, { "typeId", typeId } };
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int) response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            operationParameters,
                            content);
                    }

                    // Non-JSON failures are delegated to ExceptionFactory, which receives the same
                    // three identifying arguments when it returns an HttpApiException.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException)
                    {
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId }, { "mediaId", mediaId }, { "typeId", typeId } };
                        (exception as HttpApiException).OperationParameters = operationParameters;
                    }
                    return exception;
                },
                true,
                null);

            // The deserialized model, or null if the success handler never ran.
            return resultValue;
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaData">Media file (only JPEG and PNG are supported at the moment.)</param>
        /// <param name="jobID">Numeric ID of the job</param>
        /// <param name="service">sync_id type (codelist.dbo.SyncIDTypes.Master)</param>
        /// <param name="contentType">Part content type, when set then will override content-type from media (optional, default to application/octet-stream)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        public async System.Threading.Tasks.Task UploadMediaFileAsync(IReadableStreamProvider mediaData, String jobID, long mediaId, int typeId, bool? service = null, CancellationToken cancelToken = default(CancellationToken), string contentType = null)
        {
            // verify the required parameter 'mediaData' is set
            if (mediaData == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaData' when calling MediaApi->UploadMediaFile");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling MediaApi->UploadMediaFile");

            // Uploads use the jobs route with an extra "upload" segment. For example, jobID "42",
            // typeId 1 and mediaId 5 give "jobs/42/upload/media/1/5".
            var localVarPath = String.Format("jobs/{0}/upload/media/{1}/{2}", jobID, typeId, mediaId);
            // Created up front because the optional service flag may add a query pair.
            var localVarQueryParams = new List<KeyValuePair<String, String>>();
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // authentication (bearer) required

            // to determine the Content-Type header

            String[] httpContentTypes = new String[] {
                "application/octet-stream"
            };
            // A caller-supplied contentType wins. Only a null, empty or whitespace value falls
            // back to what SelectHeaderContentType picks from application/octet-stream.
            if (string.IsNullOrWhiteSpace(contentType))
                contentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header

            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);

            // query params
            if (service != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "service", service));
            var authService = Configuration.AuthService;
            // With service set, the query gains a service pair and the path is rebuilt from the
            // bare route. With service null, the path is sent without a query string.
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(String.Format("jobs/{0}/upload/media/{1}/{2}", jobID, typeId, mediaId), localVarQueryParams);

            // The body wraps the provider's current Stream with a 1,048,576-byte (1024 × 1024)
            // buffer. Disposing a StreamContent also disposes the stream it wraps.
            StreamContent mediaDataStreamContent = new StreamContent(mediaData.Stream, 1024 * 1024);
            try
            {
                // Content-Type, and Content-Encoding for gzip data, go on the content's own
                // headers rather than on localVarHeaderParams, because they describe the body. The
                // rebuild callback below must repeat both headers on every new content.
                mediaDataStreamContent.Headers.Add("Content-Type", contentType);
                if (mediaData.IsContentInGzip)
                    mediaDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                // The POST lambda reads mediaDataStreamContent each time it runs. Because lambdas
                // capture the variable rather than its value, a replacement assigned by the
                // rebuild callback is what a later attempt sends.
                await Configuration.ApiClient.PerformExchange(async (client) => { return await client.POSTAsync(localVarPath, mediaDataStreamContent, cancelToken); },
                    (response) => { return ResponseChecker("UploadMediaFile", response); },
                    null,
                    localVarQueryParams, localVarHeaderParams, authService, cancelToken,
                    async (response) =>
                    {
                        // As in the delete call, a 400 is read as the Error model whatever its
                        // content type.
                        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                            // The provider object itself is stored under "mediaData", so the
                            // exception keeps a reference to it rather than to its stream's
                            // contents.
                            var operationParameters = new Dictionary<string, dynamic>() { { "mediaData", mediaData }, { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId }, { "service", service } };
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                                (int)response.StatusCode,
                                $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                operationParameters,
                                content);
                        }

                        if (response.Content.Headers.ContentType != null &&
                            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                            var operationParameters = new Dictionary<string, dynamic>() { { "mediaData", mediaData }, { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId }, { "service", service } };
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                                (int)response.StatusCode,
                                $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                operationParameters,
                                content);
                        }

                        // Failures that are neither 400 nor JSON come from ExceptionFactory,
                        // tagged with all five arguments when the result is an HttpApiException.
                        var exception = await this.ExceptionFactory(response);
                        if (exception is HttpApiException)
                        {
                            var operationParameters = new Dictionary<string, dynamic>() { { "mediaData", mediaData }, { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId }, { "service", service } };
                            (exception as HttpApiException).OperationParameters = operationParameters;
                        }
                        return exception;
                    },
                    true,
                    // reinit content stream for retries
                    async () =>
                    {
                        // The old content, and with it the stream it wrapped, is disposed before
                        // ReInitializeStream runs, so it is released before mediaData.Stream is
                        // replaced with a fresh one.
                        mediaDataStreamContent.Dispose();
                        await mediaData.ReInitializeStream();
                        // Assigning to the captured variable means both the POST lambda and the
                        // finally block see this new instance.
                        mediaDataStreamContent = new StreamContent(mediaData.Stream, 1024 * 1024);
                        // Each rebuilt content needs the same Content-Type and gzip
                        // Content-Encoding as the first one.
                        mediaDataStreamContent.Headers.Add("Content-Type", contentType);
                        if (mediaData.IsContentInGzip)
                            mediaDataStreamContent.Headers.Add("Content-Encoding", "gzip");
                    });
            }
            finally
            {
                // Disposes whichever content instance is current after all attempts, including one
                // created by the rebuild callback, on success and on failure alike.
                mediaDataStreamContent?.Dispose();
            }
        }

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaData">Media file (only JPEG and PNG are supported at the moment.)</param>
        /// <param name="jobID">Numeric ID of the job</param>
        /// <param name="service">sync_id type (codelist.dbo.SyncIDTypes.Master)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
#pragma warning disable 1998
        public async System.Threading.Tasks.Task UploadMediaFileAsync(Stream mediaData, String jobID, long mediaId, int typeId, bool? service = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // verify the required parameter 'mediaData' is set
            if (mediaData == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaData' when calling MediaApi->UploadMediaFile");
            // verify the required parameter 'jobID' is set
            if (jobID == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'jobID' when calling MediaApi->UploadMediaFile");

            // Same upload route as the provider overload, with typeId before mediaId.
            var localVarPath = String.Format("jobs/{0}/upload/media/{1}/{2}", jobID, typeId, mediaId);
            var localVarQueryParams = new List<KeyValuePair<String, String>>();
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // authentication (bearer) required

            // to determine the Content-Type header

            String[] httpContentTypes = new String[] {
                "application/octet-stream"
            };
            // The returned value is not placed on the StreamContent in this overload.
            String httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header

            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);

            // query params
            if (service != null) localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "service", service));
            var authService = Configuration.AuthService;
            // The service flag, when given, is appended as a query pair just as in the provider
            // overload.
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(String.Format("jobs/{0}/upload/media/{1}/{2}", jobID, typeId, mediaId), localVarQueryParams);

            // The caller's stream is wrapped directly. Since the content is disposed in the
            // finally block, the caller's stream is disposed with it when the method ends, whether
            // the upload succeeded or not.
            StreamContent mediaDataStreamContent = new StreamContent(mediaData, 1024 * 1024);
            try
            {
                // No Content-Type or Content-Encoding header is set on this content. The exchange
                // also receives false and a null callback where the provider overload passes true
                // and a rebuild callback, since a bare Stream gives this method no way to produce
                // a fresh body.
                await Configuration.ApiClient.PerformExchange(async (client) => { return await client.POSTAsync(localVarPath, mediaDataStreamContent, cancelToken); },
                    (response) => { return ResponseChecker("UploadMediaFile", response); },
                    null,
                    localVarQueryParams, localVarHeaderParams, authService, cancelToken,
                    async (response) =>
                    {
                        // A 400 body is parsed as the Error model regardless of its content type.
                        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                            // The caller's stream object is recorded under "mediaData" along with
                            // the identifying arguments.
                            var operationParameters = new Dictionary<string, dynamic>() { { "mediaData", mediaData }, { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId }, { "service", service } };
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                                (int)response.StatusCode,
                                $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                operationParameters,
                                content);
                        }

                        if (response.Content.Headers.ContentType != null &&
                            HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                        {
                            var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                            var operationParameters = new Dictionary<string, dynamic>() { { "mediaData", mediaData }, { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId }, { "service", service } };
                            return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                                (int)response.StatusCode,
                                $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                                operationParameters,
                                content);
                        }

                        // Remaining failures go to ExceptionFactory; only an HttpApiException
                        // result receives the operation parameters.
                        var exception = await this.ExceptionFactory(response);
                        if (exception is HttpApiException)
                        {
                            var operationParameters = new Dictionary<string, dynamic>() { { "mediaData", mediaData }, { "jobID", jobID }, { "mediaId", mediaId }, { "typeId", typeId }, { "service", service } };
                            (exception as HttpApiException).OperationParameters = operationParameters;
                        }
                        return exception;
                    },
                    false,
                    null);
            }
            finally
            {
                // Disposing here also disposes the caller's stream, so it cannot be reused after
                // this call.
                mediaDataStreamContent?.Dispose();
            }
        }
#pragma warning restore 1998

        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId">SyncID of the job</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>WebUIDocumentGetMediaSizeResponse</returns>
        public async System.Threading.Tasks.Task<WebUIDocumentGetMediaSizeResponse> WebUIGetDocumentMediaSizeAsync(String syncId, CancellationToken cancelToken = default(CancellationToken))
        {

            // verify the required parameter 'syncId' is set
            if (syncId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'syncId' when calling MediaApi->WebUIGetDocumentMediaSize");

            // The size route takes only the syncId, for example "documents/S1/mediasize".
            var localVarPath = "documents/" + syncId + "/mediasize";
            List<KeyValuePair<String, String>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);

            // authentication (bearer) required

            // to determine the Content-Type header

            String[] httpContentTypes = new String[] {
                "application/json"
            };
            String httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header

            String[] httpHeaderAccepts = new String[] {
                "application/json"
            };
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);
            var authService = Configuration.AuthService;
            if (localVarQueryParams != null && localVarQueryParams.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery("documents/" + syncId + "/mediasize", localVarQueryParams);

            // Stays null unless the success handler deserializes a body.
            WebUIDocumentGetMediaSizeResponse resultValue = null;

            // The whole body is buffered with ResponseContentRead and then deserialized, as in
            // GetMediaInfoAsync.
            await Configuration.ApiClient.PerformExchange(async (client) => { return await client.GETAsync(localVarPath, cancelToken, HttpCompletionOption.ResponseContentRead); },
                (response) => { return ResponseChecker("WebUIGetDocumentMediaSize", response); },
                async (client, response) =>
                 {
                     // Returns true after the body has been fully read into the model.
                     resultValue = await response.Content.ReadAsAsync<WebUIDocumentGetMediaSizeResponse>(cancelToken);
                     return true;
                 },
                localVarQueryParams, localVarHeaderParams, authService, cancelToken,
                async (response) =>
                {
                    // JSON failures become Error-model exceptions. Only syncId is recorded because
                    // it is the method's sole argument apart from the token.
                    if (response.Content.Headers.ContentType != null &&
                        HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var content = await response.Content.ReadAsAsync<Sync.JALTALOR.FTMCloud.Model.Error>(cancelToken);
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId } };
                        return new Sync.JALTALOR.Services.GeneralClient.HttpApiException(
                            (int)response.StatusCode,
                            $"Error calling {response.RequestMessage?.RequestUri}. Status {response.StatusCode}",
                            operationParameters,
                            content);
                    }

                    // Non-JSON failures are left to ExceptionFactory, with syncId attached to an
                    // HttpApiException result.
                    var exception = await this.ExceptionFactory(response);
                    if (exception is HttpApiException)
                    {
                        var operationParameters = new Dictionary<string, dynamic>() { { "syncId", syncId } };
                        (exception as HttpApiException).OperationParameters = operationParameters;
                    }
                    return exception;
                },
                true,
                null);

            // The parsed size response, or null when the success handler never ran.
            return resultValue;
        }
    }
}
