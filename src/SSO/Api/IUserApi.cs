/*
 * Asynchronous user account calls against the SSO service: reading and updating the profile,
 * changing the email and password, restoring the password, resending the confirmation letter,
 * verifying a user by email, Nok certificate handling, and a store URL request. Every method takes
 * an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUserApi
    {
        /// <summary>
        /// Takes the kin id, email, new first and last name and a reason as separate strings rather
        /// than a request body, and returns StatusSuccess.
        /// </summary>
        Task<StatusSuccess> ActivateUsersKinAsync(string nokId, string email, string newFirstName, string newLastName, string reasonForTransfer, CancellationToken cancelToken = default(CancellationToken));
        Task ChangeEmailAsync(ChangeEmailRequest body, CancellationToken cancelToken = default(CancellationToken));
        Task ChangePasswordAsync(ChangePasswordRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// The method name spells Garrivik while the request and response types spell GarriVik;
        /// search both forms when renaming.
        /// </summary>
        Task<GetGarriVikStoreURLResponse> GetGarrivikStoreUrlAsync(GetGarriVikStoreURLRequest body, CancellationToken cancelToken = default(CancellationToken));
        Task<GetVerifyUserResponse> GetVerifyUserByEmailAsync(GetVerifyUserRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Change and Generate share the same four string parameters and both return UserNOK, so
        /// compare both when changing either signature.
        /// </summary>
        Task<UserNOK> NokCertificateChangeAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Returns a plain Task with no payload, so nothing from the download is passed back
        /// through this signature.
        /// </summary>
        Task NokCertificateDownloadAsync(CancellationToken cancelToken = default(CancellationToken));
        Task<UserNOK> NokCertificateGenerateAsync(string designatedFullName, string designatedRelationship, string alternateFullName, string alternateRelationship, CancellationToken cancelToken = default(CancellationToken));
        Task ResendConfirmationLetterAsync(ResendConfirmationEmailRequest body, CancellationToken cancelToken = default(CancellationToken));
        Task RestorePasswordAsync(RestorePasswordRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get and Update both return UserProfile, the same type that LoginAsync and
        /// RegistrationAsync in IAuthenticateApi return.
        /// </summary>
        Task<UserProfile> UserProfileGetAsync(CancellationToken cancelToken = default(CancellationToken));
        Task<UserProfile> UserProfileUpdateAsync(UserProfileUpdate body, CancellationToken cancelToken = default(CancellationToken));
    }
}
