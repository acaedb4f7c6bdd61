using System;
using System.Collections.Generic;
using System.Threading;
using FTM.Data.DF.SQLiteImpl;
using Sync.JALTALOR.FTMCloud.Api;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// Hands out the pieces of the tables to download to parallel workers, table after table, each
    /// with a writer of its table that no other piece is using; a large table is so shared between
    /// workers. When the last piece of a table is given back, or at once for a table without
    /// records, the table is reported as done with 40 steps.
    /// </summary>
    internal class DownloadTablesInfoProvider : IDisposable
    {
        private const long TableDoneSteps = 40;

        private readonly List<string> _tables;
        private readonly IDictionary<string, long> _recordsCount;
        private readonly IDatabaseQueue _dbQueue;
        private readonly CancellationToken _cancelToken;
        private readonly IProgressExtender _progress;
        private readonly Dictionary<string, long> _nextIndex = new Dictionary<string, long>();
        private readonly Dictionary<string, int> _piecesOut = new Dictionary<string, int>();
        private readonly Dictionary<string, Stack<JsonTableContent2DbWriter>> _freeWriters = new Dictionary<string, Stack<JsonTableContent2DbWriter>>();
        private readonly List<JsonTableContent2DbWriter> _allWriters = new List<JsonTableContent2DbWriter>();

        public DownloadTablesInfoProvider(List<string> tablesToDownload, IDictionary<string, long> tablesRecordsCount, IDatabaseQueue dbQueue,
            CancellationToken cancelToken, IProgressExtender progress)
        {
            _tables = new List<string>(tablesToDownload);
            _recordsCount = tablesRecordsCount;
            _dbQueue = dbQueue;
            _cancelToken = cancelToken;
            _progress = progress;
            foreach (var table in _tables)
            {
                _nextIndex[table] = 0;
                _piecesOut[table] = 0;
                _freeWriters[table] = new Stack<JsonTableContent2DbWriter>();
                if (RecordsCount(table) == 0)
                    _progress?.ReportTableProgress(table, TableDoneSteps);
            }
        }

        private long RecordsCount(string table) => _recordsCount != null && _recordsCount.TryGetValue(table, out var count) ? count : 0;

        /// <summary>
        /// Gives the next piece (table, first record, records asked for, the table's writer);
        /// false when every piece has been handed out.
        /// </summary>
        public bool TryObtainPortionInfo(ref (string Name, long FromIndex, int Count, JsonTableContent2DbWriter JsonDbWriter) portionInfo)
        {
            lock (_freeWriters)
            {
                foreach (var table in _tables)
                {
                    var fromIndex = _nextIndex[table];
                    if (fromIndex >= RecordsCount(table))
                        continue;

                    var count = DocumentApiExtension.GetDownloadPieceSize(table);
                    _nextIndex[table] = fromIndex + count;
                    _piecesOut[table]++;

                    var writers = _freeWriters[table];
                    JsonTableContent2DbWriter writer;
                    if (writers.Count > 0)
                    {
                        writer = writers.Pop();
                    }
                    else
                    {
                        writer = new JsonTableContent2DbWriter(table, _dbQueue, _cancelToken);
                        _allWriters.Add(writer);
                    }

                    portionInfo = (table, fromIndex, count, writer);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Takes back the writer of a piece that has been written to the database.
        /// </summary>
        public void GiveBackJsonDbWriter(JsonTableContent2DbWriter writer)
        {
            var table = writer.TableName;
            lock (_freeWriters)
            {
                _freeWriters[table].Push(writer);
                _piecesOut[table]--;
                if (_piecesOut[table] > 0 || _nextIndex[table] < RecordsCount(table))
                    return;
            }
            _progress?.ReportTableProgress(table, TableDoneSteps);
        }

        public void Dispose()
        {
            lock (_freeWriters)
            {
                foreach (var writer in _allWriters)
                    writer.Dispose();
                _allWriters.Clear();
            }
        }
    }
}
