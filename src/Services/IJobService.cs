/*
 * Handle to a job identified by Id. Callers can query its status, commit it (awaiting a JobResult,
 * or starting the commit and getting a string back), cancel it, or keep it alive. It can be
 * disposed both synchronously and asynchronously.
 */
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services
{
    // ReSharper disable MemberCanBeMadeStatic.Global
    public interface IJobService : IDisposable, IAsyncDisposable
    {
        string Id { get; }

        /// <summary>
        /// Nullable, so there is a third, unset state besides allowed and disallowed.
        /// </summary>
        bool? AllowMedia { get; }

        bool IsMediaJob { get; }

        Task<JobStatusResponse> GetStatus(CancellationToken cancelToken = default);

        Task<JobResult> Commit(CancellationToken cancelToken = default);

        Task<string> BeginCommit(CancellationToken cancelToken = default);

        Task Cancel(CancellationToken cancelToken = default);

        Task KeepAlive(CancellationToken cancelToken = default);
    }
    // ReSharper restore MemberCanBeMadeStatic.Global
}
