using System;
using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;
using System.Threading.Tasks;
using HttpMethod = System.Net.Http.HttpMethod;
using System.IO;
using Newtonsoft.Json;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using System.IO.Compression;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocumentApi
    {
        /// <summary>
        /// Count the number of records with the requested filter
        /// </summary>
        /// <remarks>
        /// Count the number of records in specific &#x60;tableName&#x60;
        /// </remarks>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountFactTableFilteredRecordsAsync(string syncId, string factTypeIds, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Count the number of records in PreferredMediaFile table
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountPreferredMediaFileTableRecordsAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Count the number of records in specific table
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountTableRecordsAsync(string syncId, string tableName, bool? _private = default(bool?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the archive of the records of specific tableName of the specified document. Fact table is filtered by Type
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> DownloadFactTableFilteredAsync(string syncId, string factTypeIds, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the fact table records with the PersonId column equals to provided personId.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> DownloadFactTableFilteredByPersonIdAsync(string syncId, int personId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the maxids record which corresponds to the specified document.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>MaxidsRecord</returns>
        System.Threading.Tasks.Task<MaxidsRecord> DownloadMaxidsRecordAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the PreferredMediaFile table records from the document.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> DownloadPreferredMediaFileTableAsync(string syncId, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Get the archive of the records of specific &#x60;tableName&#x60; of the specified document
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> DownloadTableAsync(string syncId, string tableName, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return the document status definition info, like document up-to-date to client&#x27;s version or need to sync etc
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>DocumentStatusResponse</returns>
        System.Threading.Tasks.Task<DocumentGetStatusResponse> GetDocumentStatusAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return document status by device id
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>SyncStatusResponse</returns>
        System.Threading.Tasks.Task<SyncStatusResponse> GetServerStatusAsync(string syncId, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Update specific document with new data.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>Document</returns>
        System.Threading.Tasks.Task<DocumentGetResponse> UpdateDocumentAsync(string syncId, DocumentUpdateRequest body, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload the maxids for the specified document
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadMaxidsRecordAsync(MaxidsRecord maxIds, string jobID, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload the archive of the records of specific table of the specified document, the jobID is used for server side to pair the request
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadTableContentAsync(System.IO.Stream tableData, string jobID, string tableName, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload the archive of the records of specific table of the specified document, the jobID is used for server side to pair the request
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadTableContentAsync(IReadableStreamProvider tableData, string jobID, string tableName, CancellationToken cancelToken = default(CancellationToken), string contentType = null);
    }
}
