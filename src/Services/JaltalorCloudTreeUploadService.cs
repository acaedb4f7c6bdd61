/*
 * Runs uploads of a tree database to the cloud, and resumes pending ones, through
 * ExecuteUploading, which resets the shared cancellation source, reason and finish task, raises
 * the start and finish events and reports the outcome. Upload waits while the server reports it is
 * busy, saves the tree, starts journaling, copies the database into memory or a temporary backup
 * file, creates the cloud document from that copy and then waits for the server commit.
 * ContinueUploading goes straight to that commit wait for a journal left pending. Cancel signals
 * the shared token and then awaits the finish task that ExecuteUploading completes at the end of a
 * run.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using FTM.Data.DB;
using FTM.Data.DB.SQLite;
using FTM.Data.DF;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.Exceptions;
using FTM.Shared.Interfaces;
using FTM.Sync.Shared;

using MyFamily.Shared;

using Sync.JALTALOR.CloudServices;

namespace Sync.JALTALOR.Services
{
    public class JaltalorCloudTreeUploadService : IJaltalorCloudTreeUploadService, IDisposable
    {
        readonly ICloudSyncService _cloudSyncSrv;
        /// <summary>
        /// Replaced by each ExecuteUploading call; its token is passed to the busy wait, document
        /// creation and commit wait of that run.
        /// </summary>
        private CancellationTokenSource _cancellationUpload;
        /// <summary>
        /// Stays None until the first Cancel(reason) of a run; ExecuteUploading resets it and uses
        /// it to wrap the cancellation exception.
        /// </summary>
        private CancellationReason _cancellationUploadReason;
        /// <summary>
        /// Completed with the run's success flag as the run ends; Cancel and WaitForUploadFinished
        /// await it.
        /// </summary>
        private TaskCompletionSource<bool> _uploadFinishedTaskSrc;
        /// <summary>
        /// Non-null only while WaitingForCommitResult awaits the server, which is what
        /// CanBeInterrupted reads.
        /// </summary>
        IServerCommitResultHandler _commitResultHandler;
        /// <summary>
        /// Path of a temporary backup made by CreateCopy; Upload deletes the file and clears this
        /// field in its finally block.
        /// </summary>
        string _tempFileName;


        public bool IsUploading { get; private set; }

        /// <summary>
        /// True only while ExecuteUploading raises UploadFinished and completes the finish task, so
        /// handlers can tell they run during that step.
        /// </summary>
        public bool IsProcessingUploadedTree { get; private set; }

        public int CurrentProgressStep { get; private set; }

        public string CurrentProgressMessage { get; private set; }

        public int CurrentProgressStepCount { get; private set; }

        /// <summary>
        /// Null when the notification given to the constructor is null or does not implement
        /// IUIProgressNotificationTV.
        /// </summary>
        public FTM.Shared.TreeVault.IUIProgressNotificationTV ProgressUpload => _progressNotifycation as FTM.Shared.TreeVault.IUIProgressNotificationTV;

        public event Action UploadStarted;

        public event Action UploadStartWaitingChanged;

        public event Action<UploadFinishedArgs> UploadFinished;

        public event Action<int, int, string> UploadProgressChanged;

        public event Action<Exception> UploadFailed;

        /// <summary>
        /// Creates the upload service.
        /// </summary>
        /// <param name="cloudSyncSrv"></param>
        /// <param name="progressNotifycation">Progress notifycation, nullable</param>
        public JaltalorCloudTreeUploadService(ICloudSyncService cloudSyncSrv, IProgressNotificationTV progressNotifycation = null)
        {
            _cloudSyncSrv = cloudSyncSrv;
            _progressNotifycation = progressNotifycation;
        }

        private bool _isWaitingForUploading;
        private readonly IProgressNotificationTV _progressNotifycation;

        public bool IsWaitingForUploading
        {
            get
            {
                return _isWaitingForUploading;
            }

            set
            {
                // Raises UploadStartWaitingChanged only on an actual change, so a busy-server wait
                // raises it once on entry and once on exit.
                if (_isWaitingForUploading != value)
                {
                    _isWaitingForUploading = value;
                    UploadStartWaitingChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Upload the tree vault to cloud.
        /// </summary>
        /// <param name="dbStorage">Should be opened and was set DbUpdateMode to DbUpdateMode.ProtectTreeFileLocking</param>
        /// <param name="mediaFileManager"></param>
        /// <param name="snManager"></param>
        /// <param name="docType"></param>
        /// <param name="pathToMediaDirectory"></param>
        /// <param name="snapshotName"></param>
        /// <param name="settings"></param>
        /// <param name="dbDynamicFilterManager"></param>
        /// <returns></returns>
        public Task<IFileSyncJaltalorCloudService> Upload(
            IFtmFileDatabase dbStorage,
            IDbMediaFileManager mediaFileManager,
            IDbStickyNoteManager snManager,
            CloudServices.DocumentType docType,
            string pathToMediaDirectory,
            string snapshotName,
            ITreeVaultSettings settings,
            IDbDynamicFilterManager dbDynamicFilterManager,
            Action<string> syncIdHasBeenCreatedCallback = null)
        {
            return ExecuteUploading(async () =>
            {
                // The log name uses snapshotName as passed in, before any default name is built
                // below.
                TreeVaultSyncLog.CreateMessageLog("Upload-" + snapshotName + "_");

                var fileNameTree = System.IO.Path.GetFileNameWithoutExtension(dbStorage.FileName);
                int fileNameTreeLength = fileNameTree?.Length ?? 0;
                
                // Thrown before the try below, so UploadFailed is raised only once here and
                // journaling has not started; ExecuteUploading still reports the run as failed.
                if (fileNameTreeLength == 0)
                {
                    InvalidFileNameException fex = new InvalidFileNameException("File name is empty!", fileNameTree);
                    UploadFailed?.Invoke(fex);
                    throw fex;
                }
                else if (fileNameTreeLength > 150)
                {
                    // Names longer than 150 characters are cut to their first 150 for the document
                    // name.
                    fileNameTree = fileNameTree.Substring(0, 150);
                }

                if (string.IsNullOrWhiteSpace(snapshotName))
                {
                    var now = DateTime.Now;
                    // E.g. a tree file Smith on day 7 of month 3 gives Smith_<year>-03-07, with
                    // month and day padded by TwoDigit.
                    snapshotName = fileNameTree + "_" + now.Year + "-" + TwoDigit(now.Month) + "-" + TwoDigit(now.Day);
                }

                IFileSyncJaltalorCloudService fileSyncService = null;
                IFtmFileDatabase tempDb = null;
                FTM.Data.DF.DataObjectProvider.Journal.ITreeVaultJournalProvider journalProvider = null;
                bool isWaitingCommit = false;

                try
                {
                    // Blocks until the server accepts a document of this size, so saving and
                    // copying happen only after any busy wait has ended.
                    await WaitWhileServerBusy(dbStorage, pathToMediaDirectory, _cancellationUpload.Token);
                    dbStorage.SaveAllChanges();

                    string pathToMediaDirectoryChked = CheckAndGetPathToMediaDirectory(pathToMediaDirectory, settings);


                    journalProvider = dbStorage.IDatabaseManager().GetTreeVaultJournalProvider();
                    var guid = Guid.NewGuid();
                    // The same guid is passed to CreateDocument2 as a string, so the journal and
                    // the document request carry the same identifier.
                    journalProvider.StartJournaling(guid);

                    // Pause filter updates while copying
                    try
                    {
                        // Filters are resumed in the finally block even if the copy throws.
                        dbDynamicFilterManager.PauseFiltersUpdate();
                        tempDb = CreateCopy(dbStorage);
                    }
                    finally
                    {
                        dbDynamicFilterManager.ResumeFiltersUpdate();
                    }

                    var tempDbMan = tempDb.IDatabaseManager();

                    // These sizes come from the copy that CreateDocument2 reads, while the busy
                    // check above measured the original database.
                    var (documentSize, totalRecordCount) = tempDb.GetTreeSizeInfo();

                    // The callback stores the server job id in the journal, which
                    // UploadingCanBeContinued later requires; the media flag is false when the
                    // setting is unset.
                    await _cloudSyncSrv.Documents
                        .CreateDocument2(fileNameTree, docType, tempDbMan, pathToMediaDirectoryChked, settings.TreeVaultIncludeMedia.GetValueOrDefault(), (jobId) => journalProvider.PendingJobId = jobId, _progressNotifycation, guid.ToString(), documentSize, totalRecordCount, syncIdHasBeenCreatedCallback, _cancellationUpload.Token);

                    // Marks that only the commit wait remains.
                    isWaitingCommit = true;
                    fileSyncService = await WaitingForCommitResult(dbStorage.IDatabaseManager(), mediaFileManager, snManager, pathToMediaDirectory, settings, _progressNotifycation);
                }
                catch (Exception ex)
                {
                    try
                    {
                        // E.g. a Cancel during CreateDocument2 finishes the journal, a Cancel
                        // during the commit wait leaves it open for ContinueUploading, and any
                        // other exception, including a cancellation from another token, finishes
                        // it.
                        if (!(ex is OperationCanceledException oce && oce.CancellationToken == _cancellationUpload.Token) || (oce.CancellationToken == _cancellationUpload.Token && !isWaitingCommit))//i.e. don't fail the journal on cancel while commit
                            journalProvider?.FinishJournaling();
                    }
                    catch (Exception) { }
                    // Raised for every failure inside the try, cancellation included, before the
                    // exception is rethrown to ExecuteUploading.
                    UploadFailed?.Invoke(ex);
                    throw;
                }
                finally
                {
                    // Runs on success and failure; the copy is closed before its backup file is
                    // deleted, and a failed delete is ignored.
                    tempDb?.Close();
                    if (_tempFileName != null)
                    {
                        try { File.Delete(_tempFileName); }
                        catch { }
                        _tempFileName = null;
                    }
                }

                return fileSyncService;
            });
        }

        /// <summary>
        /// Pads one-digit values with a zero, e.g. 3 gives 03 while 12 stays 12.
        /// </summary>
        private string TwoDigit(int number)
        {
            if (number < 10)
                return "0" + Convert.ToString(number);
            else
                return Convert.ToString(number);
        }

        private void SetProgress(int currentStep, int currentCount, string messsage)
        {
            if (_cancellationUpload?.IsCancellationRequested ?? false)
                return;

            CurrentProgressStep = currentStep;
            CurrentProgressStepCount = currentCount;
            CurrentProgressMessage = messsage;
            UploadProgressChanged?.Invoke(CurrentProgressStep, CurrentProgressStepCount, CurrentProgressMessage);
        }

        /// <summary>
        /// Requests cancellation, then waits until the run has raised UploadFinished and completed
        /// its finish task; with no run started, or a finished one, it returns at once.
        /// </summary>
        public async Task Cancel()
        {
            _cancellationUpload?.Cancel();
            if (_uploadFinishedTaskSrc != null)
                await _uploadFinishedTaskSrc.Task;
        }

        public async Task Cancel(CancellationReason reason)
        {
            // Only the first reason within a run is kept; later calls still cancel but do not
            // replace it.
            if (_cancellationUploadReason == CancellationReason.None)
                _cancellationUploadReason = reason;
            await Cancel();
        }

        public async Task<bool> WaitForUploadFinished()
        {
            // Gives the last run's success flag, or true when no upload has been started.
            if (_uploadFinishedTaskSrc != null)
                return await _uploadFinishedTaskSrc.Task;
            return await Task.FromResult(true);
        }

        /// <summary>
        /// True while no upload runs, and during the commit wait, because the handler is set only
        /// while WaitAndHandleResult runs.
        /// </summary>
        public bool CanBeInterrupted => !IsUploading || _commitResultHandler != null;

        #region IDisposable Support
        private bool _disposedValue = false;

        /// <summary>
        /// Cancels the current run's token but does not wait for that run to finish.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_cancellationUpload != null)
                    {
                        _cancellationUpload.Cancel();
                        _cancellationUpload.Dispose();
                        _cancellationUpload = null;
                    }
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Resumable only if the journal is still active, holds the server job id stored during
        /// CreateDocument2, and has no merged cloud version yet.
        /// </summary>
        public bool UploadingCanBeContinued(FTM.Data.DF.DataObjectProvider.IJournalProvider journalProvider)
        {
            return journalProvider.IsJournaling
                && !string.IsNullOrEmpty(journalProvider.PendingJobId)
                && string.IsNullOrWhiteSpace(journalProvider.VersionMergedToCloud);
        }

        public Task<IFileSyncJaltalorCloudService> ContinueUploading(IDatabaseManager databaseManager, IDbMediaFileManager mediaFileManager, IDbStickyNoteManager snManager, string pathToMediaDirectory, ITreeVaultSettings settings, IProgressNotificationTV progressUpload = null)
        {
            return ExecuteUploading(async () =>
            {
                var journalProvider = databaseManager.GetTreeVaultJournalProvider();
                try
                {
                    // Progress starts at the commit stage because this path only waits for the
                    // server commit.
                    progressUpload?.Commit();
                    var fileSyncService = await WaitingForCommitResult(databaseManager, mediaFileManager, snManager, pathToMediaDirectory, settings, progressUpload);
                    return fileSyncService;
                }
                catch (GeneralClient.HttpApiException ex)
                {
                    // Only HTTP API errors finish the journal here; cancellation and other
                    // exceptions propagate with the journal left open.
                    try { journalProvider?.FinishJournaling(); }
                    catch (Exception) { }
                    UploadFailed?.Invoke(ex);
                    throw;
                }
            });
        }


        private async Task<IFileSyncJaltalorCloudService> WaitingForCommitResult(IDatabaseManager databaseManager, IDbMediaFileManager mediaFileManager, IDbStickyNoteManager snManager, string pathToMediaDirectory, ITreeVaultSettings settings, IProgressNotificationTV progressUpload = null)
        {
            var journalProvider = databaseManager.GetTreeVaultJournalProvider();

            _commitResultHandler = new TreeVaultServerCommitResultHandler(journalProvider, null);

            try
            {
                // The finally block clears the handler even on cancellation, so CanBeInterrupted
                // turns false once the wait ends while the run is still active.
                await _commitResultHandler.WaitAndHandleResult(_cancellationUpload.Token);
            }
            finally
            {
                _commitResultHandler = null;
            }

            progressUpload?.Committed();
            // Reached only after the server commit; the sync service is built over the original
            // database manager, not the temporary copy.
            var fileSyncService = _cloudSyncSrv.GetFileSyncService(
                databaseManager,
                pathToMediaDirectory,
                settings,
                mediaFileManager,
                snManager,
                suspendByCreate: false,
                progressNotification: progressUpload);

            return fileSyncService;
        }

        private string CheckAndGetPathToMediaDirectory(string pathToMediaDirectory, ITreeVaultSettings settings)
        {
            return pathToMediaDirectory;
        }

        private Task<IFileSyncJaltalorCloudService> ExecuteUploading(Func<Task<IFileSyncJaltalorCloudService>> uploadingProc)
        {
            // Runs on the thread pool, and the per-run state below is reset at its start, before
            // the event and the uploading work.
            return Task.Run(async () =>
            {
                _cancellationUpload?.Dispose();
                _cancellationUploadReason = CancellationReason.None;
                _cancellationUpload = new CancellationTokenSource();
                _uploadFinishedTaskSrc = new TaskCompletionSource<bool>();

                NotifyUploadStarted();

                bool isUploadSuccess = false;
                IFileSyncJaltalorCloudService currentFileSyncJaltalorCloudService = null;

                try
                {
                    currentFileSyncJaltalorCloudService = await uploadingProc();
                    isUploadSuccess = true;
                    return currentFileSyncJaltalorCloudService;
                }
                catch (OperationCanceledException ex) when (_cancellationUploadReason != CancellationReason.None)
                {
                    throw new OperationCanceledWithReasonException(ex, _cancellationUploadReason);
                }
                finally
                {
                    // Runs after success and failure alike; UploadFinished is raised before the
                    // finish task completes, so an awaiting Cancel or WaitForUploadFinished
                    // resumes after the event.
                    FTM.Sync.Shared.TreeVaultSyncLog.Close();
                    IsProcessingUploadedTree = true;
                    try
                    {
                        // On failure the args carry false and a null location and sync id.
                        NotifyUploadFinished(new UploadFinishedArgs(isUploadSuccess, currentFileSyncJaltalorCloudService?.LocalFileLocationURI, currentFileSyncJaltalorCloudService?.SyncId));
                        _uploadFinishedTaskSrc.SetResult(isUploadSuccess);
                    }
                    finally
                    {
                        IsProcessingUploadedTree = false;
                    }
                }
            });
        }

        async Task WaitWhileServerBusy(IFtmFileDatabase dbStorage, string pathToMediaDirectory, CancellationToken cancellationToken)
        {
            //Calculate the size of the media file and the size of the document file 
            var (documentSize, mediaSize, totalRecordCount) = _cloudSyncSrv.Documents.CalculateTreeSize(dbStorage, pathToMediaDirectory);

            var canCreateDocument = await _cloudSyncSrv.Documents.CanCreateDocument(documentSize, mediaSize, totalRecordCount, cancellationToken);

            // Only ServerBusy keeps waiting; any other result returns without error and Upload
            // goes on to create the document.
            if (canCreateDocument == CannotCreateDocumentReason.ServerBusy)
            {
                /***********************Waiting while server busy********************/
                IsWaitingForUploading = true;
                try
                {
                    do
                    {
                        // Polls every 30 seconds; the delay and the checks end with
                        // OperationCanceledException once the upload token is cancelled.
                        await Task.Delay(TimeSpan.FromSeconds(30), cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        canCreateDocument = await _cloudSyncSrv.Documents.CanCreateDocument(documentSize, mediaSize, totalRecordCount, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                    while (canCreateDocument == CannotCreateDocumentReason.ServerBusy);
                }
                finally
                {
                    IsWaitingForUploading = false;
                }
            }
        }

        IFtmFileDatabase CreateCopy(IFtmFileDatabase dbStorageOriginal)
        {
            IFtmFileDatabase dbStorageTgt = null;

            string filenameSrc = dbStorageOriginal.FileName;
            long? fileSize = GetFileSize(filenameSrc);

            string tempfilename = null;

            // 250 MB in a 64-bit process and 50 MB otherwise, e.g. 250 * 1024 * 1024 = 262144000
            // bytes.
            int maxPhysicalDbSizeToAllocateInMemory = (Environment.Is64BitProcess ? 250 : 50) * 1024 * 1024;
            
            // E.g. in a 64-bit process a 300 MB tree goes to a temporary file, while a 100 MB one
            // is loaded into memory.
            if (!fileSize.HasValue || fileSize.Value > maxPhysicalDbSizeToAllocateInMemory) //if the size cannot be determined or exceeds the limit, then use a temp file
            {
                //if fileSize unknown, then use temp-backup
                //generate temp filename
                tempfilename = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                //backup to temp file
                try
                {
                    // If the backup fails, its partial file is removed and the copy falls back to
                    // memory whatever the size.
                    dbStorageOriginal.IDatabaseManager().FullBackupTo(tempfilename);
                }
                catch
                {
                    try { File.Delete(tempfilename); }
                    catch { }
                    tempfilename = null;
                }
            }


            if (tempfilename == null)
            {
                dbStorageTgt = new SQLiteInMemStorageProviderNext(filenameSrc, false, false);
            }
            else
            {
                dbStorageTgt = new SQLiteStorageProviderNext(tempfilename);
                // Remembered so Upload deletes the backup after closing the copy.
                _tempFileName = tempfilename;
            }
            dbStorageTgt.Open();
            return dbStorageTgt;
        }

        /// <summary>
        /// Any error, such as a missing file or a bad path, yields null, which CreateCopy treats as
        /// too large for memory.
        /// </summary>
        static long? GetFileSize(string filename)
        {
            try
            {
                System.IO.FileInfo fileInfoSrc = new System.IO.FileInfo(filename);
                return fileInfoSrc.Length;
            }
            catch { return null; }
        }

        private void NotifyUploadStarted()
        {
            // IsUploading is set before the event so handlers see the new state;
            // NotifyUploadFinished clears it before its event in the same way.
            IsUploading = true;
            UploadStarted?.Invoke();
        }

        private void NotifyUploadFinished(UploadFinishedArgs uploadFinishedArgs)
        {
            IsUploading = false;
            UploadFinished?.Invoke(uploadFinishedArgs);
        }
    }
}
