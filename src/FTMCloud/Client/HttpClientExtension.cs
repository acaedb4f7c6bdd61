/*
 * Extension methods on HttpClient named by HTTP verb, each taking a request URI and a cancellation
 * token and returning the pending response, so a single call fits the sendAction delegate that
 * PerformExchange takes. POST overloads send HttpContent unchanged and serialize any other value
 * through System.Net.Http.Formatting, while DELETE with a body serializes through Newtonsoft.Json
 * into UTF-8 application/json text. The class holds no state, so calls are independent of one
 * another.
 */
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Threading;
using System.Text;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Client
{
  /// <summary>
  /// With no access modifier the class is internal, so these extensions are visible only inside
  /// this assembly.
  /// </summary>
  static class HttpClientExtension
  {
    public static Task<HttpResponseMessage> POSTAsync<T>(this HttpClient httpClient, string requestUri, T data, CancellationToken cancellationToken)
    {
      // Dispatch uses the runtime type of data, so an HttpContent passed through a variable of type
      // object is sent as is.
      if (data is HttpContent)
        return POSTAsync(httpClient, requestUri, (data as HttpContent), cancellationToken);
      else
        return httpClient.PostAsJsonAsync(requestUri, data, cancellationToken);
    }

    /// <summary>
    /// A value that is not HttpContent is written by the given formatter under the given media
    /// type; HttpContent goes to the overload taking content, formatter and media type, which posts
    /// the content unchanged.
    /// </summary>
    public static Task<HttpResponseMessage> POSTAsync<T>(this HttpClient httpClient, string requestUri, T data, MediaTypeFormatter formatter, MediaTypeHeaderValue mediaType, CancellationToken cancellationToken)
    {
      if (data is HttpContent)
        return POSTAsync(httpClient, requestUri, (data as HttpContent), formatter, mediaType, cancellationToken);
      else
        return httpClient.PostAsync<T>(requestUri, data, formatter, mediaType, cancellationToken);
    }

    /// <summary>
    /// ByteArrayContent sends the array as the raw request body.
    /// </summary>
    public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, byte[] data, CancellationToken cancellationToken)
    {
      return httpClient.PostAsync(requestUri, new ByteArrayContent(data), cancellationToken);
    }

    public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken)
    {
      // A zero-length ByteArrayContent gives the POST an empty body rather than null content.
      return httpClient.PostAsync(requestUri, new ByteArrayContent(new byte[0]), cancellationToken);
    }

    public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, HttpContent content, CancellationToken cancellationToken)
    {
      return httpClient.PostAsync(requestUri, content, cancellationToken);
    }

    public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, HttpContent content, MediaTypeFormatter formatter, MediaTypeHeaderValue mediaType, CancellationToken cancellationToken)
    {
      return httpClient.PostAsync(requestUri, content, cancellationToken);
    }

    public static Task<HttpResponseMessage> PUTAsync<T>(this HttpClient httpClient, string requestUri, T data, CancellationToken cancellationToken)
    {
      return httpClient.PutAsJsonAsync(requestUri, data, cancellationToken);
    }

    public static Task<HttpResponseMessage> PUTAsync<T>(this HttpClient httpClient, string requestUri, HttpContent content, T data, CancellationToken cancellationToken)
    {
      return httpClient.PutAsync(requestUri, content, cancellationToken);
    }

    /// <summary>
    /// ResponseContentRead completes only after the body is buffered; passing ResponseHeadersRead
    /// lets a caller stream a large body.
    /// </summary>
    public static Task<HttpResponseMessage> GETAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead)
    {
      return httpClient.GetAsync(requestUri, httpCompletionOption, cancellationToken);
    }

    public static Task<HttpResponseMessage> DELETEAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken)
    {
      return httpClient.DeleteAsync(requestUri, cancellationToken);
    }

    public static Task<HttpResponseMessage> HEADAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead)
    {
      // HttpClient has no HEAD shortcut, so the request message is built here with
      // HttpMethod.Head.
      var message = new HttpRequestMessage(HttpMethod.Head, requestUri);
      return httpClient.SendAsync(message, httpCompletionOption, cancellationToken);
    }

    public static Task<HttpResponseMessage> DELETEAsync<T>(this HttpClient httpClient, string requestUri, T data, CancellationToken cancellationToken)
    {
      // HttpContent is sent as is; any other value becomes JSON text.
      var content = data is HttpContent
        ? data as HttpContent
        : new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

      // A request message is needed because DeleteAsync takes no body; RelativeOrAbsolute lets a
      // relative path resolve against the client's BaseAddress.
      var req = new HttpRequestMessage
      {
        Content = content,
        Method = HttpMethod.Delete,
        RequestUri = new Uri(requestUri, UriKind.RelativeOrAbsolute)
      };

      return httpClient.SendAsync(req);
    }
  }
}
