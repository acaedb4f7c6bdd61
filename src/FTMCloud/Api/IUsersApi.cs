using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApi
    {
        /// <summary>
        /// Cancel a user subscription.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CancelSubscriptionAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the documents list for the current user.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Documents</returns>
        System.Threading.Tasks.Task<ResourcesList> GetListOfResourcesAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// This method retrieves the Free Co-Pilot status for the user.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>CoPilotStatusResponse</returns>
        System.Threading.Tasks.Task<UserCoPilotResponse> GetUserCoPilotAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the available and used user cloud size
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>UserSizeResponse</returns>
        System.Threading.Tasks.Task<UserSizeResponse> GetUserSizeAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Validate current user.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task GetUserStatusAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Returns the current user subscription.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>UserSubscriptionResponse</returns>
        System.Threading.Tasks.Task<UserSubscriptionResponse> GetUserSubscriptionAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Resume user subscription cancel.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ResumeCanceledSubscriptionAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Updates the current user subscription storage size.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>UserSubscriptionResponse</returns>
        System.Threading.Tasks.Task<UserSubscriptionResponse> UpdateSubscriptionAsync(UserSubscriptionUpdateRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// This method retrieves all the document shared with the user.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>ListOfSharedDocumentsResponse</returns>
        System.Threading.Tasks.Task<ListOfSharedDocumentsResponse> WebUIGetListOfSharedDocumentsAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// This method searches all the shared document for the user where user has to join with email firstly to access the shared documents by email link and the shared document homepage&#x27;s name and his/her email address would show up with the click of the email link as the response. There the shared documents are stored in MongoDB with the mongoDB._id as sync_id and mongoDB.Document as document. There should be a field &#x27;email_access_code&#x27; storing the unique access information for the shared document.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>SharedDocumentInfo</returns>
        System.Threading.Tasks.Task<SharedDocumentInfoItem> WebUIGetNameAndOwnerEmailOfSharedDocumentToUserInEmailLinkByTokenAsync(string linkId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// This method retrieves all necessary user settings and email.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>WebUIUserProfileResponse</returns>
        System.Threading.Tasks.Task<WebUIUserProfileResponse> WebUIGetUserProfileAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// This method adds the accepted or not accepted to view the shared document for the user
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task WebUISetAcceptedOrNotToViewDocumentAsync(string syncId, string acceptState, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// This method adds new features to the shared document.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task WebUISetSettingOfSharedDocumentsAsync(string syncId, SharedDocumentSetting body, CancellationToken cancelToken = default(CancellationToken));
    }
}
