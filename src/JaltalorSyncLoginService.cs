/*
 * Declares event data for tree-vault settings and upload completion, plus a scope that wraps job
 * work. JobOperationScope records any exception thrown by Execute or ExecuteAsync and rethrows it.
 * It then passes that exception to the job's Dispose or DisposeAsync, so the job learns whether
 * the work failed. This works only when the scope is disposed, typically through a using block.
 */
using FTM.Data.DF;
using FTM.Data.NextDB;
using FTM.Shared;

using Newtonsoft.Json;

using ProxyServices.SyncManager.v2.Model;

using Library.YS;

using SyncProvider.v2.Models;

using Sync.Shared;
using Sync.Shared.Services;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.DownloadingServices;
using Sync.JALTALOR.Utils;

using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using NextDB = FTM.Data.NextDB.NextDbUtil;

namespace Sync.JALTALOR
{
    public class TreeVaultEventArgs : EventArgs
    {
        public bool TreeVaultAutoBackup { get; set; }

        public bool TreeVaultIncludeMedia { get; set; }

        public bool DocumentNotFound { get; set; }

        public bool HasToBeUploaded { get; set; }
    }
}

namespace Sync.JALTALOR.Utils
{
    public class JobOperationScope : IDisposable, IAsyncDisposable
    {
        private IJobService _jobService;
        /// <summary>
        /// Stays null unless an action throws; a later successful call does not clear it.
        /// </summary>
        private Exception _exception;

        public JobOperationScope(IJobService job)
        {
            _jobService = job;
        }

        public IJobService Job { get => _jobService; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                _exception = e;
                // A bare throw keeps the original stack trace after the exception is recorded.
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task ExecuteAsync(Func<IJobService, Task> action)
        {
            try
            {
                await action(_jobService);
            }
            catch (Exception e)
            {
                _exception = e;
                throw;
            }
        }

        /// <summary>
        /// Passes null when nothing failed.
        /// </summary>
        public void Dispose() => _jobService.Dispose(_exception);

        public Task DisposeAsync()
            => _jobService.DisposeAsync(_exception);
    }
}

namespace Sync.JALTALOR
{
    /// <summary>
    /// Its fields are readonly and set only by the internal constructor, so a default instance has
    /// IsSuccessful false and null location and id.
    /// </summary>
    public struct UploadFinishedArgs
    {
        public readonly bool IsSuccessful;
        public readonly Uri LocalFileLocation;
        public readonly string SyncId;

        internal UploadFinishedArgs(bool isSuccessful, Uri localFileLocation, string syncId)
        {
            IsSuccessful = isSuccessful;
            LocalFileLocation = localFileLocation;
            SyncId = syncId;
        }
    }
}
