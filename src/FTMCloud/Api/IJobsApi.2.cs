using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IJobsApi
    {
        /// <summary>
        /// Cancels all jobs running for the current document. If the document is being shared cancels these jobs as well.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of JobCancelResponse</returns>
        System.Threading.Tasks.Task<JobCancelResponse> CancelJobsForDocumentAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Create sync job
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of JobCreationResponse</returns>
        System.Threading.Tasks.Task<JobCreationResponse> CreateSyncJobAsync(JobCreationRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
