/*
 * Covers two pieces of request plumbing. One is a gzipped JSON body whose stream can be rebuilt
 * for a repeated request. The other is a fixed-size HTTP client pool that gets its client back
 * when a response stream provider holding that client is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sync.JALTALOR.Services.GeneralClient;
using Xunit;

namespace Sync.JALTALOR.Tests.Plumbing
{
    public class StreamsAndPoolTests
    {
        static Dictionary<string, int> Unzip(Stream gzipped)
        {
            // leaveOpen is true, so reading disposes neither the provider's stream nor the
            // GZipStream's source; the provider disposes its stream itself.
            using (var reader = new StreamReader(new GZipStream(gzipped, CompressionMode.Decompress, true)))
                return JsonConvert.DeserializeObject<Dictionary<string, int>>(reader.ReadToEnd());
        }

        [Fact]
        public async Task GZippedRequestBodyComesBackTheSameAfterReinitialising()
        {
            var body = new Dictionary<string, int> { ["persons"] = 3, ["facts"] = 12 };
            var provider = new JsonObjectGZippedStream<Dictionary<string, int>>(body);
            Assert.True(provider.IsContentInGzip);
            Assert.Equal(body, Unzip(provider.Stream));
            // Rebuilding the stream yields the same body again, which is what a repeated request
            // needs.
            await provider.ReInitializeStream();
            Assert.Equal(body, Unzip(provider.Stream));
            provider.Dispose();
        }

        [Fact]
        public void DisposingTheResponseStreamHandsThePooledClientBack()
        {
            // A pool of one client; the loopback address is never contacted here.
            using (var pool = new LimitedPersistentConnectionHttpClientPool(1, new Uri("http://127.0.0.1:9/")))
            {
                var client = pool.AcquireClient();
                // With the pool's only client out, a second acquire returns a different client.
                Assert.NotSame(client, pool.AcquireClient());

                var provider = new HttpClientResponceStreamProvider(client, new HttpResponseMessage(), new MemoryStream(new byte[] { 1 }), pool);
                provider.Dispose();
                // Disposing the provider returns the client, so the next acquire gets that same
                // instance.
                Assert.Same(client, pool.AcquireClient());
            }
        }
    }
}
