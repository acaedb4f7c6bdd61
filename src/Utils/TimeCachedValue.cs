using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// Keeps the last value a request returned and the time it came, and asks again only when the
    /// caller finds the kept value too old. Callers that ask while a request runs share it.
    /// </summary>
    public class TimeCachedValue<T>
    {
        private readonly Func<CancellationToken, Task<T>> _request;
        private readonly object _lock = new object();
        private Task<T> _running;
        private T _value;
        private DateTime _receivedAt = DateTime.MinValue;
        private int _generation;

        public TimeCachedValue(Func<CancellationToken, Task<T>> request)
        {
            _request = request;
        }

        public async Task<T> GetAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken)
        {
            Task<T> running;
            int generation;
            lock (_lock)
            {
                if (_receivedAt != DateTime.MinValue && DateTime.UtcNow - _receivedAt <= acceptableCachePeriod)
                    return _value;
                if (_running == null)
                    _running = _request(cancelToken);
                running = _running;
                generation = _generation;
            }
            try
            {
                var value = await running.ConfigureAwait(false);
                lock (_lock)
                {
                    if (generation == _generation)
                    {
                        _value = value;
                        _receivedAt = DateTime.UtcNow;
                    }
                }
                return value;
            }
            finally
            {
                lock (_lock)
                {
                    if (_running == running)
                        _running = null;
                }
            }
        }

        /// <summary>
        /// Forgets the kept value, so the next GetAsync asks again.
        /// </summary>
        public void ResetCache()
        {
            lock (_lock)
            {
                _receivedAt = DateTime.MinValue;
                _value = default(T);
                _running = null;
                _generation++;
            }
        }
    }
}
