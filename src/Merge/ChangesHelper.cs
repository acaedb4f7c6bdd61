using System.Collections.Generic;
using System.Linq;
using FTM.Data.DF.DataObjectProvider.Journal;

namespace Sync.JALTALOR.Merge
{
    static class ChangesHelper
    {
        private const string MediaFileTable = "MediaFile";
        private const string FileNameField = "FileName";

        /// <summary>
        /// The media files inserted in the changes, each record id with its file name.
        /// </summary>
        public static IDictionary<string, string> InsertedMediaInfosFromChanges(IEnumerable<Change> changes)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            foreach (Change change in changes.Where(x => x.Record.TableName == MediaFileTable && x.Record.OperationType == OperationType.NewRecord))
            {
                object fileName;
                change.Record.ValuesData.TryGetValue(FileNameField, out fileName);
                res[change.Record.Id.ToString()] = fileName as string;
            }

            return res;
        }

        /// <summary>
        /// The record ids of the media files deleted in the changes.
        /// </summary>
        public static IEnumerable<string> MediaUidsToRemoveFromChanges(IEnumerable<Change> changes)
        {
            return changes.Where(x => x.Record.TableName == MediaFileTable && x.Record.OperationType == OperationType.DeleteRecord)
                .Select(x => x.Record.Id.ToString()).ToList();
        }
    }
}
