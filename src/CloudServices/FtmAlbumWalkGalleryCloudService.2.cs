/*
 * Exposes album and media operations of a remote gallery service through generated album and media
 * API clients. Media can be listed, downloaded with progress, uploaded in three steps and deleted;
 * albums can be listed, fetched, created and deleted. Two media clients are kept: a plain one for
 * most calls and one whose connection pool reports transfer progress, used only for downloads.
 * List results are deserialized straight from the response stream with Newtonsoft.Json. An upload
 * must create the media record, fetch a storage URL, send the data there and then mark the upload
 * complete, in that order.
 */
using Sync.JALTALOR.AlbumWalkGallery;
using Sync.JALTALOR.AlbumWalkGallery.Api;
using Sync.JALTALOR.AlbumWalkGallery.Client;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services.GeneralClient;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Handlers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Carries the id of the job that failed along with the message and inner exception, so a
    /// handler can tell which job to report on.
    /// </summary>
    public class DownloadDatabaseException : Exception
    {
        public DownloadDatabaseException(string jobId, string message, Exception innerException) : base(message, innerException)
        {
            this.JobId = jobId;
        }

        public string JobId { get; }
    }

    /// <inheritdoc/>
    internal class FtmAlbumWalkGalleryCloudService : IAlbumWalkGalleryCloudService
    {
        private readonly IAlbumApi _albumApi;
        private readonly IMediaApi _mediaApi;
        /// <summary>
        /// Used only for downloads, because its connection pool can report byte progress while the
        /// plain client cannot.
        /// </summary>
        private readonly IMediaApi _mediaApiWithProgress;

        public FtmAlbumWalkGalleryCloudService()
        {
            _albumApi = new AlbumApi();
            _mediaApi = new MediaApi();
            // Copies the default server id and auth provider, so this client reaches the same
            // server with the same credentials and differs only in its pool.
            HttpConfiguration apiConfig = new HttpConfiguration(HttpConfiguration.Default.UsedServerId)
            {
                AuthServiceProvider = HttpConfiguration.Default.AuthServiceProvider,
            };
            // The pool is assigned after construction because it takes apiConfig itself and its
            // BasePath as arguments.
            apiConfig.ClientPool = new LimitedPersistentConnectionHttpClientWithProgressPool(
                maxConnections:0,
                baseAddress:new Uri(apiConfig.BasePath),
                automaticDecompression: DecompressionMethods.GZip|DecompressionMethods.Deflate,
                apiConfig);

            _mediaApiWithProgress = new MediaApi(apiConfig);
        }

        /// <inheritdoc />
        public Task DeleteAlbumWalkMediaAsync(string mediaId, CancellationToken cancelToken = new CancellationToken())
        {
            return _mediaApi.DeleteMediaAsync(mediaId, cancelToken);
        }

        /// <inheritdoc />
        public async Task DownloadAlbumWalkMediaAsync(string mediaId, bool? isThumbnail, Stream destStream,
            IProgress<HttpProgressEventArgs> progress,
            CancellationToken cancelToken = new CancellationToken())
        {
            using (IResponceStreamProvider responseStreamProvider =
                await _mediaApiWithProgress.DownloadMediaOrThumbnailAsync(mediaId, isThumbnail, cancelToken))
            {
                // The handler is attached before copying starts, so progress covers the whole
                // body.
                responseStreamProvider.AttachProgressHandler(progress);
                // CopyTo is synchronous, so it runs on the thread pool; the token only stops the
                // task from starting and does not interrupt a copy already running. destStream is
                // neither rewound nor disposed and stays owned by the caller.
                await Task.Run(() => { responseStreamProvider.Stream.CopyTo(destStream); }, cancelToken);
            }
        }

        /// <inheritdoc />
        public async Task<IList<MediaList>> GetAlbumWalkMediaInfoList(CancellationToken cancelToken = new CancellationToken())
        {
            // The body is read as a stream into the JSON reader rather than first buffered as a
            // whole string.
            using (IResponceStreamProvider responseStreamProvider = await _mediaApi.ListMediaAsync(cancelToken))
            {
                JsonSerializer serializer = new JsonSerializer();
                using (StreamReader sr = new StreamReader(responseStreamProvider.Stream))
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    // Returns null when the body is empty or the JSON literal null, because ?.
                    // then skips reading Medias.
                    return serializer.Deserialize<MediaListResponse>(reader)?.Medias;
                }
            }
        }

        /// <inheritdoc />
        public async Task UploadAlbumWalkMediaAsync(Stream mediaData, string mediaId, string filename, decimal spotsNumber, string thumbnail,
            string caption = default, string description = default, string album = default,
            CancellationToken cancelToken = new CancellationToken())
        {
            // The media record must exist before an upload URL can be requested for the same
            // mediaId.
            CreateMediaRequest createMediaRequest = new CreateMediaRequest(mediaId: mediaId, filename: filename, caption: caption, description: description, spotsNumber: spotsNumber);
            await _mediaApi.CreateMediaAsync(createMediaRequest, cancelToken);
            // The data goes to the storage URL that the upload call hands out.
            var uploadUrl = await _mediaApi.UploadMediaAsync(mediaId, cancelToken:cancelToken);
            // A fresh client without the API configuration sends the PUT, so it carries no default
            // headers. EnsureSuccessStatusCode throws on a non-success status, which stops
            // completion from being signalled for data that never arrived.
            using (var storageClient = new System.Net.Http.HttpClient())
            using (var response = await storageClient.PutAsync(uploadUrl.Url, new System.Net.Http.StreamContent(mediaData), cancelToken))
                response.EnsureSuccessStatusCode();
            await _mediaApi.CompleteMediaUploadAsync(mediaId, cancelToken);
        }

        /// <inheritdoc/>
        public async Task<IList<AlbumResponse>> GetAlbumWalkAlbumListAsync(CancellationToken cancelToken = new CancellationToken())
        {
            IList<AlbumResponse> result = null;
            
            using (IResponceStreamProvider responseStreamProvider = await _albumApi.ListAlbumsAsync(cancelToken))
            {
                JsonSerializer serializer = new JsonSerializer();
                using (StreamReader sr = new StreamReader(responseStreamProvider.Stream))
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    // The response is a top-level JSON array; an empty body yields null.
                    result = serializer.Deserialize<IList<AlbumResponse>>(reader);
                }
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task DeleteExternalMediaAsync(string albumId, CancellationToken cancelToken = new CancellationToken())
        {
            // The id is passed unchanged to the album delete call.
            await _albumApi.DeleteAlbumAsync(albumId, cancelToken);
        }

        /// <inheritdoc/>
        public async Task<AlbumResponse> GetAlbumWalkAlbumAsync(string albumId, CancellationToken cancelToken = new CancellationToken())
        {
            return await _albumApi.GetAlbumAsync(albumId, cancelToken);
        }

        /// <inheritdoc/>
        public async Task CreateAlbumWalkAlbumAsync(string albumId = default, string name = default, string title = default, string description = default, IList<string> albumMediaIds = default,
            CancellationToken cancelToken = new CancellationToken())
        {
            // A null id list becomes an empty list, so the request always carries a mediaObjects
            // list; for example, ids a and b become two AlbumMediaObject entries in the same
            // order.
            List<AlbumMediaObject> attachedMedia = (albumMediaIds ?? Enumerable.Empty<string>()).Select(id => new AlbumMediaObject(id)).ToList();
            CreateAlbumRequest createAlbumRequest = new CreateAlbumRequest(albumId: albumId, name: name, title: title, description: description, mediaObjects: attachedMedia);

            await _albumApi.CreateAlbumAsync(createAlbumRequest, cancelToken);
        }
    }
}
