using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.Services
{
    public interface IStreamProvider
    {
        System.IO.Stream Stream { get; }
        Task ReInitializeStream();
    }

    /// <summary>
    /// Gains the same members as Sync.JALTALOR.Services.IStreamProvider, though the two types are
    /// unrelated.
    /// </summary>
    public interface IReadableStreamProvider : IStreamProvider
    {
        bool IsContentInGzip { get; }
    }
}
