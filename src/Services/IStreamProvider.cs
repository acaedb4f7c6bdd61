using System.Threading.Tasks;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.Services
{
    /// <summary>
    /// Distinct from Sync.JALTALOR.Services.Services.IStreamProvider, which lacks IsContentInGzip.
    /// </summary>
    public interface IStreamProvider
    {
        System.IO.Stream Stream { get; }
        bool IsContentInGzip { get; }
        Task ReInitializeStream();
    }
}
