using System;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;
using Sync.JALTALOR.SSO.Services;
using Xunit;

namespace Sync.JALTALOR.Tests.Sso
{
    public class SsoSessionTests
    {
        const string Scope = "user user:id user:email treevault.ftmcloud.com/personal";
        const string Password = "pass-word-1";

        static SsoSessionTests()
        {
            // The session renews its tokens through the default SSO configuration.
            HttpConfiguration.Default.BasePath = TestCloud.Server.SsoPath;
        }

        static async Task<(string email, UserProfile profile)> SignUp()
        {
            var email = $"sso-{Guid.NewGuid():N}@example.test";
            var profile = await new AuthenticateApi().RegistrationAsync(new SignupRequest(username: email, password: Password, passwordReenter: Password,
                firstName: "Ann", lastName: "Lee", birthday: "1970-01-02", deviceDescription: "test", deviceUid: "machine", language: "en",
                clientId: HttpConfiguration.Default.ClientId));
            return (email, profile);
        }

        /// <summary>Signs in as the program does: login, then the password grant, then the session.</summary>
        static async Task<OAuth2SessionService> SignIn(string email, string password = Password)
        {
            var authApi = new AuthenticateApi();
            await authApi.LoginAsync(email, password, "test", "machine");
            var resp = await authApi.OauthAsync("password", Scope, HttpConfiguration.Default.ClientId, "secret", username: email, password: password);
            return new OAuth2SessionService(resp, HttpConfiguration.Default.ClientId, "secret", null);
        }

        /// <summary>A user API whose configuration carries the session, as the program installs it.</summary>
        static UserApi UserApiOf(OAuth2SessionService session)
        {
            var config = new HttpConfiguration { BasePath = TestCloud.Server.SsoPath };
            config.AuthServiceProvider.AuthService = session;
            return new UserApi(config);
        }

        [Fact]
        public async Task SignUpThenSignInGivesASessionWhoseTokenAuthorisesMe()
        {
            var (email, signedUp) = await SignUp();
            var session = await SignIn(email);

            var me = await UserApiOf(session).UserProfileGetAsync();

            Assert.Equal(email, me.Email);
            Assert.Equal(signedUp.Id, me.Id);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedWithTheErrorCode()
        {
            var (email, _) = await SignUp();

            var error = await Assert.ThrowsAsync<HttpApiException>(() => SignIn(email, "not-the-password"));

            Assert.Equal(400, error.ErrorCode);
            Assert.Equal(Error.CodeEnum.WRONGEMAILORPASSWORD, ((Error)error.ErrorContent).Code);
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRenewedOnceByTheRefreshGrant()
        {
            var (email, _) = await SignUp();
            var session = await SignIn(email);
            var oldToken = session.AccessToken;
            var updates = 0;
            session.OnAuthUpdated += resp => updates++;
            TestCloud.Server.State.ExpireAccessTokens(email);

            var userApi = UserApiOf(session);
            var answers = await Task.WhenAll(userApi.UserProfileGetAsync(), userApi.UserProfileGetAsync());

            Assert.All(answers, me => Assert.Equal(email, me.Email));
            Assert.Equal(1, updates);
            Assert.NotEqual(oldToken, session.AccessToken);
        }

        [Fact]
        public async Task RefusedRefreshRaisesOnUnauthorized()
        {
            var (email, _) = await SignUp();
            var session = await SignIn(email);
            var unauthorized = 0;
            session.OnUnauthorized += () => unauthorized++;
            // The user signed out elsewhere: his access and refresh tokens are gone.
            TestCloud.Server.State.RevokeTokens(TestCloud.Server.State.Users[email]);

            var error = await Assert.ThrowsAsync<HttpApiException>(() => UserApiOf(session).UserProfileGetAsync());

            Assert.Equal(Error.CodeEnum.INVALIDGRANT, ((Error)error.ErrorContent).Code);
            Assert.Equal(1, unauthorized);
        }
    }
}
