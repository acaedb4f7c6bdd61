/*
 * Wraps the media endpoints of a remote HTTP API in async methods. Each method builds a relative
 * path, optional query pairs and headers, then hands everything to
 * Configuration.ApiClient.PerformExchange as delegates. Each method creates three closures: one
 * sends the request under a five-minute per-call timeout linked to the caller's token, one reads a
 * success body into a captured local, and one turns an error response into an exception that
 * carries the call's arguments. After PerformExchange finishes, the method returns that captured
 * local. Configuration, ResponseChecker and ExceptionFactory are instance state read on every
 * call, and the two stream overloads also pass a callback that rebuilds the request content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class MediaApi : IMediaApi
    {
        /// <summary>
        /// Backing store for ExceptionFactory. The constructor overwrites it with
        /// HttpConfiguration.DefaultExceptionFactory, so the lambda that returns null for every
        /// response is only the value before construction completes.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public MediaApi(Sync.JALTALOR.AlbumWalkGallery.Client.HttpConfiguration configuration = null)
        {
            // ensure configuration is provided
            if (configuration == null)
                Configuration = Sync.JALTALOR.AlbumWalkGallery.Client.HttpConfiguration.Default;
            else
                Configuration = configuration;

            // Both hooks come from members reached through the HttpConfiguration type name, not
            // from the configuration instance passed in. Two MediaApi objects built with different
            // configurations therefore still start with the same checker and factory until a
            // caller assigns new ones.
            ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads BasePath from whatever Configuration holds right now. Configuration has a
            // public setter, so the value can differ between calls, and every endpoint method
            // below also reads Configuration afresh on each call.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public HttpConfiguration Configuration { get; set; }

        /// <summary>
        ///  Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate built with += or Delegate.Combine has more than one entry in its
                // invocation list. Invoking such a delegate yields only the last handler's result,
                // so the other handlers' exceptions would be lost, and the getter refuses that
                // case instead.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // The check runs on read, not on assignment, so the setter accepts a multicast
                    // value. The failure then appears at the next read, which in the endpoint
                    // methods is the moment an error response reaches a per-method fallback.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set
            {
                // Stores any delegate without checks, null included. With null stored, the getter
                // returns null, and a per-method fallback that awaits ExceptionFactory(response)
                // throws NullReferenceException when it invokes it.
                _exceptionFactory = value;
            }
        }

        /// <summary>
        /// Function that checks HTTP Response for issues
        /// </summary>
        public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// Creates the media entities in the system in bulk. An array of these items is returned. In case of an error on any media item, no items are returned.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to bulk create media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <param name="contentType">contentType for default(application) open api spec generic type</param>
        /// <returns>Task of BulkCreateMediasResponse</returns>
        public async System.Threading.Tasks.Task<BulkCreateMediasResponse> BulkCreateMediasAsync(IReadableStreamProvider body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken), string contentType = null)
        {
            // The null check throws HttpApiException with code 400 before any header or network
            // work, so a missing argument surfaces as the same exception type a server-side 400
            // produces.
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->BulkCreateMedias");

            // POST and DELETE both target media/bulk. Only the HTTP verb used in the request
            // delegate tells bulk create apart from bulk delete.
            var localVarPath = "media/bulk";
            // The query list stays null in this method. The later check localVarQueryParams?.Count
            // > 0 evaluates null > 0, which is false, so the path is left as media/bulk.
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            // Copying DefaultHeader into a new dictionary keeps per-call additions such as Accept
            // out of the shared configuration. Dictionary.Add below throws ArgumentException if
            // DefaultHeader already holds a key named Accept.
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            // A caller-supplied contentType wins. Only a null, empty or whitespace value falls
            // back to what SelectHeaderContentType picks from the single application/json entry.
            // For example, a value of two spaces counts as blank and is replaced.
            // BulkCreateMediasGZippedAsync passes application/json explicitly, so that path never
            // selects.
            if (string.IsNullOrWhiteSpace(contentType)) //overide
                contentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts =
            {
                "application/json"
            };
            // Accept is added to the per-call headers only when SelectHeaderAccept returns a
            // non-null value. Otherwise the request carries only the headers copied from
            // DefaultHeader.
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);
            // Wraps the provider's stream directly, with a 1,048,576-byte buffer (1024 * 1024).
            // Sending reads the stream forward, so content that has been sent once cannot carry
            // the body again. The rebuild callback passed to PerformExchange therefore creates a
            // new StreamContent from a reinitialized stream instead of reusing this one.
            var bodyStreamContent = new StreamContent(body.Stream, 1024 * 1024);
            // Content-Type goes on the content headers, not in localVarHeaderParams. A contentType
            // that is not a valid media type makes Headers.Add throw FormatException here, before
            // any request is attempted.
            bodyStreamContent.Headers.Add("Content-Type", contentType);
            // The Content-Encoding header only labels the bytes. Nothing here compresses them, so
            // when IsContentInGzip is true the provider's stream must already hold gzip data.
            if (body.IsContentInGzip)
                bodyStreamContent.Headers.Add("Content-Encoding", "gzip");

            // The try/finally disposes the current StreamContent whether PerformExchange returns
            // normally, throws an HttpApiException built by the factory below, or is cancelled.
            try
            {
                // The request delegate takes the HttpClient as a parameter, so PerformExchange
                // supplies the client on each call. It captures the variable bodyStreamContent
                // rather than its value. After the rebuild callback assigns new content, the next
                // call of this delegate sends that new instance.
                var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
                {
                    CancellationToken useCancelToken = cancelToken;
                    // Each call of the delegate creates its own five-minute timer, so the limit
                    // applies to one send, not to the whole method. The linked source cancels when
                    // either the caller's token or the timer fires. The using blocks dispose both
                    // sources when the send completes or throws.
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        useCancelToken = linkedCts.Token;
                        // The catch tells apart the two causes of cancellation. If the caller's
                        // token is cancelled, ThrowIfCancellationRequested throws an
                        // OperationCanceledException tied to that token. Otherwise the timer
                        // caused it, and throw; rethrows the original exception. For example, the
                        // caller never cancels, the server stalls for five minutes, the linked
                        // token fires, cancelToken is still not cancelled, and the timeout
                        // exception propagates unchanged.
                        try
                        {
                            return await client.POSTAsync($"{localVarPath}", data: bodyStreamContent, cancellationToken: useCancelToken);
                        }
                        catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                    }
                });
                // The handler fills this captured local. If PerformExchange completes without
                // calling the handler, the local keeps its default, and that default is what the
                // method returns.
                BulkCreateMediasResponse resultValue = default(BulkCreateMediasResponse);
                // Deserializes the body with ReadAsAsync into the captured resultValue and returns
                // true. It reads with the caller's token, not the linked one, so the five-minute
                // timer does not bound the reading of the body.
                var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
                {
                    resultValue = await response.Content.ReadAsAsync<BulkCreateMediasResponse>(cancelToken);
                    return true;
                });
                // The per-call factory maps an error response to an exception in a fixed order: a
                // 400 first, then any response with a JSON body, and last the class-level
                // ExceptionFactory.
                HttpExceptionFactory exceptionFactory = null;
                exceptionFactory = async (response) =>
                {
                    // A 400 body is parsed as Error and attached to the exception. In this
                    // overload the parameters dictionary records the stream provider itself under
                    // body, not the JSON that was sent.
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var exceptionParameters = new Dictionary<string, Object>();
                        exceptionParameters["body"] = body;
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                    }

                    // For other statuses, a JSON media type means the body is also read as Error.
                    // ToLower normalizes the media type before IsJsonMime. A response with no
                    // Content-Type header skips this branch and reaches the fallback.
                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var exceptionParameters = new Dictionary<string, Object>();
                        exceptionParameters["body"] = body;
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                    }


                    // The fallback reads the ExceptionFactory property at this point, so a factory
                    // assigned after the call began is the one used, and the getter's multicast
                    // check runs here. If the result is an HttpApiException, its
                    // OperationParameters are replaced with this call's arguments. Any other
                    // exception type, or null, is returned untouched.
                    var e = await ExceptionFactory(response);
                    if (e is HttpApiException httpApiException)
                    {
                        var exceptionParameters = new Dictionary<string, Object>();
                        exceptionParameters["body"] = body;
                        httpApiException.OperationParameters = exceptionParameters;
                    }
                    return e;
                };
#pragma warning restore CS0612

                // PerformExchange receives the request delegate, a checker bound to the operation
                // name BulkCreateMedias, the response handler, the query pairs, the headers, the
                // auth service, the caller's token and the error factory. Of the methods here,
                // only the two stream overloads pass a rebuild callback as the last argument;
                // every other method passes null there.
                await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                    r => ResponseChecker("BulkCreateMedias", r),
                    _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, async () =>
                    {
                        // The rebuild disposes the old content and, with it, the stream it
                        // wrapped. It then asks the provider to reset, and wraps body.Stream again
                        // with the same buffer size and headers. ReInitializeStream must run
                        // before body.Stream is read, so the new content wraps the reset stream
                        // rather than the disposed one.
                        bodyStreamContent.Dispose();
                        await body.ReInitializeStream();
                        // Assigning to the captured variable is what lets both the request
                        // delegate and the finally block see the new content. A new local here
                        // would leave the delegate sending the disposed instance.
                        bodyStreamContent = new StreamContent(body.Stream, 1024 * 1024);
                        bodyStreamContent.Headers.Add("Content-Type", contentType);
                        if (body.IsContentInGzip)
                            bodyStreamContent.Headers.Add("Content-Encoding", "gzip");
                    });

                // Returns whatever _processResponse last stored. Error responses leave the method
                // through the exception the factory builds, so this line is reached only after
                // PerformExchange completes.
                return resultValue;
            }
            finally
            {
                // Disposes the latest content instance, which may be one created by the rebuild
                // callback; the callback has already disposed each earlier instance. Disposing a
                // StreamContent also disposes the stream it wraps.
                bodyStreamContent?.Dispose();
            }

        }

        /// <summary>
        /// Creates the media entities in the system in bulk. An array of these items is returned. In case of an error on any media item, no items are returned.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to bulk create media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of BulkCreateMediasResponse</returns>
        public async System.Threading.Tasks.Task<BulkCreateMediasResponse> BulkCreateMediasAsync(BulkCreateMediasRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // This overload passes the request object itself as data to POSTAsync and leaves
            // encoding to the client method. There is no StreamContent to rebuild, so the rebuild
            // argument is null and no try/finally is needed.
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->BulkCreateMedias");

            var localVarPath = "media/bulk";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            // Uses the same per-call five-minute limit and the same split between caller
            // cancellation and timeout. The captured request object is sent unchanged on every
            // call of the delegate.
            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        return await client.POSTAsync($"{localVarPath}", data: body, cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            BulkCreateMediasResponse resultValue = default(BulkCreateMediasResponse);
            // The handler reads the success body as BulkCreateMediasResponse, the same model the
            // stream overload returns, so both overloads give callers the same result shape.
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<BulkCreateMediasResponse>(cancelToken);
                return true;
            });
            HttpExceptionFactory exceptionFactory = null;
            // Error mapping matches the stream overload, except that body here is the
            // BulkCreateMediasRequest object. Exception parameters therefore hold the model rather
            // than a stream provider.
            exceptionFactory = async (response) =>
            {
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // This call uses the operation name BulkCreateMedias, the same as the stream overload,
            // so a ResponseChecker that branches on the name cannot tell the two apart.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("BulkCreateMedias", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            return resultValue;
        }

        /// <summary>
        /// Creates the media entities in the system in bulk. An array of these items is returned. In case of an error on any media item, no items are returned.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to bulk create media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of BulkCreateMediasResponse</returns>
        public async System.Threading.Tasks.Task<BulkCreateMediasResponse> BulkCreateMediasGZippedAsync(BulkCreateMediasRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // The variable is declared outside the try so the finally can reach it. If the
            // JsonObjectGZippedStream constructor throws, the variable is still null and the ?.
            // call skips disposal.
            GZippedStreamProvider gzippedStreamProvider = null;
            try
            {
                // The new object is stored as a GZippedStreamProvider and then passed where an
                // IReadableStreamProvider is expected, so it serves as both types. Its
                // IsContentInGzip value decides whether the inner method adds the gzip
                // Content-Encoding header.
                gzippedStreamProvider = new JsonObjectGZippedStream<BulkCreateMediasRequest>(body);
                var contentType = "application/json";
                // Awaiting inside the try keeps the provider alive until the whole exchange has
                // finished, including any rebuild that reinitializes its stream. Returning the
                // task without awaiting it would let the finally dispose the provider while the
                // request was still reading from it.
                return await this.BulkCreateMediasAsync(gzippedStreamProvider, cancelToken, contentType);
            }
            finally
            {
                // The inner method has already disposed its StreamContent, and with it the
                // provider's current stream, before control gets here. This line then disposes the
                // provider itself.
                gzippedStreamProvider?.Dispose();
            }
        }

        /// <summary>
        /// Deletes existing media entities in the system.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to bulk delete media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <param name="contentType">contentType for default(application) open api spec generic type</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task BulkDeleteMediasAsync(IReadableStreamProvider body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken), string contentType = null)
        {
            // Stream overload of bulk delete. Its body-handling steps match the stream overload of
            // bulk create: the same content-type override, the same buffer size and the same gzip
            // header rule.
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->BulkDeleteMedias");

            // Same path as bulk create. The DELETE verb below is what tells the server this is a
            // delete.
            var localVarPath = "media/bulk";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            // As in bulk create, only a blank contentType falls back to selection.
            // BulkDeleteMediasGZippedAsync always passes application/json, so that path never
            // selects.
            if (string.IsNullOrWhiteSpace(contentType)) //overide
                contentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);
            // The content is built before the try. From the try onward, the finally block owns
            // disposal of whichever instance bodyStreamContent refers to.
            var bodyStreamContent = new StreamContent(body.Stream, 1024 * 1024);
            bodyStreamContent.Headers.Add("Content-Type", contentType);
            if (body.IsContentInGzip)
                bodyStreamContent.Headers.Add("Content-Encoding", "gzip");
            try
            {
                // Each call of this delegate sends the current bodyStreamContent, which after a
                // rebuild is the new instance, under its own five-minute limit.
                var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
                {
                    CancellationToken useCancelToken = cancelToken;
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        useCancelToken = linkedCts.Token;
                        try
                        {
                            // DELETEAsync takes a data argument here, so the bulk delete payload
                            // travels as a request body rather than in the path or query string.
                            return await client.DELETEAsync($"{localVarPath}", data: bodyStreamContent, cancellationToken: useCancelToken);
                        }
                        catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                    }
                });

                // No response handler is passed, because the method returns no value and nothing
                // in it reads a success body.
                var _processResponse = default(Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>);
                HttpExceptionFactory exceptionFactory = null;
                exceptionFactory = async (response) =>
                {
                    // A 400 body is parsed as Error, and the exception records the stream provider
                    // under body, as in bulk create.
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var exceptionParameters = new Dictionary<string, Object>();
                        exceptionParameters["body"] = body;
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                    }

                    if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                    {
                        var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                        var exceptionParameters = new Dictionary<string, Object>();
                        exceptionParameters["body"] = body;
                        return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                    }


                    var e = await ExceptionFactory(response);
                    if (e is HttpApiException httpApiException)
                    {
                        var exceptionParameters = new Dictionary<string, Object>();
                        exceptionParameters["body"] = body;
                        httpApiException.OperationParameters = exceptionParameters;
                    }
                    return e;
                };
#pragma warning restore CS0612

                // Operation name BulkDeleteMedias. The rebuild callback has the same shape as in
                // bulk create and reapplies Content-Type and, when needed, Content-Encoding to
                // each new content instance.
                await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                    r => ResponseChecker("BulkDeleteMedias", r),
                    _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, async () =>
                    {
                        bodyStreamContent.Dispose();
                        // The reset runs after the old content, and the stream it wrapped, have
                        // been disposed. body.Stream is read only after that, so the new
                        // StreamContent wraps whatever stream the provider exposes after the
                        // reset.
                        await body.ReInitializeStream();
                        bodyStreamContent = new StreamContent(body.Stream, 1024 * 1024);
                        bodyStreamContent.Headers.Add("Content-Type", contentType);
                        if (body.IsContentInGzip)
                            bodyStreamContent.Headers.Add("Content-Encoding", "gzip");
                    });
            }
            finally
            {
                // Runs after PerformExchange returns or throws. The method has no result, so
                // nothing remains to do after disposal.
                bodyStreamContent?.Dispose();
            }
        }

        /// <summary>
        /// Deletes existing media entities in the system.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to bulk delete media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task BulkDeleteMediasAsync(BulkDeleteMediasRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // Model overload of bulk delete. The null check guards the request object, which is
            // then sent as the DELETE body.
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->BulkDeleteMedias");

            var localVarPath = "media/bulk";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // The same captured request instance goes out on every call of the
                        // delegate, and the error factory records that same instance.
                        return await client.DELETEAsync($"{localVarPath}", data: body, cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });

            var _processResponse = default(Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>);
            HttpExceptionFactory exceptionFactory = null;
            // The 400 branch, the JSON branch and the fallback each record the request object
            // under body, so every HttpApiException from this call carries it.
            exceptionFactory = async (response) =>
            {
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // No rebuild callback is needed, because the request object can be sent again as it
            // is.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("BulkDeleteMedias", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);
        }

        /// <summary>
        /// Deletes existing media entities in the system.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to bulk delete media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task BulkDeleteMediasGZippedAsync(BulkDeleteMediasRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // Mirrors the gzipped bulk create. The provider is declared outside the try so the
            // finally can dispose it even when its construction fails.
            GZippedStreamProvider gzippedStreamProvider = null;
            try
            {
                gzippedStreamProvider = new JsonObjectGZippedStream<BulkDeleteMediasRequest>(body);
                var contentType = "application/json";
                // The await holds the finally back until the delete has completed, so the
                // provider's stream stays usable for the whole exchange.
                await this.BulkDeleteMediasAsync(gzippedStreamProvider, cancelToken, contentType);
            }
            finally
            {
                gzippedStreamProvider?.Dispose();
            }
        }

        /// <summary>
        /// Indicate that the upload is complete.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">The UUID of the media</param>
        /// <param name="deviceId">The UUID of the device</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of CompleteMediaResponse</returns>
        public async System.Threading.Tasks.Task<CompleteMediaResponse> CompleteMediaUploadAsync(string mediaId, string deviceId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'mediaId' is set
            if (mediaId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->CompleteMediaUpload");
            // verify the required parameter 'deviceId' is set
            if (deviceId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'deviceId' when calling MediaApi->CompleteMediaUpload");

            // Both IDs are placed into the path exactly as given. For example, mediaId m1 and
            // deviceId d1 give media/m1/complete/d1. Only null is rejected, so an empty mediaId
            // still passes the checks and produces media//complete/d1.
            var localVarPath = $"media/{mediaId}/complete/{deviceId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // Completion is sent as a GET with no body. The IDs in the path are all
                        // the server receives from this call besides headers.
                        return await client.GETAsync($"{localVarPath}", cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            CompleteMediaResponse resultValue = default(CompleteMediaResponse);
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                // The body is read as CompleteMediaResponse with the caller's token. The handler
                // returns true, as the other value-returning handlers here do, except the download
                // one.
                resultValue = await response.Content.ReadAsAsync<CompleteMediaResponse>(cancelToken);
                return true;
            });
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // Unlike the bulk methods, this factory has separate branches for 400 and 403.
                // Both parse the body as Error, and each parameters dictionary records mediaId and
                // deviceId.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                }
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    var Respone_403 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_403);
                }

                // Any other status with a JSON body, such as a 404 or 500, is also read as Error
                // here. The exception keeps the real status code from the response.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                // If the fallback returns an HttpApiException, its OperationParameters are
                // replaced with a new dictionary holding only mediaId and deviceId.
                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // Operation name CompleteMediaUpload goes to ResponseChecker. No query pairs are
            // passed, so the path stays as built from the two IDs.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("CompleteMediaUpload", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            return resultValue;
        }


        /// <summary>
        /// Create a media entry, and returns a URL to the media entry.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to Create a media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of CreateMediaResponse</returns>
        public async System.Threading.Tasks.Task<CreateMediaResponse> CreateMediaAsync(CreateMediaRequest body, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->CreateMedia");

            // The path media is shared with ListMediaAsync. POST here creates an entry, while GET
            // on the same path lists entries.
            var localVarPath = "media";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // The CreateMediaRequest object is passed as data to POSTAsync. The same
                        // instance is sent again if the delegate is called more than once.
                        return await client.POSTAsync($"{localVarPath}", data: body, cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            CreateMediaResponse resultValue = default(CreateMediaResponse);
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<CreateMediaResponse>(cancelToken);
                return true;
            });
            HttpExceptionFactory exceptionFactory = null;
            // Only 400 has a dedicated branch. A 403 with a JSON body still becomes an
            // HttpApiException through the JSON branch and carries the status code from the
            // response.
            exceptionFactory = async (response) =>
            {
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // Operation name CreateMedia. The result is whatever _processResponse stored from the
            // success body.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("CreateMedia", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            return resultValue;
        }

        /// <summary>
        /// Deletes a single media item including thumbnail and media for the company. The mediaId identifies the media item via its UUID.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">The UUID of the media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task DeleteMediaAsync(string mediaId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'mediaId' is set
            if (mediaId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->DeleteMedia");

            // Same path as DownloadMediaOrThumbnailAsync without a query string. DELETE rather
            // than GET selects the action.
            var localVarPath = $"media/{mediaId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // DELETEAsync is called without a data argument, so the media ID in the
                        // path is the only identifier sent.
                        return await client.DELETEAsync($"{localVarPath}", cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });

            // No handler is passed, because the method returns nothing and never reads a success
            // body.
            var _processResponse = default(Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>);
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    var Respone_403 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_403);
                }
                // A 404 does not read the body. The exception gets the fixed text Content not
                // found where the other branches pass an Error model, so code that inspects that
                // argument sees a string for this status.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, "Content not found");
                }

                // Statuses other than 403 and 404, such as a 400 with a JSON body, take this
                // branch and are parsed as Error.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("DeleteMedia", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);
        }


        /// <summary>
        /// Gets a URL to the actual media and the thumbnail.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">The UUID of the media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of GetS3MediaURLsResponse</returns>
        public async System.Threading.Tasks.Task<GetS3MediaURLsResponse> DownloadMediaAndThumbnailURLsAsync(string mediaId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'mediaId' is set
            if (mediaId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->DownloadMediaAndThumbnailURLs");

            // The urls segment comes before the ID. For example, mediaId m1 gives media/urls/m1.
            var localVarPath = $"media/urls/{mediaId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // A plain GET with default completion, so the whole body is available to
                        // ReadAsAsync in the handler.
                        return await client.GETAsync($"{localVarPath}", cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            GetS3MediaURLsResponse resultValue = default(GetS3MediaURLsResponse);
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<GetS3MediaURLsResponse>(cancelToken);
                return true;
            });
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // Only 403 has its own branch here. A 400 or 404 goes to the JSON check and, if
                // the body is not JSON, to the class-level fallback.
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    var Respone_403 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_403);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("DownloadMediaAndThumbnailURLs", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            // The method returns the deserialized GetS3MediaURLsResponse, or its default if no
            // success response reached the handler.
            return resultValue;
        }


        /// <summary>
        /// Downloads the media or thumbnail associated with the media entity.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">The UUID of the media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of IResponceStreamProvider</returns>
        public async System.Threading.Tasks.Task<IResponceStreamProvider> DownloadMediaOrThumbnailAsync(string mediaId, bool? thumbnail = default(bool?), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'mediaId' is set
            if (mediaId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->DownloadMediaOrThumbnail");

            // Same base path as DeleteMediaAsync. An optional thumbnail query pair tells the two
            // kinds of download apart.
            var localVarPath = $"media/{mediaId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // The query list is created here even when it stays empty, so the Count check below
            // sees an empty list rather than null. For example, thumbnail true adds one pair, and
            // the path goes through GeneratePathAndQuery. Thumbnail null leaves Count at 0 and the
            // bare media/{mediaId} path.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            if (thumbnail != null)
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "thumbnail", thumbnail));

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // ResponseHeadersRead lets the send complete once the headers arrive and
                        // leaves the body unread, so the handler can stream it instead of
                        // buffering the whole file. The timer and linked sources are disposed when
                        // this delegate returns, so they bound only the wait for headers, not the
                        // caller's later reading of the stream.
                        return await client.GETAsync($"{localVarPath}", cancellationToken: useCancelToken, httpCompletionOption: HttpCompletionOption.ResponseHeadersRead);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            IResponceStreamProvider resultValue = default(IResponceStreamProvider);
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                // ReadAsStreamAsync is called without a token. The open stream, the response, the
                // client and Configuration.ClientPool all go to HttpClientResponceStreamProvider,
                // so the returned object keeps references to them after this method returns.
                var HttpClientResponceStreamFromResponse = await response.Content.ReadAsStreamAsync();
                resultValue = new HttpClientResponceStreamProvider(client, response, HttpClientResponceStreamFromResponse, this.Configuration.ClientPool);
                // This handler returns false, where every other handler in this class returns
                // true. It is also the only handler that passes the client on into its result.
                return false;
            });
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                //400 :  "Error AWS S3 - MEDIA_OBJECT_DOES_NOT_EXIST, MEDIA_OBJECT_WAS_NOT_UPLOADED, THUMBNAIL_DOES_NOT_EXIST, AWS_S3_SIGNED_URL_ERROR ", 
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    // The 400 branch does not read the body. It attaches a fixed message string
                    // instead of an Error model, so callers get no server detail for this status.
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, "Error AWS S3 - MEDIA_OBJECT_DOES_NOT_EXIST, MEDIA_OBJECT_WAS_NOT_UPLOADED, THUMBNAIL_DOES_NOT_EXIST, AWS_S3_SIGNED_URL_ERROR ");
                }
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    // A 403 body is parsed as Error. Because the request used ResponseHeadersRead,
                    // this read pulls the error body from the connection now.
                    var Respone_403 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_403);
                }
                //404 :  "If the media entity was not found, OR if this value is missing.", 
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 body is parsed as Error as well. The dictionary records thumbnail even
                    // when it is null, so the key is always present.
                    var Respone_404 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_404);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                // For statuses with no branch and no JSON body, the class-level factory decides.
                // An HttpApiException it returns gets mediaId and thumbnail as its parameters.
                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("DownloadMediaOrThumbnail", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            // If no success response reached the handler, this is null, the default of an
            // interface type. Otherwise it is the stream provider built above.
            return resultValue;
        }


        /// <summary>
        /// Gets a list of media entities for the company.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="modifiedSince">Modified since (optional)</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of MediaListResponse</returns>
        public async System.Threading.Tasks.Task<MediaListResponse> ListMediaAsync(string modifiedSince = null, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // GET on media lists entries. The same path with POST creates one in CreateMediaAsync.
            var localVarPath = "media";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // modifiedSince is passed through as a string with no format check in this method.
            // Null omits the pair. Any non-null value, even an empty string, adds one pair, which
            // makes Count 1 and routes the path through GeneratePathAndQuery.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            if (modifiedSince != null)
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "modifiedSince", modifiedSince)); // query parameter

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        return await client.GETAsync($"{localVarPath}", cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            MediaListResponse resultValue = default(MediaListResponse);
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<MediaListResponse>(cancelToken);
                return true;
            });
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // There are no status-specific branches. Any error with a JSON body becomes an
                // HttpApiException carrying the Error model and modifiedSince, whatever the
                // status.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["modifiedSince"] = modifiedSince;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["modifiedSince"] = modifiedSince;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // Operation name ListMedia. The returned MediaListResponse is the model
            // ListUncompletedMediaAsync also returns.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("ListMedia", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            return resultValue;
        }

        /// <summary>
        /// Gets a list of media entities for the company that have not finished uploading.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of MediaListResponse</returns>
        public async System.Threading.Tasks.Task<MediaListResponse> ListUncompletedMediaAsync(System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // A fixed path with no parameters, so the query list stays null and the Count check
            // leaves the path unchanged.
            var localVarPath = "media/uncompleted";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        return await client.GETAsync($"{localVarPath}", cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            MediaListResponse resultValue = default(MediaListResponse);
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<MediaListResponse>(cancelToken);
                return true;
            });
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // This factory attaches no operation parameters, since the method takes none. The
                // JSON branch uses the HttpApiException constructor that has no parameters
                // dictionary.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), responseModel);
                }

                // The fallback result is returned as it is. Unlike the other methods, its
                // OperationParameters are not replaced.
                return await ExceptionFactory(response);
            };
#pragma warning restore CS0612

            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("ListUncompletedMedia", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            return resultValue;
        }


        /// <summary>
        /// Updates an existing media entity in the system.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to update reusable media</param>
        /// <param name="mediaId">The UUID of the media</param>
        /// <param name="deviceId">The UUID of the device</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task UpdateMediaAsync(UpdateMediaRequest body, string mediaId, string deviceId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->UpdateMedia");
            // verify the required parameter 'mediaId' is set
            if (mediaId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->UpdateMedia");
            // verify the required parameter 'deviceId' is set
            if (deviceId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'deviceId' when calling MediaApi->UpdateMedia");

            // Both IDs follow the update segment. For example, m1 and d1 give media/update/m1/d1.
            // Empty strings pass the null checks.
            var localVarPath = $"media/update/{mediaId}/{deviceId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // PUT with the UpdateMediaRequest object as data. No result is read, and
                        // _processResponse is null below.
                        return await client.PUTAsync($"{localVarPath}", data: body, cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });

            var _processResponse = default(Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>);
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // Every branch records body, mediaId and deviceId, so each HttpApiException from
                // this call carries all three arguments.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // Operation name UpdateMedia. There is no rebuild callback, because the request object
            // is sent again as it is.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("UpdateMedia", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);
        }

        /// <summary>
        /// Updates an existing media entity in the system.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Request to update reusable media</param>
        /// <param name="mediaId">The UUID of the media</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task UpdateReusableMediaAsync(UpdateReusableMediaRequest body, string mediaId, System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'body' when calling MediaApi->UpdateReusableMedia");
            // verify the required parameter 'mediaId' is set
            if (mediaId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->UpdateReusableMedia");

            // This path has no device segment. For example, mediaId m1 gives
            // media/reusable/update/m1.
            var localVarPath = $"media/reusable/update/{mediaId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // PUT with the UpdateReusableMediaRequest object. The method returns once
                        // PerformExchange completes and reads no success body.
                        return await client.PUTAsync($"{localVarPath}", data: body, cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });

            var _processResponse = default(Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>);
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // The 400 branch parses Error and records body and mediaId. Other JSON errors take
                // the next branch with the same two parameters.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    exceptionParameters["mediaId"] = mediaId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                }

                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    exceptionParameters["mediaId"] = mediaId;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["body"] = body;
                    exceptionParameters["mediaId"] = mediaId;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // Operation name UpdateReusableMedia is passed to the response checker.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("UpdateReusableMedia", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);
        }


        /// <summary>
        /// Gets the URL to upload the media or thumbnail.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="mediaId">The UUID of the media</param>
        /// <param name="deviceId">The UUID of the device</param>
        /// <param name="cancelToken">Cancellation token (default to null)</param>
        /// <returns>Task of GetMediaURLResponse</returns>
        public async System.Threading.Tasks.Task<GetMediaURLResponse> UploadMediaOrThumbnailAsync(string mediaId, string deviceId, bool? thumbnail = default(bool?), long? size = default(long?), System.Threading.CancellationToken cancelToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'mediaId' is set
            if (mediaId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'mediaId' when calling MediaApi->UploadMediaOrThumbnail");
            // verify the required parameter 'deviceId' is set
            if (deviceId == null)
                throw new Sync.JALTALOR.Services.GeneralClient.HttpApiException(400, "Missing required parameter 'deviceId' when calling MediaApi->UploadMediaOrThumbnail");

            // For example, mediaId m1 and deviceId d1 give media/m1/upload/d1 before any query
            // pairs are added.
            var localVarPath = $"media/{mediaId}/upload/{deviceId}";
            List<KeyValuePair<string, string>> localVarQueryParams = null;
            var localVarHeaderParams = new Dictionary<string, string>(this.Configuration.DefaultHeader);

            // to determine the Content-Type header 
            string[] httpContentTypes = new string[] { "application/json" };
            this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            string[] httpAccepts = {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);
            // The two optional pairs are added independently, thumbnail first, then size. For
            // example, thumbnail false with size 5000 gives two pairs, since only null is skipped.
            // Both null gives an empty list and the bare path.
            localVarQueryParams = new List<KeyValuePair<string, string>>();
            if (thumbnail != null)
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "thumbnail", thumbnail));
            if (size != null)
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "size", size));

            // authentication (Auth0) required

            IAuthService AuthService = this.Configuration.AuthService;
            if (localVarQueryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery($"{localVarPath}", localVarQueryParams);

            var _requestRepeater = new Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>(async (client) =>
            {
                CancellationToken useCancelToken = cancelToken;
                using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                {
                    useCancelToken = linkedCts.Token;
                    try
                    {
                        // The call is a GET with no body, whatever the method name suggests. The
                        // success body is read as GetMediaURLResponse.
                        return await client.GETAsync($"{localVarPath}", cancellationToken: useCancelToken);
                    }
                    catch (OperationCanceledException) { cancelToken.ThrowIfCancellationRequested(); throw; }
                }
            });
            GetMediaURLResponse resultValue = default(GetMediaURLResponse);
            var _processResponse = new Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>>(async (client, response) =>
            {
                resultValue = await response.Content.ReadAsAsync<GetMediaURLResponse>(cancelToken);
                return true;
            });
            HttpExceptionFactory exceptionFactory = null;
            exceptionFactory = async (response) =>
            {
                // Both the 400 and 403 branches parse Error and record all four arguments,
                // including thumbnail and size when they are null.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var Respone_400 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    exceptionParameters["size"] = size;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_400);
                }
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    var Respone_403 = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    exceptionParameters["size"] = size;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, Respone_403);
                }

                // Other statuses with a JSON body land here with the same four parameters, so
                // every HttpApiException this factory builds has an identical dictionary shape.
                if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
                {
                    var responseModel = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    exceptionParameters["size"] = size;
                    return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), exceptionParameters, responseModel);
                }


                var e = await ExceptionFactory(response);
                if (e is HttpApiException httpApiException)
                {
                    var exceptionParameters = new Dictionary<string, Object>();
                    exceptionParameters["mediaId"] = mediaId;
                    exceptionParameters["deviceId"] = deviceId;
                    exceptionParameters["thumbnail"] = thumbnail;
                    exceptionParameters["size"] = size;
                    httpApiException.OperationParameters = exceptionParameters;
                }
                return e;
            };
#pragma warning restore CS0612

            // Operation name UploadMediaOrThumbnail. The query pairs were already folded into
            // localVarPath, and the list is also passed on to PerformExchange.
            await this.Configuration.ApiClient.PerformExchange(_requestRepeater,
                r => ResponseChecker("UploadMediaOrThumbnail", r),
                _processResponse, localVarQueryParams, localVarHeaderParams, AuthService, cancelToken, exceptionFactory ?? ExceptionFactory, true, null);

            // Returns the GetMediaURLResponse stored by the handler, or its default if the handler
            // never ran.
            return resultValue;
        }
    }
}
