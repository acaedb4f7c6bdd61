/*
 * Decides, for a network-level HttpRequestException, whether a request may be repeated, and awaits
 * cancellable preparation before each repeat.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IRepeatRequestOnNetErrorStrategy
    {
        bool DoesExceptionRelateToStrategy(HttpRequestException hre);
        bool CanRequestBeRepeated();
        Task PrepareBeforeRepeating(CancellationToken ct);
    }
}
