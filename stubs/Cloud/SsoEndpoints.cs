// Stand-in for the cloud servers: the /sso/ endpoints, a plain sign-in service. Users and their
// tokens live in CloudState; the forms, JSON fields and answers are those the SSO client sends and
// reads (src/SSO/Api). Errors answer {"code": ..., "error": ...}, the client's SSO Error model.
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    public static class SsoEndpoints
    {
        public static void Map(RouteGroupBuilder group, CloudState state)
        {
            // JSON SignupRequest -> UserProfile
            group.MapPost("signup", async (HttpRequest request) =>
            {
                var body = await ReadJson(request);
                var email = (string)body?["username"];
                var password = (string)body?["password"];
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                    return Error(400, "REQUIRED", "username and password are required");
                if ((string)body["passwordReenter"] != password)
                    return Error(400, "WRONG_PASSWORD", "The passwords do not match");
                var user = new CloudUser
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Email = email,
                    Password = password,
                    FirstName = (string)body["firstName"],
                    LastName = (string)body["lastName"],
                };
                if (!state.Users.TryAdd(email, user))
                    return Error(400, "ALREADY_EXISTS", "A user with this e-mail already exists");
                return Profile(user);
            });

            // form email, password, uniqueMachineDescription, uniqueMachineId -> UserProfile
            group.MapPost("login", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var user = SignIn(state, form["email"], form["password"]);
                return user == null ? WrongCredentials() : Profile(user);
            });

            // form grant_type (password: username, password; refresh_token: refresh_token), scope,
            // client_id, client_secret -> Oauth2Response
            group.MapPost("oauth/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                CloudUser user;
                switch ((string)form["grant_type"])
                {
                    case "password":
                        user = SignIn(state, form["username"], form["password"]);
                        if (user == null)
                            return WrongCredentials();
                        break;
                    case "refresh_token":
                        user = state.TakeRefreshToken(form["refresh_token"]);
                        if (user == null)
                            return Error(400, "INVALID_GRANT", "The refresh token is not valid");
                        break;
                    default:
                        return Error(400, "INVALID_GRANT", "Unsupported grant type");
                }
                var (accessToken, refreshToken) = state.IssueTokens(user);
                return Results.Json(new JsonObject
                {
                    ["access_token"] = accessToken,
                    ["refresh_token"] = refreshToken,
                    ["token_type"] = "Bearer",
                });
            });

            // bearer -> UserProfile
            group.MapGet("me", (HttpRequest request) =>
            {
                var user = state.Authorize(request);
                return user == null ? Unauthorized() : Profile(user);
            });

            // ends the session of the bearer, if the request carries one
            group.MapPost("logout", (HttpRequest request) =>
            {
                var user = state.Authorize(request);
                if (user != null)
                    state.RevokeTokens(user);
                return Results.Ok();
            });

            // bearer, JSON ChangePasswordRequest; a 400 answers a JSON string
            group.MapPost("password/change", async (HttpRequest request) =>
            {
                var user = state.Authorize(request);
                if (user == null)
                    return Unauthorized();
                var body = await ReadJson(request);
                if ((string)body?["oldPassword"] != user.Password)
                    return Results.Json("The old password is wrong", statusCode: 400);
                var newPassword = (string)body["newPassword"];
                if (string.IsNullOrEmpty(newPassword) || (string)body["verify"] != newPassword)
                    return Results.Json("The new password and its repetition differ", statusCode: 400);
                user.Password = newPassword;
                return Results.Ok();
            });

            // JSON RestorePasswordRequest; an unknown e-mail answers 404 with a JSON string
            group.MapPost("password/restore", async (HttpRequest request) =>
            {
                var body = await ReadJson(request);
                var email = (string)body?["email"];
                if (email == null || !state.Users.ContainsKey(email))
                    return Results.Json("No user with this e-mail", statusCode: 404);
                return Results.Ok();
            });

            // JSON GetVerifyUserRequest -> GetVerifyUserResponse; the billing stand-in: unpaid
            // and expired unless a test's own call made the user paid
            group.MapPost("subscription/verify-ftm", async (HttpRequest request) =>
            {
                var body = await ReadJson(request);
                var email = (string)body?["email"];
                var user = email != null && state.Users.TryGetValue(email, out var found) ? found : null;
                return Results.Json(new JsonObject
                {
                    ["isEligible"] = user != null,
                    ["isCreated"] = user != null,
                    ["isPaidSubscription"] = user?.Paid == true,
                    ["isSubscriptionExpired"] = user?.Paid != true,
                });
            });
        }

        private static CloudUser SignIn(CloudState state, string email, string password)
        {
            return email != null && state.Users.TryGetValue(email, out var user) && user.Password == password ? user : null;
        }

        private static async Task<JsonNode> ReadJson(HttpRequest request)
        {
            try
            {
                return await JsonNode.ParseAsync(request.Body);
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        private static IResult Profile(CloudUser user) => Results.Json(new JsonObject { ["id"] = user.Id, ["email"] = user.Email });

        private static IResult WrongCredentials() => Error(400, "WRONG_EMAIL_OR_PASSWORD", "Wrong e-mail or password");

        private static IResult Unauthorized() => Error(401, "UNAUTHORIZED", "The access token is missing or not valid");

        private static IResult Error(int status, string code, string text) =>
            Results.Json(new JsonObject { ["code"] = code, ["error"] = text }, statusCode: status);
    }
}
