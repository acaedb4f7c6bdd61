// Stands in for the host program (FTM.Data): the tables of a tree file in their plainest working form,
// created when a new tree file is made, and the column types the cloud serialization converts by.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace FTM.Data.DB.SQLite
{
    public static class TreeSchema
    {
        /// <summary>Tables of every tree file; CREATE TABLE column lists as they stand.</summary>
        public static readonly (string Name, string Columns)[] Tables =
        {
            ("Person", "ID INTEGER PRIMARY KEY, FullName TEXT, Sex TEXT, PreferredMediaFileID INTEGER, PreferredMediaFileCrop TEXT"),
            ("FactType", "ID INTEGER PRIMARY KEY, Name TEXT"),
            ("Place", "ID INTEGER PRIMARY KEY, Name TEXT, Latitude REAL, Longitude REAL"),
            ("Fact", "ID INTEGER PRIMARY KEY, PersonID INTEGER, FactTypeID INTEGER, Date TEXT, PlaceID INTEGER, Text TEXT"),
            ("MediaFile", "ID INTEGER PRIMARY KEY, FileName TEXT, FileCaption TEXT, FileSize INTEGER, FileHash TEXT, ModifiedTime DATETIME, Thumbnail BLOB"),
            ("MediaFileOriginal", "ID INTEGER PRIMARY KEY, MediaFileID INTEGER, FileHash TEXT"),
            ("Publication", "ID INTEGER PRIMARY KEY, Name TEXT, Xml TEXT"),
            ("Setting", "ID INTEGER PRIMARY KEY, Name TEXT, StringValue TEXT"),
            ("DynamicFilter", "ID INTEGER PRIMARY KEY, Name TEXT, Color INTEGER, IsItemList INTEGER, ResultSetIsReady INTEGER"),
            ("DynamicFilterIdSet", "FilterID INTEGER, ObjectID INTEGER"),
            ("StickyNote", "ID INTEGER PRIMARY KEY, NoteID TEXT, PersonID INTEGER, PersonName TEXT, Text TEXT, CreateDate DATETIME, UpdateDate DATETIME, " +
                "CreatorEmail TEXT, CreatorAlias TEXT, AuthorID TEXT, AuthorPersonID INTEGER, IsLiked INTEGER, IsDeleted INTEGER, ProcessingStatus INTEGER, PendingChanges INTEGER"),
            ("CloudMedia", "MediaID INTEGER, MediaType INTEGER, State INTEGER, PRIMARY KEY (MediaID, MediaType)"),
        };

        /// <summary>Tables of the host's other sync; made and dropped by the SyncManager.</summary>
        public static readonly (string Name, string Columns)[] SyncTables =
        {
            ("Sync_Person", "ID INTEGER PRIMARY KEY, PersonID INTEGER, SyncID TEXT"),
            ("Sync_Fact", "ID INTEGER PRIMARY KEY, FactID INTEGER, SyncID TEXT"),
            ("Sync_State", "ID INTEGER PRIMARY KEY, Name TEXT, Value TEXT"),
        };

        /// <summary>The journal: one Journal row per changed record, its values in JournalValue (Value keeps each value's own type), state by name.</summary>
        public static readonly (string Name, string Columns)[] JournalTables =
        {
            ("Journal", "ID INTEGER PRIMARY KEY AUTOINCREMENT, Version INTEGER, TableName TEXT, RecordID INTEGER, OperationType INTEGER"),
            ("JournalValue", "JournalID INTEGER, ColumnName TEXT, Value"),
            ("JournalState", "Name TEXT PRIMARY KEY, Value"),
        };

        /// <summary>The list of one item-list filter's objects.</summary>
        public const string FilterItemListColumns = "ObjectID INTEGER";

        private static readonly Dictionary<string, (string Name, string Type)[]> Columns =
            Tables.Concat(SyncTables).Concat(JournalTables).ToDictionary(t => t.Name, t => ParseColumns(t.Columns), StringComparer.OrdinalIgnoreCase);

        /// <summary>Creates every table of a new tree file that is not there yet.</summary>
        public static void Create(SQLiteConnection conn)
        {
            foreach (var table in Tables)
                CreateTable(conn, table.Name, table.Columns);
        }

        public static void CreateTable(SQLiteConnection conn, string name, string columns)
        {
            using (var cmd = new SQLiteCommand($"CREATE TABLE IF NOT EXISTS \"{name}\" ({columns})", conn))
                cmd.ExecuteNonQuery();
        }

        /// <summary>Column names of a table of the schema, in order; null for a table it does not describe.</summary>
        public static string[] GetColumnNames(string table)
        {
            return Columns.TryGetValue(table, out var cols) ? cols.Select(c => c.Name).ToArray() : null;
        }

        /// <summary>The declared type (INTEGER, REAL, TEXT, BLOB, DATETIME) of a column, or null when unknown.</summary>
        public static string GetColumnType(string table, string column)
        {
            if (table == null || !Columns.TryGetValue(table, out var cols))
                return null;
            return cols.FirstOrDefault(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase)).Type;
        }

        private static (string Name, string Type)[] ParseColumns(string columns)
        {
            var result = new List<(string, string)>();
            int depth = 0, start = 0;
            for (int i = 0; i <= columns.Length; i++)
            {
                if (i < columns.Length && columns[i] == '(') depth++;
                if (i < columns.Length && columns[i] == ')') depth--;
                if (i < columns.Length && (columns[i] != ',' || depth > 0))
                    continue;
                var parts = columns.Substring(start, i - start).Trim().Split(' ');
                start = i + 1;
                if (parts[0] != "PRIMARY")
                    result.Add((parts[0], parts.Length > 1 ? parts[1] : null));
            }
            return result.ToArray();
        }
    }
}
