/*
 * Contract for a merge step: MergeChanges does the merge, and the properties expose merged local
 * and remote change rows, merged media info maps, and the media uuids to remove on each side.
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
