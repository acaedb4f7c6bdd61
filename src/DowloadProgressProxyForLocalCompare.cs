using System;
using Sync.JALTALOR.Services;

namespace Sync.JALTALOR
{
    /// <summary>
    /// Passes the download progress of the cloud copy made for a local comparison on to the
    /// caller's callback as (value, max, text); a null callback takes none.
    /// </summary>
    internal class DowloadProgressProxyForLocalCompare : IDownloadProgress
    {
        private readonly Action<(long progressValue, long progressMax, string progressText)> _progressStepChanged;

        public DowloadProgressProxyForLocalCompare(Action<(long progressValue, long progressMax, string progressText)> progressStepChanged)
        {
            _progressStepChanged = progressStepChanged;
        }

        public void DownloadService_DownloadStarted(ITreeDownloadService sender)
        {
        }

        public void DownloadService_DownloadProgressChanged(ITreeDownloadService sender, long current, long total, string description)
        {
            _progressStepChanged?.Invoke((current, total, description));
        }

        public void DownloadService_DownloadFinished(ITreeDownloadService sender, TreeVaultDownloadArgs args)
        {
        }
    }
}
