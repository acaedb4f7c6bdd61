/*
 * Extension methods on HttpClient that turn a verb plus an optional payload into a request body
 * and hand back the send task without awaiting it. HttpContent payloads pass through unchanged,
 * byte arrays are wrapped as raw bytes, and other objects are serialized to JSON, so the caller
 * awaits the task and owns the response.
 */
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Sync.JALTALOR.AlbumWalkGallery.Client
{
    /// <summary>
    /// Without an access modifier this top-level class is internal, so these extensions are usable
    /// only inside this assembly.
    /// </summary>
    static class HttpClientExtension
    {
        public static Task<HttpResponseMessage> POSTAsync<T>(this HttpClient httpClient, string requestUri, T data, CancellationToken cancellationToken) 
        {
            // Content that is an HttpContent goes as is, whatever T is; anything else is sent as
            // JSON.
            if (data is HttpContent)
            {
                // The cast gives a static type of HttpContent, so overload resolution picks the
                // non-generic HttpContent overload rather than recursing into this one.
                return POSTAsync(httpClient, requestUri, data as HttpContent, cancellationToken);
            }
            else
            {
                // Serializes with the System.Net.Http.Formatting JSON formatter, so the body is
                // sent with a JSON content type.
                return httpClient.PostAsJsonAsync<T>(requestUri, data, cancellationToken);
            }
        }

        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, byte[] data, CancellationToken cancellationToken)
        {
            // ByteArrayContent sets no Content-Type header, so the bytes go out untyped unless the
            // client adds one.
            return httpClient.PostAsync(requestUri, new System.Net.Http.ByteArrayContent(data), cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken)
        {
            // A zero-length body still sends a content object, so the POST carries Content-Length
            // 0.
            return httpClient.PostAsync(requestUri, new System.Net.Http.ByteArrayContent(new byte[0]), cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            return httpClient.PostAsync(requestUri, content, cancellationToken);
        }

        public static Task<HttpResponseMessage> PUTAsync<T>(this HttpClient httpClient, string requestUri, T data, CancellationToken cancellationToken)
        {
            return httpClient.PutAsJsonAsync<T>(requestUri, data, cancellationToken);
        }

        public static Task<HttpResponseMessage> PUTAsync<T> (this HttpClient httpClient, string requestUri, HttpContent content, T data, CancellationToken cancellationToken)
        {
            return httpClient.PutAsync(requestUri, content, cancellationToken);
        }

        /// <summary>
        /// With the default ResponseContentRead the task completes only after the whole body is
        /// buffered, while ResponseHeadersRead completes after the headers and leaves the body to
        /// be streamed.
        /// </summary>
        public static Task<HttpResponseMessage> GETAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken, System.Net.Http.HttpCompletionOption httpCompletionOption = System.Net.Http.HttpCompletionOption.ResponseContentRead)
        {
            return httpClient.GetAsync(requestUri, httpCompletionOption, cancellationToken);
        }

        public static Task<HttpResponseMessage> DELETEAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken)
        { 
            return httpClient.DeleteAsync(requestUri, cancellationToken);
        }

        public static Task<HttpResponseMessage> DELETEAsync<T> (this HttpClient httpClient, string requestUri, T data, CancellationToken cancellationToken)
        {
            // Content that is an HttpContent goes as is; anything else is sent as UTF-8 JSON. A
            // relative URI needs a BaseAddress on the client, otherwise SendAsync fails.
            var request = new HttpRequestMessage
            {
                Content = data as HttpContent ?? new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"),
                Method = HttpMethod.Delete,
                RequestUri = new Uri(requestUri, UriKind.RelativeOrAbsolute)
            };
            // HttpClient.DeleteAsync takes no body, so the request is built by hand and sent
            // through SendAsync.
            return httpClient.SendAsync(request, cancellationToken);
        }
    }
}
