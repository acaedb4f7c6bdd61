/*
 * Keeps a tree's media in step with the cloud media store. It compares local media records with
 * the server's media list, then deletes, uploads and re-uploads items, hands server items to
 * MediaApi for download and creates empty placeholder files for zero-length records.
 * MediaHelperUtils maps each type id to an ITreeVaultMediaHelperService, which resolves paths,
 * streams and service flags for local media. The server list comes from GetMediaInfoList, which
 * also refreshes a 120-second cache that the upload planning methods read and that is cleared
 * after changes. StartUploadingMedia keeps one running task and two cancellation sources in
 * fields: CancelUploadingMedia aborts work in flight, StopUploadingMedia ends the run at a chunk
 * boundary, and ClearUploadingFields resets all three when a run ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Data.SQLite;
using Sync.JALTALOR.CloudServices.Media;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Utils;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using FTM.Shared;
using FTM.Shared.Interfaces;
using FTM.Shared.Streams;
using FTM.Shared.TreeVault;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// UploadMedia, DeleteMedia and base.GetMediaInfoList perform the single-item server calls;
    /// this class plans those calls, schedules them in parallel and groups uploads into committed
    /// jobs.
    /// </summary>
    internal class FtmTreeVaultMediaCloudService : FtmMediaCloudService, ITreeVaultMediaCloudService, IMediaCloudService
    {
        /// <summary>
        /// Degree-of-parallelism limit passed to every parallel loop in this class, both the
        /// TaskParallel.ForEachAsync calls and the Parallel.ForEach options.
        /// </summary>
        private static int MaxThreadsForTreeVault = 4;

        /// <summary>
        /// Number of service items uploaded per job in StartUploadingMediaImpl; common media
        /// ignores it and sends its whole list in one job. With 100 service items the loop makes
        /// chunks of 40, 40 and 20, and each chunk is committed before the next one starts.
        /// </summary>
        private const int MediaUploadChunkSize = 40;

        /// <summary>
        /// The run currently owned by StartUploadingMedia; CancelUploadingMedia and
        /// StopUploadingMedia await it, and it is null between runs.
        /// </summary>
        private Task _uploadingMediaTask;

        /// <summary>
        /// Hard cancellation: its token reaches each item upload, the commit result wait and the
        /// catch filters, so cancelling it aborts work already in flight.
        /// </summary>
        private CancellationTokenSource _cancelUploading;

        /// <summary>
        /// Soft stop: checked between chunks and through the linked Parallel.ForEach token, so no
        /// new items start but uploads already running keep going and still go into that chunk's
        /// commit.
        /// </summary>
        private CancellationTokenSource _stopUploading;

        /// <summary>
        /// Plan built by GetItemsToProcess and applied by SyncMedias, holding (type id, media id)
        /// pairs to upload, to delete and re-upload, and to remove from the server.
        /// </summary>
        public readonly struct MediaItemsToProcess
        {
            private readonly List<(int TypeId, long Id)> _idsToInsert;

            private readonly List<(int TypeId, long Id)> _idsToUpdate;

            private readonly List<(int TypeId, long Id)> _idsToDelete;

            /// <summary>
            /// Stores the lists as given, without copying; the properties wrap these same lists, so
            /// later changes to a passed list show through them.
            /// </summary>
            public MediaItemsToProcess(List<(int TypeId, long Id)> idsToInsert, List<(int TypeId, long Id)> idsToUpdate, List<(int TypeId, long Id)> idsToDelete)
            {
                _idsToInsert = idsToInsert;
                _idsToUpdate = idsToUpdate;
                _idsToDelete = idsToDelete;
            }

            /// <summary>
            /// Read-only view over the insert list. On a default-constructed instance the lists are
            /// null, and this getter and the two below then throw.
            /// </summary>
            public System.Collections.ObjectModel.ReadOnlyCollection<(int TypeId, long Id)> IdsToInsert
            {
                get
                {
                    return _idsToInsert.AsReadOnly();
                }
            }

            public System.Collections.ObjectModel.ReadOnlyCollection<(int TypeId, long Id)> IdsToUpdate
            {
                get
                {
                    return _idsToUpdate.AsReadOnly();
                }
            }

            public System.Collections.ObjectModel.ReadOnlyCollection<(int TypeId, long Id)> IdsToDelete
            {
                get
                {
                    return _idsToDelete.AsReadOnly();
                }
            }

            /// <summary>
            /// Builds a new plan that keeps, in each of the three lists, only the pairs whose type
            /// helper returns true for FilterByService(true); GetNotServiceOnly does the same with
            /// false, and the order within each list is kept.
            /// </summary>
            public MediaItemsToProcess GetServiceOnly()
            {
                return new MediaItemsToProcess(FilterServiceOnly(_idsToInsert), FilterServiceOnly(_idsToUpdate), FilterServiceOnly(_idsToDelete));
            }

            public MediaItemsToProcess GetNotServiceOnly()
            {
                return new MediaItemsToProcess(FilterNotServiceOnly(_idsToInsert), FilterNotServiceOnly(_idsToUpdate), FilterNotServiceOnly(_idsToDelete));
            }

            private static List<(int TypeId, long Id)> FilterServiceOnly(IEnumerable<(int TypeId, long Id)> source)
            {
                return (from x in source
                        where MediaHelperUtils.GetHelperByType(x.TypeId).FilterByService(true)
                        select x).ToList();
            }

            private static List<(int TypeId, long Id)> FilterNotServiceOnly(IEnumerable<(int TypeId, long Id)> source)
            {
                return (from x in source
                        where MediaHelperUtils.GetHelperByType(x.TypeId).FilterByService(false)
                        select x).ToList();
            }
        }

        /// <summary>
        /// Server media list wrapped for deletion; GetAllMediaContent builds it from the full
        /// server list, and DeleteAllMediaContentFromServer may narrow it.
        /// </summary>
        public struct MediaItemsToDelete
        {
            private IList<MedialistResponse> _itemsToDelete;

            public MediaItemsToDelete(IList<MedialistResponse> itemsToDelete)
            {
                _itemsToDelete = itemsToDelete;
            }

            /// <summary>
            /// Each read makes a new read-only wrapper over the stored list rather than a copy; a
            /// null list makes the ReadOnlyCollection constructor throw.
            /// </summary>
            public System.Collections.ObjectModel.ReadOnlyCollection<MedialistResponse> IdsToDelete
            {
                get
                {
                    return new System.Collections.ObjectModel.ReadOnlyCollection<MedialistResponse>(_itemsToDelete);
                }
            }

            public int Count
            {
                get
                {
                    return _itemsToDelete.Count;
                }
            }
        }

        public FtmTreeVaultMediaCloudService(string syncId)
            : base(syncId)
        {
        }

        /// <summary>
        /// Counts by enumerating MediaHelperUtils.MediaIdToUpload in full, so the cost is that of
        /// building the whole upload list.
        /// </summary>
        public int GetMediaFileCountToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default(CancellationToken))
        {
            return MediaHelperUtils.MediaIdToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken).Count();
        }

        /// <summary>
        /// Runs on the thread pool, so the caller gets a task right away; the same enumerable is
        /// first counted for progress and then walked by the parallel loop.
        /// </summary>
        public Task UploadMedias(IDatabaseManager databaseManager, string pathToMediaDirectory, IJobService job, MediaType mediaType, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default(CancellationToken))
        {
            return Task.Run(async delegate
            {
                IEnumerable<(ITreeVaultMediaHelperService, long)> mediaToUpload = MediaHelperUtils.MediaIdToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken);
                progressUpload?.SetNumberOfParts(mediaToUpload.Count());
                // Each worker uploads synchronously through UploadMediaTask and reports one
                // progress part whether that call returned true or false. Only an exception that
                // UploadMediaTask rethrows ends the item before its progress is reported.
                await TaskParallel.ForEachAsync(mediaToUpload, ((ITreeVaultMediaHelperService, long) media, CancellationToken cancelTokenInner) =>
                 {
                     UploadMediaTask(media.Item1, media.Item2, databaseManager, pathToMediaDirectory, job, cancelTokenInner);
                     progressUpload?.PartOfComplete(ProgressAction.SyncMedia);
                     return Task.CompletedTask;
                 }, MaxThreadsForTreeVault, cancelToken);
            }, cancelToken);
        }

        /// <summary>
        /// Fetches a fresh server list, which also refreshes the cache. It turns each entry into a
        /// (helper, id) pair and passes the pairs that survive the filters to
        /// MediaApi.DownloadMedias.
        /// </summary>
        public async Task DownloadMedias(IDatabaseManager databaseManager, string pathToMediaDirectory, bool? service = null, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            // Without a media directory only helpers marked IsInternalMedia are kept, and no
            // placeholder files are made afterwards.
            bool pathIsAbsent = string.IsNullOrWhiteSpace(pathToMediaDirectory);
            IList<MedialistResponse> mediaIdToDownload = await GetMediaInfoList(cancelToken);
            // Entries whose type has no helper are dropped before the service argument is applied
            // through MediaHelperUtils.FilterByService.
            await MediaApi.DownloadMedias(SyncId, databaseManager, pathToMediaDirectory, (from mediaInfo in mediaIdToDownload
                                                                                          select (MediaHelperUtils.GetHelperByType(mediaInfo.Type), mediaInfo.ID) into x
                                                                                          where x.Item1 != null && ((!pathIsAbsent) || x.Item1.IsInternalMedia)
                                                                                          where MediaHelperUtils.FilterByService(x.Item1, service)
                                                                                          select x), cancelToken, progress);
            // Runs only after the download call has completed, and only when there is a directory
            // to put files in.
            if (!pathIsAbsent)
            {
                CreateEmptyFiles(databaseManager, pathToMediaDirectory);
            }
        }

        /// <summary>
        /// Gives each zero-length media file record an empty file on disk and reports that file
        /// through OnDownloadCompleted. All of this happens inside one synchronous call on the
        /// SQLite database queue.
        /// </summary>
        public static void CreateEmptyFiles(IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            ISQLiteDatabaseManager sqliteDatabaseManager = databaseManager as ISQLiteDatabaseManager;
            // A manager that is not an ISQLiteDatabaseManager makes the whole method do nothing.
            sqliteDatabaseManager?.DatabaseQueue.ExecuteSync(delegate (SQLiteConnection conn)
            {
                IList<long> idList = databaseManager.GetMediaFileProvider().GetZeroLengthMediaFileIds();
                // A null or empty id list ends the call before any helper or path work.
                if (!idList?.Any() ?? true)
                {
                    return;
                }
                // One helper, fetched once by type id, resolves the path of every id in the list.
                ITreeVaultMediaHelperService helper = MediaHelperUtils.GetHelperByType(13);
                foreach (long id in idList)
                {
                    string path = helper.GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);
                    // The path is split into folder, base name and extension so that a free name
                    // can be picked in the same folder.
                    string directory = Path.GetDirectoryName(path);
                    string nameWithoutExtension = Path.GetFileNameWithoutExtension(path);
                    string extension = Path.GetExtension(path);
                    try
                    {
                        // A null directory, or an IOException while creating it, returns from the
                        // whole delegate, so the ids after this one are not handled in this call.
                        if (directory == null)
                        {
                            return;
                        }
                        DirectoryInfo di = new DirectoryInfo(directory);
                        if (!di.Exists)
                        {
                            di.Create();
                        }
                    }
                    catch (IOException)
                    {
                        return;
                    }
                    // The final path comes from FTM.Shared.Utils.FindNextAvailableFileName, given
                    // the folder, base name and extension, and OnDownloadCompleted records that
                    // path.
                    path = FTM.Shared.Utils.FindNextAvailableFileName(directory, nameWithoutExtension, extension);
                    try
                    {
                        // Dispose closes the handle at once and leaves the file empty; any failure
                        // here or in OnDownloadCompleted is swallowed, and the loop moves on to
                        // the next id.
                        File.Create(path).Dispose();
                        helper.OnDownloadCompleted(databaseManager, id, path);
                    }
                    catch
                    {
                    }
                }
            });
        }

        /// <summary>
        /// Always queries the server rather than the cache, and wraps the complete list.
        /// </summary>
        public async Task<MediaItemsToDelete> GetAllMediaContent(CancellationToken cancelToken = default(CancellationToken))
        {
            IList<MedialistResponse> all = await GetMediaInfoList(cancelToken);
            return new MediaItemsToDelete(all);
        }

        public Task DeleteMediaItemsFromServer(MediaItemsToDelete itemsToDelete, IJobService job, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // Progress parts are set to the total before any deletion starts; each item then
            // reports one DeleteMedia part when its DeleteMedia call completes.
            progressUpload?.SetNumberOfParts(itemsToDelete.IdsToDelete.Count);
            return TaskParallel.ForEachAsync(itemsToDelete.IdsToDelete, async delegate (MedialistResponse mediaInfo, CancellationToken cancelTokenInternal)
            {
                await DeleteMedia(mediaInfo.Type, mediaInfo.ID, job, cancelTokenInternal);
                progressUpload?.PartOfComplete(ProgressAction.DeleteMedia);
            }, MaxThreadsForTreeVault, cancelToken);
        }

        /// <summary>
        /// With service null every server item is deleted; otherwise only the items whose type
        /// helper passes FilterByService(service) are deleted.
        /// </summary>
        public async Task DeleteAllMediaContentFromServer(IJobService job, bool? service, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default(CancellationToken))
        {
            MediaItemsToDelete itemsToDelete = await GetAllMediaContent(cancelToken);
            if (service.HasValue)
            {
                service.GetValueOrDefault();
                List<MedialistResponse> actualIdsToDelete = itemsToDelete.IdsToDelete.Where((MedialistResponse x) => MediaHelperUtils.GetHelperByType(x.Type).FilterByService(service)).ToList();
                // The wrapper is rebuilt only when filtering removed something, so an unfiltered
                // list keeps the original wrapper.
                if (itemsToDelete.Count != actualIdsToDelete.Count)
                {
                    itemsToDelete = new MediaItemsToDelete(actualIdsToDelete);
                }
            }
            await DeleteMediaItemsFromServer(itemsToDelete, job, progressUpload, cancelToken);
        }

        /// <summary>
        /// Compares the server list with local media and recent journal changes to plan a sync for
        /// one media type.
        /// </summary>
        public Task<MediaItemsToProcess> GetItemsToProcess(IDatabaseManager databaseManager, IEnumerable<JournalRecord> changes, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default(CancellationToken))
        {
            bool needDeleteMediaWhichAreNotInScope = false;
            return Task.Run(async () => {
                // The server request is started first and awaited only after the local lists are
                // built, so the two overlap.
                Task<IList<MedialistResponse>> getMediaInfoList = GetMediaInfoList(cancelToken);
                // Keeps only the last delete or file-hash change for each (Id, TableName).
                List<JournalRecord> lastChanges = GetLastChanges(changes);
                // Each local item carries a Present flag. All items count when spotting
                // server-only media; only present ones count when spotting local-only media.
                List<(int TypeId, long Id, bool Present)> actualMedia = MediaHelperUtils.MediaInfoToSync(databaseManager, pathToMediaDirectory, mediaType, cancelToken).ToList();
                IEnumerable<(int TypeId, long Id)> idsOfAllLocalMedia = actualMedia.Select((x) => (TypeId: x.TypeId, Id: x.Id));
                IEnumerable<(int TypeId, long Id)> idsOfExistedLocalMedia = from x in actualMedia
                                                                            where x.Present == true
                                                                            select (x.TypeId, x.Id);
                IList<MedialistResponse> list = await getMediaInfoList;
                List<(int TypeId, long Id)> serverMediaIds = null;

                if (!needDeleteMediaWhichAreNotInScope)
                {
                    // For MediaType.Service only server entries flagged Service are compared; for
                    // any other media type every entry is compared.
                    serverMediaIds = list.Where(delegate (MedialistResponse x)
                    {
                        if (mediaType == MediaType.Service)
                        {
                            return x.Service == true;
                        }
                        return true;
                    }).Select((MedialistResponse x) => (x.Type, x.ID)).ToList();
                }
                else
                {
                    serverMediaIds = list.Select((MedialistResponse x) => (x.Type, x.ID)).ToList();
                }
                // Server pairs with no local record at all, present or not. Example: server
                // {(1,1),(1,2)} and local {(1,2) absent, (1,3) present} give (1,1) here.
                List<(int TypeId, long Id)> mediaIdsToInsert = serverMediaIds.Except(idsOfAllLocalMedia).ToList();
                // Present local pairs missing on the server. With the same example this gives
                // (1,3), while (1,2) is in neither list because its record exists locally.
                List<(int TypeId, long Id)> mediaIdsToDelete = idsOfExistedLocalMedia.Except(serverMediaIds).ToList();
                // A change counts as an update when one of its helpers reports a file-hash change.
                // It becomes (helper TypeId, change Id), and Intersect keeps only pairs already on
                // the server while also removing duplicates.
                List<(int TypeId, long Id)> idsToUpdate = lastChanges.SelectMany((JournalRecord change) => from mediaHelper in MediaHelperUtils.GetHelpersByChange(change)
                                                                                                           select (HelperService: mediaHelper, Change: change)).Where(((ITreeVaultMediaHelperService HelperService, JournalRecord Change) pair) => pair.HelperService?.IsUpdateFileHashChange(pair.Change) ?? false).Select(((ITreeVaultMediaHelperService HelperService, JournalRecord Change) pair) => (pair.HelperService.TypeId, pair.Change.Id)).Intersect(serverMediaIds).ToList();
                // Arguments go in constructor order (insert, update, delete): local-only media
                // becomes IdsToInsert for upload, and server-only media becomes IdsToDelete for
                // removal from the server.
                return new MediaItemsToProcess(mediaIdsToDelete, idsToUpdate, mediaIdsToInsert);
            }, cancelToken);
        }

        /// <summary>
        /// Applies a plan in three phases: server deletions, uploads of new items, then
        /// delete-and-reupload of updated items. Each phase runs in parallel and finishes before
        /// the next one starts.
        /// </summary>
        public async Task SyncMedias(IDatabaseManager databaseManager, MediaItemsToProcess itemsToProcess, IJobService job, string mediaDirectory, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // Progress parts are set only for a non-empty phase, so an empty phase leaves the
            // previous count in place.
            if (itemsToProcess.IdsToDelete.Count > 0)
            {
                progressUpload?.SetNumberOfParts(itemsToProcess.IdsToDelete.Count);
            }
            await TaskParallel.ForEachAsync(itemsToProcess.IdsToDelete, async delegate ((int TypeId, long Id) media, CancellationToken cancelTokenInternal)
            {
                await DeleteMedia(media.TypeId, media.Id, job, cancelTokenInternal);
                progressUpload?.PartOfComplete(ProgressAction.DeleteMedia);
            }, MaxThreadsForTreeVault, cancelToken);
            // Only helpers whose MediaType has the SpecialDataImportant flag are counted, which
            // matches the items that report progress in the loop below.
            List<ITreeVaultMediaHelperService> idsToUploadOnCloudMedias = itemsToProcess.IdsToInsert.Select<(int TypeId, long Id), ITreeVaultMediaHelperService>(((int TypeId, long Id) x) => MediaHelperUtils.GetHelperByType(x.TypeId)).Where((ITreeVaultMediaHelperService y) => y.MediaType.HasFlag(MediaType.SpecialDataImportant)).ToList();
            if (idsToUploadOnCloudMedias.Count > 0)
            {
                progressUpload?.SetNumberOfParts(idsToUploadOnCloudMedias.Count);
            }
            List<(int TypeId, long Id)> uploadedMedia = new List<(int TypeId, long Id)>();
            // Pairs of other types are skipped here and left out of uploadedMedia, which later
            // keeps IsMediaUploadedToTreeVault false.
            await TaskParallel.ForEachAsync(itemsToProcess.IdsToInsert, (((int TypeId, long Id) media, CancellationToken cancelTokenInternal) =>
            {
                ITreeVaultMediaHelperService helper = MediaHelperUtils.GetHelperByType(media.TypeId);
                if (helper.MediaType.HasFlag(MediaType.SpecialDataImportant))
                {
                    UploadMediaTask(helper, media.Id, databaseManager, mediaDirectory, job, cancelTokenInternal);
                    // Workers run in parallel, so the additions to uploadedMedia in the two loops
                    // are made under its lock.
                    lock (uploadedMedia)
                    {
                        uploadedMedia.Add(media);
                    }
                    progressUpload?.PartOfComplete(ProgressAction.SyncMedia);
                }
                return Task.CompletedTask;
            }), MaxThreadsForTreeVault, cancelToken);
            List<(int TypeId, long Id)> idsToInsertAfterUpdate = new List<(int TypeId, long Id)>();
            // Pairs already removed in the delete phase, so the update loop does not delete them a
            // second time.
            HashSet<(int, long)> hashIdsToDelete = new HashSet<(int TypeId, long Id)>(itemsToProcess.IdsToDelete);
            if (itemsToProcess.IdsToUpdate.Count > 0)
            {
                progressUpload?.SetNumberOfParts(itemsToProcess.IdsToUpdate.Count);
            }
            await TaskParallel.ForEachAsync(itemsToProcess.IdsToUpdate, delegate ((int TypeId, long Id) media, CancellationToken cancelTokenInternal)
            {
                // An updated item is first deleted from the server, synchronously, before its new
                // content is sent.
                if (!hashIdsToDelete.Contains(media))
                {
                    DeleteMediaTask(media.TypeId, media.Id, job, cancelTokenInternal);
                }
                ITreeVaultMediaHelperService helper = MediaHelperUtils.GetHelperByType(media.TypeId);
                // Items of other types are deleted but not re-uploaded; they go to
                // idsToInsertAfterUpdate, which keeps IsMediaUploadedToTreeVault false.
                if (helper.MediaType.HasFlag(MediaType.SpecialDataImportant))
                {
                    UploadMediaTask(helper, media.Id, databaseManager, mediaDirectory, job, cancelTokenInternal);
                    lock (uploadedMedia)
                    {
                        uploadedMedia.Add(media);
                    }
                }
                else
                {
                    idsToInsertAfterUpdate.Add(media);
                }
                progressUpload?.PartOfComplete(ProgressAction.SyncMedia);
                return Task.CompletedTask;
            }, MaxThreadsForTreeVault, cancelToken);
            // The cache is cleared only when the plan had work in it, so the next cached read
            // fetches a fresh list.
            if (itemsToProcess.IdsToDelete.Any() || itemsToProcess.IdsToUpdate.Any() || itemsToProcess.IdsToInsert.Any())
            {
                ResetCachedMediaInfoList();
            }

            // True only if every IdsToInsert pair was uploaded and no updated item was deferred.
            // Example: inserts {(1,5),(1,6)}, where (1,6) lacks SpecialDataImportant, leave (1,6)
            // after Except and so give false.
            databaseManager.GetTreeVaultJournalProvider().IsMediaUploadedToTreeVault = !itemsToProcess.IdsToInsert.Except(uploadedMedia).Any() && idsToInsertAfterUpdate.Count == 0;
        }

        /// <summary>
        /// Plans and then applies a sync; the journal changes and the media type affect only the
        /// planning step.
        /// </summary>
        public async Task SyncMedias(IDatabaseManager databaseManager, IEnumerable<JournalRecord> changes, string pathToMediaDirectory, MediaType mediaType, IJobService job, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default(CancellationToken))
        {
            MediaItemsToProcess itemsToProcess = await GetItemsToProcess(databaseManager, changes, pathToMediaDirectory, mediaType, cancelToken);
            await SyncMedias(databaseManager, itemsToProcess, job, pathToMediaDirectory, progressUpload, cancelToken);
        }

        /// <summary>
        /// Local candidates from MediaInfoToUpload minus the pairs already in the server list,
        /// which may be served from the 120-second cache.
        /// </summary>
        private async Task<List<(int TypeId, long Id)>> GetMediaToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default(CancellationToken))
        {
            Task<IList<MedialistResponse>> getMediaInfoList = GetCachedMediaInfoList(cancelToken);
            IEnumerable<(int TypeId, long Id)> idsOfPresentMedia = MediaHelperUtils.MediaInfoToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken).Select((a) => (TypeId: a.TypeId, Id: a.Id));
            List<(int TypeId, long Id)> existedOnServerMedia = ((await getMediaInfoList).Select((x) => (TypeId: x.Type, Id: x.ID))).ToList();
            return idsOfPresentMedia.Except(existedOnServerMedia).ToList();
        }

        /// <summary>
        /// Sums the sizes of local upload candidates not yet on the server and divides by 1024 with
        /// integer division. Sizes 1500 and 1000 give 2500 / 1024 = 2.
        /// </summary>
        public async Task<long> GetMediaSizeInKbToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default(CancellationToken))
        {
            Task<IList<MedialistResponse>> getMediaInfoList = GetCachedMediaInfoList(cancelToken);
            List<(int TypeId, long Id, long Size)> presentMedia = MediaHelperUtils.MediaInfoToUpload(databaseManager, pathToMediaDirectory, mediaType, cancelToken).ToList();
            IList<MedialistResponse> mediaList = await getMediaInfoList;
            // The dictionary serves only as a set of (Type, ID) keys, with every value null;
            // duplicate keys in the server list make ToDictionary throw.
            Dictionary<Tuple<int, long>, MedialistResponse> serverMediaIds = mediaList.ToDictionary((MedialistResponse a) => Tuple.Create(a.Type, a.ID), (MedialistResponse _) => (MedialistResponse)null);
            return presentMedia.Where(((int TypeId, long Id, long Size) m) => !serverMediaIds.ContainsKey(Tuple.Create(m.TypeId, m.Id))).Sum(((int TypeId, long Id, long Size) a) => a.Size) / 1024;
        }

        /// <summary>
        /// Returns the first, common half of the CommonDataUsual items still to upload, or null
        /// rather than an empty list when GetMediaToUpload finds nothing.
        /// </summary>
        public async Task<IReadOnlyList<(int TypeId, long Id)>> GetCommonMediaToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            List<(int TypeId, long Id)> mediaIdToUpload = await GetMediaToUpload(databaseManager, pathToMediaDirectory, MediaType.CommonDataUsual);
            if (mediaIdToUpload.Count > 0)
            {
                return MediaHelperUtils.SplitMediaByIsService(mediaIdToUpload).Item1;
            }
            return null;
        }

        /// <summary>
        /// Starts a new upload run, replacing any run in progress, and reports for the common part
        /// and the service part whether it finished with nothing left to upload.
        /// </summary>
        public async Task<(bool IsCommonUploaded, bool IsServiceUploaded)> StartUploadingMedia(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, IDocumentCloudService docSrv, IProgressNotificationTV progressUpload = null, Action syncStarted = null, Action<Exception, bool> onSizeLimitExceed = null)
        {
            // An earlier run is cancelled hard and awaited, with its exceptions ignored, before
            // the fields are replaced.
            if (_uploadingMediaTask != null)
            {
                _cancelUploading?.Cancel();
                try
                {
                    await _uploadingMediaTask;
                }
                catch
                {
                }
            }
            _cancelUploading = new CancellationTokenSource();
            _stopUploading = new CancellationTokenSource();
            using CancellationTokenSource unitedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancelUploading.Token, _stopUploading.Token);
            bool? isUploadedService = null;
            bool? isUploadedCommon = null;
            try
            {
                List<(int TypeId, long Id)> mediasToUpload = await GetMediaToUpload(databaseManager, pathToMediaDirectory, mediaType, unitedCancellationTokenSource.Token);
                if (mediasToUpload.Count > 0)
                {
                    // Service items are uploaded first and common items second, one after the
                    // other inside the same task.
                    var (commonMedias, service) = MediaHelperUtils.SplitMediaByIsService(mediasToUpload);
                    async Task<bool> SpecialMediaUpload()
                    {
                        if (service.Count > 0)
                        {
                            return await StartUploadingMediaImpl(service, databaseManager, pathToMediaDirectory, docSrv, isService: true, progressUpload, syncStarted, onSizeLimitExceed);
                        }
                        return true;
                    }
                    async Task<bool> SimpleMediaUpload()
                    {
                        if (commonMedias.Count > 0)
                        {
                            var mediaBaseIds = commonMedias.Select(x => (Id: x.Id, Type: (CloudMediaType)x.TypeId, State: CloudMediaState.NotUploaded));
                            // Common items are first passed to the cloud media provider's
                            // InsertOrReplace with the state NotUploaded.
                            databaseManager.GetCloudMediaProvider().InsertOrReplace(mediaBaseIds);
                            return await StartUploadingMediaImpl(commonMedias, databaseManager, pathToMediaDirectory, docSrv, isService: false, progressUpload, syncStarted, onSizeLimitExceed);
                        }
                        return true;
                    }
                    Task uploadingMediaTask = Task.Run(async () =>
                    {
                        isUploadedService = await SpecialMediaUpload();
                        isUploadedCommon = await SimpleMediaUpload();
                    }, unitedCancellationTokenSource.Token);
                    // Stored so that CancelUploadingMedia and StopUploadingMedia can await this
                    // run.
                    _uploadingMediaTask = uploadingMediaTask;
                    await uploadingMediaTask;
                }
                else
                {
                    // Nothing to upload counts as fully uploaded for both parts.
                    isUploadedService = true;
                    isUploadedCommon = true;
                }
            }
            catch (OperationCanceledException ex) when (ex.CancellationToken != _cancelUploading.Token)
            {
            }
            finally
            {
                // Runs on every exit, including a cancellation that propagates, so the next
                // StartUploadingMedia finds no running task.
                ClearUploadingFields();
                unitedCancellationTokenSource.Dispose();
            }
            // The filter above lets through only a cancellation tied to the _cancelUploading token
            // itself and swallows any other. A part that never ran, such as after a swallowed
            // cancellation, stays null and reads as false.
            return (IsCommonUploaded: (isUploadedCommon == true), IsServiceUploaded: (isUploadedService == true));
        }

        /// <summary>
        /// Uploads one list in chunks. Each chunk goes inside its own job, which is committed and
        /// awaited before the next chunk starts, and the method returns true only when every item
        /// was uploaded.
        /// </summary>
        private async Task<bool> StartUploadingMediaImpl(IReadOnlyList<(int TypeId, long Id)> mediasToUpload, IDatabaseManager databaseManager, string pathToMediaDirectory, IDocumentCloudService docSrv, bool isService, IProgressNotificationTV progressUpload = null, Action syncStarted = null, Action<Exception, bool> onSizeLimitExceed = null)
        {
            ProgressAction progressAction = (isService ? ProgressAction.Media : ProgressAction.CommonMedia);
            // Copy from which successful uploads are removed; whatever remains decides the return
            // value.
            List<(int TypeId, long Id)> restMediasToUpload = new List<(int TypeId, long Id)>(mediasToUpload);
            using CancellationTokenSource unitedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancelUploading.Token, _stopUploading.Token);
            ITreeVaultJournalProvider treeVaultJournalProvider = databaseManager.GetTreeVaultJournalProvider();
            // For service media the sync-started callback fires once, before any chunk. For common
            // media it fires later, and only when the server first allows media.
            if (isService && mediasToUpload.Any())
            {
                syncStarted?.Invoke();
            }
            ParallelOptions options = new ParallelOptions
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
            // Service media goes in chunks of MediaUploadChunkSize; common media uses
            // int.MaxValue, so its loop runs once with the whole list.
            int mediaUploadChunkSize = (isService ? MediaUploadChunkSize : int.MaxValue);
            // The loop also ends once a stop is requested or a size-limit error has been recorded.
            for (int i = 0; i < mediasToUpload.Count && !_stopUploading.IsCancellationRequested && !criticalUploadError.HasValue; i += mediaUploadChunkSize)
            {
                progressUpload?.ContinueLoad(progressAction);
                IEnumerable<(int TypeId, long Id)> uploadingItems = mediasToUpload.Skip(i).Take(mediaUploadChunkSize);
                // The second argument is true for common media.
                IJobService job = await docSrv.StartJob(treeVaultJournalProvider, !isService);
                List<(ITreeVaultMediaHelperService helper, long mediaId, bool isCompleted, Exception exception)> uploadedFiles = new List<(ITreeVaultMediaHelperService helper, long mediaId, bool isCompleted, Exception exception)>();
                try
                {
                    if (!isService)
                    {
                        bool isMediaAllowedPrev = treeVaultJournalProvider.IsMediaAllowed;
                        if (!isMediaAllowedPrev && job.AllowMedia == true)
                        {
                            syncStarted?.Invoke();
                        }
                        // A job that allows media turns IsMediaAllowed on, and the callback fires
                        // only on a false-to-true change. A job that does not allow media is
                        // cancelled and ends the whole loop.
                        treeVaultJournalProvider.IsMediaAllowed = job.AllowMedia == true;
                        if (job.AllowMedia != true)
                        {
                            await job.Cancel(CancellationToken.None);
                            break;
                        }
                    }
                    TreeVaultServerCommitResultHandler commitResultHandler;
                    try
                    {
                        try
                        {
                            // Items run on up to MaxThreadsForTreeVault threads, and no new item
                            // starts once the linked token fires. The item upload itself watches
                            // only _cancelUploading.
                            Parallel.ForEach(uploadingItems, options, delegate ((int TypeId, long Id) media)
                            {
                                ITreeVaultMediaHelperService helper = MediaHelperUtils.GetHelperByType(media.TypeId);
                                try
                                {
                                    bool isUploaded = UploadMediaTask(helper, media.Id, databaseManager, pathToMediaDirectory, job, _cancelUploading.Token);
                                    if (isUploaded)
                                    {
                                        // restMediasToUpload and uploadedFiles are shared by the
                                        // workers, so both are changed under locks.
                                        lock (restMediasToUpload)
                                        {
                                            restMediasToUpload.Remove(media);
                                        }
                                    }
                                    lock (uploadedFiles)
                                    {
                                        // Every outcome is recorded, including an upload that
                                        // returned false, so each one reaches OnUploadingComplete
                                        // after the job is disposed.
                                        uploadedFiles.Add((helper, media.Id, isUploaded, null));
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // A thrown item is recorded with its exception and then
                                    // rethrown, so Parallel.ForEach stops the chunk.
                                    lock (uploadedFiles)
                                    {
                                        uploadedFiles.Add((helper, media.Id, false, exc));
                                    }
                                    throw;
                                }
                                progressUpload?.PartOfComplete(progressAction);
                            });
                        }
                        catch (Exception sizeLimitEx) when (sizeLimitEx.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
                        {
                            // A size-limit error marks the run as failed, and only the first such
                            // exception is kept for the callback; the chunk is still committed
                            // below.
                            criticalUploadError = CloudMediaState.UploadError;
                            if (criticalSizeLimitException == null)
                            {
                                criticalSizeLimitException = sizeLimitEx;
                            }
                        }
                        catch (AggregateException aggregateEx)
                        {
                            // Other aggregated failures are ignored unless one of them is a
                            // cancellation of _cancelUploading, which is rethrown.
                            Exception exception = aggregateEx.FindOperationCanceledException(_cancelUploading.Token);
                            if (exception != null)
                            {
                                throw exception;
                            }
                        }
                        catch (OperationCanceledException canceledEx) when (canceledEx.CancellationToken != _cancelUploading.Token)
                        {
                        }
                        // A cancellation from the linked token, such as a stop, is swallowed
                        // above, so the items finished so far are still committed.
                        progressUpload?.Commit();
                        // The job id is stored before the commit begins and cleared again if
                        // BeginCommit throws, so it remains stored only when BeginCommit returned.
                        treeVaultJournalProvider.PendingJobId = job.Id;
                        try
                        {
                            await job.BeginCommit(CancellationToken.None);
                        }
                        catch
                        {
                            treeVaultJournalProvider.PendingJobId = null;
                            throw;
                        }
                        commitResultHandler = new TreeVaultServerCommitResultHandler(treeVaultJournalProvider, docSrv);
                    }
                    finally
                    {
                        // Runs even when committing throws: the job is disposed, and then each
                        // recorded file result goes to its helper's OnUploadingComplete.
                        await job.DisposeAsync();
                        foreach (var uploaded in uploadedFiles)
                        {
                            uploaded.helper.OnUploadingComplete(databaseManager, uploaded.mediaId, uploaded.isCompleted, uploaded.exception);
                        }
                    }
                    // The chunk ends only after the commit result is handled; this wait, unlike
                    // BeginCommit, watches _cancelUploading.
                    await commitResultHandler.WaitAndHandleResult(_cancelUploading.Token);
                }
                catch (Exception ex) when (ex.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
                {
                    // A size-limit error from committing or from the result is handled the same
                    // way as one from the uploads.
                    criticalUploadError = CloudMediaState.UploadError;
                    if (criticalSizeLimitException == null)
                    {
                        criticalSizeLimitException = ex;
                    }
                }
                progressUpload?.Committed();
                // Each finished chunk clears the server list cache.
                ResetCachedMediaInfoList();
            }
            progressUpload?.ResetIteration();
            if (criticalUploadError.HasValue)
            {
                // On a size-limit failure every cloud media row is given UploadError, and the
                // callback receives the first such exception with false.
                databaseManager.GetCloudMediaProvider().SetStateForAllMedia(criticalUploadError.Value);
                if (criticalSizeLimitException != null && onSizeLimitExceed != null)
                {
                    onSizeLimitExceed(criticalSizeLimitException, false);
                }
            }
            // True when every input item was uploaded in some chunk; an empty input gives true.
            return restMediasToUpload.Count == 0;
        }

        /// <summary>
        /// Hard cancel: cancels _cancelUploading and waits for the running task, ignoring its
        /// exceptions; when no run is active it just completes.
        /// </summary>
        public async Task CancelUploadingMedia()
        {
            _cancelUploading?.Cancel();
            Task uploadingMediaTask = _uploadingMediaTask;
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
        }

        /// <summary>
        /// Soft stop: cancels _stopUploading and waits for the run to end at its chunk boundary. If
        /// the caller's token fires while waiting, the run is cancelled hard.
        /// </summary>
        public async Task StopUploadingMedia(CancellationToken cancelToken = default(CancellationToken))
        {
            _stopUploading?.Cancel();
            Task uploadingMediaTask = _uploadingMediaTask;
            if (uploadingMediaTask != null)
            {
                using CancellationTokenRegistration registration = cancelToken.Register(delegate
                {
                    _cancelUploading?.Cancel();
                });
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
        }

        /// <summary>
        /// Resets state after a run; both sources are disposed and nulled, so a Cancel or Stop call
        /// made afterwards finds nothing to cancel.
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
        /// Keeps the changes that some helper treats as a delete or a file-hash update, then keeps
        /// only the last record for each (Id, TableName) in input order. Example: records for Id 7
        /// in one table at positions 1, 4 and 9 leave only the record at position 9.
        /// </summary>
        public static List<JournalRecord> GetLastChanges(IEnumerable<JournalRecord> changes)
        {
            return (from change in changes
                    where MediaHelperUtils.GetHelpersByChange(change).Any((ITreeVaultMediaHelperService mediaHelper) => mediaHelper.IsDeleteChange(change) || mediaHelper.IsUpdateFileHashChange(change))
                    select change).GroupBy((JournalRecord x) => (x.Id, x.TableName), (key, IEnumerable<JournalRecord> records) => records.Last()).ToList();
        }

        /// <summary>
        /// Runs DeleteMedia synchronously for use inside parallel workers. A cancellation of this
        /// token is rethrown unwrapped; other failures keep their AggregateException.
        /// </summary>
        private void DeleteMediaTask(int typeId, long id, IJobService job, CancellationToken cancelToken)
        {
            Task task = DeleteMedia(typeId, id, job, cancelToken);
            try
            {
                task.Wait(cancelToken);
            }
            catch (AggregateException ex)
            {
                OperationCanceledException opEx;
                if ((opEx = ex.InnerException as OperationCanceledException) != null && opEx.CancellationToken == cancelToken)
                {
                    throw ex.InnerException;
                }
                throw;
            }
        }

        /// <summary>
        /// Uploads one media item synchronously and returns whether its content was sent.
        /// </summary>
        private bool UploadMediaTask(ITreeVaultMediaHelperService mediaHelper, long mediaId, IDatabaseManager databaseManager, string pathToMediaDirectory, IJobService job, CancellationToken cancelToken)
        {
            bool isUploaded = false;
            try
            {
                // Preparation runs for every item before the method decides whether a stream or a
                // file is sent.
                mediaHelper.PrepareMediaToUpload(mediaId, databaseManager, pathToMediaDirectory);
                // A virtual helper may supply the content as a stream; otherwise the file at the
                // helper's full path is sent.
                if (mediaHelper is ITreeVaultVirtualMediaHelperService virtualHelperService && virtualHelperService.ShouldUseStream(mediaId, databaseManager))
                {
                    using (Stream mediaStream = virtualHelperService.GetMediaStream(mediaId, databaseManager, pathToMediaDirectory))
                    {
                        // No stream means there is nothing to send, and the item counts as not
                        // uploaded.
                        if (mediaStream == null)
                        {
                            return false;
                        }
                        // A seekable stream is wrapped in a provider whose callback sets Position
                        // to 0 before handing the stream out, so each request for the content
                        // starts at the beginning. A non-seekable stream is sent as it is.
                        if (mediaStream.CanSeek)
                        {
                            UploadMediaTaskInternal(mediaHelper.TypeId, mediaId, new CustomStreamProviderWrapper(new NonClosableStream(mediaStream), false, (Stream stream) =>
                            {
                                stream.Position = 0L;
                                return Task.FromResult(stream);
                            }), job, mediaHelper.IsService(), cancelToken);
                        }
                        else
                        {
                            UploadMediaTaskInternal(mediaHelper.TypeId, mediaId, mediaStream, job, mediaHelper.IsService(), cancelToken);
                        }
                        return true;
                    }
                }
                string path = mediaHelper.GetFullPathToMedia(mediaId, databaseManager, pathToMediaDirectory, true);
                // A missing path or a missing file leaves isUploaded false without raising an
                // error.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    using FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    UploadMediaTaskInternal(mediaHelper.TypeId, mediaId, new CustomStreamProviderWrapper(new NonClosableStream(fileStream), false, (Stream stream) =>
                    {
                        stream.Position = 0L;
                        return Task.FromResult(stream);
                    }), job, mediaHelper.IsService(), cancelToken);
                    isUploaded = true;
                }
            }
            catch (IOException)
            {
            }
            catch (Exception ex)
            {
                // IO errors and most other failures, a cancellation included, end in false. A
                // media-disabled error also turns IsMediaAllowed off, and only a size-limit error
                // is rethrown for the chunk logic.
                if (ex.HasErrorCode(Error.CodeEnum.MEDIAUPLOADDISABLED))
                {
                    databaseManager.GetTreeVaultJournalProvider().IsMediaAllowed = false;
                }
                if (ex.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
                {
                    throw;
                }
            }
            return isUploaded;
        }

        /// <summary>
        /// Both overloads block on UploadMedia and rethrow the first inner exception of an
        /// AggregateException, so the callers' HasErrorCode checks see the original exception.
        /// </summary>
        private void UploadMediaTaskInternal(int mediaType, long mediaId, Stream mediaContent, IJobService job, bool? service, CancellationToken cancelToken)
        {
            Task task = UploadMedia(mediaType, mediaId, mediaContent, job, service, cancelToken);
            try
            {
                task.Wait(cancelToken);
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
                throw;
            }
        }

        /// <summary>
        /// Same as the stream overload, but for a provider that can hand the stream out again.
        /// </summary>
        private void UploadMediaTaskInternal(int mediaType, long mediaId, IReadableStreamProvider streamProvider, IJobService job, bool? service, CancellationToken cancelToken)
        {
            Task task = UploadMedia(mediaType, mediaId, streamProvider, job, service, cancelToken);
            try
            {
                task.Wait(cancelToken);
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
                throw;
            }
        }

        /// <summary>
        /// Every server fetch also refreshes the cache that GetCachedMediaInfoList reads.
        /// </summary>
        public override async Task<IList<MedialistResponse>> GetMediaInfoList(CancellationToken cancelToken = default(CancellationToken))
        {
            _lastGotMediaListFromServer = await base.GetMediaInfoList(cancelToken);
            _mediaListTime = DateTime.UtcNow;
            return _lastGotMediaListFromServer;
        }

        private IList<MedialistResponse> _lastGotMediaListFromServer;

        private DateTime _mediaListTime;

        /// <summary>
        /// Cache lifetime in seconds; GetCachedMediaInfoList compares against the same value
        /// written as 120.0.
        /// </summary>
        private const int CacheTime = 120;

        /// <summary>
        /// Returns the cached list while it is under 120 seconds old. For a list fetched at t, a
        /// call at t+119 s uses the cache and a call at t+120 s fetches again.
        /// </summary>
        public async Task<IList<MedialistResponse>> GetCachedMediaInfoList(CancellationToken cancelToken = default(CancellationToken))
        {
            if (_lastGotMediaListFromServer != null && (DateTime.UtcNow - _mediaListTime).TotalSeconds < 120.0)
            {
                return _lastGotMediaListFromServer;
            }
            return await GetMediaInfoList(cancelToken);
        }

        private void ResetCachedMediaInfoList()
        {
            // The list is nulled and the time moved back 240 seconds, twice the lifetime; either
            // step alone sends the next cached read to the server.
            _mediaListTime = DateTime.UtcNow.AddSeconds(-240.0);
            _lastGotMediaListFromServer = null;
        }
    }
}
