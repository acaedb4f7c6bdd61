/*
 * Contract that takes a list of merge conflicts for manual resolution and returns a bool.
 */
using System.Collections.Generic;

namespace Sync.JALTALOR.Merge
{
    public interface IManualConflictResolver
    {
        bool Resolve(IList<Conflict> conflicts);
    }
}
