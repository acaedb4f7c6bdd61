/*
 * Asynchronous SSO authentication calls: a login with credentials and machine identifiers that
 * returns a user profile, a logout, an OAuth2 token call, and a registration. Each takes an
 * optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IAuthenticateApi
    {
        Task<UserProfile> LoginAsync(string email, string password, string uniqueMachineDescription, string uniqueMachineId, CancellationToken cancelToken = default(CancellationToken));
        Task LogoutAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Only grantType, scope, clientId and clientSecret are required; the other six parameters
        /// default to null, so each call supplies only the ones it needs.
        /// </summary>
        Task<Oauth2Response> OauthAsync(string grantType, string scope, string clientId, string clientSecret, string code = null, string refreshToken = null, string redirectUri = null, string username = null, string password = null, string mfaToken = null, CancellationToken cancelToken = default(CancellationToken));
        Task<UserProfile> RegistrationAsync(SignupRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
