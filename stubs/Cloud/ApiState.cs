// Stand-in for the cloud servers: the tree cloud's state (/api/), kept in memory: the documents with
// what is stored for each (tables, jobs, media, sticky notes, sharing) and each user's storage quota.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;

namespace CloudStandIn
{
    /// <summary>A job opened on a document (POST jobs).</summary>
    public class ApiJob
    {
        public string Id { get; set; }
        /// <summary>The lock the job was asked for: exclusive, readonly, media or sync.</summary>
        public string Lock { get; set; }
        /// <summary>inprogress, applying, completed or error, as jobs/{id}/status answers it.</summary>
        public string Status { get; set; } = "inprogress";
    }

    /// <summary>One cloud tree and everything stored for it.</summary>
    public class ApiDocument
    {
        public ApiDocument(string syncId, string ownerEmail, string name)
        {
            SyncId = syncId;
            OwnerEmail = ownerEmail;
            Name = name;
            CreateDate = ModifyDate = DateTime.UtcNow;
        }

        public string SyncId { get; }
        public string OwnerEmail { get; }
        public string Name { get; set; }
        public long AncestryTreeId { get; set; }
        public DateTime CreateDate { get; }
        public DateTime ModifyDate { get; set; }
        /// <summary>Set once the tree's first full upload has been committed.</summary>
        public bool DatabaseUploaded { get; set; }

        /// <summary>Table name to its rows, each row the JSON object as uploaded.</summary>
        public ConcurrentDictionary<string, List<string>> Tables { get; } = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Jobs by id.</summary>
        public ConcurrentDictionary<string, ApiJob> Jobs { get; } = new ConcurrentDictionary<string, ApiJob>();
        /// <summary>Media bytes by (media type id, media id).</summary>
        public ConcurrentDictionary<(int TypeId, long MediaId), byte[]> Media { get; } = new ConcurrentDictionary<(int TypeId, long MediaId), byte[]>();
        /// <summary>Sticky notes by note id, in the JSON form the client sends and reads.</summary>
        public ConcurrentDictionary<string, JsonObject> StickyNotes { get; } = new ConcurrentDictionary<string, JsonObject>();
        /// <summary>The viewers the tree is shared with, by email, in the JSON form the client reads.</summary>
        public ConcurrentDictionary<string, JsonObject> Viewers { get; } = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Bytes of the stored table rows.</summary>
        public long DbSize => Tables.Values.Sum(rows => { lock (rows) return rows.Sum(row => (long)Encoding.UTF8.GetByteCount(row)); });

        /// <summary>Bytes of the stored media.</summary>
        public long MediaSize => Media.Values.Sum(bytes => (long)bytes.Length);

        public int PersonsCount => Tables.TryGetValue("Person", out var rows) ? rows.Count : 0;
    }

    public class ApiState
    {
        /// <summary>Storage quota of a user without one of its own, in KB (5 GB).</summary>
        public const int DefaultQuotaKb = 5242880;

        /// <summary>Documents by sync id.</summary>
        public ConcurrentDictionary<string, ApiDocument> Documents { get; } = new ConcurrentDictionary<string, ApiDocument>();

        /// <summary>Storage quota by user email, in KB; a test may set it low.</summary>
        public ConcurrentDictionary<string, int> QuotaKb { get; } = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>How many documents one user may have.</summary>
        public int MaxDocumentsPerUser { get; set; } = 25;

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
            Documents.TryGetValue(syncId, out var d) && string.Equals(d.OwnerEmail, user.Email, StringComparison.OrdinalIgnoreCase) ? d : null;

        public int QuotaKbOf(CloudUser user) => QuotaKb.TryGetValue(user.Email, out var kb) ? kb : DefaultQuotaKb;
    }

    public static class CloudStateApiExtension
    {
        private static readonly ConditionalWeakTable<CloudState, ApiState> _states = new ConditionalWeakTable<CloudState, ApiState>();

        /// <summary>The tree cloud's state that goes with the servers' shared state.</summary>
        public static ApiState Api(this CloudState state) => _states.GetValue(state, _ => new ApiState());
    }
}
