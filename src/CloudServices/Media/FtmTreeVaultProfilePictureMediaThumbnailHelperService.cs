using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTM.Data;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.DataObjects;

namespace Sync.JALTALOR.CloudServices.Media {
    /// <summary>
    /// Each method ignores the media directory except where noted, and reads only the media file
    /// provider, apart from NeedToDownload, which also reads the person provider.
    /// </summary>
    internal class FtmTreeVaultProfilePictureMediaThumbnailHelperService : ITreeVaultMediaHelperService, ITreeVaultVirtualMediaHelperService {

        public int TypeId => 10000;
        /// <summary>
        /// GetHelperByType matches TypeId and SubTypeId together, so this helper is found only when
        /// sub-type 1 is requested.
        /// </summary>
        public virtual int? SubTypeId => 1;

        /// <summary>
        /// These members are virtual, so a subclass can override the sub-type, the flags and the id
        /// sources while keeping the Thumbnail-based transfer logic.
        /// </summary>
        public virtual MediaType MediaType => MediaType.SpecialDataImportant | MediaType.Service;

        /// <summary>
        /// The upload and sync queries are both scoped by the person profile folder derived from
        /// the media directory. Downloads instead start from all media file ids.
        /// </summary>
        public virtual IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory) =>
            databaseManager.GetMediaFileProvider().GetMediaFileWithThumbnailIdsAsPictureProfile(PersonProfilesUtil.GetPersonProfileFolder(pathToMediaDirectory));

        public virtual IEnumerable<(long id, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory) =>
            databaseManager.GetMediaFileProvider().GetAllThumbnailExistanceInfoAsPictureProfile(PersonProfilesUtil.GetPersonProfileFolder(pathToMediaDirectory));

        public virtual IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager) => databaseManager.GetMediaFileProvider().GetAllIDs();

        public string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload) {
            throw new NotImplementedException("Not supported for virtual file provider");
        }

        public long GetMediaSize(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload) => 0;

        public void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            //нищего не делать
        }

        public bool IsMediaChange(JournalRecord change) => change.TableName == "MediaFile";

        /// <summary>
        /// A delete, or an update that explicitly sets Thumbnail to null, counts as a delete. An
        /// update that does not touch Thumbnail returns false.
        /// </summary>
        public bool IsDeleteChange(JournalRecord change) => change.OperationType == OperationType.Delete ||
            (change.OperationType == OperationType.Update && change.ValuesData.TryGetValue("Thumbnail", out var ff) == true && ff == null);

        /// <summary>
        /// Any update to MediaFile that touches Thumbnail or FileHash counts here, whatever the new
        /// value is, including null.
        /// </summary>
        public bool IsUpdateFileHashChange(JournalRecord change) => change.OperationType == OperationType.Update && change.TableName == "MediaFile" &&
            (change.ValuesData.ContainsKey("Thumbnail") || change.ValuesData.ContainsKey("FileHash"));

        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia) {
            throw new NotImplementedException("Please use ITreeVaultVirtualMediaHelperService.OnDownloadCompleted instead this method");
        }

        /// <summary>
        /// Stores the content exactly as received, including empty arrays, unlike the publication
        /// helper, which skips empty content.
        /// </summary>
        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, byte[] content) {
            var mf = databaseManager.GetMediaFileProvider().GetObject(id) as IDataObject;
            mf.SetField("Thumbnail", content);
            mf.Save();
        }

        public bool ShouldUseStream(long id, IDatabaseManager databaseManager) => true;

        /// <summary>
        /// If the record is missing or Thumbnail is not a byte array, returns Stream.Null so the
        /// caller still gets a readable, empty stream.
        /// </summary>
        public Stream GetMediaStream(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            var thumb = (databaseManager.GetMediaFileProvider().GetObject(id) as IDataObject)?.GetField("Thumbnail") as byte[];
            if (thumb != null)
                return new MemoryStream(thumb);

            return Stream.Null;
        }

        public bool IsInternalMedia => true;

        public void OnUploadingComplete(IDatabaseManager databaseManager, long id, bool isSuccessful, Exception withException) {
        }

        public (string directoryName, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            var mFilepath = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);
            return (Path.GetDirectoryName(mFilepath), Path.GetFileName(mFilepath));
        }

        /// <summary>
        /// Downloads a thumbnail only if some person who prefers this media is not already covered
        /// by the profile-picture entries under key 5, which is the TypeId of
        /// FtmTreeVaultProfilePictureHelperService. For example, with persons {3, 8} and
        /// contentMediaList[5] = {3}, it returns true. With contentMediaList[5] = {3, 8}, it
        /// returns false. With no key 5 at all, it returns true.
        /// </summary>
        public bool NeedToDownload(long mediaId, IDatabaseManager databaseManager, Dictionary<int, HashSet<long>> contentMediaList) {
            if (databaseManager?.GetPersonProvider() == null) return false;

            var persons = databaseManager.GetPersonProvider().GetPersonIdsByPreferedMediaID(mediaId);
            // A media file that no person uses as preferred media is never downloaded as a profile
            // thumbnail.
            if (persons.Any() != true) return false;

            if (contentMediaList.TryGetValue(5, out var personsFromContent)) {
                foreach (var personId in persons) {
                    if (personsFromContent.Contains(personId) != true) return true;
                }

                return false;
            }

            return true;
        }
    }
}
