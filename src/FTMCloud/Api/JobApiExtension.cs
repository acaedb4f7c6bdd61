using System;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.FTMCloud.Api
{
    public static class JobApiExtension
    {
        /// <summary>
        /// First pause before asking for the status of a committed upload of a whole tree; the
        /// server applies it for longer than a batch of changes.
        /// </summary>
        private const int UploadStatusCheckDelayMs = 2500;
        /// <summary>
        /// First pause before asking for the status of committed changes.
        /// </summary>
        private const int ChangesStatusCheckDelayMs = 1000;
        /// <summary>
        /// The pause doubles after each answer that the commit is still being applied, up to this.
        /// </summary>
        private const int MaxStatusCheckDelayMs = 5000;

        /// <summary>
        /// Polls the status of a committed job until the server has applied the commit and returns
        /// that status. A job that ends in an error, or is still open (the commit did not take),
        /// ends in an HttpApiException with code 400 carrying the server's detail. Network errors
        /// are retried, so only cancelToken ends the wait.
        /// </summary>
        public static async Task<JobStatusResponse> WaitForJobCompleted(this IJobApi jobApi, string jobId, bool isUpload, CancellationToken cancelToken = default(CancellationToken))
        {
            var delayMs = isUpload ? UploadStatusCheckDelayMs : ChangesStatusCheckDelayMs;
            JobStatusResponse status;
            while (true)
            {
                await Task.Delay(delayMs, cancelToken);
                delayMs = Math.Min(delayMs * 2, MaxStatusCheckDelayMs);

                try
                {
                    status = await jobApi.GetJobStatusAsync(jobId, null, cancelToken);
                }
                catch (HttpServiceException)
                {
                    continue;
                }

                if (status.Status != JobStatusResponse.StatusEnum.Applying)
                    break;
            }

            if (status.Status == JobStatusResponse.StatusEnum.Error)
                throw new HttpApiException(400, "Error calling GetJobStatusAsync", status.CommitError);

            if (status.Status != JobStatusResponse.StatusEnum.Completed)
                throw new HttpApiException(400, "Error calling GetJobStatusAsync", $"Unknown status: {status.Status} ({status})");

            return status;
        }

        /// <summary>
        /// Cancels the job on the server.
        /// </summary>
        public static Task CancelJob(this IJobApi jobApi, CancellationToken cancelToken, string jobId)
        {
            return jobApi.CancelSyncJobAsync(jobId, null, null, cancelToken);
        }
    }
}
