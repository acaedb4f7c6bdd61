/*
 * Exposes each media file's stored Thumbnail bytes as virtual media for cloud sync, keyed by media
 * file id. Upload ids and existence info come from the media file provider, scoped to the person
 * profile folder that PersonProfilesUtil derives from the media directory. Download ids are all
 * media file ids. GetMediaStream serves the Thumbnail column, and the byte-array
 * OnDownloadCompleted writes downloaded bytes back into it. Journal records on the MediaFile table
 * are classified as deletes or updates through their Thumbnail and FileHash values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FTM.Data;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;

namespace Sync.JALTALOR.CloudServices.Media
{
	internal class FtmTreeVaultMediaThumbnailHelperService : ITreeVaultMediaHelperService, ITreeVaultVirtualMediaHelperService
	{
		public int TypeId => 10000;
		public int? SubTypeId => null;
		public MediaType MediaType => MediaType.SpecialDataImportant | MediaType.Service;

		public IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			return databaseManager.GetMediaFileProvider()
				.GetMediaFileWithThumbnailIds(PersonProfilesUtil.GetPersonProfileFolder(pathToMediaDirectory));
		}

		public IEnumerable<(long id, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			return databaseManager.GetMediaFileProvider().GetAllThumbnailExistanceInfo(PersonProfilesUtil.GetPersonProfileFolder(pathToMediaDirectory));
		}

		public IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager)
		{
			return databaseManager.GetMediaFileProvider().GetAllIDs();
		}

		public string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload)
		{
			throw new NotImplementedException("Not supported for virtual file provider");
		}

		public long GetMediaSize(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload)
		{
			return 0;
		}

		public void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
		}

		public bool IsMediaChange(JournalRecord change)
		{
			return change.TableName == "MediaFile";
		}

		public bool IsDeleteChange(JournalRecord change)
		{
			if (change.OperationType == OperationType.Delete)
			{
				return true;
			}

			// A Modify counts as a delete only when the Thumbnail key is present with a null
			// value. A Modify that does not touch Thumbnail falls through to false.
			if (change.OperationType == OperationType.Modify
				&& change.ValuesData.TryGetValue("Thumbnail", out var changedThumbnail)
				&& changedThumbnail == null)
			{
				return true;
			}

			return false;
		}

		public bool IsUpdateFileHashChange(JournalRecord change)
		{
			// Any Modify of a MediaFile row that carries Thumbnail or FileHash qualifies, whatever
			// the new values are. A change to FileHash alone qualifies even without new thumbnail
			// bytes.
			return change.OperationType == OperationType.Modify
				   && change.TableName == "MediaFile" 
				   &&(change.ValuesData.ContainsKey("Thumbnail") || change.ValuesData.ContainsKey("FileHash"));
		}

		public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia)
		{
			throw new NotImplementedException("Please use ITreeVaultVirtualMediaHelperService.OnDownloadCompleted instead this method");
		}

		public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, byte[] content)
		{
			// Unlike the publication helper, this stores the content as given with no length
			// check, so null or empty bytes overwrite the Thumbnail column.
			var mediaFile = databaseManager.GetMediaFileProvider().GetObject(id);

			mediaFile["Thumbnail"] = content;
			mediaFile.Save();
		}

		public bool ShouldUseStream(long id, IDatabaseManager databaseManager)
		{
			return true;
		}

		public Stream GetMediaStream(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			// The stream is read-only and wraps the stored array. A missing row, or a Thumbnail
			// value that is not a byte array, gives Stream.Null.
			if (databaseManager.GetMediaFileProvider().GetObject(id)?["Thumbnail"] is byte[] thumbnail)
			{
				return new MemoryStream(thumbnail, false);
			}

			return Stream.Null;
		}

		public bool IsInternalMedia => true;

		public void OnUploadingComplete(IDatabaseManager databaseManager, long id, bool isSuccessful, Exception withException)
		{
		}

		public (string directoryName, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			var fullPathToMedia = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);

			return (Path.GetDirectoryName(fullPathToMedia), Path.GetFileName(fullPathToMedia));
		}

		/// <summary>
		/// Every thumbnail is requested on download, whatever contentMediaList holds.
		/// </summary>
		public bool NeedToDownload(long mediaId, IDatabaseManager databaseManager, Dictionary<int, HashSet<long>> contentMediaList) => true;
	}
}
