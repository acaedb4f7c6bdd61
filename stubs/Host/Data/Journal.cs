// Stands in for the host program (FTM.Data.DF): the tree's journal. While journaling is on, SQLite triggers on
// the journaled tables record every insert, update and delete in the Journal/JournalValue tables; the sync
// state (SyncId, PendingJobId, VersionMergedToCloud, ForkId, media flags) is kept in JournalState, in the tree file.
// Journal records travel to the cloud as JSON through JournalRecordConverter.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using FTM.Data.DB.SQLite;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Shared.CloudSerialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FTM.Data.DF.DataObjectProvider.Journal
{
    /// <summary>
    /// Modify, CreateObject, UpdateObject and RemoveObject are the object-level names of the same operations,
    /// NewRecord, DeleteRecord and UpdateValue their record-level names; a list value's edits have their own.
    /// </summary>
    public enum OperationType
    {
        Insert = 1,
        Update = 2,
        Delete = 3,
        AppendToList = 4,
        DeleteFromList = 5,
        Modify = Update,
        CreateObject = Insert,
        UpdateObject = Update,
        RemoveObject = Delete,
        NewRecord = Insert,
        DeleteRecord = Delete,
        UpdateValue = Update,
    }

    /// <summary>
    /// One journaled change: the record's ID, its table, the operation and its values (all columns for an insert
    /// or delete, the changed columns with their new values for an update).
    /// </summary>
    public class JournalRecord
    {
        public long Id { get; set; }
        public string TableName { get; set; }
        public OperationType OperationType { get; set; }
        public IDictionary<string, object> ValuesData { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>
    /// A journal record as {"id": .., "table_name": .., "operation_type": "Insert"|"Update"|"Delete", "values_data": {column: value}},
    /// the values in the form of <see cref="ValuesDataConverter"/> (the journal is uploaded and read back in it).
    /// </summary>
    public class JournalRecordConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(JournalRecord);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var record = (JournalRecord)value;
            writer.WriteStartObject();
            writer.WritePropertyName("id");
            writer.WriteValue(record.Id);
            writer.WritePropertyName("table_name");
            writer.WriteValue(record.TableName);
            writer.WritePropertyName("operation_type");
            writer.WriteValue(record.OperationType == OperationType.Insert ? "Insert" : record.OperationType == OperationType.Delete ? "Delete" : "Update");
            writer.WritePropertyName("values_data");
            new ValuesDataConverter(record.TableName).WriteJson(writer, record.ValuesData, serializer);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var dateParseHandling = reader.DateParseHandling;
            reader.DateParseHandling = DateParseHandling.None;
            try
            {
                var json = JObject.Load(reader);
                var tableName = (string)json["table_name"];
                return new JournalRecord
                {
                    Id = (long)json["id"],
                    TableName = tableName,
                    OperationType = (OperationType)Enum.Parse(typeof(OperationType), (string)json["operation_type"]),
                    ValuesData = ValuesDataConverter.ReadValues(tableName, json["values_data"] as JObject),
                };
            }
            finally
            {
                reader.DateParseHandling = dateParseHandling;
            }
        }
    }

    /// <summary>A byte array as base64 text (an optional "base64:" prefix is accepted when reading).</summary>
    public class BinaryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(byte[]);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(Convert.ToBase64String((byte[])value));

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var text = reader.Value as string;
            if (text == null)
                return null;
            return Convert.FromBase64String(text.StartsWith("base64:", StringComparison.OrdinalIgnoreCase) ? text.Substring(7) : text);
        }
    }

    public interface ITreeVaultJournalProvider : IJournalProvider
    {
        Guid SyncId { get; }
        string ForkId { get; set; }
        bool HasChanges { get; }
        bool IsMediaAllowed { get; set; }
        bool IsMediaUploadedToTreeVault { get; set; }
        bool IsServiceMediaUploaded { get; set; }

        void StartJournaling(Guid syncId);
        void FinishJournaling();
        void SetInitialMergedToTreeVaultForkId(string forkId);
    }
}

namespace FTM.Data.DF.DataObjectProvider
{
    public interface IJournalProvider
    {
        bool IsJournaling { get; }
        string PendingJobId { get; set; }
        /// <summary>Setting it marks the changes last handed out as merged and clears PendingJobId.</summary>
        string VersionMergedToCloud { get; set; }
        string CurrentJournalVersion { get; }

        void SetInitialMergedToCloudVersion(string version);
        (string fromVersion, string newVersion, List<JournalRecord> changes) ChangesItemsFromVersionAndStartNew(string fromVersion);
        void CollapseLastEmptyVersions();
        void ApplyMergedChanges(IEnumerable<JournalRecord> mergedChanges, string journalVersion);
        IEnumerable<(long, OperationType)> GetCurrentlyAddedDeletedUpdatedMedias(string fromVersion);
        void EnsureCloudRelatedTablesAreCreated(IDictionary<string, long> recordsCountInTables);
        void AttachToJournal(Guid syncId, string versionMergedToCloud);
    }

    public class DataIsNotAvailableException : Exception
    {
        public DataIsNotAvailableException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace FTM.Data.DF.SQLiteImpl.DataObjectProvider
{
    public class SqLiteJournalProvider : ITreeVaultJournalProvider
    {
        /// <summary>The tree's own tables: uploaded whole, downloaded whole, journaled.</summary>
        public static readonly string[] CommonTablesWithUidStrings = { "Person", "FactType", "Place", "Fact", "MediaFile", "MediaFileOriginal", "Publication", "Setting" };
        /// <summary>The tables of the host's other sync, present only when the SyncManager made them.</summary>
        public static readonly string[] SyncTablesWithIdStrings = TreeSchema.SyncTables.Select(t => t.Name).ToArray();
        /// <summary>Tables kept for the cloud alone and not journaled; the stand-in's schema has none.</summary>
        public static readonly string[] CloudSpecificTables = { };
        /// <summary>Tables for the cloud that are journaled when present.</summary>
        public static readonly string[] CloudSpecificDynamicJournaledTables = { "DynamicFilter" };

        private const string CurrentVersionKey = "CurrentVersion", SentVersionKey = "SentVersion", MergedVersionKey = "MergedVersion";
        private readonly SQLiteDatabaseManager _db;

        public SqLiteJournalProvider(SQLiteDatabaseManager db)
        {
            _db = db;
            _db.Write(EnsureJournalTables);
        }

        public Guid SyncId => Guid.TryParse(GetString("SyncId"), out var id) ? id : Guid.Empty;
        public bool IsJournaling { get => GetBool("IsJournaling"); }
        public string PendingJobId { get => GetString("PendingJobId"); set => Set("PendingJobId", value); }
        public string ForkId { get => GetString("ForkId"); set => Set("ForkId", value); }
        public bool IsMediaAllowed { get => GetBool("IsMediaAllowed"); set => Set("IsMediaAllowed", value ? 1 : 0); }
        public bool IsMediaUploadedToTreeVault { get => GetBool("IsMediaUploadedToTreeVault"); set => Set("IsMediaUploadedToTreeVault", value ? 1 : 0); }
        public bool IsServiceMediaUploaded { get => GetBool("IsServiceMediaUploaded"); set => Set("IsServiceMediaUploaded", value ? 1 : 0); }
        public string CurrentJournalVersion => _db.Read(conn => GetVersion(conn, CurrentVersionKey)).ToString();

        public string VersionMergedToCloud
        {
            get => GetString("VersionMergedToCloud");
            set => _db.Write(conn =>
            {
                SetState(conn, "VersionMergedToCloud", value);
                SetState(conn, "PendingJobId", null);
                MarkMerged(conn, GetVersion(conn, SentVersionKey));
            });
        }

        public bool HasChanges => _db.Read(conn =>
            Convert.ToInt64(Db.Scalar(conn, "SELECT count() FROM Journal WHERE Version > ?", GetVersion(conn, MergedVersionKey))) > 0);

        /// <summary>The first cloud version of an uploaded or downloaded tree: changes journaled meanwhile stay to be sent.</summary>
        public void SetInitialMergedToCloudVersion(string version)
        {
            _db.Write(conn =>
            {
                SetState(conn, "VersionMergedToCloud", version);
                SetState(conn, "PendingJobId", null);
            });
        }

        public void SetInitialMergedToTreeVaultForkId(string forkId) => ForkId = forkId;

        public void StartJournaling(Guid syncId)
        {
            _db.Write(conn =>
            {
                EnsureJournalTables(conn);
                Db.Exec(conn, "DELETE FROM JournalValue; DELETE FROM Journal; DELETE FROM JournalState");
                SetState(conn, "SyncId", syncId.ToString());
                SetState(conn, "IsJournaling", 1);
                SetState(conn, CurrentVersionKey, 1);
                SetState(conn, SentVersionKey, 0);
                SetState(conn, MergedVersionKey, 0);
                foreach (var table in JournaledTables.Where(t => SQLiteHelpers.IsTableExist(conn, t, false)))
                    CreateTriggers(conn, table);
            });
        }

        public void AttachToJournal(Guid syncId, string versionMergedToCloud)
        {
            StartJournaling(syncId);
            if (versionMergedToCloud != null)
                SetInitialMergedToCloudVersion(versionMergedToCloud);
        }

        public void FinishJournaling()
        {
            _db.Write(conn =>
            {
                foreach (var table in JournaledTables)
                    foreach (var op in new[] { "Insert", "Update", "Delete" })
                        Db.Exec(conn, $"DROP TRIGGER IF EXISTS \"Journal_{table}_{op}\"");
                Db.Exec(conn, "DELETE FROM JournalValue; DELETE FROM Journal; DELETE FROM JournalState");
            });
        }

        /// <summary>Makes the journal's tables and those cloud-specific tables that the cloud copy has records in.</summary>
        public void EnsureCloudRelatedTablesAreCreated(IDictionary<string, long> recordsCountInTables)
        {
            _db.Write(conn =>
            {
                EnsureJournalTables(conn);
                foreach (var table in TreeSchema.Tables.Where(t => (CloudSpecificTables.Contains(t.Name) || CloudSpecificDynamicJournaledTables.Contains(t.Name))
                    && recordsCountInTables.TryGetValue(t.Name, out var count) && count > 0))
                    TreeSchema.CreateTable(conn, table.Name, table.Columns);
            });
        }

        /// <summary>Hands out the changes not yet merged to the cloud and starts a new journal version for later changes.</summary>
        public (string fromVersion, string newVersion, List<JournalRecord> changes) ChangesItemsFromVersionAndStartNew(string fromVersion)
        {
            return _db.Read(conn =>
            {
                long from = fromVersion == GetString(conn, "VersionMergedToCloud") ? GetVersion(conn, MergedVersionKey) : 0;
                long current = GetVersion(conn, CurrentVersionKey);
                var changes = ReadRecords(conn, "j.Version > ? AND j.Version <= ?", from, current);
                SetState(conn, SentVersionKey, current);
                SetState(conn, CurrentVersionKey, current + 1);
                return (from.ToString(), (current + 1).ToString(), changes);
            });
        }

        /// <summary>After a failed upload, the versions started since the last merge become one again.</summary>
        public void CollapseLastEmptyVersions()
        {
            _db.Write(conn =>
            {
                long merged = GetVersion(conn, MergedVersionKey);
                Db.Exec(conn, "UPDATE Journal SET Version = ? WHERE Version > ?", merged + 1, merged);
                SetState(conn, CurrentVersionKey, merged + 1);
                SetState(conn, SentVersionKey, merged);
            });
        }

        /// <summary>Writes the merged changes into the tree without journaling them and marks the journal merged up to journalVersion.</summary>
        public void ApplyMergedChanges(IEnumerable<JournalRecord> mergedChanges, string journalVersion)
        {
            _db.Write(conn =>
            {
                var lastJournalId = Db.Scalar(conn, "SELECT max(ID) FROM Journal") ?? 0L;
                foreach (var change in mergedChanges)
                {
                    var cols = change.ValuesData.Keys.ToList();
                    var values = cols.Select(c => change.ValuesData[c]);
                    if (change.OperationType == OperationType.Insert)
                        Db.Exec(conn, $"INSERT OR REPLACE INTO \"{change.TableName}\" ({string.Join(", ", cols.Select(c => $"\"{c}\""))}) VALUES ({string.Join(", ", cols.Select(c => "?"))})", values.ToArray());
                    else if (change.OperationType == OperationType.Update)
                        Db.Exec(conn, $"UPDATE \"{change.TableName}\" SET {string.Join(", ", cols.Select(c => $"\"{c}\" = ?"))} WHERE ID = ?", values.Append(change.Id).ToArray());
                    else
                        Db.Exec(conn, $"DELETE FROM \"{change.TableName}\" WHERE ID = ?", change.Id);
                }
                Db.Exec(conn, "DELETE FROM JournalValue WHERE JournalID > ?", lastJournalId);
                Db.Exec(conn, "DELETE FROM Journal WHERE ID > ?", lastJournalId);
                MarkMerged(conn, long.Parse(journalVersion));
            });
        }

        /// <summary>The media files added, changed or removed since fromVersion, each with the sum of its changes.</summary>
        public IEnumerable<(long, OperationType)> GetCurrentlyAddedDeletedUpdatedMedias(string fromVersion)
        {
            return _db.Read(conn =>
            {
                long from = fromVersion == GetString(conn, "VersionMergedToCloud") ? GetVersion(conn, MergedVersionKey) : 0;
                return ReadRecords(conn, "j.Version > ? AND j.TableName = 'MediaFile'", from)
                    .GroupBy(r => r.Id)
                    .Select(g => (g.Key, g.Last().OperationType == OperationType.Delete ? OperationType.RemoveObject
                        : g.First().OperationType == OperationType.Insert ? OperationType.CreateObject : OperationType.UpdateObject))
                    .ToList();
            });
        }

        private static IEnumerable<string> JournaledTables => CommonTablesWithUidStrings.Concat(SyncTablesWithIdStrings).Concat(CloudSpecificDynamicJournaledTables);

        internal static void CreateTriggers(SQLiteConnection conn, string table)
        {
            var cols = TreeSchema.GetColumnNames(table);
            const string journalId = "(SELECT max(ID) FROM Journal)";
            string Head(string row, OperationType op) =>
                $"INSERT INTO Journal (Version, TableName, RecordID, OperationType) VALUES ((SELECT Value FROM JournalState WHERE Name = '{CurrentVersionKey}'), '{table}', {row}.ID, {(int)op});";
            string AllValues(string row) =>
                "INSERT INTO JournalValue (JournalID, ColumnName, Value) VALUES " + string.Join(", ", cols.Select(c => $"({journalId}, '{c}', {row}.\"{c}\")")) + ";";
            Db.Exec(conn, $"CREATE TRIGGER IF NOT EXISTS \"Journal_{table}_Insert\" AFTER INSERT ON \"{table}\" BEGIN {Head("NEW", OperationType.Insert)} {AllValues("NEW")} END");
            Db.Exec(conn, $"CREATE TRIGGER IF NOT EXISTS \"Journal_{table}_Delete\" AFTER DELETE ON \"{table}\" BEGIN {Head("OLD", OperationType.Delete)} {AllValues("OLD")} END");
            Db.Exec(conn, $"CREATE TRIGGER IF NOT EXISTS \"Journal_{table}_Update\" AFTER UPDATE ON \"{table}\" WHEN {string.Join(" OR ", cols.Select(c => $"NEW.\"{c}\" IS NOT OLD.\"{c}\""))} " +
                $"BEGIN {Head("NEW", OperationType.Update)} " +
                string.Join(" ", cols.Select(c => $"INSERT INTO JournalValue (JournalID, ColumnName, Value) SELECT {journalId}, '{c}', NEW.\"{c}\" WHERE NEW.\"{c}\" IS NOT OLD.\"{c}\";")) + " END");
        }

        private static List<JournalRecord> ReadRecords(SQLiteConnection conn, string where, params object[] args)
        {
            var records = new List<JournalRecord>();
            JournalRecord record = null;
            long journalId = -1;
            foreach (var row in Db.Rows(conn, "SELECT j.ID, j.TableName, j.RecordID, j.OperationType, v.ColumnName, v.Value FROM Journal j " +
                $"LEFT JOIN JournalValue v ON v.JournalID = j.ID WHERE {where} ORDER BY j.ID, v.rowid", args))
            {
                if ((long)row[0] != journalId)
                {
                    journalId = (long)row[0];
                    record = new JournalRecord { TableName = (string)row[1], Id = (long)row[2], OperationType = (OperationType)(long)row[3] };
                    records.Add(record);
                }
                if (row[4] != null)
                    record.ValuesData[(string)row[4]] = ValuesDataConverter.ToColumnType(record.TableName, (string)row[4], row[5]);
            }
            return records;
        }

        private static void MarkMerged(SQLiteConnection conn, long version)
        {
            SetState(conn, MergedVersionKey, version);
            Db.Exec(conn, "DELETE FROM JournalValue WHERE JournalID IN (SELECT ID FROM Journal WHERE Version <= ?)", version);
            Db.Exec(conn, "DELETE FROM Journal WHERE Version <= ?", version);
        }

        private static void EnsureJournalTables(SQLiteConnection conn)
        {
            foreach (var table in TreeSchema.JournalTables)
                TreeSchema.CreateTable(conn, table.Name, table.Columns);
        }

        private static long GetVersion(SQLiteConnection conn, string key) => Convert.ToInt64(GetState(conn, key) ?? 0L);
        private static string GetString(SQLiteConnection conn, string key) => GetState(conn, key) as string;
        private static object GetState(SQLiteConnection conn, string key) => Db.Scalar(conn, "SELECT Value FROM JournalState WHERE Name = ?", key);
        private static void SetState(SQLiteConnection conn, string key, object value) => Db.Exec(conn, "INSERT OR REPLACE INTO JournalState (Name, Value) VALUES (?, ?)", key, value);

        private string GetString(string key) => _db.Read(conn => GetString(conn, key));
        private bool GetBool(string key) => _db.Read(conn => Convert.ToInt64(GetState(conn, key) ?? 0L) != 0);
        private void Set(string key, object value) => _db.Write(conn => SetState(conn, key, value));
    }
}
