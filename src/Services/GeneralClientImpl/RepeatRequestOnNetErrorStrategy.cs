/*
 * Decides whether a failed HTTP request counts as a transient network error, and paces up to three
 * retries of it. The factory's CanRepeatAfterError walks the exception chain, and Create returns a
 * strategy only when that check passes, else null. The strategy counts tries. Callers check
 * CanRequestBeRepeated, then await PrepareBeforeRepeating, which waits a random one to three
 * seconds while the optional callback runs.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using System.Net;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.Services.GeneralClientImpl {
    public class RepeatRequestOnNetErrorStrategy : IRepeatRequestOnNetErrorStrategy
    {
        Func<Task> _prepareBeforeRetry;
        int _currentTry;
        /// <summary>
        /// Three retries: after the third PrepareBeforeRepeating, _currentTry is 3 and
        /// CanRequestBeRepeated returns false.
        /// </summary>
        readonly int _repeatCount = 3;

        public RepeatRequestOnNetErrorStrategy(Func<Task> prepareBeforeRetry)
        {
            _prepareBeforeRetry = prepareBeforeRetry;
        }

        public bool CanRequestBeRepeated() {
            return _currentTry < _repeatCount;
        }

        public bool DoesExceptionRelateToStrategy(HttpRequestException e)
        {
            return RepeatRequestOnNetErrorStrategyFactory.CanRepeatAfterError(e);
        }

        public async Task PrepareBeforeRepeating(CancellationToken ct)
        {
            _currentTry++;
            // The pause starts before the callback, so their times overlap and the wait is the
            // longer of the two, not their sum.
            var gPauseTask = MakePauseBeforeNextSendAsync(ct);

            if (_prepareBeforeRetry != null)
                await _prepareBeforeRetry();
            
            await gPauseTask;
        }

        private async Task MakePauseBeforeNextSendAsync(CancellationToken cancellationToken)
        {
            // Next(1000, 3000) yields 1000 to 2999 ms; cancelling the token ends the wait with a
            // TaskCanceledException.
            await Task.Delay(SRandomer.Next(1000, 3000), cancellationToken);
        }

        /// <summary>
        /// Shared by all instances and seeded with the current millisecond, a value from 0 to 999.
        /// </summary>
        private static readonly Random SRandomer = new Random(DateTime.UtcNow.Millisecond);
    }

    public class RepeatRequestOnNetErrorStrategyFactory : IRepeatRequestOnNetErrorStrategyFactory
    {
        public IRepeatRequestOnNetErrorStrategy Create(System.Net.Http.HttpRequestException except, Func<Task> prepareBeforeRetry)
        {
            if (CanRepeatAfterError(except))
            {
                return new RepeatRequestOnNetErrorStrategy(prepareBeforeRetry);
            }
            return null;
        }

        public static bool CanRepeatAfterError(Exception except)
        {
            WebException webExcept = null;
            TaskCanceledException taskExcept = null;
            Exception curExcept;
            // Walks from the outer exception inward and stops at the first WebException,
            // TaskCanceledException or mappable HttpRequestError.
            for (curExcept = except; curExcept != null; curExcept = curExcept.InnerException)
            {
                webExcept = curExcept as WebException;
                if (webExcept != null)
                    break;
                taskExcept = curExcept as TaskCanceledException;
                if (taskExcept != null)
                    break;
                // HttpClientHandler gives no WebException: it tells the failure's kind by
                // HttpRequestError, read here as the WebExceptionStatus of the same kind.
                if (curExcept is HttpRequestException requestExcept && requestExcept.InnerException is not WebException)
                {
                    // Example: an HttpRequestException with ConnectionError becomes a WebException
                    // with ConnectFailure, which CanContinue accepts. An unmapped error returns
                    // null, and the walk moves on to the inner exception.
                    var status = ToWebExceptionStatus(requestExcept.HttpRequestError);
                    if (status != null)
                    {
                        webExcept = new WebException(requestExcept.Message, requestExcept, status.Value, null);
                        break;
                    }
                }
            }

            var canRepeat = false;
            if (webExcept != null)
            {
                canRepeat = CanContinue(webExcept.Status);
            }
            else if (taskExcept != null)
            {
                // A cancellation anywhere in the chain counts as retryable, whatever caused it.
                canRepeat = true;
            }

            return canRepeat;
        }

        private static WebExceptionStatus? ToWebExceptionStatus(HttpRequestError error)
        {
            switch (error)
            {
                case HttpRequestError.NameResolutionError: return WebExceptionStatus.NameResolutionFailure;
                case HttpRequestError.ConnectionError: return WebExceptionStatus.ConnectFailure;
                case HttpRequestError.SecureConnectionError: return WebExceptionStatus.SecureChannelFailure;
                case HttpRequestError.ProxyTunnelError: return WebExceptionStatus.RequestProhibitedByProxy;
                default: return null;
            }
        }

        /// <summary>
        /// Lists the statuses treated as transient; any other status, such as Timeout or
        /// ProtocolError, ends retrying.
        /// </summary>
        public static bool CanContinue(WebExceptionStatus status)
        {
            return status == WebExceptionStatus.SecureChannelFailure ||
                   status == WebExceptionStatus.ConnectFailure ||
                   status == WebExceptionStatus.NameResolutionFailure ||
                   status == WebExceptionStatus.SendFailure ||
                   status == WebExceptionStatus.TrustFailure ||
                   status == WebExceptionStatus.ProxyNameResolutionFailure ||
                   status == WebExceptionStatus.RequestProhibitedByProxy;
        }
    }
}
