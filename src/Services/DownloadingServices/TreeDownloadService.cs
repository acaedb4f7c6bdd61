/*
 * Downloads a cloud tree document into a local SQLite database file on a background task and
 * reports its course through events. DownloadAsync starts the work once, and every call shares one
 * TaskCompletionSource that ends with success or with the error; Cancel and DropDownloadProcess
 * stop the work through the shared CancellationTokenSource. Progress arrives through Report and
 * ReportTableProgress, and each event is posted to the given SynchronizationContext when there is
 * one, or raised on the current thread. The handlers of the IDownloadProgress passed in stay
 * attached for the length of the download.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MyFamily.Shared;
using MyFamily.Shared.Interfaces;
using MyFamily.Shared.Security;
using Sync.Shared.Quota;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.Utils;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.NextDB;
using FTM.Shared.Exceptions;
using FTM.Data.DF.DataObjectProvider.User;
using System.Runtime.ExceptionServices;

namespace Sync.JALTALOR.Services.DownloadingServices
{
    class TreeDownloadService : ITreeDownloadService, IProgressExtender
    {
        public string DatabasePath { get; }

        public long TotalSteps { get; set; }

        /// <summary>
        /// Set true when the background task begins, and false by Cancel, DropDownloadProcess and
        /// the task's finally block.
        /// </summary>
        public bool IsDownloading { get; protected set; }

        /// <summary>
        /// Filled by Report: through ReportTableProgress the step is the count done so far and the
        /// step count is TotalSteps.
        /// </summary>
        public long CurrentProgressStep { get; protected set; }
        public string CurrentProgressMessage { get; protected set; }
        public long CurrentProgressStepCount { get; protected set; }

        public event Action<ITreeDownloadService> DownloadStarted;
        public event Action<ITreeDownloadService, TreeVaultDownloadArgs> DownloadFinished;
        public event Action<ITreeDownloadService, long /*part_size*/, long /*part_index*/, string /*message*/> DownloadProgressChanged;

        private IDocumentCloudService DocService { get; }
        public string DocumentId => DocService.Id;

        private bool _withMedia;
        /// <summary>
        /// Created once per instance and never replaced, so after Cancel the token stays cancelled.
        /// </summary>
        private CancellationTokenSource _cts;
        private readonly IDocumentApi _docApi;
        private SynchronizationContext _syncContext;
        private string _pathToMediaDirectory;
        /// <summary>
        /// Null until the first DownloadAsync call; later calls return its task, so an instance
        /// downloads at most once.
        /// </summary>
        private TaskCompletionSource<bool> _completionSource;
        public int UsedPasswordIndex => 7;


        public TreeDownloadService(IDocumentCloudService docService, string databasePath, string pathToMediaDirectory,
            SynchronizationContext syncContext, IDownloadProgress downloadProgress, bool withMedia)
        {
            _withMedia = withMedia;
            _cts = new CancellationTokenSource();
            _docApi = new DocumentApi(null);

            _syncContext = syncContext;

            DatabasePath = databasePath;
            _pathToMediaDirectory = pathToMediaDirectory;
            DocService = docService;
            _downloadProgress = downloadProgress;
        }

        /// <summary>
        /// Only signals the token: the background task stops where it next checks it, but
        /// IsDownloading turns false at once. A second call does nothing.
        /// </summary>
        public void Cancel()
        {
            if (_cts.IsCancellationRequested)
                return;

            _cts.Cancel();
            IsDownloading = false;
        }

        /// <summary>
        /// Acts only while the shared task is pending; it faults that task with
        /// ConnectionLostException before cancelling, so callers see the lost connection rather
        /// than a cancellation.
        /// </summary>
        public void DropDownloadProcess()
        {
            if (_completionSource != null &&
                !_completionSource.Task.IsCompleted &&
                !_completionSource.Task.IsFaulted &&
                !_completionSource.Task.IsCanceled)
            {
                _completionSource.SetException(new ConnectionLostException());
                _cts?.Cancel();
                IsDownloading = false;
            }
        }

        public Task DownloadAsync(bool makeCommitToServerInTheEnd = false)
        {
            if (_completionSource != null)
                return _completionSource.Task;

            var token = _cts.Token;
            _completionSource = new TaskCompletionSource<bool>();

            // The Task.Run task is not kept, so the throw statements below only end that task;
            // callers learn the outcome from _completionSource alone.
            Task.Run(async () =>
            {
                var docService = DocService;
                var treePath = DatabasePath;
                // Handlers are attached before DownloadStarted is raised, so the progress object
                // receives it.
                AttachDownloadEventHandlers(_downloadProgress);
                IsDownloading = true;

                if (_syncContext != null)
                    _syncContext.Post(_ => DownloadStarted?.Invoke(this), null);
                else
                    DownloadStarted?.Invoke(this);

                try
                {
                    using (SQLiteDatabaseManager dbMgr = new SQLiteDatabaseManager(treePath,
                        NextDbUtil.GetB(UsedPasswordIndex), true, true))
                    {

                        token.ThrowIfCancellationRequested();

                        // The token, and this service as its IProgressExtender, go along with the
                        // database manager.
                        await docService.DownloadDatabase(dbMgr, _pathToMediaDirectory, _withMedia, token, this);

                        if (makeCommitToServerInTheEnd)
                        {
                            try
                            {
                                string lastFileLocationURI;
                                // The setting is written twice, first with a different value and
                                // then with the one read, so it ends unchanged.
                                if (dbMgr.SettingsProvider.TryGetValue("LastFileLocationURI", out lastFileLocationURI))
                                {
                                    dbMgr.SettingsProvider.SetValue("LastFileLocationURI", lastFileLocationURI == null ? "" : null);
                                    dbMgr.SettingsProvider.SetValue("LastFileLocationURI", lastFileLocationURI);
                                }

                                // Because of the empty catch below, a failed upload does not fail
                                // the download.
                                await docService.UploadChanges2(dbMgr, _pathToMediaDirectory);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        dbMgr.DynamicFilterProvider.InvalidateNonColoredFilters();

                        if (Environment.Is64BitProcess)
                            dbMgr.CompactDatabase();

                        // Raised inside the using block, before dbMgr is disposed.
                        if (_syncContext != null)
                            _syncContext.Post(_ => DownloadFinished?.Invoke(this, new TreeVaultDownloadArgs(false)), null);
                        else
                            DownloadFinished?.Invoke(this, new TreeVaultDownloadArgs(false));
                    }

                    
                }
                catch (Exception exception) when (exception.Contains<OperationCanceledException>())
                {
                    // DropDownloadProcess may already have faulted the task, and a second
                    // SetException would throw InvalidOperationException. This branch takes the
                    // exceptions the Contains filter matches and reports them as cancelled through
                    // TreeVaultDownloadArgs(true).
                    if (!_completionSource.Task.IsFaulted)
                        _completionSource.SetException(exception);

                    // The using block has already disposed dbMgr here, and the partly written file
                    // is removed.
                    DeleteCreatedFile(treePath);

                    if (_syncContext != null)
                    {
                        // Copying the delegate keeps the handlers in the posted call even if the
                        // detach posted from the finally block runs first.
                        var downloadFinishedEvent = DownloadFinished;
                        _syncContext.Post(_ => downloadFinishedEvent?.Invoke(this, new TreeVaultDownloadArgs(true)), null);
                    }
                    else
                        DownloadFinished?.Invoke(this, new TreeVaultDownloadArgs(true));

                    throw;
                }
                catch (Exception exception)
                {
                    // Any other failure ends the shared task with the same exception and passes it
                    // in the finish arguments.
                    if (!_completionSource.Task.IsFaulted)
                        _completionSource.SetException(exception);
                    
                    DeleteCreatedFile(treePath);

                    if (_syncContext != null)
                    {
                        var downloadFinishedEvent = DownloadFinished;
                        _syncContext.Post(_ => downloadFinishedEvent?.Invoke(this, new TreeVaultDownloadArgs(exception)), null);
                    }
                    else
                        DownloadFinished?.Invoke(this, new TreeVaultDownloadArgs(exception));

                    throw;
                }
                finally
                {
                    IsDownloading = false;
                    
                    if (_syncContext != null)
                        _syncContext.Post(_ => DetachDownloadEventHandlers(_downloadProgress), null);
                    else
                        DetachDownloadEventHandlers(_downloadProgress);

                    // Only the success path reaches SetResult; a task faulted in a catch or by
                    // DropDownloadProcess keeps its exception.
                    if (!_completionSource.Task.IsCanceled && !_completionSource.Task.IsFaulted)
                        _completionSource.SetResult(true);
                }

            });

            return _completionSource.Task;
        }

        /// <summary>
        /// Errors from the delete are swallowed, so cleanup never replaces the download's own
        /// exception.
        /// </summary>
        static void DeleteCreatedFile(string treePath)
        {
            try
            {
                if (File.Exists(treePath))
                    File.Delete(treePath);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// TotalSteps set here is the bound ReportTableProgress clamps to.
        /// </summary>
        public void OnDownloadStarted(long totalSteps)
        {
            TotalSteps = totalSteps;
        }

        /// <summary>
        /// May be null; attaching and detaching then do nothing.
        /// </summary>
        private IDownloadProgress _downloadProgress { get; }

        public void Report((long, long, string) value)
        {
            var (part_size, part_index, message) = value;
            CurrentProgressStep = part_size;
            CurrentProgressStepCount = part_index;
            CurrentProgressMessage = message;

            if (_syncContext != null)
                _syncContext.Post(_ => DownloadProgressChanged?.Invoke(this, part_size, part_index, message), null);
            else
                DownloadProgressChanged?.Invoke(this, part_size, part_index, message);
        }

        public void AttachDownloadEventHandlers(IDownloadProgress progress)
        {
            if (progress == null)
                return;

            DownloadStarted += progress.DownloadService_DownloadStarted;
            DownloadProgressChanged += progress.DownloadService_DownloadProgressChanged;
            DownloadFinished += progress.DownloadService_DownloadFinished;
        }

        public void DetachDownloadEventHandlers(IDownloadProgress progress)
        {
            if (progress == null)
                return;

            DownloadStarted -= progress.DownloadService_DownloadStarted;
            DownloadProgressChanged -= progress.DownloadService_DownloadProgressChanged;
            DownloadFinished -= progress.DownloadService_DownloadFinished;
        }

        /// <summary>
        /// Adds the steps of a finished part to those done so far and reports them against
        /// TotalSteps.
        /// </summary>
        public void ReportTableProgress(string description, long records = 0)
        {
            // Interlocked.Add keeps the count right if calls come from several threads. Example:
            // TotalSteps 100, 90 done, a part of 20 gives 110, reported as 100; with TotalSteps 0
            // the raw count is reported.
            var done = Interlocked.Add(ref _doneSteps, records);
            Report((TotalSteps > 0 ? Math.Min(done, TotalSteps) : done, TotalSteps, description));
        }

        /// <summary>
        /// Never reset, so every ReportTableProgress call adds to it for the life of the instance.
        /// </summary>
        private long _doneSteps;
    }
}
