using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading;

using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Diagnostics;
using Sync.JALTALOR.FTMCloud.Model.JsonProperty;

using CloudResult = global::FTM.Shared.Result;
using FileUtils = global::FTM.Shared.FileUtils;


namespace Sync.JALTALOR.CloudServices
{
	/// <summary>
	/// A single server sync job. Its lifetime runs from Create until Commit, BeginCommit or Cancel
	/// stops it. Until then a one-shot timer keeps sending keep-alive calls, and the job id stays
	/// registered through FileUtils so crash recovery can find it.
	/// </summary>
	public class FtmJobService : IJobService, IDisposable, IAsyncDisposable
	{
		#region Construction

		public FtmJobService(JobCreationResponse jobCreationResponse, 
							 Action<IJobService, string> onStopJob, 
							 string lastForkId, 
							 bool isMediaJob, 
							 bool noDelayBeforeFirstGetResult = false)
		{
			_jobApi = new JobApi(null);
			_jobCreationResponse = jobCreationResponse;
			_onStopJob = onStopJob;
			_jobIsStopped = false;
			_lastForkId = lastForkId;
			IsMediaJob = isMediaJob;
			_noDelayBeforeFirstGetResult = noDelayBeforeFirstGetResult;

			// Timer to send regular ContinueJob command
			_continueJobTimer = new Timer(TimerCallback, null, ContinueJobUpdateTimeMs, Timeout.Infinite);
			_cancelContinueJob = new CancellationTokenSource();
		}

		/// <summary>
		/// returns Job creation response
		/// </summary>
		public JobCreationResponse JobCreationResponse => _jobCreationResponse;
		
		public bool IsMediaJob { get; }

		/// <summary>
		/// Start sync job for reading
		/// </summary>
		/// <param name="documentId"></param>
		/// <param name="onStopJob"></param>
		/// <param name="lastForkId">forkId from the last version that was read by last job. This forkId used to merge with latest version</param>
		/// <param name="isMedia">true if is media synch</param>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		public static async Task<FtmJobService> Create(string documentId,
													   Action<IJobService, string> onStopJob,
													   string lastForkId,
													   bool isMedia = false,
													   CancellationToken cancelToken = new CancellationToken())
		{
			var jobApi = new JobsApi(null);
			// A read job asks for lock _1 and a media job for lock _3. The writing overload below
			// uses _2.
			var jobCreationRequest = new JobCreationRequest(documentId, lastForkId, isMedia ? JobCreationRequest.LockEnum._3
																						   : JobCreationRequest.LockEnum._1, null, null);
			var jobCreationResponse = await jobApi.CreateSyncJobAsync(jobCreationRequest, cancelToken);
			// The job id is recorded right after creation and before anything else can fail, so
			// CancelFailedJobs or CommitFailedMediaJobs can clean it up after a crash.
			FileUtils.SetJobID(jobCreationResponse?.JobId, isMedia, true);
			return new FtmJobService(jobCreationResponse, onStopJob, lastForkId, isMedia);
		}

		/// <summary>
		/// start sync job for writing
		/// </summary>
		/// <param name="documentId"></param>
		/// <param name="onStopJob"></param>
		/// <param name="isMedia"></param>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		public static async Task<FtmJobService> Create(string documentId,
													   Action<IJobService, string> onStopJob,
													   bool isMedia = false,
													   CancellationToken cancelToken = new CancellationToken())
		{
			var jobApi = new JobsApi(null);
			var jobCreationRequest = new JobCreationRequest(documentId, null, isMedia ? JobCreationRequest.LockEnum._3
																					  : JobCreationRequest.LockEnum._2, null, null);
			var jobCreationResponse = await jobApi.CreateSyncJobAsync(jobCreationRequest, cancelToken);
			FileUtils.SetJobID(jobCreationResponse?.JobId, isMedia, true);
			// Write jobs skip the initial wait before the first status poll in Commit, while read
			// jobs wait 2500 ms.
			return new FtmJobService(jobCreationResponse, onStopJob, null, isMedia, noDelayBeforeFirstGetResult: true);
		}

		/// <summary>
		/// This method should be called upon application startup, in order to cancel failed jobs, in case on app termination crashes that
		/// prevent jobs from finishing or being canceled properly.
		/// </summary>
		/// <param name="jobsIDs">list of failed jobs</param>
		/// <param name="cancelToken"></param>
		/// <returns>list of jobs that were canceled successfully</returns>
		public static async Task<List<string>> CancelFailedJobs(List<string> jobsIDs, CancellationToken cancelToken = new CancellationToken())
		{
			List<string> listRet = new List<string>();
			if (jobsIDs == null) return listRet;
			foreach (var jobID in jobsIDs)
			{
				var jobApi = new JobApi(null);
				var jCreationResp = new JobCreationResponse(jobID);
				try
				{
					bool jobApplied = false;
					try
					{
						var jobStatus = await jobApi.GetJobStatusAsync(jCreationResp.JobId, null, cancelToken);
						// A job that is already applying or completed must not be cancelled. Any
						// error while reading the status falls back to attempting the cancel.
						if (jobStatus?.Status == JobStatusResponse.StatusEnum.Completed || jobStatus?.Status == JobStatusResponse.StatusEnum.Applying)
							jobApplied = true;
					}
					catch
					{
						jobApplied = false;
					}

					if (!jobApplied)
					{
						await jobApi.CancelSyncJobAsync(jCreationResp.JobId, cancellationToken: cancelToken);
					}
					// The id is reported as handled so the caller can stop tracking it. Any
					// HttpApiException also counts as handled, while other exceptions leave the id
					// for a later attempt.
					listRet.Add(jobID);
					// Cancellation is checked only after a job has been handled, so ids that were
					// already processed are still returned.
					if (cancelToken.IsCancellationRequested)
					{
						return listRet;
					}
				}
				catch (Exception e)
				{
					// 400 errors should be ignored as this is a standard return when the job is complete, other errors are
					// not reported due to investigation that showed are no issue
					if (e is HttpApiException)
					{
						listRet.Add(jobID);
					}
				}
			}
			return listRet;
		}

		/// <summary>
		/// This method should be called upon application startup, in order to commit failed media jobs, in case on app termination crashes that
		/// prevent media jobs from finishing or being commit properly. (It is called usually before next call for media commit.
		/// Thus it can slow     down interface for a couple seconds on first synch media operation.)
		/// </summary>
		/// <param name="jobsIDs">list of failed media jobs</param>
		/// <param name="cancelToken"></param>
		/// <returns>list of jobs that were committed successfully</returns>
		public static async Task<ICollection<string>> CommitFailedMediaJobs(IEnumerable<string> jobsIDs, CancellationToken cancelToken = new CancellationToken())
		{
			List<string> listRet = new List<string>();
			if (jobsIDs == null) return listRet;
			foreach (var jobId in jobsIDs)
			{
				var jobApi = new JobApi(null);
				var jCreationResp = new JobCreationResponse(jobId);
				try
				{
					bool jobApplied = false;
					try
					{
						var jobStatus = await jobApi.GetJobStatusAsync(jCreationResp.JobId, cancellationToken: cancelToken);
						if (jobStatus?.Status == JobStatusResponse.StatusEnum.Completed || jobStatus?.Status == JobStatusResponse.StatusEnum.Applying)
							jobApplied = true;
					}
					catch
					{
						jobApplied = false;
					}
					
					if (!jobApplied)
					{
						// An interrupted media job is committed rather than cancelled, so media
						// already uploaded is kept. A response without a version is resolved by
						// polling.
						var commitRes = await jobApi.CommitSyncJobAsync(jCreationResp.JobId, cancellationToken: cancelToken);
						if (commitRes?.Version == null)
							await WaitCommitResultByRequestingStatus(jobApi, jCreationResp.JobId, true, (int)MediaCommitCheckDelay.TotalMilliseconds, cancelToken);
					}

					listRet.Add(jobId);
					if (cancelToken.IsCancellationRequested)
					{
						return listRet;
					}
				}
				catch (Exception e)
				{
					// 400 errors should be ignored as this is a standard return when the job is complete, other errors are
					// not reported due to investigation that showed are no issue
					if (e is HttpApiException)
					{
						listRet.Add(jobId);
					}
				}
			}
			return listRet;
		}

		#endregion Construction

		#region IJobService

		/// <summary>
		/// returns job id
		/// </summary>
		public string Id => _jobCreationResponse.JobId;

		/// <summary>
		/// returns 'allowMedia' parameter 
		/// </summary>
		public bool? AllowMedia => _jobCreationResponse.AllowMedia;

		/// <summary>
		/// it is a good practice to close job at the end without committing (for example if you don't want to commit on exit)
		/// </summary>
		/// <returns></returns>
		public async Task Cancel(CancellationToken cancelToken = default)
		{
			if (_disposedValue)
			{
				throw new ObjectDisposedException(nameof(FtmJobService));
			}
			if (_jobIsStopped)
			{
				return;
			}

			cancelToken.ThrowIfCancellationRequested();

			// No token is passed here, so once the request starts it is not interrupted by the
			// caller's cancellation.
			var jobCancelResponse = await _jobApi.CancelSyncJobAsync(_jobCreationResponse.JobId);

			_cancelContinueJob.Cancel();
			_cancelContinueJob.Dispose();
			_continueJobTimer.Dispose();
			_continueJobTimer = null;
			// The local registry entry is removed before the response is checked, so even a
			// response without this job leaves the job stopped and unregistered.
			FileUtils.RemoveJobID(Id, IsMediaJob, true);

			_jobIsStopped = true;			
			
			try
			{
				// The stop callback gets a null version because nothing was committed. Its
				// exceptions are swallowed so the response check below still runs.
				_onStopJob?.Invoke(this, null);
			}
			catch { }

			// The exception is thrown only after all local state is released, so a later Dispose
			// does not try to cancel again.
			if (jobCancelResponse.Jobs == null || jobCancelResponse.Jobs.FindIndex(jobCancResp => jobCancResp.JobId == Id) == -1)
			{
				throw new ApplicationException("response doesn't contain requested job id");
			}
		}

		/// <summary>
		/// It is a good practice to commit document if operation succeed. When the commit operation is durating user should not
		/// be able to execute another sync operations on the document.
		/// </summary>
		/// <returns></returns>
		public async Task<JobResult> Commit(CancellationToken cancelToken = default)
		{
			if (_disposedValue)
			{
				throw new ObjectDisposedException(nameof(FtmJobService));
			}
			if (_jobIsStopped)
			{
				// A stopped job returns the version and fork from its last commit instead of
				// committing again. Both are null if the job stopped without committing.
				return new JobResult(_lastComittedVersion, _lastForkId);
			}

			cancelToken.ThrowIfCancellationRequested();

			JobChangeStatusResponse jobStatResp = null;

			try
			{
				jobStatResp = await _jobApi.CommitSyncJobAsync(_jobCreationResponse.JobId);
				FileUtils.RemoveJobID(Id, IsMediaJob, true);
			}
			catch (HttpServiceException e) when (e.IsCantConnectToServerError())
		    {
			    throw;
		    }
			catch (HttpApiException e) when (e.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
			{
				FileUtils.RemoveJobID(Id, IsMediaJob, true);
				_jobIsStopped = true;
				throw;
			}
			catch (Exception)
			{}

			
			// Keep-alives stop before polling because the commit request has already been sent for
			// this job.
			_cancelContinueJob.Cancel();
			_cancelContinueJob.Dispose();
			_continueJobTimer.Dispose();
			_continueJobTimer = null;

			// if the response was not successful - rechecking job status with growing delay until the job is applied
			if (jobStatResp?.Version == null)
			{
				// Media jobs wait 1 s before the first status poll, write jobs poll at once, and
				// other jobs wait 2500 ms.
				var jobStatusRequestMs = IsMediaJob ? (int)MediaCommitCheckDelay.TotalMilliseconds : (_noDelayBeforeFirstGetResult ? 0 : 2500);
				jobStatResp = await WaitCommitResultByRequestingStatus(_jobApi, _jobCreationResponse.JobId, IsMediaJob, jobStatusRequestMs, cancelToken);
			}

			_jobIsStopped = true;

			_lastComittedVersion = jobStatResp.Version;
			_lastForkId = jobStatResp.ForkId;

			try
			{
				// This callback gets the newly committed version, because the fields are
				// updated before it runs.
				_onStopJob?.Invoke(this, _lastComittedVersion);
			}
			catch { }

			return new JobResult(_lastComittedVersion, _lastForkId);
		}

		/// <summary>
		/// Sends the commit without waiting for the result and returns the job id so the outcome
		/// can be polled later. It returns null if the job was already stopped.
		/// </summary>
		public async Task<string> BeginCommit(CancellationToken cancelToken = default)
		{
			if (_disposedValue)
			{
				throw new ObjectDisposedException(nameof(FtmJobService));
			}
			if (_jobIsStopped)
			{
				return null;
			}
			cancelToken.ThrowIfCancellationRequested();

			try
			{
				await _jobApi.CommitSyncJobAsync(_jobCreationResponse.JobId);
				FileUtils.RemoveJobID(Id, IsMediaJob, true);
			}
			catch (HttpServiceException e) when (e.IsCantConnectToServerError())
			{
				throw;
			}
			catch (HttpApiException e) when (e.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
			{
				FileUtils.RemoveJobID(Id, IsMediaJob, true);
				_jobIsStopped = true;
				throw;
			}
			catch (Exception)
			{ }

			_cancelContinueJob.Cancel();
			_cancelContinueJob.Dispose();
			_continueJobTimer.Dispose();
			_continueJobTimer = null;

			_jobIsStopped = true;
			_onStopJob?.Invoke(this, null);

			return _jobCreationResponse.JobId;
		}

		/// <summary>
		/// Get job status from server
		/// </summary>
		/// <returns></returns>
		public async Task<JobStatusResponse> GetStatus(CancellationToken cancelToken = default)
		{
			if (_disposedValue)
			{
				throw new ObjectDisposedException(nameof(FtmJobService));
			}

			return await _jobApi.GetJobStatusAsync(_jobCreationResponse.JobId, null, cancelToken);
		}

		/// <summary>
		/// Request server to keep alive documet with op-ed job
		/// </summary>
		/// <returns></returns>
		public async Task KeepAlive(CancellationToken cancelToken = default)
		{
			if (_disposedValue)
			{
				throw new ObjectDisposedException(nameof(FtmJobService));
			}

			await _jobApi.ContinueJobAsync(_jobCreationResponse.JobId, null, cancelToken);
		}

		#endregion IJobService

		#region IDisposable Support
		private bool _disposedValue;

		protected virtual Task Dispose(bool disposing)
		{
			Task cancelTask = null;
			if (!_disposedValue)
			{
				// Disposing a job that is still running cancels it on the server. A job already
				// committed or cancelled is only marked disposed.
				if (disposing && !_jobIsStopped)
				{
					cancelTask = Cancel();
				}

				// The flag is set synchronously while Cancel is still running. Cancel checked the
				// flag before its first await, so it can complete.
				_disposedValue = true;
			}
			return cancelTask ?? Task.CompletedTask;
		}

		// This code added to correctly implement the disposable pattern.
		public void Dispose()
		{
			// This blocks until the server cancel finishes, and any failure surfaces wrapped in an
			// AggregateException.
			Dispose(disposing: true).Wait();
		}

		public Task DisposeAsync()
		{
			return Dispose(disposing: true);
		}
		#endregion

		/// <summary>
		/// This method is special for continue job request. It implement some timer logic and will ignore some errors.
		/// </summary>
		/// <param name="state"></param>
		public void TimerCallback(object state)
		{
			if (_jobIsStopped)
				return;

			if (_cancelContinueJob.IsCancellationRequested)
				return;

			try
			{
				// The timer is re-armed from the continuation. After success it fires again in 60
				// s. After a failure that was not a cancellation it fires in 6 s, within the
				// server's allowed window. After a cancellation it is not re-armed.
				KeepAlive(_cancelContinueJob.Token).ContinueWith(t => 
				{ 
					if(t.Status == TaskStatus.RanToCompletion)
					{
						// The null-conditional guards against the timer being disposed by Commit
						// or Cancel while the keep-alive call was in flight.
						_continueJobTimer?.Change(ContinueJobUpdateTimeMs, Timeout.Infinite);
					}
					else if(t.Status != TaskStatus.Canceled)
					{
						// Not success and not canceled
						// reschedule after 6 sec (15 second allowed by server)
						_continueJobTimer?.Change((int)TimeSpan.FromSeconds(6).TotalMilliseconds, Timeout.Infinite);
					}
				});
			}
			catch { }
		}

		static async Task<JobChangeStatusResponse> WaitCommitResultByRequestingStatus(IJobApi jobApi, string jobId, bool isMediaJob, int initDelay, CancellationToken cancelToken = default)
		{
			int msSecWait = initDelay;
			JobStatusResponse jobStatus;
			while (true)
			{
				// The delay grows as initDelay, then doubling while under 5000. For example 1000,
				// 2000, 4000, 8000 ms and then stays at 8000. A zero start polls at once, then
				// 2500, 5000 ms.
				if (msSecWait > 0) await Task.Delay(msSecWait, cancelToken);

				if (msSecWait == 0) msSecWait = 2500;
                else if (msSecWait < 5000) msSecWait = msSecWait * 2;

				try
				{
					jobStatus = await jobApi.GetJobStatusAsync(jobId, null, cancelToken);
				}
				catch (HttpServiceException)
				{
					// Connection and server errors are retried with the next delay. Client errors
					// propagate.
					continue;
				}
				catch (HttpApiException e) when(e.IsServerError())
				{
					continue;
				}


				// Polling continues while the job is Applying. Any other status ends the loop.
				if (jobStatus.Status != JobStatusResponse.StatusEnum.Applying)
				{
					if (jobStatus.Status == JobStatusResponse.StatusEnum.Inprogress)
					{
						// Still in progress, cancel job and return its commit data
						try
						{
							// A job still InProgress was never applied. It is cancelled, and the
							// last commit data it reports is returned.
							await jobApi.CancelSyncJobAsync(jobId, null, cancelToken);
							FileUtils.RemoveJobID(jobId, isMediaJob, true);
						}
						catch (Exception e) when ( e is HttpApiException || e is HttpServiceException)
						{
							continue;
						}
						return new JobChangeStatusResponse(jobStatus.CommitVersion, jobStatus.CommitForkId);

					}
					else break;
				}
			}

			// Any status other than Completed ends up thrown here as a 400 HttpApiException
			// carrying the server's detail.
			if(jobStatus.Status == JobStatusResponse.StatusEnum.Error)
			    throw new HttpApiException(400, "Error calling GetJobStatusAsync", jobStatus.CommitError);

			if (jobStatus.Status != JobStatusResponse.StatusEnum.Completed)
			    throw new HttpApiException(400, "Error calling GetJobStatusAsync", $"Unknown status: {jobStatus.Status} ({jobStatus.ToString()})");

			return new JobChangeStatusResponse(jobStatus.CommitVersion, jobStatus.CommitForkId);
		}

		/// <summary>
		/// This function can be used on Cloud job complete error.
		/// The main idea of this function is just to request server to record current tree sqlite DB error as a cloud log file.
		/// It can signalized developers about the error directly.
		/// </summary>
		public static Task SendErrorLog(string jobId,
										long? sqlError = null,
										string message = null,
										string stackTrace = null,
									    CancellationToken cancellationToken = default)
		{
			var jobApi = new JobApi(null);
			// This creates its own API client, so a log can be sent for a job id without an
			// FtmJobService instance.
			return jobApi.SubmitJobsLogAsync(jobId, new JobSubmitLogRequest(message, sqlError, stackTrace), cancellationToken);
		}

		IJobApi _jobApi;
		JobCreationResponse _jobCreationResponse;

		Action<IJobService, string> _onStopJob;
		bool _jobIsStopped;
		string _lastComittedVersion = null; //if job was stopped, we store last good version
		string _lastForkId;

		/// <summary>
		/// Every 60 s a keep-alive is sent. The 6 s retry interval after a failed keep-alive is
		/// chosen to fit within a 15 s server limit.
		/// </summary>
		const int ContinueJobUpdateTimeMs = 60000; // Every minute we must signalize about staying alive for job (docs say something about 15 sec timeout)
		static readonly TimeSpan MediaCommitCheckDelay = TimeSpan.FromSeconds(1); //time between job commit and commit result check for media jobs (for tree's job status will be  checked with double time)
		volatile Timer _continueJobTimer;
		CancellationTokenSource _cancelContinueJob;
		bool _noDelayBeforeFirstGetResult;
	}
}
