using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocumentsApi
    {
        /// <summary>
        /// Verify user permissions and payment to create a sync document on the server of a certain size
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="documentSize">current document.treevault file size (optional)</param>
        /// <param name="mediaSize">current media file size (optional)</param>
        /// <param name="totalRecordCount">number of records in the attached database files (treevault.tvf &amp; document.dtmx) (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task CanCreateSyncDocumentAsync(long? documentSize = default(long?), long? mediaSize = default(long?), long? totalRecordCount = default(long?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Create sync document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DocumentResponse</returns>
        System.Threading.Tasks.Task<DocumentResponse> CreateSyncDocumentAsync(DocumentRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Delete document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteDocumentAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get document information
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DocumentGetResponse</returns>
        System.Threading.Tasks.Task<DocumentGetResponse> GetDocumentAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets url for document home person picture. Url points to original media file downloaded from sync server.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DocumentGetHomePersonPictureResponse</returns>
        System.Threading.Tasks.Task<DocumentGetHomePersonPictureResponse> GetDocumentHomePersonPictureAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get user&#39;s documents
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DocumentsListResponse</returns>
        System.Threading.Tasks.Task<DocumentsListResponse> GetListOfDocumentsAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
