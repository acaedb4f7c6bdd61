/*
 * Holds one conflicting pair of changes to the same record and the resolved change built from
 * them. The resolved change starts as a copy of the local side. A caller either replaces it
 * wholesale with AutoResolve or takes single keys from a chosen change with
 * ResolveConflictWithChange.
 */
namespace Sync.JALTALOR.Merge
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using FTM.Data.DF.DataObjectProvider.Journal;

    public class Conflict
    {
        #region Constructors and Destructors

        public Conflict(Change local, Change remote, IEnumerable<string> conflictKeys)
        {
            this._local = local;
            this._remote = remote;
            this._conflictKeys = conflictKeys;
            
            this.Resolved = this.CreateResolved(local);
        }

        /// <summary>
        /// The dictionary is copied, not the values in it. ConflictsHelper builds a Conflict only
        /// when the local ValuesData is non-null, which this copy needs.
        /// </summary>
        private Change CreateResolved(Change local)
        {
            // A copy, so that resolving a key never alters the side it started from.
            return new Change
            {
                Record = new JournalRecord
                {
                    Id = local.Record.Id,
                    TableName = local.Record.TableName,
                    OperationType = local.Record.OperationType,
                    ValuesData = new Dictionary<string, object>(local.Record.ValuesData)
                },
                IsProcessed = local.IsProcessed
            };
        }
        
        #endregion

        #region Methods

        public void AutoResolve(bool usingLocal)
        {
            this.Resolved = CreateResolved(usingLocal ? this._local : this._remote);
        }

        #endregion

        #region Private variables

        private readonly Change _local;

        private readonly Change _remote;

        private readonly IEnumerable<string> _conflictKeys;

        #endregion

        #region Public properties

        public Change Resolved { get; private set; }
        
        #endregion

        /// <summary>
        /// The given change must hold conflictKey, or the read throws; a key absent from the
        /// resolved record is added rather than replaced.
        /// </summary>
        public void ResolveConflictWithChange(Change change, string conflictKey)
        {
            if (this.Resolved.Record.ValuesData.ContainsKey(conflictKey))
            {
                this.Resolved.Record.ValuesData[conflictKey] = change.Record.ValuesData[conflictKey];
            }
            else
            {
                this.Resolved.Record.ValuesData.Add(conflictKey, change.Record.ValuesData[conflictKey]);
            }
        }

        /// <summary>
        /// A fresh read-only snapshot on every read.
        /// </summary>
        public IEnumerable<string> ConflictKeys
        {
            get {
                return new ReadOnlyCollection<string>(this._conflictKeys.ToList());
            }
        }
    }
}
