using System.Collections.Generic;

namespace Sync.JALTALOR.Merge
{
    /// <summary>
    /// A conflict of two Person changes, which the merge keeps apart from the other conflicts.
    /// </summary>
    public class PersonConflict : Conflict
    {
        public PersonConflict(Change local, Change remote, IEnumerable<string> conflictKeys)
            : base(local, remote, conflictKeys)
        {
        }
    }
}
