/*
 * Contract with one action, MergeChanges, and read-only properties for a document, local and
 * remote change rows as string-keyed dictionaries, string-to-string media info maps for each side,
 * and media UUIDs to remove on each side.
 */
using System.Collections.Generic;

namespace Sync.JALTALOR.Merge
{
    public interface ISyncMergeChangesProcessor
    {
        void MergeChanges();

        object Document { get; }
        IEnumerable<IDictionary<string, object>> MergedLocalChanges { get; }
        IEnumerable<IDictionary<string, object>> MergedRemoteChanges { get; }
        IDictionary<string, string> MergedLocalMediaInfos { get; }
        IDictionary<string, string> MergedRemoteMediaInfos { get; }
        IEnumerable<string> LocalMediaUuidsToRemove { get; }
        IEnumerable<string> RemoteMediaUuidsToRemove { get; }
    }
}
