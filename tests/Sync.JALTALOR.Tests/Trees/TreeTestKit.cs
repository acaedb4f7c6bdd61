using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB.SQLite;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;
using Sync.JALTALOR.CloudServices;

namespace Sync.JALTALOR.Tests.Trees
{
    /// <summary>
    /// The host's part in the tree tests: a paid user signed in through the engine, the host stand-in's sample
    /// tree journaled under a new sync id, created in the cloud through the engine's documents service.
    /// </summary>
    internal class CloudTree
    {
        public FtmCloudSyncService Service;
        public SQLiteStorageProviderNext Tree;
        public string MediaDirectory;
        public ITreeVaultDocumentCloudService Document;

        public SQLiteDatabaseManager Db => Tree.DatabaseManager;
        public string SyncId => Document.Id;

        /// <summary>The tree's own tables, those the cloud keeps.</summary>
        public static readonly string[] Tables = SqLiteJournalProvider.CommonTablesWithUidStrings;

        /// <summary>Columns the program leaves out when it compares a tree with its cloud copy (made anew on download).</summary>
        private static readonly List<string> ColumnsNotCompared = new List<string> { "ResultSetIsReady", "Thumbnail", "ModifiedTime" };

        public CloudStandIn.ApiState Api => CloudStandIn.CloudStateApiExtension.Api(TestCloud.State);
        public CloudStandIn.ApiDocument Stored => Api.Documents[SyncId];
        public FTM.Data.DF.DataObjectProvider.Journal.ITreeVaultJournalProvider Journal => Db.GetTreeVaultJournalProvider();

        /// <param name="sqlBefore">SQL run on the sample tree before it is journaled and created in the cloud.</param>
        public static async Task<CloudTree> CreateAsync(string prefix, string sqlBefore = null)
        {
            var cloud = new CloudTree { Service = await TestCloud.SignedInAsync(prefix, paid: true), Tree = TestCloud.NewTree() };
            cloud.MediaDirectory = Path.Combine(Path.GetDirectoryName(cloud.Tree.FileName), "Smiths Media");
            if (sqlBefore != null)
                cloud.Exec(sqlBefore);
            var syncId = Guid.NewGuid();
            cloud.Db.GetTreeVaultJournalProvider().StartJournaling(syncId);
            var (size, records) = cloud.Tree.GetTreeSizeInfo();
            cloud.Document = (ITreeVaultDocumentCloudService)await cloud.Service.Documents.CreateDocument("Smiths", DocumentType.TreeVaultDoc, cloud.Db,
                cloud.MediaDirectory, false, syncId.ToString(), null, size, records);
            return cloud;
        }

        /// <summary>Runs SQL on the local tree as the host's editing would (the journal records it).</summary>
        public void Exec(string sql)
        {
            Db.DatabaseQueue.ExecuteSync(conn =>
            {
                using (var cmd = new SQLiteCommand(sql, conn))
                    cmd.ExecuteNonQuery();
            });
        }

        /// <summary>The cloud copy downloaded through the document service into a new tree file.</summary>
        public async Task<string> DownloadIntoNewFileAsync()
        {
            var dir = Path.Combine(Path.GetDirectoryName(Tree.FileName), "download-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "Smiths.ftm");
            using (var db = new SQLiteDatabaseManager(path, null, true, true))
                await Document.DownloadDatabase(db, Path.Combine(dir, "Smiths Media"), false);
            return path;
        }

        /// <summary>The differences of the tree's tables between the local tree and a downloaded file ("" when none).</summary>
        public string CompareWith(string path) =>
            Db.CompareWithFile(path, null, Tables, ColumnsNotCompared, true, false, CancellationToken.None);
    }
}
