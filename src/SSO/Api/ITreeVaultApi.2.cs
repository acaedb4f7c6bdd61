using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITreeVaultApi
    {
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="linkKey">linkId</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Error</returns>
        System.Threading.Tasks.Task<Error> TreeVaultLinkManagerAsync(string linkKey, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task TreeVaultPrivacyAgreementTextAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
