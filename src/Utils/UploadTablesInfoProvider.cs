using System;
using System.Collections.Generic;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// Hands out the next piece of the tables to upload to parallel workers. A piece's length is
    /// known only once it is written, so a table is held by one worker from TryObtainPortionInfo
    /// until ReleaseTable reports how many records its piece took; meanwhile other workers get
    /// other tables. A worker that finds every table left held is done: the holders finish them.
    /// </summary>
    public class UploadTablesInfoProvider : IDisposable
    {
        private readonly List<string> _tables;
        private readonly Dictionary<string, long> _nextIndex = new Dictionary<string, long>();
        private readonly Dictionary<string, long> _recordsCount = new Dictionary<string, long>();
        private readonly HashSet<string> _heldTables = new HashSet<string>();

        public UploadTablesInfoProvider(List<string> tablesToUpload, IDictionary<string, long> tablesRecordsCount)
        {
            _tables = new List<string>(tablesToUpload);
            foreach (var table in _tables)
            {
                _nextIndex[table] = 0;
                // A table the counts do not name has nothing to upload.
                _recordsCount[table] = tablesRecordsCount != null && tablesRecordsCount.TryGetValue(table, out var count) ? count : 0;
            }
        }

        /// <summary>
        /// Gives the name and first record index of the next piece, holding its table for the
        /// caller; false when no table has records left that another worker does not hold.
        /// </summary>
        public bool TryObtainPortionInfo(ref (string Name, long FromIndex) portionInfo)
        {
            lock (_heldTables)
            {
                foreach (var table in _tables)
                {
                    if (_nextIndex[table] < _recordsCount[table] && _heldTables.Add(table))
                    {
                        portionInfo = (table, _nextIndex[table]);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Moves the table on by the records its piece took and lets the table be handed out again.
        /// A piece without records means the table has no more.
        /// </summary>
        public void ReleaseTable(string tableName, int recordsCount)
        {
            lock (_heldTables)
            {
                if (tableName != null && _heldTables.Remove(tableName))
                {
                    _nextIndex[tableName] = recordsCount > 0 ? _nextIndex[tableName] + recordsCount : _recordsCount[tableName];
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
