/*
 * Finds conflicting fields between a local and a remote change and turns differing pairs into
 * Conflict or PersonConflict objects. A fixed per-table list decides which fields are compared,
 * and tables not on it never conflict. ChangesProcessor uses ConflictFromLocalChange to pair
 * changes to the same record and ConflictsFromInsertedObjects to pair inserts that link to the
 * same record.
 */
namespace Sync.JALTALOR.Merge
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class ConflictsHelper
    {
        #region Constants and Fields

        private const string PersonTable = "Person";

        /// <summary>
        /// Built on first use; table names match case-sensitively, while field names are matched
        /// without regard to case in ConflictKeysFromLocalChange.
        /// </summary>
        private static readonly System.Lazy<IDictionary<string, HashSet<string>>> KeysToCheck = 
            new System.Lazy<IDictionary<string, HashSet<string>>>(InitKeysToCheck);

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// A key counts when it is listed for the table, the remote record has a non-null value for
        /// it, and IsConflict says the values differ. A local value that is null or not IComparable
        /// always counts. A key that only the remote side has is never reported.
        /// </summary>
        public static IEnumerable<string> ConflictKeysFromLocalChange(Change local, Change remote)
        {
            return local.Record.ValuesData == null
                       ? Enumerable.Empty<string>()
                       : local.Record.ValuesData.Keys.Where(
                           key => KeysToCheck.Value.ContainsKey(local.Record.TableName) &&
                               KeysToCheck.Value[local.Record.TableName].Contains(key, StringComparer.InvariantCultureIgnoreCase)).Select(
                           key => new { key, localValue = local.Record.ValuesData[key] }).Select(
                           a => new { a, remoteValue = remote.Record.ValuesData.ContainsKey(a.key) ? remote.Record.ValuesData[a.key] : null }).Where(a => a.remoteValue != null).Select(
                           a => new { a, localValue = a.a.localValue as IComparable }).Where(a => IsConflict(a.localValue, a.a.remoteValue)).Select(a => a.a.a.key);
        }

        /// <summary>
        /// Values of the same runtime type are compared with CompareTo; otherwise their strings
        /// are. Example: local int 5 against remote long 5 gives "5" and "5", so no conflict; local
        /// "abc" against "ABC" differs under CompareTo, so it is a conflict.
        /// </summary>
        private static bool IsConflict(IComparable local, object remote)
        {
            if (local == null)
            {
                return true;
            }

            if (local.GetType() == remote.GetType())
            {
                if (local.CompareTo(remote) != 0)
                {
                    return true;
                }
            }
            else
            {
                if (local.ToString() != remote.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        public static void UpdatePersonConflicts(IEnumerable<PersonConflict> personConflicts, IEnumerable<Change> changes)
        {
        }

        public static void UpdatePersonConflicts(IEnumerable<PersonConflict> personConflicts, IEnumerable<Conflict> conflicts)
        {
        }

        /// <summary>
        /// Pairs inserts of the same table whose link points at the same table id and id; Fact
        /// inserts also need an equal FactTypeID. Local link ids were already rewritten by
        /// renumbering, so a local insert linked to a renumbered record no longer pairs with a
        /// remote one linked to the old id.
        /// </summary>
        public static IEnumerable<Conflict> ConflictsFromInsertedObjects(
            IEnumerable<Change> localInsertedChanges,
            IEnumerable<Change> remoteInsertedChanges)
        {
            var localChangesWithLinks = localInsertedChanges.Where(x => x.HasLinkFields());

            var remoteChangesWithLinks = remoteInsertedChanges.Where(x => x.HasLinkFields());

            return localChangesWithLinks.Join(
                remoteChangesWithLinks,
                x => new { x.Record.TableName, TableId = x.GetLinkTableId(), LinkId = x.GetLinkId() },
                x => new { x.Record.TableName, TableId = x.GetLinkTableId(), LinkId = x.GetLinkId() },
                (x, y) => new { Local = x, Remote = y }).Where(x => x.Local.Record.TableName != "Fact" || Equals(x.Local.Record.ValuesData["FactTypeID"], x.Remote.Record.ValuesData["FactTypeID"])).Select(
                    x =>
                        {
                            // Both sides are marked while the result is enumerated, even when the
                            // pair yields no conflict; ChangesProcessor then drops the marked
                            // inserts.
                            x.Local.IsProcessed = true;
                            x.Remote.IsProcessed = true;

                            return ConflictFromLocalChange(x.Local, x.Remote);
                        }).Where(x => x != null);
        }

        /// <summary>
        /// Returns null when no checked field differs; Person records get a PersonConflict, and all
        /// other tables get a plain Conflict.
        /// </summary>
        internal static Conflict ConflictFromLocalChange(Change local, Change remote)
        {
            var conflicts = ConflictKeysFromLocalChange(local, remote).ToList();
             
            if (!conflicts.Any())
            {
                return null;
            }

            if (local.Record.TableName != PersonTable)
            {
                return new Conflict(local, remote, conflicts);
            }

            return new PersonConflict(local, remote, conflicts);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Field names here are matched case-insensitively, so "color" also matches a field named
        /// Color.
        /// </summary>
        private static IDictionary<string, HashSet<string>> InitKeysToCheck()
        {
            var keysToCheck = new Dictionary<string, HashSet<string>>();
            keysToCheck.Add("Person", new HashSet<string> { "FullName", "Sex", "BirthDateYear", "MarrigeDateYear", "DeathDateYear", "BirthPlace", "MarrigePlace", "DeathPlace" });
            keysToCheck.Add("Fact", new HashSet<string> { "Text", "Date" });
            keysToCheck.Add("Note", new HashSet<string> { "NoteText" });
            keysToCheck.Add("Place", new HashSet<string> { "Name" });
            keysToCheck.Add("Task", new HashSet<string> { "TaskText", "Complete", "DueDate", "TaskPriority" });
            keysToCheck.Add("WebLink", new HashSet<string> { "Url", "Title" });
            keysToCheck.Add("Repository", new HashSet<string> { "Name", "Contact", "Address", "Phone", "Email" });
            keysToCheck.Add("Source", new HashSet<string> { "PageNumber", "Comment", "Footnote", "Abbreviated" });
            keysToCheck.Add("MasterSource", new HashSet<string> { "Title", "Author", "PublisherName", "PublisherLocation", "PublishDate", "CallNumber", "Comments" });
            keysToCheck.Add("MediaFile", new HashSet<string> { "FileDate", "FileCaption", "FileDescription" });
            keysToCheck.Add("Tag", new HashSet<string> { "Name" });

            keysToCheck.Add("FactType", new HashSet<string> { "Name", "ShortName", "Abbreviation", "SentenceFormat", "Tag" });
            keysToCheck.Add("PersonExternal", new HashSet<string> { "ExternalID" });
            keysToCheck.Add("PersonGroup", new HashSet<string> { "color" });
            keysToCheck.Add("Relationship", new HashSet<string> { "Status", "Nature" });
            keysToCheck.Add("ChildRelationship", new HashSet<string> { "Nature1", "Nature2", "ChildOrder" });
            keysToCheck.Add("Setting", new HashSet<string> { "StringValue" });

            return keysToCheck;
        }

        #endregion
    }
}
