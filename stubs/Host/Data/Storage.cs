// Stands in for the host program (FTM.Data.DB): a tree file as the host holds it open (on disk or copied into
// memory), and a small sample tree made through it as the host would have one.
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using FTM.Data.DB.SQLite;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;

namespace FTM.Data.DB
{
    public interface IFtmFileDatabase
    {
        string FileName { get; }
        void Open();
        void Close();
        /// <summary>Every change is written at once, so there is nothing left to save.</summary>
        void SaveAllChanges();
        FTM.Data.DF.IDatabaseManager IDatabaseManager();
        /// <summary>The tree's size in bytes and the number of records in its tables.</summary>
        (long size, long recordsCount) GetTreeSizeInfo();
    }
}

namespace FTM.Data.DB.SQLite
{
    public abstract class SQLiteStorageProviderBase : IFtmFileDatabase
    {
        protected SQLiteDatabaseManager Manager;

        protected SQLiteStorageProviderBase(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
        public abstract void Open();

        public void Close()
        {
            Manager?.Dispose();
            Manager = null;
        }

        public void SaveAllChanges() => Manager.Commit();

        public FTM.Data.DF.IDatabaseManager IDatabaseManager() => Manager;

        public SQLiteDatabaseManager DatabaseManager => Manager;

        public (long size, long recordsCount) GetTreeSizeInfo()
        {
            return Manager.Read(conn => (
                Convert.ToInt64(Db.Scalar(conn, "SELECT page_count * page_size FROM pragma_page_count(), pragma_page_size()")),
                SqLiteJournalProvider.CommonTablesWithUidStrings.Where(t => SQLiteHelpers.IsTableExist(conn, t, false))
                    .Sum(t => Convert.ToInt64(Db.Scalar(conn, $"SELECT count() FROM \"{t}\"")))));
        }
    }

    /// <summary>A tree file opened where it lies.</summary>
    public class SQLiteStorageProviderNext : SQLiteStorageProviderBase
    {
        private readonly bool _create;

        public SQLiteStorageProviderNext(string fileName) : this(fileName, false)
        {
        }

        private SQLiteStorageProviderNext(string fileName, bool create) : base(fileName)
        {
            _create = create;
        }

        /// <summary>Makes a new tree file with the tree's tables, and opens it.</summary>
        public static SQLiteStorageProviderNext Create(string fileName)
        {
            var storage = new SQLiteStorageProviderNext(fileName, true);
            storage.Open();
            return storage;
        }

        public override void Open()
        {
            Manager = new SQLiteDatabaseManager(FileName, null, _create, _create);
        }
    }

    /// <summary>A copy of a tree file held in memory; the file itself is not touched after Open.</summary>
    public class SQLiteInMemStorageProviderNext : SQLiteStorageProviderBase
    {
        private readonly bool _createIfNotExists;
        private readonly bool _createTables;

        public SQLiteInMemStorageProviderNext(string fileName, bool createIfNotExists = false, bool createTables = false) : base(fileName)
        {
            _createIfNotExists = createIfNotExists;
            _createTables = createTables;
        }

        public override void Open()
        {
            var memory = new SQLiteConnection("Data Source=:memory:");
            memory.Open();
            if (File.Exists(FileName) || !_createIfNotExists)
            {
                using (var file = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = FileName, Pooling = false, FailIfMissing = true }.ToString()))
                {
                    file.Open();
                    file.BackupDatabase(memory, "main", "main", -1, null, 0);
                }
            }
            Manager = new SQLiteDatabaseManager(memory, FileName, _createTables);
        }
    }

    /// <summary>
    /// A small tree: three persons with birth and death facts in two places, a photo in the media directory that
    /// the first person has as their picture, a sticky note on that person from a relative, and the tree's
    /// LastFileLocationURI setting.
    /// </summary>
    public static class SampleTree
    {
        public const string NoteId = "3f1c6a52-5d0e-4b8e-9a57-2c1f0e6d7b11";

        public static SQLiteStorageProviderNext Create(string fileName, string mediaDirectory)
        {
            var storage = SQLiteStorageProviderNext.Create(fileName);
            Directory.CreateDirectory(mediaDirectory);
            var photoPath = Path.Combine(mediaDirectory, "john_smith.jpg");
            var photo = Enumerable.Range(0, 2048).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(photoPath, photo);
            string hash;
            using (var sha = SHA1.Create())
                hash = Convert.ToBase64String(sha.ComputeHash(photo));

            double Radians(double degrees) => degrees * Math.PI / 180;
            storage.DatabaseManager.Write(conn =>
            {
                Db.Exec(conn, "INSERT INTO FactType (ID, Name) VALUES (1, 'Birth'), (2, 'Death'), (3, 'Residence')");
                Db.Exec(conn, "INSERT INTO Place (ID, Name, Latitude, Longitude) VALUES (1, ?, ?, ?), (2, ?, ?, ?)",
                    "London, England", Radians(51.5074), Radians(-0.1278), "Boston, Massachusetts, USA", Radians(42.3601), Radians(-71.0589));
                Db.Exec(conn, "INSERT INTO MediaFile (ID, FileName, FileCaption, FileSize, FileHash, ModifiedTime, Thumbnail) VALUES (1, ?, ?, ?, ?, ?, ?)",
                    photoPath, "John Smith, 1890", photo.LongLength, hash, File.GetLastWriteTimeUtc(photoPath), photo.Take(64).ToArray());
                Db.Exec(conn, "INSERT INTO Person (ID, FullName, Sex, PreferredMediaFileID) VALUES (1, 'John Smith', 'M', 1), (2, 'Mary Smith', 'F', NULL), (3, 'Robert Smith Jr.', 'M', NULL)");
                Db.Exec(conn, "INSERT INTO Fact (ID, PersonID, FactTypeID, Date, PlaceID, Text) VALUES " +
                    "(1, 1, 1, '1850-03-12', 1, NULL), (2, 1, 2, 'about 1910', 2, NULL), (3, 2, 1, '1855-07-04', 2, NULL), " +
                    "(4, 3, 1, '1880-11-20', 2, NULL), (5, 1, 3, '1880', 2, 'Farmer')");
                Db.Exec(conn, "INSERT INTO Setting (Name, StringValue) VALUES ('LastFileLocationURI', ?)", new Uri(Path.GetFullPath(fileName)).AbsoluteUri);
            });
            storage.DatabaseManager.NextDB.DbStickyNoteManager.CreateStickyNote(1, "John Smith", NoteId, "Do you have his army records?",
                "may.smith@example.com", "Aunt May", "relative-1", 2, false, new DateTime(2024, 5, 1, 10, 0, 0), new DateTime(2024, 5, 1, 10, 0, 0));
            return storage;
        }
    }
}
