/*
 * Two implementations of ITreeVaultMediaHelperService that tell a cloud media sync which local
 * media ids to upload or download, where each file sits on disk, which journal records concern it,
 * and how to update local state after a transfer. The first works on MediaFileOriginal rows, whose
 * files live in a backup directory resolved through MediaBackuper and are named from the linked
 * MediaFile's name and id. The second works on MediaFile rows and gets read and write paths from
 * the media file provider's path service. After an upload, both delete the pending cloud-media
 * record on success and mark it ExceededQuota when the failure carries a size-limit error code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FTM.Data;
using FTM.Data.DF;
using FTM.Shared;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Utils;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.DataObjectProvider;
using System.IO;
using FTM.Data.DF.Utils;
using FTM.Data.DF.Utils.Media;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using CloudMediaType = FTM.Data.DF.SQLiteImpl.DataObjects.CloudMediaType;
using CloudMediaState = FTM.Data.DF.SQLiteImpl.DataObjects.CloudMediaState;

namespace Sync.JALTALOR.CloudServices.Media
{
    /// <summary>
    /// выгружать отдельные файлы
    /// </summary>
    internal class FtmTreeVaultMediaOriginalHelperService : ITreeVaultMediaHelperService
    {
        /// <summary>
        /// Matches the CloudMediaType used in OnUploadingComplete, so the cloud-media records this
        /// helper clears or marks are of the same type it reports.
        /// </summary>
        public int TypeId => (int)CloudMediaType.BlogTextUsualOriginal;
        public int? SubTypeId => null;
        public MediaType MediaType => MediaType.CommonDataUsual;

        public IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            // Lists ids against MediaBackuper.BackupDirectory rather than the pathToMediaDirectory
            // argument, so the caller's directory does not change which ids are returned.
            return databaseManager.GetMediaFileOriginalProvider().GetAllExistingNotEmptyMediaIDs(MediaBackuper.BackupDirectory);
        }

        public IEnumerable<(long id, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            // Existence is likewise checked in MediaBackuper.BackupDirectory, and the argument is
            // not used.
            return databaseManager.GetMediaFileOriginalProvider().GetAllMediaExistanceInfo(MediaBackuper.BackupDirectory);
        }


        public IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager)
        {
            // An empty filter string is passed to the provider.
            var ids = databaseManager.GetMediaFileOriginalProvider().GetIdOfObjectsByFilter("");
            // A null result from the provider becomes an empty sequence, so callers can enumerate
            // without a null check.
            return ids ?? Enumerable.Empty<long>();
        }

        public string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload)
        {
            // The given media directory is first mapped to its backup directory; if that yields
            // null or empty, no path can be built and null is returned.
            pathToMediaDirectory = MediaBackuper.GetBackupDirectoryByMediaDirectory(pathToMediaDirectory);
            if (string.IsNullOrEmpty(pathToMediaDirectory))
                return null;

            var mediaOriginalDO = databaseManager.GetMediaFileOriginalProvider().GetObject(id);
            if (mediaOriginalDO == null)
                return null;

            // The original row holds only a reference to its MediaFile row, and the file name is
            // read from that row.
            var mediaFileId = IntegralUnboxing.ToInt64(mediaOriginalDO.Fields["MediaFileID"]);

            var mediaFileDO = databaseManager.GetMediaFileProvider().GetObject(mediaFileId);
            var fileName = mediaFileDO.Fields["FileName"] as string;
            if (fileName == null)
                return null;

            // The name on disk comes from ConstructBackupName with the MediaFile's name and
            // MediaFileID, not the original row's id, so two originals pointing at the same
            // MediaFile resolve to the same path.
            return Path.Combine(pathToMediaDirectory, MediaBackuper.ConstructBackupName(fileName, mediaFileId));
        }

        public long GetMediaSize(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload)
        {
            // Always resolves with byUpload set to true, whatever the caller passed.
            var fullPathToMedia = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, true);
            var fi = new FileInfo(fullPathToMedia);
            return fi.Length;
        }

        public void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
        }

        /// <summary>
        /// Only journal records on the MediaFileOriginal table count as changes for this helper.
        /// </summary>
        public bool IsMediaChange(JournalRecord change)
        {
            return change.TableName == "MediaFileOriginal";
        }

        public bool IsDeleteChange(JournalRecord change)
        {
            // Only the operation type is tested here; the table is not.
            return change.OperationType == OperationType.Delete;
        }

        public bool IsUpdateFileHashChange(JournalRecord change)
        {
            // Counts only updates to MediaFileOriginal whose changed values include FileHash; an
            // update touching other columns only returns false.
            return change.OperationType == OperationType.Update &&
                   change.TableName == "MediaFileOriginal" &&
                   change.ValuesData.ContainsKey("FileHash");
        }

        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia)
        {

        }

        public bool IsInternalMedia => false;

        /// <summary>
        /// On success the cloud-media record for this id and type is deleted and nothing else
        /// happens.
        /// </summary>
        public void OnUploadingComplete
            (IDatabaseManager databaseManager, long id, bool isSuccessful, Exception withException)
        {
            var cloudType = CloudMediaType.BlogTextUsualOriginal;
            var provider = databaseManager.GetCloudMediaProvider();
            if (isSuccessful)
            {
                provider.DeleteObject(id, cloudType);
                return;
            }

            // Of the failures, only one carrying SIZELIMITEXCEEDED changes the record, to
            // ExceededQuota; any other failure, or a null exception, leaves it untouched.
            if (withException != null &&
                withException.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
            {
                provider.SetStateForMedia(id, cloudType, CloudMediaState.ExceededQuota);
            }
        }

        public (string directoryName, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            // Uses the same path as uploads, split into directory and file name.
            var fullPathToMedia = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, false);
            return (Path.GetDirectoryName(fullPathToMedia), Path.GetFileName(fullPathToMedia));
        }

        public bool NeedToDownload(long mediaId, IDatabaseManager databaseManager, Dictionary<int, HashSet<long>> contentMediaList)
        {
            // Every id is downloaded; contentMediaList is not consulted.
            return true;
        }
    }

    /// <summary>
    /// выгружать медиа-объекты 
    /// </summary>
    internal class FtmTreeVaultMediaHelperService : ITreeVaultMediaHelperService
    {
        public int TypeId => (int)CloudMediaType.BlogTextUsualMedia;
        public int? SubTypeId => null;
        public MediaType MediaType => MediaType.CommonDataUsual;

        public IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            // Unlike the original-file helper, the caller's media directory is passed through
            // here.
            return databaseManager.GetMediaFileProvider().GetAllExistedNotEmptyMediaIDs(pathToMediaDirectory);
        }

        public IEnumerable<(long id, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            return databaseManager.GetMediaFileProvider().GetAllMediaExistanceInfo(pathToMediaDirectory);
        }

        public IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager)
        {
            return databaseManager.GetMediaFileProvider().GetAllIDs();
        }

        public string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload)
        {
            IMediaServiceProvider provider = databaseManager.GetMediaFileProvider();
            if (provider != null)
            {
                var service = provider.GetPathService(id, pathToMediaDirectory);
                // Uploads read from the service's read path, downloads write to its write path,
                // and the two may differ.
                return byUpload ? service.GetReadPath() : service.GetWritePath();
            }
            return null;
        }

        public long GetMediaSize(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload)
        {
            // Always measures the read path, whatever the caller passed for byUpload.
            var fullPathToMedia = GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, true);
            var fi = new FileInfo(fullPathToMedia);
            return fi.Length;
        }

        public void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
        {

        }

        public bool IsMediaChange(JournalRecord change)
        {
            // Only journal records on the MediaFile table count as changes for this helper.
            return change.TableName == "MediaFile";
        }

        public bool IsDeleteChange(JournalRecord change)
        {
            return change.OperationType == OperationType.Delete;
        }

        public bool IsUpdateFileHashChange(JournalRecord change)
        {
            // Counts only updates to MediaFile whose changed values include FileHash.
            return change.OperationType == OperationType.Update &&
                   change.TableName == "MediaFile" &&
                   change.ValuesData.ContainsKey("FileHash");
        }

        public void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia)
        {
            // Keeps the path the file was actually written to, because the name stored in the
            // record may be rewritten below.
            string fullPathToMediaBack = fullPathToMedia;
            // A file outside the media folder gets its stored name converted by
            // GetMediaPathInMediaFolder, while the modified time is still read from the downloaded
            // path.
            if (!FileUtils.IsMediaInMediaFolder(fullPathToMedia))
                fullPathToMedia = FileUtils.GetMediaPathInMediaFolder(fullPathToMedia);

            var mediaDO = databaseManager.GetMediaFileProvider().GetObject(id);
            mediaDO.Fields["FileName"] = fullPathToMedia;
            try
            {
                // A failure reading the timestamp is swallowed, so the record is still saved with
                // its new FileName.
                mediaDO.Fields["ModifiedTime"] = File.GetLastWriteTimeUtc(fullPathToMediaBack);
            }
            catch { }

            mediaDO.Save(); /* пусть здесь одно сохранение будет для экономии операций + не должно
                               случиться ошибки, которая бы каталогизировала проблему.
                               В итоге перезапишет корректные данные в корректные поля - не страшно */
        }

        public bool IsInternalMedia => false;

        public void OnUploadingComplete
            (IDatabaseManager databaseManager, long id, bool isSuccessful, Exception withException)
        {
            var cloudType = CloudMediaType.BlogTextUsualMedia;
            var provider = databaseManager.GetCloudMediaProvider();
            if (isSuccessful)
            {
                // A successful upload removes the pending record of type BlogTextUsualMedia for
                // this id.
                provider.DeleteObject(id, cloudType);
                return;
            }

            // Only a SIZELIMITEXCEEDED error code moves the record to ExceededQuota; other
            // failures leave it as it was.
            if (withException != null &&
                withException.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
            {
                provider.SetStateForMedia(id, cloudType, CloudMediaState.ExceededQuota);
            }
        }

        public (string directoryName, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
        {
            IMediaServiceProvider provider = databaseManager.GetMediaFileProvider();
            if (provider != null)
                return provider.GetPathService(id, pathToMediaDirectory).GetWritePathFile();
            // Without a provider, both parts are null.
            return (null, null);
        }

        public bool NeedToDownload(long mediaId, IDatabaseManager databaseManager, Dictionary<int, HashSet<long>> contentMediaList)
        {
            // Every id is downloaded; contentMediaList is not consulted.
            return true;
        }
    }
}
