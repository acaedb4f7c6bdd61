using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CloudStandIn;
using FTM.Data.DB.SQLite;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services.Services;
using Xunit;

// The engine is one per process, as in the host: its session on the four clients, its request observers
// and the saved sign-in token are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sync.JALTALOR.Tests
{
    /// <summary>
    /// The server stand-in, started once in this process on a free loopback port and shared by the tests.
    /// The four clients, and the host stand-in's MQTT setting, point at it; the host stand-in keeps its
    /// files in a folder of this test run.
    /// </summary>
    public static class TestCloud
    {
        public const string Password = "pass-word-1";

        private static readonly Lazy<CloudServer> _server = new Lazy<CloudServer>(() =>
        {
            FTM.Shared.FileUtils.DataFolder = Path.Combine(Path.GetTempPath(), "Sync.JALTALOR.Tests", Guid.NewGuid().ToString("N"));
            var server = CloudServer.StartAsync(0).GetAwaiter().GetResult();
            FTM.Shared.Settings.Default.CloudWssPath = server.MqttPath;
            SSO.Client.HttpConfiguration.Default.BasePath = server.SsoPath;
            FTMCloud.Client.HttpConfiguration.Default.BasePath = server.ApiPath;
            AlbumWalkGallery.Client.HttpConfiguration.Default.BasePath = server.GalleryPath;
            FTMWeather.Client.HttpConfiguration.Default.BasePath = server.WeatherPath;
            return server;
        });

        public static CloudServer Server => _server.Value;

        public static CloudState State => Server.State;

        public static string NewEmail(string prefix) => prefix + "-" + Guid.NewGuid().ToString("N") + "@example.test";

        /// <summary>A user put straight into the sign-in stand-in, and an access token of his.</summary>
        public static (CloudUser user, string accessToken) NewUser(string prefix)
        {
            var user = new CloudUser { Id = Guid.NewGuid().ToString("N"), Email = NewEmail(prefix), Password = Password, FirstName = "Ann", LastName = "Lee" };
            State.Users[user.Email] = user;
            return (user, State.IssueTokens(user).accessToken);
        }

        /// <summary>
        /// The engine as the host creates it, with a new user registered and signed in through it;
        /// paid only when the test asks (the billing stand-in's test-only switch).
        /// </summary>
        public static async Task<FtmCloudSyncService> SignedInAsync(string prefix, bool paid = false)
        {
            _ = Server;
            var email = NewEmail(prefix);
            var service = new FtmCloudSyncService(null);
            await service.SSORegisterAsync(email, "Ann", "Lee", Password, new DateTime(1970, 1, 2), "US", null, null, "en");
            if (paid)
                State.MakePaid(email);
            await service.SSOLoginAsync(email, Password);
            return service;
        }

        /// <summary>A small tree (persons, facts, a photo, a sticky note) in a folder of its own.</summary>
        public static SQLiteStorageProviderNext NewTree(string name = "Smiths")
        {
            var dir = Path.Combine(FTM.Shared.FileUtils.DataFolder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return SampleTree.Create(Path.Combine(dir, name + ".ftm"), Path.Combine(dir, name + " Media"));
        }
    }

    /// <summary>Puts a signed-in user's access token on every request, as the sign-in session does.</summary>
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
        public static BearerAuth ForNewUser(string prefix = "user") => new BearerAuth(TestCloud.NewUser(prefix).accessToken);
    }
}
