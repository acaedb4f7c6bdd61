/*
 * Keeps one document's local sticky notes in step with the server's list. A one-shot 60-second
 * timer calls SyncNow, which skips the run while sync is disabled or suspended, otherwise runs
 * SyncNowImpl through a SingleAsyncExecutor, and then re-arms the timer. SyncNowImpl downloads the
 * server notes and merges them into the local store person by person, using a full outer join on
 * note ID and raising change and unread-count events. It then asks the server to remove notes the
 * store marks as processed. Suspensions nest through a counter, and resuming or re-enabling sync
 * starts an immediate run on the thread pool.
 */
using FTM.Data.DB;
using FTM.Data.DB.Cols;
using FTM.Data.NextDB;
using FTM.Data.NextDB.DbMessage;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Managers.StickyNotes;
using FTM.Shared;
using Newtonsoft.Json;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.General;
using Sync.JALTALOR.General.ThreadSafe;
using Sync.JALTALOR.JaltalorExport.Xml;
using Sync.JALTALOR.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services
{
    class StickyNoteSyncService : IStickyNoteSyncService, IDisposable
    {
        /// <summary>
        /// Pause between the end of one automatic attempt and the next: 60 * 1000 ms = 60 s.
        /// </summary>
        const int _syncIntervalInmsec = 60 * 1000;

        FTM.Data.NextDB.Managers.IDbStickyNoteManager _dbStickyNoteManager;

        System.Timers.Timer _autoSyncTimer;
        SingleAsyncExecutor<int> _syncNowTaskResult;
        CancellationTokenSource _syncCTS;
        IStickyNotesApi _snApi;
        String _documentId;

        /// <summary>
        /// Volatile so that WaitForSyncFinishing on another thread sees the flag cleared.
        /// </summary>
        volatile bool _isSyncing;

        bool _disableSync = false;
        int _suspendSyncCounter;

        #region Constructors

        public StickyNoteSyncService(
            string documentId,
            IDbStickyNoteManager dbStickyNoteManager)
            : this(documentId, dbStickyNoteManager, new StickyNotesApi(null))
        { }

        internal StickyNoteSyncService(
            string documentId,
            IDbStickyNoteManager dbStickyNoteManager,
            IStickyNotesApi snApi)
        {
            _documentId = documentId;

            _dbStickyNoteManager = dbStickyNoteManager;
            _syncNowTaskResult = new SingleAsyncExecutor<int>(SyncNowImpl);

            _syncCTS = new CancellationTokenSource();
            _snApi = snApi;

            _autoSyncTimer = new System.Timers.Timer(_syncIntervalInmsec);
            // One-shot timer: SyncNow restarts it in its finally block, so it does not fire again
            // until the previous attempt has finished.
            _autoSyncTimer.AutoReset = false;
            _autoSyncTimer.Elapsed += AutoSyncTimerOnElapsed;
            _autoSyncTimer.Start();
        }

        #endregion Constructors

        #region Public

        public event EventHandler<StickyNotesChagedArgs> StickyNotesChaged;
        public event EventHandler<StickyNotesCountChagedArgs> StickyNotesCountChaged;


        /// <summary>
        /// Stops the timer at once and returns the new depth. Calls nest, e.g. two SuspendSync
        /// calls need two ResumeSync calls before syncing restarts.
        /// </summary>
        public int SuspendSync()
        {
            int res = Interlocked.Increment(ref _suspendSyncCounter);
            _autoSyncTimer.Stop();
            return res;
        }

        /// <summary>
        /// Only the call that brings the depth back to exactly zero starts a sync. If the depth
        /// drops below zero, sync never restarts from here.
        /// </summary>
        public int ResumeSync()
        {
            int res = Interlocked.Decrement(ref _suspendSyncCounter);
            if (res == 0)
                RestartSyncAfterResume();

            return res;
        }

        public bool IsSyncSuspended => _suspendSyncCounter > 0;

        void RestartSyncAfterResume()
        {
            // Runs on the thread pool so the caller of ResumeSync or the DisableSync setter is not
            // held up.
            Task.Run(() => { SyncNow(); });
        }

        #endregion Public

        #region Internal

        private void AutoSyncTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            SyncNow();

        }

        private async void SyncNow()
        {
            // These early returns skip the finally block, so the timer stays stopped until a
            // resume or re-enable calls SyncNow again.
            if (DisableSync)
                return;

            if (IsSyncSuspended)
                return;

            try
            {
                // All exceptions are swallowed, because this async void method has no caller that
                // could observe them.
                await _syncNowTaskResult.ExecuteAsync(_syncCTS.Token);
            }
            catch (Exception)
            { }
            finally
            {
                _autoSyncTimer.Start();
            }
        }

        /// <summary>
        /// Returns 0 whenever it finishes without throwing. A subscription-expired error is
        /// ignored, while other errors from fetching or merging reach the caller. Deletion runs
        /// only after a successful merge, and its errors are dropped so they do not fail the run.
        /// </summary>
        private async Task<int> SyncNowImpl(CancellationToken cancelToken)
        {
            _isSyncing = true;

            try
            {
                var notesResponse = await _snApi.GetListOfStickyNotesAsync(_documentId, cancelToken);

                var srvNotesList = notesResponse.Notes;
                MergeStickyNotes(srvNotesList);

                try
                {
                    await ProccessDeleted(cancelToken);
                }
                catch (Exception)
                {
                }

            }
            catch (Exception e) when (e.HasErrorCode(Error.CodeEnum.SUBSCRIPTIONEXPIRED))
            {
            }
            finally
            {
                // Cleared in finally so the flag drops even when the run throws.
                _isSyncing = false;
            }

            return 0;
        }

        internal Task ForceSyncAsync()
        {
            // Unlike the timer path, passes returnPreviousCompletedResult: false to the executor.
            return _syncNowTaskResult.ExecuteAsync(_syncCTS.Token, returnPreviousCompletedResult: false);
        }

        internal void WaitForSyncFinishing()
        {
            // Busy-waits on the calling thread and returns at once if no run is in progress.
            SpinWait.SpinUntil(() => { return !_isSyncing; });
        }

        private void MergeStickyNotes(List<StickyNoteGetResponse> notes)
        {
            // FullOuterJoin builds its lookups at call time, so the creates and removals below do
            // not change the records being walked. Each record takes its person ID from the server
            // note, or from the local note when the server has none.
            var joinResults = FullOuterJoin(notes, _dbStickyNoteManager.EnumerateAllObjects(), srvNote => srvNote.NoteId, dbNote => dbNote.NoteID, (srvNote, dbNote, noteId) => new { srvNote, dbNote, personId = srvNote?.PersonId ?? dbNote?.PersonID });

            var joinResultsByPersonId = joinResults.GroupBy(item => item.personId);

            foreach (var portion in joinResultsByPersonId)
            {
                List<IDbStickyNote> createdNotes = new List<IDbStickyNote>(), modifiedNotes = new List<IDbStickyNote>();
                List<int> deletedNotes = new List<int>();

                // Counts processed notes revived by this merge. The unread formula below counts
                // these notes twice (once as unprocessed and once as created), so this counter is
                // subtracted.
                int lockingCounter = 0;

                foreach (var leftJoinRecord in portion)
                {
                    StickyNoteGetResponse srvNote = leftJoinRecord.srvNote;
                    IDbStickyNote dbNote = leftJoinRecord.dbNote;

                    if (srvNote != null && dbNote != null)
                    {
                        // The server copy wins only if it is later than the local one by more than
                        // the millisecond part of the server time. E.g. server at 10:00:00.250 and
                        // local at 10:00:00.100 give 150 > 250, which is false, so nothing
                        // changes. With local at 09:59:59.900 the gap is 350 ms and the update
                        // applies.
                        if ((srvNote.Modified - dbNote.UpdateDate).TotalMilliseconds > srvNote.Modified.Millisecond)
                        {
                            if (!dbNote.IsProcessed)
                            {
                                dbNote.Text = srvNote.Note;
                                dbNote.UpdateDate = srvNote.Modified;
                                dbNote.CreatorEmail = srvNote.Email;
                                dbNote.CreatorAlias = srvNote.Alias;
                                dbNote.AuthorID = srvNote.AuthorId;
                                dbNote.AuthorPersonID = srvNote.AuthorPersonId;
                                dbNote.IsRead = false;

                                dbNote.SaveWithoutTimeStamp();

                                modifiedNotes.Add(dbNote);
                            }
                            else
                            {
                                // A note marked processed locally but changed on the server comes
                                // back as unprocessed and unread, and is reported as created
                                // rather than modified.
                                dbNote.IsProcessed = false;
                                dbNote.IsRead = false;

                                dbNote.Text = srvNote.Note;
                                dbNote.CreateDate = srvNote.Created;
                                dbNote.UpdateDate = srvNote.Modified;
                                dbNote.CreatorEmail = srvNote.Email;
                                dbNote.CreatorAlias = srvNote.Alias;
                                dbNote.AuthorID = srvNote.AuthorId;

                                dbNote.Save();

                                lockingCounter++;

                                createdNotes.Add(dbNote);
                            }

                        }
                    }
                    else if (dbNote == null)
                    { // need to create a db object
                        // srvNote is non-null here, because every join key comes from at least one
                        // side.
                        dbNote = _dbStickyNoteManager.CreateStickyNote(
                            srvNote.PersonId,
                            srvNote.NoteId,
                            srvNote.Note,
                            srvNote.Email,
                            srvNote.Alias,
                            srvNote.AuthorId,
                            srvNote.AuthorPersonId,
                            srvNote.Created,
                            srvNote.Modified
                            );

                        createdNotes.Add(dbNote);
                    }
                    else if (!dbNote.IsDetached)
                    { // delete local object
                        // Detached notes are skipped. ProccessDeleted detaches notes after sending
                        // their removal, so their absence from the server list leaves them alone.
                        deletedNotes.Add(dbNote.ID);
                        _dbStickyNoteManager.RemoveDataObject(dbNote);
                    }
                }

                if (createdNotes.Count > 0 || deletedNotes.Count > 0)
                {
                    // Unprocessed local notes in the group (read after the updates above, so
                    // revived notes count) plus created notes, minus revived notes, minus removed
                    // notes. E.g. 2 unprocessed matched notes, 1 revived note and 1 new server
                    // note: 3 + 2 - 1 - 0 = 4.
                    int unreadCount = portion.Where(snInfo => snInfo.dbNote != null && !snInfo.dbNote.IsProcessed).Count() + createdNotes.Count - lockingCounter - deletedNotes.Count;

                    // The sum can go negative, e.g. when removed notes were already processed and
                    // so never counted, hence the clamp at 0.
                    if (unreadCount < 0)
                        unreadCount = 0;

                    try
                    {
                        // A null person key is reported as 0. Handler exceptions are swallowed so
                        // the remaining persons still get merged.
                        StickyNotesCountChaged?.Invoke(this, new StickyNotesCountChagedArgs(portion.Key.GetValueOrDefault(), unreadCount));
                    }
                    catch
                    { }
                }

                // Modifications alone raise this event but not the count event above.
                if (createdNotes.Count > 0 || modifiedNotes.Count > 0 || deletedNotes.Count > 0)
                {
                    try
                    {
                        StickyNotesChaged?.Invoke(this,
                            new StickyNotesChagedArgs(portion.Key.GetValueOrDefault(), createdNotes, modifiedNotes, deletedNotes));
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Information about how many unread notes for each person displayed in a user interface.
        /// </summary>
        private void MergeCountsOfStickyNotes(List<StickyNoteHintItem> hints)
        {
            // Uses the same join and grouping as MergeStickyNotes but only counts, without
            // touching any note. The event fires only when the server lists notes missing locally;
            // e.g. 2 matched, 1 local-only and 1 server-only record give 3 + 1 - 0 = 4.
            var joinResults = FullOuterJoin(hints, _dbStickyNoteManager.EnumerateAllObjects(), srvNote => srvNote.NoteId, dbNote => dbNote.NoteID, (srvNote, dbNote, noteId) => new { srvNote, dbNote, personId = srvNote?.PersonId ?? dbNote?.PersonID });

            var joinResultsByPersonId = joinResults.GroupBy(item => item.personId);

            foreach (var portion in joinResultsByPersonId)
            {
                int createdCounter = 0;
                int removedCounter = 0;
                int joinCounter = 0;

                foreach (var leftJoinRecord in portion)
                {
                    StickyNoteHintItem srvNote = leftJoinRecord.srvNote;
                    IDbStickyNote dbNote = leftJoinRecord.dbNote;

                    if (srvNote != null && dbNote != null)
                    {
                        joinCounter++;
                    }
                    else if (dbNote == null)
                    { // need to create a db object
                        createdCounter++;
                    }
                    else
                    {
                        joinCounter++;
                    }
                }

                if (createdCounter > 0 || removedCounter > 0)
                {
                    int unreadCount = joinCounter + createdCounter - removedCounter;

                    try
                    {
                        StickyNotesCountChaged?.Invoke(this, new StickyNotesCountChagedArgs(portion.Key.GetValueOrDefault(), unreadCount));
                    }
                    catch
                    { }
                }
            }
        }

        private async Task ProccessDeleted(CancellationToken cancelToken)
        {
            var processedNotes = _dbStickyNoteManager.GetProcessed();

            // A null result or an empty sequence leaves nothing to do.
            if (processedNotes?.Count() > 0)
            {
                try
                {
                    // Already detached notes are not sent again, so the request may carry an empty
                    // list.
                    List<String> noteId_s = processedNotes.Where(x => !x.IsDetached).Select(x => x.NoteID).ToList();

                    var result = await _snApi.RemoveStickyNotesAsync(_documentId, new StickyNoteRemoveNotesRequest(noteId_s), cancelToken);
                }
                catch (Exception)
                {
                    // Rethrowing skips the local cleanup below, so no note changes when the server
                    // call fails; SyncNowImpl drops the error.
                    throw;
                }

                foreach (var note in processedNotes)
                {
                    // Notes still processed are removed locally. The rest are detached, so a later
                    // merge keeps them once the server stops listing them.
                    if (note.IsProcessed)
                    {
                        _dbStickyNoteManager.RemoveDataObject(note);
                    } else
                    {
                        note.IsDetached = true;
                        note.Save();
                    }
                }
            }
        }


        /// <summary>
        /// Returns a lazy query pairing A and B items that share a key, with defaultA or defaultB
        /// standing in for a missing side. Duplicate keys form a cross product: two A items and
        /// three B items with key k give six results.
        /// </summary>
        private static IEnumerable<TResult> FullOuterJoin<TA, TB, TKey, TResult>(
            IEnumerable<TA> a,
            IEnumerable<TB> b,
            Func<TA, TKey> selectKeyA,
            Func<TB, TKey> selectKeyB,
            Func<TA, TB, TKey, TResult> projection,
            TA defaultA = default(TA),
            TB defaultB = default(TB),
            IEqualityComparer<TKey> cmp = null
        )
        {
            cmp = cmp ?? EqualityComparer<TKey>.Default;
            var alookup = a.ToLookup(selectKeyA, cmp);
            var blookup = b.ToLookup(selectKeyB, cmp);

            var keys = new HashSet<TKey>(alookup.Select(p => p.Key), cmp);
            keys.UnionWith(blookup.Select(p => p.Key));

            var join = from key in keys
                       from xa in alookup[key].DefaultIfEmpty(defaultA)
                       from xb in blookup[key].DefaultIfEmpty(defaultB)
                       select projection(xa, xb, key);

            return join;
        }

        #endregion Internal

        #region DisposablePattern
        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Runs in progress see the cancelled token, and later ExecuteAsync calls
                    // receive it already cancelled.
                    _syncCTS.Cancel();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public bool DisableSync
        {
            get { return _disableSync; }
            set
            {
                // Only an actual change acts. Enabling starts an immediate sync, while disabling
                // makes later SyncNow calls return early.
                if (value != _disableSync)
                {
                    _disableSync = value;
                    if (!_disableSync)
                        RestartSyncAfterResume();
                }
            }
        }

        #endregion
    }

    #region Error class

    class WeirdServerResponceException : ResponseException
    {
        /// <summary>
        /// Passes the code first and the message second to ResponseException; the code defaults to
        /// null.
        /// </summary>
        public WeirdServerResponceException(string errorMessage, string errorCode = null)
            : base(errorCode, errorMessage)
        { }
    }

    #endregion Error class
}
