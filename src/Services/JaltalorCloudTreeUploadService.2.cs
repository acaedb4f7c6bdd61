/*
 * Uploads a local tree database to the cloud as a new document, then waits for the server to
 * commit it. Each upload runs through ExecuteUploading. It resets the shared cancellation source,
 * reason and completion task, and raises the start and finish events. Upload first waits while the
 * server reports busy, then saves pending changes, starts journaling under a new transfer id,
 * snapshots the database into a copy, sends that copy and waits for the commit result.
 * ContinueUploading repeats only that final wait. Cancel and WaitForUploadFinished synchronize
 * with the running upload through the completion task.
 */
using FTM.Data.DB;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.Exceptions;
using FTM.Shared.Interfaces;
using FTM.Shared.Interfaces.Services.TreeVault;
using FTM.Shared.TreeVault;
using FTM.Sync.Shared;
using MyFamily.Shared;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services.GeneralClient;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services
{
    /// <summary>
    /// The fields describe one upload at a time; starting another upload replaces the cancellation
    /// source, the reason and the completion task.
    /// </summary>
    public class JaltalorCloudTreeUploadService : IJaltalorCloudTreeUploadService, IDisposable
    {
        private readonly ICloudSyncService _cloudSyncSrv;

        /// <summary>
        /// A new source is created for each upload in ExecuteUploading; Upload compares a caught
        /// cancellation's token with this one to tell this service's cancellation from other
        /// cancellations.
        /// </summary>
        private CancellationTokenSource _cancellationUpload;
        /// <summary>
        /// Reset to None when each upload starts; Cancel(reason) keeps only the first non-None
        /// reason, and a non-None value makes ExecuteUploading rethrow the cancellation as
        /// OperationCanceledWithReasonException.
        /// </summary>
        private CancellationReason _cancellationUploadReason;
        /// <summary>
        /// Completed with the success flag in ExecuteUploading's finally block, so awaiting it
        /// waits for the end of the upload whether it succeeded, failed or was cancelled.
        /// </summary>
        private TaskCompletionSource<bool> _uploadFinishedTaskSrc;
        private IProgressNotificationTV _progressNotifycation;

        public bool IsUploading { get; private set; }

        public event Action UploadStarted;
        public event Action UploadStartWaitingChanged;
        public event Action<bool> UploadFinished;
        public event Action<int, int, string> UploadProgressChanged;
        public event Action<Exception> UploadFailed;


        /// <summary>
        /// These three values change only through SetProgress, which stops updating them once
        /// cancellation has been requested.
        /// </summary>
        public int CurrentProgressStep { get; private set; }
        public string CurrentProgressMessage { get; private set; }
        public int CurrentProgressStepCount { get; private set; }
        /// <summary>
        /// Null when no notifier was injected or when the injected one does not implement
        /// IUIProgressNotificationTV.
        /// </summary>
        public IUIProgressNotificationTV ProgressUpload => _progressNotifycation as IUIProgressNotificationTV;

        /// <summary>
        /// Non-null only while WaitingForCommitResult is waiting for the server, which
        /// CanBeInterrupted relies on.
        /// </summary>
        private IServerCommitResultHandler _commitResultHandler;

        public JaltalorCloudTreeUploadService(ICloudSyncService cloudSyncSrv,
            IProgressNotificationTV progressNotifycation = null)
        {
            _cloudSyncSrv = cloudSyncSrv;
            _progressNotifycation = progressNotifycation;
        }

        /// <summary>
        /// Path of the temporary on-disk copy made by CreateCopy; Upload's finally block deletes
        /// the file and clears this field.
        /// </summary>
        private string _tempFileName;

        /// <summary>
        /// The returned task completes with the file sync service once the server has committed;
        /// every exception raised after the name check passes raises UploadFailed and is then
        /// rethrown.
        /// </summary>
        public Task<IFileSyncJaltalorCloudService> Upload(IFtmFileDatabase dbStorage, IDbMediaFileManager mediaFileManager, IDbStickyNoteManager snManager,
            DocumentType docType, string pathToMediaDirectory, string snapshotName, ITreeVaultSettings settings, IDbDynamicFilterManager dbDynamicFilterManager)
        {
            return ExecuteUploading(async () =>
            {
                TreeVaultSyncLog.CreateMessageLog("Upload-"+snapshotName+"_");

                string fileNameDb = dbStorage.FileName;
                string fileNameTree = Path.GetFileNameWithoutExtension(fileNameDb);
                // A null or empty tree name fails here inside ExecuteUploading, so UploadFinished
                // still fires with false.
                if ((fileNameTree?.Length ?? 0) == 0)
                {
                    var exc = new InvalidFileNameException("File name is empty!", fileNameTree);
                    UploadFailed?.Invoke(exc);
                    throw exc;
                }
                if (fileNameTree?.Length > 150)
                {
                    fileNameTree = fileNameTree.Substring(0, 150);//250 is max for doc name - 100 for hash etc. params
                }
                
                // Default name example: for a tree named Smith, month 3 and day 5 go through
                // TwoDigit, giving Smith_YYYY-03-05, where YYYY is the current year.
                if (string.IsNullOrWhiteSpace(snapshotName))
                {
                    var now = DateTime.Now;
                    snapshotName = fileNameTree + "_" + now.Year.ToString() + "-" + TwoDigit(now.Month) + "-" + TwoDigit(now.Day);
                }
                

                IFileSyncJaltalorCloudService resultFileSyncSrv = null;
                IFtmFileDatabase copyDbStorage = null;
                ITreeVaultJournalProvider journalProvider = null;
                // Set only after CreateDocument2 has returned; the catch block reads it to decide
                // whether the journal is kept open.
                bool isWaitingCommit = false;

                try
                {
                    // Server capacity is checked before the database is touched; this may block
                    // across several 30-second polls until cancelled.
                    await WaitWhileServerBusy(dbStorage, pathToMediaDirectory, _cancellationUpload.Token);

                    // Saving first ensures the copy made below contains the pending edits.
                    dbStorage.SaveAllChanges();

                    var actualPathToMediaDirectory = CheckAndGetPathToMediaDirectory(pathToMediaDirectory, settings);

                    journalProvider = dbStorage.IDatabaseManager().GetTreeVaultJournalProvider();
                    var transferId = Guid.NewGuid();
                    // Journaling starts before the copy is taken; the job id that CreateDocument2
                    // reports is stored as the journal's PendingJobId, which
                    // UploadingCanBeContinued checks later.
                    journalProvider.StartJournaling(transferId,null);

                    try
                    {
                        // Filter updates are paused only while the copy is made, and they are
                        // resumed even if copying throws.
                        dbDynamicFilterManager.PauseFiltersUpdate();
                        copyDbStorage = CreateCopy(dbStorage);
                    }
                    finally
                    {
                        dbDynamicFilterManager.ResumeFiltersUpdate();
                    }
                    var copyDbManager = copyDbStorage.IDatabaseManager();
                    // The size and record counts of the copy are passed to CreateDocument2
                    // together with the transfer id.
                    var (documentSize, totalRecordCount) = copyDbStorage.GetTreeSizeInfo();
                        // Media is included only when TreeVaultIncludeMedia is exactly true; a
                        // null setting counts as false.
                        await _cloudSyncSrv.Documents.CreateDocument2(fileNameTree, docType, copyDbManager, actualPathToMediaDirectory,
                            settings.TreeVaultIncludeMedia == true, jobId =>
                            {
                                journalProvider.PendingJobId = jobId;
                            }, _progressNotifycation, transferId.ToString(),documentSize,totalRecordCount, _cancellationUpload.Token);
                        isWaitingCommit = true;
                        // The commit wait uses the original database's manager, because the copy
                        // is closed in the finally block below.
                        resultFileSyncSrv = await WaitingForCommitResult(dbStorage.IDatabaseManager(),mediaFileManager, snManager, pathToMediaDirectory, settings, _progressNotifycation);
                        return resultFileSyncSrv;
                }
                catch (Exception exception)
                {
                    try
                    {
                        // The journal is finished for every failure except a cancellation through
                        // this upload's own token that arrives after the document was sent. For
                        // example, a cancel during WaitWhileServerBusy finishes the journal
                        // because isWaitingCommit is false. A cancel during the commit wait keeps
                        // the journal and its pending job id, which is what ContinueUploading
                        // needs.
                        if (!(exception is OperationCanceledException) || exception is OperationCanceledException &&
                            ((OperationCanceledException)exception).CancellationToken != _cancellationUpload.Token ||
                            (((OperationCanceledException)exception).CancellationToken == _cancellationUpload.Token && !isWaitingCommit))
                        {
                            // Errors from finishing the journal are swallowed, so the original
                            // exception is the one that reaches UploadFailed and the caller.
                            journalProvider?.FinishJournaling();
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    UploadFailed?.Invoke(exception);
                    throw;
                }
                finally
                {
                    // Runs on success too, after the commit wait; a failure to delete the
                    // temporary file is ignored, and the field is cleared either way.
                    copyDbStorage?.Close();
                    if (_tempFileName != null)
                    {
                        try
                        {
                            System.IO.File.Delete(_tempFileName);
                        }
                        catch { }

                        _tempFileName = null;
                    }
                }
            });
        }
        
        /// <summary>
        /// For example, 7 gives "07" and 12 gives "12".
        /// </summary>
        string TwoDigit(int number)
        {
            if (number < 10) return "0" + System.Convert.ToString(number);
            return System.Convert.ToString(number);
        }
        void SetProgress(int currentStep, int currentCount, string messsage)
        {
            // Progress reported after cancellation is dropped, so listeners keep the last state
            // from before the cancel.
            if (_cancellationUpload?.IsCancellationRequested == true)
                return;
            CurrentProgressStep = currentStep;
            CurrentProgressStepCount = currentCount;
            CurrentProgressMessage = messsage;
            UploadProgressChanged?.Invoke(CurrentProgressStep, CurrentProgressStepCount, CurrentProgressMessage);
        }

        /// <summary>
        /// Requests cancellation and then waits until the upload's finally block has completed the
        /// task; if no upload was ever started, it returns at once.
        /// </summary>
        public async Task Cancel()
        {
            _cancellationUpload?.Cancel();
            if (_uploadFinishedTaskSrc != null)
                await _uploadFinishedTaskSrc.Task;
        }

        /// <summary>
        /// The reason is stored before cancelling, so it is already set when ExecuteUploading's
        /// exception filter sees the cancellation.
        /// </summary>
        public async Task Cancel(CancellationReason reason)
        {
            if (_cancellationUploadReason == CancellationReason.None)
                _cancellationUploadReason = reason;
            await Cancel();
        }

        /// <summary>
        /// Returns the success flag of the most recent upload, or true if no upload has been
        /// started.
        /// </summary>
        public async Task<bool> WaitForUploadFinished()
        {
            if (_uploadFinishedTaskSrc != null)
                return await _uploadFinishedTaskSrc.Task;
            return await Task.FromResult(true);
        }

        /// <summary>
        /// True when idle or while only the server commit is being awaited; in that second case a
        /// cancel leaves the journal open with its pending job.
        /// </summary>
        public bool CanBeInterrupted => !IsUploading || (_commitResultHandler != null);

        #region IDisposable Support
        private bool _disposedValue = false;

        /// <summary>
        /// Disposing cancels any running upload through the token source before disposing that
        /// source.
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
        /// Continuable only when journaling is active, a job id is pending and no version merged to
        /// the cloud has been recorded yet.
        /// </summary>
        public bool UploadingCanBeContinued(IJournalProvider journalProvider)
        {
            return journalProvider.IsJournaling && !string.IsNullOrEmpty(journalProvider.PendingJobId) &&
                   string.IsNullOrWhiteSpace(journalProvider.VersionMergedToCloud);
        }

        /// <summary>
        /// Resumes only the commit wait of an earlier upload. Only HttpApiException finishes the
        /// journal; cancellation and other errors leave the journal unchanged.
        /// </summary>
        public Task<IFileSyncJaltalorCloudService> ContinueUploading(IDatabaseManager databaseManager, IDbMediaFileManager mediaFileManager, IDbStickyNoteManager snManager, string pathToMediaDirectory, MyFamily.Shared.ITreeVaultSettings settings, IProgressNotificationTV progressUpload = null)
        {
            return ExecuteUploading(async () => {
                var journalProvider = databaseManager.GetTreeVaultJournalProvider();

                try
                {
                    progressUpload?.Commit();
                    return await WaitingForCommitResult(databaseManager, mediaFileManager, snManager, pathToMediaDirectory, settings, progressUpload).ConfigureAwait(false);
                }
                catch (HttpApiException exception)
                {
                    try
                    {
                        journalProvider?.FinishJournaling();
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    UploadFailed?.Invoke(exception);
                    throw;
                }
            });
        }

        /// <summary>
        /// Set to true during busy-server polling; the event fires only when the value actually
        /// changes.
        /// </summary>
        public bool IsWaitingForUploading
        {
            get { return _isWaitingForUploading; }
            set
            {
                if (_isWaitingForUploading == value)
                    return;
                _isWaitingForUploading = value;
                UploadStartWaitingChanged?.Invoke();
            }
        }

        private bool _isWaitingForUploading;
        
        /// <summary>
        /// Waits under the current upload's token. The handler field is cleared even on failure, so
        /// CanBeInterrupted goes back to false. Afterwards, Committed is signalled and a sync
        /// service is built on the given database manager.
        /// </summary>
        private async Task<IFileSyncJaltalorCloudService> WaitingForCommitResult(IDatabaseManager databaseManager, IDbMediaFileManager mediaFileManager, IDbStickyNoteManager snManager, string pathToMediaDirectory, MyFamily.Shared.ITreeVaultSettings settings, IProgressNotificationTV progressUpload = null)
        {
            var journalProvider = databaseManager.GetTreeVaultJournalProvider();
            _commitResultHandler = new TreeVaultServerCommitResultHandler(journalProvider);
            try
            {
                await _commitResultHandler.WaitAndHandleResult(_cancellationUpload.Token);
            }
            finally
            {
                _commitResultHandler = null;
            }

            progressUpload?.Committed();
            return _cloudSyncSrv.GetFileSyncService(databaseManager, pathToMediaDirectory, settings, mediaFileManager, snManager, false, progressUpload);
        }

        /// <summary>
        /// Returns the given path unchanged; the settings are not consulted.
        /// </summary>
        private string CheckAndGetPathToMediaDirectory(string pathToMediaDirectory, MyFamily.Shared.ITreeVaultSettings settings)
        {
            return pathToMediaDirectory;
        }

        /// <summary>
        /// Runs the upload on the thread pool. A fresh token source and completion task exist
        /// before UploadStarted fires, so a Cancel call made from a handler targets this upload. In
        /// the finally block, UploadFinished is raised before the completion task is set, so code
        /// awaiting Cancel or WaitForUploadFinished resumes after the listeners have run.
        /// </summary>
        private Task<IFileSyncJaltalorCloudService> ExecuteUploading(Func<Task<IFileSyncJaltalorCloudService>> uploadingProc)
        {
            return Task.Run(async () =>
            {
                _cancellationUpload?.Dispose();
                _cancellationUploadReason = CancellationReason.None;
                _cancellationUpload = new CancellationTokenSource();
                _uploadFinishedTaskSrc = new TaskCompletionSource<bool>();

                UploadStarted?.Invoke();

                bool isUploadSuccess = false;
                IFileSyncJaltalorCloudService resultSrv = null;
                IsUploading = true;

                try
                {
                    resultSrv = await uploadingProc();

                    isUploadSuccess = true;
                    return resultSrv;
                }
                catch (OperationCanceledException exceptionCaught) when (_cancellationUploadReason != CancellationReason.None)
                {
                    throw new OperationCanceledWithReasonException(exceptionCaught,_cancellationUploadReason);
                }
                finally
                {
                    TreeVaultSyncLog.Close();

                    IsUploading = false;

                    UploadFinished?.Invoke(isUploadSuccess);
                    _uploadFinishedTaskSrc.SetResult(isUploadSuccess);
                }
            });
        }

        /// <summary>
        /// Only ServerBusy causes waiting; any other answer returns without error and lets Upload
        /// proceed. For example, two busy answers followed by a positive one give about 60 seconds
        /// of waiting, with IsWaitingForUploading true throughout.
        /// </summary>
        private async Task WaitWhileServerBusy(IFtmFileDatabase dbStorage, string pathToMediaDirectory, CancellationToken cancellationToken)
        {
            var (documentSize, mediaSize, totalRecordCount) = _cloudSyncSrv.Documents.CalculateTreeSize(dbStorage, pathToMediaDirectory);

            var cannotCreateReason = await _cloudSyncSrv.Documents.CanCreateDocument(documentSize, mediaSize,
                    totalRecordCount, cancellationToken)
                .ConfigureAwait(false);
            if (cannotCreateReason == CannotCreateDocumentReason.ServerBusy)
            {
                IsWaitingForUploading = true;
                try
                {
                    do
                    {
                        await Task.Delay(TimeSpan.FromSeconds(30), cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        cannotCreateReason = await _cloudSyncSrv.Documents.CanCreateDocument(documentSize, mediaSize,
                                totalRecordCount, cancellationToken)
                            .ConfigureAwait(false);
                        cancellationToken.ThrowIfCancellationRequested();
                    } while (cannotCreateReason == CannotCreateDocumentReason.ServerBusy);
                }
                finally
                {
                    IsWaitingForUploading = false;
                }
            }
        }

        /// <summary>
        /// A small database is opened as an in-memory copy of the original file; a larger one, or
        /// one whose size is unknown, is backed up to a temporary file instead.
        /// </summary>
        private IFtmFileDatabase CreateCopy(IFtmFileDatabase dbStorageOriginal)
        {
            IFtmFileDatabase result = null;

            var dbFullFileName = dbStorageOriginal.FileName;
            long? dbFileSize = GetFileSize(dbFullFileName);
            string temporaryDbFullFileName = null;
            // The limit works out to 262,144,000 bytes in a 64-bit process and 52,428,800 bytes in
            // a 32-bit process.
            var maxPhysicalDbSizeToAllocateInMemory = (Environment.Is64BitProcess ? 250 : 50) * 1024 * 1024;
            if (!dbFileSize.HasValue || dbFileSize.Value > maxPhysicalDbSizeToAllocateInMemory) //50M or 250M - max size of DB, other will be copied to the temporary file
            {
                temporaryDbFullFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                try
                {
                    dbStorageOriginal.IDatabaseManager().FullBackupTo(temporaryDbFullFileName);
                }
                catch
                {
                    try
                    {
                        System.IO.File.Delete(temporaryDbFullFileName);
                    }
                    catch { }
                    // Clearing the name makes the code below fall back to an in-memory copy of the
                    // original file.
                    temporaryDbFullFileName = null;
                }

            }
            if (temporaryDbFullFileName == null)
            {
                result = new FTM.Data.DB.SQLite.SQLiteInMemStorageProviderNext(dbFullFileName);
            }
            else
            {
                result = new FTM.Data.DB.SQLite.SQLiteStorageProviderNext(temporaryDbFullFileName);
                // The path is recorded so that Upload's finally block deletes the file.
                _tempFileName = temporaryDbFullFileName;
            }

            result.Open();

            return result;
        }

        /// <summary>
        /// Returns null when FileInfo cannot read the length, for example because the file is
        /// missing; CreateCopy then treats the database as too large to hold in memory.
        /// </summary>
        static long? GetFileSize(string filename)
        {
            try
            {
                var f = new FileInfo(filename);
                return f.Length;
            }
            catch
            {
                return null;
            }
        }
    }
}
