using System;
using System.Net.Http;
using System.Net.Http.Headers;
using CloudStandIn;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.Tests.GalleryWeather
{
    /// <summary>
    /// Puts a signed-in user's access token on every request, as the sign-in session does.
    /// </summary>
    public class BearerAuth : IAuthService
    {
        private readonly string _accessToken;

        public BearerAuth(string accessToken)
        {
            _accessToken = accessToken;
        }

        public void PrepareHttpClient(HttpClient client)
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
        }

        /// <summary>A new user of the cloud stand-in, signed in.</summary>
        public static BearerAuth ForNewUser()
        {
            var email = "gw-" + Guid.NewGuid().ToString("N") + "@example.test";
            var user = new CloudUser { Id = Guid.NewGuid().ToString("N"), Email = email, Password = "secret" };
            TestCloud.Server.State.Users[email] = user;
            return new BearerAuth(TestCloud.Server.State.IssueTokens(user).accessToken);
        }
    }
}
