// Stands in for the host program (FTM.Data.DF): the data objects and the data-object providers over the tree's
// tables that the media, sticky-note and sync code call.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using FTM.Data.DB.SQLite;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.DataObjects;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjects;
using FTM.Data.DF.Utils.Media;

namespace FTM.Data.DF.DataObjects
{
    public interface IDataObject
    {
        object GetField(string name);
        void SetField(string name, object value);
        void Save();
    }

    /// <summary>One record of a table; Save writes the fields changed since it was read.</summary>
    public class DataObject : IDataObject
    {
        private readonly Action<DataObject> _save;

        internal DataObject(string tableName, Dictionary<string, object> fields, Action<DataObject> save)
        {
            TableName = tableName;
            Fields = fields;
            Loaded = new Dictionary<string, object>(fields);
            _save = save;
        }

        public string TableName { get; }
        public IDictionary<string, object> Fields { get; }
        internal Dictionary<string, object> Loaded { get; }

        public object this[string name]
        {
            get => Fields[name];
            set => Fields[name] = value;
        }

        public object GetField(string name) => this[name];
        public void SetField(string name, object value) => this[name] = value;
        public void Save() => _save(this);
    }
}

namespace FTM.Data.DF.SQLiteImpl.DataObjects
{
    /// <summary>The media type ids the cloud knows media by (the TypeId of the media helpers).</summary>
    public enum CloudMediaType
    {
        BlogTextUsualMedia = 13,
        BlogTextUsualOriginal = 14,
        TreeVaultError = 255,
    }

    public enum CloudMediaState
    {
        Local,
        Queued,
        Pending,
        SizeLimitExceeded,
        ExceededQuota,
    }
}

namespace FTM.Data.DF.DataObjectProvider
{
    public interface IMediaServiceProvider
    {
        MediaPathService GetPathService(long id, string mediaDirectory);
    }

    /// <summary>
    /// Where a media file is read from and written to. A stored name starting with "~\" (or "~/") lies in the media
    /// directory; any other name is a full path.
    /// </summary>
    public class MediaPathService
    {
        private readonly string _fileName;
        private readonly string _mediaDirectory;

        public MediaPathService(string fileName, string mediaDirectory)
        {
            _fileName = fileName;
            _mediaDirectory = mediaDirectory;
        }

        public string GetReadPath() => Resolve(_fileName, _mediaDirectory);

        public string GetWritePath()
        {
            var (directory, fileName) = GetWritePathFile();
            return fileName == null ? null : directory == null ? fileName : Path.Combine(directory, fileName);
        }

        /// <summary>The media directory and the file's own name; without a media directory, where it is read from.</summary>
        public (string, string) GetWritePathFile()
        {
            if (_fileName == null)
                return (null, null);
            var fileName = Path.GetFileName(_fileName.Replace('\\', '/'));
            return string.IsNullOrEmpty(_mediaDirectory) ? (Path.GetDirectoryName(GetReadPath()), fileName) : (_mediaDirectory, fileName);
        }

        internal static string Resolve(string fileName, string mediaDirectory)
        {
            if (fileName == null || !(fileName.StartsWith("~\\") || fileName.StartsWith("~/")))
                return fileName;
            return string.IsNullOrEmpty(mediaDirectory) ? null : Path.Combine(mediaDirectory, fileName.Substring(2).Replace('\\', Path.DirectorySeparatorChar));
        }

        internal static bool IsNotEmptyFile(string path)
        {
            try
            {
                return path != null && new FileInfo(path).Length > 0;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}

namespace FTM.Data.DF.SQLiteImpl.DataObjectProvider
{
    /// <summary>Records of one table with an ID column, read and saved through the tree's queue.</summary>
    public abstract class TableProvider
    {
        private protected readonly SQLiteDatabaseManager Manager;
        protected readonly string Table;

        private protected TableProvider(SQLiteDatabaseManager db, string table)
        {
            Manager = db;
            Table = table;
        }

        public DataObject GetObject(long id)
        {
            var fields = Query(conn =>
            {
                using (var cmd = Db.Command(conn, $"SELECT * FROM \"{Table}\" WHERE ID = ?", id))
                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    return Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i));
                }
            });
            return fields == null ? null : new DataObject(Table, fields, Save);
        }

        public List<long> GetAllIDs() => GetIdOfObjectsByFilter("");

        /// <summary>IDs of the records matching an SQL condition with ? parameters; an empty filter matches all.</summary>
        public List<long> GetIdOfObjectsByFilter(string filter, params object[] args)
        {
            return Query(conn => Db.Ids(conn, $"SELECT ID FROM \"{Table}\"" + (string.IsNullOrEmpty(filter) ? "" : " WHERE " + filter), args));
        }

        private void Save(DataObject dataObject)
        {
            var changed = dataObject.Fields.Keys.Where(k => !Equals(dataObject.Fields[k], dataObject.Loaded.TryGetValue(k, out var v) ? v : null)
                && !(dataObject.Fields[k] is byte[] a && dataObject.Loaded[k] is byte[] b && a.SequenceEqual(b))).ToList();
            if (changed.Count == 0)
                return;
            Manager.Write(conn => Db.Exec(conn, $"UPDATE \"{Table}\" SET {string.Join(", ", changed.Select(c => $"\"{c}\" = ?"))} WHERE ID = ?",
                changed.Select(c => dataObject.Fields[c]).Append(dataObject.Fields["ID"]).ToArray()));
            foreach (var column in changed)
                dataObject.Loaded[column] = dataObject.Fields[column];
        }

        private protected T Query<T>(Func<SQLiteConnection, T> query)
        {
            try
            {
                return Manager.Read(query);
            }
            catch (SQLiteException ex)
            {
                throw new DataIsNotAvailableException($"The {Table} records could not be read.", ex);
            }
        }
    }

    public class MediaFileProvider : TableProvider, IMediaServiceProvider
    {
        internal MediaFileProvider(SQLiteDatabaseManager db) : base(db, "MediaFile")
        {
        }

        public MediaPathService GetPathService(long id, string mediaDirectory)
        {
            return new MediaPathService(Query(conn => Db.Scalar(conn, "SELECT FileName FROM MediaFile WHERE ID = ?", id)) as string, mediaDirectory);
        }

        public IEnumerable<long> GetAllExistedNotEmptyMediaIDs(string mediaDirectory) =>
            FileNames().Where(f => MediaPathService.IsNotEmptyFile(MediaPathService.Resolve(f.FileName, mediaDirectory))).Select(f => f.Id).ToList();

        public IEnumerable<(long, bool)> GetAllMediaExistanceInfo(string mediaDirectory) =>
            FileNames().Select(f => (f.Id, File.Exists(MediaPathService.Resolve(f.FileName, mediaDirectory) ?? ""))).ToList();

        /// <summary>
        /// Media files recorded as empty (the cloud keeps no content for them) whose file is not there yet: once
        /// an empty file is made and recorded as the media's file, the media is no longer listed.
        /// </summary>
        public IList<long> GetZeroLengthMediaFileIds() =>
            Query(conn => Db.Rows(conn, "SELECT ID, FileName FROM MediaFile WHERE FileSize = 0"))
                .Where(r => !File.Exists(MediaPathService.Resolve(r[1] as string, null) ?? "")).Select(r => (long)r[0]).ToList();

        /// <summary>Media files with a thumbnail that no person uses as their picture.</summary>
        public IEnumerable<long> GetMediaFileWithThumbnailIds(string personProfileFolder) =>
            GetIdOfObjectsByFilter("Thumbnail IS NOT NULL AND ID NOT IN (SELECT PreferredMediaFileID FROM Person WHERE PreferredMediaFileID IS NOT NULL)");

        public IEnumerable<(long, bool)> GetAllThumbnailExistanceInfo(string personProfileFolder) =>
            ThumbnailInfo("ID NOT IN (SELECT PreferredMediaFileID FROM Person WHERE PreferredMediaFileID IS NOT NULL)");

        /// <summary>Media files with a thumbnail that persons use as their picture.</summary>
        public IEnumerable<long> GetMediaFileWithThumbnailIdsAsPictureProfile(string personProfileFolder) =>
            GetIdOfObjectsByFilter("Thumbnail IS NOT NULL AND ID IN (SELECT PreferredMediaFileID FROM Person)");

        public IEnumerable<(long, bool)> GetAllThumbnailExistanceInfoAsPictureProfile(string personProfileFolder) =>
            ThumbnailInfo("ID IN (SELECT PreferredMediaFileID FROM Person)");

        private List<(long, bool)> ThumbnailInfo(string filter) =>
            Query(conn => Db.Rows(conn, $"SELECT ID, Thumbnail IS NOT NULL FROM MediaFile WHERE {filter}")).Select(r => ((long)r[0], (long)r[1] != 0)).ToList();

        private List<(long Id, string FileName)> FileNames() =>
            Query(conn => Db.Rows(conn, "SELECT ID, FileName FROM MediaFile")).Select(r => ((long)r[0], r[1] as string)).ToList();
    }

    /// <summary>Backup copies of media files, kept in a backup directory under <see cref="MediaBackuper.ConstructBackupName"/>.</summary>
    public class MediaFileOriginalProvider : TableProvider
    {
        internal MediaFileOriginalProvider(SQLiteDatabaseManager db) : base(db, "MediaFileOriginal")
        {
        }

        public IEnumerable<long> GetAllExistingNotEmptyMediaIDs(string backupDirectory) =>
            BackupPaths(backupDirectory).Where(o => MediaPathService.IsNotEmptyFile(o.Path)).Select(o => o.Id).ToList();

        public IEnumerable<(long, bool)> GetAllMediaExistanceInfo(string backupDirectory) =>
            BackupPaths(backupDirectory).Select(o => (o.Id, o.Path != null && File.Exists(o.Path))).ToList();

        private List<(long Id, string Path)> BackupPaths(string backupDirectory) =>
            Query(conn => Db.Rows(conn, "SELECT o.ID, o.MediaFileID, m.FileName FROM MediaFileOriginal o JOIN MediaFile m ON m.ID = o.MediaFileID"))
                .Select(r => ((long)r[0], string.IsNullOrEmpty(backupDirectory) || r[2] == null ? null
                    : Path.Combine(backupDirectory, MediaBackuper.ConstructBackupName((string)r[2], (long)r[1])))).ToList();
    }

    public class PublicationProvider : TableProvider
    {
        internal PublicationProvider(SQLiteDatabaseManager db) : base(db, "Publication")
        {
        }

        /// <summary>Publications with content.</summary>
        public IEnumerable<long> GetPublicationsIds() => GetIdOfObjectsByFilter("Xml IS NOT NULL AND Xml <> ''");
    }

    public class PersonProvider : TableProvider
    {
        internal PersonProvider(SQLiteDatabaseManager db) : base(db, "Person")
        {
        }

        /// <summary>Persons whose picture is a crop of a media file; the crop is kept as a file of its own (see PersonProfilesUtil).</summary>
        public IEnumerable<long> GetPersonIdsWithCroppedProfileImages() =>
            GetIdOfObjectsByFilter("PreferredMediaFileID IS NOT NULL AND PreferredMediaFileCrop IS NOT NULL");

        public IEnumerable<long> GetPersonIdsByPreferedMediaID(long mediaFileId) => GetIdOfObjectsByFilter("PreferredMediaFileID = ?", mediaFileId);
    }

    /// <summary>The upload state of media to the cloud, per media id and type.</summary>
    public class CloudMediaProvider
    {
        private readonly SQLiteDatabaseManager _db;

        internal CloudMediaProvider(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        public void InsertOrReplace(IEnumerable<(long, CloudMediaType, CloudMediaState)> items)
        {
            _db.Write(conn =>
            {
                foreach (var (id, type, state) in items)
                    Db.Exec(conn, "INSERT OR REPLACE INTO CloudMedia (MediaID, MediaType, State) VALUES (?, ?, ?)", id, (int)type, (int)state);
            });
        }

        public void SetStateForAllMedia(CloudMediaState state) => _db.Write(conn => Db.Exec(conn, "UPDATE CloudMedia SET State = ?", (int)state));

        public void SetStateForMedia(long id, CloudMediaType type, CloudMediaState state) =>
            _db.Write(conn => Db.Exec(conn, "UPDATE CloudMedia SET State = ? WHERE MediaID = ? AND MediaType = ?", (int)state, id, (int)type));

        public void DeleteObject(long id, CloudMediaType type) =>
            _db.Write(conn => Db.Exec(conn, "DELETE FROM CloudMedia WHERE MediaID = ? AND MediaType = ?", id, (int)type));

        public void DeleteAll() => _db.Write(conn => Db.Exec(conn, "DELETE FROM CloudMedia"));

        public void DeleteAll(CloudMediaState state) => _db.Write(conn => Db.Exec(conn, "DELETE FROM CloudMedia WHERE State = ?", (int)state));

        /// <summary>Media ids of the given type and state whose media file is present and not empty.</summary>
        public IEnumerable<long> GetAllExistedNotEmptyMediaIDs(string mediaDirectory, CloudMediaType type, CloudMediaState state) =>
            _db.Read(conn => Db.Rows(conn, "SELECT c.MediaID, m.FileName FROM CloudMedia c JOIN MediaFile m ON m.ID = c.MediaID WHERE c.MediaType = ? AND c.State = ?", (int)type, (int)state))
                .Where(r => MediaPathService.IsNotEmptyFile(MediaPathService.Resolve(r[1] as string, mediaDirectory))).Select(r => (long)r[0]).ToList();
    }

    public class StickyNoteProvider
    {
        private readonly SQLiteDatabaseManager _db;

        internal StickyNoteProvider(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        public void EnsureCreated()
        {
            var table = TreeSchema.Tables.First(t => t.Name == "StickyNote");
            _db.Write(conn => TreeSchema.CreateTable(conn, table.Name, table.Columns));
        }
    }

    /// <summary>The tables of the host's other sync.</summary>
    public class SyncManager
    {
        private readonly SQLiteDatabaseManager _db;

        internal SyncManager(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        public void CreateTables()
        {
            bool journaling = _db.GetTreeVaultJournalProvider().IsJournaling;
            _db.Write(conn =>
            {
                foreach (var table in TreeSchema.SyncTables)
                {
                    TreeSchema.CreateTable(conn, table.Name, table.Columns);
                    if (journaling)
                        SqLiteJournalProvider.CreateTriggers(conn, table.Name);
                }
            });
        }

        public void DeleteTables() => _db.Write(conn =>
        {
            foreach (var table in TreeSchema.SyncTables)
                Db.Exec(conn, $"DROP TABLE IF EXISTS \"{table.Name}\"");
        });

        public bool IsDatabaseSyncTablesExist() => _db.Read(conn => TreeSchema.SyncTables.All(t => SQLiteHelpers.IsTableExist(conn, t.Name, false)));
    }

    /// <summary>
    /// The dynamic filters: each filter's objects are listed in the united result set (DynamicFilterIdSet); a colored
    /// filter marks its persons in the tree, and only colored filters' results go to the cloud.
    /// </summary>
    public class DynamicFilterProvider
    {
        private readonly SQLiteDatabaseManager _db;

        internal DynamicFilterProvider(SQLiteDatabaseManager db)
        {
            _db = db;
            DynamicFilterIdProviderFactory = new DynamicFilterIdProviderFactory(db);
        }

        public DynamicFilterIdProviderFactory DynamicFilterIdProviderFactory { get; }

        /// <summary>The result sets of filters without a color were not kept, so they must be made again.</summary>
        public void InvalidateNonColoredFilters() => _db.Write(conn =>
        {
            if (SQLiteHelpers.IsTableExist(conn, "DynamicFilter", false))
                Db.Exec(conn, "UPDATE DynamicFilter SET ResultSetIsReady = 0 WHERE Color IS NULL OR Color = 0");
        });
    }

    public class DynamicFilterIdProviderFactory
    {
        private const string TableName = "DynamicFilterIdSet";
        private readonly SQLiteDatabaseManager _db;

        internal DynamicFilterIdProviderFactory(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        public string GetTableName() => TableName;

        /// <summary>Makes the united result set's table when it is not there.</summary>
        public DynamicFilterIdProvider GetDynamicFilterIdProvider()
        {
            var table = TreeSchema.Tables.First(t => t.Name == TableName);
            _db.Write(conn => TreeSchema.CreateTable(conn, table.Name, table.Columns));
            return new DynamicFilterIdProvider(_db, TableName);
        }

        public void RemoveDynamicFilterIdProvider() => _db.Write(conn => Db.Exec(conn, $"DROP TABLE IF EXISTS \"{TableName}\""));
    }

    public class DynamicFilterIdProvider
    {
        private const string ColoredFilters = "FilterID IN (SELECT ID FROM DynamicFilter WHERE Color IS NOT NULL AND Color <> 0)";
        private readonly SQLiteDatabaseManager _db;
        private readonly string _table;

        internal DynamicFilterIdProvider(SQLiteDatabaseManager db, string table)
        {
            _db = db;
            _table = table;
        }

        /// <summary>Rows of the result set; with onlyColored true, those of colored filters.</summary>
        public long GetCount(bool? onlyColored = null) =>
            _db.Read(conn => Convert.ToInt64(Db.Scalar(conn, $"SELECT count() FROM \"{_table}\"" + (onlyColored == true ? " WHERE " + ColoredFilters : ""))));

        /// <summary>A temporary table of the colored filters' rows; disposing the result drops it.</summary>
        public IDisposable CreateTemporaryTableWithOnlyColoredRecords(out string tableName, bool replaceExisting)
        {
            var name = tableName = _table + "_Colored";
            _db.Write(conn =>
            {
                if (replaceExisting)
                    Db.Exec(conn, $"DROP TABLE IF EXISTS temp.\"{name}\"");
                Db.Exec(conn, $"CREATE TEMP TABLE \"{name}\" AS SELECT * FROM \"{_table}\" WHERE {ColoredFilters}");
            });
            return new DropTable(_db, name);
        }

        private sealed class DropTable : IDisposable
        {
            private readonly SQLiteDatabaseManager _db;
            private readonly string _name;

            public DropTable(SQLiteDatabaseManager db, string name)
            {
                _db = db;
                _name = name;
            }

            public void Dispose() => _db.Write(conn => Db.Exec(conn, $"DROP TABLE IF EXISTS temp.\"{_name}\""));
        }
    }

    /// <summary>Item-list filters keep their objects in a table of their own, FilterItemList_{filter ID}.</summary>
    public class DynamicFilterItemProvider
    {
        private readonly SQLiteDatabaseManager _db;

        internal DynamicFilterItemProvider(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        public List<(string, long)> GenerateListOfFilterItemsSetTable() => _db.Read(conn =>
            !SQLiteHelpers.IsTableExist(conn, "DynamicFilter", false) ? new List<(string, long)>()
                : Db.Ids(conn, "SELECT ID FROM DynamicFilter WHERE IsItemList = 1").Select(id => ("FilterItemList_" + id, id)).ToList());

        public void CreateFilterItemList(int filterId) =>
            _db.Write(conn => TreeSchema.CreateTable(conn, "FilterItemList_" + filterId, TreeSchema.FilterItemListColumns));
    }
}

namespace FTM.Data.DF.DataObjectProvider.User
{
    /// <summary>The tree's settings (Setting table, by Name). While disabled, nothing is read or written.</summary>
    public class SettingsProvider
    {
        private readonly SQLiteDatabaseManager _db;

        internal SettingsProvider(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        public bool IsDisabled { get; set; }

        public bool TryGetValue(string name, out string value)
        {
            value = null;
            if (IsDisabled)
                return false;
            var row = _db.Read(conn => Db.Rows(conn, "SELECT StringValue FROM Setting WHERE Name = ?", name)).FirstOrDefault();
            value = row?[0] as string;
            return row != null;
        }

        public void SetValue(string name, string value)
        {
            if (IsDisabled)
                return;
            _db.Write(conn =>
            {
                if (Db.Exec(conn, "UPDATE Setting SET StringValue = ? WHERE Name = ?", value, name) == 0)
                    Db.Exec(conn, "INSERT INTO Setting (Name, StringValue) VALUES (?, ?)", name, value);
            });
        }

        /// <summary>The ID of the first setting matching an SQL condition with ? parameters, or null.</summary>
        public long? GetObjectIDByFilter(string filter, params object[] args)
        {
            var id = _db.Read(conn => Db.Scalar(conn, $"SELECT ID FROM Setting WHERE {filter} LIMIT 1", args));
            return id == null ? (long?)null : Convert.ToInt64(id);
        }
    }
}
