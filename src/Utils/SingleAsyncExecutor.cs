using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// Runs one execution of the function at a time; a caller that comes while it runs gets the
    /// running execution's task instead of starting another.
    /// </summary>
    public class SingleAsyncExecutor<T>
    {
        private readonly Func<CancellationToken, Task<T>> _function;
        private readonly object _lock = new object();
        private Task<T> _running;

        public SingleAsyncExecutor(Func<CancellationToken, Task<T>> function)
        {
            _function = function;
        }

        public Task<T> ExecuteAsync(CancellationToken cancelToken)
        {
            lock (_lock)
            {
                if (_running == null || _running.IsCompleted)
                    _running = Task.Run(() => _function(cancelToken), cancelToken);
                return _running;
            }
        }
    }
}
