/*
 * Retry strategy keyed on HTTP status codes: it matches a code, decides from the response whether
 * to repeat, prepares before repeating, and reports whether it has repeated once.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.Services
{
    public interface IRepeatRequestStrategy
    {
        bool DoesCodeRelateToStrategy(HttpStatusCode statusCode);
        bool CanRequestBeRepeated(HttpResponseMessage respMsg);
        Task PrepareBeforeRepeating();
        bool IsOnceRepeated { get; }
    }
}
