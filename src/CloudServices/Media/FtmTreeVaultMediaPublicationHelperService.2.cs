/*
 * Exposes the XML text of publication records as virtual media for cloud sync, with no files on
 * disk. Upload ids come from the publication provider's GetPublicationsIds and download ids from
 * GetAllIDs. Outgoing content is read through GetMediaStream as the UTF-8 bytes of the Xml column,
 * and downloaded bytes come back through the byte-array OnDownloadCompleted, which writes them
 * into that column. Journal records on the Publication table are sorted into deletes and content
 * updates by whether their Xml value is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FTM.Data;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using Sync.JALTALOR.Utils;

namespace Sync.JALTALOR.CloudServices.Media
{
	internal class FtmTreeVaultMediaPublicationHelperService : ITreeVaultMediaHelperService, ITreeVaultVirtualMediaHelperService
	{
		/// <summary>
		/// TypeId 21 is the key that MediaHelperUtils.GetHelperByType matches to route this media
		/// type to this helper.
		/// </summary>
		public int TypeId => 21;

		public MediaType MediaType => MediaType.SpecialDataImportant | MediaType.Service;

		public IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			return databaseManager.GetPublicationProvider().GetPublicationsIds();
		}

		public IEnumerable<(long Id, bool Exists)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			// Every id is reported as existing, since the content lives in the database row rather
			// than in a file.
			return MediaIdToUpload(databaseManager, pathToMediaDirectory).Select(x => (x, true));
		}

		public IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager)
		{
			return databaseManager.GetPublicationProvider().GetAllIDs();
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
			return change.TableName == "Publication";
		}

		public bool IsDeleteChange(JournalRecord change)
		{
			// A delete is either a deleted row or a Modify that clears Xml: an Xml value of "" or
			// null counts as a delete, while "<p/>" is left to IsUpdateFileHashChange.
			if (change.OperationType == OperationType.Delete)
			{
				return true;
			}

			if (change.OperationType == OperationType.Modify && change.ValuesData.TryGetValue("Xml", out var changedXml))
			{
				return string.IsNullOrEmpty(changedXml?.ToString());
			}

			return false;
		}
		public bool IsUpdateFileHashChange(JournalRecord change)
		{
			// This is the exact complement of the Xml branch of IsDeleteChange, so a Modify
			// carrying Xml goes to exactly one of the two methods. A Modify without an Xml key
			// goes to neither.
			if (change.OperationType == OperationType.Modify && change.ValuesData.TryGetValue("Xml", out var changedXml))
			{
				return !string.IsNullOrEmpty(changedXml?.ToString());
			}

			return false;
		}

		public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia)
		{
			throw new NotImplementedException("Please use ITreeVaultVirtualMediaHelperService.OnDownloadCompleted instead this method");
		}

		public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, byte[] content)
		{
			// Null or empty content leaves the stored publication untouched, so an empty download
			// does not clear the Xml column.
			if (content?.Length > 0)
			{
				var publication = databaseManager.GetPublicationProvider().GetObject(id);

				publication["Xml"] = Encoding.UTF8.GetString(content);
				publication.Save();
			}
		}

		public bool ShouldUseStream(long id, IDatabaseManager databaseManager)
		{
			return true;
		}

		public Stream GetMediaStream(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			// A missing row or an Xml value that is not a string yields Stream.Null, an empty
			// stream, rather than null.
			if (databaseManager.GetPublicationProvider().GetObject(id)?["Xml"] is string publication)
			{
				return new MemoryStream(Encoding.UTF8.GetBytes(publication ?? ""), false);
			}

			return Stream.Null;
		}

		public bool IsInternalMedia => true;

		public void OnUploadingComplete(IDatabaseManager databaseManager, long id, bool isSuccessful, Exception withException)
		{
		}

		public (string dirPath, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			var fullPathToMedia = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);

			return (Path.GetDirectoryName(fullPathToMedia), Path.GetFileName(fullPathToMedia));
		}
	}
}
