// Stands in for the host program (FTM.Data.DF): the tree database manager over one SQLite connection, its
// queue of work on that connection, and the SQLite helpers the sync engine calls.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB.SQLite;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.DataObjectProvider.User;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;
using FTM.Data.NextDB.Core;
using FTM.Data.NextDB.Interfaces;

namespace FTM.Data.DF
{
    public interface IDatabaseManager
    {
        string DbPath { get; }
        bool IsDisposed { get; }
        SyncManager SyncManager { get; }

        ITreeVaultJournalProvider GetTreeVaultJournalProvider();
        MediaFileProvider GetMediaFileProvider();
        MediaFileOriginalProvider GetMediaFileOriginalProvider();
        PublicationProvider GetPublicationProvider();
        PersonProvider GetPersonProvider();
        CloudMediaProvider GetCloudMediaProvider();
        SettingsProvider GetSettingsProvider();
        StickyNoteProvider GetStickyNoteProvider();

        /// <summary>Every change is written at once, so there is nothing left to commit.</summary>
        void Commit();
        void FullBackupTo(string filePath);

        /// <summary>
        /// Compares the given tables with those of another tree file; returns one line per table that differs,
        /// an empty string when none does.
        /// </summary>
        string CompareWithFile(string filePath, byte[] password, IList<string> tablesToCompare, IList<string> columnsToSkip,
            bool showExactCounts, bool stopAfterFirstDifference, CancellationToken cancelToken);
    }
}

namespace FTM.Data.DF.SQLiteImpl
{
    public interface IDatabaseTransaction : IDisposable
    {
        void Commit();
    }

    /// <summary>Runs work on the tree's connection one piece at a time; the connection is null once the tree is closed.</summary>
    public interface IDatabaseQueue
    {
        void ExecuteSync(Action<SQLiteConnection> action);
        Task ExecuteAsync(Action<SQLiteConnection> action);
        IDatabaseTransaction BeginTransaction();
    }

    public interface ISQLiteDatabaseManager : IDatabaseManager
    {
        IDatabaseQueue DatabaseQueue { get; }
        IDatabaseQueue LongOperationsDatabaseQueue { get; }
        SettingsProvider SettingsProvider { get; }
        DynamicFilterProvider DynamicFilterProvider { get; }
        DynamicFilterItemProvider DynamicFilterItemProvider { get; }
    }

    internal class DatabaseQueue : IDatabaseQueue
    {
        private readonly object _lock = new object();
        private readonly object _tailLock = new object();
        private Task _tail = Task.CompletedTask;
        private SQLiteConnection _conn;
        private int _transactionLevel;

        internal DatabaseQueue(SQLiteConnection conn)
        {
            _conn = conn;
        }

        /// <summary>Runs on the calling thread under the queue's lock, so work queued from inside work runs at once.</summary>
        public void ExecuteSync(Action<SQLiteConnection> action)
        {
            lock (_lock)
                action(_conn);
        }

        /// <summary>Runs after every piece queued before it, on a pool thread.</summary>
        public Task ExecuteAsync(Action<SQLiteConnection> action)
        {
            lock (_tailLock)
            {
                var task = _tail.ContinueWith(_ => ExecuteSync(action), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
                _tail = task;
                return task;
            }
        }

        internal T Execute<T>(Func<SQLiteConnection, T> func)
        {
            lock (_lock)
            {
                if (_conn == null)
                    throw new ObjectDisposedException("tree database");
                return func(_conn);
            }
        }

        /// <summary>The outermost transaction is BEGIN/COMMIT; those begun inside it are savepoints.</summary>
        public IDatabaseTransaction BeginTransaction()
        {
            lock (_lock)
            {
                int level = _transactionLevel++;
                Db.Exec(_conn, level == 0 ? "BEGIN" : $"SAVEPOINT t{level}");
                return new Transaction(this, level);
            }
        }

        private void EndTransaction(int level, bool commit)
        {
            lock (_lock)
            {
                _transactionLevel = level;
                if (_conn == null)
                    return;
                if (level == 0)
                    Db.Exec(_conn, commit ? "COMMIT" : "ROLLBACK");
                else
                    Db.Exec(_conn, commit ? $"RELEASE t{level}" : $"ROLLBACK TO t{level}; RELEASE t{level}");
            }
        }

        internal SQLiteConnection Close()
        {
            lock (_lock)
            {
                var conn = _conn;
                _conn = null;
                return conn;
            }
        }

        private sealed class Transaction : IDatabaseTransaction
        {
            private readonly DatabaseQueue _queue;
            private readonly int _level;
            private bool _ended;

            public Transaction(DatabaseQueue queue, int level)
            {
                _queue = queue;
                _level = level;
            }

            public void Commit()
            {
                if (_ended)
                    throw new InvalidOperationException("The transaction has already ended.");
                _ended = true;
                _queue.EndTransaction(_level, true);
            }

            public void Dispose()
            {
                if (_ended)
                    return;
                _ended = true;
                _queue.EndTransaction(_level, false);
            }
        }
    }

    public class SQLiteDatabaseManager : ISQLiteDatabaseManager, IDisposable
    {
        private readonly DatabaseQueue _queue;
        private SqLiteJournalProvider _journal;
        private INextDB _nextDB;

        /// <summary>
        /// Opens the tree file at dbPath; a new file is made when createIfNotExists is set, and the tree's tables
        /// when createTables is set. The password is accepted for the host's encrypted files; the stand-in's
        /// files are plain SQLite and it decodes nothing with it.
        /// </summary>
        public SQLiteDatabaseManager(string dbPath, byte[] password, bool createIfNotExists, bool createTables)
            : this(Open(dbPath, createIfNotExists), dbPath, createTables)
        {
        }

        internal SQLiteDatabaseManager(SQLiteConnection conn, string dbPath, bool createTables)
        {
            DbPath = dbPath;
            _queue = new DatabaseQueue(conn);
            if (createTables)
                TreeSchema.Create(conn);
            SyncManager = new SyncManager(this);
            SettingsProvider = new SettingsProvider(this);
            DynamicFilterProvider = new DynamicFilterProvider(this);
            DynamicFilterItemProvider = new DynamicFilterItemProvider(this);
        }

        private static SQLiteConnection Open(string dbPath, bool createIfNotExists)
        {
            if (!createIfNotExists && !File.Exists(dbPath))
                throw new FileNotFoundException("The tree file does not exist.", dbPath);
            var conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString());
            conn.Open();
            return conn;
        }

        public string DbPath { get; }
        public bool IsDisposed { get; private set; }
        public SyncManager SyncManager { get; }
        public IDatabaseQueue DatabaseQueue => _queue;
        public IDatabaseQueue LongOperationsDatabaseQueue => _queue;
        public SettingsProvider SettingsProvider { get; }
        public DynamicFilterProvider DynamicFilterProvider { get; }
        public DynamicFilterItemProvider DynamicFilterItemProvider { get; }

        /// <summary>The host's NextDB managers over this tree.</summary>
        public INextDB NextDB => _nextDB ?? (_nextDB = new NextDbContext(this));

        internal T Read<T>(Func<SQLiteConnection, T> func) => _queue.Execute(func);
        internal void Write(Action<SQLiteConnection> action) => _queue.Execute(conn => { action(conn); return 0; });

        public ITreeVaultJournalProvider GetTreeVaultJournalProvider() => _journal ?? (_journal = new SqLiteJournalProvider(this));
        public MediaFileProvider GetMediaFileProvider() => new MediaFileProvider(this);
        public MediaFileOriginalProvider GetMediaFileOriginalProvider() => new MediaFileOriginalProvider(this);
        public PublicationProvider GetPublicationProvider() => new PublicationProvider(this);
        public PersonProvider GetPersonProvider() => new PersonProvider(this);
        public CloudMediaProvider GetCloudMediaProvider() => new CloudMediaProvider(this);
        public SettingsProvider GetSettingsProvider() => SettingsProvider;
        public StickyNoteProvider GetStickyNoteProvider() => new StickyNoteProvider(this);

        public void Commit()
        {
        }

        public void FullBackupTo(string filePath)
        {
            Write(conn =>
            {
                using (var dest = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = filePath, Pooling = false }.ToString()))
                {
                    dest.Open();
                    conn.BackupDatabase(dest, "main", "main", -1, null, 0);
                }
            });
        }

        public void CompactDatabase()
        {
            Write(conn => Db.Exec(conn, "VACUUM"));
        }

        public string CompareWithFile(string filePath, byte[] password, IList<string> tablesToCompare, IList<string> columnsToSkip,
            bool showExactCounts, bool stopAfterFirstDifference, CancellationToken cancelToken)
        {
            var report = new StringBuilder();
            using (var other = Open(filePath, false))
            {
                foreach (var table in tablesToCompare)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    var local = Read(conn => ReadRows(conn, table, columnsToSkip));
                    var remote = ReadRows(other, table, columnsToSkip);
                    if (local == null && remote == null)
                        continue;
                    string line = null;
                    if (local == null || remote == null)
                        line = $"{table}: only in {(local == null ? Path.GetFileName(filePath) : "the local tree")}";
                    else
                    {
                        int onlyLocal = local.Keys.Count(k => !remote.ContainsKey(k));
                        int onlyRemote = remote.Keys.Count(k => !local.ContainsKey(k));
                        int changed = local.Count(kv => remote.TryGetValue(kv.Key, out var r) && !kv.Value.SequenceEqual(r, ValueComparer.Instance));
                        if (onlyLocal + onlyRemote + changed > 0)
                            line = showExactCounts
                                ? $"{table}: {local.Count} local rows, {remote.Count} rows in {Path.GetFileName(filePath)}; {onlyLocal} only local, {onlyRemote} only there, {changed} changed"
                                : $"{table}: differs";
                    }
                    if (line == null)
                        continue;
                    report.AppendLine(line);
                    if (stopAfterFirstDifference)
                        break;
                }
            }
            return report.ToString();
        }

        /// <summary>Rows by ID (or by position for a table without one), without the skipped columns; null when the table is missing.</summary>
        private static Dictionary<object, object[]> ReadRows(SQLiteConnection conn, string table, IList<string> columnsToSkip)
        {
            if (!SQLiteHelpers.IsTableExist(conn, table, false))
                return null;
            var rows = new Dictionary<object, object[]>();
            using (var cmd = new SQLiteCommand($"SELECT * FROM \"{table}\" ORDER BY rowid", conn))
            using (var reader = cmd.ExecuteReader())
            {
                var cols = Enumerable.Range(0, reader.FieldCount).Where(i => !columnsToSkip.Contains(reader.GetName(i))).ToArray();
                int idCol = Enumerable.Range(0, reader.FieldCount).FirstOrDefault(i => reader.GetName(i) == "ID", -1);
                long position = 0;
                while (reader.Read())
                    rows[idCol >= 0 ? reader.GetValue(idCol) : position++] = cols.Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray();
            }
            return rows;
        }

        private class ValueComparer : IEqualityComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();
            public new bool Equals(object x, object y) => x is byte[] a && y is byte[] b ? a.SequenceEqual(b) : object.Equals(x, y);
            public int GetHashCode(object obj) => 0;
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            _queue.Close()?.Dispose();
        }
    }

    public static class SQLiteHelpers
    {
        public static bool IsTableExist(SQLiteConnection conn, string tableName, bool includeTemporary)
        {
            var count = Convert.ToInt64(Db.Scalar(conn, "SELECT count() FROM sqlite_master WHERE type = 'table' AND name = ?", tableName));
            if (count == 0 && includeTemporary)
                count = Convert.ToInt64(Db.Scalar(conn, "SELECT count() FROM sqlite_temp_master WHERE type = 'table' AND name = ?", tableName));
            return count > 0;
        }
    }

    /// <summary>Commands with positional (?) parameters.</summary>
    internal static class Db
    {
        internal static SQLiteCommand Command(SQLiteConnection conn, string sql, params object[] args)
        {
            var cmd = new SQLiteCommand(sql, conn);
            foreach (var arg in args)
                cmd.Parameters.Add(new SQLiteParameter { Value = arg ?? DBNull.Value });
            return cmd;
        }

        internal static int Exec(SQLiteConnection conn, string sql, params object[] args)
        {
            using (var cmd = Command(conn, sql, args))
                return cmd.ExecuteNonQuery();
        }

        internal static object Scalar(SQLiteConnection conn, string sql, params object[] args)
        {
            using (var cmd = Command(conn, sql, args))
            {
                var value = cmd.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        internal static List<long> Ids(SQLiteConnection conn, string sql, params object[] args)
        {
            return Rows(conn, sql, args).Select(r => Convert.ToInt64(r[0])).ToList();
        }

        internal static List<object[]> Rows(SQLiteConnection conn, string sql, params object[] args)
        {
            var rows = new List<object[]>();
            using (var cmd = Command(conn, sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
            }
            return rows;
        }
    }
}
