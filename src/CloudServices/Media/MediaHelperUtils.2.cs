/*
 * Holds the fixed set of media helpers and fans sync queries out across them. Each query filters
 * helpers by MediaType, asks each chosen helper for its ids, and tags every id with that helper or
 * its TypeId, so callers get one flat, lazily evaluated sequence. GetHelperByType and
 * GetHelpersByChange route stored media types and journal records back to helpers. The extension
 * methods split work into service and non-service media.
 */
using FTM.Data.DF;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DF.DataObjectProvider.Journal;
using System.Threading;
using FTM.Shared.Interfaces;
using Sync.JALTALOR.Services;

namespace Sync.JALTALOR.CloudServices.Media
{
	internal static class MediaHelperUtils
	{
		/// <summary>
		/// List order fixes the order of results. It also decides which helper GetHelperByType
		/// returns when TypeIds repeat, because that method takes the first match.
		/// </summary>
		public static IEnumerable<ITreeVaultMediaHelperService> MediaHelpers { get; }
			= new List<ITreeVaultMediaHelperService> { 
				new FtmTreeVaultMediaHelperService ()
				, new FtmTreeVaultMediaOriginalHelperService ()
				, new FtmTreeVaultProfilePictureHelperService()
				, new FtmTreeVaultMediaThumbnailHelperService ()
				, new FtmTreeVaultMediaPublicationHelperService ()
			};

		public static IEnumerable<(ITreeVaultMediaHelperService service, long id)> MediaIdToUpload(
			IDatabaseManager databaseManager
			, string pathToMediaDirectory
			, MediaType mediaType
			, CancellationToken cancelToken = default
        )
		{
			return MediaHelpers
				.Where(x => mediaType == MediaType.All || x.MediaType.HasFlag(mediaType))
				.SelectMany(x => x.MediaIdToUpload(databaseManager, pathToMediaDirectory)
					.Select(id => (service: x, id)));
		}

		public static IEnumerable<(int mediaType, long id, long size)> MediaInfoToUpload(
			IDatabaseManager databaseManager
			, string pathToMediaDirectory
			, MediaType mediaType
			, CancellationToken cancelToken = default
		)
		{
			return MediaHelpers
				.Where(x => mediaType == MediaType.All || x.MediaType.HasFlag(mediaType))
				.SelectMany(x => x.MediaIdToUpload(databaseManager, pathToMediaDirectory)
					.Select(mediaId => (mediaType: x.TypeId, id: mediaId
						, size: x.GetMediaSize(mediaId, databaseManager, pathToMediaDirectory, true))));
		}

		public static IEnumerable<(int mediaType, long id, bool exists)> MediaInfoToSync(
			IDatabaseManager databaseManager
			, string pathToMediaDirectory
			, MediaType mediaType
			, CancellationToken cancelToken = default
		)
		{
			return MediaHelpers
				.Where(x => mediaType == MediaType.All || x.MediaType.HasFlag(mediaType))
				.SelectMany(x => x.MediaInfoToSync(databaseManager, pathToMediaDirectory)
					.Select(mediaInfo => (mediaType: x.TypeId, id: mediaInfo.Item1, exists: mediaInfo.Item2)));
		}

		public static IEnumerable<(ITreeVaultMediaHelperService service, long id)> MediaIdToDownload(IDatabaseManager databaseManager) =>
			MediaHelpers.SelectMany(x => x.MediaIdToDownload(databaseManager).Select(id => (service: x, id)));

		public static ITreeVaultMediaHelperService GetHelperByType(int mediaType)
		{
			// Returns null when no helper has the given TypeId.
			return MediaHelpers.FirstOrDefault(x => x.TypeId == mediaType);
		}

		public static IEnumerable<ITreeVaultMediaHelperService> GetHelpersByChange(JournalRecord change)
		{
			return MediaHelpers.Where(helper => helper.IsMediaChange(change));
		}

		public static (IReadOnlyList<(int mediaType, long id)>, IReadOnlyList<(int mediaType, long id)>) SplitMediaByIsService(this IEnumerable<(int mediaType, long id)> source)
		{
			// The lookup is keyed by whether the type's helper carries the Service flag. Indexing
			// a key with no entries yields an empty list, so neither side of the pair is null. The
			// first item holds non-service media and the second holds service media.
			var xs = source.ToLookup(x => IsService(GetHelperByType(x.mediaType)));
			return (xs[false].ToList() as IReadOnlyList<(int mediaType, long id)>, xs[true].ToList() as IReadOnlyList<(int mediaType, long id)>);
		}

		public static bool FilterByService(this ITreeVaultMediaHelperService mediaHelperService, bool? service)
		{
			if (service.HasValue)
			{
				// Null means no filter; true keeps only Service helpers, and false keeps only the
				// others.
				return service.Value ? mediaHelperService.IsService() : mediaHelperService.IsNotService();
			}

			return true;
		}

		public static bool IsService(this ITreeVaultMediaHelperService mediaHelperService) => mediaHelperService.MediaType.HasFlag(MediaType.Service);
		public static bool IsNotService(this ITreeVaultMediaHelperService mediaHelperService) => !mediaHelperService.MediaType.HasFlag(MediaType.Service);
	}
}
