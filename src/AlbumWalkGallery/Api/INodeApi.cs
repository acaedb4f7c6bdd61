using System.Collections.Generic;
using System.Threading;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;


namespace Sync.JALTALOR.AlbumWalkGallery.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface INodeApi
    {
        /// <summary>
        /// Synchronize node structure. Create or update collection of nodes. All provided nodes should belong to the same tree. Request body contains Node properties json-tree.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MappingNode</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MappingNode> CreateNodesAsync(Sync.JALTALOR.AlbumWalkGallery.Model.CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Synchronize node structure. Create or update collection of nodes. All provided nodes should belong to the same tree. Request body contains Node properties json-tree.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MappingNode</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MappingNode> CreateNodesAsync(IReadableStreamProvider body, CancellationToken cancelToken = default(CancellationToken), string contentType = null);
        /// <summary>
        /// Synchronize node structure. Create or update collection of nodes. All provided nodes should belong to the same tree. Request body contains Node properties json-tree.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MappingNode</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MappingNode> CreateNodesGZippedAsync(Sync.JALTALOR.AlbumWalkGallery.Model.CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Mark the specified node as deleted for specified device.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteNodeAsync(string nodeId, string deviceId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get an existing Node by ID.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Node</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.DataNode> GetNodeAsync(string nodeId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get existing Node by ID that was modified later than the provided timestamp.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Node</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.DataNode> GetNodeModifiedSinceAsync(string nodeId, string modifiedTime, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the response with status code 200 if such a document has existed, 404 - otherwise.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task HasChangesSinceAsync(string modifiedTime, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Extend the document lock for a period of time before the edit started. Used by FTM Native client.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task KeepLockAliveAsync(string deviceId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// List all existing Nodes.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>NodeListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.DataNode> ListOfNodesAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// List existing Nodes that were modified later than the provided timestamp.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>NodeListResponse</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.DataNode> ListOfNodesModifiedSinceAsync(string modifiedTime, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Apply a lock on the specified node for the specified device.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task LockNodeAsync(string nodeId, string deviceId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Remove lock from the specified node. Throw HTTP error if node is locked and deviceID is not matched to provided one.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnlockNodeAsync(string nodeId, string deviceId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Synchronize node structure. Create or update nodes for a specific deviceId. If a document is locked by another device an HTTP exception is thrown. Block another device to lock the document. Request body contains Node properties json-tree.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MappingNode</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MappingNode> UpdateNodesAsync(string deviceId, Sync.JALTALOR.AlbumWalkGallery.Model.CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Synchronize node structure. Create or update nodes for a specific deviceId. If a document is locked by another device an HTTP exception is thrown. Block another device to lock the document. Request body contains Node properties json-tree.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MappingNode</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MappingNode> UpdateNodesAsync(string deviceId, IReadableStreamProvider body, CancellationToken cancelToken = default(CancellationToken), string contentType = null);
        /// <summary>
        /// Synchronize node structure. Create or update nodes for a specific deviceId. If a document is locked by another device an HTTP exception is thrown. Block another device to lock the document. Request body contains Node properties json-tree.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MappingNode</returns>
        System.Threading.Tasks.Task<Sync.JALTALOR.AlbumWalkGallery.Model.MappingNode> UpdateNodesGZippedAsync(string deviceId, Sync.JALTALOR.AlbumWalkGallery.Model.CreateNodeRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
