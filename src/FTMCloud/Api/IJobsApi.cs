using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IJobsApi
    {
        /// <summary>
        /// Cancel sync jobs for document and all documents that depends on this one immediatly
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Jobs</returns>
        System.Threading.Tasks.Task<JobCancelResponse> CancelJobsForDocumentAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Start a new sync job.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>JobCreationResponse</returns>
        System.Threading.Tasks.Task<JobCreationResponse> CreateSyncJobAsync(JobCreationRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
