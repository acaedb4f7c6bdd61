using FTM.Data.DF.DataObjectProvider.Journal;

namespace Sync.JALTALOR.Merge
{
    /// <summary>
    /// Wraps a journal record together with a flag saying whether it has been applied locally.
    /// </summary>
    public class Change
    {
        public JournalRecord Record { get; set; } // change from journal table
        public bool IsProcessed { get; set; } // changes were applied to the local database
    }
}
