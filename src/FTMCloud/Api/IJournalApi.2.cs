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
    public interface IJournalApi
    {
        /// <summary>
        /// Counts journal records after given version
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="fromVersion">Starting version for records</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountJournalRecordsAsync(string syncId, string fromVersion, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Counts journal records after given version for provided tables
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="fromVersion">Starting version for records</param>
        /// <param name="tables">List of tables (optional, default to person,temple,church,marriage,photo)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountJournalRecordsByTableAsync(string syncId, string fromVersion, string tables, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Search journal records after given version
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="fromVersion">Starting version for records</param>
        /// <param name="limit">The maximum number of records to return. It is capped at 1000. (optional, default to 1000)</param>
        /// <param name="skip">Skip this number of records. It cannot exceed 1,000,000. (optional, default to 0)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> SearchJournalRecordsAsync(string syncId, string fromVersion, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Search journal records after given version for provided tables
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="syncId"></param>
        /// <param name="fromVersion">Starting version for records</param>
        /// <param name="tables">List of tables (optional, default to person,temple,church,marriage,photo)</param>
        /// <param name="limit">The maximum number of records to return. It is capped at 1000. (optional, default to 1000)</param>
        /// <param name="skip">Skip this number of records. It cannot exceed 1,000,000. (optional, default to 0)</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Services.GeneralClient.IResponceStreamProvider> SearchJournalRecordsByTableAsync(string syncId, string fromVersion, string tables, int? limit = default(int?), int? skip = default(int?), System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload new journal content
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="journalData"></param>
        /// <param name="jobID">Job id</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UploadJournalContentAsync(Stream journalData, string jobID, System.Threading.CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload new journal content
        /// </summary>
        /// <exception cref="Sync.JALTALOR.FTMCloud.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="journalData"></param>
        /// <param name="jobID">Job id</param>
        /// <param name="cancelToken">Cancellation Token to cancel the request.</param>
        /// <param name="contentType">Content type for the body (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UploadJournalContentAsync(Services.Services.IReadableStreamProvider journalData, string jobID, System.Threading.CancellationToken cancelToken = default(CancellationToken), string contentType = null);
    }
}
