/*
 * Collapses a journal of record changes into the smallest set with the same effect. AnalyzeChanges
 * groups the records by table name and id, walks each group in journal order through a set of
 * flags, and passes the edits that remain to AnalyzeRecordLevelChanges, which folds the value
 * updates into one record with MergeDictionary. Output is lazy: nothing runs, and no exception for
 * an inconsistent journal is thrown, until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Shared;

namespace Sync.JALTALOR.Merge
{
    public static class ChangeAnalyzer
    {
        /// <summary>
        /// Reduces journal records per record of a table. A delete after a new record cancels both,
        /// along with any value edits between them. A delete of an existing record drops earlier
        /// edits and yields only the delete.
        /// </summary>
        public static IEnumerable<JournalRecord> AnalyzeChanges(IEnumerable<JournalRecord> changes)
        {
            if (changes == null)
                yield break;

            // Each group holds one record of one table. GroupBy keeps groups in order of first
            // appearance and keeps journal order inside each group, which the checks below rely
            // on.
            var byTable = changes.GroupBy(x => new { x.TableName, x.Id }).ToList();
            foreach (var table in byTable)
            {
                List<JournalRecord> recordLevelChanges = new List<JournalRecord>();
                bool hasDataInRecordLevelChanges = false;
                bool hasNewRecord = false;
                bool hasDeleteRecord = false;
                // Set only when a record that existed before this journal is deleted; it makes the
                // group yield that delete alone.
                bool hasDeleteRecordAfterProcessedOtherChanges = false;
                JournalRecord newRecord = null;
                JournalRecord deleteRecord = null;

                foreach (JournalRecord change in table)
                {
                    switch (change.OperationType)
                    {
                        case OperationType.NewRecord:
                            // A new record must be the first change of its group: a second insert
                            // or an earlier edit means the journal is inconsistent.
                            if (hasNewRecord || hasDataInRecordLevelChanges)
                                throw new Exception("Wrong journal data");
                            hasNewRecord = true;
                            newRecord = change;
                            break;

                        case OperationType.DeleteRecord:
                            // hasDeleteRecord is set only in the else branch below, so only a
                            // second delete of an existing record throws here.
                            if (hasDeleteRecord)
                                throw new Exception("Wrong journal data");

                            // Example: NewRecord, UpdateValue {A=1}, DeleteRecord yields nothing
                            // for this record, as the insert and its edit are both dropped.
                            if (hasNewRecord)
                            {
                                if (hasDataInRecordLevelChanges)
                                {
                                    hasDataInRecordLevelChanges = false;
                                    recordLevelChanges.Clear();
                                }
                                hasNewRecord = false;
                                newRecord = null;
                            }
                            else
                            {
                                // Example: UpdateValue {A=1}, DeleteRecord yields only the delete.
                                if (hasDataInRecordLevelChanges)
                                {
                                    hasDataInRecordLevelChanges = false;
                                    recordLevelChanges.Clear();
                                }
                                hasDeleteRecordAfterProcessedOtherChanges = true;
                                hasDeleteRecord = true;
                                deleteRecord = change;
                            }
                            break;

                        case OperationType.UpdateValue:
                        case OperationType.AppendToList:
                        case OperationType.DeleteFromList:
                            if (hasDeleteRecord && !hasNewRecord)
                                throw new Exception("Wrong journal data");
                            hasDataInRecordLevelChanges = true;
                            recordLevelChanges.Add(change);
                            break;

                        default:
                            // Any other operation type stops the whole enumeration.
                            throw new NotImplementedException();
                    }
                }

                if (hasDeleteRecordAfterProcessedOtherChanges)
                {
                    yield return deleteRecord;
                }
                else
                {
                    // note that the both next operations can be combined to one change: insert the record with all values
                    if (hasNewRecord)
                        yield return newRecord;

                    foreach (JournalRecord item in AnalyzeRecordLevelChanges(recordLevelChanges))
                        yield return item;
                }
            }
        }

        /// <summary>
        /// Copies baseDictionary and adds only the keys it lacks, so for a shared key the base
        /// value wins: base {A=3} and append {A=1, B=2} give {A=3, B=2}. Neither input is changed.
        /// </summary>
        static Dictionary<string, object> MergeDictionary(IDictionary<string, object> baseDictionary, IDictionary<string, object> valuesForAppend)
        {
            Dictionary<string, object> res = new Dictionary<string, object>(baseDictionary);
            foreach (var item in valuesForAppend.Where(item => !res.ContainsKey(item.Key)))
            {
                res.Add(item.Key, item.Value);
            }
            return res;
        }

        /// <summary>
        /// The value updates of a record become one update holding each field's last value; the
        /// list edits follow as they are.
        /// </summary>
        static IEnumerable<JournalRecord> AnalyzeRecordLevelChanges(IEnumerable<JournalRecord> changes)
        {
            List<JournalRecord> updates = changes.Where(x => x.OperationType == OperationType.UpdateValue).ToList();
            if (updates.Any())
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                // Walking from the last update to the first lets MergeDictionary keep each field's
                // newest value. Example: updates {A=1, B=2} then {A=3}: the loop takes {A=3}
                // first, then adds only B, giving {A=3, B=2}.
                for (int i = updates.Count - 1; i >= 0; i--)
                    values = MergeDictionary(values, updates[i].ValuesData);

                // The merged record takes id, table and operation type from the last update and
                // comes before every list edit, whatever their journal order.
                JournalRecord last = updates.Last();
                yield return new JournalRecord { Id = last.Id, TableName = last.TableName, OperationType = last.OperationType, ValuesData = values };
            }

            foreach (JournalRecord change in changes.Where(x => x.OperationType != OperationType.UpdateValue))
                yield return change;
        }
    }
}
