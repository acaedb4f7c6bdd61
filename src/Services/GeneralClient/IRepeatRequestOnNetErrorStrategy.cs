/*
 * Retry strategy for HttpRequestException failures: it checks whether an exception belongs to it,
 * whether another attempt is allowed, and prepares before repeating.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IRepeatRequestOnNetErrorStrategy
    {
        bool DoesExceptionRelateToStrategy(HttpRequestException hre);
        bool CanRequestBeRepeated();
        Task PrepareBeforeRepeating(System.Threading.CancellationToken ct);
    }
}
