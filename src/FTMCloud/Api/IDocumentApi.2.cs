using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.IO;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    ///  Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocumentApi
    {
        /// <summary>
        /// Return count of rows of a given table. If table has private column only rows with private = false are counted.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="factTypeIds">The fact type ids of fact type for example AAA (optional)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountFactTableFilteredRecordsAsync(string syncId, string factTypeIds, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return count of rows of the target table. Only media file table is supported
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountPreferredMediaFileTableRecordsAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return count of rows of a given table. If table has private column only rows with private = false are counted.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="tableName"></param>
        /// <param name="_private">Include private records (optional, default to true)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountTableRecordsAsync(string syncId, string tableName, bool? _private = default(bool?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return content of the target table. Note: private records are included.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="factTypeIds">The fact type ids of fact type for example AAA (optional)</param>
        /// <param name="limit">The maximum amount of records to return. It is capped at 1000. (optional, default to 1000)</param>
        /// <param name="skip">Skip this number of records. It cannot exceed 1,000,000. (optional, default to 0)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> DownloadFactTableFilteredAsync(string syncId, string factTypeIds, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return content of fact tables related to relationship records by personId Note: private records are included.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="personId">Person id to get relationships for.</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> DownloadFactTableFilteredByPersonIdAsync(string syncId, int personId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Downloads maxids record
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of MaxidsRecord</returns>
        System.Threading.Tasks.Task<MaxidsRecord> DownloadMaxidsRecordAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return content of the target table. Only media file table is supported
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="limit">The maximum amount of records to return. It is capped at 1000. (optional, default to 1000)</param>
        /// <param name="skip">Skip this number of records. It cannot exceed 1,000,000. (optional, default to 0)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> DownloadPreferredMediaFileTableAsync(string syncId, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return content of the target table. Note: private records are included.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="tableName"></param>
        /// <param name="limit">The maximum amount of records to return. It is capped at 1000. (optional, default to 1000)</param>
        /// <param name="skip">Skip this number of records. It cannot exceed 1,000,000. (optional, default to 0)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> DownloadTableAsync(string syncId, string tableName, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Gets information about synchronizing document
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DocumentGetStatusResponse</returns>
        System.Threading.Tasks.Task<DocumentGetStatusResponse> GetDocumentStatusAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Returns synchronizing status information of document. If media related devices haven&#39;t been authorized this method returns 401.
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SyncStatusResponse</returns>
        System.Threading.Tasks.Task<SyncStatusResponse> GetServerStatusAsync(string syncId, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Renews document lock for a given syncId
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="body"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DocumentGetResponse</returns>
        System.Threading.Tasks.Task<DocumentGetResponse> UpdateDocumentAsync(string syncId, DocumentUpdateRequest body, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Uploads maxids record
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="maxIds"></param>
        /// <param name="jobID">Job id</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UploadMaxidsRecordAsync(MaxidsRecord maxIds, string jobID, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload new table content
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="tableData"></param>
        /// <param name="jobID">Job id</param>
        /// <param name="tableName"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UploadTableContentAsync(Stream tableData, string jobID, string tableName, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload new table content
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="tableData"></param>
        /// <param name="jobID">Job id</param>
        /// <param name="tableName"></param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <param name="contentType">Content type for the body (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UploadTableContentAsync(Services.Services.IReadableStreamProvider tableData, string jobID, string tableName, System.Threading.CancellationToken cancelToken = default(CancellationToken), string contentType = null);
    }
}
