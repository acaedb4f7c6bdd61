using System.Collections.Generic;
using System.Linq;

namespace Sync.JALTALOR.Merge
{
    static class ChangesHelper
    {
        private const string MediaFileTable = "MediaFile";
        private const string FileNameField = "FileName";

        /// <summary>
        /// Both helpers currently ignore their input and return empty results.
        /// </summary>
        public static IDictionary<string, string> InsertedMediaInfosFromChanges(IEnumerable<Change> changes)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();

            return res;
        }

        public static IEnumerable<string> MediaUidsToRemoveFromChanges(IEnumerable<Change> changes)
        {
            return Enumerable.Empty<string>();
        }
    }
}
