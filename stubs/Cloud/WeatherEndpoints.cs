// Stand-in for the cloud servers: the /weather/ endpoints (the historical weather service). Each
// requested fact gets a story made from that fact's own date and place; a fact without a date or
// a place cannot be answered and gets the Failed status.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    public static class WeatherEndpoints
    {
        private static JsonObject Answer(JsonObject fact, CultureInfo culture)
        {
            var place = (string)fact["placeName"];
            var latitude = (string)fact["latitude"];
            var longitude = (string)fact["longitude"];
            var hasCoordinates = !string.IsNullOrEmpty(latitude) && !string.IsNullOrEmpty(longitude);
            string message;
            var status = "Failed";
            if (string.IsNullOrEmpty(place) && !hasCoordinates)
                message = "No place given";
            else if (!DateTime.TryParseExact((string)fact["date"], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                message = "No exact date given";
            else
            {
                var where = string.IsNullOrEmpty(place) ? "" : place;
                if (hasCoordinates)
                    where += (where.Length > 0 ? " " : "") + "(" + latitude + ", " + longitude + ")";
                message = "The weather on " + date.ToString("D", culture) + " at " + where + " for fact type " + fact["factTypeId"];
                status = "Success";
            }
            return new JsonObject { ["rid"] = (string)fact["rid"], ["status"] = status, ["message"] = message };
        }

        public static void Map(RouteGroupBuilder group, CloudState state)
        {
            group.MapPost("/smart-stories", async (HttpRequest request) =>
            {
                if (state.Authorize(request) == null) return Results.Unauthorized();
                var body = await JsonNode.ParseAsync(request.Body) as JsonObject;
                if (!(body?["list"] is JsonArray list))
                    return Results.Json(new JsonObject { ["code"] = "REQUIRED", ["error"] = "list is required" }, statusCode: 400);
                CultureInfo culture;
                try { culture = CultureInfo.GetCultureInfo((string)body["culture"] ?? ""); }
                catch (CultureNotFoundException) { culture = CultureInfo.InvariantCulture; }
                var answers = list.OfType<JsonObject>().Select(fact => (JsonNode)Answer(fact, culture)).ToArray();
                return Results.Json(new JsonObject { ["list"] = new JsonArray(answers) });
            });
        }
    }
}
