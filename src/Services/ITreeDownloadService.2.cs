/*
 * Runs one document's tree download asynchronously and exposes its progress as the current step,
 * the step count and a message. Start, finish and progress events notify listeners, and the
 * progress handler receives the service, two long values and a string. An IDownloadProgress can be
 * attached or detached as a whole listener.
 */
using System;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services
{
    using DoubleProgressHandler = Action<ITreeDownloadService, long, long, string>;

    public interface ITreeDownloadService
    {
        bool IsDownloading { get; }

        long CurrentProgressStep { get; }

        string CurrentProgressMessage { get; }

        long CurrentProgressStepCount { get; }

        string DocumentId { get; }

        event Action<ITreeDownloadService> DownloadStarted;

        event Action<ITreeDownloadService, TreeVaultDownloadArgs> DownloadFinished;

        event DoubleProgressHandler DownloadProgressChanged;

        /// <summary>
        /// The flag defaults to false and requests a commit to the server once the download ends.
        /// </summary>
        Task DownloadAsync(bool makeCommitToServerInTheEnd = false);

        void Cancel();

        void DropDownloadProcess();

        void AttachDownloadEventHandlers(IDownloadProgress progress);

        void DetachDownloadEventHandlers(IDownloadProgress progress);
    }
}
