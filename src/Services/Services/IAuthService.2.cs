using System.Net.Http;

namespace Sync.JALTALOR.Services.Services
{
    public interface IAuthService
    {
        /// <summary>
        /// Calls before every Http request (is done with Http client, which related to this Auth service)
        /// </summary>
        void PrepareHttpClient(HttpClient client);
    }
}
