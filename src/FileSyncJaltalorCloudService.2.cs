/*
 * Keeps a local tree database in step with its cloud document: it uploads journaled database
 * changes, waits for the server to commit them, and then uploads media in up to three passes. Only
 * one sync run exists at a time, because each trigger (the five-second auto-sync timer, resuming,
 * a change in subscription expiry, or an explicit call) must win a compare-exchange on a shared
 * task slot. Callers that lose share the running task. A failed run starts a 300-second error
 * window during which SyncNow does nothing. A suspension counter blocks all runs until every
 * SuspendSync is matched. Events report when a run starts, its progress, when it finishes and when
 * it fails, and the sticky-note sync service is suspended and enabled together with this one.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.CloudServices.Media;
using Sync.JALTALOR.Utils;
using MyFamily.Shared;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.MediaProviders;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using FTM.Shared;
using FTM.Shared.Interfaces;
using FTM.Sync.Shared;
using Sync.JALTALOR.FTMCloud.Model;
using FTM.Data.NextDB.Managers;
using Sync.JALTALOR.Services;
using System.Runtime.CompilerServices;
using Document = Sync.JALTALOR.FTMCloud.Model.Document;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR
{
    /// <summary>
    /// OnTearingDown from the builder disposes the service, so its timers, subscription and
    /// in-flight cancellation source go away with the container.
    /// </summary>
    public class FileSyncJaltalorCloudService : IFileSyncJaltalorCloudService, IFileSyncJaltalorCloudServiceController, IDisposable, IBuilderAware
    {
        private readonly ITreeVaultSettings _settings;
        private readonly IUserProfileService _userProfileService;
        private WorkItem _workItem;
        private IDatabaseManager _databaseManager;
        private ITreeVaultDocumentCloudService _docSrv;
        private JaltalorCloudSyncState _state;
        private SQLiteDatabaseManager _sqliteManager;
        /// <summary>
        /// Created lazily by the first AutoSyncEnabled assignment. SyncNowImpl turns it off for the
        /// length of a run and restores it from _autoSyncEnabled in its finally block, so ticks do
        /// not pile up during a long upload.
        /// </summary>
        private System.Timers.Timer _autoSyncTimer;
        private string _mediaDirectory;

        /// <summary>
        /// Set while ProcessDocumentNotFoundOnTreeVault fires its event topic, so a call
        /// re-entering from within that handling returns at once.
        /// </summary>
        private bool _dialogInProgress;
        private bool _hasConnectionError;

        public event Action DocumentNotFound;
        public event Action SyncStarted;
        public event Action<Guid> SyncFinished;
        public event Action<Exception> SyncFailed;
        public event EventHandler<bool> HasConnectionErrorChanged;
        public event Action<bool?> SyncMediaSizeLimitChanged;
        public event Action<bool> AutoSyncEnabledChanged;
        public event Action<bool> KeepCloudDialogShowing;

        /// <summary>
        /// Exists only for the part of a run after the cloud document is confirmed to exist. Cancel
        /// and the progress reporting both use the null-conditional on it, so calls made outside
        /// that window do nothing with it.
        /// </summary>
        private CancellationTokenSource _cancellationSync;
        private bool _autoSyncEnabled = false;
        /// <summary>
        /// A new source is made for each run and completed with that run's success flag. Cancel
        /// awaits it to know the run has wound down.
        /// </summary>
        private TaskCompletionSource<bool> _syncFinishedTaskSrc;
        /// <summary>
        /// Task.CompletedTask is the "idle" sentinel. Any other value is the task of the run that
        /// currently owns the sync slot.
        /// </summary>
        private Task _syncTask = Task.CompletedTask;
        /// <summary>
        /// Non-null only while WaitingForCommitResult is waiting on the server, which makes
        /// CanBeInterrupted true.
        /// </summary>
        private IServerCommitResultHandler _commitResultHandler;
        private IProgressNotificationTV _progressNotifycation = null;
        /// <summary>
        /// Becomes a 300000 ms timer in SetErrorSyncTimer.
        /// </summary>
        private const int _errorTimerIntervalInSec = 300;
        private const int _normalSyncIntervalInmsec = 5000;

        /// <summary>
        /// The change event fires only on a real change. Timer creation, the timer's Enabled state
        /// and the sticky-note DisableSync flag are still applied on every assignment. For example,
        /// a first assignment of false creates the timer and leaves it disabled.
        /// </summary>
        public bool AutoSyncEnabled
        {
            get => _autoSyncEnabled;
            set
            {
                if (_autoSyncEnabled != value)
                {
                    _autoSyncEnabled = value;
                    AutoSyncEnabledChanged?.Invoke(value);
                }

                if (_autoSyncTimer == null)
                {
                    _autoSyncTimer = new System.Timers.Timer(_normalSyncIntervalInmsec);
                    _autoSyncTimer.AutoReset = true;
                    _autoSyncTimer.Elapsed += AutoSyncTimerOnElapsed;
                }

                if (_autoSyncTimer.Enabled != value)
                {
                    _autoSyncTimer.Enabled = value;
                }

                if (_stickyNoteSyncService != null)
                {
                    _stickyNoteSyncService.DisableSync = !value;
                }

            }
        }

        /// <summary>
        /// Kept as an int so Interlocked can read and flip it: 1 lets SyncNow run, 0 means the
        /// error window is open.
        /// </summary>
        private int _canContinueAfterLastError = 1;

        /// <summary>
        /// The WorkItem is injected after construction, so _mediaSyncErrorManager stays null until
        /// then. documentSrv must be non-null whenever stickyNoteManager is given, because its Id
        /// is read here.
        /// </summary>
        public FileSyncJaltalorCloudService(IDatabaseManager databaseManager, ITreeVaultDocumentCloudService documentSrv, string mediaDirectory,
            ITreeVaultSettings settings, IUserProfileService userProfileService, bool suspendByCreate,
            IDbStickyNoteManager stickyNoteManager,
            IProgressNotificationTV progressUpload = null)
        {
            _settings = settings;
            _userProfileService = userProfileService;
            _databaseManager = databaseManager;
            _sqliteManager = _databaseManager as SQLiteDatabaseManager;
            _docSrv = documentSrv;
            _mediaDirectory = mediaDirectory;
            _progressNotifycation = progressUpload;
            _state = new JaltalorCloudSyncState();
            if (stickyNoteManager != null)
                _stickyNoteSyncService = new StickyNoteSyncService(_docSrv.Id, stickyNoteManager);

            UpdateState();
            CanContinueAfterLastError = true;
            // The error timer is created disabled. Only StartErrorTimer opens the window.
            SetErrorSyncTimer(_errorTimerIntervalInSec);

            // Leaves the suspend counter at 1. A matching ResumeSync is then needed before any run
            // starts, and that resume triggers a sync if auto-sync is on.
            if (suspendByCreate)
            {
                SuspendSync();
            }
            _userProfileService.IsExpiredChanged += UserProfileServiceOnIsExpiredChanged;
        }

        /// <summary>
        /// A null value means the expiry is unknown and changes nothing. true turns auto-sync off.
        /// false turns it on and, if the journal holds unsent changes, closes any error window
        /// early and syncs straight away.
        /// </summary>
        private async void UserProfileServiceOnIsExpiredChanged(object sender, bool? e)
        {
            if (IsSyncSuspended)
            {
                return;
            }

            if (e != null)
            {
                if (e.Value)
                {
                    AutoSyncEnabled = false;
                    return;
                }

                AutoSyncEnabled = true;

                if (JournalProvider.HasChanges)
                {
                    CanContinueAfterLastError = true;
                    await SyncNow();
                }
            }
        }

        /// <summary>
        /// A tick that arrives while a run is in progress receives that run's task from SyncNow
        /// instead of starting another one. The log is opened and closed around the awaited run.
        /// </summary>
        private async void AutoSyncTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            if (IsSyncSuspended)
            {
                return;
            }

            TreeVaultSyncLog.CreateMessageLog("AutoSyncTimer_");
            await SyncNow();
            TreeVaultSyncLog.Close();
        }

        public JaltalorCloudSyncState State => _state;

        public Task UpdateState(CancellationToken cancToken = default(CancellationToken))
        {
            UpdateLocalPartOfState();
            return Task.CompletedTask;
        }

        public IDocumentCloudService GetDocument()
        {
            return _docSrv;
        }

        private string DocumentCloudId => JournalProvider.SyncId.ToString();

        private void UpdateLocalPartOfState()
        {
        }
        /// <summary>
        /// Returns a finished task without doing work while the error window is open, while
        /// suspended, or when there is no document service. The candidate task is created cold and
        /// started on the thread pool only if it wins the slot. Otherwise the caller gets the task
        /// already running and the candidate is dropped.
        /// </summary>
        public Task SyncNow(bool syncMedia = true)
        {
            if (!CanContinueAfterLastError)
                return Task.CompletedTask;
        
            if (IsSyncSuspended || _docSrv == null)
                return Task.CompletedTask;

            var candidateToSyncTask = new Task(() => { SyncNowImpl(syncMedia).GetAwaiter().GetResult(); });
            var (firstSyncTask, syncTask) = CaptureIsSyncingWithTask(candidateToSyncTask);

            if (firstSyncTask)
            {
                candidateToSyncTask.Start(TaskScheduler.Default);
            }

            return syncTask;
        }

        /// <summary>
        /// Unlike SyncNow, this ignores the error window and suspension. It keeps cancelling
        /// whatever run holds the slot until its own candidate is installed, and cancelling the
        /// token passed in also cancels its own run.
        /// </summary>
        public async Task ForceSyncNow(bool syncMedia = true, CancellationToken cancelToken = default(CancellationToken))
        {
            var candidateToSyncTask = new Task(() => { SyncNowImpl(syncMedia).GetAwaiter().GetResult(); });
            // A run completes _syncFinishedTaskSrc before ReleaseIsSyncing frees the slot, so this
            // loop may call Cancel more than once before the capture succeeds.
            while (!CaptureIsSyncingWithTask(candidateToSyncTask).Item1)
            {
                await Cancel();
                cancelToken.ThrowIfCancellationRequested();
            }

            candidateToSyncTask.Start(TaskScheduler.Default);
            using (cancelToken.Register(() => Cancel()))
                await candidateToSyncTask;
        }

        /// <summary>
        /// The run first rechecks a media size suspension against the user's quota. It then stops
        /// any media upload when the database has changed and pauses the auto timer. If there are
        /// database changes, pending media or a pending job, it confirms the cloud document exists.
        /// It then finishes the pending job, cancels unfinished server jobs, uploads the changes
        /// and waits for the commit, and runs the media passes. Every exit goes through the finally
        /// block.
        /// </summary>
        private async Task SyncNowImpl(bool syncMedia = true)
        {
            var syncSucceeded = false;
            // Set to true by OnSyncStarted the first time a phase really begins, so SyncStarted
            // and SyncFinished fire only for runs that did work.
            _isSyncStarted = false;
            try
            {
                var hasChanges = JournalProvider?.HasChanges;
                if (_mediaSyncErrorManager?.IsMediaSyncSuspended == true)
                {
                    // Dividing the byte total by 1024 with integer division gives the figure
                    // compared with the quota. For example, 2048000 / 1024 = 2000, and a free size
                    // of 1500 plus a document media size of 600 gives 2100, so 2000 < 2100 lifts
                    // the suspension. The suspension is also lifted when no media records in the
                    // ERROR state remain.
                    var totalMediaSize = GetValidatedTotalMediaSize();
                    if (totalMediaSize.HasValue)
                    {
                        var userResponse = await _userProfileService.GetUserSizeAsync(TimeSpan.FromMinutes(5));
                        if (userResponse != null && userResponse.FreeSizeAvailable != null 
                            && userResponse.DocumentsMediaSize != null)
                        {
                            _mediaSyncErrorManager.ValidateMediaSizeLimitNOTExceeded((totalMediaSize.Value / 1024) 
                                < userResponse.FreeSizeAvailable.Value + userResponse.DocumentsMediaSize.Value 
                                || !IsSizeLimitExceededErrors());
                        }
                    }

                    // Once the suspension is lifted, the media flag is cleared and every cloud
                    // media record is deleted, so the media passes below start again from nothing.
                    if (_mediaSyncErrorManager?.IsMediaSyncSuspended == false)
                    {
                        if (JournalProvider != null)
                            JournalProvider.IsMediaUploadedToTreeVault = false;

                        _databaseManager.GetCloudMediaProvider().DeleteAll();
                    }
                    else if (hasChanges == true && _mediaSyncErrorManager?.IsMediaSyncSuspended == true)
                    {
                        _databaseManager.GetCloudMediaProvider().DeleteAll();

                        var commonImportantMedias = await _docSrv.GetMediaService().GetCommonMediaToUpload(_databaseManager, _mediaDirectory);
                        if (commonImportantMedias.Count > 0)
                        {
                            // Each tuple is (mediaID, mediaType cast through long to
                            // CloudMediaType, ERROR).
                            var mediasForInsert = commonImportantMedias.Select(x => (x.mediaID, (CloudMediaType)(long)x.mediaType, CloudMediaState.ERROR));
                            _databaseManager.GetCloudMediaProvider().InsertOrReplace(mediasForInsert);
                        }
                    }
                }

                // Stops an ongoing media upload before database changes are sent.
                if (hasChanges == true)
                {
                    await _docSrv.GetMediaService().StopUploadingMedia(CancellationToken.None);
                }

                if (_autoSyncTimer != null)
                {
                    _autoSyncTimer.Enabled = false;
                }

                // Made after the early awaits, so a Cancel issued before this line awaits the
                // previous run's source, not this one's.
                _syncFinishedTaskSrc = new TaskCompletionSource<bool>();

                var jobId = JournalProvider?.PendingJobId;
                var dbChanged = JournalProvider?.HasChanges;
                var handleMedia = syncMedia && (JournalProvider?.IsMediaUploadedToTreeVault == false);
                // If none of the three conditions holds, the run does nothing but go through the
                // finally block, and no start or finish events fire.
                if (dbChanged == true || handleMedia || !string.IsNullOrEmpty(jobId))
                {
                    // A null response matches neither the exists branch nor the not-found branch,
                    // but it still clears the connection error flag below.
                    var statusResponse = await _docSrv.GetDocumentStatus();
                    if (statusResponse?.Exists == true)
                    {
                        _cancellationSync = new CancellationTokenSource();
                        
                        // A job left pending by an earlier run is waited on first (progress 1 of
                        // 2). HasChanges is read again after the commit is handled, so the upload
                        // decision reflects the journal as it stands afterwards.
                        if (!string.IsNullOrEmpty(jobId))
                        {
                            _isSyncStarted = OnSyncStarted(_isSyncStarted);

                            OnSyncProgressCalled((1, 2));
                            await WaitingForCommitResult();
                            dbChanged = JournalProvider?.HasChanges;
                        }

                        // Unfinished server jobs are cancelled before new changes are uploaded.
                        await _docSrv.CancelNonCompletedJobs(_cancellationSync.Token);

                        if (dbChanged == true)
                        {
                            // The upload callback hands over the journal changes, from which a new
                            // document name may be derived. The rename is sent only after the
                            // server has committed.
                            string renameDocumentToName = string.Empty;

                            _progressNotifycation?.Begin();
                            _isSyncStarted = OnSyncStarted(_isSyncStarted);

                            OnSyncProgressCalled((0, 1));

                            await _docSrv.UploadChanges2(_databaseManager, _mediaDirectory, _progressNotifycation,
                                                         _cancellationSync.Token, (journalChanges) =>
                                                             {
                                                                 renameDocumentToName = GetNameToRenameDocument(_databaseManager, journalChanges);
                                                             });
                            await WaitingForCommitResult();

                            if (!string.IsNullOrEmpty(renameDocumentToName))
                            {
                                await _docSrv.UpdateName(renameDocumentToName);
                            }
                        }
                        // The three passes are important service data, usual service data, and
                        // then common media. The common pass runs only when media is included and
                        // the manager reports no suspension; a null manager also skips it. Results
                        // are ANDed together. For example, passes that return (true, true) and
                        // then (true, false) leave the service result true and the common result
                        // false. The service media then counts as uploaded, but
                        // IsMediaUploadedToTreeVault stays false, so the next run handles media
                        // again.
                        if (handleMedia)
                        {
                            bool syncCommonMediasResult = false;
                            bool syncServiceMediasResult = false;

                            // Reset before the passes and written only at the end. If a pass
                            // throws, the flag stays false.
                            if (JournalProvider != null)
                                JournalProvider.IsServiceMediaUploaded = false;

                            // These flags tell Cancel to stop the media service and make
                            // CanBeInterrupted true. The finally blocks clear them even when a
                            // pass throws.
                            IsInitialServiceDataSyncing = true;
                            try
                            {
                                (syncServiceMediasResult, syncCommonMediasResult) = await _docSrv.GetMediaService().StartUploadingMedia(
                                                                _databaseManager, _mediaDirectory, MediaType.SpecialDataImportant, _docSrv,
                                                                _progressNotifycation, () => { _isSyncStarted = OnSyncStarted(_isSyncStarted); },
                                                                OnSizeLimitExceeded);
                            }
                            finally
                            {
                                IsInitialServiceDataSyncing = false;
                            }

                            IsServiceDataSyncing = true;
                            try
                            {
                                var (result1, result2) = await _docSrv.GetMediaService().StartUploadingMedia(
                                                                _databaseManager, _mediaDirectory, MediaType.SpecialDataUsual, _docSrv,
                                                                _progressNotifycation, () => { _isSyncStarted = OnSyncStarted(_isSyncStarted); },
                                                                OnSizeLimitExceeded);
                                syncServiceMediasResult &= result1;
                                syncCommonMediasResult &= result2;
                            }
                            finally
                            {
                                IsServiceDataSyncing = false;
                            }

                            if (_settings.TreeVaultIncludeMedia == true && _mediaSyncErrorManager?.IsMediaSyncSuspended == false)
                            {
                                // Records already in the UPLOADED state are dropped before the
                                // common pass. IsMediaSyncing is cleared only in the method's
                                // finally block, and the size-limit catch reads it to decide how
                                // to report.
                                _databaseManager.GetCloudMediaProvider().DeleteAll(CloudMediaState.UPLOADED);
                                IsMediaSyncing = true;

                                // When media is not allowed, SyncStarted comes only through the
                                // upload callback.
                                if (JournalProvider?.IsMediaAllowed == true)
                                {
                                    _isSyncStarted = OnSyncStarted(_isSyncStarted);
                                    OnSyncProgressCalled((0, 1));
                                }

                                var (result1, result2) = await _docSrv.GetMediaService().StartUploadingMedia(
                                                            _databaseManager, _mediaDirectory, MediaType.CommonDataUsual, _docSrv,
                                                            _progressNotifycation, () => { _isSyncStarted = OnSyncStarted(_isSyncStarted); },
                                                            OnSizeLimitExceeded);
                                syncServiceMediasResult &= result1;
                                syncCommonMediasResult &= result2;
                            }

                            if (JournalProvider != null)
                            {
                                JournalProvider.IsServiceMediaUploaded = syncServiceMediasResult;
                                JournalProvider.IsMediaUploadedToTreeVault = syncServiceMediasResult & syncCommonMediasResult;
                            }
                        }

                        // Reached only when the document exists and every step above completed
                        // without throwing.
                        syncSucceeded = true;
                    }

                    HasConnectionError = false;

                    // The completion source is completed with the current result before the
                    // not-found handling runs. Anything awaiting it through Cancel can then resume
                    // without waiting for that handling.
                    if (statusResponse?.Exists == false)
                    {
                        if (_syncFinishedTaskSrc?.Task?.IsCompleted == false)
                        {
                            _syncFinishedTaskSrc?.SetResult(syncSucceeded);
                        }

                        OnSyncDocumentNotFound();
                    }
                }
            }
            catch (OperationCanceledException x)
            {
                // Cancellation is reported but opens no error window, so the next sync can start
                // immediately.
                SyncFailed?.Invoke(x);
            }
            catch (Services.GeneralClient.HttpApiException docSizeLimitEx) when (docSizeLimitEx.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
            {
                HasConnectionError = false;
                // A size-limit error during a media pass becomes a media size suspension with no
                // error window. Outside media passes it opens the window.
                if (IsMediaSyncing)
                {
                    OnSizeLimitExceeded(docSizeLimitEx, true);
                }
                else
                {
                    StartErrorTimer();
                    SyncFailed?.Invoke(docSizeLimitEx);
                }
            }
            catch (Exception socketEx) when (socketEx.Contains<SocketException>())
            {
                // A socket failure is the only case that sets HasConnectionError to true.
                HasConnectionError = true;
                StartErrorTimer();
                SyncFailed?.Invoke(socketEx);
            }
            catch (Exception x)
            {
                HasConnectionError = false;
                StartErrorTimer();
                SyncFailed?.Invoke(x);

                // With an expired subscription, auto-sync is turned off and the expiry is checked
                // again five minutes later.
                if (x.HasErrorCode(Error.CodeEnum.SUBSCRIPTIONEXPIRED))
                {
                    _userProfileService?.UpdateIsExpired();
                    AutoSyncEnabled = false;
                    ScheduleExpirationCheck();
                }

                // A "forkId mismatch" bad request unlinks the tree, resets the auto-backup setting
                // and tells listeners to update with DocumentNotFound false.
                if (x.HasErrorCode(Error.CodeEnum.BADREQUEST, "forkId mismatch"))
                {
                    AutoSyncEnabled = false;
                    _syncFinishedTaskSrc?.SetResult(false);
                    WorkItem.RootWorkItem.Commands["UnlinkTree"].Execute();
                    _settings.ResetTreeVaultAutoBackup();
                    WorkItem.RootWorkItem.EventTopics["UpdateTreeVaultSync"].Fire(this, new TreeVaultEventArgs { DocumentNotFound = false }, WorkItem, PublicationScope.Global);
                }
            }
            finally
            {
                // The steps happen in this order: complete the source, dispose the token source,
                // restore the timer, free the slot, then raise SyncFinished. Because the slot is
                // freed first, a SyncFinished handler that calls SyncNow starts a new run instead
                // of getting this one.
                if (_syncFinishedTaskSrc?.Task?.IsCompleted == false)
                {
                    _syncFinishedTaskSrc?.SetResult(syncSucceeded);
                }

                // The field is swapped for null before disposal, so later Cancel calls see no
                // source.
                Interlocked.Exchange(ref _cancellationSync, null)?.Dispose();

                if (_autoSyncTimer != null)
                {
                    _autoSyncTimer.Enabled = _autoSyncEnabled;
                }

                ReleaseIsSyncing();
                IsMediaSyncing = false;

                if (_isSyncStarted)
                {
                    _isSyncStarted = false;

                    // If the journal provider cannot supply the id, SyncFinished still fires, with
                    // Guid.Empty.
                    Guid syncId = Guid.Empty;
                    try
                    {
                        syncId = JournalProvider.SyncId;
                    }
                    catch (Exception)
                    {
                    }
                    OnSyncFinished(syncId);
                }
            }
        }

        /// <summary>
        /// Passed to StartUploadingMedia as its size-limit callback. With riseSyncFailedEvent set,
        /// SyncFailed receives a null exception.
        /// </summary>
        private void OnSizeLimitExceeded(bool deadLimitSizeReached, bool riseSyncFailedEvent)
        {
            OnSizeLimitExceeded(deadLimitSizeReached, null, riseSyncFailedEvent);
        }

        private void OnSizeLimitExceeded(Exception ex, bool riseSyncFailedEvent)
        {
            // The dead-limit flag comes from the exception through HasDeadLimit.
            OnSizeLimitExceeded(ex.HasDeadLimit(), ex, riseSyncFailedEvent);
        }

        private void OnSizeLimitExceeded(bool deadLimitSizeReached, Exception ex, bool riseSyncFailedEvent)
        {
            // Marking media as not uploaded makes the next run attempt media again. The manager
            // records the suspension before listeners hear of the limit.
            JournalProvider.IsMediaUploadedToTreeVault = false;
            _mediaSyncErrorManager?.OnMediaSyncSizeError(deadLimitSizeReached);
            SyncMediaSizeLimitChanged?.Invoke(deadLimitSizeReached);
            if (riseSyncFailedEvent)
            {
                SyncFailed?.Invoke(ex);
            }
        }

        /// <summary>
        /// Fire-and-forget: it waits five minutes and then asks the profile service to refresh the
        /// expiry, after a subscription-expired error.
        /// </summary>
        private async void ScheduleExpirationCheck()
        {
            await Task.Delay(TimeSpan.FromMinutes(5));
            _userProfileService?.UpdateIsExpired();
        }

        /// <summary>
        /// Volatile because IsSyncing reads it from threads other than the one running the sync.
        /// </summary>
        private volatile bool _isSyncStarted = false;

        /// <summary>
        /// Idempotent: it resets progress and raises SyncStarted only when isStarted is false, and
        /// always returns true. Callers store that result back into _isSyncStarted.
        /// </summary>
        private bool OnSyncStarted(bool isStarted)
        {
            if (!isStarted)
            {
                LastProgressValue = (0, 0);
                SyncStarted?.Invoke();
            }

            return true;
        }

        private void OnSyncFinished(Guid syncId)
        {
            LastProgressValue = (0, 0);
            _progressNotifycation?.End();
            SyncFinished?.Invoke(syncId);
        }

        /// <summary>
        /// HasConnectionErrorChanged fires only when the value really changes.
        /// </summary>
        public bool HasConnectionError
        {
            get
            {
                return _hasConnectionError;
            }
            set
            {
                if (_hasConnectionError == value)
                {
                    return;
                }

                _hasConnectionError = value;

                if (HasConnectionErrorChanged != null)
                {
                    HasConnectionErrorChanged(this, _hasConnectionError);
                }
            }
        }

        /// <summary>
        /// Cancels the token of the current run if it has one, cancels media uploading if any media
        /// phase is active, and then waits for the run's completion source. It returns immediately
        /// if no source has been made yet.
        /// </summary>
        public Task Cancel()
        {
            _cancellationSync?.Cancel();
            return Task.Run(async () =>
            {
                if (IsMediaSyncing || IsServiceDataSyncing || IsInitialServiceDataSyncing)
                {
                    await _docSrv.GetMediaService().CancelUploadingMedia();
                }

                if (_syncFinishedTaskSrc != null)
                {
                    await _syncFinishedTaskSrc.Task;
                }
            });
        }

        /// <summary>
        /// True only when a run holds the slot and has actually started a phase. A run that checks
        /// and finds nothing to do counts as not syncing.
        /// </summary>
        public bool IsSyncing => (_syncTask != Task.CompletedTask) && _isSyncStarted;

        /// <summary>
        /// The candidate is installed only if the slot holds the idle sentinel. When idle, the
        /// result is (true, candidate). When task T is running, it is (false, T).
        /// </summary>
        private (bool, Task) CaptureIsSyncingWithTask(Task syncTask)
        {
            var readSyncTask = Interlocked.CompareExchange(ref _syncTask, syncTask, Task.CompletedTask);
            var isSyncStarted = readSyncTask == Task.CompletedTask;
            return (isSyncStarted, isSyncStarted ? syncTask : readSyncTask);
        }

        /// <summary>
        /// Returns whether the slot was held before being reset to idle.
        /// </summary>
        private bool ReleaseIsSyncing()
        {
            return Interlocked.Exchange(ref _syncTask, Task.CompletedTask) != Task.CompletedTask;
        }

        public bool IsInitialServiceDataSyncing { get; private set; }

        public bool IsServiceDataSyncing { get; private set; }

        public bool IsMediaSyncing { get; private set; }

        public bool AreExternalEnitiesSyncing { get => IsMediaSyncing || IsServiceDataSyncing || IsInitialServiceDataSyncing; }

        private void OnSyncDocumentNotFound()
        {
            ProcessDocumentNotFoundOnTreeVault();
            if (DocumentNotFound != null)
            {
                DocumentNotFound();
            }
        }

        /// <summary>
        /// Fetched from the database manager on every access, with no caching.
        /// </summary>
        private ITreeVaultJournalProvider JournalProvider
        {
            get
            {
                return _databaseManager.GetTreeVaultJournalProvider();
            }
        }

        #region IDisposable Support

        private bool _disposedValue = false; // Для определения избыточных вызовов

        /// <summary>
        /// Cancels and disposes an in-flight token source, stops the auto timer, and unsubscribes
        /// from expiry changes. The _disposedValue check makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _stickyNoteSyncService?.Dispose();
                    _stickyNoteSyncService = null;

                    if(_userProfileService!=null)
                        _userProfileService.IsExpiredChanged -= UserProfileServiceOnIsExpiredChanged;

                    if (_cancellationSync != null)
                    {
                        _cancellationSync.Cancel();
                        _cancellationSync.Dispose();
                        _cancellationSync = null;
                    }

                    if (_autoSyncTimer != null)
                    {
                        _autoSyncTimer.Enabled = false;
                        _autoSyncTimer.Dispose();
                        _autoSyncTimer = null;
                    }
                }

                _disposedValue = true;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public event EventHandler<bool> IsSyncSuspendChanged;
        public event Action<(int mediaCounter, int mediaCount)> SyncProgress;

        /// <summary>
        /// Suspensions nest: two SuspendSync calls need two ResumeSync calls. The counter is not
        /// clamped, so a resume with no matching suspend leaves it negative, and a later suspend
        /// then does not block syncing.
        /// </summary>
        public int SuspendSync()
        {
            _stickyNoteSyncService?.SuspendSync();
            var result = Interlocked.Increment(ref _suspendSyncCounter);
            RaiseIsSyncSuspendChanged();
            return result;
        }

        public int ResumeSync()
        {
            _stickyNoteSyncService?.ResumeSync();
            var result = Interlocked.Decrement(ref _suspendSyncCounter);
            RaiseIsSyncSuspendChanged();
            return result;
        }

        public bool IsSyncSuspended => _suspendSyncCounter > 0;

        /// <summary>
        /// The event is raised on every suspend and resume. A new sync starts only when the counter
        /// is no longer positive and auto-sync is on.
        /// </summary>
        private void RaiseIsSyncSuspendChanged()
        {
            IsSyncSuspendChanged?.Invoke(this, IsSyncSuspended);

            if (!IsSyncSuspended && AutoSyncEnabled)
            {
                RestartSyncAfterResume();
            }
        }

        private async void RestartSyncAfterResume()
        {
            await SyncNow();
        }

        #endregion

        public void OnBuiltUp(string id)
        {
        }
        public void OnTearingDown()
        {
            Dispose();
        }

        public void NotifyKeepCloudDialogShowing(bool documentNotFound)
        {
            KeepCloudDialogShowing?.Invoke(documentNotFound);
        }

        #region Error Sync Timer

        /// <summary>
        /// For example, 300 seconds becomes 300000 ms. AutoReset is moot here, because the first
        /// Elapsed calls StopErrorTimer, which disables the timer.
        /// </summary>
        private void SetErrorSyncTimer(int timeOutInSec)
        {
            _errorSyncTimer = new System.Timers.Timer(TimeSpan.FromSeconds(timeOutInSec).TotalMilliseconds);
            _errorSyncTimer.Enabled = false;
            _errorSyncTimer.AutoReset = true;
            _errorSyncTimer.Elapsed += _errorSyncTimer_Elapsed;
        }

        /// <summary>
        /// CompareExchange with equal values serves as an atomic read. The setter flips the flag
        /// only when it holds the opposite value.
        /// </summary>
        private bool CanContinueAfterLastError
        {
            get => Interlocked.CompareExchange(ref _canContinueAfterLastError, 1, 1) == 1;
            set
            {
                if (value)
                    Interlocked.CompareExchange(ref _canContinueAfterLastError, 1, 0);
                else
                    Interlocked.CompareExchange(ref _canContinueAfterLastError, 0, 1);
            }
        }

        private void _errorSyncTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            StopErrorTimer();
        }

        /// <summary>
        /// Opens the window only if it is not already open, so repeated errors do not extend it. An
        /// error at 0 s blocks SyncNow until about 300 s, and a second error at 100 s changes
        /// nothing.
        /// </summary>
        public void StartErrorTimer()
        {
            if (!_errorSyncTimer.Enabled)
            {
                CanContinueAfterLastError = false;
                _errorSyncTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Closes the error window at once. The timer's Elapsed handler calls this too.
        /// </summary>
        public void StopErrorTimer()
        {
            CanContinueAfterLastError = true;
            _errorSyncTimer.Enabled = false;
        }

        #endregion

        /// <summary>
        /// Each injection builds a new media error manager, seeded from whether ERROR-state media
        /// records exist. Until this runs, the size suspension checks in SyncNowImpl are skipped.
        /// </summary>
        [ServiceDependency]
        public WorkItem WorkItem
        {
            get { return _workItem; }
            set
            {
                _workItem = value;
                _mediaSyncErrorManager = new MediaSyncErrorManager(_workItem.Services.Get<ITreeVaultStatusMessageProvider>(),
                                                                   IsSizeLimitExceededErrors());
            }
        }

        /// <summary>
        /// Turns auto-sync off on every call, even when the guard then returns early. The settings
        /// reset and the event topic run only once at a time.
        /// </summary>
        public void ProcessDocumentNotFoundOnTreeVault()
        {
            AutoSyncEnabled = false;

            if (_dialogInProgress)
            {
                return;
            }

            _dialogInProgress = true;
            try
            {
                _settings?.ResetTreeVaultAutoBackup();

                WorkItem.RootWorkItem.EventTopics["UpdateTreeVaultSync"].Fire(this, new TreeVaultEventArgs
                { DocumentNotFound = true }, WorkItem, PublicationScope.Global);
            }
            finally
            {
                _dialogInProgress = false;
            }
        }

        /// <summary>
        /// Auto-sync is on only if auto-backup is set, the subscription is not known to be expired,
        /// and the client is not marked out of date. A failed expiry query leaves isExpired null,
        /// which counts as not expired. A null profile service makes the await throw, and the catch
        /// absorbs that.
        /// </summary>
        public async void UpdateAutoSyncEnabled()
        {
            bool? isExpired = null;
            try
            {
                isExpired = await _userProfileService?.GetIsExpired(CancellationToken.None);
            }
            catch
            {
            }

            AutoSyncEnabled = _settings?.TreeVaultAutoBackup == true
                              && isExpired != true
                              && (_userProfileService?.IsClientOutOfDate != true);
        }

        /// <summary>
        /// Sets only the auto-backup setting and starts a sync. AutoSyncEnabled itself is not
        /// changed here, and errors from starting the sync are swallowed.
        /// </summary>
        public async void EnableAutoSync()
        {
            if (_settings == null)
            {
                return;
            }

            _settings.TreeVaultAutoBackup = true;

            try
            {
                await SyncNow();
            }
            catch
            {
            }
        }

        /// <summary>
        /// True when idle, during any media phase, or while waiting for a server commit. It is
        /// false while database changes are being uploaded or jobs cancelled.
        /// </summary>
        public bool CanBeInterrupted
        {
            get
            {
                return !IsSyncing || IsMediaSyncing || IsServiceDataSyncing || IsInitialServiceDataSyncing
                    || _commitResultHandler != null;
            }
        }

        /// <summary>
        /// IsJournaling comes from the provider passed in. The pending job and merged version are
        /// read from this instance's own journal provider.
        /// </summary>
        public bool SyncingMustBeContinued(IJournalProvider journalProvider)
        {
            return journalProvider.IsJournaling
                && !string.IsNullOrEmpty(JournalProvider.PendingJobId)
                && !string.IsNullOrWhiteSpace(JournalProvider.VersionMergedToCloud);
        }

        public bool IsSyncMustBeContinued { get => !string.IsNullOrEmpty(JournalProvider.PendingJobId); }

        /// <summary>
        /// Progress is a (done, total) pair, for example (1, 2) while waiting on a pending job and
        /// (2, 2) once the commit is handled. Values are dropped after cancellation is requested.
        /// </summary>
        private void OnSyncProgressCalled((int, int) value)
        {
            if (_cancellationSync?.IsCancellationRequested == true)
            {
                return;
            }

            LastProgressValue = value;
            SyncProgress?.Invoke(value);
        }

        /// <summary>
        /// Needs _cancellationSync to be non-null, so it is called only after SyncNowImpl creates
        /// the source. The handler is held in the field only while waiting.
        /// </summary>
        async Task WaitingForCommitResult()
        {
            _commitResultHandler = new TreeVaultServerCommitResultHandler(JournalProvider, _docSrv);
            try
            {
                await _commitResultHandler.WaitAndHandleResult(_cancellationSync.Token);
            }
            finally
            {
                _commitResultHandler = null;
            }

            OnSyncProgressCalled((2, 2));
        }

        public (int mediaCounter, int mediaCount) LastProgressValue { get; private set; }

        public string SyncId => _docSrv.Id;

        public bool IsTreeRelinked { get; set; } = false;

        public IStickyNoteSyncService StickyNoteSyncService => _stickyNoteSyncService;

        private IStickyNoteSyncService _stickyNoteSyncService = null;
        private int _suspendSyncCounter = 0;
        private MediaSyncErrorManager _mediaSyncErrorManager;
        private System.Timers.Timer _errorSyncTimer = null;
        private string GetNameToRenameDocument(IDatabaseManager databaseManager, IList<JournalRecord> changes)
        {
            if (databaseManager == null || databaseManager.IsDisposed || changes == null || !changes.Any())
            {
                return string.Empty;
            }

            var idOfLastFileLocationURI =
                databaseManager.GetSettingsProvider()?.GetObjectIDByFilter("Name = ?", "LastFileLocationURI");
            if (idOfLastFileLocationURI > -1)
            {
                var lastURIChanges = changes.Where(x => x.TableName == "Setting" && x.Id == idOfLastFileLocationURI);
                if (lastURIChanges == null || !lastURIChanges.Any())
                {
                    return string.Empty;
                }

                object valueOfChange = null;
                var lastURIChange = lastURIChanges.Last();
                if (lastURIChange?.ValuesData?.TryGetValue("StringValue", out valueOfChange) == true)
                {
                    if (valueOfChange is string stringValueOfURI && !string.IsNullOrEmpty(stringValueOfURI))
                    {
                        try
                        {
                            return Path.GetFileNameWithoutExtension(new Uri(stringValueOfURI).LocalPath);
                        }
                        catch
                        {
                            return string.Empty;
                        }
                    }
                }
            }

            return string.Empty;
        }

        public Uri LastFileLocationURI => _settings.LastFileLocationURI;

        /// <summary>
        /// Null when the database path cannot be parsed as an absolute URI.
        /// </summary>
        public Uri LocalFileLocationURI
        {
            get
            {
                Uri result = null;
                try
                {
                    result = new Uri(_databaseManager.DbPath, UriKind.Absolute);
                }
                catch (Exception exception)
                {
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the cached total while the validity flag is set. Otherwise it recomputes the
        /// total and stores it, without setting the flag.
        /// </summary>
        private long? GetValidatedTotalMediaSize()
        {
            if (_settings.TotalMediaSizeValidityFlag)
                return _settings.TotalMediaSize;

            _settings.TotalMediaSize = MediaSizeHelperUtils.GetMediaSizeToUpload(_databaseManager, _mediaDirectory);
            return _settings.TotalMediaSize;
        }

        /// <summary>
        /// True when any media record of the four common and service types is in the ERROR state.
        /// The media directory is taken from FileUtils' tree data file path, not from
        /// _mediaDirectory. The result is false when there is no cloud media provider.
        /// </summary>
        bool IsSizeLimitExceededErrors()
        {
            if (_databaseManager?.GetCloudMediaProvider() == null)
                return false;

            var limitExceed = _databaseManager.GetCloudMediaProvider()
                .GetAllExistedNotEmptyMediaIDs(FileUtils.GetMediaDirectory(FileUtils.FtmTreeDataFilePath),
                                               CloudMediaType.COMMON_NOTIMPOTANT
                                               | CloudMediaType.COMMON_IMPORTANT
                                               | CloudMediaType.SERVICE_NOTIMPOTANT
                                               | CloudMediaType.SERVICE_IMPORTANT,
                                               CloudMediaState.ERROR);
            return limitExceed.Any();
        }
    }
}
