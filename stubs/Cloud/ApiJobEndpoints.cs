// Stand-in for the cloud servers: the /api/ endpoints of the jobs that change a cloud tree. A job is
// opened on a document with a lock, receives table rows (gzip JSON arrays), journal records (gzip JSON
// batches) and media bytes, and its commit applies them to the stored tree; the job's status is read
// from its state. The media stored for a document are listed, measured and served back from here too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static CloudStandIn.ApiEndpoints;

namespace CloudStandIn
{
    public static class ApiJobEndpoints
    {
        public static void Map(RouteGroupBuilder group, CloudState state)
        {
            var api = state.Api();

            // JobCreationRequest {syncId, forkId, lock} -> JobCreationResponse {jobId, allowMedia}
            group.MapPost("jobs", (HttpRequest request) => AuthorizedAsync(state, request, async user =>
            {
                var body = await ReadJson(request) as JsonObject;
                var document = api.DocumentOf(user, (string)body?["syncId"]);
                if (document == null)
                    return NotFound("Document");
                var lockKind = (string)body["lock"];
                var forkId = (string)body["forkId"];
                var writes = lockKind == "sync" || lockKind == "exclusive";
                if (lockKind == "sync" && !user.Paid)
                    return Error(402, "SUBSCRIPTION_EXPIRED", "The subscription has expired");
                lock (document.SyncRoot)
                {
                    if ((lockKind == "sync" || lockKind == "media") && !string.IsNullOrEmpty(forkId) && forkId != Guid.Empty.ToString() && forkId != document.ForkId)
                        return Error(400, "BAD_REQUEST", "forkId mismatch");
                    if (writes && api.Jobs.Values.Any(j => j.SyncId == document.SyncId && j.InProgress && (j.Lock == "sync" || j.Lock == "exclusive")
                        && DateTime.UtcNow - j.LastActivity < api.JobIdleTimeout))
                        return Error(422, "DOCUMENT_HAS_JOB_IN_PROGRESS", "Another job holds the document");
                    var job = new ApiJob
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        SyncId = document.SyncId,
                        OwnerEmail = user.Email,
                        Lock = lockKind,
                        ForkId = forkId,
                        AllowMedia = user.Paid
                    };
                    api.Jobs[job.Id] = job;
                    return Json(new { jobId = job.Id, allowMedia = job.AllowMedia });
                }
            }));

            group.MapPost("jobs/{jobId}/upload/table/{table}", (HttpRequest request, string jobId, string table) => AuthorizedAsync(state, request, async user =>
            {
                var rows = JsonSerializer.Deserialize<List<JsonObject>>(await ReadBody(request)) ?? new List<JsonObject>();
                return ChangeJob(api, user, jobId, job =>
                {
                    if (!job.Tables.TryGetValue(table, out var stored))
                        job.Tables[table] = stored = new List<JsonObject>();
                    stored.AddRange(rows);
                    return null;
                });
            }));

            group.MapPost("jobs/{jobId}/sync/journal", (HttpRequest request, string jobId) => AuthorizedAsync(state, request, async user =>
            {
                var records = JsonSerializer.Deserialize<List<JsonObject>>(await ReadBody(request)) ?? new List<JsonObject>();
                return ChangeJob(api, user, jobId, job =>
                {
                    job.Journal.AddRange(records);
                    return null;
                });
            }));

            // ?service: bytes of one media file, stored with the document at the commit.
            group.MapPost("jobs/{jobId}/upload/media/{typeId}/{mediaId}", (HttpRequest request, string jobId, int typeId, long mediaId) => AuthorizedAsync(state, request, async user =>
            {
                var bytes = await ReadBody(request);
                bool? service = bool.TryParse(request.Query["service"], out var flag) ? flag : (bool?)null;
                var usedBytes = api.UsedBytesOf(user);
                return ChangeJob(api, user, jobId, job =>
                {
                    if (service != true && !job.AllowMedia)
                        return Error(400, "MEDIA_UPLOAD_DISABLED", "The job does not allow media");
                    job.MediaUploads.Remove((typeId, mediaId));
                    if (usedBytes + job.PendingMediaBytes + bytes.Length > api.QuotaKbOf(user) * 1024L)
                        return Error(400, "SIZE_LIMIT_EXCEEDED", "Size limit exceeded");
                    job.MediaDeletes.Remove((typeId, mediaId));
                    job.MediaUploads[(typeId, mediaId)] = new ApiMedia { Bytes = bytes, Service = service };
                    return null;
                });
            }));

            group.MapDelete("jobs/{jobId}/media/{typeId}/{mediaId}", (HttpRequest request, string jobId, int typeId, long mediaId) => Authorized(state, request, user =>
                ChangeJob(api, user, jobId, job =>
                {
                    job.MediaUploads.Remove((typeId, mediaId));
                    job.MediaDeletes.Add((typeId, mediaId));
                    return null;
                })));

            // JobChangeStatusResponse {version, forkId}: the job's rows, records and media applied to the tree.
            group.MapPost("jobs/{jobId}/commit", (HttpRequest request, string jobId) => Authorized(state, request, user =>
            {
                var job = api.JobOf(user, jobId);
                if (job == null)
                    return NotFound("Job");
                var document = api.DocumentOf(user, job.SyncId);
                if (document == null)
                    return NotFound("Document");
                var usedBytes = api.UsedBytesOf(user);
                lock (document.SyncRoot)
                {
                    if (!job.InProgress)
                        return Error(400, "BAD_REQUEST", "The job is not in progress");
                    var uploadedBytes = job.Tables.Values.Sum(rows => rows.Sum(row => (long)Encoding.UTF8.GetByteCount(row.ToJsonString())));
                    var bytesAfter = usedBytes - (job.IsFullUpload ? document.DbSize : 0) + uploadedBytes + job.PendingMediaBytes
                        - job.MediaDeletes.Sum(m => document.Media.TryGetValue(m, out var media) ? media.Bytes.Length : 0);
                    if ((job.IsFullUpload || job.MediaUploads.Count > 0) && bytesAfter > api.QuotaKbOf(user) * 1024L)
                    {
                        job.Status = "error";
                        job.CommitError = new JsonObject { ["code"] = "SIZE_LIMIT_EXCEEDED", ["error"] = "Size limit exceeded" };
                        return Error(400, "SIZE_LIMIT_EXCEEDED", "Size limit exceeded");
                    }
                    job.Status = "applying";
                    document.Apply(job);
                    job.CommitVersion = document.Version.ToString();
                    job.CommitForkId = document.ForkId;
                    job.Status = "completed";
                    return Json(new { version = job.CommitVersion, forkId = job.CommitForkId });
                }
            }));

            // JobStatusResponse, read from the job's state.
            group.MapGet("jobs/{jobId}/status", (HttpRequest request, string jobId) => Authorized(state, request, user =>
            {
                var job = api.JobOf(user, jobId);
                if (job == null)
                    return NotFound("Job");
                var status = job.Status;
                return status switch
                {
                    "completed" => Json(new { status, commitVersion = job.CommitVersion, commitForkId = job.CommitForkId, commitResult = new { isSuccess = true } }),
                    "error" => JsonText(new JsonObject { ["status"] = status, ["commitError"] = job.CommitError?.DeepClone(), ["commitResult"] = new JsonObject { ["isSuccess"] = false } }),
                    _ => Json(new { status })
                };
            }));

            // ?errorCode: the reason is kept with the job; a job whose commit failed is cancelled too (its
            // commit error stays), only a committed one is not. -> JobCancelResponse {jobs: [{job_id}]}
            group.MapPost("jobs/{jobId}/cancel", (HttpRequest request, string jobId) => Authorized(state, request, user =>
                ChangeJob(api, user, jobId, job =>
                {
                    job.Status = "error";
                    job.Cancelled = true;
                    job.CancelReason = request.Query["errorCode"];
                    job.CommitError ??= new JsonObject { ["code"] = "BAD_REQUEST", ["error"] = "The job was cancelled: " + job.CancelReason };
                    return Json(new { jobs = new[] { new { job_id = job.Id } } });
                }, readOnlyAllowed: true, failedAllowed: true)));

            group.MapPost("jobs/{jobId}/keep-alive", (HttpRequest request, string jobId) => Authorized(state, request, user =>
                ChangeJob(api, user, jobId, job => null, readOnlyAllowed: true)));

            // JobSubmitLogRequest {message, sqlError, stackTrace}, kept in ApiState.JobLogs.
            group.MapPost("jobs/{jobId}/submitLog", (HttpRequest request, string jobId) => AuthorizedAsync(state, request, async user =>
            {
                var body = await ReadJson(request) as JsonObject;
                api.JobLogs.Enqueue(new ApiJobLog
                {
                    JobId = jobId,
                    SyncId = request.Query["syncId"],
                    Message = (string)body?["message"],
                    SqlError = body?["sqlError"]?.GetValue<long>(),
                    StackTrace = (string)body?["stackTrace"]
                });
                return Results.Ok();
            }));

            group.MapGet("documents/{syncId}/media/{typeId}/{mediaId}", (HttpRequest request, string syncId, int typeId, long mediaId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                if (document == null)
                    return NotFound("Document");
                if (!document.Media.TryGetValue((typeId, mediaId), out var media))
                    return NotFound("Media");
                if (media.Service != true && !user.Paid)
                    return Error(402, "SUBSCRIPTION_MEDIA_NOT_SUPPORTED", "The subscription does not include media");
                return Results.Bytes(media.Bytes, "application/octet-stream");
            }));

            // A JSON array of MedialistResponse {type, id, service}.
            group.MapGet("documents/{syncId}/medialist", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                return document == null ? NotFound("Document")
                    : Json(document.Media.OrderBy(m => m.Key).Select(m => new { type = m.Key.TypeId, id = m.Key.MediaId, service = m.Value.Service }).ToList());
            }));

            group.MapGet("documents/{syncId}/mediasize", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                return document == null ? NotFound("Document") : Json(new { mediaSize = document.MediaSize });
            }));
        }

        /// <summary>
        /// Runs the change on the user's job while it is in progress (or, when allowed, has failed) and, unless
        /// allowed, not read-only, under its document's lock; the change answers null for a plain 200.
        /// </summary>
        private static IResult ChangeJob(ApiState api, CloudUser user, string jobId, Func<ApiJob, IResult> change, bool readOnlyAllowed = false, bool failedAllowed = false)
        {
            var job = api.JobOf(user, jobId);
            var document = job == null ? null : api.DocumentOf(user, job.SyncId);
            if (document == null)
                return NotFound("Job");
            lock (document.SyncRoot)
            {
                if (!job.InProgress && !(failedAllowed && job.Status == "error"))
                    return Error(400, "BAD_REQUEST", "The job is not in progress");
                if (job.Lock == "readonly" && !readOnlyAllowed)
                    return Error(400, "ATTEMTP_TO_WRITE_IN_READ_ONLY_JOB", "The job is read-only");
                job.LastActivity = DateTime.UtcNow;
                return change(job) ?? Results.Ok();
            }
        }
    }
}
