using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
	/// <summary>
	/// Represents a collection of functions to interact with the API endpoints
	/// </summary>
	public class NodeApi: INodeApi
	{
		/// <summary>
		/// This is only a placeholder. The constructor always replaces it with
		/// HttpConfiguration.DefaultExceptionFactory.
		/// </summary>
		private HttpExceptionFactory _exceptionFactory = (response) => null;

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeApi"/> class
		/// using Configuration object
		/// </summary>
		/// <param name="configuration">An instance of Configuration</param>
		public NodeApi(HttpConfiguration configuration = null)
		{
			// A null argument selects HttpConfiguration.Default; any other value is used as given.
			// Every call dereferences its ApiClient and DefaultHeader, so both must be set before
			// the first request.
			if (configuration == null)
				this.Configuration = HttpConfiguration.Default;
			else
				this.Configuration = configuration;

			// These two assignments override the field initialiser. Both properties can be
			// replaced afterwards per instance. ExceptionFactory must then stay a single-target
			// delegate.
			ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
			ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
		}
		#region INodeApi Implementation

		/// <summary>
		/// Gets the URL base path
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
				// A combined delegate would run every factory but hand back only the last result,
				// so the getter refuses it rather than drop exceptions silently. The setter does
				// not check. Assigning a multicast delegate fails only on the next read, and the
				// fallback call inside each onError handler is such a read.
				if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
				{
					throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
				}
				return _exceptionFactory;
			}
			set { _exceptionFactory = value; }
		}

		/// <summary>
		/// Gets the function that validates API call responses.
		/// </summary>
		public Func<string, HttpResponseMessage, bool> ResponseChecker { get; set; }

		/// <summary>
		/// Create a list of new of new nodes
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="body">Information and content of node(s) being uploaded</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <param name="contentType">content type of stream object</param>
		/// <returns>Task of MappingNode</returns>
		public async System.Threading.Tasks.Task<MappingNode> CreateNodesAsync(IReadableStreamProvider body, CancellationToken cancelToken = default(CancellationToken), string contentType = null)
		{
			// verify the required parameter 'body' is set
			if (body == null)
				throw new HttpApiException(400, "Missing required parameter 'body' when calling NodeApi->CreateNodes");

			var localVarPath = "node";
			List<KeyValuePair<string, string>> queryParams = null;
			// The shared defaults are copied so that the Accept header added below stays local to
			// this call. Dictionary.Add throws ArgumentException if DefaultHeader already has an
			// entry keyed exactly "Accept".
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			// A null, empty or whitespace contentType falls back to the JSON type chosen by the
			// client. The gzip wrappers always pass "application/json" explicitly.
			if (string.IsNullOrWhiteSpace(contentType))
				contentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			// The auth service is read once per call. Replacing Configuration.AuthService after
			// this point does not affect this request or its retries.
			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// The content streams the upload with a 1048576-byte (1024 × 1024, 1 MiB) buffer.
			var bodyStreamContent = new StreamContent(body.Stream, 1048576);
			bodyStreamContent.Headers.Add("Content-Type", contentType);
			// StreamContent sends the bytes as they are. Content-Encoding is added only when the
			// provider reports its stream is already gzip-compressed, and that header is what
			// tells the server to decompress.
			if (body.IsContentInGzip)
				bodyStreamContent.Headers.Add("Content-Encoding", "gzip");
			// The try starts only after the content exists. The finally then always disposes
			// whichever StreamContent is current, whether it is the original or one rebuilt by the
			// retry hook.
			try
			{
				// make the HTTP request
				Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
				{
					var combinedCancelToken = cancelToken;
					// A fresh five-minute limit is created each time send runs. Every attempt made
					// by PerformExchange gets its own window; there is no single deadline across
					// attempts.
					using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
					{
						using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
						{
							combinedCancelToken = linkedCts.Token;
							try
							{
								return await client.POSTAsync(localVarPath, bodyStreamContent, combinedCancelToken);
							}
							catch (System.OperationCanceledException)
							{
								// Tells apart the two ways the linked token can fire. If the
								// caller cancelled, this throws a new OperationCanceledException
								// carrying the caller's own token. If only the five-minute timer
								// expired, the original exception is rethrown unchanged. Callers
								// must therefore check their own token to tell a timeout from a
								// cancellation.
								cancelToken.ThrowIfCancellationRequested();
								//defensive programming
								throw;
							}
						}
					}
				};

				// read fills this value on success. It stays default if read never runs.
				MappingNode resultValue = default(MappingNode);


				Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
				{
					// The body is read with the caller's token only, not the linked one.
					// Deserialising the response is therefore not bounded by the five-minute
					// limit.
					resultValue = await response.Content.ReadAsAsync<MappingNode>(cancelToken);
					return true;
				};


				// Errors are mapped in three steps. A 400 body is always parsed as Error, whatever
				// its content type. Any other status is parsed as Error only when its media type
				// is JSON. Everything else goes to the configured ExceptionFactory.
				var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
				{
					if (response.StatusCode == HttpStatusCode.BadRequest)
					{
						// do what after an error: it's time to do something with the response first
						var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
						// OperationParameters keeps a reference to the stream provider, not a copy
						// of the uploaded bytes.
						return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "body", body } }, myErrorResponse);
					}
					// do what after an error: it's time to do something with the response first
					if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
					{
						var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
						return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "body", body } }, excep);
					}

					// any other error DEFAULT
					//
					// Fire default exception factory.
					var httpDefaultException = await ExceptionFactory(response);
					// Request parameters are attached only when the default factory yields an
					// HttpApiException. Any other exception type is returned without them.
					if (httpDefaultException is HttpApiException)
						(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "body", body } };

					return httpDefaultException;
				});

				await this.Configuration.ApiClient.PerformExchange(send,
					(response)=> { return ResponseChecker("CreateNodes", response); },
					read,
					queryParams,
					localVarHeaderParams,
					authService,
					cancelToken,
					onError ?? ExceptionFactory,
					true,
					async () =>
					{
						// This is the retry hook given to PerformExchange. A StreamContent cannot
						// be sent twice once its stream has been read, and disposing it also
						// disposes that stream. So the order is fixed: dispose the spent content,
						// reinitialise the provider, and only then read body.Stream again. Reading
						// body.Stream before ReInitializeStream would wrap the stream that was
						// just disposed.
						bodyStreamContent.Dispose();
						await body.ReInitializeStream();
						// bodyStreamContent is a captured variable. send and the finally block
						// pick up this new instance, not the one built before the try. The headers
						// added below must stay identical to those set before the first attempt.
						bodyStreamContent = new StreamContent(body.Stream, 1048576);
						bodyStreamContent.Headers.Add("Content-Type", contentType);
						if (body.IsContentInGzip)
							bodyStreamContent.Headers.Add("Content-Encoding", "gzip");
					})
					.ConfigureAwait(false);

				return resultValue;
			}
			finally
			{
				// Disposing the content also disposes the stream it wraps. The provider itself is
				// never disposed here; it belongs to the caller.
				bodyStreamContent?.Dispose();
			}
		}

		/// <summary>
		/// Create a list of new of new nodes
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="body">Information and content of node(s) being uploaded</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of MappingNode</returns>
		public async System.Threading.Tasks.Task<MappingNode> CreateNodesAsync(CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'body' is set
			if (body == null)
				throw new HttpApiException(400, "Missing required parameter 'body' when calling NodeApi->CreateNodes");

			var localVarPath = "node";
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							// The request object goes to POSTAsync as it is; turning it into a
							// body is left to the client.
							return await client.POSTAsync(localVarPath, body, combinedCancelToken);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};

			MappingNode resultValue = default(MappingNode);


			Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
			{
				resultValue = await response.Content.ReadAsAsync<MappingNode>(cancelToken);
				return true;
			};


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "body", body } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "body", body } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "body", body } };

				return httpDefaultException;
			});

			// The retry hook is null here. Unlike the stream overload, there is no consumed stream
			// to rebuild between attempts.
			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("CreateNodes", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return resultValue;
		}

		/// <summary>
		/// Create a list of new of new nodes with gzip stream content
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="body">Information and content of node(s) being uploaded</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of MappingNode</returns>
		public async System.Threading.Tasks.Task<MappingNode> CreateNodesGZippedAsync(CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken))
		{
			GZippedStreamProvider streamProvider = null;
			try
			{
				// The provider is created inside the try. If its constructor throws,
				// streamProvider stays null and the finally skips it.
				streamProvider = new JsonObjectGZippedStream<CreateNodeRequest>(body);
				var contentType = "application/json";
				// The media type stays JSON even when the bytes are compressed. Compression is
				// signalled separately, by Content-Encoding, which the stream overload adds from
				// IsContentInGzip.
				return await this.CreateNodesAsync(streamProvider, cancelToken, contentType);
			}
			finally
			{

				// This runs after the inner call and all its attempts have finished. An
				// HttpApiException thrown from that call still holds this provider in
				// OperationParameters, and the provider is already disposed when the caller
				// catches it.
				streamProvider?.Dispose();
			}
		}

		/// <summary>
		/// Delete a node by NodeId
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="nodeId">Node Id to be deleted</param>
		/// <param name="deviceId">Device Id if of the device owning the request</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of void</returns>
		public async System.Threading.Tasks.Task DeleteNodeAsync(string nodeId, string deviceId, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'nodeId' is set
			if (nodeId == null)
				throw new HttpApiException(400, "Missing required parameter 'nodeId' when calling NodeApi->DeleteNode");
			// verify the required parameter 'deviceId' is set
			if (deviceId == null)
				throw new HttpApiException(400, "Missing required parameter 'deviceId' when calling NodeApi->DeleteNode");

			// nodeId and deviceId are concatenated unescaped, so each must already be a valid
			// single path segment. A '/' or '?' inside either would change the route.
			var localVarPath = "node/" + nodeId + "/" + deviceId;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							return await client.DELETEAsync(localVarPath, combinedCancelToken);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};



			// No response body is read on success, so the outcome rests on the status alone.
			Func<HttpClient, HttpResponseMessage, Task<bool>> read = null;


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				// 400, 403 and 409 bodies are parsed as Error whatever their content type. Other
				// statuses need a JSON media type to be parsed.
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, myErrorResponse);
				}
				if (response.StatusCode == HttpStatusCode.Forbidden)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, myErrorResponse);
				}
				if (response.StatusCode == HttpStatusCode.Conflict)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("DeleteNode", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return;
		}

		/// <summary>
		/// Get a node data by NodeId
		/// </summary>
		/// <remarks>
		/// Data is never deleted; When a node is delete, <br>a node with DataType set to Unknown is returned</i>
		/// </remarks>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="nodeId">Node Id</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of DataNode</returns>
		public async System.Threading.Tasks.Task<DataNode> GetNodeAsync(string nodeId, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'nodeId' is set
			if (nodeId == null)
				throw new HttpApiException(400, "Missing required parameter 'nodeId' when calling NodeApi->GetNode");

			// nodeId is placed in the path unescaped and must be a single valid segment.
			var localVarPath = "node/" + nodeId;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							// ResponseContentRead asks for the whole body to be buffered before
							// the call completes. The download is then covered by the five-minute
							// limit, and read works on content already in memory.
							return await client.GETAsync(localVarPath, combinedCancelToken, HttpCompletionOption.ResponseContentRead);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};

			DataNode resultValue = default(DataNode);


			Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
			{
				resultValue = await response.Content.ReadAsAsync<DataNode>(cancelToken);
				return true;
			};


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId } }, myErrorResponse);
				}
				if (response.StatusCode == HttpStatusCode.Forbidden)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "nodeId", nodeId } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("GetNode", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return resultValue;
		}

		/// <summary>
		/// Get a node data by NodeId; with modified time after the specified date-time
		/// </summary>
		/// <remarks>
		/// Data is never deleted; When a node is delete, <br>a node with DataType set to Unknown is returned</i>
		/// </remarks>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="nodeId">Node Id</param>
		/// <param name="modifiedTime">Date-time where all node(s) last update has to be greater than - format: yyyy-MM-ddTHH:mm:ss.SSSZ</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of DataNode</returns>
		public async System.Threading.Tasks.Task<DataNode> GetNodeModifiedSinceAsync(string nodeId, string modifiedTime, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'nodeId' is set
			if (nodeId == null)
				throw new HttpApiException(400, "Missing required parameter 'nodeId' when calling NodeApi->GetNodeModifiedSince");
			// verify the required parameter 'modifiedTime' is set
			if (modifiedTime == null)
				throw new HttpApiException(400, "Missing required parameter 'modifiedTime' when calling NodeApi->GetNodeModifiedSince");

			// Both values go into the path unescaped. modifiedTime is expected in the form
			// yyyy-MM-ddTHH:mm:ss.SSSZ, and its ':' and '.' characters are sent as they are.
			var localVarPath = "node/" + nodeId + "/modifiedsince/" + modifiedTime;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							return await client.GETAsync(localVarPath, combinedCancelToken, HttpCompletionOption.ResponseContentRead);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};

			DataNode resultValue = default(DataNode);


			Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
			{
				resultValue = await response.Content.ReadAsAsync<DataNode>(cancelToken);
				return true;
			};


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "modifiedTime", modifiedTime } }, myErrorResponse);
				}
				if (response.StatusCode == HttpStatusCode.Forbidden)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "modifiedTime", modifiedTime } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "modifiedTime", modifiedTime } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "nodeId", nodeId }, { "modifiedTime", modifiedTime } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("GetNodeModifiedSince", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return resultValue;
		}

		/// <summary>
		/// Check if there are at least 1 (visible) changes after the specified date-time
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="modifiedTime">Date-time where all node(s) last update has to be greater than - format: yyyy-MM-ddTHH:mm:ss.SSSZ</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of void</returns>
		public async System.Threading.Tasks.Task HasChangesSinceAsync(string modifiedTime, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'modifiedTime' is set
			if (modifiedTime == null)
				throw new HttpApiException(400, "Missing required parameter 'modifiedTime' when calling NodeApi->HasChangesSince");

			// This route names no node; haschangessince is a fixed segment placed before the time
			// value.
			var localVarPath = "node/haschangessince/" + modifiedTime;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							return await client.GETAsync(localVarPath, combinedCancelToken, HttpCompletionOption.ResponseContentRead);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};



			// Nothing is read from the body and the method returns no value. Whether there are
			// changes is carried only by how PerformExchange and ResponseChecker treat the status.
			Func<HttpClient, HttpResponseMessage, Task<bool>> read = null;


			// No status is parsed unconditionally here. An error with a non-JSON body always goes
			// to the default factory.
			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "modifiedTime", modifiedTime } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "modifiedTime", modifiedTime } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("HasChangesSince", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return;
		}

		/// <summary>
		/// Renew device lock
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="deviceId">Device Id if of the device owning the lock to be renewed</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of void</returns>
		public async System.Threading.Tasks.Task KeepLockAliveAsync(string deviceId, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'deviceId' is set
			if (deviceId == null)
				throw new HttpApiException(400, "Missing required parameter 'deviceId' when calling NodeApi->KeepLockAlive");

			// The path carries only the device id; no node is named.
			var localVarPath = "lock/keep-alive/" + deviceId;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							// This POST sends no body; the device id in the path is the whole
							// request.
							return await client.POSTAsync(localVarPath, combinedCancelToken);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};



			Func<HttpClient, HttpResponseMessage, Task<bool>> read = null;


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "deviceId", deviceId } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("KeepLockAlive", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return;
		}

		/// <summary>
		/// Get a lis of node data(s)
		/// </summary>
		/// <remarks>
		/// Data is never deleted; When a node is delete, <br>a node with DataType set to Unknown is returned</i>
		/// </remarks>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of DataNode</returns>
		public async System.Threading.Tasks.Task<DataNode> ListOfNodesAsync(CancellationToken cancelToken = default(CancellationToken))
		{
			// This is the same "node" path the create calls use; the GET verb makes it a listing.
			var localVarPath = "node";
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							return await client.GETAsync(localVarPath, combinedCancelToken, HttpCompletionOption.ResponseContentRead);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};

			DataNode resultValue = default(DataNode);


			Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
			{
				resultValue = await response.Content.ReadAsAsync<DataNode>(cancelToken);
				return true;
			};


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					// There are no request parameters to record. This branch uses the overload
					// without a parameter dictionary, and the default branch below leaves
					// OperationParameters as the factory set it.
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode),excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("ListOfNodes", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return resultValue;
		}

		/// <summary>
		/// Get a lis of node data(s) modified after the specified date-time
		/// </summary>
		/// <remarks>
		/// Data is never deleted; When a node is delete, <br>a node with DataType set to Unknown is returned</i>
		/// </remarks>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="modifiedTime">Date-time where all node(s) last update has to be greater than - format: yyyy-MM-ddTHH:mm:ss.SSSZ</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of DataNode</returns>
		public async System.Threading.Tasks.Task<DataNode> ListOfNodesModifiedSinceAsync(string modifiedTime, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'modifiedTime' is set
			if (modifiedTime == null)
				throw new HttpApiException(400, "Missing required parameter 'modifiedTime' when calling NodeApi->ListOfNodesModifiedSince");

			// modifiedTime is appended unescaped in the same format as in the single-node variant.
			var localVarPath = "node/modifiedsince/" + modifiedTime;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							return await client.GETAsync(localVarPath, combinedCancelToken, HttpCompletionOption.ResponseContentRead);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};

			DataNode resultValue = default(DataNode);


			Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
			{
				resultValue = await response.Content.ReadAsAsync<DataNode>(cancelToken);
				return true;
			};


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "modifiedTime", modifiedTime } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "modifiedTime", modifiedTime } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("ListOfNodesModifiedSince", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return resultValue;
		}

		/// <summary>
		/// Lock a node
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="nodeId">Node Id to be locked</param>
		/// <param name="deviceId">Device Id if of the device owning the request</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of void</returns>
		public async System.Threading.Tasks.Task LockNodeAsync(string nodeId, string deviceId, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'nodeId' is set
			if (nodeId == null)
				throw new HttpApiException(400, "Missing required parameter 'nodeId' when calling NodeApi->LockNode");
			// verify the required parameter 'deviceId' is set
			if (deviceId == null)
				throw new HttpApiException(400, "Missing required parameter 'deviceId' when calling NodeApi->LockNode");

			// Lock and unlock share the path lock/{nodeId}/{deviceId}. Only the verb differs: POST
			// here, DELETE in UnlockNodeAsync.
			var localVarPath = "lock/" + nodeId + "/" + deviceId;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							// This POST sends no body; node and device are taken from the path.
							return await client.POSTAsync(localVarPath, combinedCancelToken);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};



			Func<HttpClient, HttpResponseMessage, Task<bool>> read = null;


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, myErrorResponse);
				}
				if (response.StatusCode == HttpStatusCode.Forbidden)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("LockNode", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return;
		}

		/// <summary>
		/// Unlock a node
		/// </summary>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="nodeId">Node Id to be locked</param>
		/// <param name="deviceId">Device Id if of the device owning the request</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of void</returns>
		public async System.Threading.Tasks.Task UnlockNodeAsync(string nodeId, string deviceId, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'nodeId' is set
			if (nodeId == null)
				throw new HttpApiException(400, "Missing required parameter 'nodeId' when calling NodeApi->UnlockNode");
			// verify the required parameter 'deviceId' is set
			if (deviceId == null)
				throw new HttpApiException(400, "Missing required parameter 'deviceId' when calling NodeApi->UnlockNode");

			// This is the same path as LockNodeAsync; the DELETE verb below is what releases the
			// lock.
			var localVarPath = "lock/" + nodeId + "/" + deviceId;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							return await client.DELETEAsync(localVarPath, combinedCancelToken);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};



			Func<HttpClient, HttpResponseMessage, Task<bool>> read = null;


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, myErrorResponse);
				}
				if (response.StatusCode == HttpStatusCode.Forbidden)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "nodeId", nodeId }, { "deviceId", deviceId } };

				return httpDefaultException;
			});

			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("UnlockNode", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return;
		}

		/// <summary>
		/// Update a list of nodes
		/// </summary>
		/// <remarks>
		/// If node has already been locked by another device,<br> a node located in Updated array would be returned unchanged;<br>
		/// Success if all nodes has been update successfully (even if Updated array is not empty), <br>
		/// Conflict if at least one node is returned in Conflicted response array, <br>
		/// </remarks>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="deviceId">Device Id if of the device owning the request</param>
		/// <param name="body">Update node request(s) being uploaded</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <param name="contentType">content type of stream object</param>
		/// <returns>Task of MappingNode</returns>
		public async System.Threading.Tasks.Task<MappingNode> UpdateNodesAsync(string deviceId, IReadableStreamProvider body, CancellationToken cancelToken = default(CancellationToken), string contentType = null)
		{
			// verify the required parameter 'deviceId' is set
			if (deviceId == null)
				throw new HttpApiException(400, "Missing required parameter 'deviceId' when calling NodeApi->UpdateNodes");
			// verify the required parameter 'body' is set
			if (body == null)
				throw new HttpApiException(400, "Missing required parameter 'body' when calling NodeApi->UpdateNodes");

			// Updates go with PUT to node/update/{deviceId}, whereas creates POST to node.
			var localVarPath = "node/update/" + deviceId;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			if (string.IsNullOrWhiteSpace(contentType))
				contentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// The content setup matches the create stream overload: a 1 MiB buffer, plus gzip
			// Content-Encoding only when the provider says its stream is compressed. The retry
			// hook below must rebuild it identically.
			var bodyStreamContent = new StreamContent(body.Stream, 1048576);
			bodyStreamContent.Headers.Add("Content-Type", contentType);
			if (body.IsContentInGzip)
				bodyStreamContent.Headers.Add("Content-Encoding", "gzip");
			// As in the create overload, the finally disposes whichever StreamContent is current
			// after any retry.
			try
			{
				// make the HTTP request
				Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
				{
					var combinedCancelToken = cancelToken;
					using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
					{
						using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
						{
							combinedCancelToken = linkedCts.Token;
							try
							{
								return await client.PUTAsync(localVarPath, bodyStreamContent, combinedCancelToken);
							}
							catch (System.OperationCanceledException)
							{
								cancelToken.ThrowIfCancellationRequested();
								//defensive programming
								throw;
							}
						}
					}
				};

				MappingNode resultValue = default(MappingNode);


				Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
				{
					resultValue = await response.Content.ReadAsAsync<MappingNode>(cancelToken);
					return true;
				};


				var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
				{
					if (response.StatusCode == HttpStatusCode.BadRequest)
					{
						// do what after an error: it's time to do something with the response first
						var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
						return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, myErrorResponse);
					}
					if (response.StatusCode == HttpStatusCode.Forbidden)
					{
						// do what after an error: it's time to do something with the response first
						var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
						return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, myErrorResponse);
					}
					// 409 is the Conflict case from the remarks: at least one node was returned as
					// conflicted. Its Error body is parsed whatever the content type.
					if (response.StatusCode == HttpStatusCode.Conflict)
					{
						// do what after an error: it's time to do something with the response first
						var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
						return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, myErrorResponse);
					}
					// do what after an error: it's time to do something with the response first
					if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
					{
						var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
						return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, excep);
					}

					// any other error DEFAULT
					//
					// Fire default exception factory.
					var httpDefaultException = await ExceptionFactory(response);
					if (httpDefaultException is HttpApiException)
						(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } };

					return httpDefaultException;
				});

				await this.Configuration.ApiClient.PerformExchange(send,
					(response) => { return ResponseChecker("UpdateNodes", response); },
					read,
					queryParams,
					localVarHeaderParams,
					authService,
					cancelToken,
					onError ?? ExceptionFactory,
					true,
					async () =>
					{
						// The order is the same as in CreateNodesAsync: dispose the spent content,
						// reinitialise the provider, then read body.Stream again and rebuild the
						// headers.
						bodyStreamContent.Dispose();
						await body.ReInitializeStream();
						bodyStreamContent = new StreamContent(body.Stream, 1048576);
						bodyStreamContent.Headers.Add("Content-Type", contentType);
						if (body.IsContentInGzip)
							bodyStreamContent.Headers.Add("Content-Encoding", "gzip");
					})
					.ConfigureAwait(false);

				return resultValue;
			}
			finally
			{
				// This disposes the current content and its stream; the provider is left to the
				// caller.
				bodyStreamContent?.Dispose();
			}
		}

		/// <summary>
		/// Update a list of nodes
		/// </summary>
		/// <remarks>
		/// If node has already been locked by another device,<br> a node located in Updated array would be returned unchanged;<br>
		/// Success if all nodes has been update successfully (even if Updated array is not empty), <br>
		/// Conflict if at least one node is returned in Conflicted response array, <br>
		/// </remarks>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="deviceId">Device Id if of the device owning the request</param>
		/// <param name="body">Update node request(s) being uploaded</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of MappingNode</returns>
		public async System.Threading.Tasks.Task<MappingNode> UpdateNodesAsync(string deviceId, CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken))
		{
			// verify the required parameter 'deviceId' is set
			if (deviceId == null)
				throw new HttpApiException(400, "Missing required parameter 'deviceId' when calling NodeApi->UpdateNodes");
			// verify the required parameter 'body' is set
			if (body == null)
				throw new HttpApiException(400, "Missing required parameter 'body' when calling NodeApi->UpdateNodes");

			var localVarPath = "node/update/" + deviceId;
			List<KeyValuePair<string, string>> queryParams = null;
			var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
			var localVarHttpContentTypes = new String[] {
				"application/json"
			};
			var localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
			var localVarHttpHeaderAccepts = new String[] {
				"application/json"
			};
			var localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
			if (localVarHttpHeaderAccept != null)
				localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

			var authService = Configuration.AuthService;

			if ((queryParams?.Count ?? 0) > 0)
				localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery(localVarPath, queryParams);

			// make the HTTP request
			Func<HttpClient, Task<HttpResponseMessage>> send = async (client) =>
			{
				var combinedCancelToken = cancelToken;
				using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
				{
					using (var linkedCts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
					{
						combinedCancelToken = linkedCts.Token;
						try
						{
							// The request object is passed to PUTAsync as it is; serialisation is
							// left to the client.
							return await client.PUTAsync(localVarPath, body, combinedCancelToken);
						}
						catch (System.OperationCanceledException)
						{
							cancelToken.ThrowIfCancellationRequested();
							//defensive programming
							throw;
						}
					}
				}
			};

			MappingNode resultValue = default(MappingNode);


			Func<HttpClient, HttpResponseMessage, Task<bool>> read = async (client, response) =>
			{
				resultValue = await response.Content.ReadAsAsync<MappingNode>(cancelToken);
				return true;
			};


			var onError = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) =>
			{
				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, myErrorResponse);
				}
				if (response.StatusCode == HttpStatusCode.Forbidden)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, myErrorResponse);
				}
				// A conflict here is reported through the parsed Error body; no partial
				// MappingNode is returned to the caller.
				if (response.StatusCode == HttpStatusCode.Conflict)
				{
					// do what after an error: it's time to do something with the response first
					var myErrorResponse = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, myErrorResponse);
				}
				// do what after an error: it's time to do something with the response first
				if (response.Content.Headers.ContentType != null && HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower()))
				{
					var excep = await response.Content.ReadAsAsync<Error>(cancelToken);
					return new HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } }, excep);
				}

				// any other error DEFAULT
				//
				// Fire default exception factory.
				var httpDefaultException = await ExceptionFactory(response);
				if (httpDefaultException is HttpApiException)
					(httpDefaultException as HttpApiException).OperationParameters = new Dictionary<string, object> { { "deviceId", deviceId }, { "body", body } };

				return httpDefaultException;
			});

			// The retry hook is null because there is no consumed stream to rebuild between
			// attempts.
			await this.Configuration.ApiClient.PerformExchange(send,
				(response) => { return ResponseChecker("UpdateNodes", response); },
				read,
				queryParams,
				localVarHeaderParams,
				authService,
				cancelToken,
				onError ?? ExceptionFactory,
				true,
				null)
				.ConfigureAwait(false);

			return resultValue;
		}

		/// <summary>
		/// Update a list of nodes with gzip stream content
		/// </summary>
		/// <remarks>
		/// If node has already been locked by another device,<br> a node located in Updated array would be returned unchanged;<br>
		/// Success if all nodes has been update successfully (even if Updated array is not empty), <br>
		/// Conflict if at least one node is returned in Conflicted response array, <br>
		/// </remarks>
		/// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
		/// <param name="deviceId">Device Id if of the device owning the request</param>
		/// <param name="body">Update node request(s) being uploaded</param>
		/// <param name="cancelToken">Cancellation Token to cancel the request.</param>
		/// <returns>Task of MappingNode</returns>
		public async System.Threading.Tasks.Task<MappingNode> UpdateNodesGZippedAsync(string deviceId, CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken))
		{
			GZippedStreamProvider streamProvider = null;
			try
			{
				// The provider is created inside the try. A constructor failure leaves it null,
				// and the finally skips it.
				streamProvider = new JsonObjectGZippedStream<CreateNodeRequest>(body);
				// The media type stays JSON. Compression, if any, is signalled by the
				// Content-Encoding header that the stream overload adds.
				var contentType = "application/json";
				return await this.UpdateNodesAsync(deviceId, streamProvider, cancelToken, contentType);
			}
			finally
			{

				// This runs after every attempt has finished. Any HttpApiException from the call
				// still references this provider in OperationParameters, already disposed by the
				// time the caller sees it.
				streamProvider?.Dispose();
			}
		}

		#endregion
	}
}
