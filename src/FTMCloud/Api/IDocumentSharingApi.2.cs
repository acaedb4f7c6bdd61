using System;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocumentSharingApi
    {
        /// <summary>
        /// Get shared document info
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SharedDocumentInfoResponse</returns>
        System.Threading.Tasks.Task<SharedDocumentInfoResponse> GetSharedDocumentInfoAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get list of shared documents that the current user has access to.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SharedDocumentsListResponse</returns>
        System.Threading.Tasks.Task<SharedDocumentsListResponse> GetSharedDocumentsListAsync(System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Retrieve sharing email template
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="format">Response with the following Content-Type (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SharingMailTemplateResponse</returns>
        System.Threading.Tasks.Task<SharingMailTemplateResponse> GetSharingMailTemplateAsync(string format = default(string), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Generate document sharing info
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ShareDocumentAsync(string syncId, DocumentShareRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Revoke document sharing information to users
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task StopDocumentSharingAsync(string syncId, DocumentStopSharingRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Stops sharing the current document to all of it&#39;s users
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task StopSharingAllAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
