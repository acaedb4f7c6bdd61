using System;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUserApi
    {
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="nokId"></param>
        /// <param name="email"></param>
        /// <param name="newFirstName"></param>
        /// <param name="newLastName"></param>
        /// <param name="reasonForTransfer"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of StatusSuccess</returns>
        System.Threading.Tasks.Task<StatusSuccess> ActivateUsersKinAsync(string nokId, string email, string newFirstName, string newLastName, string reasonForTransfer, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ChangeEmailAsync(ChangeEmailRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ChangePasswordAsync(ChangePasswordRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ModelClient</returns>
        System.Threading.Tasks.Task<ModelClient> ClientInformationAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        System.Threading.Tasks.Task<UserProfile> ContactsGetAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Change designated NOK in NOK certificate then regenerate the certificate
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="designatedFullName">Designated Full Name</param>
        /// <param name="designatedRelationship">Designated Relationship</param>
        /// <param name="alternateFullName">Alternate Full Name</param>
        /// <param name="alternateRelationship">Alternate Relationship</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserNOK</returns>
        System.Threading.Tasks.Task<UserNOK> NokCertificateChangeAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Download next of kin certificate
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task NokCertificateDownloadAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Generate next of kin certificate
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="designatedFullName">Designated Full Name</param>
        /// <param name="designatedRelationship">Designated Relationship</param>
        /// <param name="alternateFullName">Alternate Full Name</param>
        /// <param name="alternateRelationship">Alternate Relationship</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserNOK</returns>
        System.Threading.Tasks.Task<UserNOK> NokCertificateGenerateAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="action">Action</param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CanResponse</returns>
        System.Threading.Tasks.Task<CanResponse> PermissionsAsync(string action, ActionDetails body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="action">Action</param>
        /// <param name="actionId">Action ID</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task Permissions_0Async(string action, string actionId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ResendConfirmationLetterAsync(ResendConfirmationEmailRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task RestorePasswordAsync(RestorePasswordRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        System.Threading.Tasks.Task<UserProfile> UserProfileGetAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        System.Threading.Tasks.Task<UserProfile> UserProfileUpdateAsync(UserProfileUpdate body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
