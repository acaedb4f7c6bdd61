// Stand-in for the cloud servers: the /api/ endpoints (the tree cloud). The account answers are
// computed from what is stored for the user; the subscription answers are a billing stand-in:
// every user is unpaid and expired unless a test's own in-process call made it paid.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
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

        public static void Map(RouteGroupBuilder group, CloudState state)
        {
            var api = state.Api();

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

            group.MapGet("documents", (HttpRequest request) => Authorized(state, request, user =>
                Json(new { documents = api.DocumentsOf(user).Select(ToDocumentGetResponse).ToList() })));

            group.MapGet("documents/cancreate", (HttpRequest request) => Authorized(state, request, user =>
            {
                if (api.DocumentsOf(user).Count() >= api.MaxDocumentsPerUser)
                    return Error(400, "BETA_DOCUMENTS_AMOUNT_EXCEEDED", "Documents amount exceeded");

                long.TryParse(request.Query["documentSize"], out var documentSize);
                long.TryParse(request.Query["mediaSize"], out var mediaSize);
                var usedKb = api.DocumentsOf(user).Sum(d => ToKb(d.DbSize) + ToKb(d.MediaSize));
                if (usedKb + ToKb(documentSize) + ToKb(mediaSize) > api.QuotaKbOf(user))
                    return Error(400, "SIZE_LIMIT_EXCEEDED", "Size limit exceeded");

                return Results.Ok();
            }));

            group.MapGet("documents/{syncId}", (HttpRequest request, string syncId) => Authorized(state, request, user =>
            {
                var document = api.DocumentOf(user, syncId);
                return document == null ? Error(404, "NOT_FOUND", "Document not found") : Json(ToDocumentGetResponse(document));
            }));
        }

        /// <summary>Answers 401 unless the request carries the bearer token of a signed-in user.</summary>
        private static IResult Authorized(CloudState state, HttpRequest request, Func<CloudUser, IResult> answer)
        {
            var user = state.Authorize(request);
            return user == null ? Error(401, "NO_AUTHORIZATION", "Not authorized") : answer(user);
        }

        private static IResult Json(object value) => Results.Json(value, JsonOptions);

        /// <summary>An error answer in the client's Error model.</summary>
        private static IResult Error(int status, string code, string message) =>
            Results.Json(new { code, error = message }, JsonOptions, statusCode: status);

        private static int ToKb(long bytes) => (int)((bytes + 1023) / 1024);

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
                    isGuestAccount = false,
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
                isGuestAccount = false,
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
