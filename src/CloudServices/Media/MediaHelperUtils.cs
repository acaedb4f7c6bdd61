/*
 * Holds one fixed, shared list of six helper instances and spreads the upload, sync and download
 * queries across them. Each result is tagged with the helper, or with its type and sub-type ids.
 * MediaType filtering keeps every helper when All is requested, and otherwise keeps those whose
 * flags include every requested flag (HasFlag). Lookups map a type id plus a sub-type, or plus a
 * service flag, back to a helper, and map journal changes to the helpers that claim them. The
 * extension methods split media triples into service and non-service lists by helper flags.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider.Journal;

namespace Sync.JALTALOR.CloudServices.Media {
    internal static class MediaHelperUtils {
        /// <summary>
        /// List order matters, because the GetHelperByType lookups return the first match.
        /// </summary>
        public static IEnumerable<ITreeVaultMediaHelperService> MediaHelpers { get; } = new List<ITreeVaultMediaHelperService> {
            new FtmTreeVaultMediaHelperService(),
            new FtmTreeVaultMediaOriginalHelperService(),
            new FtmTreeVaultProfilePictureHelperService(),
            new FtmTreeVaultProfilePictureMediaThumbnailHelperService(),
            new FtmTreeVaultMediaPublicationHelperService(),
            new FtmTreeVaultMediaThumbnailHelperService(),
        };


        /// <summary>
        /// The result is a lazy LINQ query, so helper providers are queried only when it is
        /// enumerated, and again on each re-enumeration.
        /// </summary>
        public static IEnumerable<(ITreeVaultMediaHelperService, long id)> MediaIdToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory,
            MediaType mediaType, CancellationToken cancelToken = default) {

            return MediaHelpers.Where(x => mediaType == MediaType.All || x.MediaType.HasFlag(mediaType))
                .SelectMany(x => x.MediaIdToUpload(databaseManager, pathToMediaDirectory).Select(id => (x, id)));
        }

        public static IEnumerable<(int mediaType, int? subType, long mediaId, long mediaSize)> MediaInfoToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory,
          MediaType mediaType, CancellationToken cancelToken = default) {

            // Calls GetMediaSize with byUpload true for each id. The virtual helpers report 0, and
            // the profile-picture helper reports the file length.
            return MediaHelpers.Where(x => mediaType == MediaType.All || x.MediaType.HasFlag(mediaType))
                .SelectMany(x => x.MediaIdToUpload(databaseManager, pathToMediaDirectory).Select(mediaId => (x.TypeId, x.SubTypeId, mediaId, x.GetMediaSize(mediaId, databaseManager, pathToMediaDirectory, true))));
        }

        public static IEnumerable<(int mediaType, int? subTypeId, long mediaId, bool isExist)> MediaInfoToSync(IDatabaseManager databaseManager, string pathToMediaDirectory,
            MediaType mediaType, CancellationToken cancelToken = default) {
  return MediaHelpers.Where(x => mediaType == MediaType.All || x.MediaType.HasFlag(mediaType))
                .SelectMany(x => x.MediaInfoToSync(databaseManager, pathToMediaDirectory).Select(mediaInfo => (x.TypeId, x.SubTypeId, mediaInfo.id, mediaInfo.isExist)));
        }

        /// <summary>
        /// Applies no MediaType filter, so every helper contributes its download ids.
        /// </summary>
        public static IEnumerable<(ITreeVaultMediaHelperService helper, long mediaId)> MediaIdToDownload(IDatabaseManager databaseManager) {
            return MediaHelpers.SelectMany(x => x.MediaIdToDownload(databaseManager).Select(id => (x, id)));
        }

        public static ITreeVaultMediaHelperService GetHelperByType(int mediaType, int? subTypeId) {
            // Requires exact equality on both values, so a null sub-type matches only helpers
            // whose SubTypeId is null. If nothing matches, the result is null.
            return MediaHelpers.FirstOrDefault(x => x.TypeId == mediaType && x.SubTypeId == subTypeId);
        }

        public static ITreeVaultMediaHelperService GetHelperByType(int mediaType, bool isService) {
            // Among the helpers with this TypeId, returns the first whose Service flag agrees with
            // isService, or null.
            return MediaHelpers.Where(x => x.TypeId == mediaType).FirstOrDefault(x => isService ? x.IsService() : x.IsNotService());
        }

        public static IEnumerable<ITreeVaultMediaHelperService> GetHelpersByChange(JournalRecord change) => MediaHelpers.Where(helper => helper.IsMediaChange(change));

        /// <summary>
        /// An unknown type gives a null helper, and IsService returns false for null, so such items
        /// land in the notService list. The lookup indexer returns an empty sequence for a missing
        /// key, so both lists are always non-null.
        /// </summary>
        public static (IReadOnlyList<(int MediaType, int? SubType, long MediaId)> notService, IReadOnlyList<(int MediaType, int? SubType, long MediaId)> service) SplitMediaByIsService(this IEnumerable<(int mediaType, int? mediaSubType, long id)> source) {
            var items = source.ToLookup(x => GetHelperByType(x.mediaType, x.mediaSubType).IsService());

            return (items[false].ToList(), items[true].ToList());
        }

        /// <summary>
        /// A null service argument accepts every helper.
        /// </summary>
        public static bool FilterByService(this ITreeVaultMediaHelperService mediaHelperService, bool? service) => service == null ? true : service.Value ? mediaHelperService.IsService() : mediaHelperService.IsNotService();
        /// <summary>
        /// Through the null-conditional, a null helper makes both IsService and IsNotService return
        /// false, so null is neither service nor non-service.
        /// </summary>
        public static bool IsService(this ITreeVaultMediaHelperService mediaHelperService) => mediaHelperService?.MediaType.HasFlag(MediaType.Service) == true;
        public static bool IsNotService(this ITreeVaultMediaHelperService mediaHelperService) => mediaHelperService?.MediaType.HasFlag(MediaType.Service) == false;
    }
}
