using System.Threading;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IJournalApi
    {
        /// <summary>
        /// Return number of journal records for all content tables.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountJournalRecordsAsync(string syncId, string fromVersion, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Count the number of jopurnal records for specified tables and fromVersion.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>TableRecordsCountResponse</returns>
        System.Threading.Tasks.Task<TableRecordsCountResponse> CountJournalRecordsByTableAsync(string syncId, string fromVersion, string tables, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Return portion of journal for document. Return all records if parameter skip is not defined and limit is defined. Return all records starting from position &#x27;skip&#x27; if parameter skip is defined and limit is not defined.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> SearchJournalRecordsAsync(string syncId, string fromVersion, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Returns a portion of journal records for the specified document. Return all records if parameter skip is not defined and limit is defined. Return all records starting from position &#x27;skip&#x27; if parameter skip is defined and limit is not defined. Journals for specific tables can be provided in the tables parameter.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>file</returns>
        System.Threading.Tasks.Task<IResponceStreamProvider> SearchJournalRecordsByTableAsync(string syncId, string fromVersion, string tables, int? limit = default(int?), int? skip = default(int?), CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload the archive of the journal records of the specified document, the jobID is used for server side to pair the request
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadJournalContentAsync(System.IO.Stream journalData, string jobID, CancellationToken cancelToken = default(CancellationToken));
        /// <summary>
        /// Upload the archive of the journal records of the specified document, the jobID is used for server side to pair the request
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadJournalContentAsync(IReadableStreamProvider journalData, string jobID, CancellationToken cancelToken = default(CancellationToken), string contentType = null);
    }
}
