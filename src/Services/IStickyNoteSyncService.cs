/*
 * Contract for syncing sticky notes: starting, stopping and cancelling syncing, scheduling updates
 * of single notes, activating a WS connection, and running an error timer alongside a settable
 * connection-error flag. It raises events when the notes or their count change.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

using FTM.Data.DB;
using FTM.Data.NextDB.Managers.StickyNotes;

namespace Sync.JALTALOR.Services
{
    public interface IStickyNoteSyncService : IDisposable
    {
        event EventHandler<StickyNotesChagedArgs> StickyNotesChaged;
        event EventHandler<StickyNotesCountChagedArgs> StickyNotesCountChaged;

        bool HasConnectionError { get; set; }

        /// <summary>
        /// Notification is on by default, and passing false schedules the update without it.
        /// </summary>
        void ScheduleUpdateStickyNote(IDbStickyNote note, bool needNotification = true);
        Task StartSyncingAsync();
        Task StopSyncingAsync();
        Task Cancel();
        Task ConnectWSActivateAsync();
        void StartErrorTimer();
        void StopErrorTimer();
    }
}
