using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IHtmlApi
    {
        /// <summary>
        /// Change email
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="email">New email</param>
        /// <param name="token">Token</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ChangeEmailConfirmationAsync(string email, string token, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="email">Email</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistrationAsync(string email, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="email">Email</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistration_0Async(string email, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistration_1Async(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistration_2Async(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistration_3Async(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="clientWebsite"></param>
        /// <param name="redirectURL"></param>
        /// <param name="comments"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistration_4Async(string name, string clientWebsite, string redirectURL, string comments, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="clientWebsite"></param>
        /// <param name="redirectURL"></param>
        /// <param name="comments"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistration_5Async(string name, string clientWebsite, string redirectURL, string comments, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Client registration page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="clientWebsite"></param>
        /// <param name="redirectURL"></param>
        /// <param name="comments"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ClientRegistration_6Async(string name, string clientWebsite, string redirectURL, string comments, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> CookiesAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get cookies page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Cookies_0Async(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="responseType"></param>
        /// <param name="clientId"></param>
        /// <param name="redirectUri">Redirect URI</param>
        /// <param name="scope"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> OauthAsync(string responseType, string clientId, string redirectUri, string scope, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// OAuth 2.0 autorize endpoint
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="responseType"></param>
        /// <param name="clientId"></param>
        /// <param name="redirectUri">Redirect URI</param>
        /// <param name="scope"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Oauth_0Async(string responseType, string clientId, string redirectUri, string scope, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// OAuth 2.0 autorize endpoint
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="responseType"></param>
        /// <param name="clientId"></param>
        /// <param name="redirectUri">Redirect URI</param>
        /// <param name="scope"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Oauth_1Async(string responseType, string clientId, string redirectUri, string scope, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Accept / Deny
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Oauth_2Async(DecisionRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Accept / Deny
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Oauth_3Async(DecisionRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Accept / Deny
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Oauth_4Async(DecisionRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> ProfileAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// User profile page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Profile_0Async(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// User profile page
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> Profile_1Async(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Revoke access
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="clientId">Client id</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Error</returns>
        System.Threading.Tasks.Task<Error> Profile_2Async(string clientId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Revoke access
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="clientId">Client id</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Error</returns>
        System.Threading.Tasks.Task<Error> Profile_3Async(string clientId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Revoke access
        /// </summary>
        /// <exception cref="Sync.JALTALOR.SSO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="clientId">Client id</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Error</returns>
        System.Threading.Tasks.Task<Error> Profile_4Async(string clientId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
