using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocumentsApi
    {
        /// <summary>
        /// Test if client can create new document taking into account of client&#x27;s document size and documents size existed on server
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CanCreateSyncDocumentAsync(long? documentSize = default(long?), long? mediaSize = default(long?), long? totalRecordCount = default(long?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Create a new document.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>DocumentResponse</returns>
        System.Threading.Tasks.Task<DocumentResponse> CreateSyncDocumentAsync(DocumentRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Delete an existing document.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteDocumentAsync(string syncId, bool? replace = default(bool?), bool? cleanNotesPersonIds = default(bool?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get an existing document info.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>DocumentGetResponse</returns>
        System.Threading.Tasks.Task<DocumentGetResponse> GetDocumentAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// This method retrieves the picture attached to the homeperson data if identified by syncId.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>DocumentGetHomePersonPictureResponse</returns>
        System.Threading.Tasks.Task<DocumentGetHomePersonPictureResponse> GetDocumentHomePersonPictureAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the documents list for the current user.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Documents</returns>
        System.Threading.Tasks.Task<DocumentsListResponse> GetListOfDocumentsAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Special method to force delete document with need to clean some homeperson.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SpecialDeleteDocumentAsync(string syncId, PersonIdsToCleanupInStickyNotes body, CancellationToken cancelToken = default(CancellationToken));
    }
}
