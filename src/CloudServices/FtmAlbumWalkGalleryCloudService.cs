/*
 * Wraps the gallery's node and media HTTP APIs: it lists, creates and deletes nodes and media,
 * uploads media, downloads it with progress, and keeps a disk cache of downloaded media keyed by
 * media id. The constructor builds two media API clients and refills the in-memory cache map from
 * files already in the cache directory. The batch download methods pick a destination file name
 * from the server's media list and then call the single-item DownloadMedia. That method fills the
 * cache file first and then copies it to the destination. The cache map is shared across
 * concurrent calls, and ClearCache empties both the map and the directory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Handlers;
using System.Threading;
using System.Threading.Tasks;
using FTM.Shared;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.Controls;
using Sync.JALTALOR.AlbumWalk;
using Sync.JALTALOR.AlbumWalkGallery.Api;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Сервис загрузки режима слайд-шоу
    /// </summary>
    class FtmAlbumWalkGalleryCloudService : IAlbumWalkGalleryCloudService
    {
        private readonly INodeApi _nodeApi;
        private readonly IMediaApi _mediaApi;
        /// <summary>
        /// Taken from the logger token's UserId and passed as the device id to the upload and
        /// complete-upload calls.
        /// </summary>
        private readonly string _deviceId;
        /// <summary>
        /// A second media client whose client pool supports progress handlers; only
        /// DownloadAlbumWalkMediaAsync uses it, so other media calls go through the default client.
        /// </summary>
        private readonly IMediaApi _mediaApiWithProgress;

        /// <summary>
        /// Cache files here are written by DownloadMedia under the bare media id, with no
        /// extension.
        /// </summary>
        public static string AWGalleryCachedMediaDir => Path.Combine(FileUtils.LongTermCacheDirectory, "AWGalleryCachedMediaDir");

        /// <summary>
        /// Кэшированные медиа. Key может быть как mediaId.extension (в случае облака), так и имя файла (в случае локальных других хранилищ)
        /// </summary>
        private readonly IDictionary<string, string> _cachedMedia = new ConcurrentDictionary<string, string>();

        public FtmAlbumWalkGalleryCloudService()
        {
            _nodeApi = new NodeApi();
            _mediaApi = new MediaApi();
            _deviceId = new WebServiceProxies.FTMSMKLogger.Authorization.JALTALORSyncLogSenderToken().UserId;

            // Server id, auth provider and base path are copied from the default configuration, so
            // the progress client reaches the same server with the same authentication; only the
            // client pool differs.
            var mediaApiConfiguration = new HttpConfiguration(HttpConfiguration.Default.UsedServerId);
            mediaApiConfiguration.AuthServiceProvider = HttpConfiguration.Default.AuthServiceProvider;
            mediaApiConfiguration.BasePath = HttpConfiguration.Default.BasePath;
            mediaApiConfiguration.ClientPool = new LimitedPersistentConnectionHttpClientWithProgressPool(0, new Uri(mediaApiConfiguration.BasePath), DecompressionMethods.GZip | DecompressionMethods.Deflate, mediaApiConfiguration);
            _mediaApiWithProgress = new MediaApi(mediaApiConfiguration);


            if (!Directory.Exists(AWGalleryCachedMediaDir))
            {
                Directory.CreateDirectory(AWGalleryCachedMediaDir);
            }
            else
            {
                // The map is rebuilt from disk so that files cached in an earlier run count as
                // hits; a file named "abc" becomes key "abc" with its full path as value.
                _cachedMedia.Clear();
                foreach (var fileName in Directory.GetFiles(AWGalleryCachedMediaDir))
                {
                    _cachedMedia[FileUtils.GetFileNameWithoutExtension(fileName)] = fileName;
                }

            }
        }
        
        public async Task<IList<MediaObject>> GetMediaObjects(CancellationToken cancelToken = default(CancellationToken))
        {
            // Returns null when the response itself is null, so callers must handle a null list.
            var medias = await _mediaApi.ListMediaAsync(cancelToken: cancelToken);
            return medias?.Medias;
        }

        public Task DeleteAlbumWalkMediaAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken))
        {
            return _mediaApi.DeleteMediaAsync(mediaId, cancelToken);
        }

        public async Task DownloadAlbumWalkMediaAsync(
            string mediaId,
            bool? isThumbnail,
            Stream destStream,
            IProgress<HttpProgressEventArgs> progress,
            CancellationToken cancelToken = default(CancellationToken))
        {
            // Uses the progress-capable client; the response stream provider is disposed by the
            // using block after the copy finishes.
            var tmp = await _mediaApiWithProgress.DownloadMediaOrThumbnailAsync(mediaId, isThumbnail, cancelToken);
            using (var responseStreamProvider = tmp)
            {
                // The handler is attached before the copy starts, so progress is reported while
                // the body is read.
                responseStreamProvider.AttachProgressHandler(progress);

                // The copy runs on the thread pool; the token only stops the task from starting
                // and does not interrupt a CopyTo already in progress.
                await Task.Run(() => responseStreamProvider.Stream.CopyTo(destStream), cancelToken);
            }
        }

        public async Task UploadAlbumWalkMediaAsync(
            Stream mediaData,
            string mediaId,
            string filename,
            decimal spotsNumber,
            string thumbnail,
            string caption = null,
            string description = null,
            string album = null,
            CancellationToken cancelToken = default(CancellationToken))
        {
            // Only the media id, filename, caption and description are placed in the create
            // request; the other fields are null or zero.
            var request = new CreateMediaRequest(mediaId, filename, null, caption, description, null, 0L, 0L);
            await _mediaApi.CreateMediaAsync(request, cancelToken);
            // The media record is created, then the data uploaded, then the upload completed; the
            // server expects this order. The data goes to the storage URL the server hands out.
            var uploadUrl = await _mediaApi.UploadMediaOrThumbnailAsync(mediaId, _deviceId, cancelToken: cancelToken);
            // A plain HttpClient is used for the PUT because the target is the storage URL
            // returned above, not the API base path.
            using (var storageClient = new System.Net.Http.HttpClient())
            using (var response = await storageClient.PutAsync(uploadUrl.Url, new System.Net.Http.StreamContent(mediaData), cancelToken))
                response.EnsureSuccessStatusCode();
            await _mediaApi.CompleteMediaUploadAsync(mediaId, _deviceId, cancelToken: cancelToken);
        }

        public async Task CreateNodesAsync(object node, CancellationToken cancelToken = default(CancellationToken))
        {
            // The argument must be a NodeObject at runtime; any other type makes the cast throw
            // InvalidCastException.
            var request = new CreateNodeRequest(new List<NodeObject>() { (NodeObject)node });
            await _nodeApi.CreateNodesAsync(request, cancelToken);
        }

        public async Task DeleteNodeAsync(dynamic node, CancellationToken cancelToken = default(CancellationToken))
        {
            // Members are bound at runtime, so the object must expose id and deviceid members or
            // the runtime binder throws.
            await _nodeApi.DeleteNodeAsync(node.id, node.deviceid, cancelToken);
        }

        public async Task<NodeObject> GetNodeAsync(string nodeId, CancellationToken cancelToken = default(CancellationToken))
        {
            var listNodes = await _nodeApi.GetNodeAsync(nodeId, cancelToken);

            // Returns the first node, or null when the response or its node list is null or empty.
            return listNodes?.Nodes?.FirstOrDefault();
        }

        public async Task<List<NodeObject>> GetListOfNodesAsync(CancellationToken cancelToken = default(CancellationToken))
        {
            var listNodes = await _nodeApi.ListOfNodesAsync(cancelToken);

            return listNodes?.Nodes;
        }

        public async Task<IList<IAWTapAlbum>> GetAlbums(CancellationToken cancelToken = default(CancellationToken))
        {
            var listNodes = await _nodeApi.ListOfNodesAsync(cancelToken);

            var listMedia = await _mediaApi.ListMediaAsync(cancelToken: cancelToken);

            // Indexes media by Id for the converter; ToDictionary throws if two media share an Id,
            // and the result is null if the media list is null.
            var mediaDict = listMedia?.Medias?.ToDictionary(a => a.Id, a => a);

            // Only the first node whose type is RootNode is converted; without one the method
            // returns null instead of an empty list.
            var rootNode = listNodes?.Nodes?.FirstOrDefault(a => a.ObjectType == NodeObject.ObjectTypeEnum.RootNode);

            return rootNode != null ? AlbumWalkUtils.ConvertRootNodeObjectToAWTapAlbums(rootNode, mediaDict) : null;
        }

        /// <summary>
        /// Загрузка кэшированных из облака фотографий, если их там нет
        /// </summary>
        /// <param name="mediaIds"></param>
        /// <param name="progressDlg"></param>
        /// <param name="currentIndex"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<(bool isAbortedByError, bool showCantDownloadAlert)> DownloadMedia(IList<(string mediaId, string destDir, bool useOriginalFilename)> mediaIds, IProgressCallback progressDlg, int currentIndex, CancellationToken token)
        {
            // Maps each media id to its server file name and to that name's extension, for use
            // when choosing destination names.
            var mediaNameMapping = new Dictionary<string, string>();
            var mediaExtensions = new Dictionary<string, string>();
            foreach (var i in await GetMediaObjects(token))
            {
                mediaNameMapping[i.Id] = i.FileName;
                mediaExtensions[i.Id] = FileUtils.GetExtension(i.FileName);
            }

            foreach (var (mediaId, destDir, useOriginalFilename) in mediaIds)
            {
                // Example: media "m1" with server file name "beach.png": with useOriginalFilename
                // the file is "beach.png"; otherwise it is "m1" plus the extension taken from
                // "beach.png"; if "m1" is not in the server list it is "m1.jpeg".
                var fileName = useOriginalFilename && mediaNameMapping.TryGetValue(mediaId, out var mediaIdWithExtension) ? mediaIdWithExtension : $"{mediaId}{(mediaExtensions.TryGetValue(mediaId, out var extension) ? extension : ".jpeg")}";

                var destFileName = Path.Combine(destDir, fileName);

                // An existing destination is skipped here without the size check that the
                // single-item DownloadMedia does.
                if (!FileUtils.Exists(destFileName))
                {
                    var (isAbortedByError, showCantDownloadAlert) = await DownloadMedia(mediaId, destFileName, progressDlg, currentIndex, token);

                    // Items run in order and stop at the first failure, so later items are not
                    // attempted.
                    if (isAbortedByError || showCantDownloadAlert)
                    {
                        return (isAbortedByError, showCantDownloadAlert);
                    }
                }
            }

            return (false, false);
        }

        /// <summary>
        /// Загрузка кэшированных из облака фотографий, если их там нет, но одновременно могут скачиваться все указанные фотографии
        /// </summary>
        /// <param name="mediaIds"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<(bool isAbortedByError, bool showCantDownloadAlert)> DownloadMediaParallel(IList<(string mediaId, string destDir, bool useOriginalFilename)> mediaIds, CancellationToken token)
        {
            var mediaNameMapping = new Dictionary<string, string>();
            var mediaExtensions = new Dictionary<string, string>();
            foreach (var i in await GetMediaObjects(token))
            {
                mediaNameMapping[i.Id] = i.FileName;
                mediaExtensions[i.Id] = FileUtils.GetExtension(i.FileName);
            }


            var tasks = new List<Task<(bool isAbortedByError, bool showCantDownloadAlert)>>();
            // One media id is fetched by one task at a time, as they share its cache file.
            var mediaLocks = mediaIds.Select(x => x.mediaId).Distinct().ToDictionary(x => x, _ => new SemaphoreSlim(1));
            // No more than 10 downloads run at once; the limiter is disposed only after WhenAll
            // has completed inside this block.
            using (var concurrencyLimiter = new SemaphoreSlim(10))
            {
                // Distinct removes only exact duplicate tuples; the same id with another
                // destination or flag still gets its own task, which is serialized by its media
                // lock.
                foreach (var (mediaId, destDir, useOriginalFilename) in mediaIds.Distinct())
                {
                    async Task<(bool isAbortedByError, bool showCantDownloadAlert)> DownloadForDest()
                    {
                        // The media lock is taken before a concurrency slot, so a task waiting on
                        // a busy media id does not hold one of the 10 slots.
                        await mediaLocks[mediaId].WaitAsync(token);
                        await concurrencyLimiter.WaitAsync(token);
                        try
                        {
                            var fileName = useOriginalFilename && mediaNameMapping.TryGetValue(mediaId, out var mediaIdWithExtension) ? mediaIdWithExtension : $"{mediaId}{(mediaExtensions.TryGetValue(mediaId, out var extension) ? extension : ".jpeg")}";

                            var destFileName = Path.Combine(destDir, fileName);

                            if (!FileUtils.Exists(destFileName))
                            {
                                // No progress callback is passed and the index is 0, so parallel
                                // downloads report no dialog progress.
                                var (isAbortedByError, showCantDownloadAlert) = await DownloadMedia(mediaId, destFileName, null, 0, token);

                                if (isAbortedByError || showCantDownloadAlert)
                                {
                                    return (isAbortedByError, showCantDownloadAlert);
                                }
                            }
                            return (false, false);
                        }
                        finally
                        {
                            concurrencyLimiter.Release();
                            mediaLocks[mediaId].Release();
                        }
                    }

                    tasks.Add(DownloadForDest());
                }

                // An empty input returns success without awaiting anything.
                if (!tasks.Any())
                {
                    return (false, false);
                }

                // WhenAll rethrows if any task throws, for example when a wait is cancelled.
                var tmp = await Task.WhenAll(tasks);

                // Unlike the sequential version, every item is attempted and the flags are
                // combined with OR across all results.
                return (tmp.Any(a => a.isAbortedByError), tmp.Any(a => a.showCantDownloadAlert));
            }
        }

        /// <summary>
        /// Загрузка кэшированных из облака фотографий, если их там нет
        /// </summary>
        /// <param name="mediaId"></param>
        /// <param name="fileName"></param>
        /// <param name="progressDlg"></param>
        /// <param name="currentIndex"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<(bool isAbortedByError, bool showCantDownloadAlert)> DownloadMedia(string mediaId, string fileName, IProgressCallback progressDlg, int currentIndex, CancellationToken token)
        {
            var isAbortedByError = false;
            var showCantDownloadAlert = false;

            // On a cache hit, no network call is made and the cached file is copied directly.
            if (!_cachedMedia.TryGetValue(mediaId, out var cachedFilePath))
            {
                cachedFilePath = Path.Combine(AWGalleryCachedMediaDir, mediaId);
                
                var lastPosition = 0;
                // A file at the cache path that is missing from the map is treated as incomplete
                // and removed, because FileMode.CreateNew throws if the file exists.
                if (FileUtils.Exists(cachedFilePath))
                {
                    FileUtils.Delete(cachedFilePath);
                }
                using (var fileStream = new FileStream(cachedFilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read))
                {
                    // The dialog is incremented once per item that actually downloads, before any
                    // bytes arrive.
                    progressDlg?.Increment(1);

                    void ProgressChanged(object sender, HttpProgressEventArgs args)
                    {
                        // The position is currentIndex*100 plus the percentage, so item 2 at 45%
                        // reports 245; a value is sent only when it changes.
                        if (lastPosition != currentIndex * 100 + args.ProgressPercentage)
                        {
                            lastPosition = currentIndex * 100 + args.ProgressPercentage;
                            progressDlg?.SetPosition(lastPosition);
                        }
                    }

                    var progress = new Progress<HttpProgressEventArgs>();
                    progress.ProgressChanged += ProgressChanged;
                    try
                    {
                        await DownloadAlbumWalkMediaAsync(mediaId, false, fileStream, progress, token);
                        // The file is recorded in the cache only if the download was not
                        // cancelled, so cancelled partial files never become hits.
                        if (!token.IsCancellationRequested)
                        {
                            _cachedMedia[mediaId] = cachedFilePath;
                        }
                    }
                    catch (Exception e)
                    {
                        // Обрываем процесс скачивания, после первого кинутой ошибки
                        isAbortedByError = true;
                        // Only HTTP service errors and IO errors caused by socket or web
                        // exceptions ask for the alert; any other exception, including a
                        // cancellation exception, aborts without it.
                        if (e is HttpServiceException || (e is IOException && (e.InnerException is System.Net.Sockets.SocketException || e.InnerException is System.Net.WebException)))
                        {
                            showCantDownloadAlert = true;
                        }
                    }
                    finally
                    {
                        progress.ProgressChanged -= ProgressChanged;
                    }
                }
                    
                // The partial cache file is removed after an error or cancellation, so a later
                // call downloads it again.
                if (isAbortedByError || token.IsCancellationRequested)
                {
                    if (FileUtils.Exists(cachedFilePath))
                    {
                        FileUtils.Delete(cachedFilePath);
                    }
                }
            }

            // A destination with the same length as the cache file is taken as already copied;
            // with a different length, for example 10 bytes versus 12, it is deleted and copied
            // again.
            var destFileInfo = new FileInfo(fileName);
            var cachedFileInfo = new FileInfo(cachedFilePath);
            if (destFileInfo.Exists)
            {
                if (destFileInfo.Length != cachedFileInfo.Length)
                {
                    FileUtils.Delete(fileName);
                }
                else
                {
                    return (isAbortedByError, showCantDownloadAlert);
                }
            }

            // Копируем скачанный в кэш файл в file storage
            if (cachedFileInfo.Exists)
            {
                // The copy happens only when a cache file exists, so a failed download leaves no
                // destination file.
                FileUtils.Copy(cachedFilePath, fileName);
            }

            return (isAbortedByError, showCantDownloadAlert);
        }

        public void ClearCache()
        {
            // The map is cleared before the files are deleted, so no lookup returns a path that is
            // being removed.
            _cachedMedia.Clear();
            FileUtils.DeleteFiles(AWGalleryCachedMediaDir, "*");
        }
    }
}
