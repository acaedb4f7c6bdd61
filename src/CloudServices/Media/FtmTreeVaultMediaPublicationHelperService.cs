/*
 * Exposes each publication's "Xml" text as virtual media for cloud sync, so nothing is read from
 * or written to disk. On upload, the field is read from the database into an in-memory UTF-8
 * stream. On download, the received bytes are decoded and saved back into the same field. Journal
 * records from the "Publication" table are sorted into delete changes (deletes, or updates that
 * clear Xml) and hash changes (updates that set non-empty Xml). GetFullPathToMedia throws, so
 * transfers go through the stream members, and ShouldUseStream returns true for every id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.DataObjects;

namespace Sync.JALTALOR.CloudServices.Media {
    internal class FtmTreeVaultMediaPublicationHelperService : ITreeVaultMediaHelperService, ITreeVaultVirtualMediaHelperService {

        public int TypeId => 21;
        public int? SubTypeId => null;

        /// <summary>
        /// Includes the Service flag, so MediaHelperUtils.IsService is true for this helper and a
        /// filter on either SpecialDataImportant or Service selects it.
        /// </summary>
        public MediaType MediaType => MediaType.SpecialDataImportant | MediaType.Service;

        public IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory) => databaseManager.GetPublicationProvider().GetPublicationsIds();

        /// <summary>
        /// Pairs every upload id with true, because the content lives in the database row and there
        /// is no file whose existence could be checked.
        /// </summary>
        public IEnumerable<(long id, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory) =>
            MediaIdToUpload(databaseManager, pathToMediaDirectory).Select(x => (x, true));

        public IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager) => databaseManager.GetPublicationProvider().GetAllIDs();

        public string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload) {
            throw new NotImplementedException("Not supported for virtual file provider");
        }

        /// <summary>
        /// Reports a size of 0 because the content only exists once GetMediaStream builds it.
        /// </summary>
        public long GetMediaSize(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload) => 0;

        public void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {

        }

        public bool IsMediaChange(JournalRecord change) => change.TableName == "Publication";

        /// <summary>
        /// Only updates that carry the Xml key can count as deletes. For example, an update with
        /// Xml = "" returns true, an update with Xml = "&lt;a/&gt;" returns false, and an update
        /// without the Xml key returns false.
        /// </summary>
        public bool IsDeleteChange(JournalRecord change) {
            if (change.OperationType == OperationType.Delete) return true;

            if (change.OperationType == OperationType.Update) {
                if (change.ValuesData.TryGetValue("Xml", out var v1) == true) {
                    return string.IsNullOrEmpty(v1?.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// For an update that carries the Xml key, this returns the opposite of IsDeleteChange, so
        /// such an update is either a delete or a hash change, never both.
        /// </summary>
        public bool IsUpdateFileHashChange(JournalRecord change) {
            if (change.OperationType == OperationType.Update) {
                if (change.ValuesData.TryGetValue("Xml", out var v1) == true) {
                    return string.IsNullOrEmpty(v1?.ToString()) == false;
                }
            }

            return false;
        }

        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia) {
            throw new NotImplementedException("Please use ITreeVaultVirtualMediaHelperService.OnDownloadCompleted instead this method");
        }

        /// <summary>
        /// Null or zero-length content is ignored, so the existing Xml is kept rather than cleared.
        /// If the id has no matching object, nothing is saved.
        /// </summary>
        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, byte[] content) {
            if ((content?.Length ?? 0) > 0) {
                var p1 = databaseManager.GetPublicationProvider().GetObject(id) as IDataObject;
                if (p1 != null) {
                    p1.SetField("Xml", Encoding.UTF8.GetString(content));
                    p1.Save();
                }
            }
        }

        public bool ShouldUseStream(long id, IDatabaseManager databaseManager) => true;

        /// <summary>
        /// If the object is missing or its Xml field is not a string, returns Stream.Null (an empty
        /// stream), not null.
        /// </summary>
        public Stream GetMediaStream(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            var xmlPublication = (databaseManager.GetPublicationProvider().GetObject(id) as IDataObject)?.GetField("Xml") as string;
            if (xmlPublication != null)
                return new MemoryStream(Encoding.UTF8.GetBytes(xmlPublication));

            return Stream.Null;
        }

        public bool IsInternalMedia => true;

        public void OnUploadingComplete(IDatabaseManager databaseManager, long id, bool isSuccessful, Exception withException) {
        }

        public (string directoryName, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            var mFilepath = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);
            return (Path.GetDirectoryName(mFilepath), Path.GetFileName(mFilepath));
        }

        public bool NeedToDownload(long mediaId, IDatabaseManager databaseManager, Dictionary<int, HashSet<long>> contentMediaList) => true;
    }
}
