/*
 * Supplies a stream, tells whether its content is gzip-compressed, and can reinitialise it
 * asynchronously.
 */
using System.IO;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services
{
    public interface IStreamProvider
    {
        Stream Stream { get; }

        bool IsContentInGzip { get; }

        Task ReInitializeStream();
    }
}
