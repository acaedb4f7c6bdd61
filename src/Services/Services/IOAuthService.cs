/*
 * Extends IAuthService with asynchronous updates of the session token, either generally or for one
 * HttpClient, and of the refresh token. It also offers an OnUnauthorized event.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.Services
{
    public interface IOAuthService : IAuthService
    {
        Task UpdateSessionToken(CancellationToken cancelToken = default);

        Task UpdateSessionTokenForClient(HttpClient client, CancellationToken cancelToken = default);

        Task UpdateRefreshToken(CancellationToken cancelToken = default);

        event Action OnUnauthorized;
    }
}
