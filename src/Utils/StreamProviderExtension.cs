using System.IO;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.Utils
{
    public static class StreamProviderExtension
    {
        /// <summary>
        /// The stream as an upload body that is not gzipped; a repeated upload reads it again from
        /// the start.
        /// </summary>
        public static IReadableStreamProvider GetReadableStreamProvider(this Stream stream)
        {
            return new CustomStreamProviderWrapper(stream, false, s =>
            {
                s.Position = 0;
                return Task.FromResult(s);
            });
        }
    }
}
