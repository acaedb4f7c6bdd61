// Stand-in for the cloud servers: the tree cloud's state (/api/), kept in memory: the documents with
// what is stored for each (tables, server journal, media, sticky notes, sharing), the jobs that change
// them, each user's storage quota, and the switches and hooks a test sets in-process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudStandIn
{
    /// <summary>Bytes of one media file and whether it was uploaded as service media.</summary>
    public class ApiMedia
    {
        public byte[] Bytes { get; set; }
        public bool? Service { get; set; }
    }

    /// <summary>A job opened on a document (POST jobs) and what was sent in it until its commit.</summary>
    public class ApiJob
    {
        public string Id { get; set; }
        public string SyncId { get; set; }
        public string OwnerEmail { get; set; }
        /// <summary>The lock the job was asked for: exclusive, readonly, media or sync.</summary>
        public string Lock { get; set; }
        /// <summary>The fork the job was opened on; the empty Guid opens a new one (a whole tree is uploaded).</summary>
        public string ForkId { get; set; }
        public bool AllowMedia { get; set; }
        /// <summary>inprogress, applying, completed or error, as jobs/{id}/status answers it.</summary>
        public string Status { get; set; } = "inprogress";
        /// <summary>The reason given with jobs/{id}/cancel (its errorCode), or null.</summary>
        public string CancelReason { get; set; }
        public bool Cancelled { get; set; }
        public string CommitVersion { get; set; }
        public string CommitForkId { get; set; }
        /// <summary>The Error model of a failed commit.</summary>
        public JsonObject CommitError { get; set; }
        public DateTime LastActivity { get; set; } = DateTime.UtcNow;

        /// <summary>Rows uploaded per table (jobs/{id}/upload/table/{t}).</summary>
        public Dictionary<string, List<JsonObject>> Tables { get; } = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Journal records uploaded (jobs/{id}/sync/journal), in order.</summary>
        public List<JsonObject> Journal { get; } = new List<JsonObject>();
        public Dictionary<(int TypeId, long MediaId), ApiMedia> MediaUploads { get; } = new Dictionary<(int TypeId, long MediaId), ApiMedia>();
        public HashSet<(int TypeId, long MediaId)> MediaDeletes { get; } = new HashSet<(int TypeId, long MediaId)>();

        public bool InProgress => Status == "inprogress";
        public bool IsFullUpload => ForkId == Guid.Empty.ToString() || Tables.Count > 0;
        public long PendingMediaBytes => MediaUploads.Values.Sum(m => (long)m.Bytes.Length);
    }

    /// <summary>A log a client sent for a job (jobs/{id}/submitLog).</summary>
    public class ApiJobLog
    {
        public string JobId { get; set; }
        public string SyncId { get; set; }
        public string Message { get; set; }
        public long? SqlError { get; set; }
        public string StackTrace { get; set; }
    }

    /// <summary>One cloud tree and everything stored for it. Its data changes under <see cref="SyncRoot"/>.</summary>
    public class ApiDocument
    {
        public ApiDocument(string syncId, string ownerEmail, string name)
        {
            SyncId = syncId;
            OwnerEmail = ownerEmail;
            Name = name;
            CreateDate = ModifyDate = DateTime.UtcNow;
            ForkId = Guid.NewGuid().ToString();
        }

        public object SyncRoot { get; } = new object();
        public string SyncId { get; }
        public string OwnerEmail { get; }
        public string Name { get; set; }
        public long AncestryTreeId { get; set; }
        public DateTime CreateDate { get; }
        public DateTime ModifyDate { get; set; }
        /// <summary>Set once the tree's first full upload has been committed.</summary>
        public bool DatabaseUploaded { get; set; }
        /// <summary>The version of the stored tree: raised by each commit that changed something.</summary>
        public long Version { get; set; }
        /// <summary>Given at creation and set anew by each committed full upload; sync jobs must name it.</summary>
        public string ForkId { get; set; }

        /// <summary>Table name to its rows, each row the JSON object of column to value as uploaded.</summary>
        public Dictionary<string, List<JsonObject>> Tables { get; } = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The journal records committed, each with the version its commit made.</summary>
        public List<(long Version, JsonObject Record, DateTime Time)> Journal { get; } = new List<(long, JsonObject, DateTime)>();
        /// <summary>Media by (media type id, media id).</summary>
        public ConcurrentDictionary<(int TypeId, long MediaId), ApiMedia> Media { get; } = new ConcurrentDictionary<(int TypeId, long MediaId), ApiMedia>();
        /// <summary>Sticky notes by note id, in the JSON form the client sends and reads (StickyNoteItem).</summary>
        public ConcurrentDictionary<string, JsonObject> StickyNotes { get; } = new ConcurrentDictionary<string, JsonObject>();
        /// <summary>The viewers the tree is shared with, by email, in the JSON form the client reads (ViewerDocumentSharing).</summary>
        public ConcurrentDictionary<string, JsonObject> Viewers { get; } = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Bytes of the stored table rows.</summary>
        public long DbSize
        {
            get { lock (SyncRoot) return Tables.Values.Sum(rows => rows.Sum(row => (long)Encoding.UTF8.GetByteCount(row.ToJsonString()))); }
        }

        /// <summary>Bytes of the stored media.</summary>
        public long MediaSize => Media.Values.Sum(m => (long)m.Bytes.Length);

        public int PersonsCount
        {
            get { lock (SyncRoot) return Tables.TryGetValue("Person", out var rows) ? rows.Count : 0; }
        }

        /// <summary>
        /// Applies a committed job to the stored tree: a full upload replaces the tables by the uploaded ones
        /// (rows in ID order) and opens a new fork; the journal records are then applied in order (an insert
        /// adds or replaces the row of its ID, an update sets the changed columns, a delete removes the row) and
        /// kept as the server journal; uploaded media are stored and deleted ones dropped. The version is raised
        /// when anything changed. Called under <see cref="SyncRoot"/>.
        /// </summary>
        internal void Apply(ApiJob job)
        {
            var changed = false;
            if (job.IsFullUpload)
            {
                Tables.Clear();
                foreach (var table in job.Tables)
                    Tables[table.Key] = table.Value.OrderBy(RowId).ToList();
                ForkId = Guid.NewGuid().ToString();
                DatabaseUploaded = true;
                changed = true;
            }
            var version = Version + 1;
            foreach (var record in job.Journal)
            {
                ApplyRecord(record);
                Journal.Add((version, record, DateTime.UtcNow));
                changed = true;
            }
            foreach (var media in job.MediaDeletes)
                changed |= Media.TryRemove(media, out _);
            foreach (var media in job.MediaUploads)
            {
                Media[media.Key] = media.Value;
                changed = true;
            }
            if (changed)
            {
                Version = version;
                ModifyDate = DateTime.UtcNow;
            }
        }

        private void ApplyRecord(JsonObject record)
        {
            var table = (string)record["table_name"];
            var id = record["id"]?.GetValue<long>();
            var values = record["values_data"] as JsonObject ?? new JsonObject();
            if (!Tables.TryGetValue(table, out var rows))
                Tables[table] = rows = new List<JsonObject>();
            var index = rows.FindIndex(row => RowId(row) == id);
            switch ((string)record["operation_type"])
            {
                case "Insert":
                    var newRow = (JsonObject)values.DeepClone();
                    if (index >= 0) rows[index] = newRow;
                    else rows.Add(newRow);
                    break;
                case "Update":
                    if (index >= 0)
                        foreach (var value in values)
                            rows[index][value.Key] = value.Value?.DeepClone();
                    break;
                case "Delete":
                    if (index >= 0) rows.RemoveAt(index);
                    break;
            }
        }

        private static long? RowId(JsonObject row) =>
            row.TryGetPropertyValue("ID", out var id) && id is JsonValue value && value.TryGetValue<long>(out var number) ? number : (long?)null;
    }

    public class ApiState
    {
        /// <summary>Storage quota of a user without one of its own, in KB (5 GB).</summary>
        public const int DefaultQuotaKb = 5242880;

        private readonly CloudState _cloud;

        public ApiState(CloudState cloud)
        {
            _cloud = cloud;
        }

        /// <summary>Documents by sync id.</summary>
        public ConcurrentDictionary<string, ApiDocument> Documents { get; } = new ConcurrentDictionary<string, ApiDocument>();

        /// <summary>Jobs of every document by job id.</summary>
        public ConcurrentDictionary<string, ApiJob> Jobs { get; } = new ConcurrentDictionary<string, ApiJob>();

        /// <summary>The logs clients sent for their jobs, in arrival order.</summary>
        public ConcurrentQueue<ApiJobLog> JobLogs { get; } = new ConcurrentQueue<ApiJobLog>();

        /// <summary>Storage quota by user email, in KB; a test may set it low.</summary>
        public ConcurrentDictionary<string, int> QuotaKb { get; } = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>How many documents one user may have.</summary>
        public int MaxDocumentsPerUser { get; set; } = 25;

        /// <summary>How many invitations one user may send in one (UTC) day.</summary>
        public int MaxInvitationsPerDay { get; set; } = 20;

        /// <summary>Invitations sent by (user email, UTC day).</summary>
        public ConcurrentDictionary<(string Email, DateTime Day), int> InvitationsSent { get; } = new ConcurrentDictionary<(string Email, DateTime Day), int>();

        /// <summary>A job without a keep-alive or a request for this long no longer holds its lock.</summary>
        public TimeSpan JobIdleTimeout { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>Test-only: documents/cancreate answers SERVER_BUSY while set.</summary>
        public bool ServerBusy { get; set; }

        /// <summary>Test-only: the users (by email) locked by their next of kin.</summary>
        public ConcurrentDictionary<string, bool> LockedByNextOfKin { get; } = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>While set, every /api/ request answers SERVER_MAINTENANCE with this HTTP status.</summary>
        public int? MaintenanceStatus { get; private set; }

        /// <summary>The end of the maintenance announced in the answer's explanation URL.</summary>
        public DateTime MaintenanceCancelTime { get; private set; }

        public ApiDocument AddDocument(string ownerEmail, string syncId, string name)
        {
            var document = new ApiDocument(syncId, ownerEmail, name);
            Documents[syncId] = document;
            return document;
        }

        public IEnumerable<ApiDocument> DocumentsOf(CloudUser user) =>
            Documents.Values.Where(d => string.Equals(d.OwnerEmail, user.Email, StringComparison.OrdinalIgnoreCase)).OrderBy(d => d.CreateDate);

        /// <summary>The user's document, or null when there is none of that id.</summary>
        public ApiDocument DocumentOf(CloudUser user, string syncId) =>
            syncId != null && Documents.TryGetValue(syncId, out var d) && string.Equals(d.OwnerEmail, user.Email, StringComparison.OrdinalIgnoreCase) ? d : null;

        /// <summary>The user's job, or null when there is none of that id (or its document is gone).</summary>
        public ApiJob JobOf(CloudUser user, string jobId) =>
            jobId != null && Jobs.TryGetValue(jobId, out var job) && DocumentOf(user, job.SyncId) != null ? job : null;

        public int QuotaKbOf(CloudUser user) => QuotaKb.TryGetValue(user.Email, out var kb) ? kb : DefaultQuotaKb;

        /// <summary>Bytes stored for the user: tables and media of all the user's documents.</summary>
        public long UsedBytesOf(CloudUser user) => DocumentsOf(user).Sum(d => d.DbSize + d.MediaSize);

        /// <summary>Removes the document with everything stored for it and tells its subscribers.</summary>
        public void DeleteDocument(ApiDocument document)
        {
            Documents.TryRemove(document.SyncId, out _);
            foreach (var job in Jobs.Values.Where(j => j.SyncId == document.SyncId).ToList())
                Jobs.TryRemove(job.Id, out _);
            _cloud.Publish("tv/document/" + document.SyncId, Message("tv:document:updated", new { syncId = document.SyncId }));
        }

        /// <summary>Test-only: sets the user's storage quota (KB), e.g. low to reach SIZE_LIMIT_EXCEEDED.</summary>
        public void SetQuota(string email, int kb) => QuotaKb[email] = kb;

        /// <summary>Test-only: /api/ answers SERVER_MAINTENANCE until the given end (UTC), with the given HTTP status.</summary>
        public void StartMaintenance(DateTime cancelTimeUtc, int status = 503)
        {
            MaintenanceCancelTime = cancelTimeUtc;
            MaintenanceStatus = status;
        }

        /// <summary>Test-only: the maintenance is over.</summary>
        public void EndMaintenance() => MaintenanceStatus = null;

        /// <summary>
        /// Test-only: another device makes a sticky note on the document's person; it is stored and announced
        /// (tv/sticky_note/{doc}). Returns the note's id.
        /// </summary>
        public string AddStickyNote(string syncId, long personId, string text, string authorEmail, string alias = null,
            string givenName = null, string familyName = null)
        {
            var now = DateTime.UtcNow.ToString("o");
            var noteId = Guid.NewGuid().ToString("N");
            var note = new JsonObject
            {
                ["noteId"] = noteId, ["personId"] = personId, ["note"] = text, ["created"] = now, ["modified"] = now,
                ["email"] = authorEmail, ["alias"] = alias ?? authorEmail, ["authorId"] = _cloud.Users.TryGetValue(authorEmail, out var author) ? author.Id : null,
                ["givenName"] = givenName, ["familyName"] = familyName, ["status"] = "notinformed", ["liked"] = false, ["isDeleted"] = false, ["isDeletedByAuthor"] = false,
            };
            Documents[syncId].StickyNotes[noteId] = note;
            PublishStickyNotes(syncId, "created", noteId);
            return noteId;
        }

        /// <summary>Test-only: another device deletes a sticky note; it is removed and the deletion announced.</summary>
        public void DeleteStickyNote(string syncId, string noteId)
        {
            Documents[syncId].StickyNotes.TryRemove(noteId, out _);
            PublishStickyNotes(syncId, "deleted", noteId);
        }

        internal void PublishStickyNotes(string syncId, string eventName, params string[] noteIds)
        {
            if (noteIds.Length > 0)
                _cloud.Publish("tv/sticky_note/" + syncId, Message("tv:sticky_note:" + eventName, new { notes = noteIds }));
        }

        internal void PublishSharingChanged(string syncId) =>
            _cloud.Publish("tv/document/" + syncId, Message("tv:document:sharing_info_updated", new { syncId }));

        /// <summary>Test-only: the user's profile is deleted: the user and its tokens are gone and the deletion announced (sso/{id}/profile).</summary>
        public void DeleteProfile(string email)
        {
            if (!_cloud.Users.TryRemove(email, out var user))
                return;
            _cloud.RevokeTokens(user);
            _cloud.Publish($"sso/{user.Id}/profile", Message("sso:profile:deleted", new { id = user.Id }));
        }

        /// <summary>A notification in the form the clients read: {"t":"svc:feature:event","p":payload}.</summary>
        internal static string Message(string type, object payload) => JsonSerializer.Serialize(new { t = type, p = payload });
    }

    public static class CloudStateApiExtension
    {
        private static readonly ConditionalWeakTable<CloudState, ApiState> _states = new ConditionalWeakTable<CloudState, ApiState>();

        /// <summary>The tree cloud's state that goes with the servers' shared state.</summary>
        public static ApiState Api(this CloudState state) => _states.GetValue(state, s => new ApiState(s));
    }
}
