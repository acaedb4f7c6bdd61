using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocumentSharingApi
    {
        /// <summary>
        /// Return information about original document for shared document.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>SharedDocumentInfoResponse</returns>
        System.Threading.Tasks.Task<SharedDocumentInfoResponse> GetSharedDocumentInfoAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return list of documents that were shared for the user.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>SharedDocumentsListResponse</returns>
        System.Threading.Tasks.Task<SharedDocumentsListResponse> GetSharedDocumentsListAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets the email template for sharing mail.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>SharingMailTemplateResponse</returns>
        System.Threading.Tasks.Task<SharingMailTemplateResponse> GetSharingMailTemplateAsync(CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Share document by specified emails.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ShareDocumentAsync(string syncId, DocumentShareRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Stop sharing for specified emails.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task StopDocumentSharingAsync(string syncId, DocumentStopSharingRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Stop sharing for all emails.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task StopSharingAllAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Set information about shared document as viewed by client (for example accept old versino of viewing shared documents)
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateSharedDocumentViewedAsync(DocumentViewedRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
