using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FTM.Data.DB.SQLite;
using FTM.Data.DF.Utils.Media;
using FTM.Data.NextDB.Core;
using CloudStandIn;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services;

namespace Sync.JALTALOR.Tests.Media
{
    /// <summary>
    /// The host stand-in's sample tree uploaded to the cloud by a signed-in user, as the host uploads it, with
    /// the tree's document and media services; and media of the kinds the sample lacks, added as the host adds them.
    /// </summary>
    internal sealed class MediaTree
    {
        public FtmCloudSyncService Service { get; private set; }
        public SQLiteStorageProviderNext Tree { get; private set; }
        public string MediaDir { get; private set; }
        public ITreeVaultDocumentCloudService Document { get; private set; }
        public ITreeVaultMediaCloudService Media => Document.GetMediaService();
        public FTM.Data.DF.SQLiteImpl.SQLiteDatabaseManager Db => Tree.DatabaseManager;
        public string SyncId => Db.GetTreeVaultJournalProvider().SyncId.ToString();
        public string Email { get; private set; }

        /// <summary>The media files put in the tree's folders, by file name, with their bytes.</summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        /// <summary>A paid user's sample tree uploaded; <paramref name="beforeUpload"/> changes the tree first.</summary>
        public static async Task<MediaTree> UploadAsync(string prefix, Action<MediaTree> beforeUpload = null)
        {
            var result = new MediaTree();
            result.Service = await TestCloud.SignedInAsync(prefix, paid: true);
            result.Email = result.Service.UserEmail;
            result.Tree = TestCloud.NewTree();
            result.MediaDir = Path.Combine(Path.GetDirectoryName(result.Tree.FileName), "Smiths Media");
            result.Files["john_smith.jpg"] = File.ReadAllBytes(Path.Combine(result.MediaDir, "john_smith.jpg"));
            beforeUpload?.Invoke(result);
            var next = (NextDbContext)result.Db.NextDB;
            using (var upload = new JaltalorCloudTreeUploadService(result.Service))
            using (var fileSync = await upload.Upload(result.Tree, next.DbMediaFileManager, next.DbStickyNoteManager, DocumentType.TreeVaultDoc,
                result.MediaDir, null, FTM.Shared.Settings.Default, next.DbDynamicFilterManager))
            {
            }
            result.Document = (ITreeVaultDocumentCloudService)result.Service.Documents.GetDocument(result.SyncId);
            return result;
        }

        /// <summary>
        /// Media of every kind the helpers handle, beside the sample's photo (media file 1, its thumbnail, the
        /// picture of person 1): a second photo with a thumbnail that person 2 has as a cropped profile picture, a
        /// third with a thumbnail that no one has as picture, an empty media file, the original of photo 1 kept
        /// by the media backuper (unless <paramref name="originals"/> is false: the backuper's folder is set for the
        /// whole process) and <paramref name="publications"/> publications.
        /// </summary>
        public void AddMediaKinds(int publications = 1, bool originals = true)
        {
            var mary = Bytes(3072, 3);
            var letter = Bytes(1536, 5);
            var profile = Bytes(1024, 11);
            var original = Bytes(2048, 13);
            Write("mary_smith.jpg", mary);
            Write("letter.png", letter);
            Write("empty.txt", new byte[0]);
            Write(Path.Combine("PersonProfiles", "2.jpg"), profile);
            if (originals)
            {
                Write(Path.Combine("Backup", "john_smith_1.jpg"), original);
                // The host keeps the open tree's backups here.
                MediaBackuper.BackupDirectory = MediaBackuper.GetBackupDirectoryByMediaDirectory(MediaDir);
                Exec("INSERT INTO MediaFileOriginal (ID, MediaFileID) VALUES (1, 1)");
            }
            Exec("INSERT INTO MediaFile (ID, FileName, FileCaption, FileSize, Thumbnail) VALUES (2, ?, 'Mary', ?, ?), (3, ?, 'Letter', ?, ?), (4, ?, 'Empty', 0, NULL)",
                Path.Combine(MediaDir, "mary_smith.jpg"), mary.LongLength, mary.Take(48).ToArray(),
                Path.Combine(MediaDir, "letter.png"), letter.LongLength, letter.Take(40).ToArray(),
                Path.Combine(MediaDir, "empty.txt"));
            Exec("UPDATE Person SET PreferredMediaFileID = 2, PreferredMediaFileCrop = '10,10,80,80' WHERE ID = 2");
            for (int i = 1; i <= publications; i++)
                Exec("INSERT INTO Publication (ID, Name, Xml) VALUES (?, ?, ?)", i, "Book " + i, Encoding.UTF8.GetString(Xml(i)));
        }

        public void Exec(string sql, params object[] args)
        {
            Db.DatabaseQueue.ExecuteSync(conn =>
            {
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    foreach (var arg in args)
                        cmd.Parameters.Add(new SQLiteParameter { Value = arg ?? DBNull.Value });
                    cmd.ExecuteNonQuery();
                }
            });
        }

        public static List<object[]> Rows(FTM.Data.DF.SQLiteImpl.SQLiteDatabaseManager db, string sql)
        {
            var rows = new List<object[]>();
            db.DatabaseQueue.ExecuteSync(conn =>
            {
                using (var cmd = new SQLiteCommand(sql, conn))
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
            });
            return rows;
        }

        /// <summary>The content of publication <paramref name="n"/>.</summary>
        public static byte[] Xml(int n) => Encoding.UTF8.GetBytes($"<book n=\"{n}\">The Smiths</book>");

        /// <summary>The rows of the tree's cloud-media table: the upload state of common media.</summary>
        public List<(long Id, int Type, int State)> CloudMediaRows() =>
            Rows(Db, "SELECT MediaID, MediaType, State FROM CloudMedia ORDER BY MediaType, MediaID")
                .Select(r => ((long)r[0], (int)(long)r[1], (int)(long)r[2])).ToList();

        /// <summary>What the cloud keeps for the tree: (type, id) to bytes.</summary>
        public Dictionary<(int, long), byte[]> Stored() =>
            TestCloud.State.Api().Documents[SyncId].Media.ToDictionary(m => (m.Key.TypeId, m.Key.MediaId), m => m.Value.Bytes);

        private void Write(string name, byte[] bytes)
        {
            var path = Path.Combine(MediaDir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            Files[name] = bytes;
        }

        private static byte[] Bytes(int length, int seed) => Enumerable.Range(0, length).Select(i => (byte)(i * seed + seed)).ToArray();
    }
}
