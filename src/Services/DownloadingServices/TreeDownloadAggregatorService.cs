/*
 * Keeps a registry of tree downloads that are running, keyed by document id, so callers can ask
 * whether any or a given document is downloading, and cancel or drop them all.
 * CreateDownloadService builds each TreeDownloadService and subscribes to its start and finish
 * events. A service joins the registry when it raises DownloadStarted and leaves when it raises
 * DownloadFinished, and the aggregator re-raises both events with the document id. Every
 * dictionary access takes the one lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using FTM.Shared;

namespace Sync.JALTALOR.Services.DownloadingServices
{
    public class TreeDownloadAggregatorService : ITreeDownloadAggregatorService
    {
        public event EventHandler<EventArgs<string>> DownloadStarted;
        public event EventHandler<EventArgs<string>> DownloadFinished;
        
        private readonly object _locker = new object();
        private readonly IDictionary<string, ITreeDownloadService> _downloads = new Dictionary<string, ITreeDownloadService>();

        public bool HasAnyDownloads => SafeCopy().Any(d => d.IsDownloading);

        public void CancelAllDownloads() {
            foreach (var download in SafeCopy()) {
                download.Cancel();
            }
        }

        public void DropAllDownloads() {
            foreach (var download in SafeCopy()) {
                download.DropDownloadProcess();
            }
        }

        /// <summary>
        /// Copies the values under the lock, so callers can loop and call into each service without
        /// holding the lock, and a download starting or finishing meanwhile cannot change the
        /// collection being enumerated.
        /// </summary>
        private IEnumerable<ITreeDownloadService> SafeCopy() {
            lock (_locker) {
                return _downloads.Values.ToList();
            }
        }

        public ITreeDownloadService CreateDownloadService(IDocumentCloudService docService, string databasePath, string pathToMediaDirectory, IDownloadProgress downloadProgress, bool withMedia) {
            // Captures the calling thread's SynchronizationContext, which is null on a thread that
            // has none.
            var result = new TreeDownloadService(docService, databasePath, pathToMediaDirectory, SynchronizationContext.Current, downloadProgress, withMedia);
            result.DownloadStarted += NewDownloadService_DownloadStarted;
            result.DownloadFinished += NewDownloadService_DownloadFinished;
            return result;
        }

        private void NewDownloadService_DownloadStarted(ITreeDownloadService source) {
            source.DownloadStarted -= NewDownloadService_DownloadStarted;
            lock (_locker) {
                // The indexer replaces any entry with the same DocumentId, so a second service for
                // one document takes the first one's place.
                _downloads[source.DocumentId] = source;
            }
            DownloadStarted?.Invoke(this, new EventArgs<string>(source.DocumentId));
        }

        private void NewDownloadService_DownloadFinished(ITreeDownloadService source, TreeVaultDownloadArgs obj) {
            source.DownloadFinished -= NewDownloadService_DownloadFinished;
            lock (_locker) {
                _downloads.Remove(source.DocumentId);
            }
            DownloadFinished?.Invoke(this, new EventArgs<string>(source.DocumentId));

        }

        public bool IsDownloadingDocument(string documentId) {
            lock (_locker) {
                return _downloads.ContainsKey(documentId);
            }
        }

        public ITreeDownloadService GetDownloadingDocument(string documentId) {
            lock (_locker) {
                return _downloads.TryGetValue(documentId, out var result) ? result : null;
            }
        }
    }
}
