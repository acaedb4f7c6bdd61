/*
 * Contract for a single tree download. DownloadAsync runs it, Cancel and DropDownloadProcess end
 * it, and progress is exposed as a step, a step count and a message, and is also raised through
 * DownloadProgressChanged.
 */
using System;
using System.Threading.Tasks;

using Sync.JALTALOR.FTMCloud;

namespace Sync.JALTALOR.Services
{
    public interface ITreeDownloadService
    {
        bool IsDownloading { get; }
        long CurrentProgressStep { get; }
        string CurrentProgressMessage { get; }
        long CurrentProgressStepCount { get; }
        string DocumentId { get; }

        /// <summary>
        /// These events pass the service itself as their first argument, unlike the aggregator's
        /// EventArgs&lt;string&gt; events.
        /// </summary>
        event Action<ITreeDownloadService> DownloadStarted;
        event Action<ITreeDownloadService, TreeVaultDownloadArgs> DownloadFinished;
        event Action<ITreeDownloadService, long, long, string> DownloadProgressChanged;

        /// <summary>
        /// Both parameters are optional, so by default no commit is made to the server at the end
        /// and the destination path is null.
        /// </summary>
        Task DownloadAsync(bool makeCommitToServerInTheEnd = false, string originalDestPath = null);
        void Cancel();
        void DropDownloadProcess();
        void AttachDownloadEventHandlers(IDownloadProgress progress);
        void DetachDownloadEventHandlers(IDownloadProgress progress);
    }
}
