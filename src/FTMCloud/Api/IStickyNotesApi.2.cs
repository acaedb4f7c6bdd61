using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IStickyNotesApi
    {
        /// <summary>
        /// Creates multiple sticky notes at once
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of StickyNotesCreateManyResponse</returns>
        System.Threading.Tasks.Task<StickyNotesCreateManyResponse> CreateStickyNotesBulkAsync(string syncId, StickyNotesCreateManyRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets sticky notes for the Hints
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of StickyNoteGetHintsResponse</returns>
        System.Threading.Tasks.Task<StickyNoteGetHintsResponse> GetHintsForStickyNotesByPersonAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets list of sticky notes
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of StickyNoteGetListResponse</returns>
        System.Threading.Tasks.Task<StickyNoteGetListResponse> GetListOfStickyNotesAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets sticky note by &#39;noteId&#39;
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="noteId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of StickyNoteGetResponse</returns>
        System.Threading.Tasks.Task<StickyNoteGetResponse> GetStickyNoteByIdAsync(string syncId, string noteId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Removes the sticky notes by given id&#39;s or removes all notes for the current document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task RemoveStickyNotesAsync(string syncId, StickyNoteRemoveNotesRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Updates sticky notes
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of StickyNotesUpdateResponse</returns>
        System.Threading.Tasks.Task<StickyNotesUpdateResponse> UpdateStickyNotesAsync(string syncId, StickyNoteUpdatedNotesRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Uploads (adds) notes to the sync server
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of StickyNoteUploadNotesResponse</returns>
        System.Threading.Tasks.Task<StickyNoteUploadNotesResponse> UploadStickyNotesAsync(string syncId, StickyNoteUploadNotesRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
    }
}
