/*
 * Tracks tree downloads by document id: it creates download services, looks up or checks a
 * document's download, and cancels or drops all downloads, raising started and finished events
 * that carry a string.
 */
using System;
using Sync.JALTALOR.FTMCloud;
using FTM.Shared;
namespace Sync.JALTALOR.Services
{
    public interface ITreeDownloadAggregatorService
    {
        event EventHandler<EventArgs<string>> DownloadStarted;
        event EventHandler<EventArgs<string>> DownloadFinished;
        bool HasAnyDownloads { get; }

        void CancelAllDownloads();
        void DropAllDownloads();
        bool IsDownloadingDocument(string documentId);

        /// <summary>
        /// Takes both a database path and a media directory path, plus a withMedia flag.
        /// </summary>
        ITreeDownloadService CreateDownloadService(IDocumentCloudService docService, string databasePath,string pathToMediaDirectory, IDownloadProgress downloadProgress, bool withMedia);

        ITreeDownloadService GetDownloadingDocument(string documentId);
}
}
