/*
 * Confirms an email change through a single GET endpoint. ChangeEmailConfirmationAsync rejects
 * null arguments, copies the configured default headers and adds an Accept value, then puts email
 * and token into the query string. It hands four delegates to
 * Configuration.ApiClient.PerformExchange: one sends the request, one checks the status, one reads
 * the body, and one builds exceptions. The body reader writes into a captured local, and the
 * method returns that local once the exchange finishes. Configuration, ResponseChecker and
 * ExceptionFactory are settable per instance and are read while each call runs.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Model;

using Sync.JALTALOR.SSO.Client;

namespace Sync.JALTALOR.SSO.Api
{
    public class HtmlApi : IHtmlApi
    {
        /// <summary>
        /// The constructor overwrites this initial value with
        /// HttpConfiguration.DefaultExceptionFactory. After that, every read goes through the
        /// ExceptionFactory getter and its single-cast check.
        /// </summary>
        private Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory _exceptionFactory = (response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlApi"/> class
        /// using HttpConfiguration.Default
        /// </summary>
        public HtmlApi(HttpConfiguration configuration = null)
        {
            // A null argument falls back to HttpConfiguration.Default. Base path, default headers
            // and ApiClient then all come from that object.
            if (configuration == null) // use the default one in Configuration
                this.Configuration = HttpConfiguration.Default;
            else
                this.Configuration = configuration;

            // Both hooks start as the configuration-wide defaults, and either can be replaced on
            // this instance after construction.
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
                // Invoking a combined delegate would return only the last factory's result, so
                // reading the property throws instead. For example, after assigning a + b the
                // invocation list has length 2 and the next read throws InvalidOperationException.
                // The setter does not check, so the failure appears at the next read, including
                // the one inside the per-call factory.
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
        /// change the email confirm
        ///
        /// This endpoint means that the user confirm the change of email, returning a token.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.Services.GeneralClient.HttpApiException">Thrown when fails to make API call</exception>
        /// <param name="email"></param>
        /// <param name="token"></param>
        /// <param name="cancelToken">Token that enables callers to cancel the request.</param>
        /// <returns>string</returns>
        public async System.Threading.Tasks.Task<string> ChangeEmailConfirmationAsync(string email, string token, CancellationToken cancelToken = default)
        {
            // verify the required parameter 'email' is set
            if (email == null)
                throw new HttpApiException(400, "Missing required parameter 'email' when calling HtmlApi->ChangeEmailConfirmation");
            // verify the required parameter 'token' is set
            if (token == null)
                throw new HttpApiException(400, "Missing required parameter 'token' when calling HtmlApi->ChangeEmailConfirmation");

            // The query string is added further down, once email and token have been turned into
            // key/value pairs.
            var localVarPath = "email/change/confirmation";

            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string,string>> queryParams = null;
            // This is a copy of Configuration.DefaultHeader, so adding Accept here does not change
            // the shared headers used by other calls.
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
            // This variable holds the Accept value chosen from text/html and application/json.
            // When the helper returns null, no Accept header is sent.
            string _contentType = this.Configuration.ApiClient.SelectHeaderAccept(_accepts);

            // Dictionary.Add throws ArgumentException if DefaultHeader already holds a key equal
            // to "Accept".
            if (_contentType != null)
                localVarHeaderParams.Add("Accept", _contentType);

            queryParams = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

            // Both values passed the null guards above, so both are handed to
            // ParameterToKeyValuePairs and their pairs are appended in order, email first.
            if (email != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "email", email)); // query parameter
            if (token != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "token", token)); // query parameter

            // When at least one pair was produced, the plain path is replaced by the
            // path-plus-query string that GeneratePathAndQuery builds from the same base path.
            if (queryParams != null && queryParams?.Count > 0)
                localVarPath = this.Configuration.ApiClient.GeneratePathAndQuery("email/change/confirmation", queryParams);

            #region Send Request delegate

                // The token sources are created on each invocation and disposed when it ends. The
                // request is bounded by the caller's token and by a 5-minute timer, whichever
                // fires first.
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
                            // This tells the two cancellation sources apart. If the caller
                            // cancelled, the rethrown exception carries the caller's token.
                            // Otherwise the 5-minute timer fired and the original exception
                            // propagates unchanged.
                            cancelToken.ThrowIfCancellationRequested();
                            throw;
                        }
                    }
                };

            #endregion

            // The receive delegate below assigns this variable. It stays null unless
            // PerformExchange invokes that delegate.
            System.String resultValue = null;

            #region Receive Response body delegate

                Func<System.Net.Http.HttpClient, System.Net.Http.HttpResponseMessage, System.Threading.Tasks.Task<bool>> recvResponseBodyFunc = async(client, response) => {
                    // The body is read with the caller's token only, so the 5-minute limit does
                    // not cover this read.
                    resultValue = await response.Content.ReadAsAsync<string>(cancelToken);
                    return true;
                };
            #endregion

            // This per-call factory records email and token as the exception's operation
            // parameters. For example, a 400 reply with an application/json body yields an
            // HttpApiException with code 400 and the message "Error calling <request URI>. Status
            // BadRequest", which carries the decoded Error model.
            Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory ef_close_over = null;
            ef_close_over = new Sync.JALTALOR.Services.GeneralClient.HttpExceptionFactory(async (response) => {
                // Lower-casing the media type lets mixed-case values such as Application/Json
                // reach IsJsonMime in one form.
                if (response.Content.Headers.ContentType != null && Sync.JALTALOR.SSO.Client.HttpApiClient.IsJsonMime(response.Content.Headers.ContentType.MediaType.ToLower())) {
                    var model = await response.Content.ReadAsAsync<Error>(cancelToken);
                    var dictionary = new System.Collections.Generic.Dictionary<string, object>();
                    dictionary[ "email" ] = email;
                    dictionary[ "token" ] = token;
                    return new Sync.JALTALOR.Services.GeneralClient.HttpApiException((int)response.StatusCode, string.Format("Error calling {0}. Status {1}", response.RequestMessage?.RequestUri, response.StatusCode), dictionary, model);
                } else
                    {
                        // Reading through the property applies the multicast check. A result that
                        // is not an HttpApiException, including null, is returned without
                        // parameters.
                        System.Exception exception = await ExceptionFactory(response);
                        if (exception is Sync.JALTALOR.Services.GeneralClient.HttpApiException httpApiException)
                        {
                            System.Collections.Generic.Dictionary<string, object> dictionary1 = new System.Collections.Generic.Dictionary<string, object>();
                            dictionary1[ "email" ] = email;
                            dictionary1[ "token" ] = token;
                            httpApiException.OperationParameters = dictionary1;
                        }
                        return exception;
                    }
            });

            // make the HTTP request
            await Configuration.ApiClient.PerformExchange(
                sendRequestFunc,
                (response) => ResponseChecker("ChangeEmailConfirmation", response),
                recvResponseBodyFunc,
                queryParams,
                localVarHeaderParams,
                null,
                cancelToken,
                ef_close_over ?? this.ExceptionFactory,
                true,
                null
                );

            // Null if the exchange finished without calling the receive delegate.
            return resultValue;
        }

    }
}
