/*
 * Calls the FTMCloud API clients directly, without the engine. Each client gets its own
 * HttpConfiguration, pointed at the test cloud's API path and carrying a bearer token for a
 * freshly created user, or no token at all. Trees and payment are set straight in the cloud's
 * state, so each test checks only what the client sends and decodes.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CloudStandIn;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Xunit;

namespace Sync.JALTALOR.Tests.FtmCloud
{
    public class FtmCloudClientTests
    {
        static CloudState State => TestCloud.Server.State;

        static (CloudUser user, string accessToken) SignIn() => TestCloud.NewUser("ftm");

        /// <summary>The client's configuration pointed at the stand-in, signed in with the token.</summary>
        static HttpConfiguration Configuration(string accessToken)
        {
            var configuration = new HttpConfiguration { BasePath = TestCloud.Server.ApiPath };
            // A null token leaves the configuration with no auth service, which is how the refused
            // case is made.
            configuration.AuthServiceProvider.AuthService = accessToken == null ? null : new BearerAuth(accessToken);
            return configuration;
        }

        [Fact]
        public async Task DocumentsListHoldsTheSignedInUsersTrees()
        {
            var (user, token) = SignIn();
            // A second user whose tree must not appear in the first user's list.
            var (other, _) = SignIn();
            State.Api().AddDocument(user.Email, Guid.NewGuid().ToString(), "Lee family");
            State.Api().AddDocument(user.Email, Guid.NewGuid().ToString(), "Smith family");
            State.Api().AddDocument(other.Email, Guid.NewGuid().ToString(), "Other tree");

            var list = await new DocumentsApi(Configuration(token)).GetListOfDocumentsAsync();

            // Sorting makes the check independent of the order in which the list comes back.
            Assert.Equal(new[] { "Lee family", "Smith family" }, list.Documents.Select(d => d.DocName).OrderBy(n => n));
        }

        [Fact]
        public async Task DocumentsListWithoutSignInIsRefusedWithTheErrorCode()
        {
            var ex = await Assert.ThrowsAsync<HttpApiException>(() => new DocumentsApi(Configuration(null)).GetListOfDocumentsAsync());

            // An unauthenticated call fails with status 401, and the body is decoded into the
            // API's Error model.
            Assert.Equal(401, ex.ErrorCode);
            Assert.Equal(Error.CodeEnum.NOAUTHORIZATION, Assert.IsType<Error>(ex.ErrorContent).Code);
        }

        [Fact]
        public async Task SubscriptionIsExpiredUntilTheTestMakesTheUserPaid()
        {
            var (user, token) = SignIn();
            var usersApi = new UsersApi(Configuration(token));

            var unpaid = await usersApi.GetUserSubscriptionAsync();
            // An unpaid user gets an expiry of zero or less seconds and no media.
            Assert.True(unpaid.SubscriptionExpireSec <= 0);
            Assert.False(unpaid.IsMediaAllowed);

            State.MakePaid(user.Email);
            var paid = await usersApi.GetUserSubscriptionAsync();
            Assert.True(paid.SubscriptionExpireSec > 0);
            Assert.True(paid.IsMediaAllowed);
        }
    }
}
