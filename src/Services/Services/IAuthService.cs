/*
 * Authentication contracts across two namespaces: a base service that prepares an HttpClient, an
 * OAuth extension that updates session and refresh tokens and signals 401 responses, a provider
 * that holds a settable auth service, and an SSO user profile contract.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.Services
{
    public interface IAuthService
    {
        void PrepareHttpClient(HttpClient client);
    }

}
namespace Sync.JALTALOR.Services.Services
{
    public interface IOAuthService : IAuthService
    {
        Task UpdateSessionToken(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Unlike UpdateSessionToken, this variant takes the specific HttpClient to update.
        /// </summary>
        Task UpdateSessionTokenForClient(HttpClient client, CancellationToken cancelToken = default(CancellationToken));
        Task UpdateRefreshToken(CancellationToken cancelToken = default(CancellationToken));

        /// <summary> On error 401 (Unathorised)</summary>
        event System.Action OnUnauthorized;
    }

    public interface IAuthServiceProvider
    {
        /// <summary>
        /// The setter lets the active auth service be replaced on the provider.
        /// </summary>
        IAuthService AuthService { get; set; }
    }

}
namespace Sync.JALTALOR.SSO.Services
{
    public interface ISSOUserProfile
    {
        /// <summary>
        /// Fetches a UserProfiel from the SSO server
        /// </summary>
        /// <param name="token">The optional cancellation token</param>
        Task<Sync.JALTALOR.SSO.Model.UserProfile> GetUserProfileAsync(CancellationToken token = default(CancellationToken));

        /// <summary>
        /// Takes the old password, the new password and a verify value as plain strings.
        /// </summary>
        Task ChangePasswordAsync(string oldPassword, string newPassword, string verify, CancellationToken token = default(CancellationToken));
        Task ForgotPassword(string email, CancellationToken token = default(CancellationToken));
    }
}
