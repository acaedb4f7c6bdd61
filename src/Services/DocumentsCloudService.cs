/*
 * Declares a job contract with status, commit, cancel, keep-alive and disposal calls, and the
 * numeric reasons a job can be cancelled with.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils.Threading;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.Services
{
    public interface IJobService
    {
        string Id { get; }
        bool? AllowMedia { get; }
        bool IsMediaJob { get; }
        Task<JobStatusResponse> GetStatus(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Commit returns a JobResult, while BeginCommit returns only a string.
        /// </summary>
        Task<Sync.JALTALOR.Services.Model.JobResult> Commit(CancellationToken cancelToken = default(CancellationToken));
        Task<string> BeginCommit(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Cancel takes its reason as a string, and CancelJobReasonToString maps a CancelJobReason
        /// value to a string.
        /// </summary>
        Task Cancel(string cancelJobReason, CancellationToken cancelToken = default(CancellationToken));
        Task KeepAlive(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Both a synchronous and an asynchronous disposal are declared, each taking an Exception
        /// argument.
        /// </summary>
        void Dispose(Exception exception);
        Task DisposeAsync(Exception exception);
        string CancelJobReasonToString(CancelJobReason reason);
    }

    /// <summary>
    /// Backed by long with explicit values 1 to 7 and then 10, skipping 8 and 9.
    /// </summary>
    public enum CancelJobReason : long
    {
        CloudError = 1,
        NetworkError = 2,
        FTMError = 3,
        UserCanceled = 4,
        SQLiteError = 5,
        SystemError = 6,
        ErrorOther = 7,
        JobInterrupted = 10
    }
}
