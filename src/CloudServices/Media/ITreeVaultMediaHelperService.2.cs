/*
 * Declares the per-media-type contract for moving media between a local database, a media
 * directory and the cloud. It picks the ids to upload, download or sync, resolves file paths, temp
 * download files and sizes, readies files for upload, sorts journal records, and takes completion
 * callbacks. TypeId and MediaType identify which kind of media an implementation handles.
 */
using System.Collections.Generic;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;

namespace Sync.JALTALOR.CloudServices.Media
{
    public interface ITreeVaultMediaHelperService
    {
        int TypeId { get; }
        MediaType MediaType { get; }

        IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory);
        IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager);
        /// <summary>
        /// Each tuple pairs a media id with a flag telling whether that media is public.
        /// </summary>
        IEnumerable<(long id, bool isPublic)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory);

        /// <summary>
        /// The byUpload flag picks whether the path is resolved for the upload or the download
        /// direction; GetMediaSize takes the same flag.
        /// </summary>
        string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload);
        (string FullPathToTempFile, string FileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory);
        void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory);
        /// <summary>
        /// These three checks each classify one journal record as a media change, a delete or a
        /// file hash update.
        /// </summary>
        bool IsMediaChange(JournalRecord change);
        bool IsDeleteChange(JournalRecord change);
        bool IsUpdateFileHashChange(JournalRecord change);
        void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia);
        bool IsInternalMedia { get; }
        void OnUploadingComplete(IDatabaseManager databaseManager, long id, bool isSuccessful, System.Exception withException);
        long GetMediaSize(long mediaId, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload);
    }
}
