// Stand-in for the cloud servers: the state they share, kept in memory (users, their tokens, the
// billing switch that only a test's own in-process call sets, and the notifications published).
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;

namespace CloudStandIn
{
    public class CloudUser
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>Unpaid unless a test's own call made the user paid.</summary>
        public bool Paid { get; internal set; }
        /// <summary>Test-only: a guest account (one invited to view others' trees), as the subscription answer tells it.</summary>
        public bool Guest { get; set; }
    }

    public class CloudState
    {
        /// <summary>Users by email.</summary>
        public ConcurrentDictionary<string, CloudUser> Users { get; } = new ConcurrentDictionary<string, CloudUser>(StringComparer.OrdinalIgnoreCase);

        private readonly ConcurrentDictionary<string, CloudUser> _accessTokens = new ConcurrentDictionary<string, CloudUser>();
        private readonly ConcurrentDictionary<string, CloudUser> _refreshTokens = new ConcurrentDictionary<string, CloudUser>();

        /// <summary>Raised for each notification (topic, JSON message) the servers publish.</summary>
        public event Action<string, string> Published;

        public void Publish(string topic, string json) => Published?.Invoke(topic, json);

        public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

        public (string accessToken, string refreshToken) IssueTokens(CloudUser user)
        {
            var tokens = (NewToken(), NewToken());
            _accessTokens[tokens.Item1] = user;
            _refreshTokens[tokens.Item2] = user;
            return tokens;
        }

        public CloudUser UserOfAccessToken(string token) => token != null && _accessTokens.TryGetValue(token, out var user) ? user : null;

        /// <summary>Takes the refresh token: each one is good for one refresh.</summary>
        public CloudUser TakeRefreshToken(string token) => token != null && _refreshTokens.TryRemove(token, out var user) ? user : null;

        /// <summary>The user whose access token the request carries as its bearer token, or null.</summary>
        public CloudUser Authorize(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? UserOfAccessToken(header.Substring(7).Trim()) : null;
        }

        /// <summary>Drops every token of the user (sign-out).</summary>
        public void RevokeTokens(CloudUser user)
        {
            foreach (var pair in _accessTokens)
                if (pair.Value == user) _accessTokens.TryRemove(pair.Key, out _);
            foreach (var pair in _refreshTokens)
                if (pair.Value == user) _refreshTokens.TryRemove(pair.Key, out _);
        }

        /// <summary>Test-only: the user's access tokens stop working, as when they expire.</summary>
        public void ExpireAccessTokens(string email)
        {
            foreach (var pair in _accessTokens)
                if (string.Equals(pair.Value.Email, email, StringComparison.OrdinalIgnoreCase)) _accessTokens.TryRemove(pair.Key, out _);
        }

        /// <summary>
        /// Test-only billing switch: nothing but a test's own in-process call makes a user paid. The change is
        /// announced on the user's subscription topic.
        /// </summary>
        public void MakePaid(string email)
        {
            var user = Users[email];
            user.Paid = true;
            Publish($"tv/{user.Id}/subscription", "{\"t\":\"tv:subscription:updated\",\"p\":{}}");
        }

        /// <summary>Test-only: the user's subscription ends; announced as <see cref="MakePaid"/> is.</summary>
        public void EndSubscription(string email)
        {
            var user = Users[email];
            user.Paid = false;
            Publish($"tv/{user.Id}/subscription", "{\"t\":\"tv:subscription:updated\",\"p\":{}}");
        }
    }
}
