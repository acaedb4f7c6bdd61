/*
 * Tracks tree downloads by document id. It answers whether any download is running or whether a
 * given document is downloading, can cancel or drop all of them, and raises start and finish
 * events that carry a string.
 */
using FTM.Shared;
using System;

namespace Sync.JALTALOR.Services
{
    public interface ITreeDownloadAggregatorService
    {
        event EventHandler<EventArgs<string>> DownloadStarted;

        event EventHandler<EventArgs<string>> DownloadFinished;

        bool HasAnyDownloads { get; }

        void CancelAllDownloads();

        void DropAllDownloads();

        /// <summary>
        /// Builds a download service from a cloud document service, a database path, a media
        /// directory, a progress sink and a media flag.
        /// </summary>
        ITreeDownloadService CreateDownloadService(
            IDocumentCloudService docService,
            string databasePath,
            string pathToMediaDirectory,
            IDownloadProgress downloadProgress,
            bool withMedia);

        ITreeDownloadService GetDownloadingDocument(string documentId);

        bool IsDownloadingDocument(string documentId);
    }
}
