/*
 * Keeps the media files referenced by a local database in step with a server-side media store,
 * using the base class's list, upload and delete calls. GetItemsToProcess compares the local
 * media, the journal changes and the server list to build insert, update and delete sets, and
 * SyncMedias applies those sets in that fixed order. StartUploadingMedia runs a long upload in
 * server jobs that each commit, and one run at a time is tracked through a task and two
 * cancellation sources shared with CancelUploadingMedia and StopUploadingMedia. DownloadMedias
 * fetches media the server lists and then creates placeholder files. The server list is cached for
 * CacheTime seconds and dropped after changes.
 */
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using FTM.Shared;
using FTM.Shared.Interfaces;
using FTM.Shared.Streams;
using FTM.Shared.TreeVault;
using Sync.JALTALOR.CloudServices.Media;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// One instance holds at most one upload run in its three run fields. It also holds a cached
    /// copy of the server's media list, which all methods on the instance share.
    /// </summary>
    internal class FtmTreeVaultMediaCloudService : FtmMediaCloudService, ITreeVaultMediaCloudService
    {
        /// <summary>
        /// Service-media uploads are split into jobs of this many items, and each job is committed
        /// before the next starts. Common media go in a single job. For 95 service items the jobs
        /// hold 40, 40 and 15 items.
        /// </summary>
        private const int MediaUploadChunkSize = 40;
        /// <summary>
        /// Parallelism limit passed to each ForEachAsync and Parallel.ForEach call in this class.
        /// </summary>
        private static int MaxThreadsForTreeVault = 4;
        /// <summary>
        /// Task of the upload started by StartUploadingMedia, which CancelUploadingMedia,
        /// StopUploadingMedia and a newer run await. It is assigned only once there is media to
        /// send, so it stays null while GetMediaToUpload is still listing.
        /// </summary>
        private Task _uploadingMediaTask;
        /// <summary>
        /// Hard cancel. Its token is given to each in-flight upload, and an
        /// OperationCanceledException carrying this token is passed back to the caller.
        /// </summary>
        private CancellationTokenSource _cancelUploading;
        /// <summary>
        /// Soft stop. It feeds only the linked token in the Parallel.ForEach options, so items not
        /// yet started are skipped and finished items are still committed. The chunk loop also
        /// checks it before each new job.
        /// </summary>
        private CancellationTokenSource _stopUploading;

        public FtmTreeVaultMediaCloudService(string syncId) : base(syncId)
        {
        }

        /// <summary>
        /// Holds three lists of (type, subtype, id) keys, which GetItemsToProcess produces and
        /// SyncMedias consumes. The lists are stored by reference, and the properties hand out
        /// read-only wrappers over them. Build instances through the constructor, because a default
        /// value holds null lists.
        /// </summary>
        public readonly struct MediaItemsToProcess
        {
            private readonly List<(int MediaType, int? SubType, long MediaId)> _idsToInsert;
            private readonly List<(int MediaType, int? SubType, long MediaId)> _idsToUpdate;
            private readonly List<(int MediaType, int? SubType, long MediaId)> _idsToDelete;

            public MediaItemsToProcess(List<(int MediaType, int? SubType, long MediaId)> idsToInsert,
                                       List<(int MediaType, int? SubType, long MediaId)> idsToUpdate,
                                       List<(int MediaType, int? SubType, long MediaId)> idsToDelete)
            {
                _idsToInsert = idsToInsert;
                _idsToUpdate = idsToUpdate;
                _idsToDelete = idsToDelete;
            }

            public ReadOnlyCollection<(int MediaType, int? SubType, long MediaId)> IdsToInsert =>
                _idsToInsert.AsReadOnly();

            public ReadOnlyCollection<(int MediaType, int? SubType, long MediaId)> IdsToUpdate =>
                _idsToUpdate.AsReadOnly();

            public ReadOnlyCollection<(int MediaType, int? SubType, long MediaId)> IdsToDelete =>
                _idsToDelete.AsReadOnly();

            /// <summary>
            /// Returns a new set that keeps, in each of the three lists, only the items whose
            /// helper FilterByService accepts with service true. This instance is left unchanged.
            /// GetNotServiceOnly applies the same test with false.
            /// </summary>
            public MediaItemsToProcess GetServiceOnly()
            {
                return new MediaItemsToProcess(
                    FilterServiceOnly(_idsToInsert),
                    FilterServiceOnly(_idsToUpdate),
                    FilterServiceOnly(_idsToDelete));
            }

            public MediaItemsToProcess GetNotServiceOnly()
            {
                return new MediaItemsToProcess(
                    FilterNotServiceOnly(_idsToInsert),
                    FilterNotServiceOnly(_idsToUpdate),
                    FilterNotServiceOnly(_idsToDelete));
            }

            /// <summary>
            /// Resolves a helper for each item from MediaType and SubType and returns a new list,
            /// so later changes to the source list do not alter the result.
            /// </summary>
            private static List<(int MediaType, int? SubType, long MediaId)> FilterServiceOnly(
                IEnumerable<(int MediaType, int? SubType, long MediaId)> source)
            {
                return source.Where(x =>
                                        MediaHelperUtils.FilterByService(
                                            MediaHelperUtils.GetHelperByType(x.MediaType, x.SubType),
                                            service: true))
                             .ToList();
            }

            private static List<(int MediaType, int? SubType, long MediaId)> FilterNotServiceOnly(
                IEnumerable<(int MediaType, int? SubType, long MediaId)> source)
            {
                return source.Where(x =>
                                        MediaHelperUtils.FilterByService(
                                            MediaHelperUtils.GetHelperByType(x.MediaType, x.SubType),
                                            service: false))
                             .ToList();
            }
        }

        /// <summary>
        /// Treats two keys as equal when MediaType and MediaId match, whatever their SubType. This
        /// lets server keys, which always carry a null subtype here, match local keys that carry
        /// one. Except and Intersect use it below.
        /// </summary>
        public class IgnoreSubTypeMediaItemsEqualityComparer : IEqualityComparer<(int MediaType, int? SubType, long MediaId)>
        {
            public bool Equals((int MediaType, int? SubType, long MediaId) x, (int MediaType, int? SubType, long MediaId) y)
            {
                if (x.MediaType != y.MediaType)
                {
                    return false;
                }

                if (x.MediaId != y.MediaId)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// SubType is left out of the hash too, so keys that compare equal always hash alike.
            /// unchecked lets the multiplication wrap around instead of throwing in a checked
            /// build.
            /// </summary>
            public int GetHashCode((int MediaType, int? SubType, long MediaId) obj)
            {
                unchecked
                {
                    const int multiplier = 59;
                    int hash = 41;

                    // Worked example for MediaType 2 and MediaId 5: the first step gives 41*59+2 =
                    // 2421, and the next gives 2421*59+5 = 142844, since a long of 5 hashes to 5.
                    hash = (hash * multiplier) + obj.MediaType.GetHashCode();
                    hash = (hash * multiplier) + obj.MediaId.GetHashCode();

                    return hash;
                }
            }
        }

        /// <summary>
        /// Wraps the server media-list entries chosen for deletion. The list is held by reference,
        /// and IdsToDelete builds a new read-only view on each access.
        /// </summary>
        public struct MediaItemsToDelete
        {
            private IList<MedialistResponse> _itemsToDelete;

            public MediaItemsToDelete(IList<MedialistResponse> itemsToDelete)
            {
                _itemsToDelete = itemsToDelete;
            }

            public ReadOnlyCollection<MedialistResponse> IdsToDelete => new ReadOnlyCollection<MedialistResponse>(_itemsToDelete);

            public int Count => _itemsToDelete.Count;
        }

        /// <summary>
        /// Enumerates every candidate that MediaIdToUpload yields for the directory and media type
        /// and counts them. Nothing is compared with the server.
        /// </summary>
        public int GetMediaFileCountToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType,
            CancellationToken cancelToken = default)
        {
            return MediaHelperUtils.MediaIdToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken).Count();
        }

        /// <summary>
        /// Все файлы, которые есть на локальном устройстве, но отсутствуют на сервере - загружаются на сервер.
        /// </summary>
        public Task UploadMedias(IDatabaseManager databaseManager, string pathToMediaDirectory, IJobService job, MediaType mediaType, bool skipMediaOnError,
            IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default)
        {
            // Runs on the thread pool. Each candidate is sent by the blocking UploadMediaTask, and
            // ForEachAsync gets MaxThreadsForTreeVault as its limit. The bool that UploadMediaTask
            // returns is not checked, so progress advances by one per candidate whether or not it
            // was sent.
            return Task.Run(
                async () =>
                {
                    WriteToLog(
                        $"FtmTreeVaultMediaCloudService: UploadMedias START pathToMediaDirectory-{pathToMediaDirectory}, job.Id-{job.Id}, mediaType-{mediaType}");
                    await MediaHelperUtils.MediaIdToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken).ForEachAsync(
                        async (media, cancelTokenInner) =>
                        {
                            // media.Item1 is the helper and is passed straight through. A failure
                            // follows UploadMediaTask's skipMediaOnError rules, and a size-limit
                            // error is always rethrown.
                            UploadMediaTask(media.Item1, media.id, databaseManager, pathToMediaDirectory, job,
                                skipMediaOnError, cancelTokenInner);
                            progressUpload?.PartOfComplete(ProgressAction.Upload, 1);
                            await Task.CompletedTask;
                        }, MaxThreadsForTreeVault, cancelToken);
                    WriteToLog("FtmTreeVaultMediaCloudService: UploadMedias FINISHED");
                }, cancelToken);
        }

        public async Task DownloadMedias(IDatabaseManager databaseManager, string pathToMediaDirectory, bool? service = null,
            CancellationToken cancelToken = default, IProgressExtender progress = null)
        {
            // With no directory, only helpers marked IsInternalMedia are downloaded and no
            // placeholder files are created.
            var pathIsAbsent = string.IsNullOrWhiteSpace(pathToMediaDirectory);

            // Uses a fresh server fetch rather than the cache, which also refreshes the cached
            // list.
            var mediaList = await GetMediaInfoList(cancelToken);

            // Prevent downloading of Media files not referenced on server with valid DBID
            var contentMediaList = new Dictionary<int, HashSet<long>>();
            // Builds a map from type to a set of ids. For example, entries (3,10), (3,11) and
            // (5,10) give {3:{10,11}, 5:{10}}. Each helper's NeedToDownload receives this map.
            foreach (var mediaInfo in mediaList)
            {
                if (!contentMediaList.TryGetValue(mediaInfo.Type, out var ids))
                {
                    ids = new HashSet<long>();
                    contentMediaList.Add(mediaInfo.Type, ids);
                }

                if (!ids.Contains(mediaInfo.ID))
                {
                    ids.Add(mediaInfo.ID);
                }
            }

            // A null service resolves helpers as if it were false, but FilterByService still
            // receives the original nullable value. Entries whose type maps to no helper are
            // dropped before NeedToDownload is called.
            await MediaApi.DownloadMedias(SyncId, databaseManager, pathToMediaDirectory,
                mediaList
                    .Select(mediaInfo => (MediaHelperUtils.GetHelperByType(mediaInfo.Type, service.GetValueOrDefault()), mediaInfo.ID))
                    .Where(
                        x =>
                            x.Item1 != null && (!pathIsAbsent || x.Item1.IsInternalMedia) &&
                            x.Item1.NeedToDownload(x.Item2, databaseManager, contentMediaList) &&
                            MediaHelperUtils.FilterByService(x.Item1, service)),
                cancelToken,
                progress);

            if (!pathIsAbsent)
            {
                // Runs only after the download call has finished, so zero-length files recorded in
                // the database get a local placeholder.
                CreateEmptyFiles(databaseManager, pathToMediaDirectory);
            }
        }

        /// <summary>
        /// Handles only SQLite managers; for any other manager the null-conditional call does
        /// nothing. The work runs synchronously on the database queue and blocks the caller until
        /// the listed ids have been handled.
        /// </summary>
        public static void CreateEmptyFiles(IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            (databaseManager as ISQLiteDatabaseManager)?.DatabaseQueue.ExecuteSync(
                (conn) =>
                {
                    IList<long> fileIds = databaseManager.GetMediaFileProvider().GetZeroLengthMediaFileIds();
                    // A null or empty id list means there is nothing to create.
                    if (fileIds?.Any() != true)
                    {
                        return;
                    }

                    // One helper, looked up with type 13 and no subtype, resolves the path of
                    // every id in the list.
                    var mediaHelper = MediaHelperUtils.GetHelperByType(13, null);

                    foreach (var fileId in fileIds)
                    {
                        var pathToFile = mediaHelper.GetFullPathToMedia(fileId, databaseManager, pathToMediaDirectory, false);
                        var directoryName = Path.GetDirectoryName(pathToFile);
                        var fileBase = Path.GetFileNameWithoutExtension(pathToFile);
                        var extension = Path.GetExtension(pathToFile);
                        try
                        {
                            if (directoryName == null)
                            {
                                return;
                            }

                            var dirInfo = new DirectoryInfo(directoryName);
                            if (!dirInfo.Exists)
                            {
                                dirInfo.Create();
                            }
                        }
                        catch (IOException)
                        {
                            return;
                        }

                        // The name that FindNextAvailableFileName returns, not the resolved path,
                        // is the one that gets created and then reported to OnDownloadCompleted.
                        pathToFile = FTM.Shared.Utils.FindNextAvailableFileName(directoryName, fileBase, extension);
                        try
                        {
                            // Creates an empty file and closes the handle at once, so only the
                            // directory entry remains.
                            File.Create(pathToFile).Dispose();
                            mediaHelper.OnDownloadCompleted(databaseManager, fileId, pathToFile);
                        }
                        catch
                        {
                            //fail on creating file or mark it as downloaded - ignore it and try create it later
                        }
                    }
                });
        }

        /// <summary>
        /// Fetches the server list fresh, which refreshes the cache, and wraps all of it as the
        /// deletion set.
        /// </summary>
        public async Task<MediaItemsToDelete> GetAllMediaContent(CancellationToken cancelToken = default)
        {
            var mediaList = await GetMediaInfoList(cancelToken);

            return new MediaItemsToDelete(mediaList);
        }

        /// <summary>
        /// Deletes each entry by its Type and ID through ForEachAsync and advances progress by one
        /// per deletion. The task is returned without being awaited, so completion is known only
        /// through it.
        /// </summary>
        public Task DeleteMediaItemsFromServer(MediaItemsToDelete itemsToDelete, IJobService job, 
            IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default)
        {
            WriteToLog($"FtmTreeVaultMediaCloudService: DeleteMediaItemsFromServer START job.Id-{job.Id}, itemsToDelete.IdsToDelete.Count-{itemsToDelete.IdsToDelete.Count}");
            progressUpload?.SetNumberOfParts(itemsToDelete.IdsToDelete.Count);
            var task = itemsToDelete.IdsToDelete.ForEachAsync(async (mediaInfo, cancelTokenInternal) =>
            {
                await DeleteMedia(mediaInfo.Type, mediaInfo.ID, job, cancelTokenInternal);
                progressUpload?.PartOfComplete(ProgressAction.Delete, 1);
            },
                MaxThreadsForTreeVault,
                cancelToken);
            WriteToLog($"FtmTreeVaultMediaCloudService: DeleteMediaItemsFromServer FINISH");
            return task;
        }

        /// <summary>
        /// Fetches the whole server list. When service has a value, only entries whose helper
        /// passes FilterByService are kept; a null service deletes every listed entry.
        /// </summary>
        public async Task DeleteAllMediaContentFromServer(IJobService job, bool? service,
            IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default)
        {
            WriteToLog("FtmTreeVaultMediaCloudService: DeleteAllMediaContentFromServer START  job.Id=" + job.Id);

            var localMediaToDelete = await GetAllMediaContent(cancelToken);

            if (service.HasValue)
            {
                var filtered = localMediaToDelete.IdsToDelete
                     .Where(x => MediaHelperUtils.FilterByService(
                         MediaHelperUtils.GetHelperByType(x.Type, null),
                         service.Value))
                     .ToList();

                // The wrapper is replaced only when filtering actually removed entries.
                if (localMediaToDelete.Count != filtered.Count)
                {
                    localMediaToDelete = new MediaItemsToDelete(filtered);
                }
            }

            await DeleteMediaItemsFromServer(localMediaToDelete, job, progressUpload, cancelToken);
            WriteToLog("FtmTreeVaultMediaCloudService: DeleteAllMediaContentFromServer FINISH");
        }

        /// <summary>
        /// Compares three views to build the change sets: local media known to the database, the
        /// server list, and the journal's delete and hash-update records. Server items unknown
        /// locally, or deleted in the journal, are deleted. Existing local files absent on the
        /// server are inserted. Server items whose file hash changed are updated.
        /// </summary>
        public Task<MediaItemsToProcess> GetItemsToProcess(IDatabaseManager databaseManager,
            IEnumerable<JournalRecord> changes, string pathToMediaDirectory, MediaType mediaType,
            CancellationToken cancelToken = default)
        {
            var needDeleteMediaWhichAreNotInScope = false;

            return Task.Run(async () =>
            {
                // The server list request starts before the local scan and is awaited only after
                // it, so the two overlap.
                var medialistTask = GetMediaInfoList(cancelToken);
                // Only the last delete or hash-update record per row is kept; see GetLastChanges.
                var lastChanges = GetLastChanges(changes);

                var mediaInfos = MediaHelperUtils.MediaInfoToSync(databaseManager, pathToMediaDirectory, mediaType, cancelToken).ToList();
                // Lists every local media item known to the database, whether or not its file
                // exists. Any key in this list keeps its server copy from deletion.
                var idsOfAllLocalMedia = mediaInfos.Select(x =>
                        (x.mediaType, x.mediaId))
                    .ToList();

                // Only media whose file exists locally can be uploaded.
                var idsOfExistedLocalMedia = mediaInfos.Where((x) =>
                        x.isExist)
                    .Select(x =>
                        (x.mediaType, x.mediaId))
                    .ToList();

                var medialist = await medialistTask;
                List<(int MediaType, long Id)> idsOfPresentMedia = null;
                if (!needDeleteMediaWhichAreNotInScope)
                {
                    // When syncing MediaType.Service, only server entries flagged Service count as
                    // present. For any other type the whole list does.
                    idsOfPresentMedia = medialist
                        .Where(x => mediaType != MediaType.Service || x.Service == true)
                        .Select(x => (x.Type, x.ID))
                        .ToList();
                }
                else
                {
                    idsOfPresentMedia = medialist
                        .Select(x => (x.Type, x.ID))
                        .ToList();
                }

                // Keys of rows the journal deleted, taken only from helpers whose MediaType
                // includes every flag of the requested type.
                var idsOfDeletedMedia = lastChanges.SelectMany(change =>
                        MediaHelperUtils.GetHelpersByChange(change)
                                        .Where(media => media.IsDeleteChange(change) && media.MediaType.HasFlag(mediaType))
                                        .Select(media => (media.TypeId, change.Id)))
                    .ToList();

                // Local keys minus the journal deletions. For example, local {(1,10),(1,12)} with
                // (1,12) deleted leaves {(1,10)}.
                var idsOfNotUploadMedia = idsOfAllLocalMedia.Except(idsOfDeletedMedia).ToList();

                // Create a list of media, which should be deleted on server
                var idsToDelete = idsOfPresentMedia.Except(idsOfNotUploadMedia).Select(x =>
                        (x.Item1, (int?) null, x.Item2))
                    .ToList();

                // Create a list of media, which should be uploaded on server
                var idsToUpload = idsOfExistedLocalMedia.Except(idsOfPresentMedia).Select(x =>
                        (x.Item1, (int?) null, x.Item2))
                    .ToList();


                // Each hash-update change becomes a key with the helper's subtype. The key is kept
                // only if the server already holds that type and id, compared without subtype.
                // Intersect also drops duplicates. A changed file not yet on the server is left to
                // the upload list.
                var idsToForceUpdate = lastChanges
                                       .SelectMany(change => MediaHelperUtils.GetHelpersByChange(change)
                                                                             .Select(mediaHelper => (mediaHelper, change)))
                                       .Where(pair => pair.mediaHelper?.IsUpdateFileHashChange(pair.change) == true)
                                       .Select(pair => (pair.mediaHelper.TypeId, pair.mediaHelper.SubTypeId, pair.change.Id))
                                       .Intersect(idsOfPresentMedia.Select(x => (x.MediaType, (int?) null, x.Id)),
                                           new IgnoreSubTypeMediaItemsEqualityComparer()).ToList();

                // Arguments are given in the order insert, update, delete.
                return new MediaItemsToProcess(idsToUpload, idsToForceUpdate, idsToDelete);
            }, cancelToken);
        }

        /// <summary>
        /// Applies a prepared set in three passes, each awaited before the next starts: deletions,
        /// then uploads of new items whose helper has SpecialDataImportant, then updates. Other new
        /// items are not uploaded here and only affect the final flag.
        /// </summary>
        public async Task SyncMedias(IDatabaseManager databaseManager,
            MediaItemsToProcess itemsToProcess,
            IJobService job,
            string mediaDirectory,
            IProgressNotificationTV progressUpload = null,
            CancellationToken cancelToken = default)
        {
            WriteToLog($"FtmTreeVaultMediaCloudService: SyncMedias1 START  job.Id={job.Id}, mediaDirectory-{mediaDirectory}, itemsToProcess.IdsToInsert.Count-{itemsToProcess.IdsToInsert.Count}, itemsToProcess.IdsToUpdate.Count-{itemsToProcess.IdsToUpdate.Count}, itemsToProcess.IdsToDelete.Count-{itemsToProcess.IdsToDelete.Count}");

            if (itemsToProcess.IdsToDelete.Count > 0)
            {
                // The progress total is reset for each pass, and only for passes that have work.
                progressUpload?.SetNumberOfParts(itemsToProcess.IdsToDelete.Count);
            }

            await itemsToProcess.IdsToDelete.ForEachAsync(
                async (media, cancelTokenInternal) =>
                {
                    await DeleteMedia(media.MediaType, media.MediaId, job, cancelTokenInternal);
                    progressUpload?.PartOfComplete(ProgressAction.Delete, 1);
                }, MaxThreadsForTreeVault, cancelToken);

            // Counts only the inserts this method will actually send, for the progress total.
            var specialMediaList = itemsToProcess.IdsToInsert
                .Select(x => MediaHelperUtils.GetHelperByType(x.MediaType, x.SubType))
                .Where(y => y.MediaType.HasFlag(MediaType.SpecialDataImportant))
                .ToList();

            if (specialMediaList.Count > 0)
            {
                progressUpload?.SetNumberOfParts(specialMediaList.Count);
            }

            // Parallel callbacks write to this list, which is why each Add is made under a lock.
            var uploadedMedia = new List<(int MediaType, int? SubType, long MediaId)>();

            await itemsToProcess.IdsToInsert.ForEachAsync(
                (media, cancelTokenInternal) =>
                {
                    var mediaHelper = MediaHelperUtils.GetHelperByType(media.MediaType, media.SubType);
                    if (mediaHelper.MediaType.HasFlag(MediaType.SpecialDataImportant))
                    {
                        // skipMediaOnError is true, so most errors are skipped, but a size-limit
                        // error is still rethrown. A false result leaves the item out of
                        // uploadedMedia.
                        var uploaded = UploadMediaTask(mediaHelper, media.MediaId, databaseManager, mediaDirectory, job, true, cancelTokenInternal);
                        lock (uploadedMedia)
                        {
                            if (uploaded)
                                uploadedMedia.Add(media);
                        }
                        progressUpload?.PartOfComplete(ProgressAction.Upload, 1);
                    }

                    return Task.CompletedTask;
                }, MaxThreadsForTreeVault, cancelToken);

            var idsToInsertAfterUpdate = new List<(int MediaType, int? SubType, long MediaId)>();

            // Keys already removed in the first pass, compared as full tuples.
            var hashIdsToDelete = new HashSet<(int MediaType, int? SubType, long MediaId)>(itemsToProcess.IdsToDelete);

            if (itemsToProcess.IdsToUpdate.Count > 0)
            {
                progressUpload?.SetNumberOfParts(itemsToProcess.IdsToUpdate.Count);
            }

            // An update is a delete followed by a re-upload. Special items are re-sent at once.
            // Other items are collected in idsToInsertAfterUpdate, which keeps the uploaded flag
            // false.
            await itemsToProcess.IdsToUpdate.ForEachAsync(
                (media, cancelTokenInternal) =>
                {
                    if (!hashIdsToDelete.Contains(media)) // Don't delete what already deleted
                    {
                        // Blocks until the server delete has finished, so it completes before the
                        // re-upload below starts.
                        DeleteMediaTask(media.MediaType, media.MediaId, job, cancelTokenInternal);
                    }

                    var mediaHelper = MediaHelperUtils.GetHelperByType(media.MediaType, media.SubType);
                    if (mediaHelper.MediaType.HasFlag(MediaType.SpecialDataImportant))
                    {
                        UploadMediaTask(mediaHelper, media.MediaId, databaseManager, mediaDirectory, job, true, cancelTokenInternal);
                        lock (uploadedMedia)
                        {
                            uploadedMedia.Add(media);
                        }
                    }
                    else
                    {
                        lock (idsToInsertAfterUpdate)
                        {
                            idsToInsertAfterUpdate.Add(media);
                        }
                    }

                    progressUpload?.PartOfComplete(ProgressAction.Upload, 1);
                    return Task.CompletedTask;
                }, MaxThreadsForTreeVault, cancelToken);

            // Сообщяем в JALTALOR, что ресурсы поменялись 
            if (itemsToProcess.IdsToDelete.Any() ||
                itemsToProcess.IdsToUpdate.Any() ||
                itemsToProcess.IdsToInsert.Any())
            {
                // Invalidates the cached server list after any change, so the next cached read
                // fetches it again.
                ResetCachedMediaInfoList();
            }

            WriteToLog("FtmTreeVaultMediaCloudService: SyncMedias1 FINISH ");

            // True only when every insert key is in uploadedMedia and no update was deferred. For
            // example, two inserts where one item is not special give false, because that item is
            // never sent here.
            databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault =
                !itemsToProcess.IdsToInsert.Except(uploadedMedia)
                               .Any() && idsToInsertAfterUpdate.Count == 0;
        }

        /// <summary>
        /// Convenience overload that computes the change sets with GetItemsToProcess and applies
        /// them with the overload above, in that order.
        /// </summary>
        public async Task SyncMedias(IDatabaseManager databaseManager, IEnumerable<JournalRecord> changes, string pathToMediaDirectory, MediaType mediaType,
            IJobService job, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default)
        {
            WriteToLog($"FtmTreeVaultMediaCloudService: SyncMedias2 START  job.Id={job.Id}, mediaType-{mediaType}, pathToMediaDirectory-{pathToMediaDirectory}");


            var itemsToProcess = await GetItemsToProcess(databaseManager, changes, pathToMediaDirectory, mediaType, cancelToken);

            await SyncMedias(databaseManager, itemsToProcess, job, pathToMediaDirectory, progressUpload, cancelToken);
            WriteToLog("FtmTreeVaultMediaCloudService: SyncMedias2 FINISH");
        }

        /// <summary>
        /// Returns local upload candidates minus server entries, matched on type and id only. It
        /// reads the cached server list, so the comparison may use a list up to CacheTime seconds
        /// old. Except also removes duplicate keys.
        /// </summary>
        private async Task<List<(int MediaType, int? SubType, long MediaId)>> GetMediaToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default)
        {
            var medialistTask = GetCachedMediaInfoList(cancelToken);

            var existedLocalMedia = MediaHelperUtils
                .MediaInfoToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken)
                .Select(a => (MediaType: a.mediaType, a.subType, MediaId: a.mediaId))
                .ToList();

            var medialistResponse = await medialistTask;
            var medialist = medialistResponse
                .Select(x => (MediaType: x.Type, SubType:(int?)null, MediaId: x.ID))
                .ToList();

            return existedLocalMedia.Except(medialist, new IgnoreSubTypeMediaItemsEqualityComparer()).ToList();
        }

        /// <summary>
        /// Adds up the sizes of local candidates that have no server entry and converts the total
        /// with integer division, so 1536 bytes gives 1 KB and 1023 bytes gives 0.
        /// </summary>
        public async Task<long> GetMediaSizeInKbToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default)
        {
            var medialistTask = GetCachedMediaInfoList(cancelToken);

            var presentMedia = MediaHelperUtils.MediaInfoToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken).ToList();

            var medialist = await medialistTask;
            // Only the keys matter here; every value is null and the dictionary serves as a lookup
            // set.
            Dictionary<Tuple<int, long>, MedialistResponse> serverMediaIds = medialist
                .ToDictionary(
                    a => Tuple.Create(a.Type, a.ID),
                    _ => (MedialistResponse) null);

            var totalSizeInBytes = presentMedia
                .Where(m => !serverMediaIds.ContainsKey(Tuple.Create(m.mediaType, m.mediaId)))
                .Sum(a => a.mediaSize);
            return totalSizeInBytes / 1024;
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing needs uploading, so callers must test for
        /// null.
        /// </summary>
        public async Task<IReadOnlyList<(int MediaType, int? SubType, long MediaId)>> GetCommonMediaToUpload(
            IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            var mediasToUpload = await GetMediaToUpload(databaseManager, pathToMediaDirectory, MediaType.CommonDataUsual);
            if (mediasToUpload.Count > 0)
            {
                var (commonMediaToUpload, specialMediaToUpload) = MediaHelperUtils.SplitMediaByIsService(mediasToUpload);
                return commonMediaToUpload;
            }

            return null;
        }

        /// <summary>
        /// Uploads everything GetMediaToUpload finds missing on the server: service items first,
        /// then common items, each through StartUploadingMediaImpl. Returns one flag per group,
        /// which is true when that group was empty or fully uploaded.
        /// </summary>
        public async Task<(bool isUploadedService, bool isUploadedCommon)> StartUploadingMedia(IDatabaseManager databaseManager,
            string pathToMediaDirectory, MediaType mediaType, IDocumentCloudService docSrv, IProgressNotificationTV progressUpload = null,
            Action syncStarted = null, Action<Exception, bool> onSizeLimitExceed = null)
        {
            WriteToLog(
                $"FtmTreeVaultMediaCloudService: StartUploadingMedia START  mediaType={mediaType}, docSrv.Id-{docSrv.Id}");

            // A new run first cancels and awaits any run in progress, ignoring its exceptions so
            // they cannot fail the new run. Only then are the old run's sources let go, and the
            // old stop source is disposed without being cancelled.
            var uploadingMediaTask = _uploadingMediaTask;
            if (uploadingMediaTask != null)
            {
                _cancelUploading?.Cancel();

                try
                {
                    await uploadingMediaTask;
                }
                catch
                {
                }

                _cancelUploading = null;

                _stopUploading?.Dispose();
                _stopUploading = null;
            }

            // Fresh sources are made for each run. ClearUploadingFields in the finally block
            // disposes and nulls them unless a newer run has replaced them, so
            // CancelUploadingMedia and StopUploadingMedia act only while a run is active.
            var cancelUploading = _cancelUploading = new CancellationTokenSource();
            _stopUploading = new CancellationTokenSource();

            // Either source ends the listing and can stop the inner task from starting. It is
            // disposed in the finally block.
            var unitedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancelUploading.Token, _stopUploading.Token);

            // Null means the group was never reached, for example after a quiet cancellation. Such
            // flags are reported as true at the end.
            bool? isUploadedService = null;
            bool? isUploadedCommon = null;

            try
            {
                var mediasToUpload = await GetMediaToUpload(databaseManager, pathToMediaDirectory, mediaType, unitedCancellationTokenSource.Token);
                if (mediasToUpload.Count > 0)
                {
                    var (commonMediaToUpload, specialMediaToUpload) = MediaHelperUtils.SplitMediaByIsService(mediasToUpload);

                    var uploadingTask = Task.Run(async () =>
                    {
                        if (specialMediaToUpload.Count > 0)
                        {
                            var isUploaded = await StartUploadingMediaImpl(specialMediaToUpload, databaseManager, pathToMediaDirectory, docSrv, true,
                                progressUpload, syncStarted, onSizeLimitExceed);
                            isUploadedService = isUploaded;
                        }
                        else
                        {
                            isUploadedService = true;
                        }

                        if (commonMediaToUpload.Count > 0)
                        {
                            // Common items are recorded as Queued in the cloud media table before
                            // their upload starts.
                            var cloudItems =
                                commonMediaToUpload.Select(x => (MediaId: x.MediaId, (CloudMediaType) x.MediaType, CloudMediaState.Queued));

                            databaseManager.GetCloudMediaProvider().InsertOrReplace(cloudItems);

                            var isUploaded = await StartUploadingMediaImpl(commonMediaToUpload, databaseManager, pathToMediaDirectory, docSrv, false, progressUpload, syncStarted, onSizeLimitExceed);
                            isUploadedCommon = isUploaded;
                        }
                        else
                        {
                            isUploadedCommon = true;
                        }
                    }, unitedCancellationTokenSource.Token);

                    // Published here so Cancel/Stop and the next run can await it.
                    _uploadingMediaTask = uploadingTask;

                    await uploadingTask;
                }
                else
                {
                    isUploadedService = true;
                    isUploadedCommon = true;
                }
            }
            catch (OperationCanceledException exc) when (exc.CancellationToken != cancelUploading.Token)
            {
            }
            finally
            {
                // A newer run may already own the fields, so only the run that created
                // cancelUploading clears them.
                if (_cancelUploading == cancelUploading)
                    ClearUploadingFields();
                unitedCancellationTokenSource.Dispose();
            }

            WriteToLog(
                $"FtmTreeVaultMediaCloudService: StartUploadingMedia FINISH  isUploadedService={isUploadedService}, isUploadedCommon-{isUploadedCommon}");

            return (isUploadedService ?? true, isUploadedCommon ?? true);
        }

        /// <summary>
        /// Uploads one group in jobs. For each chunk it starts a job, uploads items in parallel,
        /// commits, disposes the job, reports each file's result to its helper, and waits for the
        /// server's commit result. It reads _cancelUploading and _stopUploading directly, so it
        /// must run while StartUploadingMedia owns them. Returns true only when every item was
        /// uploaded.
        /// </summary>
        private async Task<bool> StartUploadingMediaImpl(IReadOnlyList<(int MediaType, int? SubType, long MediaId)> mediasToUpload,
            IDatabaseManager databaseManager, string pathToMediaDirectory, IDocumentCloudService docSrv, bool isService,
            IProgressNotificationTV progressUpload = null, Action syncStarted = null, Action<Exception, bool> onSizeLimitExceed = null)
        {
            WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl START  isService={isService}");

            var progressAction = isService ? ProgressAction.UploadService : ProgressAction.UploadCommon;

            // Items are removed as they succeed, and whatever remains decides the return value.
            var restMediasToUpload = new List<(int, int?, long)>(mediasToUpload);

            using (var unitedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancelUploading.Token, _stopUploading.Token))
            {
                var journal = databaseManager.GetTreeVaultJournalProvider();

                // Service uploads signal syncStarted once before any job. Common uploads signal it
                // per job, only when the server newly allows media.
                if (isService)
                {
                    if (mediasToUpload.Any())
                    {
                        syncStarted?.Invoke();
                    }
                }

                var parallelOptions = new ParallelOptions
                {
                    MaxDegreeOfParallelism = MaxThreadsForTreeVault,
                    CancellationToken = unitedCancellationTokenSource.Token
                };

                if (mediasToUpload.Count > 0)
                {
                    progressUpload?.SetNumberOfParts(mediasToUpload.Count);
                }

                CloudMediaState? criticalUploadError = null;
                Exception criticalSizeLimitException = null;

                // int.MaxValue makes a single pass: after it i equals int.MaxValue, which ends the
                // loop.
                int mediaUploadChunkSize = isService ? MediaUploadChunkSize : int.MaxValue;

                // Stops before the next chunk once a stop was requested or a size-limit error was
                // recorded.
                for (int i = 0; i < mediasToUpload.Count && !_stopUploading.IsCancellationRequested && !criticalUploadError.HasValue; i += mediaUploadChunkSize)
                {
                    progressUpload?.ContinueLoad(progressAction);

                    var uploadingItems = mediasToUpload.Skip(i)
                                                       .Take(mediaUploadChunkSize);

                    WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl before StartJob");
                    // One job is started per chunk, and the second argument is true for common
                    // media.
                    var job = await docSrv.StartJob(journal, !isService);
                    WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl job.Id-{job.Id}");

                    var uploadedFiles = new List<(ITreeVaultMediaHelperService MediaHelper, long Id, bool Uploaded, Exception UploadException)>();
                    try
                    {
                        if (!isService)
                        {
                            // syncStarted fires only when the stored IsMediaAllowed differs from
                            // the job's value and the job now allows media. The stored flag is
                            // then set from the job.
                            if (journal.IsMediaAllowed != job.AllowMedia)
                            {
                                if (job.AllowMedia == true)
                                {
                                    syncStarted?.Invoke();
                                }
                            }

                            journal.IsMediaAllowed = job.AllowMedia == true;

                            // When the job does not allow media, it is cancelled with no token and
                            // the chunk loop ends. The commit and cache reset after the try are
                            // skipped.
                            if (job.AllowMedia != true)
                            {
                                WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl before JobCancel");
                                await job.Cancel(job.CancelJobReasonToString(CancelJobReason.JobInterrupted), CancellationToken.None);
                                WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl after JobCancel");
                                break;
                            }
                        }

                        Exception exception = null;
                        TreeVaultServerCommitResultHandler commitResultHandler;
                        try
                        {
                            try
                            {
                                // Uploads use _cancelUploading's token, while parallelOptions
                                // carries the linked token. A stop therefore lets started uploads
                                // finish, while a cancel aborts them.
                                Parallel.ForEach(uploadingItems, parallelOptions, (media) =>
                                {
                                    var mediaHelper = MediaHelperUtils.GetHelperByType(media.MediaType, media.SubType);

                                    try
                                    {
                                        var uploaded = UploadMediaTask(mediaHelper, media.MediaId, databaseManager, pathToMediaDirectory, job,
                                            !isService, _cancelUploading.Token);
                                        if (uploaded)
                                        {
                                            lock (restMediasToUpload)
                                            {
                                                restMediasToUpload.Remove(media);
                                            }
                                        }

                                        // Results are recorded for failures too, so the finally
                                        // block can report each one to its helper.
                                        lock (uploadedFiles)
                                        {
                                            uploadedFiles.Add((mediaHelper, media.MediaId, uploaded, null));
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        lock (uploadedFiles)
                                        {
                                            uploadedFiles.Add((mediaHelper, media.MediaId, false, exc));
                                        }

                                        // Rethrown so that Parallel.ForEach collects it into an
                                        // AggregateException.
                                        throw;
                                    }

                                    progressUpload?.PartOfComplete(progressAction, 1);
                                });
                            }
                            // Restrict total media file size on server by limit 
                            catch (Exception e) when (e.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
                            {
                                WriteToLog(
                                    $"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl catch (Exception e) when (e.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))");

                                criticalUploadError = CloudMediaState.SizeLimitExceeded; // no point of continue uploading because server says that limit exceeded
                                // Only the first size-limit exception is kept, and it is later
                                // passed to onSizeLimitExceed.
                                if (criticalSizeLimitException == null)
                                {
                                    criticalSizeLimitException = e;
                                }
                            }
                            catch (AggregateException ae)
                            {
                                WriteToLog(
                                    $"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl  catch (AggregateException ae)");

                                // A cancel is rethrown as its OperationCanceledException so the
                                // caller's filter sees the cancel token. Otherwise a service
                                // failure rethrows the first inner exception, while a common-media
                                // failure is swallowed and the chunk is still committed.
                                var oce = ae.FindOperationCanceledException(_cancelUploading.Token);
                                WriteToLog(
                                    $"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl  oce-{oce}");

                                if (oce != null)
                                {
                                    throw oce;
                                }

                                if (isService)
                                {
                                    throw ae.InnerException;
                                }
                            }
                            catch (OperationCanceledException oce) when (oce.CancellationToken != _cancelUploading.Token)
                            {
                                // Reached when the linked token, for example after a stop, ends
                                // Parallel.ForEach. The items that finished go on to be committed.
                                WriteToLog(
                                    $"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl  catch (OperationCanceledException oce) when (oce.CancellationToken != _cancelUploading.Token)");
                            }
                            catch (Exception exc)
                            {
                                WriteToLog(
                                    $"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl  catch (Exception exc)-{exc}");

                                throw;
                            }

                            progressUpload?.Commit();

                            // Set before BeginCommit and cleared if it fails, so the journal names
                            // a pending job only once a commit has been requested.
                            journal.PendingJobId = job.Id;
                            try
                            {
                                WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl  before BeginCommit job.Id-{job.Id}");
                                await job.BeginCommit();
                                WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl  after BeginCommit job.Id-{job.Id}");
                            }
                            catch (Exception exc)
                            {
                                WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl BeginCommit job.Id-{job.Id} catch (Exception exc)-{exc}");
                                journal.PendingJobId = null;
                                throw;
                            }

                            // Created only after BeginCommit succeeds. Its result is awaited after
                            // the job has been disposed.
                            commitResultHandler = new TreeVaultServerCommitResultHandler(journal, docSrv);
                        }
                        catch (Exception exc)
                        {
                            exception = exc;
                            throw;
                        }
                        finally
                        {
                            WriteToLog($"FtmTreeVaultMediaCloudService: StartUploadingMediaImpl finally job.Id-{job.Id}");
                            // Runs on both success and failure. The job receives the exception, if
                            // any, and every recorded file result is reported to its helper.
                            await job.DisposeAsync(exception);
                            foreach (var uploadedFile in uploadedFiles)
                            {
                                uploadedFile.MediaHelper.OnUploadingComplete(databaseManager, uploadedFile.Id, uploadedFile.Uploaded,
                                    uploadedFile.UploadException);
                            }
                        }

                        // Only the cancel token can interrupt this wait; a stop does not.
                        await commitResultHandler.WaitAndHandleResult(_cancelUploading.Token);
                    }
                    catch (Exception e) when (e.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
                    {
                        criticalUploadError = CloudMediaState.SizeLimitExceeded; // no point of continue uploading because server says that limit exceeded
                        if (criticalSizeLimitException == null)
                        {
                            criticalSizeLimitException = e;
                        }
                    }

                    // Runs after each chunk unless the loop broke or an exception other than a
                    // size-limit error escaped. The cache is dropped because the server list has
                    // changed.
                    progressUpload?.Committed();
                    ResetCachedMediaInfoList();
                }

                progressUpload?.ResetIteration();

                // A size-limit error marks every media row in the cloud media table with that
                // state. The first such exception is then passed to onSizeLimitExceed with false.
                if (criticalUploadError.HasValue)
                {
                    databaseManager.GetCloudMediaProvider().SetStateForAllMedia(criticalUploadError.Value);
                    if (criticalSizeLimitException != null && onSizeLimitExceed != null)
                    {
                        onSizeLimitExceed(criticalSizeLimitException, false);
                    }
                }

                return restMediasToUpload.Count == 0;
            }
        }

        /// <summary>
        /// Requests the hard cancel and waits for the current run to end, ignoring its outcome.
        /// When no run is active only the log lines are written.
        /// </summary>
        public async Task CancelUploadingMedia()
        {
            WriteToLog("FtmTreeVaultMediaCloudService: CancelUploadingMedia START");
            _cancelUploading?.Cancel();
            var uploadingMediaTask = _uploadingMediaTask;
            if (uploadingMediaTask != null)
            {
                try
                {
                    await uploadingMediaTask;
                }
                catch
                {
                }
            }
            else
            {
                await Task.CompletedTask;
            }

            WriteToLog("FtmTreeVaultMediaCloudService: CancelUploadingMedia FINISH");
        }

        /// <summary>
        /// Requests a soft stop and waits for the run. If cancelToken fires during the wait, it
        /// escalates to a hard cancel. The registration is removed once the wait ends.
        /// </summary>
        public async Task StopUploadingMedia(CancellationToken cancelToken = default)
        {
            WriteToLog("FtmTreeVaultMediaCloudService: StopUploadingMedia START");
            _stopUploading?.Cancel();
            var uploadingMediaTask = _uploadingMediaTask;
            if (uploadingMediaTask != null)
            {
                using (cancelToken.Register(
                    () =>
                    {
                        _cancelUploading?.Cancel();
                    }))
                {
                    try
                    {
                        await uploadingMediaTask;
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                await Task.CompletedTask;
            }

            WriteToLog("FtmTreeVaultMediaCloudService: StopUploadingMedia FINISH");
        }

        /// <summary>
        /// Called only by the run that created the current sources. After it, Cancel and Stop find
        /// null fields and do nothing.
        /// </summary>
        private void ClearUploadingFields()
        {
            _uploadingMediaTask = null;
            _cancelUploading?.Dispose();
            _cancelUploading = null;

            _stopUploading?.Dispose();
            _stopUploading = null;
        }

        /// <summary>
        /// Keeps records that some helper treats as a delete or file-hash update, then keeps one
        /// record per (Id, TableName): the last one in input order. For example, an update then a
        /// delete of row 7 in one table leaves only the delete.
        /// </summary>
        public static List<JournalRecord> GetLastChanges(IEnumerable<JournalRecord> changes)
        {
            return changes
                  .Where(change => MediaHelperUtils.GetHelpersByChange(change)
                                                   .Any(mediaHelper => mediaHelper.IsDeleteChange(change) ||
                                                                       mediaHelper.IsUpdateFileHashChange(change)))
                  .GroupBy(x => (x.Id, x.TableName), (key, records) => records.Last())
                  .ToList();
        }

        /// <summary>
        /// Blocking wrapper over DeleteMedia. A cancel on this token surfaces as an
        /// OperationCanceledException, either thrown by Wait directly or unwrapped from the
        /// aggregate. Other failures keep the AggregateException.
        /// </summary>
        private void DeleteMediaTask(int typeId, long id, IJobService job, CancellationToken cancelToken)
        {
            var deleteTask = DeleteMedia(typeId, id, job, cancelToken);
            try
            {
                deleteTask.Wait(cancelToken);
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is OperationCanceledException oce && oce.CancellationToken == cancelToken)
                {
                    throw ae.InnerException;
                }

                throw;
            }
        }

        /// <summary>
        /// Sends one media item synchronously and returns true once the upload call has completed.
        /// The helper prepares the item first. Virtual helpers may supply a stream; otherwise the
        /// file at the resolved path is sent.
        /// </summary>
        private bool UploadMediaTask(ITreeVaultMediaHelperService mediaHelper, long mediaId, IDatabaseManager databaseManager, string pathToMediaDirectory,
            IJobService job, bool skipMediaOnError, CancellationToken cancelToken)
        {
            bool result = false;
            try
            {
                mediaHelper.PrepareMediaToUpload(mediaId, databaseManager, pathToMediaDirectory);
                var virtualMediaHelper = mediaHelper as ITreeVaultVirtualMediaHelperService;
                // A null stream from the helper means there is nothing to send, so the method
                // returns false.
                if (virtualMediaHelper != null && virtualMediaHelper.ShouldUseStream(mediaId, databaseManager))
                {
                    using (Stream mediaContent = virtualMediaHelper.GetMediaStream(mediaId, databaseManager, pathToMediaDirectory))
                    {
                        if (mediaContent == null)
                        {
                            return false;
                        }

                        // Seekable content is wrapped in a provider whose reinit rewinds to
                        // position 0, so each re-read starts from the beginning. Non-seekable
                        // streams are sent as they are.
                        if (mediaContent.CanSeek)
                        {
                            var provider = new CustomStreamProviderWrapper(
                                new NonClosableStream(mediaContent),
                                isGzipped: false,
                                onReinit: (Stream stream) =>
                                {
                                    stream.Position = 0;
                                    return Task.FromResult(stream);
                                },
                                disposeStream: true
                            );
                            UploadMediaTaskInternal(mediaHelper.TypeId, mediaId, provider, job, MediaHelperUtils.IsService(mediaHelper), cancelToken);
                        }
                        else
                        {
                            UploadMediaTaskInternal(mediaHelper.TypeId, mediaId, mediaContent, job, MediaHelperUtils.IsService(mediaHelper), cancelToken);
                        }
                        result = true;
                    }

                    return result;
                }

                var path = mediaHelper.GetFullPathToMedia(mediaId, databaseManager, pathToMediaDirectory, true);
                // An empty path or a missing file is not an error; result simply stays false.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    using (var mediaContent = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var provider = new CustomStreamProviderWrapper(
                            new NonClosableStream(mediaContent),
                            isGzipped: false,
                            onReinit: (Stream stream) =>
                            {
                                stream.Position = 0;
                                return Task.FromResult(stream);
                            },
                            disposeStream: true
                        );
                        UploadMediaTaskInternal(mediaHelper.TypeId, mediaId, provider, job, MediaHelperUtils.IsService(mediaHelper), cancelToken);
                        result = true;
                    }
                }
            }
            catch (IOException)
            {
                // IOException is caught first, so it never reaches the error-code checks below. It
                // is rethrown unless errors are skipped.
                if (!skipMediaOnError)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                // To follow the server logic during uploading, by disabling the possibility to load media when the media upload to the server is disabled 
                if (e.HasErrorCode(Error.CodeEnum.MEDIAUPLOADDISABLED))
                {
                    // This error is swallowed whatever skipMediaOnError is, and the method returns
                    // false, since result is set only after the upload call.
                    databaseManager.GetTreeVaultJournalProvider().IsMediaAllowed = false;
                }
                else if (e.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
                {
                    throw; // rethrow exception to interrupt cycle
                }
                else if (!skipMediaOnError)
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Blocks on UploadMedia. Wait(cancelToken) throws OperationCanceledException itself if the
        /// token fires, and other failures are unwrapped so callers' error-code checks see the
        /// original exception.
        /// </summary>
        private void UploadMediaTaskInternal(int mediaType, long mediaId, Stream mediaContent, IJobService job, bool? service,
            CancellationToken cancelToken)
        {
            var uploadTask = UploadMedia(mediaType, mediaId, mediaContent, job, service, cancelToken);
            try
            {
                uploadTask.Wait(cancelToken);
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException != null)
                {
                    throw ae.InnerException;
                }

                throw;
            }
        }

        /// <summary>
        /// Same blocking and unwrapping pattern, for stream providers.
        /// </summary>
        private void UploadMediaTaskInternal(int mediaType, long mediaId, IReadableStreamProvider streamProvider, IJobService job, bool? service,
            CancellationToken cancelToken)
        {
            var uploadTask = UploadMedia(mediaType, mediaId, streamProvider, job, service, cancelToken);
            try
            {
                uploadTask.Wait(cancelToken);
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException != null)
                {
                    throw ae.InnerException;
                }

                throw;
            }
        }


        /// <summary>
        /// Always asks the server, then stores the list and the time for GetCachedMediaInfoList.
        /// </summary>
        public override async Task<IList<MedialistResponse>> GetMediaInfoList(CancellationToken cancelToken = default)
        {
            var mediaListFromServer = await base.GetMediaInfoList(cancelToken);
            _lastGotMediaListFromServer = mediaListFromServer;
            _mediaListTime = DateTime.UtcNow;
            return _lastGotMediaListFromServer;
        }

        /// <summary>
        /// Вернуть ранее запрошенный список с сервера или запросить его с сервера заново, если прошло много времени (метод необходим для увеличения производительности и 
        /// т.к. размер ответа на запрос списка ресурсов от сервера может быть большим)
        /// с учетом кэширования
        /// </summary>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public async Task<IList<MedialistResponse>> GetCachedMediaInfoList(CancellationToken cancelToken = default)
        {
            // After ResetCachedMediaInfoList the list is null, so the fetch below always runs. For
            // example, a list fetched 90 s ago is returned as it is, while at 130 s, past
            // CacheTime, a new fetch replaces it.
            if (_lastGotMediaListFromServer != null)
            {
                // Если время кэша не прошло - вернуть его же
                // Если время истекло - перезапросить его 
                var timeLeft = (DateTime.UtcNow - _mediaListTime).TotalSeconds;
                if (timeLeft < FtmTreeVaultMediaCloudService.CacheTime)
                {
                    return _lastGotMediaListFromServer;
                }
            }
            return await GetMediaInfoList(cancelToken);
        }

        private void ResetCachedMediaInfoList()
        {
            // Moving the timestamp back 2*CacheTime (240 s) makes the next cached read refetch.
            // The stored list is dropped, not cleared, so a list handed out earlier stays intact.
            _mediaListTime = DateTime.UtcNow.AddSeconds(-(FtmTreeVaultMediaCloudService.CacheTime * 2));
            _lastGotMediaListFromServer = null;
        }

        /// <summary>
        /// Shared by every caller on this instance. Each fresh fetch replaces it, and a reset sets
        /// it to null.
        /// </summary>
        private IList<MedialistResponse> _lastGotMediaListFromServer;
        /// <summary>
        /// UTC time of the last fresh fetch.
        /// </summary>
        private DateTime _mediaListTime;
        private const int CacheTime = 120; // время действия локального кэша в секундах (необходимо, т.к. в JALTALOR много процедур, которым нужен список с сервера)
    }
}
