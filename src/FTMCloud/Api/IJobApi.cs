using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IJobApi
    {
        /// <summary>
        /// Revert uploaded changes for the sync job specified
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>JobCancelResponse</returns>
        System.Threading.Tasks.Task<JobCancelResponse> CancelSyncJobAsync(string jobID, string syncId = null, string errorCode = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Apply uploaded changes for the sync job specified. !!!In the Wait-state this operation is attempt to Restarting
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>JobCommitResponse</returns>
        System.Threading.Tasks.Task<JobChangeStatusResponse> CommitSyncJobAsync(string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Continue job/Ignore wait-state
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ContinueJobAsync(string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the job status by ID
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>JobStatus</returns>
        System.Threading.Tasks.Task<JobStatusResponse> GetJobStatusAsync(string jobID, string syncId = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// For uploaded log on the server
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SubmitJobsLogAsync(string jobID, JobSubmitLogRequest clientSideError, string syncId = null, CancellationToken cancelToken = default(CancellationToken));
    }
}
