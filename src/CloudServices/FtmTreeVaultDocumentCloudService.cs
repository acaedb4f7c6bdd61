/*
 * Synchronizes one document with a tree-vault back end by uploading journal changes and media
 * through jobs. Each job is keyed by a fork id read from the journal provider. An upload runs two
 * jobs in sequence, a data job and then a media job. Every media operation goes through the single
 * media service built in the constructor. When a job finishes, its version and fork id are written
 * back to the journal provider, cached values are reset and OnChanged is raised, so the next job
 * starts from the recorded fork.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Shared.Helpers;
using FTM.Shared.Interfaces;
using Library;
using Sync.Shared;
using Sync.Shared.CloudServices;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Utils.Threading;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Реализация сервиса синхронизации для FTM Staff на основе веб-сервера
    /// </summary>
    internal class FtmTreeVaultDocumentCloudService : FtmDocumentCloudService, ITreeVaultDocumentCloudService
    {
        /// <summary>
        /// Сервис для синхронизации медиафайлов
        /// </summary>
        private readonly FtmTreeVaultMediaCloudService _mediaSrv;


        /// <inheritdoc />
        public FtmTreeVaultDocumentCloudService(string documentId, ICallDispatcher eventDispatcher) : base(documentId, eventDispatcher)
        {
            // One media service is created per document id, and both GetMediaService overloads
            // return this same instance for the object's lifetime.
            _mediaSrv = new FtmTreeVaultMediaCloudService(documentId);
        }

        /// <inheritdoc />
        public override async Task<IJobService> StartJob(IJournalProvider journalProvider, bool isMediaJob, CancellationToken cancelToken = default(CancellationToken))
        {
            WriteToLog("FtmTreeVaultDocumentCloudService: StartJob  START");
            // With no provider, the empty Guid's string is used as the fork id. If the provider is
            // not an ITreeVaultJournalProvider, or its ForkId is null, the result is null and the
            // method returns null without creating a job.
            var forkId = journalProvider == null ? Guid.Empty.ToString() : (journalProvider as ITreeVaultJournalProvider)?.ForkId;
            WriteToLog($"FtmTreeVaultDocumentCloudService: StartJob forkId-{forkId}");

            if (forkId == null) return null;
            // OnJobFinished is passed as the completion callback, so the created job can report
            // back to this service when it ends.
            var jobSrv = await FtmJobService.Create(Id, OnJobFinished, forkId, isMediaJob, cancelToken);
            WriteToLog($"FtmTreeVaultDocumentCloudService: StartJob jobSrv.Id-{jobSrv.Id}  isMediaJob-{isMediaJob}");

            // The job id and its kind (data or media) are recorded through the base class before
            // the job is handed to the caller.
            RememberStartedJob(jobSrv.Id, isMediaJob);
            WriteToLog("FtmTreeVaultDocumentCloudService: StartJob FINISH");
            return jobSrv;
        }

        /// <inheritdoc />
        public override async Task<IDisposable> LockDocument(CancellationToken cancelToken = default(CancellationToken))
        {
            // Nothing is awaited or acquired in this class; the caller only gets a new
            // DelegateDisposableEntity to dispose as usual.
            return new DelegateDisposableEntity();
        }

        #region Overrides of FtmDocumentCloudService

        /// <summary>
        /// Stores the job's version and fork id as the initial merged state. The provider must
        /// implement ITreeVaultJournalProvider, because the result of the as-cast is used without a
        /// check.
        /// </summary>
        protected override void OnInitialJobFinishing(Services.Model.JobResult jobResult, IJournalProvider journalProvider)
        {
            WriteToLog("FtmTreeVaultDocumentCloudService: OnInitialJobFinishing  jobResult.Version-" + jobResult.Version);
            journalProvider.SetInitialMergedToCloudVersion(jobResult.Version);

            (journalProvider as ITreeVaultJournalProvider).SetInitialMergedToTreeVaultForkId(jobResult.ForkId);
            WriteToLog("FtmTreeVaultDocumentCloudService: OnInitialJobFinishing  jobResult.ForkId-" + jobResult.ForkId);
        }

        /// <inheritdoc />
        protected override IJournalProvider GetJournalProvider(IDatabaseManager databaseManager)
        {
            // Providers obtained here are the tree-vault kind, which is why the casts in StartJob
            // and the finishing handlers expect ITreeVaultJournalProvider.
            return databaseManager.GetTreeVaultJournalProvider();
        }

        /// <inheritdoc />
        protected override void OnJobFinishing(Services.Model.JobResult jobResult, IJournalProvider journalProvider)
        {
            WriteToLog("FtmTreeVaultDocumentCloudService: OnJobFinishing  jobResult.Version-" + jobResult.Version);
            // The next protected UploadChanges reads VersionMergedToCloud as the point to collect
            // changes from, and StartJob reads ForkId. Both are written before the caches are
            // reset and OnChanged fires, so listeners see the new values.
            journalProvider.VersionMergedToCloud = jobResult.Version;

            (journalProvider as ITreeVaultJournalProvider).ForkId = jobResult.ForkId;
            WriteToLog("FtmTreeVaultDocumentCloudService: OnJobFinishing  jobResult.ForkId-" + jobResult.ForkId);
            ResetCachedValues();

            OnChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion


        #region Implementation of IDocumentCloudService

        /// <inheritdoc />
        public override IMediaCloudService GetMediaService()
        {
            return GetMediaServiceInternal();
        }

        /// <summary>
        /// The explicit implementation returns the same instance, typed as
        /// ITreeVaultMediaCloudService for callers that use the tree-vault interface.
        /// </summary>
        ITreeVaultMediaCloudService ITreeVaultDocumentCloudService.GetMediaService()
        {
            return GetMediaServiceInternal();
        }


        private FtmTreeVaultMediaCloudService GetMediaServiceInternal()
        {
            return _mediaSrv;
        }


        protected override (int, int) CalculateInitialUploadMediasCount(IDatabaseManager databaseManager, string pathToMediaDirectory, bool includeMedia)
        {
            var mediaSrv = GetMediaServiceInternal();
            // Only SpecialDataImportant media are counted here, whatever includeMedia is.
            var mediaCount = mediaSrv.GetMediaFileCountToUpload(databaseManager, pathToMediaDirectory, MediaType.SpecialDataImportant);
            WriteToLog($"FtmTreeVaultDocumentCloudService: CalculateInitialUploadMediasCount  mediaCount-{mediaCount}");

            // A non-zero count gives the pair (120, count), for example 7 files give (120, 7);
            // zero files give (0, 0).
            return mediaCount != 0 ? (120, mediaCount) : (0, 0);
        }

        protected override Task InitialUploadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, IProgressNotificationTV progress = null, CancellationToken cancelToken = default)
        {
            WriteToLog($"FtmTreeVaultDocumentCloudService: InitialUploadMedias  pathToMediaDirectory-{pathToMediaDirectory}, job?.Id-{job?.Id}");
            // The initial upload sends only SpecialDataImportant media, into the job the caller
            // supplies.
            return GetMediaServiceInternal().UploadMedias(sqlDB, pathToMediaDirectory, job, MediaType.SpecialDataImportant, false, progress, cancelToken);
        }

        /// <inheritdoc />
        public override Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory, IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken))
        {
            WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges START");

            // The work runs on the thread pool, and cancelToken is also passed to Task.Run, so a
            // token cancelled before the work starts cancels the task without running it.
            return Task.Run(async () =>
            {
                WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges In Task");

                await UploadChanges(databaseManager, mediaDirectory,
                    async job =>
                    {
                        WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges Before Job Commit");
                        // The data job is committed first, and its result is applied to a freshly
                        // fetched journal provider through OnJobFinishing.
                        var jobRes = await job.Commit();
                        WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges After Job Commit jobRes - " +  jobRes.ToString());


                        var journalProvider = GetJournalProvider(databaseManager);
                        OnJobFinishing(jobRes, journalProvider);
                        WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges Job Commit Finish");
                    }, async job =>
                    {
                        WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges Before Media Job Commit");
                        // The media job result also goes through OnJobFinishing, so the version
                        // and fork id stored last come from the media job.
                        var jobRes = await job.Commit();
                        WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges Before Media Job Commit jobRes - " + jobRes.ToString());
                        var journalProvider = GetJournalProvider(databaseManager);
                        OnJobFinishing(jobRes, journalProvider);
                        WriteToLog("FtmTreeVaultDocumentCloudService: public UploadChanges Media Job Commit Finish");
                    }, progressNotification, cancelToken);
            }, cancelToken);
        }



        protected override async Task UploadChanges(
            IDatabaseManager databaseManager,
            string mediaDirectory,
            Func<IJobService, Task> finishJob,
            Func<IJobService, Task> finishMediaJob = null,
            IProgressNotificationTV progressUpload = null,
            CancellationToken cancelToken = default(CancellationToken),
            Action<IList<JournalRecord>> previewUploadedJournal = null)
        {
            WriteToLog("FtmTreeVaultDocumentCloudService: protected UploadChanges START");

            // The database is committed before the journal is read, so the change list below
            // reflects the committed state.
            databaseManager.Commit();

            var journalProvider = GetJournalProvider(databaseManager);

            // Collects journal changes after the last version merged to the cloud. If anything
            // later fails, the outer catch calls CollapseLastEmptyVersions on this same provider.
            var localChanges = journalProvider.ChangesItemsFromVersionAndStartNew(journalProvider.VersionMergedToCloud);
            WriteToLog(string.Format("FtmTreeVaultDocumentCloudService: protected UploadChanges localChanges.changes?.Any() != true - {0}", localChanges.changes?.Any() != true));
            // A null or empty change list returns here before any job starts, so nothing is
            // uploaded and no callback runs.
            if (localChanges.changes?.Any() != true) return;

            try
            {
                // The preview callback sees the exact list that will be sent, before any job
                // exists.
                previewUploadedJournal?.Invoke(localChanges.changes);

                var syncMediaSetting = string.Empty;
                // Media of every type are included only when a settings provider exists, the key
                // TreeVaultSyncMedia is present and its value equals "1". A value of "true" or a
                // missing key falls back to SpecialDataImportant.
                var includeMedia = (databaseManager.GetSettingsProvider()?.TryGetValue("TreeVaultSyncMedia", out syncMediaSetting) ?? false)
                                   && (syncMediaSetting?.Equals("1") ?? false);
                var treeVaultMediaType = includeMedia ? MediaType.All : MediaType.SpecialDataImportant;
                var needToDeleteAllMedia = NeedToDeleteAllMedia(databaseManager, localChanges.changes);

                WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges includeMedia-{includeMedia}, mediaType-{treeVaultMediaType}, needToDeleteAllMedia-{needToDeleteAllMedia}, mediaDirectory-{mediaDirectory}");


                // The items to process are computed once and split between the two jobs: the data
                // job syncs GetServiceOnly and the media job syncs GetNotServiceOnly. Without a
                // media directory, the empty default stays in place.
                var mediaItemsToProcess = new FtmTreeVaultMediaCloudService.MediaItemsToProcess();
                if (!needToDeleteAllMedia && !string.IsNullOrWhiteSpace(mediaDirectory))
                    mediaItemsToProcess = await GetMediaServiceInternal().GetItemsToProcess(databaseManager, localChanges.changes, mediaDirectory, treeVaultMediaType, cancelToken);

                // Accumulates across both jobs, so a failed first pass is not hidden by a
                // successful second pass.
                var allMediaUploaded = true;

                #region Синхронизация данных
                {
                    IJobService job = null;
                    // The caught exception is kept so DisposeAsync learns whether the job failed;
                    // it stays null on success.
                    Exception exc = null;
                    try
                    {
                        WriteToLog("FtmTreeVaultDocumentCloudService: protected UploadChanges before  StartJob(journalProvider, false, cancelToken)");
                        job = await StartJob(journalProvider, false, cancelToken);
                        WriteToLog("FtmTreeVaultDocumentCloudService: protected UploadChanges after  StartJob(journalProvider, false, cancelToken), job.Id-" + job.Id);

                        // Journal records are sent before any media work inside the same data job.
                        await SendJournalRecords(localChanges.changes, job, progressUpload, cancelToken);
                        WriteToLog("FtmTreeVaultDocumentCloudService: protected UploadChanges after  SendJournalRecords");

                        if (needToDeleteAllMedia)
                        {
                            WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges DeleteAllMediaContentFromServer");
                            await GetMediaServiceInternal().DeleteAllMediaContentFromServer(job, true, progressUpload, cancelToken);
                        }
                        else if (!string.IsNullOrWhiteSpace(mediaDirectory))
                        {
                            WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges if (!string.IsNullOrWhiteSpace(mediaDirectory)), mediaDirectory-{mediaDirectory}");
                            await GetMediaServiceInternal().SyncMedias(databaseManager, mediaItemsToProcess.GetServiceOnly(), job, mediaDirectory, progressUpload, cancelToken);
                            allMediaUploaded = allMediaUploaded && databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault;
                            WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges if (!string.IsNullOrWhiteSpace(mediaDirectory)),  allMediaUploaded-{allMediaUploaded}");
                        }

                        WriteToLog("FtmTreeVaultDocumentCloudService: protected UploadChanges before finishJob");
                        // finishJob commits this job before the media job starts. On the public
                        // path, that lets OnJobFinishing store the new fork id that the second
                        // StartJob reads.
                        await finishJob(job);
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                        throw;
                    }
                    finally
                    {
                        WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges finally job != null - {job != null}");

                        // The job is disposed whether or not it succeeded; the exception, if any,
                        // is passed in and then rethrown by the catch above.
                        if (job != null) await job.DisposeAsync(exc);
                    }
                }
                #endregion

                #region Синхронизация медиафайлов
                {
                    IJobService mediaJob = null;
                    Exception exc = null;
                    try
                    {
                        WriteToLog("FtmTreeVaultDocumentCloudService: protected UploadChanges Before Media StartJob ");
                        // The second job is started with isMediaJob set to true, from the same
                        // journal provider.
                        mediaJob = await StartJob(journalProvider, true, cancelToken);
                        WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges After Media StartJob - mediaJob.Id-{mediaJob.Id}, needToDeleteAllMedia-{needToDeleteAllMedia}");

                        if (needToDeleteAllMedia)
                        {
                            WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges DeleteAllMediaContentFromServer Media Job");
                            await GetMediaServiceInternal().DeleteAllMediaContentFromServer(mediaJob, false, progressUpload, cancelToken);
                        }
                        else if (!string.IsNullOrWhiteSpace(mediaDirectory))
                        {
                            WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges Media Job if (!string.IsNullOrWhiteSpace(mediaDirectory)), mediaDirectory-{mediaDirectory}");
                            await GetMediaServiceInternal().SyncMedias(databaseManager, mediaItemsToProcess.GetNotServiceOnly(), mediaJob, mediaDirectory, progressUpload, cancelToken);
                            // The flag written by SyncMedias is combined with the first pass's
                            // result. For example, first pass false and second pass true give
                            // false, and the stored flag is reset to false.
                            allMediaUploaded = allMediaUploaded && databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault;
                            if (!allMediaUploaded)
                                databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault = false;
                            WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges Media Job if (!string.IsNullOrWhiteSpace(mediaDirectory)),  allMediaUploaded-{allMediaUploaded}");
                        }

                        WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges before if (finishMediaJob != null) - {finishMediaJob != null}");
                        // finishMediaJob is optional; when it is null, the media job is only
                        // disposed and no commit callback runs.
                        if (finishMediaJob != null)
                            await finishMediaJob(mediaJob);
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                        throw;
                    }
                    finally
                    {
                        WriteToLog($"FtmTreeVaultDocumentCloudService: protected UploadChanges finally mediaJob != null - {mediaJob != null}");

                        if (mediaJob != null) await mediaJob.DisposeAsync(exc);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                WriteToLog("FtmTreeVaultDocumentCloudService: protected UploadChanges Exception - " + ex.ToString());
                // Any failure after the changes were read reaches here from either job, is logged,
                // and triggers CollapseLastEmptyVersions before being rethrown.
                journalProvider.CollapseLastEmptyVersions();
                throw;
            }
        }


        /// <summary>
        /// Проверка необходимости требовать удаления всех медиафайлов с сервера перед началом синхронизации  
        /// </summary>
        /// <returns>
        /// True - если надо и нужно удалить все медиафайлы с сервера перед заливкой новых; False - в противном случае 
        /// </returns>
        private bool NeedToDeleteAllMedia(IDatabaseManager databaseManager, List<JournalRecord> changes)
        {
            return false;
        }

        protected override async Task InitialDownloadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, bool? service, CancellationToken cancelToken, IProgressExtender progress = null)
        {
            WriteToLog($"FtmTreeVaultDocumentCloudService: InitialDownloadMedias   pathToMediaDirectory-{pathToMediaDirectory}, job?.ID-{job?.Id}, service-{service}");
            var mediaDirName = pathToMediaDirectory;

            // Tracks whether this call created the directory, so cleanup removes only a directory
            // it made itself.
            var directoryCreated = false;
            if (!string.IsNullOrWhiteSpace(mediaDirName) && !Directory.Exists(mediaDirName))
            {
                Directory.CreateDirectory(mediaDirName);
                directoryCreated = true;
            }

            try
            {
                WriteToLog($"FtmTreeVaultDocumentCloudService: InitialDownloadMedias  Before DownloadMedias  directoryCreated-{directoryCreated}");
                // The database is committed only after all downloads finish, so a failed download
                // leaves no commit from this method.
                await GetMediaServiceInternal().DownloadMedias(sqlDB, pathToMediaDirectory, service, cancelToken, progress);
                WriteToLog($"FtmTreeVaultDocumentCloudService: InitialDownloadMedias  After DownloadMedias");

                sqlDB.Commit();

                WriteToLog($"FtmTreeVaultDocumentCloudService: InitialDownloadMedias  After Commit");


            }
            catch (Exception ex)
            {
                WriteToLog("FtmTreeVaultDocumentCloudService: InitialDownloadMedias  Exception ex-" + ex.ToString());
                if (directoryCreated)
                    try { Directory.Delete(mediaDirName); }
                    catch { }
                throw;
            }
          
        }

        /// <summary>
        /// Keeps a running double position that starts at initialStep and reports it, truncated to
        /// int, together with a fixed total to the callback.
        /// </summary>
        private class SyncProgressReporter : IProgress<int>
        {
            private Action<(int current, int total)> _syncProgress;

            private int _lastCurent;

            /// <summary>
            /// The running position, changed only through Add so that concurrent reports do not
            /// lose increments.
            /// </summary>
            private double _initialStep;
            private readonly int _totalSteps;

            /// <summary>Initialize the progress reporter.</summary>
            public SyncProgressReporter(int initialStep, int totalSteps, Action<(int current, int total)> syncProgress)
            {
                _initialStep = initialStep;
                _totalSteps = totalSteps;
                _syncProgress = syncProgress;
                this.StepSize = 1d;
            }

            /// <summary>
            /// Scales the increment by StepSize. For example, start 10, StepSize 0.5 and Report(3)
            /// give 11.5, which is reported as (11, total).
            /// </summary>
            public void Report(int stepIncrement)
            {
                Add(ref _initialStep, stepIncrement * StepSize);
                _syncProgress?.Invoke(((int)_initialStep, _totalSteps));
            }

            public void Reset()
            {
                // Reports zero to the callback but leaves the running position unchanged, so the
                // next Report continues from the earlier value.
                _syncProgress?.Invoke((0, _totalSteps));
            }

            public double StepSize { get; set; }

            /// <summary>
            /// Turns an absolute progress value into a delta. With StepSize 1, a last value of 4
            /// and a current value of 7 add 3. Call ResetSyncProgressActionWrapperState before a
            /// new source that counts from zero; otherwise the first delta comes out negative.
            /// </summary>
            public void SyncProgressActionWrapper((int current, int total) inputParam)
            {
                Add(ref _initialStep, (int)(inputParam.current - _lastCurent * StepSize));
                _syncProgress?.Invoke(((int)_initialStep, _totalSteps));
                _lastCurent = inputParam.current;
            }

            public void ResetSyncProgressActionWrapperState()
            {
                _lastCurent = 0;
            }

            /// <summary>
            /// A compare-and-swap loop that adds to a double. It retries while another thread
            /// changed the value between the read and the exchange, and returns the value it
            /// stored.
            /// </summary>
            public static double Add(ref double location1, double value)
            {
                double newCurrentValue = location1; // non-volatile read, so may be stale
                while (true)
                {
                    double currentValue = newCurrentValue;
                    double newValue = currentValue + value;
                    newCurrentValue = Interlocked.CompareExchange(ref location1, newValue, currentValue);
                    if (newCurrentValue == currentValue)
                        return newValue;
                }
            }
        }

        #endregion
    }


}
