using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITreeVaultApi
    {
        /// <summary>
        /// The result is typed as the Error model rather than a success type.
        /// </summary>
        Task<Error> TreeVaultLinkManagerAsync(string linkKey, CancellationToken cancelToken = default(CancellationToken));
        Task<LiveChatResponse> TreeVaultLiveChatAsync(LiveChatRequest body, CancellationToken cancelToken = default(CancellationToken));
        Task TreeVaultPrivacyAgreementTextAsync(CancellationToken cancelToken = default(CancellationToken));
    }
}
