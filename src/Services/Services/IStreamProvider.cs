/*
 * Supplies a stream that can be reinitialised asynchronously and has no gzip flag.
 */
using System.IO;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.Services
{
    public interface IStreamProvider
    {
        Stream Stream { get; }

        Task ReInitializeStream();
    }
}
