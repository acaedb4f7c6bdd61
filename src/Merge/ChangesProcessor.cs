/*
 * Merges a local and a remote journal of record changes into what each side must apply, plus the
 * conflicts between them. A caller builds it from both change lists and the remote per-table
 * maximum ids, calls MergeChanges, then reads Conflicts, the merged record sets and the media
 * sets. MergeChanges moves inserts into separate lists, renumbers local inserts that collide with
 * remote ids and rewrites local references to them. It then pairs same-record changes and
 * same-link inserts into conflicts, and IsProcessed flags on shared Change objects carry state
 * between these steps.
 */
namespace Sync.JALTALOR.Merge
{
    using System.Collections.Generic;
    using System.Linq;
    using FTM.Data.DF.DataObjectProvider.Journal;

    public class ChangesProcessor
    {
        #region Constants and Fields

        private const string HistoryListTable = "HistoryList";

        private const string UpdateDateField = "UpdateDate";

        private const string ModifyDateField = "ModifyDate";

        private const string HistoryDateField = "HistoryDate";

        private const string UidField = "UID";

        private const string IdField = "ID";

        private const string TableField = "TableName";

        private const string TypeField = "Type";

        private const string ValuesDataField = "ValuesData";

        private IList<Change> _localChanges;

        private IList<Change> _remoteChanges;

        /// <summary>
        /// Inserts of each side as new Change wrappers around the same records; local ones may get
        /// their ID and reference fields rewritten.
        /// </summary>
        private IEnumerable<Change> _localInsertedObjects;

        private IEnumerable<Change> _remoteInsertedObjects;

        /// <summary>
        /// Highest remote id per table name; it is read only through a copy, so it never advances.
        /// </summary>
        private IDictionary<string, long> _remoteTableMaxIds;

        private IDictionary<string, string> _mergedLocalMediaInfos;

        private IDictionary<string, string> _mergedRemoteMediaInfos;

        private IEnumerable<string> _localMediaUuidsToRemove;

        private IEnumerable<string> _remoteMediaUuidsToRemove;

        private bool _mergeCompleteon;

        /// <summary>
        /// Relationships are loaded only when a foreign-key remap is first built.
        /// </summary>
        private System.Lazy<IEnumerable<Relationship>> _relationShips;

        #endregion

        #region Constructors and Destructors

        public ChangesProcessor(object document, IEnumerable<JournalRecord> localChanges, IEnumerable<JournalRecord> remoteChanges, IDictionary<string, long> remoteMaxIds)
        {
            this.Init(document, this.ConvertChanges(localChanges), this.ConvertChanges(remoteChanges), remoteMaxIds);
        }

        /// <summary>
        /// One id remap in table TableName, field FieldName, from OldId to NewId; TableId is the
        /// numeric table id used to match link fields.
        /// </summary>
        private struct TableFieldChange
        {
            public string TableName { get; set; }

            public int TableId { get; set; }

            public string FieldName { get; set; }

            public long OldId { get; set; }

            public long NewId { get; set; }
        }

        /// <summary>
        /// Struct keys compare by value, so an equal table id and old id find the same dictionary
        /// entry.
        /// </summary>
        private struct TableIdChangeKey
        {
            public int TableId { get; set; }

            public long OldId { get; set; }
        }

        /// <summary>
        /// Key for key-field remaps, by table, field name and old value.
        /// </summary>
        private struct KeyFieldChangeKey
        {
            public string TableName { get; set; }

            public string FieldName { get; set; }

            public long OldId { get; set; }
        }

        public ChangesProcessor(object document, IEnumerable<Change> localChanges, IEnumerable<Change> remoteChanges, IDictionary<string, long> remoteMaxIds)
        {
            this.Init(document, localChanges, remoteChanges, remoteMaxIds);
        }

        private void Init(object document, IEnumerable<Change> localChanges, IEnumerable<Change> remoteChanges, IDictionary<string, long> remoteMaxIds)
        {
            this._relationShips = new System.Lazy<IEnumerable<Relationship>>(RelationshipProvider.InitRelationships);

            this.Document = document;

            // A list passed in is kept, not copied; other sequences are materialized once so they
            // can be enumerated repeatedly.
            this._localChanges = localChanges as IList<Change> ?? localChanges.ToList();

            this._remoteChanges = remoteChanges as IList<Change> ?? remoteChanges.ToList();

            this._remoteTableMaxIds = remoteMaxIds;

            // Inserted-object, media, removal and conflict sets start empty so the Merged*,
            // *ToRemove and Conflicts properties can be read after an early return.
            this.Conflicts = new List<Conflict>();

            this._localInsertedObjects = Enumerable.Empty<Change>();

            this._remoteInsertedObjects = Enumerable.Empty<Change>();

            this._mergedLocalMediaInfos = new Dictionary<string, string>();

            this._mergedRemoteMediaInfos = new Dictionary<string, string>();

            this._localMediaUuidsToRemove = Enumerable.Empty<string>();

            this._remoteMediaUuidsToRemove = Enumerable.Empty<string>();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Order matters: media sets, one-sided shortcut, insert separation, renumbering, update
        /// conflicts, insert conflicts.
        /// </summary>
        public void MergeChanges(IManualConflictResolver manualConflictResolver = null)
        {
            // With no changes at all, the sets keep the empty values from Init.
            if (!this._localChanges.Any() && !this._remoteChanges.Any())
            {
                this._mergeCompleteon = true;

                return;
            }

            // Computed before the one-sided shortcut, so these are filled whenever either side has
            // changes.
            this._mergedLocalMediaInfos = ChangesHelper.InsertedMediaInfosFromChanges(this._localChanges);

            this._mergedRemoteMediaInfos = ChangesHelper.InsertedMediaInfosFromChanges(this._remoteChanges);

            this._localMediaUuidsToRemove = ChangesHelper.MediaUidsToRemoveFromChanges(this._localChanges);

            this._remoteMediaUuidsToRemove = ChangesHelper.MediaUidsToRemoveFromChanges(this._remoteChanges);

            bool localChangesOnly = this._localChanges.Any() && !this._remoteChanges.Any();
            
            bool remoteChangesOnly = !this._localChanges.Any() && this._remoteChanges.Any();

            if (localChangesOnly || remoteChangesOnly)
            {
                // there is no conflict only one of data source is changed
                this._mergeCompleteon = true;

                // Lists stay untouched here, inserts included, so MergedRemoteChanges returns all
                // local records and MergedLocalChanges all remote ones.
                return;
            }

            // detect insert objects. Need update references
            this._localInsertedObjects = this.CollectInsertedChangesFromChanges(this._localChanges).ToList();

            // Drops the inserts just marked, leaving only non-insert changes.
            this._localChanges = this._localChanges.Where(x => !x.IsProcessed).ToList();

            this._remoteInsertedObjects = this.CollectInsertedChangesFromChanges(this._remoteChanges).ToList();

            this._remoteChanges = this._remoteChanges.Where(x => !x.IsProcessed).ToList();

            // Runs before both conflict passes, so insert link ids are compared after rewriting;
            // remote changes are never altered.
            this.UpdateIdsInLocalInsertedObjects();

            var conflicts = this.GetConflicts().ToList();

            // Person conflicts go through UpdatePersonConflicts with the local inserts, the
            // remaining local changes and the other conflicts, then are appended after the others.
            var personConflicts = conflicts.OfType<PersonConflict>().ToList();

            conflicts = conflicts.Except(personConflicts).ToList();

            ConflictsHelper.UpdatePersonConflicts(personConflicts, this._localInsertedObjects);

            ConflictsHelper.UpdatePersonConflicts(personConflicts, this._localChanges);

            ConflictsHelper.UpdatePersonConflicts(personConflicts, conflicts);

            conflicts.AddRange(personConflicts);

            // collect conflicts. Delete conflicted object
            var o = ConflictsHelper.ConflictsFromInsertedObjects(this._localInsertedObjects, this._remoteInsertedObjects).ToList();

            // Matched pairs leave both insert lists whether or not their values differ, so they
            // appear in neither merged set.
            this._localInsertedObjects = this._localInsertedObjects.Where(x => !x.IsProcessed).ToList();

            this._remoteInsertedObjects = this._remoteInsertedObjects.Where(x => !x.IsProcessed).ToList();

            conflicts.AddRange(o);

            this.Conflicts = conflicts;

            // The merge-complete flag is set only when there are no conflicts; a resolver receives
            // the same list stored in Conflicts.
            if (conflicts.Any())
            {
                if (manualConflictResolver != null)
                {
                    manualConflictResolver.Resolve(conflicts);
                }
            }
            else
            {
                this._mergeCompleteon = true;
            }
        }

        public List<Conflict> Conflicts { get; set; }     
        
        /// <summary>
        /// Pairs the local and remote changes of the same record; a pair that agrees on every
        /// checked field is no conflict.
        /// </summary>
        private IEnumerable<Conflict> GetConflicts()
        {
            // A record changed by several entries on either side yields one pair per combination.
            return this._localChanges.Join(
                this._remoteChanges,
                x => new { x.Record.TableName, x.Record.Id },
                x => new { x.Record.TableName, x.Record.Id },
                ConflictsHelper.ConflictFromLocalChange).Where(x => x != null);
        }

        #region Properties

        public object Document { get; private set; }

        /// <summary>
        /// Remaining remote changes, unmatched remote inserts and unmatched local inserts; the last
        /// are included because their ids and references may have been rewritten.
        /// </summary>
        public IEnumerable<JournalRecord> MergedLocalChanges
        {
            get
            {
                return this._remoteChanges.Union(this._remoteInsertedObjects).Union(this._localInsertedObjects).Select(c => c.Record);
            }
        }

        /// <summary>
        /// Remaining local changes and unmatched local inserts, with any renumbered ids.
        /// </summary>
        public IEnumerable<JournalRecord> MergedRemoteChanges
        {
            get
            {
                return this._localChanges.Union(this._localInsertedObjects).Select(c => c.Record);
            }
        }

        public IDictionary<string, string> MergedLocalMediaInfos
        {
            get
            {
                return this._mergedLocalMediaInfos;
            }
        }

        public IDictionary<string, string> MergedRemoteMediaInfos
        {
            get
            {
                return this._mergedRemoteMediaInfos;
            }
        }

        public IEnumerable<string> LocalMediaUuidsToRemove
        {
            get
            {
                return this._localMediaUuidsToRemove;
            }
        }

        public IEnumerable<string> RemoteMediaUuidsToRemove
        {
            get
            {
                return this._remoteMediaUuidsToRemove;
            }
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The inserts are marked processed in the change list, which they leave; the inserted-object
        /// list gets them as changes of their own, yet to be matched.
        /// </summary>
        private IEnumerable<Change> CollectInsertedChangesFromChanges(IEnumerable<Change> changes)
        {
            var inserted = changes.Where(x => x.Record.OperationType == OperationType.NewRecord).ToList();

            foreach (var change in inserted)
            {
                change.IsProcessed = true;
            }

            // Lazy: each enumeration creates new Change objects around the same records.
            return inserted.Select(x => new Change { Record = x.Record });
        }

        private IEnumerable<Change> ConvertChanges(IEnumerable<JournalRecord> changes)
        {
            return changes.Select(x => new Change { Record = x });
        }

        /// <summary>
        /// Without remote inserts nothing is renumbered and no field is rewritten.
        /// </summary>
        private void UpdateIdsInLocalInsertedObjects()
        {
            if (!_remoteInsertedObjects.Any())
            {
                return;
            }

            // A List, since both map builders enumerate it; a lazy query would advance the id
            // counters again on each pass.
            var idChanges = this.GetPrimaryKeyIdChanges();

            var linkedChanges = GetLinkedChanges(idChanges);

            var keyFieldsChanges = GetKeyFieldChanges(idChanges);

            // Key fields and link fields are rewritten in the local inserts and the remaining local
            // changes, using the same old-to-new id mapping.
            foreach (var change in _localInsertedObjects.Concat(_localChanges))
            {
                // Example: local Person 10 renumbered to 12 makes a remaining local Person
                // change's ID field 12, and a local insert linking to Person's table id with id 10
                // now links to 12.
                ReplaceValueInKeyFields(change, keyFieldsChanges);

                ReplaceValuesInLinkedFields(change, linkedChanges);
            }
        }

        /// <summary>
        /// When the pair of link table id and link id was renumbered, the link id is set to the new
        /// value.
        /// </summary>
        private static void ReplaceValuesInLinkedFields(Change change, IDictionary<TableIdChangeKey, long> linkedChanges)
        {
            if (change.HasLinkFields())
            {
                var linkChange = new TableIdChangeKey { TableId = change.GetLinkTableId(), OldId = change.GetLinkId() };

                if (linkedChanges.ContainsKey(linkChange))
                {
                    change.SetLinkId(linkedChanges[linkChange]);
                }
            }
        }

        /// <summary>
        /// Only long values are candidates, looked up under the record's own table and field name,
        /// so an ID field hits a primary-key remap and a child key field hits a foreign-key remap.
        /// </summary>
        private static void ReplaceValueInKeyFields(Change change, IDictionary<KeyFieldChangeKey, long> keyFieldsChanges)
        {
            if (change.Record.ValuesData != null)
            {
                foreach (var valuesD in change.Record.ValuesData.Where(x => x.Value is long))
                {
                    var keyFieldChange = new KeyFieldChangeKey
                    {
                        TableName = change.Record.TableName,
                        FieldName = valuesD.Key,
                        OldId = (long)valuesD.Value
                    };

                    if (keyFieldsChanges.ContainsKey(keyFieldChange))
                    {
                        change.Record.ValuesData[valuesD.Key] = keyFieldsChanges[keyFieldChange];
                    }
                }
            }
        }

        /// <summary>
        /// Union drops identical entries; the same table, field and old id with different new ids
        /// makes ToDictionary throw.
        /// </summary>
        private Dictionary<KeyFieldChangeKey, long> GetKeyFieldChanges(IList<TableFieldChange> idChanges)
        {
            return GetForeignKeyChanges(idChanges).Union(idChanges).ToDictionary(
                x => new KeyFieldChangeKey
                {
                    TableName = x.TableName,
                    FieldName = x.FieldName,
                    OldId = x.OldId
                },
                x => x.NewId);
        }

        /// <summary>
        /// A repeated table id and old id makes ToDictionary throw.
        /// </summary>
        private static Dictionary<TableIdChangeKey, long> GetLinkedChanges(IEnumerable<TableFieldChange> idChanges)
        {
            return idChanges.ToDictionary(
                x => new TableIdChangeKey { TableId = x.TableId, OldId = x.OldId },
                x => x.NewId);
        }

        /// <summary>
        /// Each primary-key remap is repeated for every relationship whose parent is that table and
        /// field, on the child table and key field. Example: Person ID 10 to 12, with child field K
        /// of table C, adds C.K 10 to 12.
        /// </summary>
        private IEnumerable<TableFieldChange> GetForeignKeyChanges(IEnumerable<TableFieldChange> idChanges)
        {
            return idChanges.SelectMany(
                x => _relationShips.Value.Where(
                        relation => relation.ParentTableName == x.TableName && relation.ParentTableKeyFieldName == x.FieldName).
                        Select(
                            relationShip => new TableFieldChange
                            {
                                TableName = relationShip.ChildTableName,
                                FieldName = relationShip.ChildTableKeyFieldName,
                                OldId = x.OldId,
                                NewId = x.NewId
                            }));
        }

        /// <summary>
        /// Each local insert whose ID is at or below the remote maximum for its table gets the next
        /// id after that maximum. Example: remote Person max 10 and local inserts 3 and 10 become 11
        /// and 12.
        /// </summary>
        private List<TableFieldChange> GetPrimaryKeyIdChanges()
        {
            // The copy is the running counter for new ids.
            var remoteTableMaxIds = new Dictionary<string, long>(_remoteTableMaxIds);

            // Only inserts with an ID field count, and its value must be a boxed long; ToList runs
            // the increments once, in list order.
            return this._localInsertedObjects.Where(
                    x => x.Record.ValuesData.ContainsKey(IdField) && ((long)x.Record.ValuesData[IdField]) <= this.GetRemoteTableMaxId(remoteTableMaxIds, x.Record.TableName))
                .Select(
                    x => new TableFieldChange
                    {
                        TableName = x.Record.TableName,
                        TableId = FTM.Data.DB.DbUtil.GetTableID(x.Record.TableName),
                        FieldName = IdField,
                        OldId = (long)x.Record.ValuesData[IdField],
                        NewId = ++remoteTableMaxIds[x.Record.TableName]
                    }).ToList();
        }

        private long GetRemoteTableMaxId(Dictionary<string, long> remoteTableMaxIds, string tableName)
        {
            // A table with no remote maximum counts as 0, so no id in it reaches that bound.
            long result;
            
            if (!remoteTableMaxIds.TryGetValue(tableName, out result))
            {
                return 0;
            }

            return result;
        }

        #endregion
    }
}
