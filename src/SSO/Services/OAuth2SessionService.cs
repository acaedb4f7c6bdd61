using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Services
{
    /// <summary>
    /// The signed-in user's OAuth2 session. It is installed as the auth service of every client,
    /// so each request carries its access token as a bearer token. On a 401 the access token is
    /// renewed with the refresh_token grant (SSO oauth/token); on an SSO 403 the refresh token
    /// itself is renewed by asking the user to sign in again through the callback. A refused
    /// refresh raises OnUnauthorized; every new token pair raises OnAuthUpdated, so the owner can
    /// save it.
    /// </summary>
    public class OAuth2SessionService : IOAuthService
    {
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly Func<Task<Oauth2Response>> _refreshTokenUpdatingRequired;
        private readonly AuthenticateApi _authApi = new AuthenticateApi();
        // One renewal at a time: parallel requests that all got a 401 renew the token once.
        private readonly SemaphoreSlim _updating = new SemaphoreSlim(1, 1);
        private volatile Oauth2Response _auth;

        /// <param name="auth">The tokens of the sign-in, or those saved by an earlier one.</param>
        /// <param name="refreshTokenUpdatingRequired">Asks the user to sign in again when the
        /// refresh token is no longer taken; gives the new tokens, or null when he did not.</param>
        public OAuth2SessionService(Oauth2Response auth, string clientId, string clientSecret, Func<Task<Oauth2Response>> refreshTokenUpdatingRequired)
        {
            _auth = auth;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _refreshTokenUpdatingRequired = refreshTokenUpdatingRequired;
        }

        public string AccessToken => _auth.AccessToken;

        /// <summary> On error 401 (Unathorised): the sign-in service refused to renew the session.</summary>
        public event Action OnUnauthorized;

        /// <summary>Raised with the whole session state each time a token or the region changes.</summary>
        public event Action<Oauth2Response> OnAuthUpdated;

        public void PrepareHttpClient(HttpClient client)
        {
            var accessToken = AccessToken;
            client.DefaultRequestHeaders.Authorization = string.IsNullOrEmpty(accessToken) ? null : new AuthenticationHeaderValue("Bearer", accessToken);
        }

        public Task UpdateSessionToken(CancellationToken cancelToken = default)
        {
            return RenewAccessToken(AccessToken, cancelToken);
        }

        /// <summary>
        /// The client carries the access token its request was refused with; when the session
        /// has renewed it meanwhile, the client only gets the new one.
        /// </summary>
        public async Task UpdateSessionTokenForClient(HttpClient client, CancellationToken cancelToken = default)
        {
            await RenewAccessToken(client.DefaultRequestHeaders.Authorization?.Parameter ?? AccessToken, cancelToken);
            PrepareHttpClient(client);
        }

        public async Task UpdateRefreshToken(CancellationToken cancelToken = default)
        {
            var refreshToken = _auth.RefreshToken;
            await _updating.WaitAsync(cancelToken);
            try
            {
                if (refreshToken != _auth.RefreshToken)
                    return;

                var resp = _refreshTokenUpdatingRequired != null ? await _refreshTokenUpdatingRequired() : null;
                if (resp == null)
                {
                    OnUnauthorized?.Invoke();
                    return;
                }
                Update(resp);
            }
            finally
            {
                _updating.Release();
            }
        }

        public void ResetRegion()
        {
            SetRegion(null);
        }

        public void SetRegion(string region)
        {
            var auth = _auth;
            Update(new Oauth2Response(auth.AccessToken, auth.RefreshToken, auth.TokenType, auth.ExpiresIn, region));
        }

        private async Task RenewAccessToken(string refusedAccessToken, CancellationToken cancelToken)
        {
            await _updating.WaitAsync(cancelToken);
            try
            {
                var auth = _auth;
                if (refusedAccessToken != auth.AccessToken)
                    return;

                Oauth2Response resp;
                try
                {
                    resp = await _authApi.OauthAsync("refresh_token", HttpConfiguration.Scope, _clientId, _clientSecret, refreshToken: auth.RefreshToken, cancelToken: cancelToken);
                }
                catch (HttpApiException e) when (e.ErrorCode >= 400 && e.ErrorCode < 500)
                {
                    OnUnauthorized?.Invoke();
                    throw;
                }
                Update(new Oauth2Response(resp.AccessToken, resp.RefreshToken ?? auth.RefreshToken, resp.TokenType ?? auth.TokenType, resp.ExpiresIn, resp.Region ?? auth.Region));
            }
            finally
            {
                _updating.Release();
            }
        }

        private void Update(Oauth2Response auth)
        {
            _auth = auth;
            OnAuthUpdated?.Invoke(auth);
        }
    }
}
