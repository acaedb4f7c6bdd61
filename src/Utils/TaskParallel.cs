using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    public static class TaskParallel
    {
        /// <summary>
        /// Runs body for every item, at most maxParallel at a time. The token given to body is
        /// cancelled when cancelToken is or when another item's body fails; the first failure is
        /// rethrown once the running bodies have ended.
        /// </summary>
        public static Task ForEachAsync<T>(this IEnumerable<T> source, Func<T, CancellationToken, Task> body, int maxParallel, CancellationToken cancelToken = default(CancellationToken))
        {
            var options = new ParallelOptions { MaxDegreeOfParallelism = maxParallel, CancellationToken = cancelToken };
            return Parallel.ForEachAsync(source, options, (item, token) => new ValueTask(body(item, token)));
        }
    }
}
