using System.Collections.Generic;
using System.Threading;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IMediaApi
    {
        /// <summary>
        /// Create media metadata Request body contains Media properties json-array.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>PhotoListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.BulkCreateMediasResponse> BulkCreateMediasAsync(Sync.JALTALOR.AlbumWalkGallery.Model.BulkCreateMediasRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Create media metadata Request body contains Media properties json-array.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>PhotoListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.BulkCreateMediasResponse> BulkCreateMediasAsync(IReadableStreamProvider body, CancellationToken cancelToken = default(CancellationToken), string contentType = null);
        /// <summary>
        /// Create media metadata Request body contains Media properties json-array.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>PhotoListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.BulkCreateMediasResponse> BulkCreateMediasGZippedAsync(Sync.JALTALOR.AlbumWalkGallery.Model.BulkCreateMediasRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Delete multiple media. Delete statuses of medias sent in body.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task BulkDeleteMediasAsync(Sync.JALTALOR.AlbumWalkGallery.Model.BulkDeleteMediasRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Delete multiple media. Delete statuses of medias sent in body.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task BulkDeleteMediasAsync(IReadableStreamProvider body, CancellationToken cancelToken = default(CancellationToken), string contentType = null);
        /// <summary>
        /// Delete multiple media. Delete statuses of medias sent in body.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task BulkDeleteMediasGZippedAsync(Sync.JALTALOR.AlbumWalkGallery.Model.BulkDeleteMediasRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Finish a media upload operation.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>CompleteMediaResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.CompleteMediaResponse> CompleteMediaUploadAsync(string mediaId, string deviceId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Create Media metadata.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>CreateMediaResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.CreateMediaResponse> CreateMediaAsync(Sync.JALTALOR.AlbumWalkGallery.Model.CreateMediaRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Delete media binary file.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteMediaAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Download media signed URL.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>s3UrlResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.GetS3MediaURLsResponse> DownloadMediaAndThumbnailURLsAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Download media or thumbnail binary data.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MediaData</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> DownloadMediaOrThumbnailAsync(string mediaId, bool? thumbnail = default(bool?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Search media that have been modified since the modifiedTime timestamp provided.
        /// </summary>
        /// <remarks>
        /// If ModifiedSince parameter isn&#x27;t present or is empty it return all media existed for the user&#x27;s cloud
        /// </remarks>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MediaListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MediaListResponse> ListMediaAsync(string modifiedSince = null, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// List all media metadata that are not fully uploaded.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MediaListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MediaListResponse> ListUncompletedMediaAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Update Media metadata.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateMediaAsync(Sync.JALTALOR.AlbumWalkGallery.Model.UpdateMediaRequest body, string mediaId, string deviceId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Update Reusable Media metadata.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateReusableMediaAsync(Sync.JALTALOR.AlbumWalkGallery.Model.UpdateReusableMediaRequest body, string mediaId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload media or thumbnail binary data.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>s3UrlResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.GetMediaURLResponse> UploadMediaOrThumbnailAsync(string mediaId, string deviceId, bool? thumbnail = default(bool?), long? size = default(long?), CancellationToken cancelToken = default(CancellationToken));
    }
}
