/*
 * Wraps three endpoints under treevault/. TreeVaultLinkManagerAsync gets an object for a link key,
 * TreeVaultLiveChatAsync posts a LiveChatRequest, and TreeVaultPrivacyAgreementTextAsync gets the
 * agreement page without reading its body. Each method validates its arguments, copies the default
 * headers and adds Accept, then builds a send delegate with a 5-minute timeout linked to the
 * caller's token. It may add a receive delegate that fills a captured result, plus a per-call
 * exception factory. All of these go to Configuration.ApiClient.PerformExchange. The instance
 * ExceptionFactory is the fallback for error replies that are not JSON.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Model;

using Sync.JALTALOR.SSO.Client;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class TreeVaultApi : ITreeVaultApi
    {
        /// <summary>
        /// The constructor replaces this initial value. The stored delegate is used only through
        /// the ExceptionFactory property, which rejects multicast delegates.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeVaultApi"/> class
        /// using HttpConfiguration.Default
        /// </summary>
        public TreeVaultApi(HttpConfiguration configuration = null)
        {
            // When no configuration is supplied, HttpConfiguration.Default provides the base path,
            // the default headers and the ApiClient used by every method here.
            if (configuration == null) // use the default one in Configuration
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // The status checker and the fallback exception factory begin as the configuration
            // defaults and can be swapped per instance afterwards.
            this.ResponseChecker = HttpConfiguration.DefaultResponseCheckerMethod;
            this.ExceptionFactory = HttpConfiguration.DefaultExceptionFactory;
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
                // A delegate built from two or more factories would hand back only the last one's
                // exception, so any read of such a value throws InvalidOperationException. That
                // includes the reads inside the per-call factories.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Provides a delegate method test api responses for expected status codes.
        /// </summary>
        public Func<string, System.Net.Http.HttpResponseMessage, bool> ResponseChecker { get; set; }

        /// <summary>
        /// TreeVault link manager
        ///
        /// This endpoint means that the user confirms the connection, returning the link manager web object to manage the Signer.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="linkKey">the hexadecimal identifier of the Signer connection</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>Error</returns>
        public async System.Threading.Tasks.Task<Error> TreeVaultLinkManagerAsync(string linkKey, CancellationToken cancelToken = default)
        {
            // verify the required parameter 'linkKey' is set
            if (linkKey == null)
                throw new HttpApiException(400, "Missing required parameter 'linkKey' when calling TreeVaultApi->TreeVaultLinkManager");

            // The key is appended as it is. For example, linkKey "3fa9" gives
            // treevault/link/manager/3fa9, and an empty string passes the null check and gives
            // treevault/link/manager/.
            var localVarPath = "treevault/link/manager/" + linkKey; // path parameter

            // Nothing assigns this list in this method, so it reaches PerformExchange as null.
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string,string>> queryParams = null;
            // Copying keeps the Accept entry added below out of Configuration.DefaultHeader. Add
            // throws if the defaults already contain an "Accept" key.
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            string[] _contentTypes = new string[] {
                "application/json",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(_contentTypes);
            string[] _accepts = new string[] {
                "text/html",
                "application/json"
            };
            // This variable holds the Accept value chosen from text/html and application/json, not
            // a request content type. Null means no Accept header is added.
            string _contentType = this.Configuration.ApiClient.SelectHeaderAccept(_accepts);

            if (_contentType != null)
                localVarHeaderParams.Add("Accept", _contentType);

            // queryParams is still null here, so the path built from linkKey is used unchanged.
            if (queryParams != null && queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery("treevault/link/manager/" + linkKey, queryParams);

            #region Send Request delegate

                // Each invocation creates and disposes its own 5-minute timer, linked with the
                // caller's token into the token passed to GETAsync.
                Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> sendRequestFunc = async (client) => {
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // 5 minutes max.
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        var req_cancelToken = linkedCts.Token;
                        try
                        {
                            // make the HTTP request
           return await client.GETAsync(localVarPath, req_cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
                        }
                        catch (System.OperationCanceledException)
                        {
                            // If the caller's token is cancelled, the exception thrown carries
                            // that token. Otherwise the timeout caused the cancellation and the
                            // original exception is rethrown.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                };

            #endregion

            // On success the body is decoded into the Error model, which is also this method's
            // declared return type.
            Sync.JALTALOR.SSO.Model.Error resultValue = null;

            #region Receive Response body delegate

                Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> recvResponseBodyFunc = async(client, response) => {
                    // The read uses only the caller's token, so the 5-minute limit on sending does
                    // not apply to it.
                    resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.Error>(cancelToken);
                    return true;
                };
            #endregion

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ef_close_over = null;
            ef_close_over = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                // A 404 reply is checked before the content type. Its body is never read, and the
                // exception carries the linkKey parameter and the fixed text "Link not found".
                if (response.StatusCode == HttpStatusCode.NotFound) {
                    var dictionary = new System.Collections.Generic.Dictionary<string, object>();
                    dictionary[ "linkKey" ] = linkKey;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionary, "Link not found");
                }
                // For other JSON error replies, the body becomes an Error model. For example, a
                // 409 gives code 409 and "Error calling <request URI>. Status Conflict".
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.SSO.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var model = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var dictionary = new System.Collections.Generic.Dictionary<string, object>();
                    dictionary[ "linkKey" ] = linkKey;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionary, model);
                } else
                    {
                        // Non-JSON errors go to the instance factory. Only when it returns an
                        // HttpApiException does the exception get the linkKey parameter attached,
                        // and null or other exception types pass through untouched.
                        System.Exception exception = await ExceptionFactory(response);
                        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException httpApiException)
                        {
                            System.Collections.Generic.Dictionary<string, object> dictionary1 = new System.Collections.Generic.Dictionary<string, object>();
                            dictionary1[ "linkKey" ] = linkKey;
                            httpApiException.OperationParameters = dictionary1;
                        }
                        return exception;
                    }
            });

            // make the HTTP request
            await Configuration.ApiClient.PerformExchange(
                sendRequestFunc,
                (response) => ResponseChecker("TreeVaultLinkManager", response),
                recvResponseBodyFunc,
                queryParams,
                localVarHeaderParams,
                null,
                cancelToken,
                ef_close_over ?? this.ExceptionFactory,
                true,
                null
                );

            // Null unless PerformExchange invoked the receive delegate.
            return resultValue;
        }

        /// <summary>
        /// TreeVault LiveChat chat to call for help
        ///
        /// This endpoint calls for assistance from the BOT.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="body">LiveChatRequest</param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>LiveChatResponse</returns>
        public async System.Threading.Tasks.Task<LiveChatResponse> TreeVaultLiveChatAsync(LiveChatRequest body, CancellationToken cancelToken = default)
        {
            // Only null is rejected here, and the check happens before any header or path work.
            if (body == null)
                throw new HttpApiException(400, "Missing required parameter 'body' when calling TreeVaultApi->TreeVaultLiveChat");

            // This path takes no parameters; the request data travels only in the posted body.
            var localVarPath = "treevault/link/livechat";

            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string,string>> queryParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            // Only JSON is listed for the request body, unlike the three-type list the GET methods
            // pass.
            string[] _contentTypes = new string[] {
                "application/json"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(_contentTypes);
            // The reply is expected as JSON alone, so the chosen Accept value, if any, comes from
            // this one entry.
            string[] _accepts = new string[] {
                "application/json"
            };
            string _contentType = this.Configuration.ApiClient.SelectHeaderAccept(_accepts);

            if (_contentType != null)
                localVarHeaderParams.Add("Accept", _contentType);

            // queryParams is never filled in this method, so this branch is skipped and the fixed
            // path is used.
            if (queryParams != null && queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery("treevault/link/livechat", queryParams);

            #region Send Request delegate

                // The send delegate captures body and passes it to POSTAsync, under a 5-minute
                // timer linked with the caller's token.
                Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> sendRequestFunc = async (client) => {
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // 5 minutes max.
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        var req_cancelToken = linkedCts.Token;
                        try
                        {
                            // make the HTTP request
           return await client.POSTAsync(localVarPath, body, req_cancelToken);
                        }
                        catch (System.OperationCanceledException)
                        {
                            // The caller's cancellation surfaces with the caller's token, and a
                            // timeout rethrows the original exception.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                };

            #endregion

            // The receive delegate below fills this variable, which the method returns after the
            // exchange.
            Sync.JALTALOR.SSO.Model.LiveChatResponse resultValue = null;

            #region Receive Response body delegate

                Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> recvResponseBodyFunc = async(client, response) => {
                    // The success body is decoded as LiveChatResponse using the caller's token.
                    resultValue = await response.Content.ReadAsAsync<Sync.JALTALOR.SSO.Model.LiveChatResponse>(cancelToken);
                    return true;
                };
            #endregion

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ef_close_over = null;
            ef_close_over = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                // A 404 reply gets the same "Link not found" text as the link manager call. The
                // parameter dictionary stores the request object itself under "body".
                if (response.StatusCode == HttpStatusCode.NotFound) {
                    var dictionary = new System.Collections.Generic.Dictionary<string, object>();
                    dictionary[ "body" ] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionary, "Link not found");
                }
                // JSON error bodies are read as the Error model and attached to the exception
                // together with the request object.
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.SSO.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var model = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var dictionary = new System.Collections.Generic.Dictionary<string, object>();
                    dictionary[ "body" ] = body;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionary, model);
                } else
                    {
                        // This goes through the ExceptionFactory property, so a multicast delegate
                        // throws here. Parameters are attached only to an HttpApiException result.
                        System.Exception exception = await ExceptionFactory(response);
                        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException httpApiException)
                        {
                            System.Collections.Generic.Dictionary<string, object> dictionary1 = new System.Collections.Generic.Dictionary<string, object>();
                            dictionary1[ "body" ] = body;
                            httpApiException.OperationParameters = dictionary1;
                        }
                        return exception;
                    }
            });

            // make the HTTP request
            await Configuration.ApiClient.PerformExchange(
                sendRequestFunc,
                (response) => ResponseChecker("TreeVaultLiveChat", response),
                recvResponseBodyFunc,
                queryParams,
                localVarHeaderParams,
                null,
                cancelToken,
                ef_close_over ?? this.ExceptionFactory,
                true,
                null
                );

            // Null if PerformExchange never called the receive delegate.
            return resultValue;
        }

        /// <summary>
        /// Obtain the TreeVault privacy agreement text of a HTML TreeVault registration page
        ///
        /// This endpoint means you must approve the TreeVault Service agreement in the registration process, returning the TreeVault Privacy Agreement HTML code.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task TreeVaultPrivacyAgreementTextAsync(CancellationToken cancelToken = default)
        {

            // The path is fixed and queryParams stays null, so the query branch below is skipped.
            var localVarPath = "treevault/signup/privacy/agreement/text";

            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string,string>> queryParams = null;
            var localVarHeaderParams = new System.Collections.Generic.Dictionary<string, string>(this.Configuration.DefaultHeader);
            string[] _contentTypes = new string[] {
                "application/json",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };
            this.Configuration.ApiClient.SelectHeaderContentType(_contentTypes);
            // Only text/html is offered as the Accept type, which matches the HTML agreement page
            // this endpoint returns.
            string[] _accepts = new string[] {
                "text/html"
            };
            string _contentType = this.Configuration.ApiClient.SelectHeaderAccept(_accepts);

            if (_contentType != null)
                localVarHeaderParams.Add("Accept", _contentType);

            // With queryParams null, the request goes to the fixed path above.
            if (queryParams != null && queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery("treevault/signup/privacy/agreement/text", queryParams);

            #region Send Request delegate

                // Same send pattern as the other methods: a GET with a 5-minute timer linked with
                // the caller's token, created and disposed per invocation.
                Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<HttpResponseMessage>> sendRequestFunc = async (client) => {
                    using (var timeCts = new CancellationTokenSource(TimeSpan.FromMinutes(5))) // 5 minutes max.
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, timeCts.Token))
                    {
                        var req_cancelToken = linkedCts.Token;
                        try
                        {
                            // make the HTTP request
           return await client.GETAsync(localVarPath, req_cancelToken, System.Net.Http.HttpCompletionOption.ResponseContentRead);
                        }
                        catch (System.OperationCanceledException)
                        {
                            // The caller's cancellation is reported with the caller's token; a
                            // timeout rethrows the original exception.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                };

            #endregion

            // No receive delegate is supplied, so this method neither reads nor returns the body
            // on success. The returned Task only signals that the exchange completed.
            System.Func<HttpClient, HttpResponseMessage, Task<bool>> recvResponseFunc = null;

            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ef_close_over = null;
            // The call has no arguments, so this factory attaches no operation parameters. A JSON
            // error body becomes an HttpApiException carrying the Error model.
            ef_close_over = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.SSO.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var model = await response.Content.ReadAsAsync<Error>(cancelToken);
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), model);
                } else
                    {
                        // Whatever the instance factory returns, including null, is passed back
                        // unchanged.
                        return await ExceptionFactory(response);
                    }
            });

            // make the HTTP request
            await Configuration.ApiClient.PerformExchange(
                sendRequestFunc,
                (response) => ResponseChecker("TreeVaultPrivacyAgreementText", response),
                recvResponseFunc,
                queryParams,
                localVarHeaderParams,
                null,
                cancelToken,
                ef_close_over ?? this.ExceptionFactory,
                true,
                null
                );

        }

    }
}
