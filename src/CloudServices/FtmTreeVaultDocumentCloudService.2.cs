/*
 * Links a document's cloud sync to TreeVault jobs and the journal state. Jobs are keyed by the
 * journal's fork id. UploadChanges takes the journal changes since the last merged version and
 * sends them in a first job together with the service-only media. It then syncs the remaining
 * media in a second job, and each job's result writes the merged version and fork id back to the
 * journal. Media work goes to one FtmTreeVaultMediaCloudService created per document, and
 * SyncProgressReporter turns step increments into scaled, thread-safe progress totals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Shared.Helpers;
using FTM.Shared.Interfaces;
using FTM.Shared.Progress;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils.Threading;

namespace Sync.JALTALOR.CloudServices
{
    internal class FtmTreeVaultDocumentCloudService : FtmDocumentCloudService, ITreeVaultDocumentCloudService
    {
        /// <summary>
        /// Created once in the constructor for the same document id. Both GetMediaService overloads
        /// return this instance.
        /// </summary>
        readonly FtmTreeVaultMediaCloudService _mediaSrv;

        public FtmTreeVaultDocumentCloudService(string documentId, ICallDispatcher eventDispatcher) :
            base(documentId, eventDispatcher)
        {
            _mediaSrv = new FtmTreeVaultMediaCloudService(documentId);
        }

        /// <summary>
        /// The fork id decides whether a job can start. A null journal provider uses the empty Guid
        /// string, and a TreeVault journal provider supplies its ForkId. Any other provider, or a
        /// null ForkId, makes the method return null without creating a job.
        /// </summary>
        public override async Task<IJobService> StartJob(IJournalProvider journalProvider, bool isMediaJob, CancellationToken cancelToken = default)
        {
            string forkId = null;
            if (journalProvider == null)
            {
                forkId = Guid.Empty.ToString();
            }
            else if (journalProvider is ITreeVaultJournalProvider tvJournalProvider)
            {
                forkId = tvJournalProvider.ForkId;
            }

            if (forkId == null)
            {
                return null;
            }

            var job = await FtmJobService.Create(Id, OnJobFinished, forkId, isMediaJob, cancelToken);
            RememberStartedJob(job.Id, isMediaJob);
            return job;
        }

        /// <summary>
        /// Takes no lock. The result wraps a null delegate so callers can dispose it as usual.
        /// </summary>
        public override async Task<IDisposable> LockDocument(CancellationToken cancelToken = default)
        {
            return new DelegateDisposableEntity(null);
        }

        /// <summary>
        /// Stores both the cloud version and the fork id from the first job. The provider must be a
        /// TreeVault journal provider.
        /// </summary>
        protected override void OnInitialJobFinishing(Services.Model.JobResult jobResult, IJournalProvider journalProvider)
        {
            journalProvider.SetInitialMergedToCloudVersion(jobResult.Version);

            (journalProvider as ITreeVaultJournalProvider).SetInitialMergedToTreeVaultForkId(jobResult.ForkId);
        }

        protected override IJournalProvider GetJournalProvider(IDatabaseManager databaseManager)
        {
            return databaseManager.GetTreeVaultJournalProvider();
        }

        protected override void OnJobFinishing(Services.Model.JobResult jobResult, FTM.Data.DF.DataObjectProvider.IJournalProvider journalProvider)
        {
            // Does the same bookkeeping as the initial case, then resets cached values and raises
            // OnChanged so listeners see the new state.
            journalProvider.VersionMergedToCloud = jobResult.Version;
            (journalProvider as ITreeVaultJournalProvider).ForkId = jobResult.ForkId;

            ResetCachedValues();

            OnChanged?.Invoke(this, EventArgs.Empty);
        }

        public override IMediaCloudService GetMediaService()
        {
            return GetMediaServiceInternal();
        }

        /// <summary>
        /// Explicit interface implementation that exposes the TreeVault-specific media service
        /// type. Both overloads return the same object.
        /// </summary>
        ITreeVaultMediaCloudService ITreeVaultDocumentCloudService.GetMediaService()
        {
            return GetMediaServiceInternal();
        }

        private FtmTreeVaultMediaCloudService GetMediaServiceInternal()
        {
            return _mediaSrv;
        }

        protected override (int progressRequestsAmount, int mediaCount) CalculateInitialUploadMediasCount(IDatabaseManager databaseManager, string pathToMediaDirectory, bool includeMedia)
        {
            // Only SpecialDataImportant media are counted for the initial upload. A non-zero count
            // reserves 120 progress requests, and no media reserves none.
            int mediaCount = GetMediaServiceInternal().GetMediaFileCountToUpload(databaseManager, pathToMediaDirectory, MediaType.SpecialDataImportant);
            if (mediaCount != 0)
            {
                return (120, mediaCount);
            }
            return (0, 0);
        }

        protected override Task InitialUploadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, IProgressNotificationTV progress = null, CancellationToken cancelToken = default)
        {
            return GetMediaServiceInternal().UploadMedias(sqlDB, pathToMediaDirectory, job, MediaType.SpecialDataImportant, progress, cancelToken);
        }

        public override Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory, IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default)
        {
            // Runs the upload on the thread pool. Both callbacks commit with an uncancellable
            // token, so cancelToken cannot stop a commit once it is reached. Each callback then
            // stores the job result in the journal.
            return Task.Run(async () =>
            {
                await UploadChanges(databaseManager, mediaDirectory,
                    async job =>
                    {
                        var result = await job.Commit(default(CancellationToken));
                        var journalProvider = GetJournalProvider(databaseManager);
                        OnJobFinishing(result, journalProvider);
                    },
                    async job =>
                    {
                        var result = await job.Commit(default(CancellationToken));
                        var journalProvider = GetJournalProvider(databaseManager);
                        OnJobFinishing(result, journalProvider);
                    },
                    progressNotification, cancelToken);
            }, cancelToken);
        }

        protected override async Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory,
            Func<IJobService, Task> finishJob,
            Func<IJobService, Task> finishMediaJob = null,
            IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default,
            Action<IList<JournalRecord>> previewUploadedJournal = null)
        {
            // Committing first makes pending database edits appear in the journal before the
            // changes are read.
            databaseManager.Commit();

            var journalProvider = GetJournalProvider(databaseManager);
            // Takes every change after VersionMergedToCloud and opens a new journal version. With
            // no changes the method returns before any job starts.
            var localChanges = journalProvider.ChangesItemsFromVersionAndStartNew(journalProvider.VersionMergedToCloud);

            if (localChanges.changes?.Any() != true)
            {
                return;
            }

            try
            {
                previewUploadedJournal?.Invoke(localChanges.changes);

                string curVal = string.Empty;
                // Media images and videos are synced only when the TreeVaultSyncMedia setting is
                // exactly "1". A missing settings provider, a missing key or any other value
                // limits the sync to SpecialDataImportant.
                var useCloudMedia = (databaseManager.GetSettingsProvider()?.TryGetValue("TreeVaultSyncMedia", out curVal) == true) && (curVal?.Equals("1") == true);
                MediaType mediaFilter = useCloudMedia ? MediaType.MediaImages | MediaType.MediaVideos : MediaType.SpecialDataImportant;

                var needToDeleteAllMedia = NeedToDeleteAllMedia(databaseManager, localChanges.changes);

                FtmTreeVaultMediaCloudService.MediaItemsToProcess mediaItemsToProcess = new FtmTreeVaultMediaCloudService.MediaItemsToProcess();
                // Media items are gathered once, before either job. They are then split into a
                // service-only part for the first job and the rest for the media job. With no
                // media directory, both media steps are skipped.
                if (!needToDeleteAllMedia && !string.IsNullOrWhiteSpace(mediaDirectory))
                {
                    mediaItemsToProcess = await GetMediaServiceInternal().GetItemsToProcess(databaseManager, localChanges.changes, mediaDirectory, mediaFilter, cancelToken);
                }

                bool allMediaUploaded = true;
                IJobService job = null;
                try
                {
                    job = await StartJob(journalProvider, false, cancelToken);

                    await SendJournalRecords(localChanges.changes, job, progressUpload, cancelToken);

                    if (needToDeleteAllMedia)
                    {
                        await GetMediaServiceInternal().DeleteAllMediaContentFromServer(job, true, progressUpload, cancelToken);
                    }
                    else if (!string.IsNullOrWhiteSpace(mediaDirectory))
                    {
                        await GetMediaServiceInternal().SyncMedias(databaseManager, mediaItemsToProcess.GetServiceOnly(), job, mediaDirectory, progressUpload, cancelToken);
                        allMediaUploaded = allMediaUploaded && databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault;
                    }
                    
                    await finishJob(job);
                }
                finally
                {
                    // Each job is disposed even when sending or committing fails. The first job is
                    // disposed before the media job starts.
                    if (job != null)
                    {
                        await job.DisposeAsync();
                    }
                }

                IJobService mediaJob = null;
                try
                {
                    mediaJob = await StartJob(journalProvider, true, cancelToken);
                    if (needToDeleteAllMedia)
                    {
                        await GetMediaServiceInternal().DeleteAllMediaContentFromServer(mediaJob, false, progressUpload, cancelToken);
                    }
                    else if (!string.IsNullOrWhiteSpace(mediaDirectory))
                    {
                        await GetMediaServiceInternal().SyncMedias(databaseManager, mediaItemsToProcess.GetNotServiceOnly(), mediaJob, mediaDirectory, progressUpload, cancelToken);
                        // allMediaUploaded carries over from the first job, so a shortfall in
                        // either pass leaves the journal flag cleared.
                        allMediaUploaded = allMediaUploaded && databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault;
                        if (!allMediaUploaded)
                        {
                            databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault = false;
                        }
                    }

                    // finishMediaJob is optional. Without it, the media job is disposed without
                    // this method committing it.
                    if (finishMediaJob != null)
                    {
                        await finishMediaJob(mediaJob);
                    }
                }
                finally
                {
                    if (mediaJob != null)
                    {
                        await mediaJob.DisposeAsync();
                    }
                }
            }
            catch (Exception)
            {
                // On any failure after the changes were taken, the journal is asked to collapse
                // its last empty versions, and the same exception is then rethrown.
                journalProvider.CollapseLastEmptyVersions();
                throw;
            }
        }

        bool NeedToDeleteAllMedia(IDatabaseManager databaseManager, List<JournalRecord> changes)
        {
            return false;
        }

        /// <summary>
        /// Creates the media directory when it is missing and remembers doing so, so a failed
        /// download removes only a directory this call created. The database is committed only
        /// after the download finishes.
        /// </summary>
        protected override async Task InitialDownloadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, bool? service,
            CancellationToken cancelToken,
            IProgressExtender progress = null)
        {
            var mediaDirName = pathToMediaDirectory;
            bool directoryCreated = false;
            if(!string.IsNullOrWhiteSpace(mediaDirName))
            {
                if (!Directory.Exists(mediaDirName))
                {
                    Directory.CreateDirectory(mediaDirName);
                    directoryCreated = true;
                }
            }

            try
            {
                await GetMediaServiceInternal().DownloadMedias(sqlDB, pathToMediaDirectory, service, cancelToken, progress);
                sqlDB.Commit();
            }
            catch
            {
                if (directoryCreated)
                {
                    try
                    {
                        // This delete is not recursive, so it fails if files were already written.
                        // That failure is swallowed so the original exception is rethrown.
                        Directory.Delete(mediaDirName);
                    }
                    catch
                    {
                        //do not throw error
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Progress adapter that keeps a fractional running position in _initialStep. It scales
        /// each increment by StepSize and reports the truncated position along with the fixed
        /// total.
        /// </summary>
        private class SyncProgressReporter : IProgress<int>
        {
            Action<(int current, int total)> _syncProgress;
            double _initialStep;
            int _totalSteps;

            public SyncProgressReporter(int initialStep, int totalSteps, Action<(int, int)> syncProgress)
            {
                _initialStep = initialStep;
                _totalSteps = totalSteps;
                _syncProgress = syncProgress;
                StepSize = 1;
            }

            /// <summary>
            /// For example, at position 10 with StepSize 0.5, Report(3) moves to 11.5 and reports
            /// (11, total). The fraction is kept for the next call.
            /// </summary>
            public void Report(int stepIncrement)
            {
                Add(ref _initialStep, (stepIncrement) * StepSize);
                _syncProgress?.Invoke(((int)_initialStep, _totalSteps));
            }

            /// <summary>
            /// Reports zero progress to the callback without changing the stored position.
            /// </summary>
            public void Reset()
            {
                _syncProgress?.Invoke((0, _totalSteps));
            }

            public double StepSize { get; set; }

            int _lastCurent = 0;
            /// <summary>
            /// Turns absolute progress values into increments from the previous value. With
            /// _lastCurent 4, input 10 and StepSize 2, it adds (int)(6 * 2) = 12. The cast
            /// truncates each scaled increment, so fractions are lost here, unlike in Report.
            /// </summary>
            public void SyncProgressActionWrapper((int curent, int total) inputParam)
            {
                Add(ref _initialStep, (int)((inputParam.curent - _lastCurent) * StepSize));
                _syncProgress?.Invoke(((int)_initialStep, _totalSteps));
                _lastCurent = inputParam.curent;
            }
            /// <summary>
            /// Call this before feeding a new sequence of absolute values. Otherwise the first
            /// value is measured from the last value of the old sequence.
            /// </summary>
            public void ResetSyncProgressActionWrapperState()
            {
                _lastCurent = 0;
            }

            /// <summary>
            /// Lock-free add for a double. It computes the sum from the last value seen and stores
            /// it only if the field still holds that value. If not, CompareExchange returns the
            /// newer value and the loop retries with it. Returns the value stored.
            /// </summary>
            public static double Add(ref double location1, double value)
            {
                double newCurrentValue = location1; // non-volatile read, so may be stale
                while (true)
                {
                    double currentOriginalValue = newCurrentValue;
                    double newValue = unchecked(currentOriginalValue + value);
                    newCurrentValue = System.Threading.Interlocked.CompareExchange(ref location1, newValue, currentOriginalValue);
                    if (newCurrentValue == currentOriginalValue)
                        return newValue;
                }
            }
        }
    }
}
