using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.FTMCloud.Client
{
  /// <summary>
  /// API client is mainly responsible for making the HTTP call to the API backend.
  /// </summary>
  public class HttpApiClient
  {
    /// <summary>
    /// Gets or sets the client for making HTTP calls
    /// </summary>
    /// <value>An instance of the client</value>
    public IHttpReadableConfiguration Configuration { get; set; }

    /// <summary>
    /// The standard multipart form data MIME
    /// </summary>
    public const string StandartMultipartFormData = "multipart/form-data";
    /// <summary>
    /// The nonstandart base64 encoded multipart form data MIME
    /// </summary>
    public const string NonStandartFormEncodedData = "application/x-www-form-urlencoded";

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpApiClient"/> class
    /// </summary>
    public HttpApiClient()
    {
      Configuration = HttpConfiguration.Default;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpApiClient"/> class
    /// </summary>
    public HttpApiClient(HttpConfiguration config)
    {
      Configuration = config ?? HttpConfiguration.Default;
    }

    public async Task PerformExchange(       
      Func<HttpClient, Task<HttpResponseMessage>> sendAction,
      Func<HttpResponseMessage, bool> checkResponce,
      Func<HttpClient, HttpResponseMessage, Task<bool>> proccessResponce,
      List<KeyValuePair<string, string>> localVarQueryParams,
      Dictionary<string, string> localVarHeaderParams,
      IAuthService authSrv,
      CancellationToken cancelToken, HttpExceptionFactory exceptionFactory,
      bool isRetriable = true,
      Func<Task> prepareBeforeRetry = null)
    {
      // Correlates every log line written for this one exchange, including its retries.
      string exchangeOpLogGuid = Guid.NewGuid().ToString("N"); // Операции в связке elk используем для логгирования

      // The client is returned to the pool in the finally block only while freeHttpClient is true.
      var client = Configuration.ClientPool.AcquireClient();

      // Headers go onto DefaultRequestHeaders of a pooled client, so they persist on that client
      // after it is freed.
      InitClientHeader(client, localVarHeaderParams);

      authSrv?.PrepareHttpClient(client);

      // Set from the processing callback; false leaves both the response and the client alive for
      // a caller that keeps using them.
      var freeHttpClient = true;
      HttpResponseMessage response = null;
      try
      {
        IRepeatRequestOnNetErrorStrategy repeatOnNetErrorStrategy = null;
        // The outer loop repeats after network failures; the inner loop repeats after error status
        // codes.
        while (true)
        {
          try
          {
            IRepeatRequestStrategy repeatStrategy = null;
            IRepeatRequestStrategy repeatMultipleStrategy = null;
            while (true) // repeatMultipleStrategy - for situation when ACCESS_TOKEN_EXPIRED repeats after TOKEN_REFRESH
            {
              // make the HTTP request
              try
              {
                response = await sendAction(client);
              }
              catch (TaskCanceledException ex)
              {
                // catching .net task timeout
                Configuration.Logging?.Log(this, exchangeOpLogGuid, "HttpClient: Catching task canceled exception");
                // Only the caller's own token being signalled counts as a user cancel, and it is
                // rethrown tied to that token.
                if (ex.CancellationToken != cancelToken && cancelToken.IsCancellationRequested)
                {
                  // пользователь отменил запрос через токен отмены, пробрасываем сбой токена отмены далее
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, $"HttpClient: Cancellation token in the exception doesn't match to cancellation token that was passed to the method");
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, ex);
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, $"HttpClient: Re-throw as TaskCanceledException with the cancellation token that was passed to the method");
                  throw new TaskCanceledException(Task.FromCanceled(cancelToken));
                }

                // Any other token means the HttpClient timeout fired, so it is rewrapped as a
                // timeout HttpRequestException and reaches the network retry path.
                if (ex.CancellationToken != cancelToken)
                {
                  // .net таймаут запроса может прерываться благодаря токену отмены, 
                  // точный механизм живет в .net cancel token пропишет исключение только в одно поле, как мы уже проверили, что наш токен не сработал
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, $"HttpClient: Catching task canceled exception from .net framework:");
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, ex);
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, $"HttpClient: Re-throw as WebException inside HttpRequestException");
                  var localEx = new WebException("Timeout", ex, WebExceptionStatus.Timeout, null);
                  throw new HttpRequestException("Timeout", localEx);
                }
                throw;
              }
              // если сервер вернет код ошибки (400, 500), то WebExceptionStatus.ProtocolError,
              // для этого случая отпроцессим сообщение в средней части try catch
              catch (Exception e) when (FindWebException(e)?.Status == WebExceptionStatus.ProtocolError)
              {
                Configuration.Logging?.Log(this, exchangeOpLogGuid, $"HttpClient: Catching protocol exception:");
                Configuration.Logging?.Log(this, exchangeOpLogGuid, e);
                // для кодов ошибок проверить авторизацию, дёрнуть токен, если надо
                response = HttpResponseMessageFromWebException(FindWebException(e));
                // Without an HTTP response there is no status to check, so the original exception
                // propagates.
                if (response == null)
                  throw;
              }

              // check status code
              if (checkResponce(response))
              {
                if (proccessResponce == null)
                  break;

                freeHttpClient = await proccessResponce(client, response);
                break;
              }

              // know how many times we have called this
              if (isRetriable)
              {
                // Once a one-shot strategy such as a token refresh has run, the saved multi-repeat
                // strategy is restored for the next failure.
                if (repeatStrategy?.IsOnceRepeated == true && repeatMultipleStrategy != null)
                {
                  repeatStrategy = repeatMultipleStrategy;
                  repeatMultipleStrategy = null;
                }
              }

              // try to fix error
              if (isRetriable)
              {
                // A new strategy is looked up only when none exists or the status code no longer
                // belongs to the current one, so its repeat counter is not reset on every attempt.
                if (repeatStrategy == null ||
                    !repeatStrategy.DoesCodeRelateToStrategy(response.StatusCode))
                {
                  var repStr = Configuration.GetRepeatStrategy(response, client, authSrv, prepareBeforeRetry);
                  if (repStr == null)
                    repStr = RepeatRequestStrategyFactory.GetRepeatStrategy(response, client, authSrv, prepareBeforeRetry);
                  // A one-shot strategy displaces a multi-repeat one, which is parked so that it
                  // can be restored afterwards.
                  if (repStr != null && repStr.IsOnceRepeated)
                  {
                    if (repeatStrategy?.IsOnceRepeated == false)
                    {
                      repeatMultipleStrategy = repeatStrategy;
                    }
                  }
                  repeatStrategy = repStr;
                }
              }

              // Either no strategy applies or its repeat limit is reached, so the reply becomes an
              // exception.
              if (repeatStrategy == null || !repeatStrategy.CanRequestBeRepeated(response))
              {
                if (repeatStrategy == null)
                {
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Do not repeat because of no strategy exists");
                }
                else
                {
                  Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Do not repeat because of repeated counter filled");
                }
                // local swagger specific exceptions can be invoked in calling method
                // generic exceptions described here
                if (exceptionFactory != null)
                {
                  var exc = await exceptionFactory(response);
                  if (exc != null)
                    throw exc;
                }
                // default exception
                throw new HttpApiException((int)response.StatusCode, response.ReasonPhrase);
              }
              Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Prepare before repeat...");
              await repeatStrategy.PrepareBeforeRepeating();
              Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Repeat");
            }
            Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteSuccess(client);
            repeatStrategy = null;
            repeatMultipleStrategy = null;
            break;
          }
          catch (HttpRequestException ex)
          {
            Configuration.Logging?.Log(this, exchangeOpLogGuid, $"HttpClient: Catching exception:");
            Configuration.Logging?.Log(this, exchangeOpLogGuid, ex);

            if (isRetriable)
            {
              // As with status codes, the network strategy is replaced only when the exception is
              // not covered by the current one, so its counter keeps running.
              if (repeatOnNetErrorStrategy == null ||
                    !repeatOnNetErrorStrategy.DoesExceptionRelateToStrategy(ex))
              {
                repeatOnNetErrorStrategy = Configuration.RepeatRequestOnNetErrorStrategyFactory?.Create(ex, prepareBeforeRetry);
              }
            }

            if (repeatOnNetErrorStrategy == null ||
                    !repeatOnNetErrorStrategy.CanRequestBeRepeated())
            {
              if (repeatOnNetErrorStrategy == null)
              {
                Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Throwing because of no strategy exists");
              }
              else
              {
                Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Throwing because of repeated counter filled");
              }
              // Network failures that are not retried always reach the caller wrapped in
              // HttpServiceException.
              var hsex = new HttpServiceException(ex);
              Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, hsex);
              throw hsex;
            }
            Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Prepare before repeat...");
            await repeatOnNetErrorStrategy.PrepareBeforeRepeating(cancelToken);
            Configuration.Logging?.Log(this, exchangeOpLogGuid, $"Repeat");
          }
        }
      }
      catch (Exception ex)
      {
        Configuration.Logging?.Log(this, exchangeOpLogGuid, $"HttpClient: Throwing exception:");
        Configuration.Logging?.Log(this, exchangeOpLogGuid, ex);
        // This also runs for exceptions already reported at the network-failure throw, so the
        // observer can be notified twice.
        Configuration.PerformExchangeExecutionObserver?.ExecuteCompleteWithError(client, ex);
        throw;
      }
      finally
      {
        // refactoring still mustn't dispose responce if it is passed to proccessResponce
        if (freeHttpClient)
        {
          // Disposes only the last response; earlier responses from retried attempts are
          // reassigned without being disposed here.
          response?.Dispose();
          Configuration.ClientPool.FreeClient(client);
        }
      }
    }

    private static void InitClientHeader(HttpClient client, Dictionary<string, string> localVarHeaderParams)
    {
      foreach (var param in localVarHeaderParams)
        client.DefaultRequestHeaders.TryAddWithoutValidation(param.Key, param.Value);
    }

    /// <summary>
    /// Matches application/json or any type/subtype+json, with optional parameters after a
    /// semicolon, ignoring case.
    /// </summary>
    private static readonly Regex _jsonRegex = new Regex(@"(?i)^(application/json|[^;/ \t]+/[^;/ \t]+[+]json)[ \t]*(;.*)?$");
    /// <summary>
    /// Determines whether a string sequence is JSON MIME type.
    /// </summary>
    /// <param name="mime">String sequence to be evaluated.</param>
    /// <returns>Boolean to determine whether a string sequence is JSON MIME type.</returns>
    public static bool IsJsonMime(string mime)
    {
      // A null input returns false instead of throwing.
      return mime != null && (_jsonRegex.IsMatch(mime) || mime.Equals("application/json-patch+json"));
    }

    public bool IsFormMime(string mime)
    {
      // Throws on a null mime, unlike IsJsonMime.
      return mime.Equals(StandartMultipartFormData, StringComparison.OrdinalIgnoreCase) || mime.Equals(NonStandartFormEncodedData, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Select the Content-Type header's value from the given content-type array:
    /// if JSON type exists in the given array, use it;
    /// otherwise use the first one defined in 'consumes'
    /// </summary>
    /// <param name="contentTypes"></param>
    /// <returns>The Content-Type header to use.</returns>
    public string SelectHeaderContentType(string[] contentTypes)
    {
      // An empty list defaults to JSON; a non-empty list with no JSON, form or octet-stream type
      // throws instead of using the first entry.
      if (contentTypes.Length == 0)
        return "application/json";

      string find = null;
      string findOcted = null;

      // find form mime, if it not exists, choose binary-mime and then first mime
      foreach (var mime in contentTypes)
      {
        // JSON wins immediately, even over a form type listed earlier.
        if (IsJsonMime(mime.ToLower()))
          return mime;

        if (find == null && IsFormMime(mime))
          find = mime;

        if (findOcted == null && mime.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase))
          findOcted = mime;
      }
      
      if (find != null)
        return find;

      if (findOcted != null)
        return findOcted;

      throw new HttpApiException(400, "Unsupported content type");
    }

    /// <summary>
    /// Select the Accept header's value from the given accepts array:
    /// if JSON exists in the given array, use it;
    /// otherwise use the first one defined in 'accept'
    /// </summary>
    /// <param name="accepts"></param>
    /// <returns>The Accept header to use.</returns>
    public string SelectHeaderAccept(string[] accepts)
    {
      if (accepts.Length == 0)
        return "application/json";

      string find = null;
      string findOcted = null;
      // find form mime, if it not exists, choose binary-mime and then first mime
      foreach (var mime in accepts)
      {
        if (IsJsonMime(mime.ToLower()))
          return mime;

        if (find == null && IsFormMime(mime))
          find = mime;

        if (findOcted == null && mime.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase))
          findOcted = mime;
      }

      if (find != null)
        return find;

      if (findOcted != null)
        return findOcted;

      throw new HttpApiException(400, "Unsupported content type");
    }

    public string ParameterToString(object obj)
    {
      if (obj is DateTime)
        // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
        // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
        // https://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx#Anchor_8
        // For example: 2009-06-15T13:45:30.0000000Z
        return ((DateTime)obj).ToString(Configuration.DateTimeFormat);
      else if (obj is DateTimeOffset)
        // Return a formatted date string - Can be customized with Configuration.DateTimeFormat
        // Defaults to an ISO 8601, using the known as a Round-trip date/time pattern ("o")
        // https://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx#Anchor_8
        // For example: 2009-06-15T13:45:30.0000000Z
        return ((DateTimeOffset)obj).ToString(Configuration.DateTimeFormat);
      else if (obj is IList)
      {
        // Elements are joined with commas and no escaping, so [1, 2] becomes "1,2".
        var flattenedString = new StringBuilder();
        foreach (var param in (IList)obj)
        {
          if (flattenedString.Length > 0)
            flattenedString.Append(",");
          flattenedString.Append(param);
        }
        return flattenedString.ToString();
      }
      else if (obj is bool)
        return ((bool)obj).ToString().ToLowerInvariant(); // Ensure true/false value is lower case
      else if (obj is bool?)
        return (obj as bool?).ToString()?.ToLowerInvariant() ?? string.Empty;
      else
        return Convert.ToString(obj);
    }

    public IEnumerable<KeyValuePair<string, string>> ParameterToKeyValuePairs(string collectionFormat, string name, object value)
    {
      var parameters = new List<KeyValuePair<string, string>>();
      // preconditions
      if (IsCollection(value) && collectionFormat == "multi")
      {
        var valueCollection = value as IEnumerable;
        parameters.AddRange(from object item in valueCollection select new KeyValuePair<string, string>(name, ParameterToString(item)));
      }
      else
      {
        parameters.Add(new KeyValuePair<string, string>(name, ParameterToString(value)));
      }
      return parameters;
    }

    private static bool IsCollection(object value) => value is IList || value is ICollection;

    public string GeneratePathAndQuery(string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
    {
      var queryStringBuilder = new StringBuilder();
      foreach (var queryParamItem in queryParams)
      {
        if (queryStringBuilder.Length > 0)
          queryStringBuilder.Append('&');

        var encodedKey = System.Web.HttpUtility.UrlEncode(queryParamItem.Key);
        queryStringBuilder.Append(encodedKey + "=");

        var encodedValue = System.Web.HttpUtility.UrlEncode(queryParamItem.Value);
        queryStringBuilder.Append(encodedValue);
      }

      // The relative path is resolved against BasePath, so a leading slash in it replaces the base
      // path's own path segments.
      UriBuilder uriBuilder = new UriBuilder(new Uri(new Uri(Configuration.BasePath), relativePath));
      uriBuilder.Query = queryStringBuilder.ToString();

      var pathAndQueryof = uriBuilder.Uri.PathAndQuery;
      if (pathAndQueryof.StartsWith("\\"))
        pathAndQueryof = pathAndQueryof.Substring(1);

      return pathAndQueryof;
    }

    public static string GeneratePathAndQuery(string basePath, string relativePath, IEnumerable<KeyValuePair<string, string>> queryParams)
    {
      var queryStringBuilder = new StringBuilder();
      foreach (var queryParamItem in queryParams)
      {
        if (queryStringBuilder.Length > 0)
          queryStringBuilder.Append('&');

        var encodedKey = System.Web.HttpUtility.UrlEncode(queryParamItem.Key);
        queryStringBuilder.Append(encodedKey + "=");

        var encodedValue = System.Web.HttpUtility.UrlEncode(queryParamItem.Value);
        queryStringBuilder.Append(encodedValue);
      }

      UriBuilder uriBuilder = new UriBuilder(new Uri(new Uri(basePath), relativePath));
      uriBuilder.Query = queryStringBuilder.ToString();

      var pathAndQueryof = uriBuilder.Uri.PathAndQuery;
      if (pathAndQueryof.StartsWith("\\"))
        pathAndQueryof = pathAndQueryof.Substring(1);

      return pathAndQueryof;
    }

    /// <summary>
    /// Walks InnerException until the first WebException, returning null when the chain has none.
    /// </summary>
    private WebException FindWebException(Exception e)
    {
      WebException wex = null;

      do
      {
        wex = e as WebException;
        if (wex != null)
          break;
        e = e.InnerException;
      } while (e != null);

      return wex;
    }

    private HttpResponseMessage HttpResponseMessageFromWebException(WebException we)
    {
      HttpResponseMessage response = null;
      
      if (we.Response is HttpWebResponse resp)
      {
        // The status code and body stream are copied; the response headers, including
        // Content-Type, are not, so the JSON error branch cannot match on such responses.
        response = new HttpResponseMessage(resp.StatusCode);
        HttpContent responseBody = new StreamContent(resp.GetResponseStream());
        response.Content = responseBody;
      }

      return response;
    }
  }
}
