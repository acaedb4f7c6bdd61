/*
 * Adds a gzip flag to this namespace's stream provider, which has none.
 */
namespace Sync.JALTALOR.Services.Services
{
    public interface IReadableStreamProvider : IStreamProvider
    {
        bool IsContentInGzip { get; }
    }
}
