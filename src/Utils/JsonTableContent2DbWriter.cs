/*
 * Inserts JSON table rows into SQLite in chunks through an IDatabaseQueue, keeping state across
 * InsertValues calls. The keys of the first non-empty chunk fix the column list. Initialize builds
 * 1-, 10- and 20-row INSERT commands with named placeholders and attaches one shared parameter
 * cache to them, so each write only assigns parameter values. The commands are created without a
 * connection, and CheckCommands binds them to whatever connection the queue passes before
 * executing.
 */
using FTM.Data.DF.SQLiteImpl;
using FTM.Shared.CloudSerialization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
    class JsonTableContent2DbWriter : IDisposable
    {
        private string _tableName;
        private IDatabaseQueue _dbQueue;
        private SQLiteCommand _cmd1;
        private SQLiteCommand _cmd10;
        private SQLiteCommand _cmd20;
        private CancellationToken _cancelToken;
        private JsonSerializer _jsSerializer;
        /// <summary>
        /// Set after the first non-empty chunk. Later chunks must have the same keys in the same
        /// order, since values are bound by enumeration order, not by name.
        /// </summary>
        private bool _isInitialized = false;


        private List<SQLiteParameter> _paramCache;

        public JsonTableContent2DbWriter(string tableName, IDatabaseQueue dbQueue, CancellationToken cancelToken)
        {
            _tableName = tableName;
            _dbQueue = dbQueue;
            _cancelToken = cancelToken;
        }

        /// <summary>
        /// Reads and deserializes the whole chunk before any write, then returns the number of
        /// records in the chunk.
        /// </summary>
        public async Task<long> InsertValues(StreamReader tableContentJsonStream)
        {
            List<Dictionary<string, object>> data =null;
            using (var jsTextReader = new JsonTextReader(tableContentJsonStream))
            {
                // The serializer and its ValuesDataConverter are created once and reused for later
                // chunks.
                if(_jsSerializer == null)
                {
                    _jsSerializer = new JsonSerializer();
                    var valuesDataConvertert = new ValuesDataConverter(_tableName); _jsSerializer.Converters.Add(valuesDataConvertert);
                }

                data = _jsSerializer.Deserialize<List<Dictionary<string, object>>>(jsTextReader);
                _cancelToken.ThrowIfCancellationRequested();
            }
            // An empty array returns 0 without initializing, so the column list comes from the
            // first chunk that has records.
            if (data.Count == 0)
                return 0;

            if(!_isInitialized)
            {
                Initialize(data[0].Keys);
                _isInitialized = true;
            }

            await _dbQueue.ExecuteAsync((conn) =>
            {
                // A null connection makes the callback skip writing.
                if (conn == null)
                    return;
                CheckCommands(conn);
                int recordsCount = data.Count;
                int recordsWritten = 0;

                int keysCount = data[0].Keys.Count;
                while (recordsWritten < recordsCount)
                {
                    var nonWritedCount = recordsCount - recordsWritten;

                    SQLiteCommand execCmd = null;
                    int curCmdRecordsCount = 0;
                    if (nonWritedCount >= 20)
                    {
                        execCmd = _cmd20;
                        curCmdRecordsCount = 20;
                    }
                    else if (nonWritedCount >= 10)
                    {
                        execCmd = _cmd10;
                        curCmdRecordsCount = 10;
                    }
                    else
                    {
                        execCmd = _cmd1;
                        curCmdRecordsCount = 1;
                    }
                    // Unlike JsonExtension, this writes rows in list order. For example, 25
                    // records run one 20-row statement and then five single-row statements.
                    for (int i = 0; i < curCmdRecordsCount; i++)
                    {
                        var rec = data[recordsWritten];
                        recordsWritten++;
                        int paramIndex = 0;
                        // Record i of a batch fills cache entries from i*keysCount onward. A
                        // 20-row statement reads all of them, while a 1- or 10-row statement only
                        // sees the entries its own records just set.
                        foreach (var valKeyPair in rec.Values)
                        {
                            var param = _paramCache[i * keysCount + paramIndex];
                            param.ResetDbType();
                            param.Value = valKeyPair;
                            paramIndex++;
                        }
                    }
                    execCmd.ExecuteNonQuery();
                    // Cancellation inside the callback just stops after the current statement; the
                    // check after the await turns it into an OperationCanceledException.
                    if (_cancelToken.IsCancellationRequested)
                        return;
                }

            });
            _cancelToken.ThrowIfCancellationRequested();

            return data.Count;
        }

        

        /// <summary>
        /// Builds the command texts from the keys, remapping column names through
        /// TableDescriptionRemapInfo in the same way as JsonExtension.
        /// </summary>
        private void Initialize(IReadOnlyCollection<string> keys)
        {
            IReadOnlyCollection<string> columnNamesWithRemap = null;
            var remap = TableDescriptionRemapInfo.GetFromCloudRemapColumnNames(_tableName);
            if (remap == null)
            {
                columnNamesWithRemap = keys;
            }
            else
            {
                string[] newKeys = new string[keys.Count];
                columnNamesWithRemap = newKeys;
                int i = 0;
                foreach (var key in keys)
                {
                    string remapedName;
                    if (remap.TryGetValue(key, out remapedName))
                    {
                        newKeys[i] = remapedName;
                    }
                    else
                    {
                        newKeys[i] = key;
                    }
                    i++;
                }
            }

            string tableColumnNames = string.Join(",", columnNamesWithRemap.Select(QuoteIdentifier));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < keys.Count; i++)
            {
                // With two keys, the single-row values read "@p0,@p1".
                sb.Append("@p" + i + ",");
            }
            var valuesNames = sb.ToString(0, sb.Length - 1);
            var insertCmdTextBase = "INSERT INTO " + _tableName + $" ({tableColumnNames}) VALUES({valuesNames})";
            sb.Clear();

            int paramNameIndex = 0;
            for (int irec = 0; irec < 10; irec++)
            {
                sb.Append('(');
                for (int i = 0; i < keys.Count; i++)
                {
                    sb.Append("@p" + paramNameIndex + ",");
                    paramNameIndex++;
                }
                // Inserts ')' before the trailing comma, turning "(@p0,@p1," into "(@p0,@p1),".
                sb.Insert(sb.Length - 1, ')');
            }
            var insertCmdText10 = "INSERT INTO " + _tableName + $" ({tableColumnNames}) VALUES " + sb.ToString(0, sb.Length - 1);
            // Numbering continues from paramNameIndex, and the builder keeps the first ten groups,
            // so with two keys the 20-row text covers @p0 through @p39.
            for (int irec = 10; irec < 20; irec++)
            {
                sb.Append('(');
                for (int i = 0; i < keys.Count; i++)
                {
                    sb.Append("@p" + paramNameIndex + ",");
                    paramNameIndex++;
                }
                sb.Insert(sb.Length - 1, ')');
            }
            var insertCmdText20 = "INSERT INTO " + _tableName + $" ({tableColumnNames}) VALUES " + sb.ToString(0, sb.Length - 1);

            _cmd20 = new SQLiteCommand();
            _cmd20.CommandText = insertCmdText20;
            _cmd10 = new SQLiteCommand();
            _cmd10.CommandText = insertCmdText10;
            _cmd1 = new SQLiteCommand();
            _cmd1.CommandText = insertCmdTextBase;


            var paramCount = keys.Count * 20;
            _paramCache = new List<SQLiteParameter>(paramCount);
            for (int i = 0; i < paramCount; i++)
            {
                // Each cached parameter p{i} pairs with the placeholder @p{i}.
                _paramCache.Add(new SQLiteParameter(string.Format("p{0}", i)));
            }
            // The parameter objects are shared across commands. The single-row command holds the
            // first keys.Count, the 10-row command holds ten rows' worth, and the 20-row command
            // holds all of them, so setting one value updates every command that uses it.
            for (int i = 0; i < keys.Count; i++)
            {
                _cmd1.Parameters.Add(_paramCache[i]);
                _cmd10.Parameters.Add(_paramCache[i]);
                _cmd20.Parameters.Add(_paramCache[i]);
            }
            for (int i = keys.Count; i < keys.Count * 10; i++)
            {
                _cmd10.Parameters.Add(_paramCache[i]);
                _cmd20.Parameters.Add(_paramCache[i]);
            }
            for (int i = keys.Count * 10; i < keys.Count * 20; i++)
            {
                _cmd20.Parameters.Add(_paramCache[i]);
            }
        }

        private static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private void CheckCommands(SQLiteConnection conn)
        {
            // Comparing only _cmd20 is enough, because the three commands are always reassigned
            // together.
            if (_cmd20.Connection == conn)
                return;
            _cmd1.Connection = conn;
            _cmd10.Connection = conn;
            _cmd20.Connection = conn;
        }

        #region IDisposable Support
        private bool _disposedValue = false; // Для определения избыточных вызовов

        /// <summary>
        /// Disposes the three commands but not the cached parameters; _disposedValue makes any
        /// further call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _cmd1?.Dispose(); _cmd1 = null;
                    _cmd10?.Dispose(); _cmd10 = null;
                    _cmd20?.Dispose(); _cmd20 = null;
                }
                _disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        public string TableName => _tableName;

    }
}
