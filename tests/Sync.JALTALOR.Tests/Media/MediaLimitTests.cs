/*
 * Runs the common-media upload of an uploaded sample tree in two cases the cloud refuses: a quota
 * set just above current use, and a subscription ended before the upload. Both expect
 * StartUploadingMedia to return (true, false) and leave the added media's bytes out of cloud
 * storage. Each case also records its outcome in the CloudMedia rows of media 1 to 3:
 * SizeLimitExceeded in the first, still Queued in the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using CloudStandIn;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Utils;
using Xunit;

namespace Sync.JALTALOR.Tests.Media
{
    /// <summary>
    /// Media uploads the cloud refuses: the storage quota reached, and a job that does not allow media.
    /// </summary>
    public class MediaLimitTests
    {
        [Fact]
        public async Task SizeLimitExceededMarksTheRowsAndCallsBack()
        {
            var t = await MediaTree.UploadAsync("media-quota");
            t.AddMediaKinds(originals: false);
            var api = TestCloud.State.Api();
            // The quota is used bytes divided by 1024, rounded down, plus one. With 5000 bytes
            // used it is 4 + 1 = 5, so at most 1024 bytes stay free, less than the 1536- and
            // 3072-byte files added.
            api.SetQuota(t.Email, (int)(api.UsedBytesOf(TestCloud.State.Users[t.Email]) / 1024) + 1);
            var calls = new List<(Exception, bool)>();

            var result = await t.Media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.CommonDataUsual, t.Document,
                onSizeLimitExceed: (e, b) => calls.Add((e, b)));

            Assert.Equal((true, false), result);
            var call = Assert.Single(calls);
            Assert.True(call.Item1.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED));
            // The size-limit callback gets the refusing exception and false as its second
            // argument.
            Assert.False(call.Item2);
            Assert.Equal(new[] { 1L, 2L, 3L }.Select(id => (id, 13, (int)CloudMediaState.SizeLimitExceeded)), t.CloudMediaRows());
            Assert.DoesNotContain(t.Stored().Keys, k => k.Item1 == 13 || k.Item1 == 14);
        }

        [Fact]
        public async Task CommonMediaAreNotUploadedWhenTheJobDoesNotAllowMedia()
        {
            var t = await MediaTree.UploadAsync("media-unpaid");
            t.AddMediaKinds(originals: false);
            TestCloud.State.EndSubscription(t.Email);
            var started = 0;

            var result = await t.Media.StartUploadingMedia(t.Db, t.MediaDir, MediaType.CommonDataUsual, t.Document, syncStarted: () => started++);

            Assert.Equal((true, false), result);
            Assert.False(t.Db.GetTreeVaultJournalProvider().IsMediaAllowed);
            Assert.Equal(0, started);
            // The upload still opens a job under the media lock, and the job ends cancelled once
            // media are found not allowed.
            var job = Assert.Single(TestCloud.State.Api().Jobs.Values, j => j.SyncId == t.SyncId && j.Lock == "media");
            Assert.True(job.Cancelled);
            Assert.Equal(new[] { 1L, 2L, 3L }.Select(id => (id, 13, (int)CloudMediaState.Queued)), t.CloudMediaRows());
            Assert.DoesNotContain(t.Stored().Keys, k => k.Item1 == 13 || k.Item1 == 14);
        }
    }
}
