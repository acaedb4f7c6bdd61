/*
 * Defines the contract a helper implements for one kind of media: it identifies the kind through
 * TypeId, SubTypeId and MediaType, picks media ids to upload, download or sync from an
 * IDatabaseManager and a media directory, resolves file paths and sizes, classifies JournalRecord
 * changes, and receives callbacks when a download or upload finishes. A second, internal interface
 * adds stream and byte-array variants for reading and storing media content.
 */
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;
using System.Collections.Generic;
using System.IO;

namespace Sync.JALTALOR.CloudServices.Media
{
    public interface ITreeVaultMediaHelperService
    {
        int TypeId { get; }

        // for media services: must be always - null
        int? SubTypeId { get; }
        MediaType MediaType { get; }
        
        IEnumerable<long> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory);
        IEnumerable<long> MediaIdToDownload(IDatabaseManager databaseManager);
        /// <summary>
        /// Each pair carries a media id with a flag, unlike the two plain id lists above.
        /// </summary>
        IEnumerable<(long id, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory);
        string GetFullPathToMedia(long id, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload);
        (string directoryName, string fileName) GetPathFileToMediaDownload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory);
        void PrepareMediaToUpload(long id, IDatabaseManager databaseManager, string pathToMediaDirectory);

        bool IsMediaChange(JournalRecord change);
        bool IsDeleteChange(JournalRecord change);
        bool IsUpdateFileHashChange(JournalRecord change);

        void OnDownloadCompleted(IDatabaseManager databaseManager, long id, string fullPathToMedia);

        bool IsInternalMedia { get; }

        void OnUploadingComplete(IDatabaseManager databaseManager, long id, bool isSuccessful, System.Exception withException);

        long GetMediaSize(long mediaId, IDatabaseManager databaseManager, string pathToMediaDirectory, bool byUpload);

        bool NeedToDownload(long mediaId, IDatabaseManager databaseManager, Dictionary<int, HashSet<long>> contentMediaList);
    }

    /// <summary>
    /// Its own OnDownloadCompleted receives the downloaded content as bytes rather than a file
    /// path.
    /// </summary>
    internal interface ITreeVaultVirtualMediaHelperService
    {
        bool ShouldUseStream(long id, IDatabaseManager databaseManager);
        Stream GetMediaStream(long id, IDatabaseManager databaseManager, string pathToMediaDirectory);
        void OnDownloadCompleted(IDatabaseManager databaseManager, long id, byte[] content);
    }
}
