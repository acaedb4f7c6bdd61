/*
 * Totals the on-disk bytes of non-internal media awaiting upload, split into non-service media and
 * service documents. It resolves each id's file path and sums the file lengths.
 */
using System.IO;
using System.Linq;
using FTM.Data;
using FTM.Data.DF;

namespace Sync.JALTALOR.CloudServices.Media
{
	internal static class MediaSizeHelperUtils
	{
		public static long GetMediaSizeToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory)
			=> MediaHelperUtils.MediaHelpers.Where(x => !x.IsInternalMedia && MediaHelperUtils.IsNotService(x))
				.Sum(x => x.MediaIdToUpload(databaseManager, pathToMediaDirectory).Sum(id => GetMediaSize(x, id, databaseManager, pathToMediaDirectory)));
		
		public static long GetDocumentMediaSizeToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory)
			=> MediaHelperUtils.MediaHelpers.Where(x => !x.IsInternalMedia && MediaHelperUtils.IsService(x))
					.Sum(x => x.MediaIdToUpload(databaseManager, pathToMediaDirectory).Sum(id => GetMediaSize(x, id, databaseManager, pathToMediaDirectory)));

		private static long GetMediaSize(ITreeVaultMediaHelperService service, long id, IDatabaseManager databaseManager, string pathToMediaDirectory)
		{
			// Any exception while resolving the path or reading the file counts as zero bytes, as
			// does a file that does not exist, so one bad entry does not stop the total.
			try
			{
				var fileInfo = new FileInfo(service.GetFullPathToMedia(id, databaseManager, pathToMediaDirectory, true));
				return fileInfo.Exists ? fileInfo.Length : 0;
			}
			catch
			{
				// ignored
			}

			return 0;
		}
	}
}
