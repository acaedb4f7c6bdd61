/*
 * Builds journal records by running SQL on fresh journaled copies of the sample tree. It then
 * merges a local and a remote list with ChangesProcessor and inspects what each side must apply.
 * When both sides changed, a local Person insert whose id the remote also inserted moves above the
 * remote maximum, and the fact pointing at it follows; with one side empty, nothing is renumbered.
 * A recording resolver keeps the conflicts it receives. The last test checks ChangeAnalyzer alone.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using FTM.Data.DF.DataObjectProvider.Journal;
using Sync.JALTALOR.Merge;
using Xunit;

namespace Sync.JALTALOR.Tests.Merge
{
    /// <summary>
    /// The journal merge as a caller of the library drives it: the host stand-in's sample tree on two sides,
    /// each journaled and edited, their journal records handed to ChangesProcessor.
    /// </summary>
    public class JournalMergeTests
    {
        /// <summary>Keeps the conflicts it is handed.</summary>
        class RecordingResolver : IManualConflictResolver
        {
            /// <summary>
            /// Stays null until Resolve is called, so a test can tell whether the resolver was
            /// reached at all.
            /// </summary>
            public IList<Conflict> Conflicts;

            public bool Resolve(IList<Conflict> conflicts)
            {
                Conflicts = conflicts;
                return true;
            }
        }

        /// <summary>The journal records of the SQL run on a new journaled sample tree.</summary>
        static List<JournalRecord> Journal(string sql)
        {
            // Each call opens a new tree, so both sides start from the same sample data and differ
            // only by their SQL.
            var tree = TestCloud.NewTree();
            var journal = tree.DatabaseManager.GetTreeVaultJournalProvider();
            // Journaling starts before the SQL runs, so the statements are recorded under a new
            // GUID.
            journal.StartJournaling(Guid.NewGuid());
            tree.DatabaseManager.DatabaseQueue.ExecuteSync(conn =>
            {
                using (var cmd = new SQLiteCommand(sql, conn))
                    cmd.ExecuteNonQuery();
            });
            // Reads the changes made since the version merged to the cloud, which are the SQL's
            // records, and keeps only the changes from the returned tuple.
            return journal.ChangesItemsFromVersionAndStartNew(journal.VersionMergedToCloud).changes;
        }

        /// <summary>
        /// These are the highest ids the remote holds per table. In the two-sided test the local
        /// Person 4 clashes with the remote's Person 4 and becomes 4 + 1 = 5, while Fact 6 is
        /// already above 5 and keeps its id.
        /// </summary>
        static readonly Dictionary<string, long> RemoteMaxIds = new Dictionary<string, long> { ["Person"] = 4, ["Fact"] = 5, ["MediaFile"] = 2 };

        /// <summary>
        /// Local side: an update to Person 2, a new Person 4 with a fact pointing at it, and the
        /// deletion of media file 1.
        /// </summary>
        const string LocalEdits = "UPDATE Person SET FullName = 'Mary Ann Smith' WHERE ID = 2; " +
            "INSERT INTO Person (ID, FullName, Sex) VALUES (4, 'Local Kid', 'F'); " +
            "INSERT INTO Fact (ID, PersonID, FactTypeID, Date, PlaceID) VALUES (6, 4, 1, '1890', 1); " +
            "DELETE FROM MediaFile WHERE ID = 1";

        [Fact]
        public void BothSidesChangedMergeRenumbersLocalInsertsAndHandsTheConflictToTheResolver()
        {
            var local = Journal(LocalEdits);
            var remote = Journal("UPDATE Person SET FullName = 'Mary Jones' WHERE ID = 2; " +
                "INSERT INTO Person (ID, FullName, Sex) VALUES (4, 'Remote Kid', 'M'); " +
                "INSERT INTO MediaFile (ID, FileName) VALUES (2, 'farm.jpg')");
            var resolver = new RecordingResolver();
            var processor = new ChangesProcessor("Smiths", local, remote, RemoteMaxIds);

            processor.MergeChanges(resolver);

            // The local Person 4 collides with the remote one: it becomes 5, and its fact follows it.
            var toRemote = processor.MergedRemoteChanges.ToList();
            var localKid = toRemote.Single(r => r.TableName == "Person" && r.OperationType == OperationType.NewRecord);
            Assert.Equal(("Local Kid", 5L), ((string)localKid.ValuesData["FullName"], (long)localKid.ValuesData["ID"]));
            var fact = toRemote.Single(r => r.TableName == "Fact");
            // The fact keeps ID 6, but its PersonID follows the renumbered person to 5.
            Assert.Equal((6L, 5L), ((long)fact.ValuesData["ID"], (long)fact.ValuesData["PersonID"]));
            Assert.Contains(toRemote, r => r.TableName == "MediaFile" && r.OperationType == OperationType.DeleteRecord);
            // The local media delete and the conflicting update of Person 2 are both sent to the
            // remote side.
            Assert.Contains(toRemote, r => r.TableName == "Person" && r.Id == 2 && r.OperationType == OperationType.UpdateValue);

            // The local copy takes the remote changes and the renumbered local inserts.
            var toLocal = processor.MergedLocalChanges.ToList();
            Assert.Contains(toLocal, r => r.TableName == "Person" && (string)r.ValuesData["FullName"] == "Remote Kid");
            Assert.Contains(toLocal, r => r.TableName == "Person" && (string)r.ValuesData["FullName"] == "Mary Jones");
            // The renumbered insert also goes to the local side, so the local copy moves its own
            // Person 4 to 5 as well.
            Assert.Contains(localKid, toLocal);

            // Deleting media file 1 locally makes "1" a media uuid to remove. The remote's new
            // media file 2 arrives as farm.jpg among the remote media infos.
            Assert.Equal(new[] { "1" }, processor.LocalMediaUuidsToRemove);
            Assert.Empty(processor.RemoteMediaUuidsToRemove);
            Assert.Empty(processor.MergedLocalMediaInfos);
            Assert.Equal("farm.jpg", Assert.Single(processor.MergedRemoteMediaInfos).Value);

            // Person 2 named differently on each side: one person conflict on its name, resolved from either side.
            var conflict = Assert.IsType<PersonConflict>(Assert.Single(resolver.Conflicts));
            // The processor keeps the same conflict object it handed to the resolver.
            Assert.Same(conflict, Assert.Single(processor.Conflicts));
            Assert.Equal(new[] { "FullName" }, conflict.ConflictKeys);
            // Before AutoResolve the resolved record holds the local name; AutoResolve(false)
            // switches it to the remote one.
            Assert.Equal("Mary Ann Smith", conflict.Resolved.Record.ValuesData["FullName"]);
            conflict.AutoResolve(false);
            Assert.Equal("Mary Jones", conflict.Resolved.Record.ValuesData["FullName"]);
        }

        [Fact]
        public void OneSideOrNoSideChangedMergesWithoutRenumberingOrConflicts()
        {
            var local = Journal(LocalEdits);
            var resolver = new RecordingResolver();
            var processor = new ChangesProcessor("Smiths", local, new List<JournalRecord>(), RemoteMaxIds);

            processor.MergeChanges(resolver);

            // With an empty remote side, the local records pass to the remote unchanged. Person 4
            // keeps its id despite the remote maximum of 4, the local side gets nothing, and the
            // resolver is never called.
            Assert.Equal(local, processor.MergedRemoteChanges);
            Assert.Equal(4L, processor.MergedRemoteChanges.Single(r => r.TableName == "Person" && r.OperationType == OperationType.NewRecord).ValuesData["ID"]);
            Assert.Empty(processor.MergedLocalChanges);
            Assert.Equal(new[] { "1" }, processor.LocalMediaUuidsToRemove);
            Assert.Null(resolver.Conflicts);
            Assert.Empty(processor.Conflicts);

            // Two empty sides give empty change and media lists rather than null.
            var nothing = new ChangesProcessor("Smiths", new List<JournalRecord>(), new List<JournalRecord>(), RemoteMaxIds);
            nothing.MergeChanges(resolver);
            Assert.Empty(nothing.MergedLocalChanges.Concat(nothing.MergedRemoteChanges));
            Assert.Empty(nothing.MergedLocalMediaInfos.Concat(nothing.MergedRemoteMediaInfos));
        }

        [Fact]
        public void AnalyzeChangesReducesEachRecordsJournal()
        {
            // Person 4's insert and later update stay as two records. Person 2's three updates
            // merge into one, Person 5's insert and delete cancel out, and Fact 5's update then
            // delete leaves only the delete.
            var changes = ChangeAnalyzer.AnalyzeChanges(Journal(
                "INSERT INTO Person (ID, FullName, Sex) VALUES (4, 'Kid', 'F'); UPDATE Person SET FullName = 'Kid Smith' WHERE ID = 4; " +
                "UPDATE Person SET Sex = 'U' WHERE ID = 2; UPDATE Person SET FullName = 'Mary A. Smith' WHERE ID = 2; UPDATE Person SET Sex = 'F' WHERE ID = 2; " +
                "INSERT INTO Person (ID, FullName) VALUES (5, 'Gone'); DELETE FROM Person WHERE ID = 5; " +
                "UPDATE Fact SET Text = 'Smith' WHERE ID = 5; DELETE FROM Fact WHERE ID = 5")).ToList();

            // Person 4: its insert and one update; Person 2: one update with each field's last value;
            // Person 5 is gone without a trace; Fact 5 only deleted.
            Assert.Equal(4, changes.Count);
            // The insert is told apart from the update by carrying the ID column in its values.
            Assert.Equal(OperationType.NewRecord, changes.Single(c => c.Id == 4 && c.ValuesData.ContainsKey("ID")).OperationType);
            Assert.Equal("Kid Smith", changes.Single(c => c.Id == 4 && c.OperationType == OperationType.UpdateValue).ValuesData["FullName"]);
            var mary = changes.Single(c => c.TableName == "Person" && c.Id == 2);
            // Sex was set to U and then to F, so only F survives beside the single FullName
            // update.
            Assert.Equal(new Dictionary<string, object> { ["Sex"] = "F", ["FullName"] = "Mary A. Smith" }, mary.ValuesData);
            Assert.Equal(OperationType.DeleteRecord, changes.Single(c => c.TableName == "Fact").OperationType);
        }
    }
}
