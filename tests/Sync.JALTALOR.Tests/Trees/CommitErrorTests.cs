/*
 * Tests how a failed commit of a tree's job is handled: directly on the job, and through
 * TreeVaultServerCommitResultHandler waiting on a job left pending in the journal.
 * MediaJobOverQuotaAsync makes the failure by uploading media and only then lowering the quota, so
 * the upload succeeds and the commit is refused. With a document service the handler cancels the
 * job, clears PendingJobId and returns quietly, while with null it also throws. A tree deleted on
 * the server while its commit is pending ends the wait with a 404 error.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;
using Xunit;

namespace Sync.JALTALOR.Tests.Trees
{
    /// <summary>The error branches a commit of a tree's job rests on.</summary>
    public class CommitErrorTests
    {
        /// <summary>A media job of the tree holding 4 KB of media, which a quota of 1 KB no longer lets it commit.</summary>
        private static async Task<Services.IJobService> MediaJobOverQuotaAsync(CloudTree cloud)
        {
            // The second argument, true, is the one the tests pass for media jobs.
            var job = await cloud.Document.StartJob(cloud.Journal, true);
            // The media key (13, 77) is what the first test later looks for in the stored media.
            await cloud.Document.GetMediaService().UploadMedia(13, 77, new MemoryStream(new byte[4096]), job, false);
            // The quota is lowered after the upload, not before, so only the commit runs over it.
            cloud.Api.SetQuota(cloud.Service.UserEmail, 1);
            return job;
        }

        [Fact]
        public async Task ACommitRefusedByTheServerFailsAndTheJobIsCancelledWithTheCommitsReason()
        {
            var cloud = await CloudTree.CreateAsync("trees-commit-refused");
            var job = await MediaJobOverQuotaAsync(cloud);

            var error = await Assert.ThrowsAsync<HttpApiException>(() => job.Commit());
            // Disposing the job with the error cancels it on the server with a reason derived from
            // the error, "CloudError:400" here.
            await job.DisposeAsync(error);

            Assert.True(error.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED));
            Assert.Equal((true, "CloudError:400"), (cloud.Api.Jobs[job.Id].Cancelled, cloud.Api.Jobs[job.Id].CancelReason));
            // The refused commit leaves no media stored for the key uploaded.
            Assert.False(cloud.Stored.Media.ContainsKey((13, 77)));
        }

        [Fact]
        public async Task AFailedPendingCommitIsCancelledAndTheWaitForItEndsQuietly()
        {
            var cloud = await CloudTree.CreateAsync("trees-commit-error");
            var merged = cloud.Journal.VersionMergedToCloud;
            var job = await MediaJobOverQuotaAsync(cloud);
            // BeginCommit fails at once here, and PendingJobId is then set by hand, giving the
            // handler a job to wait for.
            await Assert.ThrowsAsync<HttpApiException>(() => job.BeginCommit());
            cloud.Journal.PendingJobId = job.Id;

            await new TreeVaultServerCommitResultHandler(cloud.Journal, cloud.Document).WaitAndHandleResult(CancellationToken.None);

            Assert.Equal((true, "CloudError:400"), (cloud.Api.Jobs[job.Id].Cancelled, cloud.Api.Jobs[job.Id].CancelReason));
            // The merged version stays as it was before the failed job.
            Assert.Equal(merged, cloud.Journal.VersionMergedToCloud);
            Assert.True(string.IsNullOrEmpty(cloud.Journal.PendingJobId));
        }

        [Fact]
        public async Task AFailedPendingCommitAwaitedWithoutTheTreesServiceIsCancelledClearedAndThrown()
        {
            var cloud = await CloudTree.CreateAsync("trees-commit-error-upload");
            var job = await MediaJobOverQuotaAsync(cloud);
            await Assert.ThrowsAsync<HttpApiException>(() => job.BeginCommit());
            cloud.Journal.PendingJobId = job.Id;

            var error = await Assert.ThrowsAsync<HttpApiException>(() =>
                new TreeVaultServerCommitResultHandler(cloud.Journal, null).WaitAndHandleResult(CancellationToken.None));

            Assert.True(error.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED));
            Assert.True(cloud.Api.Jobs[job.Id].Cancelled);
            Assert.True(string.IsNullOrEmpty(cloud.Journal.PendingJobId));
        }

        [Fact]
        public async Task ATreeDeletedBeforeItsPendingCommitIsReadEndsTheWaitWithNotFound()
        {
            var cloud = await CloudTree.CreateAsync("trees-commit-gone");
            var job = await cloud.Document.StartJob(cloud.Journal, true);
            // Here the commit begins successfully. The tree is then removed on the server before
            // the handler reads the result.
            await job.BeginCommit();
            cloud.Journal.PendingJobId = job.Id;
            // Another device deletes the tree.
            cloud.Api.DeleteDocument(cloud.Stored);

            var error = await Assert.ThrowsAsync<HttpApiException>(() =>
                new TreeVaultServerCommitResultHandler(cloud.Journal, cloud.Document).WaitAndHandleResult(CancellationToken.None));

            Assert.Equal(404, error.ErrorCode);
        }
    }
}
