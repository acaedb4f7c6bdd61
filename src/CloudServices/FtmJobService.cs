/*
 * Wraps one server-side sync job. The static factories ask the job API to create a job with a lock
 * kind, record its id through FileUtils, and return an instance. Each instance starts a one-shot
 * timer that sends a keep-alive request every minute until the job stops. Commit, BeginCommit and
 * Cancel each end the job: they tear down the timer and its cancellation source, set the stopped
 * flag and invoke the stop callback. Commit polls the job status when the commit reply has no
 * version. Static helpers settle leftover jobs by id and turn exceptions into reason strings,
 * which are used for cancel requests and stored job errors.
 */
using Microsoft.Practices.CompositeUI.Utility;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DF.DataObjectProvider;
using FTM.Shared;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Job handling class
    /// </summary>
    public class FtmJobService : Services.IJobService
    {
        /// <summary>
        /// Null for the two Create factories; only the read-only factory stores the document id
        /// here, and it is passed as syncId on every job API call.
        /// </summary>
        private string _syncId;
        private IJobApi _jobApi; 
        private JobCreationResponse _jobCreationResponse;
        /// <summary>
        /// Invoked once the job stops, with the committed version from Commit and null from Cancel
        /// and BeginCommit.
        /// </summary>
        private Action<Services.IJobService, string> _onStopJob;
        /// <summary>
        /// Set by Cancel, Commit and BeginCommit. Once set, those methods return early and
        /// TimerCallback sends no more keep-alives.
        /// </summary>
        private bool _jobIsStopped;
        /// <summary>
        /// Filled by Commit, so a repeated Commit returns the same result without calling the
        /// server.
        /// </summary>
        private string _lastComittedVersion;
        private string _lastForkId;
        /// <summary>
        /// Delay between keep-alive requests after a successful one: 60 × 1000 = 60000 ms.
        /// </summary>
        private const int ContinueJobUpdateTimeMs = 60 * 1000; // 1 min;
        /// <summary>
        /// Set to null when the job stops; the continuation in TimerCallback reschedules it through
        /// a null-conditional call.
        /// </summary>
        private volatile Timer _continueJobTimer;
        /// <summary>
        /// Supplies the token for keep-alive requests; whichever method stops the job cancels and
        /// disposes it.
        /// </summary>
        private CancellationTokenSource _cancelContinueJob;

        /// <summary>
        /// When true, Commit polls the status at once instead of waiting 2500 ms first; the
        /// exclusive-lock and read-only factories set it.
        /// </summary>
        private bool _noDelayBeforeFirstGetResult;

        /// <summary>
        /// Consctructor for Cloud Job
        /// </summary>
        public FtmJobService(JobCreationResponse jobCreationResponse, Action<Services.IJobService, string> onStopJob, string lastForkId, bool isMediaJob, bool noDelayBeforeFirstGetResult = false)
            : this(null, jobCreationResponse, onStopJob, lastForkId, isMediaJob, noDelayBeforeFirstGetResult)
        {
        }

         /// <summary>
        /// Consctructor for Cloud Job
        /// </summary>
        public FtmJobService(string syncId, JobCreationResponse jobCreationResponse, Action<Services.IJobService, string> onStopJob, string lastForkId, bool isMediaJob, bool noDelayBeforeFirstGetResult = false)
        {
            _syncId = syncId;
            _jobApi = new JobApi(); 
            _jobCreationResponse = jobCreationResponse;
            _onStopJob = onStopJob;
            _jobIsStopped = false;
            _lastForkId = lastForkId;
            IsMediaJob = isMediaJob;
            _noDelayBeforeFirstGetResult = noDelayBeforeFirstGetResult;
            // Period -1 makes the timer fire once after one minute; TimerCallback re-arms it after
            // each keep-alive.
            _continueJobTimer = new Timer(TimerCallback, null, ContinueJobUpdateTimeMs, -1);
            _cancelContinueJob = new CancellationTokenSource();
        }

        public JobCreationResponse JobCreationResponse => _jobCreationResponse;

        public bool IsMediaJob { get; }

        /// <summary>
        /// Create job instance for submission
        /// </summary>
        /// <param name="documentId">document id</param>
        /// <param name="onStopJob">cloud job stop handling (when error occured)</param>
        /// <param name="cancelToken">cancellation token</param>
        /// <returns>job instance</returns>
        public static async Task<FtmJobService> Create(string documentId, Action<IJobService, string> onStopJob, string lastForkId, bool isMedia = false, CancellationToken cancelToken = default(CancellationToken))
        {
            var api = new JobsApi();
            // Carries the last fork id; non-media jobs take the Sync lock here, media jobs the
            // Media lock.
            var parameters = new JobCreationRequest(syncId: documentId, forkId: lastForkId, _lock: isMedia ? JobCreationRequest.LockEnum.Media : JobCreationRequest.LockEnum.Sync);
            JobCreationResponse jobCreationResponse = await api.CreateSyncJobAsync(parameters, cancelToken);
            // The id recorded here is removed again with RemoveJobID by Cancel, Commit or
            // BeginCommit.
            FileUtils.SetJobID(jobCreationResponse?.JobId, isMedia, true);
            return new FtmJobService(jobCreationResponse, onStopJob, lastForkId, isMedia);
        }

        /// <summary>
        /// Create job instance for submission
        /// </summary>
        /// <param name="documentId">document id</param>
        /// <param name="onStopJob">cloud job stop handling (when error occured)</param>
        /// <param name="cancelToken">cancellation token</param>
        /// <returns>job instance</returns>
        public static async Task<FtmJobService> Create(string documentId, Action<IJobService, string> onStopJob, bool isMedia = false, CancellationToken cancelToken = default(CancellationToken))
        {
            var api = new JobsApi();
            // No fork id is sent, and non-media jobs take the Exclusive lock instead of Sync.
            var parameters = new JobCreationRequest(syncId: documentId, _lock: isMedia ? JobCreationRequest.LockEnum.Media : JobCreationRequest.LockEnum.Exclusive);
            JobCreationResponse jobCreationResponse = await api.CreateSyncJobAsync(parameters, cancelToken);
            FileUtils.SetJobID(jobCreationResponse?.JobId, isMedia, true);
            // Passes true for noDelayBeforeFirstGetResult, so a commit result from this job is
            // polled without an initial wait.
            return new FtmJobService(jobCreationResponse, onStopJob, null, isMedia, true);
        }
        /// <summary>
        /// Creates a job with the Readonly lock and no stop callback; it keeps the document id as
        /// syncId and is never a media job.
        /// </summary>
        public static async Task<FtmJobService> CreateReadonlySharedTreeJob(string documentId, CancellationToken cancelToken = default(CancellationToken))
        {
            var api = new JobsApi();
            var parameters = new JobCreationRequest(syncId: documentId, _lock: JobCreationRequest.LockEnum.Readonly);
            JobCreationResponse jobCreationResponse = await api.CreateSyncJobAsync(parameters, cancelToken);
            FileUtils.SetJobID(jobCreationResponse?.JobId, false, true);
            return new FtmJobService(documentId, jobCreationResponse, null, null, false, true);
        }

        /// <summary>
        /// Settles leftover jobs given as (job id, cancel message) pairs. A job is cancelled with
        /// its message unless its status is Completed or Applying, and the returned list names
        /// every job that was handled.
        /// </summary>
        public static async Task<List<string>> CancelFailedJobs(List<(string jobId, string message)> jobsIDs, CancellationToken cancelToken = default(CancellationToken))
        {
            var listRet = new List<string>();
            // A null input gives an empty list rather than an exception.
            if (jobsIDs == null) return listRet;
            foreach ((string, string) jobID in jobsIDs)
            {
                var jobApi = new JobApi();
                var jCreationResp = new JobCreationResponse(jobId: jobID.Item1);
                try
                {
                    bool jobApplied = false;
                    try
                    {
                        JobStatusResponse jobStatusResponse = await jobApi.GetJobStatusAsync(jCreationResp.JobId, syncId: null, cancelToken);
                        // A job already Completed or Applying is not cancelled, but its id is
                        // still reported as handled.
                        if (jobStatusResponse?.Status == JobStatusResponse.StatusEnum.Completed ||
                            jobStatusResponse?.Status == JobStatusResponse.StatusEnum.Applying)
                            jobApplied = true;
                    }
                    catch 
                    {
                        // A failed status request counts as not applied, so a cancel is still
                        // attempted.
                        jobApplied = false;
                    }
                    if (!jobApplied)
                        await jobApi.CancelSyncJobAsync(jCreationResp.JobId,
                            syncId: null, jobID.Item2, cancelToken);
                    listRet.Add(jobID.Item1);
                    // Checked only after a job is fully handled, so the returned list holds
                    // exactly the ids settled so far.
                    if (cancelToken.IsCancellationRequested)
                        return listRet;
                }
                catch (Exception ex)
                {
                    // An HttpApiException from the cancel request still reports the id; any other
                    // exception leaves the id out of the result.
                    if (ex is HttpApiException)
                    {
                        listRet.Add(jobID.Item1);
                    }
                }
            }
            return listRet;
        }


        /// <summary>
        /// Same flow as CancelFailedJobs, but unapplied media jobs are committed instead of
        /// cancelled. A commit reply without a version is followed by status polling that starts
        /// with a one-second delay.
        /// </summary>
        public static async Task<ICollection<string>> CommitFailedMediaJobs(IEnumerable<string> jobsIDs, CancellationToken cancelToken = default(CancellationToken))
        {
            var listRet = new List<string>();
            if (jobsIDs == null) return listRet;
            foreach (string jobId in jobsIDs)
            {
                var jobApi = new JobApi();
                var jCreationResp = new JobCreationResponse(jobId: jobId);
                try
                {
                    bool jobApplied = false;
                    try
                    {
                        JobStatusResponse jobStatusResponse = await jobApi.GetJobStatusAsync(jCreationResp.JobId, syncId: null, cancelToken);
                        if (jobStatusResponse?.Status == JobStatusResponse.StatusEnum.Completed ||
                            jobStatusResponse?.Status == JobStatusResponse.StatusEnum.Applying)
                            jobApplied = true;
                    }
                    catch
                    {
                        jobApplied = false;
                    }
                    if (!jobApplied)
                    {
                        JobChangeStatusResponse result = await jobApi.CommitSyncJobAsync(jCreationResp.JobId,
                            syncId: null, cancelToken);
                        // A missing version means the commit has not finished yet. Polling
                        // failures such as an Error status throw HttpApiException, so the catch
                        // below still reports the id.
                        if (result?.Version == null)
                        {
                            await WaitCommitResultByRequestingStatus(jobApi, null, jCreationResp.JobId, true, (int)MediaCommitCheckDelay.TotalMilliseconds, cancelToken);
                        }
                    }
                    listRet.Add(jobId);
                    if (cancelToken.IsCancellationRequested)
                        return listRet;
                }
                catch (Exception ex)
                {
                    if (ex is HttpApiException)
                    {
                        listRet.Add(jobId);
                    }
                }
            }
            return listRet;
        }

        /// <summary>
        /// Job ID
        /// </summary>
        public string Id => _jobCreationResponse.JobId;

        public bool? AllowMedia => _jobCreationResponse.AllowMedia;

        /// <summary>
        /// Cancel the job. All changes will be rejected. Job resource will be destroyed on the server side.
        /// </summary>
        /// <param name="cancelToken">cancelletion token</param>
        public async Task Cancel(string cancelJobReason, CancellationToken cancelToken = default(CancellationToken))
        {
            // Cancel is also called from Dispose before _disposedValue is set there, so this check
            // passes on that path.
            if (_disposedValue) throw new ObjectDisposedException(nameof(FtmJobService));
            // A job that is already committed or cancelled is not cancelled again on the server.
            if (_jobIsStopped)
                return;
            cancelToken.ThrowIfCancellationRequested();
            
            JobCancelResponse response = await _jobApi.CancelSyncJobAsync(_jobCreationResponse.JobId, _syncId, cancelJobReason);
            // A failed Commit has already stopped keep-alive.
            if (_continueJobTimer != null) _cancelContinueJob.Cancel();
            _cancelContinueJob.Dispose();
            _continueJobTimer?.Dispose();
            _continueJobTimer = null;
            // Runs only after the server request succeeds; if the request throws, the job id stays
            // recorded and the job is not marked stopped.
            FileUtils.RemoveJobID(Id, IsMediaJob, true);
            _jobIsStopped = true;
            try
            {
                // Exceptions from the callback are swallowed so they cannot skip the reply check
                // below.
                _onStopJob?.Invoke(this, null);
            }
            catch { }
            // The job is already marked stopped here, so this exception does not undo the stop; a
            // reply that lacks this job's id is reported to the caller.
            if (response.Jobs is null ||                response.Jobs.FindIndex(jobCancResp => jobCancResp.JobId == Id) == -1)
                throw new ApplicationException("response doesn't contain requested job id");
        }

        /// <summary>
        /// Job results submission. Cloud job resource will be destroyed on the server side.
        /// </summary>
        /// <param name="cancelToken">cancelletion token</param>
        /// <returns>cloud changes title version</returns>
        public async Task<Services.Model.JobResult> Commit(CancellationToken cancelToken = default(CancellationToken))
        {
            if (_disposedValue) throw new ObjectDisposedException(nameof(FtmJobService));
            // A stopped job returns the version and fork id from the last successful Commit; these
            // are null if the job was cancelled.
            if (_jobIsStopped)
                return new Services.Model.JobResult(_lastComittedVersion, _lastForkId);

            cancelToken.ThrowIfCancellationRequested();
            JobChangeStatusResponse response = null;
            try
            {
                try
                {
                    response = await _jobApi.CommitSyncJobAsync(_jobCreationResponse.JobId, _syncId);
                }
                catch (Exception ex)
                {
                    // The reason is stored as an uncleaned job error, which Dispose reads later if
                    // the job never stops normally.
                    string reason = ExceptionToReason(ex, cancelToken);
                    FileUtils.SetUncleanedJobError(Id, IsMediaJob, reason, true);
                    throw;
                }
                // The job id is removed only after a successful commit request.
                FileUtils.RemoveJobID(Id, IsMediaJob, true);
            }
            catch (HttpServiceException ex) when (ex.IsCantConnectToServerError())
            {
                // A connection failure propagates before any teardown, so the timer keeps running
                // and the job stays active; all other exceptions are swallowed and fall through to
                // status polling with a null response.
                throw;
            }
            catch (Exception)
            {
            }
            
            _cancelContinueJob.Cancel();
            _cancelContinueJob.Dispose();
            // Dereferenced without a null check, so this relies on Commit running only once before
            // the job is stopped.
            _continueJobTimer.Dispose();
            _continueJobTimer = null;

            // Polling covers both a swallowed commit error (null response) and a commit that was
            // accepted but not yet finished.
            if (response?.Version == null)
            {
                // First wait before polling: 1000 ms for media jobs, 0 ms when
                // noDelayBeforeFirstGetResult is set, otherwise 2500 ms.
                var timeMS = IsMediaJob ? (int)MediaCommitCheckDelay.TotalMilliseconds : _noDelayBeforeFirstGetResult ? 0 : 2500;
                response = await WaitCommitResultByRequestingStatus(_jobApi, _syncId, _jobCreationResponse.JobId, IsMediaJob, timeMS, cancelToken);
            }

            // If polling throws, these fields are not set, the job is not marked stopped, and the
            // timer is already gone.
            _lastComittedVersion = response.Version;
            _lastForkId = response.ForkId;

            _jobIsStopped = true;
            try
            {
                _onStopJob?.Invoke(this, _lastComittedVersion);
            }
            catch { }

            return new Services.Model.JobResult(_lastComittedVersion, _lastForkId);
        }

        /// <summary>
        /// Sends the commit request without waiting for the result and returns the job id so the
        /// caller can poll later; returns null for an already stopped job.
        /// </summary>
        public async Task<string> BeginCommit(CancellationToken cancelToken = default(CancellationToken))
        {
            if (_disposedValue) throw new ObjectDisposedException(nameof(FtmJobService));
            if (_jobIsStopped)
                return null;

            cancelToken.ThrowIfCancellationRequested();
            try
            {
                await _jobApi.CommitSyncJobAsync(_jobCreationResponse.JobId, _syncId);
                FileUtils.RemoveJobID(Id, IsMediaJob, true);
            }
            catch (HttpServiceException ex) when (ex.IsCantConnectToServerError())
            {
                throw;
            }
            catch (HttpApiException ex) when (ex.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
            {
                // A size-limit error removes the id and marks the job stopped, which silences
                // TimerCallback, then rethrows without running the teardown or the callback below.
                FileUtils.RemoveJobID(Id, IsMediaJob, true);
                _jobIsStopped = true;
                throw;
            }
            catch (Exception)
            {
            }

            _cancelContinueJob.Cancel();
            _cancelContinueJob.Dispose();
            _continueJobTimer.Dispose();
            _continueJobTimer = null;

            _jobIsStopped = true;
            // Unlike Commit and Cancel, an exception from this callback reaches the caller.
            _onStopJob?.Invoke(this, null);

            return _jobCreationResponse.JobId;
        }

        /// <summary>
        /// Initial polling delay for media commits, used by Commit and CommitFailedMediaJobs.
        /// </summary>
        private static readonly TimeSpan MediaCommitCheckDelay = TimeSpan.FromSeconds(1);

        public async Task<JobStatusResponse> GetStatus(CancellationToken cancelToken = default(CancellationToken))
        {
            if (_disposedValue) throw new ObjectDisposedException(nameof(FtmJobService));
            return await _jobApi.GetJobStatusAsync(_jobCreationResponse.JobId, _syncId, cancelToken);
        }

        public async Task KeepAlive(CancellationToken cancelToken = default(CancellationToken))
        {
            if (_disposedValue) throw new ObjectDisposedException(nameof(FtmJobService));
            await _jobApi.ContinueJobAsync(_jobCreationResponse.JobId, _syncId, cancelToken);
        }
        #region IDisposable Support
        private bool _disposedValue = false;

        /// <summary>
        /// If the job never stopped, cancels it with the best reason available: the stored
        /// uncleaned error under the true flag, then under the false flag, then one built from the
        /// given exception.
        /// </summary>
        protected virtual Task Dispose(Exception exception, bool disposing)
        {
            Task disposeTask = null;
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (!_jobIsStopped)
                    {
                        string error = FileUtils.GetUncleanedJobError(Id, IsMediaJob, true);
                        if (error == null)
                            error = FileUtils.GetUncleanedJobError(Id, IsMediaJob, false);
                        // An empty stored error is treated like a missing one.
                        if (string.IsNullOrEmpty(error))
                            error = ExceptionToReason(exception);
                        // Cancel's synchronous start runs here before _disposedValue becomes true,
                        // so its disposed check does not throw.
                        disposeTask = Cancel(error);
                    }

                }
                _disposedValue = true;
            }
            // A second dispose, or one after the job stopped, returns a completed task.
            return disposeTask ?? Task.CompletedTask;
        }

        public void Dispose(Exception exception)
        {
            // Blocks until the cancel request finishes; a failure comes out wrapped in an
            // AggregateException.
            this.Dispose(exception, true).Wait();
        }

        public Task DisposeAsync(Exception exception)
        {
            return this.Dispose(exception, true);
        }
        #endregion

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot timer fires. It skips the request once
        /// the job stops or keep-alive is cancelled.
        /// </summary>
        public void TimerCallback(object state)
        {
            if (_jobIsStopped)
                return;
            if (_cancelContinueJob.IsCancellationRequested)
                return;

            try
            {
                KeepAlive(_cancelContinueJob.Token).ContinueWith((Task t) =>
                {
                    // Success re-arms for 60 s, a fault retries after 6000 ms, and cancellation
                    // leaves the timer unarmed.
                    if (t.Status == TaskStatus.RanToCompletion)
                        _continueJobTimer?.Change(ContinueJobUpdateTimeMs, -1);
                    else if (t.Status != TaskStatus.Canceled)
                        _continueJobTimer?.Change(6000, -1);
                });
            }
            catch { }
        }

        /// <summary>
        /// Polls the job status until the commit settles. The wait starts at initDelay and doubles
        /// while below 5000 ms: 1000 gives 1000, 2000, 4000, then 8000 each time after that; 0
        /// gives no wait, then 2500, then 5000 each time.
        /// </summary>
        private static async Task<JobChangeStatusResponse> WaitCommitResultByRequestingStatus(IJobApi jobApi, string syncId, string jobId, bool isMediaJob, int initDelay, CancellationToken cancelToken = default(CancellationToken))
        {
            var msSecWait = initDelay;
            JobStatusResponse statResult;
            while (true)
            {
                if(msSecWait > 0)
                    await Task.Delay(msSecWait, cancelToken);
                if (msSecWait == 0)
                    msSecWait = 2500;
                else if (msSecWait < 5000)
                    msSecWait = msSecWait * 2;

                try
                {
                    statResult = await jobApi.GetJobStatusAsync(jobId, syncId, cancelToken);
                }
                catch (HttpServiceException)
                {
                    continue;
                }
                catch (HttpApiException ex) when (ex.IsServerError())
                {
                    continue;
                }

                // Applying means the commit is still running, so polling continues.
                if (statResult.Status == JobStatusResponse.StatusEnum.Applying)
                    continue;
                // An Inprogress job is cancelled with the CloudError reason and its id removed.
                // The commit version and fork reported by the status are returned; a failed cancel
                // polls again.
                if (statResult.Status == JobStatusResponse.StatusEnum.Inprogress)
                {
                    try
                    {
                        await jobApi.CancelSyncJobAsync(jobId, syncId, CancelJobReason.CloudError.ToString(), cancelToken);
                        FileUtils.RemoveJobID(jobId, isMediaJob, true);
                    }
                    catch (Exception ex) when (ex is HttpApiException || ex is HttpServiceException)
                    {
                        continue;
                    }
                    return new JobChangeStatusResponse(statResult.CommitVersion, statResult.CommitForkId);
                }
                // Any status other than Applying or Inprogress ends polling and is handled below.
                break;
            }
            // An Error status becomes an HttpApiException with code 400 carrying the server's
            // commit error.
            if (statResult.Status == JobStatusResponse.StatusEnum.Error)
                throw new HttpApiException(400, "Error calling GetJobStatusAsync", statResult.CommitError);

            // Any remaining status other than Completed is reported as unknown, together with the
            // full status text.
            if (statResult.Status != JobStatusResponse.StatusEnum.Completed)
                throw new HttpApiException(400, "Error calling GetJobStatusAsync", $"Unknown status: {statResult.Status} ({statResult.ToString()})");

            return new JobChangeStatusResponse(statResult.CommitVersion, statResult.CommitForkId);
        }

        /// <summary>
        /// Sends an error report for a job through a fresh JobApi; the SQL error code, message and
        /// stack trace are all optional.
        /// </summary>
        public static Task SendErrorLog(string syncId, string jobId, long? sqlError = null, 
            string message = null, string stackTrace = null, CancellationToken cancellationToken = default)
        {
            var jobApi = new JobApi();
            return jobApi.SubmitJobsLogAsync(jobId, new JobSubmitLogRequest(message, sqlError, stackTrace), syncId, cancellationToken);
        }

        /// <summary>
        /// Builds a "Category:detail" reason string; an HttpApiException gives CloudError followed
        /// by its error code.
        /// </summary>
        public static string ExceptionToReason(Exception exception, CancellationToken userCancelToken = default(CancellationToken))
        {
            string reason;
            if (exception is HttpApiException httpApi)
                reason = $"{CancelJobReason.CloudError}:{httpApi.ErrorCode}";
            else if (exception is HttpServiceException httpService)
                reason = $"{CancelJobReason.NetworkError}:{httpService.GetErrorDescription()}";
            else if (exception is DataIsNotAvailableException ftmException)
            {
                // A SQLite cause yields SQLiteError with its error code; any other inner exception
                // yields FTMError with its message and type name, which are empty if there is no
                // inner exception.
                if (ftmException.InnerException is SQLiteException sqlException)
                    reason = $"{CancelJobReason.SQLiteError}:{sqlException.ErrorCode}";
                else
                    reason = $"{CancelJobReason.FTMError}:{ftmException.InnerException?.Message}:{ftmException.InnerException?.GetType().Name}";
            }
            else if (exception is OperationCanceledException cancelException)
            {
                // Only the caller's own token counts as a user cancel; Commit passes its token
                // here, while Dispose uses the default token.
                if (cancelException.CancellationToken == userCancelToken)
                    reason = $"{CancelJobReason.UserCanceled}";
                else
                    reason = $"{CancelJobReason.JobInterrupted}";
            }
            else if (exception is AggregateException aggregateException)
            {
                // Each inner exception is converted recursively and the results are joined with
                // ";".
                reason = string.Join(";", aggregateException.InnerExceptions?.Select((ex) => ExceptionToReason(ex, userCancelToken)));
            }
            else if (exception is SystemException systemException)
            {
                // Reached only after the OperationCanceledException branch, which must come first
                // because that type derives from SystemException. An HResult of 5 prints as
                // 0x00000005, followed by the Data entries.
                reason = $"{CancelJobReason.SystemError}:0x{systemException.HResult:X8}:{ToKeyValueString(systemException.Data)}";
            }
            else
                reason = $"{CancelJobReason.ErrorOther}:{exception?.Message}:{exception?.GetType().Name}";

            // A null exception matches no branch and yields ErrorOther followed by two empty
            // fields.
            return reason;
        }

        /// <summary>
        /// Formats dictionary entries as "k=v" joined by ", ", and returns null for a null or empty
        /// dictionary.
        /// </summary>
        static string ToKeyValueString(System.Collections.IDictionary dict)
        {
            if (dict == null || dict.Count == 0)
                return null;

            var dictionaryString = new StringBuilder();
            bool isFirst = true;

            foreach (var key in dict)
            {
                object k, v;
                if (key is System.Collections.DictionaryEntry entry)
                    (k, v) = (entry.Key, entry.Value);
                else
                {
                    // Items that are not DictionaryEntry, such as a KeyValuePair, are read by
                    // reflection; a missing Key or Value property prints as empty.
                    var kv = key.GetType();
                    var p_k = kv.GetProperty("Key");
                    var p_v = kv.GetProperty("Value");
                    k = p_k?.GetValue(key, null);
                    v = p_v?.GetValue(key, null);
                }
                
                if (!isFirst)
                    dictionaryString.Append(", ");

                dictionaryString.Append($"{k}={v}");
                isFirst = false;
            }

            return dictionaryString.ToString();
        }

        /// <summary>
        /// Produces the reason name followed by ":not provided".
        /// </summary>
        public string CancelJobReasonToString(CancelJobReason reason)
        {
            return  $"{reason}:not provided";
        }

    }
}
