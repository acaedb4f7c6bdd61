// Stand-in for the cloud servers: the /api/ endpoints (the tree cloud) of the account, the documents
// and their sharing; the jobs, tables, journal and media are in ApiJobEndpoints.cs, the sticky notes in
// ApiStickyNoteEndpoints.cs. The account answers are computed from what is stored for the user; the
// subscription answers are a billing stand-in: every user is unpaid and expired unless a test's own
// in-process call made it paid. Errors answer the client's Error model ({"code", "error", ...}).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    public static class ApiEndpoints
    {
        /// <summary>Member names are written as given: the client's models name them exactly.</summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        /// <summary>How long a paid subscription runs from the moment it is asked for.</summary>
        private static readonly TimeSpan PaidPeriod = TimeSpan.FromDays(365);

        /// <summary>The invitation mail the client fills in and hands to the user's mail program.</summary>
        private const string MailTemplate = "<html><body><p>{{ownerName}} has shared the family tree \"{{treeName}}\" with you.</p>" +
            "<p><a href=\"{{link}}\">Open the tree</a></p></body></html>";

        public static void Map(RouteGroupBuilder group, CloudState state)
        {
            var api = state.Api();

            group.AddEndpointFilter(async (context, next) =>
            {
                if (api.MaintenanceStatus is int status)
                {
                    var request = context.HttpContext.Request;
                    var url = $"{request.Scheme}://{request.Host}/api/maintenance?cancelTime={Uri.EscapeDataString(api.MaintenanceCancelTime.ToString("o"))}";
                    return Error(status, "SERVER_MAINTENANCE", "The service is under maintenance", url);
                }
                return await next(context);
            });

            ApiJobEndpoints.Map(group, state);
            ApiStickyNoteEndpoints.Map(group, state);

            group.MapGet("users/profile", (HttpRequest request) => Authorized(state, request, user =>
                Json(new { email = user.Email, firstName = user.FirstName, lastName = user.LastName })));

            group.MapGet("users/size", (HttpRequest request) => Authorized(state, request, user =>
            {
                var documents = api.DocumentsOf(user).ToList();
                var dbKb = ToKb(documents.Sum(d => d.DbSize));
                var mediaKb = ToKb(documents.Sum(d => d.MediaSize));
                var quotaKb = api.QuotaKbOf(user);
                var subscription = SubscriptionOf(user);
                return Json(new
                {
                    documentsDBSize = dbKb,
                    documentsMediaSize = mediaKb,
                    maxSizeAvailable = quotaKb,
                    freeSizeAvailable = Math.Max(0, quotaKb - dbKb - mediaKb),
                    totalMediaSize = mediaKb,
                    usedSizeQuota = dbKb + mediaKb,
                    subscription.subscriptionExpire,
                    subscription.subscriptionExpireSec,
                    subscription.serverTime,
                    subscription.subscriptionExpireDate,
                    subscription.subscriptionProduct
                });
            }));

            group.MapGet("users/subscription", (HttpRequest request) => Authorized(state, request, user => Json(SubscriptionOf(user))));

            group.MapGet("subscription/prices", (HttpRequest request) => Authorized(state, request, user =>
                Json(new { basicPlan = "$39.99", mediaPlan = "$59.99" })));

            // UserCoPilotResponse: the user's figures, counted from what is stored.
            group.MapGet("users/copilot", (HttpRequest request) => Authorized(state, request, user =>
            {
                var documents = api.DocumentsOf(user).ToList();
                return Json(new { documentsCount = documents.Count, personsCount = documents.Sum(d => d.PersonsCount), mediaCount = documents.Sum(d => d.Media.Count) });
            }));

            group.MapGet("users/status", (HttpRequest request) => Authorized(state, request, user =>
                api.LockedByNextOfKin.ContainsKey(user.Email)
                    ? Error(423, "USER_HAS_BEEN_LOCKED_BY_NOK", "The account has been locked by the next of kin")
                    : Json(new { status = "active" })));

            // ListOfSharedDocumentsResponse: the trees others have shared with the user.
            group.MapGet("users/sharing", (HttpRequest request) => Authorized(state, request, user =>
                Json(new
                {
                    documents = api.Documents.Values.Where(d => d.Viewers.ContainsKey(user.Email)).Select(d => new
                    {
                        syncId = d.SyncId,
                        docName = d.Name,
                        ownerEmail = d.OwnerEmail,
                        status = (string)d.Viewers[user.Email]["status"],
                        accepted = (string)d.Viewers[user.Email]["accepted"]
                    }).ToList()
                })));

            group.MapGet("documents", (HttpRequest request) => Authorized(state, request, user =>
                Json(new { documents = api.DocumentsOf(user).Select(ToDocumentGetResponse).ToList() })));

            group.MapGet("documents/cancreate", (HttpRequest request) => Authorized(state, request, user =>
            {
                if (api.ServerBusy)
                    return Error(429, "SERVER_BUSY", "The server is busy, try again later");
                if (api.LockedByNextOfKin.ContainsKey(user.Email))
                    return Error(423, "USER_HAS_BEEN_LOCKED_BY_NOK", "The account has been locked by the next of kin");
                long.TryParse(request.Query["documentSize"], out var documentSize);
                long.TryParse(request.Query["mediaSize"], out var mediaSize);
                return CannotCreate(api, user, documentSize + mediaSize) ?? Results.Ok();
            }));

            // DocumentRequest -> DocumentResponse (the new document)
            group.MapPost("documents", (HttpRequest request) => AuthorizedAsync(state, request, async user =>
            {
                var body = await ReadJson(request) as JsonObject;
                var syncId = (string)body?["syncId"];
                if (string.IsNullOrEmpty(syncId))
                    return Error(400, "REQUIRED", "syncId is required");
                if (api.Documents.ContainsKey(syncId))
                    return Error(400, "ALREADY_EXISTS", "A document with this syncId already exists");
                var documentSize = body["documentSize"]?.GetValue<long>() ?? 0;
                var refusal = CannotCreate(api, user, documentSize);
                if (refusal != null)
                    return refusal;
                var document = api.AddDocument(user.Email, syncId, (string)body["docName"]);
                document.AncestryTreeId = body["ancestryTreeId"]?.GetValue<long>() ?? 0;
                return Json(ToDocumentGetResponse(document));
            }));

            group.MapGet("documents/{syncId}", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                return document == null ? NotFound("Document") : Json(ToDocumentGetResponse(document));
            }));

            // DocumentUpdateRequest -> DocumentGetResponse
            group.MapPut("documents/{syncId}", (HttpRequest request, string syncId) => AuthorizedAsync(state, request, async user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                var body = await ReadJson(request) as JsonObject;
                if (body?["docName"] != null)
                    document.Name = (string)body["docName"];
                if (body?["ancestryTreeId"] != null)
                    document.AncestryTreeId = body["ancestryTreeId"].GetValue<long>();
                document.ModifyDate = DateTime.UtcNow;
                return Json(ToDocumentGetResponse(document));
            }));

            // ?replace&clean_notes_person_ids: the document goes with everything stored for it, so
            // neither leaves anything to keep or to clean.
            group.MapDelete("documents/{syncId}", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                api.DeleteDocument(document);
                return Results.Ok();
            }));

            // PersonIdsToCleanupInStickyNotes: the notes of those persons go with the document's own.
            group.MapPost("documents/specialdelete/{syncId}", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                api.DeleteDocument(document);
                return Results.Ok();
            }));

            group.MapGet("documents/{syncId}/status", (HttpRequest request, string syncId) => Authorized(state, request, user =>
                Json(new { exists = api.DocumentOf(user, syncId) != null })));

            // SyncStatusResponse: the stored version and the last record committed to the journal.
            group.MapGet("documents/{syncId}/sync/status", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                lock (document.SyncRoot)
                {
                    var last = document.Journal.LastOrDefault();
                    return Json(new
                    {
                        Version = document.Version.ToString(),
                        InternalVersion = document.Journal.Count,
                        Time = new DateTimeOffset(last.Record == null ? document.ModifyDate : last.Time).ToUnixTimeMilliseconds(),
                        Type = last.Record == null ? 0 : Array.IndexOf(new[] { "Insert", "Update", "Delete" }, (string)last.Record["operation_type"]) + 1,
                        TableName = (string)last.Record?["table_name"],
                        OID = last.Record?["id"]?.GetValue<long>() ?? 0,
                        ValuesData = last.Record?["values_data"]
                    });
                }
            }));

            group.MapGet("documents/{syncId}/table/{table}/count", (HttpRequest request, string syncId, string table) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                lock (document.SyncRoot)
                    return Json(new { recordsCount = document.Tables.TryGetValue(table, out var rows) ? rows.Count : 0 });
            }));

            // The rows as a JSON array of column-to-value objects, skip and limit applied. Like the rows of a
            // database table, every row has the table's columns in one order (a column a row lacks is null):
            // the client binds the values of each row by the order of the first row's columns.
            group.MapGet("documents/{syncId}/table/{table}", (HttpRequest request, string syncId, string table) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                lock (document.SyncRoot)
                {
                    var rows = document.Tables.TryGetValue(table, out var stored) ? stored : new List<JsonObject>();
                    var columns = rows.SelectMany(row => row.Select(column => column.Key)).Distinct().ToList();
                    var text = Page(rows, request).Select(row =>
                        "{" + string.Join(",", columns.Select(c => JsonSerializer.Serialize(c) + ":" + (row[c]?.ToJsonString() ?? "null"))) + "}");
                    return Results.Text("[" + string.Join(",", text) + "]", "application/json");
                }
            }));

            // The journal records committed after from_version, as a JSON array in the upload's form.
            group.MapGet("documents/{syncId}/sync/journal", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                long.TryParse(request.Query["from_version"], out var fromVersion);
                lock (document.SyncRoot)
                    return JsonArrayText(Page(document.Journal.Where(r => r.Version > fromVersion).Select(r => r.Record), request));
            }));

            MapSharing(group, state, api);
        }

        private static void MapSharing(RouteGroupBuilder group, CloudState state, ApiState api)
        {
            // SharedDocumentsListResponse: the user's trees that are shared, with their viewers.
            group.MapGet("documents/sharing", (HttpRequest request) => Authorized(state, request, user =>
                JsonText(new JsonObject
                {
                    ["documents"] = new JsonArray(api.DocumentsOf(user).Where(d => !d.Viewers.IsEmpty).Select(d => (JsonNode)new JsonObject
                    {
                        ["syncId"] = d.SyncId,
                        ["docName"] = d.Name,
                        ["viewers"] = new JsonArray(d.Viewers.Values.Select(v => v.DeepClone()).ToArray())
                    }).ToArray())
                })));

            // SharingMailTemplateResponse: the template, base64.
            group.MapGet("documents/sharing/mail-template", (HttpRequest request) => Authorized(state, request, user =>
                Json(new { template = Convert.ToBase64String(Encoding.UTF8.GetBytes(MailTemplate)) })));

            // SharedDocumentInfoResponse: the tree's viewers; none is answered SHARING_LIST_EMPTY.
            group.MapGet("documents/sharing/{syncId}", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                if (document.Viewers.IsEmpty)
                    return Error(404, "SHARING_LIST_EMPTY", "The document is not shared");
                return JsonText(new JsonObject { ["viewers"] = new JsonArray(document.Viewers.Values.Select(v => v.DeepClone()).ToArray()) });
            }));

            // DocumentShareRequest: the emails and the invitations' emails become viewers (invited), within
            // the user's daily invitation count.
            group.MapPost("documents/sharing/{syncId}", (HttpRequest request, string syncId) => AuthorizedAsync(state, request, async user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                var body = await ReadJson(request) as JsonObject;
                var emails = (body?["emails"] as JsonArray ?? new JsonArray()).Select(e => (string)e)
                    .Concat((body?["invitations"] as JsonArray ?? new JsonArray()).Select(i => (string)i?["email"]))
                    .Where(e => !string.IsNullOrWhiteSpace(e)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (emails.Count == 0)
                    return Error(400, "REQUIRED", "No email to share with");
                if (emails.Any(e => string.Equals(e, user.Email, StringComparison.OrdinalIgnoreCase)
                    || (document.Viewers.ContainsKey(e) && !state.Users.ContainsKey(e))))
                    return Error(409, "CONFLICT", "The document belongs to the user or the invited user is already pending");
                var day = DateTime.UtcNow.Date;
                var sent = api.InvitationsSent.GetOrAdd((user.Email, day), 0);
                if (sent + emails.Count > api.MaxInvitationsPerDay)
                    return Error(400, "MAX_COUNT_LIMIT_OF_USER_INVITATION_PER_DAY", "The daily count of invitations is used up");
                api.InvitationsSent[(user.Email, day)] = sent + emails.Count;
                foreach (var email in emails)
                {
                    document.Viewers[email] = new JsonObject
                    {
                        ["email"] = email,
                        ["viewerId"] = state.Users.TryGetValue(email, out var viewer) ? viewer.Id : null,
                        ["status"] = "invited",
                        ["accepted"] = "none"
                    };
                }
                api.PublishSharingChanged(syncId);
                return Results.Ok();
            }));

            // DocumentStopSharingRequest: the viewer of that email is removed.
            group.MapPut("documents/sharing/{syncId}", (HttpRequest request, string syncId) => AuthorizedAsync(state, request, async user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                var email = (string)(await ReadJson(request))?["email"];
                if (email == null || !document.Viewers.TryRemove(email, out _))
                    return NotFound("Viewer");
                api.PublishSharingChanged(syncId);
                return Results.Ok();
            }));

            group.MapGet("documents/sharing/stop/{syncId}", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                document.Viewers.Clear();
                api.PublishSharingChanged(syncId);
                return Results.Ok();
            }));
        }

        /// <summary>Answers 401 unless the request carries the bearer token of a signed-in user.</summary>
        internal static IResult Authorized(CloudState state, HttpRequest request, Func<CloudUser, IResult> answer)
        {
            var user = state.Authorize(request);
            return user == null ? Error(401, "NO_AUTHORIZATION", "Not authorized") : answer(user);
        }

        internal static async Task<IResult> AuthorizedAsync(CloudState state, HttpRequest request, Func<CloudUser, Task<IResult>> answer)
        {
            var user = state.Authorize(request);
            return user == null ? Error(401, "NO_AUTHORIZATION", "Not authorized") : await answer(user);
        }

        internal static IResult Json(object value) => Results.Json(value, JsonOptions);

        internal static IResult JsonText(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

        internal static IResult JsonArrayText(IEnumerable<JsonObject> items) =>
            Results.Text("[" + string.Join(",", items.Select(i => i.ToJsonString())) + "]", "application/json");

        /// <summary>An error answer in the client's Error model.</summary>
        internal static IResult Error(int status, string code, string message, string explanationUrl = null) =>
            Results.Json(new { code, error = message, explanationURL = explanationUrl }, JsonOptions, statusCode: status);

        internal static IResult NotFound(string what) => Error(404, "NOT_FOUND", what + " not found");

        /// <summary>The request body, unzipped when it came with Content-Encoding: gzip.</summary>
        internal static async Task<byte[]> ReadBody(HttpRequest request)
        {
            using (var buffer = new MemoryStream())
            {
                var body = request.Headers.ContentEncoding.ToString().Contains("gzip", StringComparison.OrdinalIgnoreCase)
                    ? new GZipStream(request.Body, CompressionMode.Decompress) : request.Body;
                await body.CopyToAsync(buffer);
                return buffer.ToArray();
            }
        }

        internal static async Task<JsonNode> ReadJson(HttpRequest request)
        {
            var bytes = await ReadBody(request);
            return bytes.Length == 0 ? null : JsonNode.Parse(bytes);
        }

        /// <summary>The items after ?skip, at most ?limit of them.</summary>
        internal static IEnumerable<T> Page<T>(IEnumerable<T> items, HttpRequest request)
        {
            if (int.TryParse(request.Query["skip"], out var skip))
                items = items.Skip(skip);
            if (int.TryParse(request.Query["limit"], out var limit))
                items = items.Take(limit);
            return items.ToList();
        }

        internal static int ToKb(long bytes) => (int)((bytes + 1023) / 1024);

        /// <summary>The answer refusing one more document of that many bytes, or null.</summary>
        private static IResult CannotCreate(ApiState api, CloudUser user, long bytes)
        {
            if (api.DocumentsOf(user).Count() >= api.MaxDocumentsPerUser)
                return Error(400, "BETA_DOCUMENTS_AMOUNT_EXCEEDED", "Documents amount exceeded");
            if (api.UsedBytesOf(user) + bytes > api.QuotaKbOf(user) * 1024L)
                return Error(400, "SIZE_LIMIT_EXCEEDED", "Size limit exceeded");
            return null;
        }

        private static long ToUnixMs(DateTimeOffset time) => time.ToUnixTimeMilliseconds();

        /// <summary>
        /// The billing stand-in: expired (no seconds left, no media) for every user but those a
        /// test made paid.
        /// </summary>
        private static SubscriptionAnswer SubscriptionOf(CloudUser user)
        {
            var now = DateTimeOffset.UtcNow;
            if (!user.Paid)
            {
                return new SubscriptionAnswer
                {
                    subscriptionExpireDate = ToUnixMs(now),
                    isMediaAllowed = false,
                    subscriptionProduct = new { entitlementCode = "EXPIRED_SUB" },
                    subscriptionExpire = 0,
                    isAboutToExpire = false,
                    subscriptionExpireSec = 0,
                    serverTime = ToUnixMs(now),
                    limitToInviteGuests = 0,
                    isGuestAccount = user.Guest,
                    isTrial = false
                };
            }

            var expires = now + PaidPeriod;
            return new SubscriptionAnswer
            {
                subscriptionExpireDate = ToUnixMs(expires),
                isMediaAllowed = true,
                subscriptionProduct = new
                {
                    product = "annual",
                    productTitle = "Annual subscription",
                    paymentPlatform = "classics",
                    isUserEligible = true,
                    autoRenewStatus = true,
                    isSubscriptionCancelled = false,
                    entitlementCode = "ACTIVE_AUTO_REN_ON"
                },
                subscriptionExpire = (int)PaidPeriod.TotalDays,
                isAboutToExpire = false,
                subscriptionExpireSec = (long)PaidPeriod.TotalSeconds,
                serverTime = ToUnixMs(now),
                limitToInviteGuests = 10,
                isGuestAccount = user.Guest,
                isTrial = false
            };
        }

        /// <summary>UserSubscriptionResponse as the client reads it.</summary>
        private class SubscriptionAnswer
        {
            public long subscriptionExpireDate { get; set; }
            public bool isMediaAllowed { get; set; }
            public object subscriptionProduct { get; set; }
            public int subscriptionExpire { get; set; }
            public bool isAboutToExpire { get; set; }
            public long subscriptionExpireSec { get; set; }
            public long serverTime { get; set; }
            public int limitToInviteGuests { get; set; }
            public bool isGuestAccount { get; set; }
            public bool isTrial { get; set; }
        }

        /// <summary>DocumentGetResponse as the client reads it (its members are PascalCase).</summary>
        private static object ToDocumentGetResponse(ApiDocument d) => new
        {
            SyncId = d.SyncId,
            DocName = d.Name,
            AncestryTreeId = d.AncestryTreeId,
            DatabaseAlreadyUploaded = d.DatabaseUploaded,
            PersonsCount = d.PersonsCount,
            MediaCount = d.Media.Count,
            HomePersonSex = "U",
            LastHistory = new object[0],
            IsModified = false,
            CreateDate = d.CreateDate,
            ModifyDate = d.ModifyDate,
            ServerDate = DateTime.UtcNow,
            DBSize = (int)d.DbSize,
            MediaSize = (int)d.MediaSize
        };
    }
}
