using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Diagnostics;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using System.IO;

namespace Sync.JALTALOR.CloudServices
{
	/// <summary>
	/// FTM cloud implementation of Media service
	/// </summary>
	internal class FtmMediaCloudService : IMediaCloudService
	{
		#region Construction

		/// <summary>
		/// Creates FTM cloud implementation of Media service
		/// </summary>
		/// <param name="syncId"> Sync Id of document which is related with this service </param>
		public FtmMediaCloudService(string syncId)
		{
			SyncId = syncId;
			MediaApi = new MediaApi(null);
		}
		protected string SyncId { get; }
		protected IMediaApi MediaApi { get; }
		#endregion Construction

		#region IMediaCloudService Members
		/// <summary>
		/// Deletes media on server related to specific <tv-event> and with specific type wich is typed by id for deleting on server
		/// </summary>
		/// <param name="typeId"> Id of media type to delete</param>
		/// <param name="mediaId"> Id of media file to delete, which is the related <tv-event> <global/> element </param>
		/// <param name="job"> JobService for job in which we will delete media </param>
		/// <param name="cancelToken"> Cancellation token for the operation </param>
		/// <returns> Task of operation</returns>
		public Task DeleteMedia(int typeId, long mediaId, IJobService job, CancellationToken cancelToken = default)
		{
			// Deletion is addressed by job id, so it only takes effect within that job's commit.
			return MediaApi.DeleteMediaFileAsync(job.Id, mediaId, typeId, cancelToken);
		}

		/// <summary>
		/// Downloads media of specific <tv-event> and with specific type wich is typed by id for downloading from server
		/// </summary>
		/// <param name="typeId"> Id of media type to download </param>
		/// <param name="mediaId"> Id of media file to download, which is the related <tv-event> <global/> element </param>
		/// <param name="destStream"> Destination stream for downloading to</param>
		/// <param name="cancelToken"> Cancellation token for the operation </param>
		/// <returns> Task of operation </returns>
		public async Task DownloadMedia(int typeId, long mediaId, Stream destStream, CancellationToken cancelToken = default)
		{
			// Downloads are addressed by document sync id, not by a job, so no job is needed to
			// read media.
			using (var mediaStreamProvider = await MediaApi.DownloadMediaAsync(SyncId, mediaId, typeId, cancelToken))
			{
				// destStream is neither rewound nor disposed here. Its position and lifetime
				// belong to the caller.
				await mediaStreamProvider.Stream.CopyToAsync(destStream);
			}
		}

		/// <summary>
		/// Uploads media of specific <tv-event> and with specific type wich is typed by id for uploading to server
		/// </summary>
		/// <param name="typeId"> Id of media type to upload </param>
		/// <param name="mediaId"> Id of media file to upload, which is the related <tv-event> <global/> element </param>
		/// <param name="mediaContent"> stream wich contain uploading media </param>
		/// <param name="cancelToken"> Cancellation token for the operation </param>
		/// <returns> Task of operation</returns>
		public Task UploadMedia(int typeId, long mediaId, Stream mediaContent, IJobService job, bool? service = null, CancellationToken cancelToken = default)
		{
			// Uploads go through the given job, so the uploaded files take effect only when that
			// job is committed.
			return MediaApi.UploadMediaFileAsync(mediaContent, job.Id, mediaId, typeId, service, cancelToken);
		}

		public Task UploadMedia(int typeId, long mediaId, IReadableStreamProvider mediaContentStreamProvider, IJobService job, bool? service = null, CancellationToken cancelToken = default)
		{
			return MediaApi.UploadMediaFileAsync(mediaContentStreamProvider, job.Id, mediaId, typeId, service, cancelToken);
		}

		/// <summary>
		/// Retrievs the information about all media files of document (through it's service), assosiated with this service
		/// </summary>
		/// <param name="cancelToken"> Cancellation token for the operation </param>
		/// <returns> List of <see cref="MedialistResponse"> contains IDs and hash codes of all media files </returns>
		public virtual async Task<IList<MedialistResponse>> GetMediaInfoList(CancellationToken cancelToken = default)
		{
			// The list is deserialized straight from the response stream, so the full JSON text is
			// never held as a string. Both readers are disposed before the provider.
			using (var mediaStreamProvider = await MediaApi.GetDocumentMediaMetaListAsync(SyncId, null, cancelToken))
			{
				var serializer = new JsonSerializer();
				using (StreamReader sr = new StreamReader(mediaStreamProvider.Stream))
				using (JsonReader reader = new JsonTextReader(sr))
				{
					return serializer.Deserialize<List<MedialistResponse>>(reader);
				}
			}
		}
		public async Task<long> GetSizeOfAllMedia( CancellationToken cancelToken = default)
		{
			// This asks the server for the total media size and does not add up GetMediaInfoList
			// entries.
			return (await MediaApi.WebUIGetDocumentMediaSizeAsync(SyncId, cancelToken)).MediaSize;
		}
		#endregion
	}
}
