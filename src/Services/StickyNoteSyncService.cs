/*
 * Keeps one document's sticky notes in step between the local database and a cloud notes service,
 * in both directions. Pulls fetch the server list, or single notes named by state reporter events.
 * They pair server and local notes by note ID, merge them per person and raise change and count
 * events. Pushes run through SyncNow on a two-second timer: local notes queued in _SNToUpdate are
 * either sent as flag updates or uploaded whole, in batches. StartSyncingAsync wires the reporter
 * events and starts the timer, and a failed push blocks further pushes for five minutes through
 * the error timer.
 */
using MyFamily.Shared;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Managers.StickyNotes;
using FTM.Shared.Helpers;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Sync.JALTALOR.Services
{

  public class StickyNoteSyncService : IStickyNoteSyncService, IDisposable
  {
    // Fields...
    private readonly ConcurrentDictionary<int, (IDbStickyNote, bool)> _SNToUpdate
      = new ConcurrentDictionary<int, (IDbStickyNote, bool)>();
    /// <summary>
    /// Guards the snapshot-and-clear of _SNToUpdate so that an entry added during that step is not
    /// lost. The dictionary is keyed by local note ID. Its bool is true for notes whose pending
    /// flag changes are sent as updates, and false for notes uploaded whole.
    /// </summary>
    private readonly object _lockSNToUpdate = new object();
    private readonly IDbStickyNoteManager _dbStickyNoteManager;
    private readonly IDbPersonManager _dbPersonManager;
    private readonly ICloudStateReporter _cloudStateReporter;
    private readonly IStickyNotesApi _snApi;
    /// <summary>
    /// Wraps SyncAsync, the full pull; every pull started from events, ForceSyncAsync or
    /// ConnectWSActivateAsync goes through it with the token of _syncCTS.
    /// </summary>
    private SingleAsyncExecutor<object> _syncNowTaskResult;
    private CancellationTokenSource _syncCTS;
    private string _documentId;
    /// <summary>
    /// Marks a pull in progress, so overlapping SyncAsync calls return at once; push state is
    /// tracked separately by _syncTask and _isSyncStarted.
    /// </summary>
    private volatile bool _isSyncing;
    private bool _isStarted;
    private NameAuthority _nameAuthority;
    private bool _hasConnectionError;
    private bool _disposedValue;
    /// <summary>
    /// An int rather than a bool so Interlocked can read and flip it; 1 means pushes may run, 0
    /// means the error cooldown is active.
    /// </summary>
    private int _canContinueAfterLastError = 1;
    /// <summary>
    /// Cooldown after a failed push: 300 seconds, five minutes.
    /// </summary>
    private const int _errorTimerIntervalInSec = 300;
    private const int _normalSyncIntervalInmsec = 2000 /* 2 SEC */;
    private Timer _errorSyncTimer;
    private Timer _autoSyncTimer;
    /// <summary>
    /// Task.CompletedTask is the sentinel for no push running; otherwise it holds the push task
    /// that callers of SyncNow share.
    /// </summary>
    private Task _syncTask = Task.CompletedTask;
    private volatile bool _isSyncStarted;
    /// <summary>
    /// A new source is created for each push run and set to null when it ends, so Cancel reaches
    /// only the current run.
    /// </summary>
    private CancellationTokenSource _cancellationSync;
    /// <summary>
    /// Recreated at the start of each push run and completed in its finally, so Cancel can wait for
    /// the run to end.
    /// </summary>
    TaskCompletionSource<bool> _syncFinishedTaskSrc;

    /// <summary>
    /// Fires when Sticky note(s) are changed or created.
    /// </summary>
    public event EventHandler<StickyNotesChagedArgs> StickyNotesChaged;

    /// <summary>
    /// Raised with a person's new active note count after a merge adds or deletes notes for that
    /// person.
    /// </summary>
    public event EventHandler<StickyNotesCountChagedArgs> StickyNotesCountChaged;

    /// <summary>
    /// Construct with the specified document id, sticky note DB Manager and a ICloudStateReporter instance.
    /// </summary>
    /// <param name="documentId"></param>
    /// <param name="dbStickyNoteManager"></param>
    /// <param name="cloudStateReporter"></param>
    public StickyNoteSyncService(string documentId, IDbStickyNoteManager dbStickyNoteManager,  ICloudStateReporter cloudStateReporter)
      : this(documentId, dbStickyNoteManager, new StickyNotesApi(null), cloudStateReporter)
    {
      // Creates the parser that splits a local person name into given, family and suffix parts for
      // uploads; parse failures go to an empty handler.
      _nameAuthority = new NameAuthority();
      _nameAuthority.ParseFailure += (o, e) => { };
    }

    internal StickyNoteSyncService(string documentId, IDbStickyNoteManager dbStickyNoteManager, IStickyNotesApi snApi, ICloudStateReporter cloudStateReporter)
    {
      _documentId = documentId;
      _dbStickyNoteManager = dbStickyNoteManager;
      // Comes from the notes manager's database and is null when either is null; it is only used
      // to look up person names for flag updates.
      _dbPersonManager = dbStickyNoteManager?.NextDB?.DbPersonManager;
      _syncCTS = new CancellationTokenSource();
      _snApi = snApi;
      _cloudStateReporter = cloudStateReporter;
      _syncNowTaskResult = new SingleAsyncExecutor<object>(SyncAsync);

      // Pushes start out allowed; the error timer is created disabled and is enabled only by
      // StartErrorTimer.
      CanContinueAfterLastError = true;
      SetErrorSyncTimer(_errorTimerIntervalInSec);
    }

    // INTERFACE METHODS...

    public async Task StartSyncingAsync()
    {
      // Repeated calls and a missing reporter do nothing.
      if (_isStarted || _cloudStateReporter == null)
        return;

      _isStarted = true;

      _cloudStateReporter.StickyNoteChanged += CloudStateReporter_StickyNoteChanged;
      _cloudStateReporter.ConnectedToServer += CloudStateReporter_ForceUpdateStickyNotes;
      _cloudStateReporter.StickyNoteUpdateByTimer += CloudStateReporter_ForceUpdateStickyNotes;

      // Subscribes the reporter to this document and awaits one full pull before queuing local
      // pending changes, so the merge runs first; the push timer starts last.
      await _cloudStateReporter.UpdateSubscribeOnDocumentDataAsync(_documentId);
      await _syncNowTaskResult.ExecuteAsync(_syncCTS.Token);

      // Queues every local note with pending changes and a note ID for a flag update on the next
      // push.
      UpdatePendingChangesStickyNotes();

      StartMainTimer();
    }

    public async Task StopSyncingAsync()
    { 
      if (!_isStarted || _cloudStateReporter == null)
        return;

      _cloudStateReporter.StickyNoteChanged -= CloudStateReporter_StickyNoteChanged;
      _cloudStateReporter.StickyNoteUpdateByTimer -= CloudStateReporter_ForceUpdateStickyNotes;
      _cloudStateReporter.ConnectedToServer -= CloudStateReporter_ForceUpdateStickyNotes;

      // Passing null clears the reporter's document subscription; queued entries stay in
      // _SNToUpdate for a later start.
      await _cloudStateReporter.UpdateSubscribeOnDocumentDataAsync(null);

      StopMainTimer();
      _isStarted = false;
    }

    /// <summary>
    /// Returns at once while a full pull runs on the thread pool; the returned task is not awaited.
    /// </summary>
    void CloudStateReporter_ForceUpdateStickyNotes(object sender, EventArgs e) => Task.Run(async () => await _syncNowTaskResult.ExecuteAsync(_syncCTS.Token));

    /// <summary>
    /// The event carries a delete flag and server note IDs. Subscription-expired errors are
    /// swallowed; other errors propagate to whoever raised the event.
    /// </summary>
    void CloudStateReporter_StickyNoteChanged(object sender, (bool isDelete, string[] iDs) e)
    {
      try
      {
        if (e.isDelete)
          DeleteLocalStickyNotes(e.iDs);
        else 
          UpdateLocalStickyNotes(e.iDs);
      }
      catch (Exception ex) when (ex.HasErrorCode(Error.CodeEnum.SUBSCRIPTIONEXPIRED, null)) { }
    }

    void DeleteLocalStickyNotes(string[] iDs)
    {
      // A null server item paired with the local note, merged as deleted on the server, so the
      // local note is deleted too instead of being uploaded again.
      var deleteNotes = _dbStickyNoteManager.GetNotes()
        .Where(x => iDs.Any(y => y == x.NoteID))
        .Select(x => ((StickyNoteItem)null, x, x.PersonID))
        .ToList();

      // No matching local note means nothing to merge or report.
      if (deleteNotes.Count == 0)
        return;

      MergeStickyNotesProcess(deleteNotes, deletedOnServer: true);
    }

    void UpdateLocalStickyNotes(string[] iDs)
    {
      // Loaded once before fetching, so every parallel fetch pairs against the same snapshot;
      // notes without a note ID can never match.
      var localNotes = _dbStickyNoteManager.EnumerateAllObjects().Where(x => x.NoteID != null).ToList();
      var updateNotes = new List<(StickyNoteItem, IDbStickyNote, long?)>();

      // IDs are split using one less than the processor count, at least 1. Each chunk's notes are
      // fetched in parallel, and the thread blocks until all of them finish before the next chunk
      // starts.
      foreach (var item in iDs.SplitIntoChunks(Math.Max(Environment.ProcessorCount - 1, 1)))
      {
        Task.WaitAll(item.Select(x => Task.Run(async () =>
        {
          StickyNoteItem serverNote = null;

          // A failed fetch is swallowed and leaves serverNote null, so that ID is skipped.
          try
          { 
            serverNote = await _snApi.GetStickyNoteByIdAsync(_documentId, x, true);
          }
          catch (Exception) { }

          if (serverNote != null)
          {
            var dbNote = localNotes.FirstOrDefault(b => b.NoteID == serverNote.NoteId);
            (StickyNoteItem, IDbStickyNote, long?) e = (serverNote, dbNote, serverNote.PersonId > 0 ? serverNote.PersonId : dbNote?.PersonID);
            // List is not thread-safe and the fetches add concurrently.
            lock (updateNotes)
              updateNotes.Add(e);
          }
        })).ToArray());
      }

      // Merged with deletedOnServer false, so a fetched note with no local match is created
      // locally.
      MergeStickyNotesProcess(updateNotes);
    }

    internal Task ForceSyncAsync() => _syncNowTaskResult.ExecuteAsync(_syncCTS.Token);

    public Task ConnectWSActivateAsync()
    {
      // When the reporter is online nothing is pulled; when it is offline or missing, a full pull
      // runs.
      if (_cloudStateReporter?.IsOnline ?? false)
        return Task.CompletedTask;
      else
        return _syncNowTaskResult.ExecuteAsync(_syncCTS.Token);
    }

    /// <summary>
    /// Blocks the calling thread until the pull flag clears; a push running in _syncTask is not
    /// waited for.
    /// </summary>
    internal void WaitForSyncFinishing() => SpinWait.SpinUntil(() => !_isSyncing);

    private async Task<object> SyncAsync(CancellationToken cancellationToken)
    {
      // An overlapping call returns null at once without pulling.
      if (!_isSyncing)
      {
        _isSyncing = true;

        try
        {
          // Fetches the whole list for the document; the token lets cancelling _syncCTS stop the
          // request.
          var notesList = await _snApi.GetListOfStickyNotesAsync(_documentId, null, null, true, cancellationToken);

          MergeStickyNotes(notesList.Notes);
        }
        catch (Exception ex) when (ex.HasErrorCode(Error.CodeEnum.SUBSCRIPTIONEXPIRED, null)) { }
        finally
        {
          _isSyncing = false;
        }
      }

      return null;
    }

    /// <summary>
    /// Sends text changes straight to the server without using the queue. Each tuple becomes one
    /// request item with status not informed, and any failure is swallowed, so the caller cannot
    /// tell whether it succeeded.
    /// </summary>
    public async Task UpdateStickyNote(params (string NoteId, string message)[] notes)
    {
      try
      {
        var notesToUploadList = notes
          .Select(a => new StickyNoteUpdateManyItemsRequest(a.NoteId, a.message, null, StickyNoteUpdateManyItemsRequest.StatusEnum.Notinformed, false, false, false))
          .ToList();

        var request = new StickyNoteUpdatedNotesRequest(_documentId, notesToUploadList);

        await _snApi.UpdateStickyNotesAsync(_documentId, request);
      }
      catch { }
    }

    public void ScheduleUpdateStickyNote(IDbStickyNote note, bool needNotification = true)
    {
      // Notes without a server note ID are neither queued nor reported.
      if (string.IsNullOrEmpty(note?.NoteID))
        return;

      lock (_lockSNToUpdate)
      {
        // GetOrAdd keeps an entry already queued for the same local ID, flag included, so a note
        // queued for upload stays an upload.
        _SNToUpdate.GetOrAdd(note.ID, (note, true));
      }

      // Listeners hear of a local change at once, before it is pushed; notes with no pending
      // change or no person ID raise nothing.
      if (needNotification && note?.PendingChanges != StickyNoteChangesType.None)
      {
        if (note.PersonID.HasValue)
        {
          try
          {
            IList<IDbStickyNote> stickyNoteChanged = null;
            IList<int> stickyNotesDeleted = null;
            // A pending Deleted change is reported by ID in the deleted list; any other pending
            // change reports the note itself as changed.
            if ((note.PendingChanges & StickyNoteChangesType.Deleted) == StickyNoteChangesType.Deleted)
            {
              stickyNotesDeleted = new List<int>();
              stickyNotesDeleted.Add(note.ID);
            }
            else
            {
              stickyNoteChanged = new List<IDbStickyNote>();
              stickyNoteChanged.Add(note);
            }

            StickyNotesChaged?.Invoke(this, new StickyNotesChagedArgs(note.PersonID.Value, null, stickyNoteChanged, stickyNotesDeleted));
          }
          catch { }
        }
      }
    }

    public async Task<IList<(string noteId, string message)>> GetPersonStickyNotes(long PersonID)
    {
      try
      {
        // Reads straight from the server on each call without touching the local database; any
        // error returns null, which differs from an empty list.
        var notesList = await _snApi.GetListOfStickyNotesAsync(_documentId);

        return notesList.Notes
          .Where(a => a.PersonId == PersonID)
          .Select(a => (a.NoteId, a.Note))
          .ToList();
      }
      catch
      {
        return null;
      }
    }

    // HELPERS...
    private void MergeStickyNotes(List<StickyNoteItem> notes)
    {
      // Pairs server and local notes by note ID, and unmatched notes on either side pair with
      // null. For example, server A, B and local B, C give (A, null), (B, B) and (null, C).
      var valueToMerge = FullOuterJoin(
        notes,
        _dbStickyNoteManager.EnumerateAllObjects(),
        srvNote => srvNote.NoteId,
        dbNote => dbNote.NoteID,
        (srvNote, dbNote, noteId) => (srvNote, dbNote, (srvNote?.PersonId > 0 ? srvNote?.PersonId : dbNote?.PersonID)));

      MergeStickyNotesProcess(valueToMerge);
    }

    private void MergeStickyNotesProcess(IEnumerable<(StickyNoteItem, IDbStickyNote, long?)> values, bool deletedOnServer = false)
    {
      // Active counts are taken before the merge changes anything and are the base for count
      // events.
      var activeLocalByPerson = _dbStickyNoteManager.EnumerateAllObjects()
        .Where(n => n.ProcessingStatus == ProcessingStatus.Active)
        .ToLookup(n => n.PersonID);

      // Grouped by person ID so each person gets one set of events; a null person ID forms its own
      // group, reported as person 0.
      foreach (var snInfo in values.GroupBy(item => item.Item3))
      {
        IList<IDbStickyNote> stickyNotesAdded = new List<IDbStickyNote>();
        IList<IDbStickyNote> stickyNotesChanged = new List<IDbStickyNote>();
        IList<int> stickyNotesDeleted = new List<int>();

        foreach (var item in snInfo)
        {
          var serverNote = item.Item1;
          var localNote = item.Item2;

          if (serverNote != null && localNote != null)
          {
            // True only when the server's Modified is later than the local UpdateDate; equal times
            // count as no server change.
            bool d = serverNote.Modified > localNote.UpdateDate;
            if (d && !NotesEqual(serverNote, localNote)) // Play with creating new sticky note if need...
            {
              PersonName fullName = null;
              if (!string.IsNullOrEmpty(serverNote.GivenName) || !string.IsNullOrEmpty(serverNote.FamilyName))
                fullName = new PersonName(serverNote.GivenName ?? string.Empty, serverNote.FamilyName ?? string.Empty, serverNote.NameSuffix ?? string.Empty);

              // A note already processed as deleted locally is not revived: a fresh local note is
              // created from the server data and the old one is marked IsDeleted.
              if (localNote.ProcessingStatus == ProcessingStatus.Deleted)
              {
                var x = _dbStickyNoteManager.CreateStickyNote(serverNote.PersonId, fullName?.FullName, serverNote.NoteId, serverNote.Note, serverNote.Email, serverNote.Alias, serverNote.AuthorId, serverNote.AuthorPersonId, serverNote.IsDeleted ?? false, serverNote.Created, serverNote.Modified);
                stickyNotesAdded.Add(x);

                localNote.IsDeleted = true;
                localNote.SaveWithoutTimeStamp();
              }
              else if (localNote.ProcessingStatus == ProcessingStatus.Active)
              {
                // An existing local person name is kept; only an empty one is filled from the
                // server names.
                if (string.IsNullOrEmpty(localNote.PersonName) && fullName != null)
                  localNote.PersonName = fullName.FullName;
                localNote.Text = serverNote.Note;
                localNote.UpdateDate = serverNote.Modified;
                localNote.CreatorEmail = serverNote.Email;
                localNote.CreatorAlias = serverNote.Alias;
                localNote.AuthorID = serverNote.AuthorId;
                localNote.AuthorPersonID = serverNote.AuthorPersonId;
                localNote.IsLiked = serverNote.Liked ?? false;
                // Saved with UpdateDate taken from the server's Modified, so later merges compare
                // against that time.
                localNote.SaveWithoutTimeStamp();
                stickyNotesChanged.Add(localNote);
              }
            }
            else if (d && localNote.CreatorAlias != serverNote.Alias) // Alias changed, need notify that user to make some actions...
            {
              if (string.IsNullOrEmpty(localNote.PersonName))
              {
                PersonName fullName = null;
                if (!string.IsNullOrEmpty(serverNote.GivenName) || !string.IsNullOrEmpty(serverNote.FamilyName))
                  fullName = new PersonName(serverNote.GivenName ?? string.Empty, serverNote.FamilyName ?? string.Empty, serverNote.NameSuffix ?? string.Empty);

                if (fullName != null)
                  localNote.PersonName = fullName.FullName;
              }
              localNote.CreatorAlias = serverNote.Alias;
              localNote.UpdateDate = serverNote.Modified;
              localNote.SaveWithoutTimeStamp();
              stickyNotesChanged.Add(localNote);
            }
            else if (localNote.PendingChanges != StickyNoteChangesType.None)
            {
              localNote.UpdateDate = serverNote.Modified;
              ScheduleUpdateStickyNote(localNote, false);
              localNote.SaveWithoutTimeStamp();
              stickyNotesChanged.Add(localNote);
            }
          }
          else if (serverNote != null && localNote == null)
          {
            PersonName fullName = null;
            if (!string.IsNullOrEmpty(serverNote.GivenName) || !string.IsNullOrEmpty(serverNote.FamilyName))
              fullName = new PersonName(serverNote.GivenName ?? string.Empty, serverNote.FamilyName ?? string.Empty, serverNote.NameSuffix ?? string.Empty);

            localNote = _dbStickyNoteManager.CreateStickyNote(serverNote.PersonId, fullName?.FullName, serverNote.NoteId, serverNote.Note, serverNote.Email, serverNote.Alias, serverNote.AuthorId, serverNote.AuthorPersonId, serverNote.IsDeleted ?? false, serverNote.Created, serverNote.Modified);
            stickyNotesAdded.Add(localNote);
          }
          else if (serverNote == null && deletedOnServer)
          {
            if (localNote != null && !localNote.IsDeleted)
            {
              localNote.IsDeleted = true;
              localNote.SaveWithoutTimeStamp();
              stickyNotesDeleted.Add(localNote.ID);
            }
          }
          else if (serverNote == null)
          {
            if (!string.IsNullOrEmpty(localNote?.NoteID))
            {
              lock (_lockSNToUpdate)
              {
                _SNToUpdate.GetOrAdd(localNote.ID, (localNote, false));
              }
            }
          }
        }

        if (stickyNotesAdded.Count > 0 || stickyNotesDeleted.Count > 0)
        {
          // For example, 3 active notes for the person, 1 added and 2 deleted give 2. A person
          // with no active notes starts from 0, and a negative result is clamped to 0.
          int personNewNotesCount = activeLocalByPerson[snInfo.Key].Count()
            + stickyNotesAdded.Count - stickyNotesDeleted.Count;


          if (personNewNotesCount < 0)
            personNewNotesCount = 0;


          try
          {
            // Listener exceptions are swallowed so one failing handler does not stop the remaining
            // person groups.
            StickyNotesCountChaged?.Invoke(this, new StickyNotesCountChagedArgs(snInfo.Key.GetValueOrDefault(), personNewNotesCount));
          }
          catch { }
        }

        if (stickyNotesAdded.Count > 0 || stickyNotesChanged.Count > 0 || stickyNotesDeleted.Count > 0)
        {
          try
          {
            StickyNotesChaged?.Invoke(this, new StickyNotesChagedArgs(snInfo.Key.GetValueOrDefault(), stickyNotesAdded, stickyNotesChanged, stickyNotesDeleted));
          }
          catch { }
        }
      }

      // Compares text, email, author ID and author person ID only; alias, liked and names are not
      // compared, which is why an alias change takes its own branch.
      bool NotesEqual(StickyNoteItem serverNote, IDbStickyNote localNote) => localNote.Text == serverNote.Note &&
                                                                             localNote.CreatorEmail == serverNote.Email &&
                                                                             localNote.AuthorID == serverNote.AuthorId &&
                                                                             localNote.AuthorPersonID == serverNote.AuthorPersonId;
    }

    /// <summary>
    /// The lookups are built at once, but the returned query is deferred and evaluated when
    /// enumerated. Keys with several items on a side yield every combination: 2 server notes and 1
    /// local note with the same ID give 2 pairs.
    /// </summary>
    private static IEnumerable<TResult> FullOuterJoin<TA, TB, TKey, TResult>(
        IEnumerable<TA> a,
        IEnumerable<TB> b,
        Func<TA, TKey> selectKeyA,
        Func<TB, TKey> selectKeyB,
        Func<TA, TB, TKey, TResult> projection,
        TA defaultA = default(TA),
        TB defaultB = default(TB),
        IEqualityComparer<TKey> cmp = null)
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

    /// <summary>
    /// Setting the same value does nothing; clearing the error re-queues every database note with
    /// pending changes for the next push.
    /// </summary>
    public bool HasConnectionError { get => _hasConnectionError; set
      {
        if(_hasConnectionError != value)
        {
          _hasConnectionError = value;

          if(!value)
          {
            UpdatePendingChangesStickyNotes();
          }
        }
      }
    }

    // IDisposable
    protected virtual void Dispose(bool disposing)
    {
      if (!_disposedValue)
      {
        if (disposing)
        {
          // Unsubscribes and stops the timer without awaiting, then cancels pulls through
          // _syncCTS.
          StopSyncingAsync();
          _syncCTS.Cancel();

          if (_errorSyncTimer != null)
          {
            _errorSyncTimer.Elapsed -= _errorSyncTimer_Elapsed;
            _errorSyncTimer.Enabled = false;
            _errorSyncTimer.Dispose();
            _errorSyncTimer = null;
          }

          if (_autoSyncTimer != null)
          {
            _autoSyncTimer.Elapsed -= AutoSyncTimerOnElapsed;
            _autoSyncTimer.Enabled = false;
            _autoSyncTimer.Dispose();
            _autoSyncTimer = null;
          }

          if(_cancellationSync != null)
          {
            // Cancels a push run in progress; its finally sees the field already null.
            _cancellationSync.Cancel();
            _cancellationSync.Dispose();
            _cancellationSync = null;
          }
        }

        _disposedValue = true;
      }
    }

    public void Dispose() => Dispose(true);

    private void StartMainTimer()
    {
      // Created once and reused across start and stop cycles; with AutoReset it fires every two
      // seconds while enabled.
      if (_autoSyncTimer == null)
      {
        _autoSyncTimer = new Timer(_normalSyncIntervalInmsec);
        _autoSyncTimer.AutoReset = true;
        _autoSyncTimer.Elapsed += AutoSyncTimerOnElapsed;
      }

      _autoSyncTimer.Enabled = true;
    }

    private void StopMainTimer()
    {
      if (_autoSyncTimer != null)
        _autoSyncTimer.Enabled = false;
    }

    /// <summary>
    /// Exceptions from SyncNow are caught here because an unhandled exception in an async void
    /// handler is not returned to any caller.
    /// </summary>
    private async void AutoSyncTimerOnElapsed(object sender, ElapsedEventArgs e)
    {
      try
      {
        await SyncNow();
      }
      catch {}
    }

    private void SetErrorSyncTimer(int timeOutInSec)
    {
      // AutoReset is set, but the elapsed handler disables the timer on its first tick, so it acts
      // as a one-shot cooldown.
      _errorSyncTimer = new Timer(TimeSpan.FromSeconds(timeOutInSec).TotalMilliseconds);
      _errorSyncTimer.Enabled = false;
      _errorSyncTimer.AutoReset = true;
      _errorSyncTimer.Elapsed += _errorSyncTimer_Elapsed;
    }

    private bool CanContinueAfterLastError
    {
      get
      {
        // Comparing 1 with 1 reads the value atomically without changing it.
        return Interlocked.CompareExchange(ref _canContinueAfterLastError, 1, 1) == 1;
      }
      set
      {
        if (value)
        {
          // Each branch flips only from the opposite value, so setting the current value again
          // changes nothing.
          Interlocked.CompareExchange(ref _canContinueAfterLastError, 1, 0);
        }
        else
        {
          Interlocked.CompareExchange(ref _canContinueAfterLastError, 0, 1);
        }
      }
    }

    private void _errorSyncTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // When the cooldown ends pushes are allowed again, and the next timer tick can start one.
      StopErrorTimer();
    }

    public void StartErrorTimer()
    {
      // Calling it during a cooldown does not restart the countdown, so the cooldown runs from the
      // first failure.
      if (!_errorSyncTimer.Enabled)
      {
        CanContinueAfterLastError = false;

        _errorSyncTimer.Enabled = true;
      }
    }

    public void StopErrorTimer()
    {
      CanContinueAfterLastError = true;
      _errorSyncTimer.Enabled = false;
    }

    private void UpdatePendingChangesStickyNotes()
    {
      if (_dbStickyNoteManager == null)
        return;

      foreach (var snInfo in _dbStickyNoteManager.GetPendingChangesItems().Where(x => !string.IsNullOrEmpty(x.NoteID)))
      {
        // Adds with flag true only when the local ID is not already queued; an entry queued for
        // upload keeps its flag.
        _SNToUpdate.GetOrAdd(snInfo.ID, (snInfo, true));
      }
    }

    public Task SyncNow()
    {
      // During the cooldown this returns a completed task without pushing or touching the queue.
      if (!CanContinueAfterLastError)
        return Task.CompletedTask;

      // Created cold so it only starts if this call wins the slot; it runs SyncNowImpl blocking on
      // a pool thread.
      var task = new Task(() => SyncNowImpl().GetAwaiter().GetResult()); // wrap

      var (captured, capturedTask) = CaptureIsSyncingWithTask(task);
      // start the async work only if "we" became the syncing task, so that
      // in scenarios where this is called concurrently, never more than one running task is spawned
      if (captured)
      {
         task.Start(TaskScheduler.Default);
      }

      return capturedTask;
    }

    /// <summary>
    /// Requires a push task in the slot and a run that has set _isSyncStarted.
    /// </summary>
    public bool IsSyncing => _syncTask != Task.CompletedTask && _isSyncStarted;

    private (bool Captured, Task Task) CaptureIsSyncingWithTask(Task syncTask)
    {
      // Installs the new task only when the slot holds the sentinel; a losing caller gets the task
      // already running, so concurrent callers await the same run.
      var original = Interlocked.CompareExchange(ref _syncTask, syncTask, Task.CompletedTask);
      var captured = original == Task.CompletedTask;
      return (captured, captured ? syncTask : original);
    }

    private bool ReleaseIsSyncing()
    {
      // Resets the slot to the sentinel and reports whether a task was there.
      var original = Interlocked.Exchange(ref _syncTask, Task.CompletedTask);
      return original != Task.CompletedTask;
    }

    private async Task SyncNowImpl()
    {
      var prepareNotes = new List<IDbStickyNote>();
      var uploadNotes = new List<IDbStickyNote>();

      try
      {
        // The timer is off during the run so ticks start no further attempts; finally turns it
        // back on only if syncing is still started.
        if (_autoSyncTimer != null)
          _autoSyncTimer.Enabled = false;

        _syncFinishedTaskSrc = new TaskCompletionSource<bool>();

        lock (_lockSNToUpdate)
        {
          if (_SNToUpdate.Any())
          {
            // The queue is split by flag and then cleared under the lock; notes queued after this
            // wait for the next run.
            var listToProcess = _SNToUpdate.Where(x => x.Value.Item2).Select(x => x.Value.Item1).ToList();
            prepareNotes = listToProcess ?? new List<IDbStickyNote>();
            uploadNotes = _SNToUpdate.Where(x => !x.Value.Item2).Select(x => x.Value.Item1).ToList() ?? new List<IDbStickyNote>();
          }

          _SNToUpdate.Clear();
        }

        _isSyncStarted = true;
        _cancellationSync = new CancellationTokenSource();
        if (prepareNotes.Any())
        {
          var list = new List<StickyNoteUpdateManyItemsRequest>();

          foreach (var x in prepareNotes)
          {
            // Entries whose pending changes were cleared meanwhile, or that lack a note ID, add
            // nothing to the request.
            if (x.PendingChanges != StickyNoteChangesType.None && !string.IsNullOrEmpty(x.NoteID))
            {
              var personName = (string)null;
              var personOmniID = x.PersonID;
              if (personOmniID.HasValue)
              {
               // The person name is looked up only for positive IDs, cast to int for the person
               // manager.
               if (personOmniID.Value > 0)
                  personName = _dbPersonManager?.Get((int)personOmniID.Value)?.FullName;
              }

              var stickyNote = new StickyNoteUpdateManyItemsRequest(x.NoteID, null, personName, StickyNoteUpdateManyItemsRequest.StatusEnum.Notinformed, false, false, false);
              stickyNote.IsDeletedByAuthor = null; // for this we don't support delete via UI
              // Each optional field starts null and is set only when its pending flag is present,
              // so a request carries just the changed flags.
              stickyNote.Liked = null;
              if ((x.PendingChanges & StickyNoteChangesType.IsLiked) == StickyNoteChangesType.IsLiked)
                stickyNote.Liked = x.IsLiked;
              stickyNote.IsDeleted = null;
              if ((x.PendingChanges & StickyNoteChangesType.Deleted) == StickyNoteChangesType.Deleted)
                stickyNote.IsDeleted = x.IsDeleted;
              stickyNote.Status = null;
              if ((x.PendingChanges & StickyNoteChangesType.Read) == StickyNoteChangesType.Read)
              {
                // Read status is sent only when the note is also processed as deleted locally.
                if (x.ProcessingStatus == ProcessingStatus.Deleted)
                  stickyNote.Status = StickyNoteUpdateManyItemsRequest.StatusEnum.Read;
              }

              list.Add(stickyNote);
            }
          }

          if (list.Any())
          {
            var request = new StickyNoteUpdatedNotesRequest(_documentId, list);
            var result = await _snApi.UpdateStickyNotesAsync(_documentId, request, _cancellationSync.Token);

            // IDs the server reports as not updated keep their pending flags. All other prepared
            // notes, including ones left out of the request, are reset and saved, and a null
            // result counts as no failures.
            var failed = result?.NotUpdatedNoteIds?.Select(x => x.NoteId).ToHashSet() ?? new HashSet<string>();

            foreach (var x in prepareNotes)
            {
              if (!failed.Contains(x.NoteID))
              {
                x.ResetPendingChanges();
                x.SaveWithoutTimeStamp();
              }
            }
          }
        }

        if (uploadNotes.Any())
        {
          var notesToUploadQueue = new Queue<StickyNoteItem>();
          foreach (var x in uploadNotes)
          {
            // Upload needs both a note ID and a person ID; other notes are left out of this run.
            if (!string.IsNullOrEmpty(x.NoteID))
            {
              if (x.PersonID != null)
              {
                MyFamily.Shared.Interfaces.IPersonName personName;
                var namePart = x.PersonName;
                try
                {
                  personName = _nameAuthority.ParseName(namePart);
                }
                catch (System.Exception)
                { 
                  // A parse failure falls back to a placeholder name, so the upload still carries
                  // name parts.
                  personName = _nameAuthority.ParseName("noname"); // temorary value
                }

                var stickyNote = new StickyNoteItem(id: x.NoteID,
                                                    personId: x.PersonID.Value,
                                                    note: x.Text,
                                                    created: x.CreateDate,
                                                    modified: x.UpdateDate,
                                                    email: x.CreatorEmail,
                                                    alias: x.CreatorAlias,
                                                    authorId: x.AuthorID,
                                                    nameSuffix: personName.NameSuffix,
                                                    familyName: personName.FamilyName,
                                                    givenName: personName.GivenName,
                                                    authorPersonId: x.AuthorPersonID,
                                                    status: x.ProcessingStatus == ProcessingStatus.Active ? StickyNoteItem.StatusEnum.Notinformed : StickyNoteItem.StatusEnum.Read,
                                                    liked: x.IsLiked,
                                                    isDeleted: x.IsDeleted,
                                                    isDeletedByAuthor: false);

                notesToUploadQueue.Enqueue(stickyNote);
              }
            }
          }

          if (notesToUploadQueue.Any())
          {
            do
            {
              var photoItems = new List<StickyNoteItem>();
              // For example, 60 queued notes are uploaded as batches of 25, 25 and 10.
              for (int i = 0; i < 25; i++) // max responce on server is 25
              {
                if (!notesToUploadQueue.Any())
                  break;

                var reportData = notesToUploadQueue.Dequeue();
                if (reportData == null)
                  break;

                photoItems.Add(reportData);
              }

              if (photoItems.Any())
              {
                await _snApi.UploadStickyNotesAsync(_documentId, new StickyNoteUploadNotesRequest(_documentId, photoItems), _cancellationSync.Token);
              }
            } while (notesToUploadQueue.Any());
          }
        }
      }
      catch (OperationCanceledException)
      {
        // Cancellation from Cancel or Dispose re-queues the snapshot without starting the
        // cooldown.
        AddToPending();
      }
      catch (Exception ex) when (ex.Contains<System.Net.Sockets.SocketException>())
      {
        // Network failures and all other errors both start the five-minute cooldown and re-queue
        // the snapshot.
        StartErrorTimer();
        AddToPending();
      }
      catch (Exception)
      {
        StartErrorTimer();
        AddToPending();
      }
      finally
      {
        if (_syncFinishedTaskSrc?.Task?.IsCompleted == false)
        {
          // Releases any caller awaiting Cancel.
          _syncFinishedTaskSrc?.SetResult(true);
        }

        // The field is cleared atomically before disposal, so later Cancel calls find null.
        Interlocked.Exchange(ref _cancellationSync, null)?.Dispose();

        if (_autoSyncTimer != null)
          _autoSyncTimer.Enabled = _isStarted;

        // The slot is freed last, so the next SyncNow can start a new run.
        ReleaseIsSyncing();
      }

      void AddToPending()
      {
        // TryAdd leaves any entry queued during the run in place, so the newer entry wins over the
        // re-queued one.
        if (prepareNotes?.Any() == true)
        {
          foreach (var item in prepareNotes)
          {
            _SNToUpdate.TryAdd(item.ID, (item, true));
          }
        }

        if (uploadNotes?.Any() == true)
        {
          foreach (var item in uploadNotes)
          {
            _SNToUpdate.TryAdd(item.ID, (item, false));
          }
        }
      }
    }

    public Task Cancel()
    {
      // Cancels the current run, if any. The returned task completes when the latest run's
      // completion source completes; before any run it completes at once.
      _cancellationSync?.Cancel();

      return new TaskFactory().StartNew(async () =>
      {
        if (_syncFinishedTaskSrc != null)
          await _syncFinishedTaskSrc.Task;
      }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
    }
  }
}
