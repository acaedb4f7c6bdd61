using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IStickyNotesApi
    {
        /// <summary>
        /// Create Sticky Notes.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>StickyNotesCreateManyResponse</returns>
        System.Threading.Tasks.Task<StickyNotesCreateManyResponse> CreateStickyNotesBulkAsync(string syncId, StickyNotesCreateManyRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Retrieve sticky note hints for person
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>StickyNoteResponse</returns>
        System.Threading.Tasks.Task<StickyNoteGetHintsResponse> GetHintsForStickyNotesByPersonAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Retrieve list of persons sticky notes was created for
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>StickyNoteResponse</returns>
        System.Threading.Tasks.Task<StickyNoteGetPersonsListResponse> GetListOfPersonsInStickyNotesAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get all sticky notes for the document
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>StickyNotesGetListResponse</returns>
        System.Threading.Tasks.Task<StickyNoteGetListResponse> GetListOfStickyNotesAsync(string syncId, bool? includeOnlyPersonal = default(bool?), bool? excludeDeletedByAuthor = default(bool?), bool? extended = default(bool?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Retrieve Sticky Note by ID.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>StickyNote</returns>
        System.Threading.Tasks.Task<StickyNoteItem> GetStickyNoteByIdAsync(string syncId, string noteId, bool? extended = default(bool?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Remove Sticky Notes.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RemoveStickyNotesAsync(string syncId, StickyNoteRemoveNotesRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Update Sticky Notes.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>StickyNotesUpdateResponse</returns>
        System.Threading.Tasks.Task<StickyNotesUpdateResponse> UpdateStickyNotesAsync(string syncId, StickyNoteUpdatedNotesRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload a new document with sticky notes.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>StickyNotesUploadResponse</returns>
        System.Threading.Tasks.Task<StickyNoteUploadNotesResponse> UploadStickyNotesAsync(string syncId, StickyNoteUploadNotesRequest body, CancellationToken cancelToken = default(CancellationToken));
    }
}
