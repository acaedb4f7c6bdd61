using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IAuthenticateApi
    {
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> LoginAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <param name="uniqueMachineDescription"></param>
        /// <param name="uniqueMachineId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        System.Threading.Tasks.Task<UserProfile> Login_1Async(string email, string password, string uniqueMachineDescription, string uniqueMachineId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Login_0Async(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Logout page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task LogoutAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="grantType">
        ///     type_enum_0: authorization_code
        ///     type_enum_1: password
        ///     type_enum_2: refresh_token
        /// </param>
        /// <param name="scope"></param>
        /// <param name="clientId"></param>
        /// <param name="clientSecret"></param>
        /// <param name="code"></param>
        /// <param name="refreshToken"></param>
        /// <param name="redirectUri"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="mfaToken"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Oauth2Response</returns>
        System.Threading.Tasks.Task<Oauth2Response> OauthAsync(string grantType, string scope, string clientId, string clientSecret, string code = default(string), string refreshToken = default(string), string redirectUri = default(string), string username = default(string), string password = default(string), string mfaToken = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of UserProfile</returns>
        System.Threading.Tasks.Task<UserProfile> RegistrationAsync(SignupRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
