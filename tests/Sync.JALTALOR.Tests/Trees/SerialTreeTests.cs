using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FTM.Shared;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Trees
{
    [CollectionDefinition("Trees alone", DisableParallelization = true)]
    public class TreesAlone
    {
    }

    /// <summary>
    /// Tests of what all users share: the server's busy switch, and the records of open jobs the host keeps
    /// for the whole machine (another user's sign-in clears them too); they run with no other test.
    /// </summary>
    [Collection("Trees alone")]
    public class SerialTreeTests
    {
        [Fact]
        public async Task ABusyServerIsToldAsTheReasonATreeCannotBeCreated()
        {
            var service = await TestCloud.SignedInAsync("trees-busy", paid: true);
            var api = CloudStandIn.CloudStateApiExtension.Api(TestCloud.State);
            api.ServerBusy = true;
            try
            {
                Assert.Equal(CannotCreateDocumentReason.ServerBusy, await service.Documents.CanCreateDocument(1000, 0, 10, CancellationToken.None));
            }
            finally
            {
                api.ServerBusy = false;
            }
        }

        [Fact]
        public async Task JobsLeftOpenAreCancelledOrCommittedWhenUnusedJobsAreCleared()
        {
            var cloud = await CloudTree.CreateAsync("trees-clear");
            // The program stopped with a data job whose commit failed and a media job holding an upload.
            var job = await cloud.Document.StartJob(cloud.Journal, false);
            FileUtils.SetUncleanedJobError(job.Id, false, "NetworkError:timeout", true);
            var mediaJob = await cloud.Document.StartJob(cloud.Journal, true);
            await cloud.Document.GetMediaService().UploadMedia(13, 77, new MemoryStream(new byte[100]), mediaJob, false);

            await cloud.Service.ClearUnusedJobs();

            Assert.Equal((true, "NetworkError:timeout"), (cloud.Api.Jobs[job.Id].Cancelled, cloud.Api.Jobs[job.Id].CancelReason));
            Assert.Equal("completed", cloud.Api.Jobs[mediaJob.Id].Status);
            Assert.True(cloud.Stored.Media.ContainsKey((13, 77)));
            Assert.Null(FileUtils.GetUncleanedJobError(job.Id));
            Assert.Null(FileUtils.GetUncleanedJobError(mediaJob.Id));
        }

        [Fact]
        public async Task JobsATreeLeftUnfinishedAreSettledBeforeItsNextUpload()
        {
            var cloud = await CloudTree.CreateAsync("trees-unfinished");
            // A sync was interrupted: its data job after a failed commit, its media job holding an upload.
            var job = await cloud.Document.StartJob(cloud.Journal, false);
            FileUtils.SetUncleanedJobError(job.Id, false, "CloudError:500", true);
            var mediaJob = await cloud.Document.StartJob(cloud.Journal, true);
            await cloud.Document.GetMediaService().UploadMedia(13, 78, new MemoryStream(new byte[100]), mediaJob, false);

            Assert.True(await cloud.Document.CancelNonCompletedJobs());

            Assert.Equal((true, "CloudError:500"), (cloud.Api.Jobs[job.Id].Cancelled, cloud.Api.Jobs[job.Id].CancelReason));
            Assert.True(cloud.Stored.Media.ContainsKey((13, 78)));
            Assert.Null(FileUtils.GetUncleanedJobError(job.Id));
            Assert.Null(FileUtils.GetUncleanedJobError(mediaJob.Id));
        }
    }
}
