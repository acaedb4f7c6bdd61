/*
 * Checks whether the cloud copy of a tree matches the local database. It commits pending local
 * changes and downloads the cloud document into a temporary .ftm file. It then compares the two
 * files table by table on a worker thread and returns the comparison text. The table list and the
 * skipped columns come from two private helpers. The temporary file is deleted afterwards, whether
 * the download and comparison succeed or throw.
 */
using FTM.Data.DF;
using Sync.JALTALOR.Services.DownloadingServices;
using FTM.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.NextDB;
using System.Diagnostics.CodeAnalysis;

namespace Sync.JALTALOR
{
    public static class DocumentCloudServiceExtension
    {

        private static List<string> GetTablesToCompare()
        {
            return new List<string> { "ChildRelationship",//0
"MediaFile",
"Place",
"SourceLink",
"Deleted",//5
"MediaLink",
"Publication",
"Tag",
"Fact",
"Note",
"Relationship",
"TagLink",
"FactType",
"Person",
"Repository",
"Task",
"HistoryList",
"PersonExternal",
"Setting",
"WebLink",
"MasterSource",
"Source",
"ChangeMacroCommand",
"ChangeCommand",
"DynamicFilterItem",
"DynamicFilter",
"Watermark",
"DnaMatch",
"MediaFileOriginal",
"FamilySearchMatches",
"Sync_Person",
"Sync_Relationship",
"Sync_Fact",
"Sync_FactDelete",
"Sync_Weblink",
"Sync_Note",
"Sync_Repository",
"Sync_Source",
"Sync_Citation",
"Sync_CitationReference",
"Sync_Artifact",
"Sync_ArtifactReference",
"Sync_State",
"Sync_Setting",
"Sync_Media"
};
        }

        private static List<string> GetColumnsToSkipOnComparing()
        {
            return new List<string>
            {
                "ResultSetIsReady",
                "Thumbnail",
                "ModifiedTime"
            };
        }

        public static async Task<string> CompareWithLocalVersion(this IDocumentCloudService docService, IDatabaseManager databaseManager,
            Action<(long progressValue, long progressMax, string progressText)>? progressStepChanged = null, CancellationToken cancelToken = default)
        {
            // Committing first puts pending local edits into the database before it is compared
            // with the downloaded copy.
            databaseManager.Commit();

            var dowloadProgress = new DowloadProgressProxyForLocalCompare(progressStepChanged);
            string? info = null;

            // The name is a fresh GUID in N format (32 hex digits), so each call asks for its own
            // temporary file name.
            var tmpTreePath = FileUtils.CreateTempFile(Path.GetFileNameWithoutExtension(Guid.NewGuid().ToString("N")), "ftm", false);

            try
            {
                var downloadService = new TreeDownloadService(docService, tmpTreePath, null!, null!, dowloadProgress, false);

                // Cancelling the token cancels the download. The registration is disposed when the
                // download ends, so a later cancel no longer reaches it.
                using (cancelToken.Register(() => { downloadService.Cancel(); }))
                {
                    await downloadService.DownloadAsync(false);
                }

                // do the comparision
                info = await Task.Run(() => databaseManager.CompareWithFile(tmpTreePath, NextDbUtil.GetB(downloadService.UsedPasswordIndex),
                GetTablesToCompare(), GetColumnsToSkipOnComparing(), showExactCounts: true, stopAfterFirstDifference: true, cancelToken), cancelToken);
            }
            finally
            {
                // Deletion errors are swallowed so they cannot replace the result or an exception
                // from the download or the comparison.
                try
                {
                    File.Delete(tmpTreePath);
                }
                catch { }
            }

            return info;
        }

    }
}
