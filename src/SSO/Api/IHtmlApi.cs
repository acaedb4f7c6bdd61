using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IHtmlApi
    {
        /// <summary>
        /// The result is a raw string, not a parsed model.
        /// </summary>
        Task<string> ChangeEmailConfirmationAsync(string email, string token, CancellationToken cancelToken = default(CancellationToken));
    }
}
