/*
 * Picks and runs a retry strategy from an HTTP response status.
 * RepeatRequestStrategyFactory.GetRepeatStrategy maps 401 to UpdateOAuthTokenStrategy, which
 * renews the session token on the client and retries once. It maps 408, 502, 503 and 504 to
 * RepeatRequestAfterDelayStrategy, which waits and retries up to five times, and any other status
 * gives null. Each strategy bumps its try count in PrepareBeforeRepeating, does its own work, then
 * runs the optional callback, while CanRequestBeRepeated reports whether another try is left.
 * UpdateRefreshTokenStrategy answers 403 by refreshing the refresh token.
 */
using System;
using System.Threading.Tasks;
using Sync.JALTALOR;
using Sync.JALTALOR.Services.GeneralClientImpl;
using System.Net.Http;
using System.Net;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.Services.Services
{
    class UpdateRefreshTokenStrategy : IRepeatRequestStrategy
    {
        IOAuthService _oauthSrv;
        int _currentTry;
        HttpClient _client;
        Func<Task> _prepareBeforeRetry;

        public UpdateRefreshTokenStrategy(HttpClient client, IOAuthService oauthSrv, Func<Task> prepareBeforeRetry)
        {
            _client = client;
            _oauthSrv = oauthSrv;
            _prepareBeforeRetry = prepareBeforeRetry;
        }

        bool IRepeatRequestStrategy.DoesCodeRelateToStrategy(HttpStatusCode statusCode) {
            return DoesCodeRelateToStrategy(statusCode);
        }

        public bool CanRequestBeRepeated(HttpResponseMessage respMsg) {
            // True only before the first PrepareBeforeRepeating, which allows a single retry.
            return _currentTry == 0;
        }

        public async Task PrepareBeforeRepeating()
        {
            _currentTry++;
            // Refreshing comes first, so PrepareHttpClient sets up the client after the token has
            // changed.
            await _oauthSrv.UpdateRefreshToken();
            _oauthSrv.PrepareHttpClient(_client);
            if (_prepareBeforeRetry != null)
                await _prepareBeforeRetry();
        }

        public bool IsOnceRepeated {
            get { return false; }
        }

        public static bool DoesCodeRelateToStrategy(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.Forbidden;
        }

        public static UpdateRefreshTokenStrategy CreateInstanceForResponce(HttpResponseMessage respMsg, HttpClient client, IOAuthService oauthSrv, Func<Task> prepareBeforeRetry)
        {
            return new UpdateRefreshTokenStrategy(client, oauthSrv, prepareBeforeRetry);
        }
    }

    class RepeatRequestAfterDelayStrategy : IRepeatRequestStrategy
    {
        Func<Task> _prepareBeforeRetry;
        readonly int _repeatCount;
        /// <summary>
        /// A percentage added to each random delay. The same factor applies to every try, so delays
        /// do not grow from one try to the next.
        /// </summary>
        readonly int _increasingDelay;
        int _currentTry;
        System.Random _rand;

        public RepeatRequestAfterDelayStrategy(Func<Task> prepareBeforeRetry, int repeatCount = 5, int increasingDelay = 0)
        {
            //make a delay of 1-3 seconds and try retry for maximum 5 times
            _rand = new Random();
            _prepareBeforeRetry = prepareBeforeRetry;
            _repeatCount = repeatCount;
            _increasingDelay = increasingDelay;
        }

        public bool CanRequestBeRepeated(HttpResponseMessage respMsg) {
            return _currentTry < _repeatCount;
        }

        public async Task PrepareBeforeRepeating()
        {
            _currentTry++;
            // Draws 1000 to 2999 ms per try from this instance's Random.
            var delay = _rand.Next(1000, 3000);
            if (_increasingDelay > 0)
            {
                // Example: a 2000 ms draw with _increasingDelay 50 becomes 2000 * 1.5 = 3000 ms.
                delay = (int)((double)delay * (1 + (double)_increasingDelay / 100));
            }
            // Here the delay comes before the callback, so the total wait is the sum of both.
            await Task.Delay(delay);
            if (_prepareBeforeRetry != null)
                await _prepareBeforeRetry();
        }

        bool IRepeatRequestStrategy.DoesCodeRelateToStrategy(HttpStatusCode statusCode) {
            return DoesCodeRelateToStrategy(statusCode);
        }

        public bool IsOnceRepeated {
            // True when the strategy allows at most one retry.
            get { return _repeatCount <= 1; }
        }

        public static bool DoesCodeRelateToStrategy(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.RequestTimeout
            || statusCode == HttpStatusCode.ServiceUnavailable
            || statusCode == HttpStatusCode.BadGateway
            || statusCode == HttpStatusCode.GatewayTimeout;
        }

        public static RepeatRequestAfterDelayStrategy CreateInstanceForResponce(HttpResponseMessage respMsg, Func<Task> prepareBeforeRetry)
        {
            return new RepeatRequestAfterDelayStrategy(prepareBeforeRetry);
        }
    }

    public class RepeatRequestStrategyFactory
    {
        public static IRepeatRequestStrategy GetRepeatStrategy(HttpResponseMessage respMsg, HttpClient client, IAuthService authSrv, Func<Task> prepareBeforeRetry)
        {
            IRepeatRequestStrategy result = null;
            // 401 is checked first. A 401 with an auth service that is not IOAuthService, or with
            // a null client, gives null and no strategy.
            if (UpdateOAuthTokenStrategy.DoesCodeRelateToStrategy(respMsg.StatusCode))
            {
                var oauthSrv = authSrv as IOAuthService;
                if (oauthSrv != null && client != null)
                {
                    result = UpdateOAuthTokenStrategy.CreateInstanceForResponce(respMsg, client, oauthSrv, prepareBeforeRetry);
                }
            }
            else if(RepeatRequestAfterDelayStrategy.DoesCodeRelateToStrategy(respMsg.StatusCode))
            {
                // The factory uses the defaults: five retries and no extra delay.
                result = RepeatRequestAfterDelayStrategy.CreateInstanceForResponce(respMsg, prepareBeforeRetry);
            }

            return result;
        }
    }

    class UpdateOAuthTokenStrategy : IRepeatRequestStrategy
    {
        IOAuthService _oauthSrv;
        int _currentTry;
        HttpClient _client;
        Func<Task> _prepareBeforeRetry;

        public UpdateOAuthTokenStrategy(HttpClient client, IOAuthService oauthSrv, Func<Task> prepareBeforeRetry)
        {
            _client = client;
            _oauthSrv = oauthSrv;
            _prepareBeforeRetry = prepareBeforeRetry;
        }

        bool IRepeatRequestStrategy.DoesCodeRelateToStrategy(HttpStatusCode statusCode) {
            return DoesCodeRelateToStrategy(statusCode);
        }

        public bool CanRequestBeRepeated(HttpResponseMessage respMsg)
        {
            // True only before the first PrepareBeforeRepeating, so a 401 is retried once.
            return _currentTry == 0;
        }

        public async Task PrepareBeforeRepeating()
        {
            _currentTry++;
            // The OAuth service renews the session token for this client before the optional
            // callback runs.
            await _oauthSrv.UpdateSessionTokenForClient(_client);
            if (_prepareBeforeRetry != null)
                await _prepareBeforeRetry();
        }

        public bool IsOnceRepeated {
            get { return false; }
        }

        public static bool DoesCodeRelateToStrategy(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.Unauthorized;
        }

        public static UpdateOAuthTokenStrategy CreateInstanceForResponce(HttpResponseMessage respMsg, HttpClient client, IOAuthService oauthSrv, Func<Task> prepareBeforeRetry)
        {
            return new UpdateOAuthTokenStrategy(client, oauthSrv, prepareBeforeRetry);
        }
    }
}
