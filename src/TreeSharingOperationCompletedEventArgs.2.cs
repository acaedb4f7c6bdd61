/*
 * Event data reporting a finished tree-sharing operation to handlers; every property is settable
 * after construction.
 */
using System.Collections.Generic;

namespace Sync.JALTALOR
{
    public class TreeSharingOperationCompletedEventArgs
    {
        public string TreeName { get; set; }
        public bool Success { get; set; }
        public TreeSharingOperations Operation { get; set; }
        public IEnumerable<string> Emails { get; set; }

        public TreeSharingOperationCompletedEventArgs()
        {}
    }
}
