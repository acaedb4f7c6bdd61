// Stand-in for the cloud servers: the /gallery/ endpoints (the album gallery server and the file
// storage its signed upload and download URLs point at). Each user's media (with their bytes),
// nodes and albums are kept in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CloudStandIn
{
    /// <summary>
    /// Keeps each signed-in user's gallery in memory, in a static table shared by the whole
    /// process: one Gallery per CloudUser holds media records with their bytes, a tree of nodes,
    /// and albums, and changes to it are made under its Sync lock. A media item takes three steps.
    /// POST /media stores the metadata. The upload route hands out a signed storage URL, and a PUT
    /// to that URL fills Data or Thumbnail. Complete marks the media uploaded, but only once Data
    /// is present; reads and download URLs answer 400 until then. Signed URLs are random tokens
    /// mapped to a StorageKey, carry no bearer token, never expire while the process runs, and each
    /// allows either upload or download, not both. Posted nodes get a new serverId if they lack one
    /// and have their version raised by one. Each posted top-level node then replaces any stored
    /// node with the same serverId, wherever that node sits in the tree. Albums are stored as sent,
    /// with albumId renamed to id.
    /// </summary>
    public static class GalleryEndpoints
    {
        private class Media
        {
            public string Id;
            public JsonObject Metadata;
            public byte[] Data;
            public byte[] Thumbnail;
            public bool IsUploaded;
            public DateTimeOffset Modified;
        }

        private class Gallery
        {
            public readonly object Sync = new object();
            public readonly Dictionary<string, Media> Media = new Dictionary<string, Media>();
            /// <summary>Top-level nodes, each with its children inside.</summary>
            public readonly JsonArray Nodes = new JsonArray();
            public readonly Dictionary<string, JsonObject> Albums = new Dictionary<string, JsonObject>();
        }

        /// <summary>What a signed storage URL stands for.</summary>
        private class StorageKey
        {
            public Gallery Gallery;
            public string MediaId;
            public bool Thumbnail;
            public bool Upload;
        }

        private static readonly ConcurrentDictionary<CloudUser, Gallery> Galleries = new ConcurrentDictionary<CloudUser, Gallery>();
        private static readonly ConcurrentDictionary<string, StorageKey> StorageKeys = new ConcurrentDictionary<string, StorageKey>();

        private static IResult Error(int status, string code, string message) =>
            Results.Json(new JsonObject { ["code"] = code, ["error"] = message }, statusCode: status);

        private static IResult NoMedia(string id) => Error(404, "MEDIA_OBJECT_DOES_NOT_EXIST", "No media " + id);

        private static async Task<JsonObject> ReadObject(HttpRequest request) =>
            await JsonNode.ParseAsync(request.Body) as JsonObject;

        private static bool IsTrue(string value) => string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);

        /// <summary>A signed URL on this server for the media's bytes.</summary>
        private static string StorageUrl(HttpRequest request, StorageKey key)
        {
            var token = CloudState.NewToken();
            StorageKeys[token] = key;
            return $"{request.Scheme}://{request.Host}{request.PathBase}/gallery/storage/{token}";
        }

        private static JsonObject MediaJson(Media media) => new JsonObject
        {
            ["id"] = media.Id,
            ["filename"] = (string)media.Metadata["filename"],
            ["isUploaded"] = media.IsUploaded,
        };

        private static IEnumerable<JsonObject> Walk(IEnumerable<JsonObject> nodes)
        {
            foreach (var node in nodes)
            {
                yield return node;
                if (node["children"] is JsonArray children)
                    foreach (var child in Walk(children.OfType<JsonObject>()))
                        yield return child;
            }
        }

        /// <summary>Removes the node with the server id from the list or from its parent's children.</summary>
        private static bool RemoveNode(JsonArray nodes, string serverId)
        {
            foreach (var node in nodes.OfType<JsonObject>().ToList())
            {
                if ((string)node["serverId"] == serverId)
                    return nodes.Remove(node);
                if (node["children"] is JsonArray children && RemoveNode(children, serverId))
                    return true;
            }
            return false;
        }

        public static void Map(RouteGroupBuilder group, CloudState state)
        {
            // Every gallery call carries the user's bearer token; the signed storage URLs do not.
            Gallery GalleryOf(HttpRequest request)
            {
                var user = state.Authorize(request);
                return user == null ? null : Galleries.GetOrAdd(user, _ => new Gallery());
            }

            group.MapPost("/media", async (HttpRequest request) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                var body = await ReadObject(request);
                var id = (string)body?["mediaId"];
                if (string.IsNullOrEmpty(id)) id = Guid.NewGuid().ToString();
                lock (gallery.Sync)
                    gallery.Media[id] = new Media { Id = id, Metadata = body ?? new JsonObject(), Modified = DateTimeOffset.UtcNow };
                return Results.Json(new JsonObject { ["id"] = id });
            });

            group.MapGet("/media", (HttpRequest request, string modifiedSince = null) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                var since = DateTimeOffset.TryParse(modifiedSince, out var parsed) ? parsed : DateTimeOffset.MinValue;
                lock (gallery.Sync)
                    return Results.Json(new JsonObject
                    {
                        ["medias"] = new JsonArray(gallery.Media.Values.Where(m => m.Modified > since).Select(m => (JsonNode)MediaJson(m)).ToArray())
                    });
            });

            group.MapGet("/media/{mediaId}/upload/{deviceId}", (HttpRequest request, string mediaId, string thumbnail = null) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                    if (!gallery.Media.ContainsKey(mediaId)) return NoMedia(mediaId);
                var url = StorageUrl(request, new StorageKey { Gallery = gallery, MediaId = mediaId, Thumbnail = IsTrue(thumbnail), Upload = true });
                return Results.Json(new JsonObject { ["url"] = url });
            });

            group.MapGet("/media/{mediaId}/complete/{deviceId}", (HttpRequest request, string mediaId) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                {
                    if (!gallery.Media.TryGetValue(mediaId, out var media)) return NoMedia(mediaId);
                    if (media.Data == null) return Error(400, "MEDIA_OBJECT_WAS_NOT_UPLOADED", "Nothing was uploaded for media " + mediaId);
                    media.IsUploaded = true;
                    media.Modified = DateTimeOffset.UtcNow;
                    return Results.Json(new JsonObject { ["id"] = mediaId, ["modified"] = media.Modified.ToString("o") });
                }
            });

            group.MapGet("/media/urls/{mediaId}", (HttpRequest request, string mediaId) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                Media media;
                lock (gallery.Sync)
                    if (!gallery.Media.TryGetValue(mediaId, out media)) return NoMedia(mediaId);
                if (!media.IsUploaded) return Error(400, "MEDIA_OBJECT_WAS_NOT_UPLOADED", "Media " + mediaId + " is not uploaded");
                return Results.Json(new JsonObject
                {
                    ["mediaUrl"] = StorageUrl(request, new StorageKey { Gallery = gallery, MediaId = mediaId }),
                    ["thumbnailUrl"] = media.Thumbnail == null ? null : StorageUrl(request, new StorageKey { Gallery = gallery, MediaId = mediaId, Thumbnail = true }),
                });
            });

            group.MapGet("/media/{mediaId}", (HttpRequest request, string mediaId, string thumbnail = null) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                Media media;
                lock (gallery.Sync)
                    if (!gallery.Media.TryGetValue(mediaId, out media)) return NoMedia(mediaId);
                if (!media.IsUploaded) return Error(400, "MEDIA_OBJECT_WAS_NOT_UPLOADED", "Media " + mediaId + " is not uploaded");
                var bytes = IsTrue(thumbnail) ? media.Thumbnail : media.Data;
                if (bytes == null) return Error(400, "THUMBNAIL_DOES_NOT_EXIST", "Media " + mediaId + " has no thumbnail");
                return Results.Bytes(bytes, "application/octet-stream");
            });

            group.MapDelete("/media/{mediaId}", (HttpRequest request, string mediaId) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                    return gallery.Media.Remove(mediaId) ? Results.NoContent() : NoMedia(mediaId);
            });

            // The signed URLs handed out above: PUT stores the bytes, GET serves them.
            group.MapPut("/storage/{token}", async (HttpRequest request, string token) =>
            {
                if (!StorageKeys.TryGetValue(token, out var key) || !key.Upload) return Results.StatusCode(403);
                var buffer = new MemoryStream();
                await request.Body.CopyToAsync(buffer);
                lock (key.Gallery.Sync)
                {
                    if (!key.Gallery.Media.TryGetValue(key.MediaId, out var media)) return Results.NotFound();
                    if (key.Thumbnail) media.Thumbnail = buffer.ToArray();
                    else media.Data = buffer.ToArray();
                }
                return Results.Ok();
            });

            group.MapGet("/storage/{token}", (string token) =>
            {
                if (!StorageKeys.TryGetValue(token, out var key) || key.Upload) return Results.StatusCode(403);
                lock (key.Gallery.Sync)
                {
                    if (!key.Gallery.Media.TryGetValue(key.MediaId, out var media)) return Results.NotFound();
                    var bytes = key.Thumbnail ? media.Thumbnail : media.Data;
                    return bytes == null ? Results.NotFound() : Results.Bytes(bytes, "application/octet-stream");
                }
            });

            group.MapPost("/node", async (HttpRequest request) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                var nodes = (await ReadObject(request))?["nodes"] as JsonArray;
                if (nodes == null) return Results.BadRequest();
                var mapping = new JsonArray();
                lock (gallery.Sync)
                {
                    var sent = nodes.OfType<JsonObject>().ToList();
                    foreach (var node in Walk(sent))
                    {
                        if (string.IsNullOrEmpty((string)node["serverId"])) node["serverId"] = Guid.NewGuid().ToString();
                        node["version"] = ((long?)node["version"] ?? 0) + 1;
                        mapping.Add(new JsonObject
                        {
                            ["serverId"] = (string)node["serverId"],
                            ["clientId"] = (string)node["clientId"],
                            ["objectType"] = node["objectType"]?.DeepClone(),
                            ["version"] = (long)node["version"],
                        });
                    }
                    foreach (var node in sent)
                    {
                        nodes.Remove(node);
                        RemoveNode(gallery.Nodes, (string)node["serverId"]);
                        gallery.Nodes.Add(node);
                    }
                }
                return Results.Json(new JsonObject { ["nodes"] = mapping });
            });

            group.MapGet("/node", (HttpRequest request) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                    return Results.Json(new JsonObject { ["nodes"] = gallery.Nodes.DeepClone() });
            });

            group.MapGet("/node/{nodeId}", (HttpRequest request, string nodeId) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                {
                    var node = Walk(gallery.Nodes.OfType<JsonObject>()).FirstOrDefault(n => (string)n["serverId"] == nodeId);
                    return node == null ? Results.NotFound() : Results.Json(new JsonObject { ["nodes"] = new JsonArray(node.DeepClone()) });
                }
            });

            group.MapDelete("/node/{nodeId}/{deviceId}", (HttpRequest request, string nodeId) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                    return RemoveNode(gallery.Nodes, nodeId) ? Results.NoContent() : Results.NotFound();
            });

            group.MapPost("/album", async (HttpRequest request) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                var body = await ReadObject(request) ?? new JsonObject();
                var id = (string)body["albumId"];
                if (string.IsNullOrEmpty(id)) id = Guid.NewGuid().ToString();
                body.Remove("albumId");
                body["id"] = id;
                lock (gallery.Sync)
                    gallery.Albums[id] = body;
                return Results.Json(new JsonObject { ["id"] = id });
            });

            group.MapGet("/album", (HttpRequest request) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                    return Results.Json(new JsonArray(gallery.Albums.Values.Select(a => a.DeepClone()).ToArray()));
            });

            group.MapGet("/album/{albumId}", (HttpRequest request, string albumId) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                    return gallery.Albums.TryGetValue(albumId, out var album) ? Results.Json(album.DeepClone()) : Results.NotFound();
            });

            group.MapDelete("/album/{albumId}", (HttpRequest request, string albumId) =>
            {
                var gallery = GalleryOf(request);
                if (gallery == null) return Results.Unauthorized();
                lock (gallery.Sync)
                    return gallery.Albums.Remove(albumId) ? Results.NoContent() : Results.NotFound();
            });
        }
    }
}
