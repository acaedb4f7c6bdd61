using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IJobApi
    {
        /// <summary>
        /// Cancels sync job
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job id</param>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of JobCancelResponse</returns>
        System.Threading.Tasks.Task<JobCancelResponse> CancelSyncJobAsync(string jobID, string syncId = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Commits sync job
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job id</param>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of JobChangeStatusResponse</returns>
        System.Threading.Tasks.Task<JobChangeStatusResponse> CommitSyncJobAsync(string jobID, string syncId = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Continues sync job
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job id</param>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ContinueJobAsync(string jobID, string syncId = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets sync job status
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job id</param>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of JobStatusResponse</returns>
        System.Threading.Tasks.Task<JobStatusResponse> GetJobStatusAsync(string jobID, string syncId = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Submits client side error report
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobID">Job id</param>
        /// <param name="clientSideError"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SubmitJobsLogAsync(string jobID, JobSubmitLogRequest clientSideError, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
