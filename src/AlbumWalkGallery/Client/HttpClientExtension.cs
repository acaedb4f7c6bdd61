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
    static class HttpClientExtension
    {
        public static Task<HttpResponseMessage> POSTAsync<T>(this HttpClient httpClient, string requestUri, T data, CancellationToken cancellationToken) 
        {
            // Type check on T, not on the runtime value, so HttpContent passed as a base-typed T
            // is sent as JSON. T equal to HttpContent itself is not a subclass and takes the JSON
            // path too.
            if (typeof(T).IsSubclassOf(typeof(HttpContent)))
            {
                return POSTAsync(httpClient, requestUri, data as HttpContent, cancellationToken);
            }
            else
            {
                // Serialized with the Formatting library's default JSON formatter, not with
                // JsonConvert as in DELETEAsync.
                return httpClient.PostAsJsonAsync<T>(requestUri, data, cancellationToken);
            }
        }

        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, byte[] data, CancellationToken cancellationToken)
        {
            return httpClient.PostAsync(requestUri, new System.Net.Http.ByteArrayContent(data), cancellationToken);
        }

        public static Task<HttpResponseMessage> POSTAsync(this HttpClient httpClient, string requestUri, CancellationToken cancellationToken)
        {
            // Sends an empty body, so the request carries a zero-length content.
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

        /// <summary>
        /// The data argument is ignored, and only content is sent.
        /// </summary>
        public static Task<HttpResponseMessage> PUTAsync<T> (this HttpClient httpClient, string requestUri, HttpContent content, T data, CancellationToken cancellationToken)
        {
            return httpClient.PutAsync(requestUri, content, cancellationToken);
        }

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
            // Content that is an HttpContent goes as is; anything else is sent as UTF-8 JSON. The
            // URI is relative, so the client needs a BaseAddress, otherwise SendAsync fails.
            var request = new HttpRequestMessage
            {
                Content = typeof(T).IsSubclassOf(typeof(HttpContent)) ? data as HttpContent : new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"),
                Method = HttpMethod.Delete,
                RequestUri = new Uri(requestUri, UriKind.Relative)
            };
            return httpClient.SendAsync(request, cancellationToken);
        }
    }
}
