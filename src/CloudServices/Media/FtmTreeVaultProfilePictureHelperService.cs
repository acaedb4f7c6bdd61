/*
 * Syncs cropped person profile images, which, unlike the virtual helpers, are real files under the
 * media directory. Paths come from PersonProfilesUtil.ConstructMediaPath and sizes from the file
 * length. ShouldUseStream is false, so transfers work by path. Candidate ids are persons that have
 * cropped profile images. Upload keeps only those whose file exists, while sync reports every
 * candidate with its existence flag. Journal records from the "Person" table are sorted by their
 * PreferredMediaFileID and PreferredMediaFileCrop values, and the completion hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTM.Data;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.Utils;

namespace Sync.JALTALOR.CloudServices.Media {
    internal class FtmTreeVaultProfilePictureHelperService : ITreeVaultMediaHelperService, ITreeVaultVirtualMediaHelperService {

        public int TypeId => 5;
        public int? SubTypeId => null;

        public MediaType MediaType => MediaType.SpecialDataUsual | MediaType.Service;

        /// <summary>
        /// A null id list from the provider becomes an empty sequence, so a person set with no
        /// images yields no work instead of an exception.
        /// </summary>
        public IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory) =>
            (databaseManager.GetPersonProvider().GetPersonIdsWithCroppedProfileImages() ?? Enumerable.Empty<long>())
                .Where(id => IsFileExists(id, databaseManager, pathToMediaDirectory));

        public IEnumerable<(long id, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory) =>
          (databaseManager.GetPersonProvider().GetPersonIdsWithCroppedProfileImages() ?? Enumerable.Empty<long>())
            .Select(id => (id, IsFileExists(id, databaseManager, pathToMediaDirectory)));

        /// <summary>
        /// Any exception from building the path or from the file check yields false. A bad id
        /// therefore drops out rather than aborting the whole enumeration. An empty path also
        /// counts as missing.
        /// </summary>
        private bool IsFileExists(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            try {
                var fullPathToMedia = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);
                return !string.IsNullOrEmpty(fullPathToMedia) && File.Exists(fullPathToMedia);
            }
            catch {
                return false;
            }
        }

        public IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager) => databaseManager.GetPersonProvider().GetPersonIdsWithCroppedProfileImages() ?? Enumerable.Empty<long>();

        public string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload) {
            return PersonProfilesUtil.ConstructMediaPath(id, pathToMediaDirectory);
        }

        /// <summary>
        /// FileInfo.Length throws if the file is absent, so this should only be called for ids that
        /// passed the existence filter in MediaIdToUpload.
        /// </summary>
        public long GetMediaSize(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload) => new FileInfo(GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, true)).Length;

        public void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            //ничего не делать
        }

        public bool IsMediaChange(JournalRecord change) => change.TableName == "Person";

        /// <summary>
        /// The checks run in order. First, a delete with a positive PreferredMediaFileID is a
        /// delete. Next, an update whose PreferredMediaFileID is null or 0 is a delete. Otherwise,
        /// if a crop value is present, it decides for any operation type: true only when it is
        /// null. For example, an update with PreferredMediaFileID = 0 returns true, while an update
        /// carrying only a crop string returns false.
        /// </summary>
        public bool IsDeleteChange(JournalRecord change) {
            if (change.OperationType == OperationType.Delete && change.ValuesData.TryGetValue("PreferredMediaFileID", out var prefIndex) && prefIndex.ToNInt64() > 0) return true; // it's will be publish on remote service after person delete

            if (change.OperationType == OperationType.Update && change.ValuesData.TryGetValue("PreferredMediaFileID", out var prefId) && (prefId.ToNInt64() ?? 0) == 0)
                return true;//если ид поменялось и его нет, значит надо удалить данные с сервиса

            if (change.ValuesData.TryGetValue("PreferredMediaFileCrop", out var cropStr)) {
                return cropStr == null;
            }

            return false;
        }

        /// <summary>
        /// Only updates qualify. A positive PreferredMediaFileID returns true whatever the crop is.
        /// Otherwise, a present crop returns true only if it is a string. An update with
        /// PreferredMediaFileID = 0 and no crop returns false.
        /// </summary>
        public bool IsUpdateFileHashChange(JournalRecord change) {
            if (change.OperationType == OperationType.Update) {
                if (change.ValuesData.TryGetValue("PreferredMediaFileID", out var prefId) && prefId.ToNInt64() > 0)
                    return true;

                if (change.ValuesData.TryGetValue("PreferredMediaFileCrop", out var cropStr)) {
                    return cropStr is string;
                }
            }
            return false;
        }

        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia) {
            //do nothing
        }

        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, byte[] content) {
            //do nothing
        }

        public bool ShouldUseStream(long id, IDatabaseManager databaseManager) => false;

        /// <summary>
        /// Returns null rather than Stream.Null, because this helper never uses the stream path.
        /// </summary>
        public Stream GetMediaStream(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            return null;
        }

        public bool IsInternalMedia => false;

        public void OnUploadingComplete(IDatabaseManager databaseManager, long id, bool isSuccessful, Exception withException) {
        }

        public (string directoryName, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory) {
            var mFilepath = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);
            return (Path.GetDirectoryName(mFilepath), Path.GetFileName(mFilepath));
        }

        public bool NeedToDownload(long mediaId, IDatabaseManager databaseManager, Dictionary<int, HashSet<long>> contentMediaList) => true;
    }
}
