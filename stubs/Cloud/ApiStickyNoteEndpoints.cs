// Stand-in for the cloud servers: the /api/ endpoints of a cloud tree's sticky notes, kept per document
// in the client's StickyNoteItem form and announced on tv/sticky_note/{doc} when they change. Sticky notes
// are part of the subscription: an expired (unpaid) user is answered SUBSCRIPTION_EXPIRED.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static CloudStandIn.ApiEndpoints;

namespace CloudStandIn
{
    /// <summary>
    /// Serves the sticky notes of one document. Every route goes through Notes: Authorized supplies
    /// the user, DocumentOf finds that user's document by syncId, an unpaid user gets 402, and the
    /// answer is built under the document's SyncRoot lock. Notes are stored in document.StickyNotes
    /// as JSON objects keyed by noteId. List and get send copies made by Shown, which drops the
    /// name fields unless extended=true. Update sets only the listed fields on notes that exist,
    /// stamps modified and reports unknown ids. Upload replaces whole notes, at most 25 of them.
    /// Both announce the changed ids through PublishStickyNotes.
    /// </summary>
    public static class ApiStickyNoteEndpoints
    {
        /// <summary>The most notes one upload may carry.</summary>
        private const int MaxNotesPerUpload = 25;

        /// <summary>The person's name fields, sent only with ?extended=true.</summary>
        private static readonly string[] ExtendedFields = { "givenName", "familyName", "nameSuffix" };

        public static void Map(RouteGroupBuilder group, CloudState state)
        {
            var api = state.Api();

            // ?includeOnlyPersonal&excludeDeletedByAuthor&extended -> StickyNoteGetListResponse {notes}
            group.MapGet("documents/{syncId}/sticky-notes", (HttpRequest request, string syncId) => Notes(state, request, syncId, (user, document) =>
            {
                var notes = document.StickyNotes.Values.AsEnumerable();
                if (request.Query["includeOnlyPersonal"] == "true")
                    notes = notes.Where(n => string.Equals((string)n["email"], user.Email, StringComparison.OrdinalIgnoreCase));
                if (request.Query["excludeDeletedByAuthor"] == "true")
                    notes = notes.Where(n => n["isDeletedByAuthor"]?.GetValue<bool>() != true);
                var extended = request.Query["extended"] == "true";
                return JsonText(new JsonObject { ["notes"] = new JsonArray(notes.OrderBy(n => (string)n["created"]).Select(n => (JsonNode)Shown(n, extended)).ToArray()) });
            }));

            // ?extended -> StickyNoteItem
            group.MapGet("documents/{syncId}/sticky-notes/{noteId}", (HttpRequest request, string syncId, string noteId) => Notes(state, request, syncId, (user, document) =>
                document.StickyNotes.TryGetValue(noteId, out var note)
                    ? JsonText(Shown(note, request.Query["extended"] == "true"))
                    : Error(404, "STICKY_NOTE_NOT_FOUND", "Sticky note not found")));

            // StickyNoteUpdatedNotesRequest {notes: [{noteId, note, status, liked, isDeleted, isDeletedByAuthor}]}:
            // the fields given are set. -> StickyNotesUpdateResponse {notUpdatedNoteIds: [{noteId}]}
            group.MapPut("documents/{syncId}/sticky-notes/update", async (HttpRequest request, string syncId) =>
            {
                var body = await ReadJson(request);
                return Notes(state, request, syncId, (user, document) =>
                {
                    var updated = new List<string>();
                    var notUpdated = new JsonArray();
                    foreach (var item in body?["notes"] as JsonArray ?? new JsonArray())
                    {
                        var noteId = (string)item?["noteId"];
                        if (noteId == null || !document.StickyNotes.TryGetValue(noteId, out var note))
                        {
                            notUpdated.Add(new JsonObject { ["noteId"] = noteId });
                            continue;
                        }
                        foreach (var field in new[] { "note", "status", "liked", "isDeleted", "isDeletedByAuthor" })
                            if (item[field] != null)
                                note[field] = item[field].DeepClone();
                        note["modified"] = DateTime.UtcNow.ToString("o");
                        updated.Add(noteId);
                    }
                    api.PublishStickyNotes(syncId, "updated", updated.ToArray());
                    return JsonText(new JsonObject { ["notUpdatedNoteIds"] = notUpdated });
                });
            });

            // StickyNoteUploadNotesRequest {notes: [StickyNoteItem]}: whole notes, stored by their noteId.
            group.MapPost("documents/{syncId}/sticky-notes/upload", async (HttpRequest request, string syncId) =>
            {
                var body = await ReadJson(request);
                return Notes(state, request, syncId, (user, document) =>
                {
                    var notes = (body?["notes"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
                    if (notes.Count > MaxNotesPerUpload)
                        return Error(400, "MAX_COUNT_LIMIT_OF_NOTES", $"At most {MaxNotesPerUpload} notes at a time");
                    if (notes.Any(n => string.IsNullOrEmpty((string)n["noteId"])))
                        return Error(400, "REQUIRED", "noteId is required");
                    var created = new List<string>();
                    var updated = new List<string>();
                    foreach (var note in notes)
                    {
                        var noteId = (string)note["noteId"];
                        (document.StickyNotes.ContainsKey(noteId) ? updated : created).Add(noteId);
                        document.StickyNotes[noteId] = (JsonObject)note.DeepClone();
                    }
                    api.PublishStickyNotes(syncId, "created", created.ToArray());
                    api.PublishStickyNotes(syncId, "updated", updated.ToArray());
                    return JsonText(new JsonObject { ["notes"] = new JsonArray(notes.Select(n => (JsonNode)(string)n["noteId"]).ToArray()) });
                });
            });
        }

        /// <summary>Answers for the signed-in owner's document while the user's subscription runs.</summary>
        private static IResult Notes(CloudState state, HttpRequest request, string syncId, Func<CloudUser, ApiDocument, IResult> answer) =>
            Authorized(state, request, user =>
            {
                var document = state.Api().DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                if (!user.Paid)
                    return Error(402, "SUBSCRIPTION_EXPIRED", "The subscription has expired");
                lock (document.SyncRoot)
                    return answer(user, document);
            });

        /// <summary>A copy of the note as it is sent: without the person's name fields unless extended.</summary>
        private static JsonObject Shown(JsonObject note, bool extended)
        {
            var copy = (JsonObject)note.DeepClone();
            if (!extended)
                foreach (var field in ExtendedFields)
                    copy.Remove(field);
            return copy;
        }
    }
}
