/*
 * Contract for resolving a list of merge conflicts, returning a boolean outcome.
 */
using System.Collections.Generic;

namespace Sync.JALTALOR.Merge
{
    public interface IManualConflictResolver
    {
        bool Resolve(IList<Conflict> conflicts);
    }
}
