using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    public static class GZipStreamHelper
    {
        /// <summary>
        /// Waits for ready read source stream and write to gzipStream
        /// </summary>
        public static async Task WriteAsync(this GZipStream gzipStream, Stream sourceStream, CancellationToken cancelToken = new CancellationToken())
        {
            var buf = new byte[10240];
            int readCnt = 0;
            do
            {
                // The loop stops when a read returns no bytes, at the end of the source.
                // Reads shorter than the buffer before the end are handled.
                readCnt = await sourceStream.ReadAsync(buf, 0, 10240, cancelToken);

                // A zero-length read still issues a write of zero bytes.
                await gzipStream.WriteAsync(buf, 0, readCnt, cancelToken);
            }
            while (readCnt > 0);
        }
    }
}
