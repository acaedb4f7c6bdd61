using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApi
    {
        /// <summary>
        /// Get current user into cancelSubscription state
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSubscriptionResponse</returns>
        System.Threading.Tasks.Task<UserSubscriptionResponse> CancelSubscriptionAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// List user resources
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ResourcesList</returns>
        System.Threading.Tasks.Task<ResourcesList> GetListOfResourcesAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get user size
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSizeResponse</returns>
        System.Threading.Tasks.Task<UserSizeResponse> GetUserSizeAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get current user subscription
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSubscriptionResponse</returns>
        System.Threading.Tasks.Task<UserSubscriptionResponse> GetUserSubscriptionAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Modifies currently paid for subscription
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserSubscriptionResponse</returns>
        System.Threading.Tasks.Task<UserSubscriptionResponse> UpdateSubscriptionAsync(UserSubscriptionUpdateRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// WebUIGetListOfSharedDocumentsAsync
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ListOfSharedDocumentsResponse</returns>
        System.Threading.Tasks.Task<ListOfSharedDocumentsResponse> WebUIGetListOfSharedDocumentsAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByTokenAsync
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="linkId">Link token from received email</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SharedDocumentInfoItem</returns>
        System.Threading.Tasks.Task<SharedDocumentInfoItem> WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByTokenAsync(string linkId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get user information and user subscription
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebUIUserProfileResponse</returns>
        System.Threading.Tasks.Task<WebUIUserProfileResponse> WebUIGetUserProfileAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Update user relation to document relation status to &amp;#39;accepted&amp;#39; or &amp;#39;rejected&amp;#39;
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="acceptState">User relation to document state &#39;accepted&#39; or &#39;rejected&#39;</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task WebUISetAcceptedOrNotToViewDocumentAsync(string syncId, string acceptState, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Update user document settings of shared document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task WebUISetSettingOfSharedDocumentsAsync(string syncId, SharedDocumentSetting body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
