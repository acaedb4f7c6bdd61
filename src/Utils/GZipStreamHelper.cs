/*
 * Adds an async extension that copies a whole source stream into a GZipStream in 10 KB chunks. It
 * neither flushes nor disposes either stream.
 */
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    public static class GZipStreamHelper
    {
        public static async Task WriteAsync(this GZipStream gzipStream, Stream sourceStream,
            CancellationToken cancelToken = default)
        {
            var buf = new byte[10 * 1024];
            int readCnt = 0;
            do
            {
                readCnt = await sourceStream.ReadAsync(buf, 0, 10 * 1024, cancelToken);
                // The final zero-byte read still issues a zero-length write before the loop ends.
                await gzipStream.WriteAsync(buf, 0, readCnt, cancelToken);
            } while (readCnt > 0);
        }
    }
}
