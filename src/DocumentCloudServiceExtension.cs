/*
 * Downloads the cloud copy of a tree into a temporary file and compares it with the local
 * database, returning the comparison result as a string. Local changes are committed first. The
 * download then runs with the caller's cancellation token wired to the download service. The
 * comparison runs on a thread-pool task over a fixed table list, skipping a few columns. The
 * temporary file is deleted afterwards, whether the download or the comparison succeeded or threw.
 */
using FTM.Data.DF;
using FTM.Data.NextDB;
using FTM.Shared;
using FTM.Shared.View;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using NextDB = FTM.Data.NextDB.NextDbUtil;

namespace Sync.JALTALOR
{
    public static class DocumentCloudServiceExtension
    {
        private static List<string> GetTablesToCompare()
            => new List<string>() { "ChildRelationship", "MediaFile", "Place", "SourceLink", "Deleted", "MediaLink",
                "Publication", "Tag", "Fact", "Note", "Relationship", "TagLink", "FactType", "Person", "Repository", "Task",
                "HistoryList", "PersonExternal", "Setting", "WebLink", "MasterSource", "Source", "ChangeMacroCommand",
                "ChangeCommand", "DynamicFilterItem", "DynamicFilter", "MediaFileOriginal", "FamilySearchMatches",
                "Sync_Person", "Sync_Relationship", "Sync_Fact", "Sync_FactDelete", "Sync_Weblink", "Sync_Note", "Sync_Repository", "Sync_Source",
                "Sync_Citation", "Sync_CitationReference", "Sync_Artifact", "Sync_ArtifactReference", "Sync_State",
                "Sync_Setting", "Sync_Media",
               };
        /// <summary>
        /// These columns are ignored in every compared table, so differences in them are not
        /// reported.
        /// </summary>
        private static List<string> GetColumnsToSkipOnComparing()
            => new List<string>() { "ResultSetIsReady", "Thumbnail", "ModifiedTime" };

        /// <summary>
        /// Compare with local; In current impl it's taking a part of <see cref="TreeDownloadService.DownloadAsync"/>
        /// </summary>
        /// <param name="docService">Documnet</param>
        /// <param name="databaseManager">It's the local database manager db instance for comparing</param>
        public static async Task<string> CompareWithLocalVersion(this IDocumentCloudService docService,
            IDatabaseManager databaseManager, Action<(long BytesReceived, long TotalBytesToReceive, string DebugMessage)> progressStepChanged = null, CancellationToken cancelToken = default)
        {
            // Commits before downloading, so pending local edits are part of the database state
            // being compared.
            databaseManager.Commit();

            DowloadProgressProxyForLocalCompare downloadProgress = new DowloadProgressProxyForLocalCompare(progressStepChanged);

            string comparingResult = default;
            // A GUID formatted with "N" is 32 hex digits with no dot, so
            // GetFileNameWithoutExtension returns it unchanged as the base name.
            var tmpTreePath = FileUtils.CreateTempFile(System.IO.Path.GetFileNameWithoutExtension(Guid.NewGuid().ToString("N")), "ftm", false);

            try
            {
                // No passwords or bearer token are supplied, and progress is reported only through
                // the proxy wrapping progressStepChanged.
                var downloadService = new TreeDownloadService(docService, tmpTreePath, nextDBPasswords: default, bearerToken: default,
                    progressViewModel: downloadProgress, useLogingInfo: false);

                // The registration is disposed once the download ends, so a later cancellation no
                // longer calls Cancel on the download service and is handled by the token passed
                // to the comparison instead.
                using (cancelToken.Register(() => { downloadService.Cancel(); }))
                {
                    await downloadService.DownloadAsync(initializeTree: false);
                }

                comparingResult = await Task.Run(() =>
                {
                    // The password index the download actually used selects, through GetB, the
                    // value the downloaded file is opened with.
                    return databaseManager.CompareWithFile(tmpTreePath, NextDB.GetB(downloadService.UsedPasswordIndex),
                        GetTablesToCompare(), GetColumnsToSkipOnComparing(), logChanges: true, compareBlobs: true, cancelToken);
                }, cancelToken);
            }
            finally
            {
                // Delete failures are swallowed so they cannot replace an exception thrown by the
                // download or the comparison.
                try
                {
                    System.IO.File.Delete(tmpTreePath);
                }
                catch { /* Ignore */ }
            }

            return comparingResult;
        }
    }
}
