using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Cloud service service, working with media files
    /// </summary>
    internal class FtmMediaCloudService : IMediaCloudService
    {

        /// <summary>
        /// Scopes the download, size and list calls. Upload and delete are scoped by the job's id
        /// instead.
        /// </summary>
        protected string SyncId { get; }
        protected IMediaApi MediaApi { get; } 

        public FtmMediaCloudService(string syncId)
        {
            SyncId = syncId;
            MediaApi = new MediaApi();
        }


        /// <summary>
        /// Delete media file from server
        /// </summary>
        /// <param name="typeId">media type id</param>
        /// <param name="mediaId">media id on server</param>
        /// <param name="job">processing job (null if without one)</param>
        /// <returns>awaitable task</returns>
        public Task DeleteMedia(int typeId, long mediaId, Services.IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            // job.Id is read directly, so job must not be null here.
            return MediaApi.DeleteMediaFileAsync(job.Id, mediaId, typeId, cancelToken);
        }

        /// <summary>
        /// Download meida data for specific media
        /// </summary>
        /// <param name="typeId">media type id</param>
        /// <param name="mediaId">data id on server</param>
        /// <param name="destStream">destination data stream</param>
        /// <returns>awaitable task</returns>
        public async Task DownloadMedia(int typeId, long mediaId, Stream destStream, CancellationToken cancelToken = default(CancellationToken))
        {
            // The token covers only the request. The copy below runs to the end of the stream
            // without it.
            using (IResponceStreamProvider mediaStreamProvider = await MediaApi.DownloadMediaAsync(SyncId, mediaId, typeId, cancelToken))
            {
                // The whole body is copied before the provider is disposed and its stream with it.
                await mediaStreamProvider.Stream.CopyToAsync(destStream);
            }
        }

        /// <summary>
        /// Gets all medial size in bytes
        /// </summary>
        public async Task<long> GetSizeOfAllMedia(CancellationToken cancelToken = default(CancellationToken))
        {
            // Size in bytes of all media of the document under SyncId.
            WebUIDocumentGetMediaSizeResponse sizeResponse = await MediaApi.WebUIGetDocumentMediaSizeAsync(SyncId, cancelToken);
            return sizeResponse.MediaSize;
        }

        /// <summary>
        /// Upload media file to server
        /// </summary>
        /// <param name="typeId">media type id</param>
        /// <param name="mediaId">media id on server</param>
        /// <param name="mediaContent">media data bundle</param>
        /// <param name="job">processing job</param>
        /// <param name="service">media is service file (p card frame), optional parameter</param>
        /// <param name="cancelToken">cancelletion token</param> 
        /// <returns>awaitable task</returns>
        public Task UploadMedia(int typeId, long mediaId, Stream mediaContent, Services.IJobService job, bool? service = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // job must not be null. This method does not dispose mediaContent.
            return MediaApi.UploadMediaFileAsync(mediaContent, job.Id, mediaId, typeId, service, cancelToken);
        }

        /// <summary>
        /// Upload media file to server
        /// </summary>
        /// <param name="typeId">media type id</param>
        /// <param name="mediaId">media id on server</param>
        /// <param name="mediaContentStreamProvider">media data providing stream</param>
        /// <param name="job">processing job</param>
        /// <param name="service">media is service file (p card frame), optional parameter</param>
        /// <param name="cancelToken">cancelletion token</param> 
        /// <returns>awaitable task</returns>
        public Task UploadMedia(int typeId, long mediaId, Services.Services.IReadableStreamProvider mediaContentStreamProvider, Services.IJobService job, bool? service = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // job must not be null. The provider is passed on so the API call can open the stream
            // itself.
            return MediaApi.UploadMediaFileAsync(mediaContentStreamProvider, job.Id, mediaId, typeId, service, cancelToken);
        }

        /// <summary>
        /// Get info list about media files.
        /// </summary>
        /// <param name="cancelToken">cancelletion token</param> 
        /// <returns>medial files ids list</returns> 
        public virtual async Task<IList<MedialistResponse>> GetMediaInfoList(CancellationToken cancelToken = default(CancellationToken))
        {
            using (IResponceStreamProvider jsonStreamProvider =
                await MediaApi.GetDocumentMediaMetaListAsync(SyncId, cancelToken: cancelToken))
            {
                // Deserialized straight from the response stream, without first reading the whole
                // JSON into a string.
                var serializer = new JsonSerializer();
                using (var sr = new System.IO.StreamReader(jsonStreamProvider.Stream))
                using (var jsonTextReader = new JsonTextReader(sr))
                {
                    // A JSON null gives a null list, and an empty array gives an empty one.
                    return serializer.Deserialize<List<MedialistResponse>>(jsonTextReader);
                }
            }
        }

        protected void WriteToLog(string text)
        {
        }
    }
}
