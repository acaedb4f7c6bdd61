/*
 * Keeps a local database's change journal and its media files synchronised with one cloud
 * document, running at most one sync pass at a time in the background. SyncNow and ForceSyncNow
 * wrap SyncNowImpl in an unstarted task and start it only if they claim the shared _syncTask slot;
 * otherwise callers get the pass already running. A pass uploads journal changes, waits for the
 * server commit and then uploads media in up to three phases. Its finally block releases the
 * cancellation source, the slot and the auto-sync timer. Failures start a 300-second error timer
 * that blocks plain SyncNow calls. A suspend counter, the subscription-expiry state and the
 * auto-sync timer decide when passes are started.
 */
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.CloudServices.Media;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FTM.Shared;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using FTM.Data.NextDB.Managers;
using FTM.Shared.TreeVault;
using MyFamily.Shared;
using Sync.JALTALOR.FTMCloud.Model;
using System.IO;
using System.Runtime.CompilerServices;
using FTM.Shared.Interfaces;
using FTM.Sync.Shared;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Sync.JALTALOR
{
	/// <summary>
	/// Public sync controller; callers subscribe to its events and drive it through SyncNow,
	/// ForceSyncNow, CancelSyncing and the suspend/resume counter.
	/// </summary>
	public class FileSyncJaltalorCloudService : IFileSyncJaltalorCloudService, IFileSyncJaltalorCloudServiceController, IDisposable, IBuilderAware

	{
		public bool IsTreeRelinked { get; set; }

		/// <summary>
		/// Raised by OnSyncDocumentNotFound after ProcessDocumentNotFoundOnTreeVault when the
		/// document status reports that the document does not exist.
		/// </summary>
		public event Action DocumentNotFound;

		// Do not make these events null after they are assigned, because it will lead to unsubscription of event handlers.
		public event Action SyncStarted;
		/// <summary>
		/// Raised from SyncNowImpl's finally block only for passes that raised SyncStarted; the
		/// Guid is the journal's SyncId, or Guid.Empty if reading it throws.
		/// </summary>
		public event Action<Guid> SyncFinished;
		/// <summary>
		/// Can be raised with a null argument when the size-limit handler runs without an exception
		/// and asks for the failure event.
		/// </summary>
		public event Action<Exception> SyncFailed;
		public event EventHandler<bool> HasConnectionErrorChanged;
		public event Action FileSyncStateChanged;
		public event Action<bool?> SyncMediaSizeLimitChanged;
		public event Action<string> FileNameChanged;

		public event EventHandler<bool> IsSyncSuspendChanged;
		/// <summary>
		/// Carries (done, total) pairs such as (0, 1), (1, 2) and (2, 2); OnSyncProgressCalled
		/// drops them once cancellation is requested.
		/// </summary>
		public event Action<(int, int)> SyncProgress;
		public event Action<bool> AutoSyncEnabledChanged;
		public event Action<bool> KeepCloudDialogShowing;

		/// <summary>
		/// Nesting count of SuspendSync calls; any value above zero blocks new passes started
		/// through SyncNow and the timer.
		/// </summary>
		private int _suspendSyncCounter;

		/// <summary>
		/// Increments atomically and returns the count after the increment, so the first call
		/// returns 1; the suspend event fires on every call.
		/// </summary>
		public int SuspendSync()
		{
			var valueBeforeChanged = Interlocked.Increment(ref _suspendSyncCounter);
			RaiseIsSyncSuspendChanged();
			return valueBeforeChanged;
		}

		/// <summary>
		/// Must be paired with SuspendSync; once the count is no longer positive and auto-sync is
		/// on, RaiseIsSyncSuspendChanged starts a pass.
		/// </summary>
		public int ResumeSync()
		{
			var valueBeforeChanged = Interlocked.Decrement(ref _suspendSyncCounter);
			RaiseIsSyncSuspendChanged();
			return valueBeforeChanged;
		}

		public bool IsSyncSuspended => _suspendSyncCounter > 0;

		/// <summary>
		/// Fires on every counter change, even when the suspended state stays the same, and
		/// restarts syncing when the state allows it.
		/// </summary>
		private void RaiseIsSyncSuspendChanged()
		{
			IsSyncSuspendChanged?.Invoke(this, IsSyncSuspended);
			if (!IsSyncSuspended && AutoSyncEnabled)
			{
				RestartSyncAfterResume();
			}
		}
		/// <summary>
		/// async void, so the pass runs fire-and-forget and nothing awaits it.
		/// </summary>
		private async void RestartSyncAfterResume()
		{
			await SyncNow();
		}

		/// <summary>
		/// Seconds during which SyncNow is blocked after a failed pass (300 s = 5 minutes).
		/// </summary>
		private const int _errorTimerIntervalInSec = 300;
		/// <summary>
		/// Auto-sync timer period: 5000 ms, so a pass is tried every 5 seconds while auto-sync is
		/// on and no pass is running.
		/// </summary>
		private const int _normalSyncIntervalInmsec = 5000;

		private WorkItem _workItem;
		private IDatabaseManager _databaseManager;
		private ITreeVaultDocumentCloudService _docSrv;
		private JaltalorCloudSyncState _state;

		private SQLiteDatabaseManager _sqliteManager;
		private Timer _autoSyncTimer;
		private Timer _errorSyncTimer;

		private string _mediaDirectory;

		private readonly ITreeVaultSettings _settings;
		private readonly IUserProfileService _userProfileService;

		/// <summary>
		/// Stops ProcessDocumentNotFoundOnTreeVault from re-entering while it fires the update
		/// event.
		/// </summary>
		private bool _dialogInProgress = false;

		private bool _hasConnectionError;
		/// <summary>
		/// Guards creating and freeing _cancellationSync, which SyncNowImpl, CancelSyncing and
		/// Dispose all touch from different threads.
		/// </summary>
		object _cancelTokenLock = new object();
		/// <summary>
		/// Null between passes; created lazily by CreateOrGetCancelSyncTokenSource and disposed and
		/// cleared at the end of each pass.
		/// </summary>
		private volatile CancellationTokenSource _cancellationSync;

		private bool _autoSyncEnabled;

		/// <summary>
		/// Sync slot: Task.CompletedTask means free, and any other task is the pass that owns the
		/// slot; it is changed only with Interlocked operations.
		/// </summary>
		private Task _syncTask = Task.CompletedTask;
		/// <summary>
		/// Replaced at the start of each pass and completed with its success flag; CancelSyncing
		/// awaits it to learn when the pass has ended.
		/// </summary>
		private volatile TaskCompletionSource<bool> _syncFinishedTaskSrc;
		/// <summary>
		/// Becomes true once the current pass has raised SyncStarted, which decides whether
		/// SyncFinished is raised at the end.
		/// </summary>
		private volatile bool _isSyncStarted;

		/// <summary>
		/// Non-null only while WaitingForCommitResult waits for the server; CanBeInterrupted treats
		/// that wait as interruptible.
		/// </summary>
		private IServerCommitResultHandler _commitResultHandler;

		private IProgressNotificationTV _progressNotifycation;

		private IStickyNoteSyncService _stickyNoteSyncService;

		/// <summary>
		/// Stays null until the WorkItem setter runs, so the null-conditional size-limit checks in
		/// SyncNowImpl are skipped before then.
		/// </summary>
		private MediaSyncErrorManager _mediaSyncErrorManager;

		private bool _disposedValue;

		/// <summary>
		/// The setter always re-applies the timer state and starts or stops sticky-note syncing,
		/// even when the value is unchanged; only the changed event is limited to real changes.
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
					// Created on the first assignment; SyncNowImpl turns it off for the length of
					// each pass and restores it from _autoSyncEnabled in its finally block.
					_autoSyncTimer = new Timer(_normalSyncIntervalInmsec)
                    {
                        AutoReset = true
                    };
					_autoSyncTimer.Elapsed += AutoSyncTimerOnElapsed;
				}

				if (_autoSyncTimer.Enabled != value)
				{
					_autoSyncTimer.Enabled = value;
				}

                if (_stickyNoteSyncService != null)
                {
                    if (value)
                    {
                        // The returned tasks are not awaited, so the setter returns before
                        // sticky-note syncing has started or stopped.
                        _stickyNoteSyncService.StartSyncingAsync();
                    }
                    else
                    {
                        _stickyNoteSyncService.StopSyncingAsync();
                    }
                }
			}
		}

		/// <summary>
		/// Builds the initial state from the journal. With suspendByCreate set, the suspend counter
		/// starts at 1, so no pass runs until a matching ResumeSync call.
		/// </summary>
		public FileSyncJaltalorCloudService(IDatabaseManager databaseManager, ITreeVaultDocumentCloudService documentSrv,
			string mediaDirectory, ITreeVaultSettings settings, IUserProfileService userProfileService,
			bool suspendByCreate, 
			FTM.Data.NextDB.Managers.IDbStickyNoteManager stickyNoteManager, ICloudStateReporter cloudStateReporter, 
			IProgressNotificationTV progressUpload = null)
		{
			_settings = settings;
			_userProfileService = userProfileService;
			_databaseManager = databaseManager;
			_sqliteManager = databaseManager as SQLiteDatabaseManager;
			_docSrv = documentSrv;
			_mediaDirectory = mediaDirectory;
			_progressNotifycation = progressUpload;
			_state = new JaltalorCloudSyncState();
            if (stickyNoteManager != null)
            {
                // Reads _docSrv.Id, so documentSrv must not be null whenever a sticky-note manager
                // is supplied.
                _stickyNoteSyncService = new StickyNoteSyncService(_docSrv.Id, stickyNoteManager, cloudStateReporter);
            }
			
			UpdateState();

			CanContinueAfterLastError = true;
			// The error timer is created disabled and only starts after a failed pass.
			SetErrorSyncTimer(_errorTimerIntervalInSec);

			if (suspendByCreate)
			{
				// AutoSyncEnabled is still false here, so the raised event does not start a pass.
				SuspendSync();
			}

			// Removed again in Dispose.
			_userProfileService.IsExpiredChanged += UserProfileServiceOnIsExpiredChanged;
		}

		/// <summary>
		/// A null value changes nothing. True (expired) turns auto-sync off. False turns it back on
		/// and, if the journal has changes, clears the error block and syncs right away instead of
		/// waiting for the next timer tick.
		/// </summary>
		private async void UserProfileServiceOnIsExpiredChanged(object sender, bool? e)
		{
			if (IsSyncSuspended)
			{
				return;
			}

			if (e.HasValue)
			{
				if (e.Value)
				{
					AutoSyncEnabled = false;
				}
				else
				{
					AutoSyncEnabled = true;

					if (JournalProvider.HasChanges)
					{
						CanContinueAfterLastError = true;
						await SyncNow();
					}
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread for each 5-second tick; the message log is opened and
		/// closed around each awaited pass.
		/// </summary>
		private async void AutoSyncTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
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

		/// <summary>
		/// Refreshes only the local half of the state, synchronously; the token is ignored and the
		/// returned task is already complete.
		/// </summary>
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
			// The local part is whether the journal holds changes not yet in the cloud; the remote part is kept.
			var remote = _state.DocumentState == DocumentState.OnlyRemoteChangesPresent || _state.DocumentState == DocumentState.BothChangesPresent;
			// Example: with OnlyRemoteChangesPresent and pending journal changes the state becomes
			// BothChangesPresent; with BothChangesPresent and an empty journal it becomes
			// OnlyRemoteChangesPresent.
			if (JournalProvider.HasChanges)
				_state.DocumentState = remote ? DocumentState.BothChangesPresent : DocumentState.OnlyLocalChangesPresent;
			else
				_state.DocumentState = remote ? DocumentState.OnlyRemoteChangesPresent : DocumentState.NoChanges;
		}

		/// <summary>
		/// Returns a completed task while the error block is active, while suspended, or when there
		/// is no document service. Otherwise it returns either the pass it started or the pass
		/// already running, so concurrent callers all await the same pass.
		/// </summary>
		public Task SyncNow(bool syncMedia = true)
		{
			WriteToLog("SyncNow: START");

			if (!CanContinueAfterLastError)
			{
				return Task.CompletedTask;
			}

			WriteToLog("SyncNow: 1");

			if (IsSyncSuspended || _docSrv == null)
			{
				return Task.CompletedTask;
			}

			WriteToLog("SyncNow: 2");

			// Created cold so that it only runs if it wins the slot; it occupies a pool thread
			// while it waits synchronously on SyncNowImpl.
			Task candidateToSyncTask = new Task(() =>
			{
				SyncNowImpl(syncMedia).GetAwaiter().GetResult();
			});

			WriteToLog("SyncNow: 3");

			(bool isSyncing, Task currentTask) = CaptureIsSyncingWithTask(candidateToSyncTask);
			if (isSyncing)
			{
				candidateToSyncTask.Start(TaskScheduler.Default);
			}

			WriteToLog("SyncNow: Finish: currentTask != null " + (currentTask != null));
			return currentTask;
		}

		/// <summary>
		/// Skips the error-block, suspend and null-service checks of SyncNow. It keeps cancelling
		/// the running pass until it claims the slot, then runs its own pass; a cancel on the
		/// caller's token cancels that pass too.
		/// </summary>
		public async Task ForceSyncNow(bool syncMedia = true, CancellationToken cancelToken = default(CancellationToken))
		{
			WriteToLog($"ForceSyncNow: START: syncMedia - {syncMedia}");
			Task candidateToSyncTask = new Task(() =>
			{
				SyncNowImpl(syncMedia).GetAwaiter().GetResult();
			});

			WriteToLog("ForceSyncNow: 1");

			// Each loop cancels the owner and waits for its completion source before trying again;
			// the caller's token is checked between tries.
			while (CaptureIsSyncingWithTask(candidateToSyncTask).Item1 == false)
			{
				await CancelSyncing();
				cancelToken.ThrowIfCancellationRequested();
			}

			WriteToLog("ForceSyncNow: 2");

			candidateToSyncTask.Start(TaskScheduler.Default);

			using (cancelToken.Register(() => CancelSyncing()))
			{
				await candidateToSyncTask;
			}

			WriteToLog("ForceSyncNow: FINISH");
		}

		/// <summary>
		/// The pass runs in this order: cancel check, size-limit re-check, stopping media uploads,
		/// the nothing-to-do exit, document status, the pending commit, journal upload with commit
		/// wait and rename, then media phases. The finally block always completes the completion
		/// source, frees the token source, restores the timer, releases the slot and reports the
		/// end.
		/// </summary>
		private async Task SyncNowImpl(bool syncMedia = true)
		{
			WriteToLog("SyncNowImpl: START");
			bool isSuccess = false;
			_isSyncStarted = false;
			bool isChangesUploadedToTreeVault = false;

			// A new source per pass, so CancelSyncing waits for this pass and not a finished one.
			_syncFinishedTaskSrc = new TaskCompletionSource<bool>();

			// CancelSyncing creates the token source if none exists, so a cancel requested before
			// this run began is seen here. The run then ends at once and frees the source and the
			// sync slot, so the next run gets an uncancelled one.
			if (CreateOrGetCancelSyncTokenSource().IsCancellationRequested)
			{
				WriteToLog("SyncNowImpl: if (cancellationSync.IsCancellationRequested)");
				_syncFinishedTaskSrc.SetResult(false);
				FreeCancelSyncTokenSource();
				ReleaseIsSyncing();

				WriteToLog("SyncNowImpl: if (cancellationSync.IsCancellationRequested) - exit");
				return;
			}

			// May be null; if the watcher is suspended below, the finally block resumes it.
			var existenceWatcher = WorkItem?.RootWorkItem?.Services?.Get<IExistenceOriginalFileWatcher>();

			try
			{
				// Null when there is no journal provider; later checks treat null as no changes.
				bool? localChanges = JournalProvider?.HasChanges;
				WriteToLog($"SyncNowImpl: localChanges-{localChanges}");

				if (_mediaSyncErrorManager?.IsMediaSyncSuspended == true)
				{
					WriteToLog($"SyncNowImpl: _mediaSyncErrorManager?.IsMediaSyncSuspended == true");

					// Returns the cached size when the validity flag is set; otherwise it
					// recomputes and stores the size.
					long? mediaSize = GetValidatedTotalMediaSize();
					WriteToLog($"SyncNowImpl: mediaSize-{mediaSize}");
					if (mediaSize != null)
					{
						var userSizeResponse = await _userProfileService.GetUserSizeAsync(TimeSpan.FromMinutes(5), CancellationToken.None);
						WriteToLog($"SyncNowImpl: GetUserSizeAsync-{userSizeResponse}");
						if (userSizeResponse != null && userSizeResponse.FreeSizeAvailable != null && userSizeResponse.DocumentsMediaSize != null)
						{
							// Passes when the media size divided by 1024 is below free space plus
							// media already held by documents, or when no error-marked media rows
							// remain; e.g. 2,048,000 / 1024 = 2000 < 1500 + 600 = 2100 passes.
							_mediaSyncErrorManager.ValidateMediaSizeLimitNOTExceeded(mediaSize.Value / 1024 < (userSizeResponse.FreeSizeAvailable.Value + userSizeResponse.DocumentsMediaSize.Value) || !IsSizeLimitExceededErrors());
						}
					}

					if (_mediaSyncErrorManager?.IsMediaSyncSuspended == false)
					{
						WriteToLog($"SyncNowImpl: _mediaSyncErrorManager?.IsMediaSyncSuspended == false");
						if (JournalProvider != null)
						{
							// Once the size limit is lifted, the flag is reset and the cloud-media
							// table cleared, so the next media pass uploads everything again.
							JournalProvider.IsMediaUploadedToTreeVault = false;
						}
						// Empties the cloud-media table for all states.
						_databaseManager.GetCloudMediaProvider().DeleteAll();
					}
					else if (localChanges == true && _mediaSyncErrorManager?.IsMediaSyncSuspended == true)
					{
						WriteToLog($"SyncNowImpl: if (localChanges == true && _mediaSyncErrorManager?.IsMediaSyncSuspended == true)");

						_databaseManager.GetCloudMediaProvider().DeleteAll();
						var commonMediaToUpload = await _docSrv.GetMediaService().GetCommonMediaToUpload(_databaseManager, _mediaDirectory);
						WriteToLog($"SyncNowImpl: commonMediaToUpload-{commonMediaToUpload}");
						if (commonMediaToUpload?.Count > 0)
						{
							var items = commonMediaToUpload.Select(x => (x.Item3, (CloudMediaType)x.Item1, CloudMediaState.Local));
							_databaseManager.GetCloudMediaProvider().InsertOrReplace(items);
						}
					}
				}
				if (localChanges == true)
				{
					WriteToLog($"SyncNowImpl: before StopUploadingMedia");
					// Any media upload still in progress is stopped before journal changes are
					// uploaded.
					await _docSrv.GetMediaService().StopUploadingMedia();
					WriteToLog($"SyncNowImpl: after StopUploadingMedia");
				}

				WriteToLog($"SyncNowImpl: _autoSyncTimer.Enabled - {_autoSyncTimer?.Enabled}");
				// Stops further ticks during the pass; the finally block sets the timer back to
				// _autoSyncEnabled.
				if (_autoSyncTimer != null)
				{
					_autoSyncTimer.Enabled = false;
				}

				// A non-empty id means an earlier upload's server commit was never confirmed, so
				// this pass must wait for it even with no new changes.
				string pendingJobId = JournalProvider?.PendingJobId;
				WriteToLog($"SyncNowImpl: pendingJobId - {pendingJobId}");

				// Read again because the awaited calls above take time and the journal may have
				// changed meanwhile.
				localChanges = JournalProvider?.HasChanges;
				WriteToLog($"SyncNowImpl: localChanges 2 - {localChanges}");

				// A null provider gives false, because null == false is false.
				bool mediaMustBeUploaded = syncMedia && JournalProvider?.IsMediaUploadedToTreeVault == false;
				WriteToLog($"SyncNowImpl: mediaMustBeUploaded - {mediaMustBeUploaded}");
				// not changes to sync
				if (!localChanges.GetValueOrDefault() && !mediaMustBeUploaded && string.IsNullOrEmpty(pendingJobId))
				{
					return;
				}

				// The file watcher is paused during upload and resumed in the finally block.
				if (existenceWatcher != null && existenceWatcher.IsSupended == false)
				{
					existenceWatcher?.Suspend(true);
				}

				// A null status skips both branches: isSuccess stays false but the connection
				// error is still cleared.
				DocumentGetStatusResponse status = await _docSrv.GetDocumentStatus();
				WriteToLog("SyncNowImpl: status - " + status);
				if (status?.Exists == true)
				{
					if (!string.IsNullOrEmpty(pendingJobId))
					{
						// OnSyncStarted raises SyncStarted only on its first call in a pass and
						// always returns true.
						_isSyncStarted = OnSyncStarted(_isSyncStarted);
						OnSyncProgressCalled((1, 2));

						WriteToLog("SyncNowImpl: Begin waiting pendingJobId");
						// The commit handling may change the journal, so local changes are read
						// again afterwards.
						await WaitingForCommitResult();
						WriteToLog("SyncNowImpl: Finish waiting pendingJobId");

						localChanges = JournalProvider?.HasChanges;
						WriteToLog($"SyncNowImpl: Finish waiting pendingJobId, localChanges-{localChanges}");
					}

					WriteToLog($"SyncNowImpl: before CancelNonCompletedJobs");
					await _docSrv.CancelNonCompletedJobs(_cancellationSync.Token);
					WriteToLog($"SyncNowImpl: after CancelNonCompletedJobs");

					if (localChanges.GetValueOrDefault())
					{
						_progressNotifycation?.Begin();

						_isSyncStarted = OnSyncStarted(_isSyncStarted);
						OnSyncProgressCalled((0, 1));

						// Filled in by the callback that UploadChanges2 calls with the journal
						// records it uploads.
						var renameDocumentToName = string.Empty;

						WriteToLog($"SyncNowImpl: Before UploadChanges2");
						await _docSrv.UploadChanges2(_databaseManager, _mediaDirectory, _progressNotifycation, _cancellationSync.Token,
						journalChanges => { renameDocumentToName = GetNameToRenameDocument(_databaseManager, journalChanges); });

						WriteToLog($"SyncNowImpl: Before WaitingForCommitResult, renameDocumentToName-{renameDocumentToName}");
						await WaitingForCommitResult();
						WriteToLog($"SyncNowImpl: After WaitingForCommitResult");

						if (!string.IsNullOrEmpty(renameDocumentToName))
						{
							// Exceptions from FileNameChanged handlers are swallowed so that the
							// cloud rename still happens.
							try
							{
								FileNameChanged?.Invoke(renameDocumentToName);
							}
							catch
							{
							}

							await _docSrv.UpdateName(renameDocumentToName);
						}
					}

					WriteToLog($"SyncNowImpl: Before if (mediaMustBeUploaded), mediaMustBeUploaded-{mediaMustBeUploaded}");
					// Media phases run in order: SpecialDataImportant, then SpecialDataUsual, then
					// CommonDataUsual only when media is included and not suspended. Each returns
					// (service uploaded, common uploaded), and the results are ANDed, so one
					// failed phase leaves the matching flag false.
					if (mediaMustBeUploaded)
					{
						bool isUploadedService = true;
						bool isUploadedCommon = true;

						if (JournalProvider != null)
						{
							// Cleared before uploading, so a pass that fails part-way leaves the
							// flag false.
							JournalProvider.IsServiceMediaUploaded = false;
						}

						// These flags tell CancelSyncing to cancel the media upload and let
						// CanBeInterrupted allow interruption; each is reset in its finally block.
						IsInitialServiceDataSyncing = true;

						try
						{
							WriteToLog($"SyncNowImpl: Before _docSrv.GetMediaService().StartUploadingMedia  MediaType.SpecialDataImportant");

							var isMediaUploaded =
								await _docSrv.GetMediaService().StartUploadingMedia(_databaseManager, _mediaDirectory, MediaType.SpecialDataImportant, _docSrv,
								progressUpload: _progressNotifycation,
								syncStarted: () => { _isSyncStarted = OnSyncStarted(_isSyncStarted); },
								onSizeLimitExceed: OnSizeLimitExceeded);

							isUploadedService &= isMediaUploaded.Item1;
							isUploadedCommon &= isMediaUploaded.Item2;
							WriteToLog($"SyncNowImpl: After StartUploadingMedia MediaType.SpecialDataImportant, isUploadedService-{isUploadedService}, isUploadedCommon-{isUploadedCommon}");
						}
						finally
						{
							WriteToLog($"SyncNowImpl: StartUploadingMedia  MediaType.SpecialDataImportant - finally");
							IsInitialServiceDataSyncing = false;
						}

						IsServiceDataSyncing = true;

						try
						{
							WriteToLog($"SyncNowImpl: Before _docSrv.GetMediaService().StartUploadingMedia  MediaType.SpecialDataUsual");

							var isMediaUploaded =
								await _docSrv.GetMediaService().StartUploadingMedia(_databaseManager, _mediaDirectory, MediaType.SpecialDataUsual, _docSrv,
								progressUpload: _progressNotifycation,
								syncStarted: () => { _isSyncStarted = OnSyncStarted(_isSyncStarted); },
								onSizeLimitExceed: OnSizeLimitExceeded);

							isUploadedService &= isMediaUploaded.Item1;
							isUploadedCommon &= isMediaUploaded.Item2;
							WriteToLog($"SyncNowImpl: After StartUploadingMedia MediaType.SpecialDataUsual, isUploadedService-{isUploadedService}, isUploadedCommon-{isUploadedCommon}");
						}
						finally
						{
							WriteToLog($"SyncNowImpl: StartUploadingMedia  MediaType.SpecialDataUsual - finally");
							IsServiceDataSyncing = false;
						}

						WriteToLog($"SyncNowImpl: _settings.TreeVaultIncludeMedia - {_settings.TreeVaultIncludeMedia}");
						if (_settings.TreeVaultIncludeMedia == true)
						{
							WriteToLog($"SyncNowImpl: _mediaSyncErrorManager?.IsMediaSyncSuspended - {_mediaSyncErrorManager?.IsMediaSyncSuspended}");
							if (_mediaSyncErrorManager?.IsMediaSyncSuspended == false)
							{
								WriteToLog($"SyncNowImpl: _databaseManager.GetCloudMediaProvider().DeleteAll(FTM.Data.DF.SQLiteImpl.DataObjects.CloudMediaState.Pending); - BEG");
								// Rows left in the Pending state are removed before the common
								// media upload starts.
								_databaseManager.GetCloudMediaProvider().DeleteAll(FTM.Data.DF.SQLiteImpl.DataObjects.CloudMediaState.Pending);
								WriteToLog($"SyncNowImpl: _databaseManager.GetCloudMediaProvider().DeleteAll(FTM.Data.DF.SQLiteImpl.DataObjects.CloudMediaState.Pending); - FINISH");

								IsMediaSyncing = true;

								// Start and progress are raised up front only when media is
								// allowed; otherwise the upload's syncStarted callback may still
								// raise them.
								if (JournalProvider?.IsMediaAllowed ?? false)
								{
									_isSyncStarted = OnSyncStarted(_isSyncStarted);
									OnSyncProgressCalled((0, 1));
								}

								WriteToLog($"SyncNowImpl: Before _docSrv.GetMediaService().StartUploadingMedia  MediaType.CommonDataUsual");
								var isMediaUploaded =
								await _docSrv.GetMediaService().StartUploadingMedia(_databaseManager, _mediaDirectory, MediaType.CommonDataUsual, _docSrv,
								progressUpload: _progressNotifycation,
								syncStarted: () => { _isSyncStarted = OnSyncStarted(_isSyncStarted); },
								onSizeLimitExceed: OnSizeLimitExceeded);

								isUploadedService &= isMediaUploaded.Item1;
								isUploadedCommon &= isMediaUploaded.Item2;
								WriteToLog($"SyncNowImpl: After StartUploadingMedia MediaType.CommonDataUsual, isUploadedService-{isUploadedService}, isUploadedCommon-{isUploadedCommon}");
							}
						}

						if (JournalProvider != null)
						{
							// isSuccess is still false here, so this depends only on whether
							// SyncStarted was raised. The stored service flag was set false above,
							// so, unless the upload changed it, a successful service upload alone
							// makes this true and the finally block raises FileSyncStateChanged.
							if (isSuccess == false && _isSyncStarted == false)
							{
								isChangesUploadedToTreeVault = JournalProvider.IsServiceMediaUploaded != isUploadedService || (JournalProvider.IsMediaUploadedToTreeVault != isUploadedService && isUploadedCommon);
							}

							JournalProvider.IsServiceMediaUploaded = isUploadedService;
							JournalProvider.IsMediaUploadedToTreeVault = isUploadedService && isUploadedCommon;
						}
					}

					// Success is recorded only when the document exists and no step threw.
					isSuccess = true;
					WriteToLog($"SyncNowImpl: isSuccess = true;");
				}

				// Any pass that ends without an exception clears the connection-error state.
				HasConnectionError = false;

				if (status?.Exists == false)
				{
					WriteToLog($"SyncNowImpl: if (status?.Exists == false)");
					// The completion source is completed before the not-found handling, so anyone
					// awaiting the pass is not held up by it.
					if (_syncFinishedTaskSrc?.Task?.IsCompleted == false)
					{
						_syncFinishedTaskSrc?.SetResult(isSuccess);
					}
					OnSyncDocumentNotFound();
				}
			}
			catch (OperationCanceledException e)
			{
				WriteToLog($"SyncNowImpl: catch (OperationCanceledException e),  e-" + e.ToString());
				// Cancellation only reports the failure: no error timer is started and the
				// connection state is unchanged.
				SyncFailed?.Invoke(e);
			}
			catch (HttpApiException ex) when (ex.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
			{
				// While common media is uploading, a size-limit error goes through the size-limit
				// path; at any other point it starts the error block like other failures.
				WriteToLog($"SyncNowImpl: (HttpApiException ex) when (ex.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED)),  ex-{ex.ToString()}, IsMediaSyncing-{IsMediaSyncing}");
				HasConnectionError = false;
				if (IsMediaSyncing) //Если синхронизируют файлы только потом отображаем сообщение о превышении
				{
					OnSizeLimitExceeded(ex, true);
				}
				else
				{
					StartErrorTimer();
					SyncFailed?.Invoke(ex);
				}
			}
			catch (Exception e) when (e.Contains<SocketException>())
			{
				// A socket exception anywhere in the exception chain marks a connection error and
				// blocks plain SyncNow for the error-timer period.
				WriteToLog($"SyncNowImpl: catch (Exception e) when (e.Contains<SocketException>()),  e-" + e.ToString());
				HasConnectionError = true;
				StartErrorTimer();
				SyncFailed?.Invoke(e);
			}
			catch (Exception ex)
			{
				WriteToLog($"SyncNowImpl: catch (Exception ex),  ex-" + ex.ToString());
				HasConnectionError = false;
				StartErrorTimer();
				SyncFailed?.Invoke(ex);

				// An expired subscription turns auto-sync off and schedules a fresh expiry query
				// five minutes later.
				if (ex.HasErrorCode(Error.CodeEnum.SUBSCRIPTIONEXPIRED))
				{
					WriteToLog($"SyncNowImpl: catch (Exception ex),  1");
					_userProfileService?.UpdateIsExpired();
					AutoSyncEnabled = false;
					ScheduleExpirationCheck();
					WriteToLog($"SyncNowImpl: catch (Exception ex),  2");
				}

				// A fork mismatch unlinks the tree through the root command, resets the
				// auto-backup setting and broadcasts an update with DocumentNotFound set to false.
				if (ex.HasErrorCode(Error.CodeEnum.BADREQUEST, "forkId mismatch"))
				{
					WriteToLog($"SyncNowImpl: catch (Exception ex),  3  (\"forkId mismatch\")");

					AutoSyncEnabled = false;
					_syncFinishedTaskSrc?.SetResult(false);

					WorkItem.RootWorkItem.Commands["UnlinkTree"].Execute();

					_settings.ResetTreeVaultAutoBackup();

					WorkItem.RootWorkItem.EventTopics["UpdateTreeVaultSync"].Fire(this, new TreeVaultEventArgs { DocumentNotFound = false },
						WorkItem, PublicationScope.Global);

					WriteToLog($"SyncNowImpl: catch (Exception ex),  4");
				}
			}
			finally
			{
				WriteToLog($"SyncNowImpl - FINISH BEGIN");
				// The completion source is completed only if no earlier step did, so CancelSyncing
				// waiters are released exactly once.
				if (_syncFinishedTaskSrc?.Task?.IsCompleted == false)
				{
					_syncFinishedTaskSrc?.SetResult(isSuccess);
				}

				// Freeing the source here lets the next pass create a new, uncancelled one.
				FreeCancelSyncTokenSource();

				if (_autoSyncTimer != null)
				{
					_autoSyncTimer.Enabled = _autoSyncEnabled;
				}

				// The slot is released before SyncFinished is raised, so handlers can start a new
				// pass straight away.
				ReleaseIsSyncing();

				IsMediaSyncing = false;

				if (_isSyncStarted)
				{
					_isSyncStarted = false;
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
				else if (isChangesUploadedToTreeVault)
				{
					FileSyncStateChanged?.Invoke();
				}

				// Resumes the watcher whenever it is suspended at this point.
				if (existenceWatcher?.IsSupended == true)
				{
					existenceWatcher?.Resume();
				}
				WriteToLog($"SyncNowImpl - FINISH END");
			}

			WriteToLog($"SyncNowImpl ----- END");
		}

		private void OnSizeLimitExceeded(bool deadLimitSizeReached, bool riseSyncFailedEvent)
		{
			OnSizeLimitExceeded(deadLimitSizeReached, null, riseSyncFailedEvent);
		}

		private void OnSizeLimitExceeded(Exception ex, bool riseSyncFailedEvent)
		{
			OnSizeLimitExceeded(ex.HasDeadLimit(), ex, riseSyncFailedEvent);
		}

		/// <summary>
		/// Marks media as not uploaded so the next pass retries it, tells the error manager whether
		/// the hard limit was reached, and raises the size-limit event; SyncFailed gets ex, which
		/// is null when this comes from the bool-only overload.
		/// </summary>
		private void OnSizeLimitExceeded(bool deadLimitSizeReached, Exception ex, bool riseSyncFailedEvent)
		{
			JournalProvider.IsMediaUploadedToTreeVault = false;

			_mediaSyncErrorManager?.OnMediaSyncSizeError(deadLimitSizeReached);
			SyncMediaSizeLimitChanged?.Invoke(deadLimitSizeReached);

			if (riseSyncFailedEvent)
			{
				SyncFailed?.Invoke(ex);
			}
		}

		/// <summary>
		/// Fire-and-forget: waits five minutes, then asks the profile service to re-query the
		/// expiry.
		/// </summary>
		private async void ScheduleExpirationCheck()
		{
			await Task.Delay(TimeSpan.FromMinutes(5));
			_userProfileService?.UpdateIsExpired();
		}

		/// <summary>
		/// Callers pass and store _isSyncStarted, so SyncStarted and the progress reset happen once
		/// per pass.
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

		/// <summary>
		/// Ends the progress notification that the journal-upload path begins, then reports the
		/// finished sync id.
		/// </summary>
		private void OnSyncFinished(Guid syncId)
		{
			LastProgressValue = (0, 0);

			_progressNotifycation?.End();

			SyncFinished?.Invoke(syncId);
		}

		/// <summary>
		/// Raises its event only on a real change and copies the value to the sticky-note service.
		/// </summary>
		public bool HasConnectionError
		{
			get => _hasConnectionError;
			set
			{
				if (_hasConnectionError == value)
					return;

				_hasConnectionError = value;

				HasConnectionErrorChanged?.Invoke(this, _hasConnectionError);

                if (_stickyNoteSyncService != null)
                {
                    _stickyNoteSyncService.HasConnectionError = _hasConnectionError;
                }
			}
		}

		/// <summary>
		/// Cancels the current token source, creating one if none exists. The returned task cancels
		/// media uploads if a media phase is active, waits for the pass's completion source, frees
		/// the source and cancels sticky-note syncing. If no pass ever ran, the completion source
		/// is null and nothing is awaited.
		/// </summary>
		public Task CancelSyncing()
		{
			CreateOrGetCancelSyncTokenSource().Cancel();

			//cancel or wait other operations
			return new TaskFactory().StartNew(async () =>
			{
				if (IsMediaSyncing || IsServiceDataSyncing || IsInitialServiceDataSyncing)
				{
					await _docSrv.GetMediaService().CancelUploadingMedia();
				}

				var syncFinishedTask = _syncFinishedTaskSrc;
				if (syncFinishedTask != null)
				{
					await syncFinishedTask.Task;
				}

				FreeCancelSyncTokenSource();

                if (_stickyNoteSyncService != null)
                {
                    await _stickyNoteSyncService.Cancel();
                }
			}, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
		}

		/// <summary>
		/// Stops the current sync run; the same as CancelSyncing.
		/// </summary>
		public Task Cancel() => CancelSyncing();

		/// <summary>
		/// True only while a pass owns the slot and has raised SyncStarted; a pass that finds
		/// nothing to do does not count.
		/// </summary>
		public bool IsSyncing => _syncTask != Task.CompletedTask && _isSyncStarted;

		/// <summary>
		/// Atomically installs syncTask only if the slot holds Task.CompletedTask.
		/// </summary>
		private (bool, Task) CaptureIsSyncingWithTask(Task syncTask)
		{
			var currentTask = Interlocked.CompareExchange(ref _syncTask, syncTask, Task.CompletedTask);
			bool isSyncing = currentTask == Task.CompletedTask;
			return (isSyncing, isSyncing? syncTask : currentTask);
		}


		/// <summary>
		/// Returns whether the slot was held before it was freed.
		/// </summary>
		private bool ReleaseIsSyncing()
		{
			return Interlocked.Exchange(ref _syncTask, Task.CompletedTask) != Task.CompletedTask;
		}

		public bool IsInitialServiceDataSyncing { get; private set; } = false;

		public bool IsServiceDataSyncing { get; private set; } = false;

		public bool IsMediaSyncing { get; private set; } = false;

		public bool AreExternalEnitiesSyncing => IsMediaSyncing || IsServiceDataSyncing || IsInitialServiceDataSyncing;

		private void OnSyncDocumentNotFound()
		{
			ProcessDocumentNotFoundOnTreeVault();
			DocumentNotFound?.Invoke();
		}

		#region DataBaseOperations

		/// <summary>
		/// Fetched from the database manager on every access, not cached.
		/// </summary>
		private ITreeVaultJournalProvider JournalProvider => _databaseManager.GetTreeVaultJournalProvider();

		#endregion

		#region IDisposable Support
		/// <summary>
		/// Cancelling the token source also stops a pass that is still running with it; repeated
		/// calls do nothing after the first.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
					_stickyNoteSyncService?.Dispose();
					_stickyNoteSyncService = null;

					if (_userProfileService != null)
					{
						_userProfileService.IsExpiredChanged -= UserProfileServiceOnIsExpiredChanged;
					}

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

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable Support

		#region IBuilderAware

		public void OnBuiltUp(string id)
		{
		}

		/// <summary>
		/// Tearing the object down from the container disposes it.
		/// </summary>
		public void OnTearingDown()
		{
			Dispose();
		}

		public void NotifyKeepCloudDialogShowing(bool documentNotFound)
		{
			KeepCloudDialogShowing?.Invoke(documentNotFound);
		}

		#endregion

		#region Timer

		/// <summary>
		/// The interval is given in seconds and converted to milliseconds: 300 s becomes 300000 ms.
		/// The timer stays disabled until StartErrorTimer.
		/// </summary>
		private void SetErrorSyncTimer(int timeOutInSec)
		{
			_errorSyncTimer = new Timer(TimeSpan.FromSeconds(timeOutInSec).TotalMilliseconds);
			_errorSyncTimer.Enabled = false;
			_errorSyncTimer.AutoReset = true;
			_errorSyncTimer.Elapsed += _errorSyncTimer_Elapsed;
		}

		/// <summary>
		/// 1 allows passes and 0 blocks them; an int is used so Interlocked can act on it.
		/// </summary>
		private int _canContinueAfterLastError = 1;
		private bool CanContinueAfterLastError
		{
			// Comparing 1 with 1 leaves the value unchanged and works as an atomic read.
			get => Interlocked.CompareExchange(ref _canContinueAfterLastError, 1, 1) == 1;

			set
			{
				if (value == true)
				{
					Interlocked.CompareExchange(ref _canContinueAfterLastError, 1, 0);
				}
				else
				{
					Interlocked.CompareExchange(ref _canContinueAfterLastError, 0, 1);
				}
			}
		}

		/// <summary>
		/// Fires once per error period: it lifts the block and disables the timer so that AutoReset
		/// does not fire it again.
		/// </summary>
		private void _errorSyncTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			StopErrorTimer();
		}

		/// <summary>
		/// Blocks SyncNow until the timer elapses. ForceSyncNow ignores the block, and the expiry
		/// handler and constructor lift it without stopping the timer.
		/// </summary>
		public void StartErrorTimer()
		{
			if (_errorSyncTimer.Enabled)
			{
				return; // do not update time for error after super error
			}
			CanContinueAfterLastError = false;
			_errorSyncTimer.Enabled = true;
		}

		public void StopErrorTimer()
		{
			CanContinueAfterLastError = true;
			_errorSyncTimer.Enabled = false;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Injected by the container; each assignment builds a new media error manager seeded with
		/// whether error-marked media rows exist.
		/// </summary>
		[ServiceDependencyAttribute]
		public WorkItem WorkItem
		{
			get { return _workItem; }
			set
			{
				_workItem = value;
				_mediaSyncErrorManager = new MediaSyncErrorManager(_workItem.Services.Get<ITreeVaultStatusMessageProvider>(), IsSizeLimitExceededErrors());
			}
		}

		/// <summary>
		/// Always turns auto-sync off, then resets the auto-backup setting and broadcasts
		/// DocumentNotFound = true, unless a call is already in progress.
		/// </summary>
		public void ProcessDocumentNotFoundOnTreeVault()
		{
			AutoSyncEnabled = false;
			if (_dialogInProgress)
				return;

			_dialogInProgress = true;
			try
			{
				_settings?.ResetTreeVaultAutoBackup();

				WorkItem.RootWorkItem.EventTopics["UpdateTreeVaultSync"].Fire(this, new TreeVaultEventArgs { DocumentNotFound = true },
					WorkItem, PublicationScope.Global);
			}
			finally
			{
				_dialogInProgress = false;
			}
		}
		#endregion

		/// <summary>
		/// Any failure, including awaiting a null task when there is no profile service, leaves
		/// isExpired null, which counts as not expired. Auto-sync is enabled only with the
		/// auto-backup setting on, no expiry and a client that is not out of date.
		/// </summary>
		public async void UpdateAutoSyncEnabled()
		{
			bool? isExpired = null;
			try
			{
				var val = await _userProfileService?.GetIsExpired(CancellationToken.None);
				isExpired = val;
			}
			catch { }

			AutoSyncEnabled = _settings?.TreeVaultAutoBackup == true && isExpired != true && _userProfileService?.IsClientOutOfDate != true;
		}

		#region TreeVaultInteraction

		/// <summary>
		/// Turns on the auto-backup setting and runs one pass, swallowing its exceptions;
		/// AutoSyncEnabled itself is not changed here.
		/// </summary>
		public async void EnableAutoSync()
		{
			if (_settings == null)
				return;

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
		/// Interruptible when idle, during any media phase, or while waiting for a commit result;
		/// that is, not during the journal upload itself.
		/// </summary>
		public bool CanBeInterrupted => !IsSyncing || IsMediaSyncing || IsServiceDataSyncing || IsInitialServiceDataSyncing || _commitResultHandler != null;

		/// <summary>
		/// IsJournaling comes from the given provider, but the pending job and merged version come
		/// from this service's own journal provider.
		/// </summary>
		public bool SyncingMustBeContinued(IJournalProvider journalProvider)
		{
			return journalProvider.IsJournaling &&
			!string.IsNullOrEmpty(JournalProvider.PendingJobId) && !string.IsNullOrWhiteSpace(JournalProvider.VersionMergedToCloud);
		}

		public bool IsSyncMustBeContinued => !string.IsNullOrEmpty(JournalProvider.PendingJobId);

		/// <summary>
		/// Progress after a cancel request is dropped; accepted values are also kept in
		/// LastProgressValue.
		/// </summary>
		private void OnSyncProgressCalled((int, int) value)
		{
			if (_cancellationSync?.IsCancellationRequested ?? false)
			{
				return;
			}

			LastProgressValue = value;

			SyncProgress?.Invoke(value);
		}

		/// <summary>
		/// The handler is cleared even if waiting throws; (2, 2) is reported only when the wait
		/// completes.
		/// </summary>
		private async Task WaitingForCommitResult()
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

		public (int, int) LastProgressValue { get; private set; }

		public string SyncId => _docSrv.Id;

		/// <summary>
		/// Returns the existing source if there is one, so a cancel made before a pass starts is
		/// seen by that pass.
		/// </summary>
		private CancellationTokenSource CreateOrGetCancelSyncTokenSource()
		{
			lock (_cancelTokenLock)
			{
				if (_cancellationSync == null)
				{
					_cancellationSync = new CancellationTokenSource();
				}

				return _cancellationSync;
			}
		}

		/// <summary>
		/// Dispose and clear happen under the same lock as creation, so a caller never gets a
		/// disposed source.
		/// </summary>
		private void FreeCancelSyncTokenSource()
		{
			lock (_cancelTokenLock)
			{
				if (_cancellationSync != null)
				{
					_cancellationSync.Dispose();
					_cancellationSync = null;
				}
			}
		}

		public IStickyNoteSyncService StickyNoteSyncService => _stickyNoteSyncService;

		#endregion

		private string GetNameToRenameDocument(IDatabaseManager databaseManager, IList<JournalRecord> changes)
		{
			if (databaseManager == null || databaseManager.IsDisposed || changes == null || !changes.Any())
			{
				return string.Empty;
			}

			// A null result from the null-conditional call fails the > -1 test below, just like
			// -1.
			var idOfLastFileLocationURI = databaseManager.GetSettingsProvider()?.GetObjectIDByFilter("Name = ?", "LastFileLocationURI");
			if (idOfLastFileLocationURI > -1)
			{
				var last = changes.Where(x => x.TableName == "Setting" && x.Id == idOfLastFileLocationURI);
				if (last == null || !last.Any())
				{
					return string.Empty;
				}

				object stringValue = null;
				if (last.Last()?.ValuesData?.TryGetValue("StringValue", out stringValue) == true && stringValue is string stringValueStr && !string.IsNullOrEmpty(stringValueStr))
				{
					try
					{
						var uri = new Uri(stringValueStr);
						return Path.GetFileNameWithoutExtension(uri.LocalPath);
					}
					catch
					{
						return string.Empty;
					}
				}
			}

			return string.Empty;
		}

		public Uri LastFileLocationURI => _settings.LastFileLocationURI;
		/// <summary>
		/// Parses the database path as an absolute URI, giving null when parsing throws.
		/// </summary>
		public Uri LocalFileLocationURI
		{
			get
			{
				Uri uri = null;
				try
				{
					uri = new Uri(_databaseManager.DbPath, UriKind.Absolute);
				}
				catch (Exception)
				{
				}

				return uri;
			}
		}

		/// <summary>
		/// Computing the size does not set the validity flag, so an uncached size is recomputed on
		/// every call.
		/// </summary>
		private long? GetValidatedTotalMediaSize()
		{
			if (_settings.TotalMediaSizeValidityFlag == true)
			{
				return _settings.TotalMediaSize;
			}

			_settings.TotalMediaSize = MediaSizeHelperUtils.GetMediaSizeToUpload(_databaseManager, _mediaDirectory);
			return _settings.TotalMediaSize;
		}

		/// <summary>
		/// True when any non-empty media rows of type TreeVaultError in state Local exist, looked
		/// up under the media directory of FileUtils.FtmTreeDataFilePath rather than
		/// _mediaDirectory.
		/// </summary>
		private bool IsSizeLimitExceededErrors()
		{
			if (_databaseManager?.GetCloudMediaProvider() == null)
			{
				return false;
			}

			return _databaseManager.GetCloudMediaProvider().GetAllExistedNotEmptyMediaIDs(FileUtils.GetMediaDirectory(FileUtils.FtmTreeDataFilePath), CloudMediaType.TreeVaultError, CloudMediaState.Local).Any();
		}

		/// <summary>
		/// The body is empty, so the WriteToLog calls throughout the class produce no output.
		/// </summary>
		private void WriteToLog(string text)
		{
		}
	}
}
