using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// Makes the <see cref="HttpClientLoggingHandler"/>s of a client and appends what they log to
    /// one file, in the order the entries were handed in.
    /// </summary>
    public class HttpClientLoggingHandlerFactory : IDelegatingHandlerFactory
    {
        private readonly string _logFilePath;
        private readonly bool _onlyHeaders;
        private readonly ConcurrentBag<StringBuilder> _freeBuilders = new ConcurrentBag<StringBuilder>();
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1);

        public HttpClientLoggingHandlerFactory(string logFilePath, bool onlyHeaders = false)
        {
            _logFilePath = logFilePath;
            _onlyHeaders = onlyHeaders;
        }

        public DelegatingHandler CreateHandler() => new HttpClientLoggingHandler(this, _onlyHeaders);

        public StringBuilder GetFreeStringBuilder() => _freeBuilders.TryTake(out var sb) ? sb : new StringBuilder();

        /// <summary>
        /// Appends the entry to the log file and takes the builder back for reuse.
        /// </summary>
        public async Task WriteAsync(StringBuilder entry)
        {
            var text = entry.ToString();
            entry.Clear();
            _freeBuilders.Add(entry);
            await _writeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await File.AppendAllTextAsync(_logFilePath, text).ConfigureAwait(false);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        /// <summary>
        /// Writes the exception and each of its inner exceptions, one after another.
        /// </summary>
        public static void ExpandAndWriteExcpetion(StringBuilder sb, Exception exception)
        {
            for (var level = 0; exception != null; exception = exception.InnerException, level++)
            {
                sb.AppendLine("[" + level + "] " + exception.GetType().FullName + ": " + exception.Message);
                if (exception is AggregateException aggregate)
                {
                    foreach (var inner in aggregate.InnerExceptions)
                        ExpandAndWriteExcpetion(sb, inner);
                    return;
                }
            }
        }
    }
}
