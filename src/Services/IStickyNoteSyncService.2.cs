/*
 * Switches sticky-note synchronisation off or suspends and resumes it, and reports changes to the
 * notes and to their count through events.
 */
using FTM.Data.NextDB.Managers.StickyNotes;
using System;

namespace Sync.JALTALOR.Services
{
    public interface IStickyNoteSyncService : IDisposable
    {
        bool DisableSync { get; set; }

        int SuspendSync();

        int ResumeSync();

        event EventHandler<StickyNotesChagedArgs> StickyNotesChaged;

        event EventHandler<StickyNotesCountChagedArgs> StickyNotesCountChaged;
    }
}
