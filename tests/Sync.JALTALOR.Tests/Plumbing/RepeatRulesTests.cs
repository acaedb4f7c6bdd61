/*
 * Checks the request-repeat rules. RepeatRequestStrategyFactory picks a strategy from an HTTP
 * status code and an optional auth service; RepeatRequestOnNetErrorStrategyFactory picks one from
 * a request exception. A null strategy means the request is not repeated. Each strategy is driven
 * as a caller would drive it: CanRequestBeRepeated is asked and PrepareBeforeRepeating is called
 * until the answer is no, and the loop count is the number of repeats allowed.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClientImpl;
using Sync.JALTALOR.Services.Services;
using Xunit;

namespace Sync.JALTALOR.Tests.Plumbing
{
    public class RepeatRulesTests
    {
        /// <summary>
        /// Counts only UpdateSessionTokenForClient calls; the other members do nothing, and
        /// OnUnauthorized ignores every handler.
        /// </summary>
        class CountingOAuthService : IOAuthService
        {
            public int SessionRefreshes;
            public void PrepareHttpClient(HttpClient client) { }
            public Task UpdateSessionToken(CancellationToken cancelToken = default) => Task.CompletedTask;
            public Task UpdateSessionTokenForClient(HttpClient client, CancellationToken cancelToken = default)
            {
                SessionRefreshes++;
                return Task.CompletedTask;
            }
            public Task UpdateRefreshToken(CancellationToken cancelToken = default) => Task.CompletedTask;
            public event Action OnUnauthorized { add { } remove { } }
        }

        /// <summary>
        /// A fresh response with the given code and a fresh client; auth is null unless the test
        /// passes one.
        /// </summary>
        static IRepeatRequestStrategy StrategyFor(HttpStatusCode code, IAuthService auth = null)
            => RepeatRequestStrategyFactory.GetRepeatStrategy(new HttpResponseMessage(code), new HttpClient(), auth, null);

        [Fact]
        public async Task TimeoutAndGatewayAnswersAreRepeatedFiveTimes()
        {
            // NotFound and InternalServerError get no strategy, so they are never repeated.
            Assert.Null(StrategyFor(HttpStatusCode.NotFound));
            Assert.Null(StrategyFor(HttpStatusCode.InternalServerError));
            foreach (var code in new[] { HttpStatusCode.RequestTimeout, HttpStatusCode.BadGateway, HttpStatusCode.GatewayTimeout })
                Assert.NotNull(StrategyFor(code));

            var strategy = StrategyFor(HttpStatusCode.ServiceUnavailable);
            var repeats = 0;
            while (strategy.CanRequestBeRepeated(null))
            {
                await strategy.PrepareBeforeRepeating();
                repeats++;
            }
            // ServiceUnavailable allows five repeats before CanRequestBeRepeated turns false.
            Assert.Equal(5, repeats);
        }

        [Fact]
        public async Task UnauthorizedRefreshesTheSessionTokenOnce()
        {
            // Without an auth service, Unauthorized gets no strategy.
            Assert.Null(StrategyFor(HttpStatusCode.Unauthorized));

            var auth = new CountingOAuthService();
            var strategy = StrategyFor(HttpStatusCode.Unauthorized, auth);
            Assert.True(strategy.CanRequestBeRepeated(null));
            await strategy.PrepareBeforeRepeating();
            Assert.Equal(1, auth.SessionRefreshes);
            // After one session refresh, Unauthorized is not repeated again.
            Assert.False(strategy.CanRequestBeRepeated(null));
        }

        [Fact]
        public async Task NetworkErrorsAreRepeatedThreeTimes()
        {
            // A connection refused by the socket, wrapped as the inner exception of a
            // ConnectionError request exception.
            var refused = new HttpRequestException(HttpRequestError.ConnectionError, "refused", new SocketException((int)SocketError.ConnectionRefused));
            var factory = new RepeatRequestOnNetErrorStrategyFactory();
            // An answer cut during receive gets no strategy, while a timeout, wrapped as a
            // TaskCanceledException, gets one.
            Assert.Null(factory.Create(new HttpRequestException("answer was cut", new WebException("cut", WebExceptionStatus.ReceiveFailure)), null));
            Assert.NotNull(factory.Create(new HttpRequestException("timed out", new TaskCanceledException()), null));

            var prepared = 0;
            // The callback runs on each PrepareBeforeRepeating; three calls mean three repeats of
            // a refused connection.
            var strategy = factory.Create(refused, () => { prepared++; return Task.CompletedTask; });
            while (strategy.CanRequestBeRepeated())
                await strategy.PrepareBeforeRepeating(CancellationToken.None);
            Assert.Equal(3, prepared);
        }
    }
}
