/*
 * Connects one cloud document id to the server's document, journal and sharing APIs. Server
 * status, model and sharing data are held in TimeCachedValue wrappers that reload on demand. A
 * whole local SQLite database can be uploaded or downloaded inside a server job, with progress
 * reporting, and later local changes go up as compressed journal batches followed by the changed
 * media files. Each job is committed on success and disposed with any fault; ids of started jobs
 * kept in two locked sets let leftover jobs be cancelled (ordinary) or committed (media).
 * Successful changes clear the caches and raise OnChanged through the event dispatcher, and
 * sharing calls raise an event before and after the server call.
 */
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;
using FTM.Data.DF.Utils;
using FTM.Shared;
using FTM.Shared.Annotations;
using FTM.Shared.Extensions;
using FTM.Shared.Helpers;
using FTM.Shared.Interfaces;
using FTM.Shared.Streams;
using FTM.Shared.TreeVault;
using Newtonsoft.Json;
using Sync.JALTALOR.CloudServices.Media;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Model;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WebServiceProxies;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Base for cloud access to one document; a derived class supplies job creation, document
    /// locking, the journal provider, the initial media transfers, the media count and the two
    /// job-finishing hooks.
    /// </summary>
    internal abstract class FtmDocumentCloudService : IDocumentCloudService
    {
        /// <summary>
        /// Server id of the document; every API call and cache loader reads it, and
        /// DownloadDatabase parses it as a Guid when attaching the journal.
        /// </summary>
        private string _documentId;
        /// <summary>
        /// Protected so derived classes reach the same document API client; all four clients are
        /// built with a null argument in the constructor.
        /// </summary>
        protected readonly IDocumentApi _docApi;
        private IDocumentsApi _docsApi;
        private IJournalApi _journalApi;
        private IDocumentSharingApi _sharingApi;
        /// <summary>
        /// Each TimeCachedValue wraps a loader lambda that calls the server; GetAsync with an
        /// acceptable cache period decides whether a stored response may be reused, and
        /// ResetCachedValues clears all five.
        /// </summary>
        private TimeCachedValue<SyncStatusResponse> _syncStatus;
        private TimeCachedValue<DocumentGetResponse> _model;
        /// <summary>
        /// Ids of non-media jobs recorded by RememberStartedJob and removed by OnJobFinished or by
        /// a successful cancel; guarded by locking the set itself.
        /// </summary>
        private HashSet<string> _nonCompletedJobs;
        /// <summary>
        /// Ids of media jobs still open; these are committed, not cancelled, by
        /// CancelNonCompletedJobs.
        /// </summary>
        private HashSet<string> _nonCompletedMediaJobs;
        /// <summary>
        /// Separate lock for the media set, while the non-media set is locked on itself.
        /// </summary>
        private object _nonCompletedMediaJobsLock = new object();

        private TimeCachedValue<SharedDocumentsListResponse> _sharedDocsInfo;
        private TimeCachedValue<SharedDocumentInfoResponse> _sharedDocInfo;
        private TimeCachedValue<DocumentGetStatusResponse> _docStatus;

        /// <summary>
        /// Used to raise OnChanged and the two sharing events without waiting for the handlers.
        /// </summary>
        private readonly ICallDispatcher _eventDispatcher;

        /// <summary>
        /// Raised before each sharing request is sent.
        /// </summary>
        public event EventHandler SharingOperationExecuted;
        /// <summary>
        /// Raised after each sharing request, whether it succeeded or failed, with the outcome in
        /// the event args.
        /// </summary>
        public event EventHandler<TreeSharingOperationCompletedEventArgs> SharingOperationCompleted;

        protected FtmDocumentCloudService(string documentId, ICallDispatcher eventDispatcher)
        {
            // A null dispatcher falls back to a new TaskCallDispatcher, so the events can always
            // be dispatched.
            _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();

            _documentId = documentId;

            _docApi = new DocumentApi(null);
            _docsApi = new DocumentsApi(null);
            _journalApi = new JournalApi(null);
            _sharingApi = new DocumentSharingApi(null);

            // The loaders read _documentId when they run, not when they are built; each only calls
            // the server when TimeCachedValue decides the cached value is too old or absent.
            _syncStatus = new TimeCachedValue<SyncStatusResponse>(async (cslTkn) => { return await _docApi.GetServerStatusAsync(_documentId, cslTkn); });
            _model = new TimeCachedValue<DocumentGetResponse>(async (cslTkn) => { return await _docsApi.GetDocumentAsync(_documentId, cslTkn); });

            _nonCompletedJobs = new HashSet<string>();
            _nonCompletedMediaJobs = new HashSet<string>();
            _sharedDocsInfo = new TimeCachedValue<SharedDocumentsListResponse>(async (cslTkn) => { return await _sharingApi.GetSharedDocumentsListAsync(cslTkn); });
            _sharedDocInfo = new TimeCachedValue<SharedDocumentInfoResponse>(async (cslTkn) => { return await _sharingApi.GetSharedDocumentInfoAsync(_documentId, cslTkn); });
            _docStatus = new TimeCachedValue<DocumentGetStatusResponse>(async (cslTkn) => { return await _docApi.GetDocumentStatusAsync(_documentId, cslTkn); });
        }

        public string Id
        {
            get
            {
                return _documentId;
            }
        }
        /// <summary>
        /// A public delegate field rather than an event; raised after a name or ancestry id update
        /// and after a pending job completes successfully.
        /// </summary>
        public EventHandler OnChanged;

        public abstract Task<IJobService> StartJob(IJournalProvider journalProvider, bool isMediaJob, CancellationToken cancelToken = default(CancellationToken));
        public abstract Task<IDisposable> LockDocument(CancellationToken cancelToken = default(CancellationToken));
        protected abstract IJournalProvider GetJournalProvider(IDatabaseManager databaseManager);
        protected abstract (int, int) CalculateInitialUploadMediasCount(IDatabaseManager databaseManager, string pathToMediaDirectory, bool includeMedia);

        /// <summary>
        /// Passes the cache period straight to the cached status value.
        /// </summary>
        public Task<DocumentGetStatusResponse> GetDocumentStatus(TimeSpan acceptableCachePeriod = default(TimeSpan), CancellationToken cancelToken = default(CancellationToken))
        {
            return _docStatus.GetAsync(acceptableCachePeriod, cancelToken);
        }

        public Task<DocumentGetResponse> GetModel(TimeSpan acceptableCachePeriod = default(TimeSpan), CancellationToken cancelToken = default(CancellationToken))
        {
            return _model.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// Counts records of each named table on the server with at most four requests at a time,
        /// all inside Task.Run so the caller is not blocked. Each worker blocks on the async call's
        /// Result; an AggregateException is unwrapped to its inner exception, which
        /// Parallel.ForEach then reports in its own AggregateException. The ConcurrentDictionary
        /// takes the parallel writes; a table named twice keeps the last count, and an empty list
        /// gives an empty dictionary. A cancelled token stops the loop with
        /// OperationCanceledException.
        /// </summary>
        public Task<IDictionary<string, long>> GetTablesRecordsCount(List<string> tableNames, bool? privateOnly = null, CancellationToken cancelToken = default(CancellationToken))
        {
            return Task.Run(() =>
            {
                var resultDict = new ConcurrentDictionary<string, long>() as IDictionary<string, long>;
                Parallel.ForEach(tableNames, new ParallelOptions { MaxDegreeOfParallelism = 4, CancellationToken = cancelToken},
                    (tableName, state) =>
                    {
                        try
                        {
                            var response = _docApi.CountTableRecordsAsync(_documentId, tableName, privateOnly, cancelToken).Result;
                            resultDict[tableName] = response.RecordsCount;
                        }
                        catch (AggregateException ex)
                        {
                            throw ex.InnerException;
                        }
                    });
                return resultDict;
            });
        }

        /// <summary>
        /// Single-table form of the count, awaited directly with no parallel loop.
        /// </summary>
        public async Task<long> GetTableRecordsCount(string tableName, bool? privateOnly = null, CancellationToken cancelToken = default(CancellationToken))
        {
            var response = await _docApi.CountTableRecordsAsync(_documentId, tableName, privateOnly, cancelToken);
            return response.RecordsCount;
        }

        /// <summary>
        /// The update request carries both name and ancestry id, so the model is loaded with a zero
        /// cache period to keep the current name, and only the ancestry id changes. OnChanged is
        /// dispatched without awaiting its handlers.
        /// </summary>
        public async Task UpdateAncestryId(long ancestryId, CancellationToken cancelToken = default(CancellationToken))
        {
            var model = await GetModel(TimeSpan.Zero, cancelToken);
            var request = new DocumentUpdateRequest(model.DocName, ancestryId);
            await _docApi.UpdateDocumentAsync(_documentId, request, cancelToken);
            DispatchingEventHandler.InvokeAsync(OnChanged, this, EventArgs.Empty, _eventDispatcher);
        }

        /// <summary>
        /// Mirror of UpdateAncestryId: the model is loaded first so the update keeps the current
        /// AncestryTreeId and only the name changes.
        /// </summary>
        public async Task UpdateName(string newDocumentName, CancellationToken cancelToken = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: UpdateName   newDocumentName-" + newDocumentName);
            var model = await GetModel(TimeSpan.Zero, cancelToken);
            var request = new DocumentUpdateRequest(newDocumentName, model.AncestryTreeId);
            await _docApi.UpdateDocumentAsync(_documentId, request, cancelToken);
            WriteToLog("FtmDocumentCloudService: UpdateName   after UpdateDocumentAsync");
            DispatchingEventHandler.InvokeAsync(OnChanged, this, EventArgs.Empty, _eventDispatcher);
        }

        /// <summary>
        /// Sends local media changes made since fromVersion to the server within the given media
        /// job. Nothing happens when the media directory is blank. Server media of type 13 form a
        /// set of ids that are not uploaded again; journaled creates upload the local file, removes
        /// delete the server copy, and updates are ignored. Items are processed four at a time,
        /// each blocking on its upload or delete.
        /// </summary>
        private async Task ProcessChangedMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, string fromVersion, CancellationToken cancelToken)
        {
            if (string.IsNullOrWhiteSpace(pathToMediaDirectory))
                return;
            WriteToLog("FtmDocumentCloudService: ProcessChangedMedias START" + "   job.Id-" + job.Id);
            var mediaList = await GetMediaService().GetMediaInfoList();
            WriteToLog($"FtmDocumentCloudService: ProcessChangedMedias mediaList.Count-{mediaList.Count}");
            // Only the keys matter: every stored value is true, so TryGetValue yields false for
            // any id that is not a type 13 server media.
            var mediaDictionary = new Dictionary<long, bool>();
            foreach (var serviceMedia in mediaList.Where(m => m.Type == 13))
            {
                mediaDictionary[serviceMedia.ID] = true;
            }
            bool? isServiceMedia = null;
            // Each item pairs a media id (Item1) with the journaled operation (Item2) since
            // fromVersion.
            var addedDeletedUpdatedMediaIds = GetJournalProvider(sqlDB).GetCurrentlyAddedDeletedUpdatedMedias(fromVersion);
            Parallel.ForEach(addedDeletedUpdatedMediaIds, new ParallelOptions { MaxDegreeOfParallelism = 4 }, mediaObject =>
            {
                WriteToLog($"FtmDocumentCloudService: ProcessChangedMedias   mediaObject.Item2-{mediaObject.Item2}");
                switch (mediaObject.Item2)
                {
                    case OperationType.CreateObject:
                        {
                            bool isMediaIdServicePhoto = false;
                            // A created media that already exists on the server as type 13 is
                            // skipped rather than sent twice.
                            mediaDictionary.TryGetValue(mediaObject.Item1, out isMediaIdServicePhoto);
                            if (isMediaIdServicePhoto)
                                break;
                            // Reads the FileName column of the local media file row for this id; a
                            // non-string value becomes null and the item is skipped below.
                            var mediaFileName = sqlDB.GetMediaFileProvider().GetObject(mediaObject.Item1)["FileName"];
                            var fileName = mediaFileName as string;
                            // A path starting with "~\" is relative to the media directory: with
                            // directory "C:\Media", "~\photos\a.jpg" becomes
                            // "C:\Media\photos\a.jpg", since Substring(1) keeps the backslash.
                            if (fileName != null && fileName.IndexOf("~\\").Equals(0))
                            {
                                fileName = pathToMediaDirectory + fileName.Substring(1);
                            }
                            // A missing or empty path, or a file no longer on disk, is skipped
                            // silently, so one absent file does not stop the other uploads.
                            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                                break;
                            // The file is opened read-only and shared for reading, and stays open
                            // for the whole upload because Wait blocks inside the using block.
                            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                var fileStreamProvider = new NonClosableStream(fileStream).GetReadableStreamProvider();
                                GetMediaService().UploadMedia(13, mediaObject.Item1, fileStreamProvider, job, isServiceMedia, cancelToken).Wait();
                            }
                        }
                        break;
                    case OperationType.UpdateObject:
                        break;
                    case OperationType.RemoveObject:
                        // A removed media is deleted on the server as type 13 under the same media
                        // job.
                        GetMediaService().DeleteMedia(13, mediaObject.Item1, job, cancelToken).Wait();
                        break;
                }
            });
            WriteToLog("FtmDocumentCloudService: ProcessChangedMedias FINISH");
        }

        /// <summary>
        /// Uploads every journaled table of the local database, plus filter tables, into the given
        /// job, then uploads media when a directory is given. Table checks run on the
        /// long-operations queue; a united result set table, when present, is replaced by a
        /// temporary table holding only colored records and mapped back to the real name for the
        /// server. Progress parts are the total row count plus the media to upload. The temporary
        /// table is disposed even when the upload fails.
        /// </summary>
        private async Task UploadDatabase(IJobService job, IDatabaseManager databaseManager, string pathToMediaDirectory, bool includeMedia, IProgressNotificationTV progressNotifycation = null, CancellationToken cancelToken = default(CancellationToken))
        {
            var sqlDB = databaseManager as ISQLiteDatabaseManager;

            #region parameters prepare

            var isDatabaseSyncTablesExist = sqlDB.SyncManager.IsDatabaseSyncTablesExist();
            var journalProvider = GetJournalProvider(databaseManager);
            long UploadStickyNotesCount = 0;

            bool isUnitedResultSetExists = false;
            String unitedResultSetTableName = sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetTableName();
            //Getting information and create temp tables
            IEnumerable<string> cloudSpecificTables = Enumerable.Empty<string>();
            // When the queue hands over no connection, the defaults stay: no united result set and
            // no cloud-specific tables.
            sqlDB.LongOperationsDatabaseQueue.ExecuteSync(conn =>
            {
                if (conn == null)
                    return;
                isUnitedResultSetExists = SQLiteHelpers.IsTableExist(conn, unitedResultSetTableName, false);
                UploadStickyNotesCount = 0;
                // ToList forces the existence checks to run now, while the connection passed to
                // this callback is still valid.
                cloudSpecificTables = SqLiteJournalProvider.CloudSpecificDynamicJournaledTables.Concat(SqLiteJournalProvider.CloudSpecificTables).
                  Where(t => SQLiteHelpers.IsTableExist(conn, t, false)).ToList();
            });

            string unitedResultSetPartialTableName = null;
            IDisposable unitedResultSetPartialTempTable = null;
            if (isUnitedResultSetExists)
            {
                var dynamicFilterProc = sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetDynamicFilterIdProvider();
                // The temporary table name comes back through the out parameter; the returned
                // object removes the table when disposed in the finally below.
                unitedResultSetPartialTempTable = dynamicFilterProc.CreateTemporaryTableWithOnlyColoredRecords(out unitedResultSetPartialTableName, true);
            }

            // Sync tables are included only when the database has them; cloud-specific tables only
            // when they exist locally.
            var tablesToUpload = SqLiteJournalProvider.CommonTablesWithUidStrings.
              Concat(isDatabaseSyncTablesExist ? SqLiteJournalProvider.SyncTablesWithIdStrings : Enumerable.Empty<string>()).Concat(cloudSpecificTables).ToList();
            //Now we will generate unitedResultSet TempTable
            Dictionary<string, string> tableToNameMap = null;
            if (isUnitedResultSetExists)
            {
                tablesToUpload.Add(unitedResultSetPartialTableName);
                tableToNameMap = new Dictionary<string, string>();
                // Maps the temporary table to the real table name so the upload uses the real name
                // for its rows.
                tableToNameMap[unitedResultSetPartialTableName] = unitedResultSetTableName;
            }

            var filterItemsSetTables = sqlDB.DynamicFilterItemProvider.GenerateListOfFilterItemsSetTable();

            // Each filter items set entry contributes its table name (Item1) to the upload list.
            tablesToUpload.AddRange(filterItemsSetTables.Select(item => item.Item1));

            #endregion

            // More persistent server connections are allowed for the whole upload and restored
            // when this block ends.
            using (EnablePersistConnectionsWithServer())
            {
                try
                {
                    // Row counts per table, taken before the upload, both size the progress total
                    // and are passed to the piecewise upload.
                    var recordsInTables = GetRecordsInTables(sqlDB.LongOperationsDatabaseQueue, tablesToUpload);
                    var mediaToUploadList = MediaHelperUtils.MediaIdToUpload(databaseManager, pathToMediaDirectory, MediaType.SpecialDataImportant, cancelToken);
                    var mediaToUploadCount = mediaToUploadList.Count();

                    // Example: tables holding 100 and 50 rows plus 3 media files to upload give
                    // 153 progress parts.
                    long numberOfPartsToUpload = recordsInTables.Sum(x => x.Value) + UploadStickyNotesCount + mediaToUploadCount;
                    progressNotifycation?.SetNumberOfParts(numberOfPartsToUpload);
                    // Converts the uploaded record count to int and reports it as an Uploaded
                    // step.
                    Action<long> uploadProgressHandler = (recordsDone) =>
                    {
                        progressNotifycation?.PartOfComplete(ProgressAction.Uploaded, (int)recordsDone);
                    };

                    await _docApi.UploadSpecificTables2InPieces4(_documentId, sqlDB.LongOperationsDatabaseQueue,
                         tablesToUpload, recordsInTables, job, uploadProgressHandler, cancelToken, tableToNameMap);
                }
                finally
                {
                    // Checks the same flag that caused the temporary table to be created, so the
                    // dispose is reached only when it exists.
                    if (isUnitedResultSetExists)
                    {
                        unitedResultSetPartialTempTable.Dispose();
                        unitedResultSetPartialTempTable = null;
                    }
                }

                // Media go up after the tables and their temporary table are finished, still under
                // raised connection limits.
                if (!string.IsNullOrWhiteSpace(pathToMediaDirectory))
                {
                    await InitialUploadMedias(databaseManager, pathToMediaDirectory, job, progressNotifycation, cancelToken);
                }
            }
        }

        abstract protected void OnInitialJobFinishing(JobResult jobResult, IJournalProvider journalProvider);
        abstract protected void OnJobFinishing(JobResult jobResult, IJournalProvider journalProvider);
        private static void Add(ref Double currentValue, double increment)
        {
            var initialValue = currentValue;
            if (Double.IsNaN(initialValue))
            {
                return;
            }
            if (Double.IsNaN(increment))
            {
                return;
            }

            for (; ; )
            {
                // Calculate the new value
                var currentPlusIncrement = initialValue + increment;
                // Read in the current value before doing anything
                var comparand = initialValue;
                // Do an atomic compare and exchange operation
                initialValue = Interlocked.CompareExchange(ref currentValue, currentPlusIncrement, comparand);
                // If the return value of this operation equals the value in the comparand, the operation was successful
                // If not, repeat the operation
                if (Math.Abs(initialValue - comparand) < double.Epsilon)
                {
                    break;
                }
            }
        }

        private long GetTotalRecordsInTables(IDatabaseQueue dbQueue, IEnumerable<string> tablesToUpload, params string[] dynamicTables)
        {
            long totalRecords = 0;
            dbQueue.ExecuteSync(conn =>
            {
                if (conn == null)
                    return;
                using (var command = new SQLiteCommand(conn))
                {
                    foreach (var tableName in tablesToUpload)
                    {
                        command.CommandText = "SELECT COUNT() FROM " + tableName;
                        totalRecords += (long)command.ExecuteScalar();
                    }

                    foreach (var tableName in dynamicTables)
                    {
                        if (SQLiteHelpers.IsTableExist(conn, tableName, false))
                        {
                            command.CommandText = "SELECT COUNT() FROM " + tableName;
                            totalRecords += (long)command.ExecuteScalar();
                        }
                    }
                }
            });
            return totalRecords;
        }

        /// <summary>
        /// Returns the row count of each table in tablesToUpload, plus each dynamic table that
        /// exists, keyed by table name. All counts run in one callback on the given queue with one
        /// reused command. When the queue supplies no connection the dictionary comes back empty.
        /// </summary>
        private IDictionary<string, long> GetRecordsInTables(IDatabaseQueue dbQueue, IEnumerable<string> tablesToUpload, params string[] dynamicTables)
        {
            var dict = new Dictionary<string, long>();
            dbQueue.ExecuteSync(conn =>
            {
                if (conn == null)
                    return;
                using (var command = new SQLiteCommand(conn))
                {
                    foreach (var tableName in tablesToUpload)
                    {
                        command.CommandText = "SELECT COUNT() FROM " + tableName;
                        dict[tableName] = (long)command.ExecuteScalar();
                    }

                    foreach (var tableName in dynamicTables)
                    {
                        if (SQLiteHelpers.IsTableExist(conn, tableName, false))
                        {
                            command.CommandText = "SELECT COUNT() FROM " + tableName;
                            dict[tableName] = (long)command.ExecuteScalar();
                        }
                    }
                }
            });
            return dict;
        }

        /// <summary>
        /// Initial full upload in a fresh non-media job: the database is uploaded, the job
        /// committed, then OnInitialJobFinishing gets the job result before progress is marked
        /// committed. Any exception is stored so DisposeAsync learns of it, then rethrown; progress
        /// End is reported in every case once the job has started.
        /// </summary>
        internal async Task UploadDatabase(IDatabaseManager databaseManager, string pathToMediaDirectory, bool includeMedia, IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken))
        {
            progressNotification?.Begin();
            var job = await StartJob(null, false, cancelToken);

            Exception fault = null;
            try
            {
                await UploadDatabase(job, databaseManager, pathToMediaDirectory, includeMedia, progressNotification, cancelToken);
                progressNotification?.Commit();
                var jobResult = await job.Commit();
                var journalProvider = GetJournalProvider(databaseManager);
                OnInitialJobFinishing(jobResult, journalProvider);
                progressNotification?.Committed();
            }
            catch (Exception ex)
            {
                fault = ex;
                throw;
            }
            finally
            {
                await job.DisposeAsync(fault);
                progressNotification?.End();
            }
        }

        /// <summary>
        /// Variant of the initial upload that prepares the TreeVault journal provider first: media
        /// are allowed only when the job says so (null counts as false), and media are marked not
        /// yet uploaded. The job id goes to storeJobIdAction before BeginCommit; unlike
        /// UploadDatabase this uses BeginCommit instead of Commit and does not call
        /// OnInitialJobFinishing.
        /// </summary>
        internal async Task UploadDatabase2(IDatabaseManager databaseManager, string pathToMediaDirectory, bool includeMedia,
            Action<string> storeJobIdAction, IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken))
        {
            progressNotification?.Begin();
            var job = await StartJob(null, false, cancelToken);

            Exception fault = null;
            try
            {
                var journalProvider = databaseManager.GetTreeVaultJournalProvider();
                journalProvider.IsMediaAllowed = job.AllowMedia ?? false;
                journalProvider.IsMediaUploadedToTreeVault = false;
                await UploadDatabase(job, databaseManager, pathToMediaDirectory, includeMedia, progressNotification, cancelToken);
                storeJobIdAction(job.Id);
                progressNotification?.Commit();
                await job.BeginCommit();
            }
            catch (Exception ex)
            {
                fault = ex;
                throw;
            }
            finally
            {
                await job.DisposeAsync(fault);
                progressNotification?.End();
            }
        }

        /// <summary>
        /// Replaces local content with the server copy, all inside one transaction on DatabaseQueue
        /// that is committed only after tables, filter item tables and service media are in.
        /// Settings writes are disabled for the whole run and re-enabled in the outer finally. With
        /// withMedia the remaining media follow in a second job forked from the first job's result,
        /// and OnInitialJobFinishing is called after that job instead of the first. SQLite
        /// failures, alone or wrapped in an AggregateException, become DownloadDatabaseException
        /// carrying the job id.
        /// </summary>
        public async Task DownloadDatabase(IDatabaseManager databaseManager, string pathToMediaDirectory, bool withMedia, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            var sqlDB = databaseManager as ISQLiteDatabaseManager;
            try
            {
                // Disabled first so settings stay off until the outer finally, even when the
                // download fails.
                sqlDB.SettingsProvider.IsDisabled = true;

                var dbQueue = sqlDB.DatabaseQueue;
                using (EnablePersistConnectionsWithServer())
                {
                    using (var dbTransact = dbQueue.BeginTransaction())
                    {
                        try
                        {
                            // Sticky note and sync tables are made ready before any download;
                            // failures here are ignored and the download goes on.
                            databaseManager.GetStickyNoteProvider().EnsureCreated();
                            databaseManager.SyncManager.CreateTables();
                        }
                        catch
                        {
                        }

                        // The job is created directly with OnJobFinished as its finish callback
                        // and recorded, so CancelNonCompletedJobs can still cancel it if it never
                        // finishes.
                        var job = await FtmJobService.Create(_documentId, OnJobFinished, false, cancelToken);
                        RememberStartedJob(job.Id, false);

                        Exception error = null;
                        JobResult jobResult;
                        IProgressExtender mprogress;
                        IJournalProvider journalProvider;
                        try
                        {
                            // The media list serves as the media count for progress.
                            var mediaList = await GetMediaService().GetMediaInfoList(cancelToken);
                            await GetMediaService().GetSizeOfAllMedia(cancelToken);

                            var dynamicFilterIdProvider = sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetDynamicFilterIdProvider();

                            // Download list: common tables, sync tables, the dynamic filter id
                            // table and both groups of cloud-specific tables, counted on the
                            // server before downloading.
                            List<string> tablesToDownload = new List<string>(SqLiteJournalProvider.CommonTablesWithUidStrings);
                            tablesToDownload.AddRange(SqLiteJournalProvider.SyncTablesWithIdStrings);
                            tablesToDownload.Add(sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetTableName());
                            tablesToDownload.AddRange(SqLiteJournalProvider.CloudSpecificTables);
                            tablesToDownload.AddRange(SqLiteJournalProvider.CloudSpecificDynamicJournaledTables);
                            var recordsCountInTables = await GetTablesRecordsCount(tablesToDownload);

                            long totalCount = 0;
                            int mediaCount = mediaList.Count();
                            long filterIdCount = dynamicFilterIdProvider.GetCount(false);
                            // Progress total is (number of tables + 1) times the Table weight,
                            // plus the local filter id count, plus all server record counts, then
                            // raised by 5 percent; with 20 tables, no filter ids and 1000 records
                            // it is (21 × weight + 1000) × 1.05, cast to long.
                            totalCount += (tablesToDownload.Count() + 1) * (int)DownloadWeights.Table;
                            totalCount += filterIdCount;
                            totalCount += recordsCountInTables.Aggregate(0L, (cnt, kvp) => { cnt += kvp.Value; return cnt; });
                            totalCount = (long)(totalCount * 1.05);

                            // A mediator is built only when the caller passed a progress object;
                            // every later progress call uses ?. so null is allowed.
                            mprogress = (progress != null) ? new ProgressMediator(progress, totalCount, mediaCount) : null;

                            journalProvider = GetJournalProvider(databaseManager);
                            // Cloud-related tables are created locally using the server counts
                            // before rows arrive.
                            journalProvider.EnsureCloudRelatedTablesAreCreated(recordsCountInTables);
                            await _docApi.DownloadSpecificTablesInPieces2(_documentId, dbQueue, tablesToDownload, recordsCountInTables, cancelToken, mprogress);
                            // When the download left the dynamic filter id provider with no ids,
                            // the provider is removed.
                            if (sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetDynamicFilterIdProvider().GetCount() == 0)
                                sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.RemoveDynamicFilterIdProvider();

                            // The filter items set tables are listed after the main download, so
                            // the list reflects what just came in.
                            var listOfItems = sqlDB.DynamicFilterItemProvider.GenerateListOfFilterItemsSetTable();

                            if (listOfItems.Count > 0)
                            {                                
                                foreach (var item in listOfItems)
                                {
                                    // Each filter item list is created locally before its table is
                                    // downloaded into.
                                    sqlDB.DynamicFilterItemProvider.CreateFilterItemList(((int)item.Item2));
                                }

                                tablesToDownload = listOfItems.Select(item => item.Item1).ToList();
                                recordsCountInTables = await GetTablesRecordsCount(tablesToDownload);
                                // Second download pass for the filter item set tables, with new
                                // server counts and no progress reporting.
                                await _docApi.DownloadSpecificTablesInPieces2(_documentId, dbQueue, tablesToDownload, recordsCountInTables, cancelToken, progress: null);
                            }
                            // The filter item step always reports one Table weight, whether or not
                            // any such tables were downloaded.
                            mprogress?.ReportTableProgress("FilterItemList_", (long)DownloadWeights.Table);
                            // Service media are downloaded inside the main job; the second
                            // argument true selects them.
                            await InitialDownloadMedias(databaseManager, pathToMediaDirectory, job, true, cancelToken, mprogress);

                            await dbQueue.ExecuteAsync(conn =>
                            {
                                if (conn == null)
                                    return;
                                // Sync tables created at the start are dropped again when the
                                // download left all of them empty.
                                if (FtmDbFileHelper.IsAllSyncTablesAreEmpty(conn))
                                {
                                    databaseManager.SyncManager.DeleteTables();
                                }
                            });

                            // Throws FormatException when the document id is not a Guid, which
                            // leaves through the generic catch below.
                            journalProvider.AttachToJournal(Guid.Parse(_documentId), null);

                            // The local transaction is committed before the job commit, so a later
                            // failure of job.Commit does not undo the local rows.
                            dbTransact.Commit();

                            jobResult = await job.Commit(cancelToken);
                            // With media, the finishing hook waits for the media job so it runs
                            // once, on the final result.
                            if (!withMedia)
                            {
                                OnInitialJobFinishing(jobResult, journalProvider);
                            }
                        }
                        catch (SQLiteException ex)
                        {
                            // The SQLite error is kept for DisposeAsync and reported as a
                            // DownloadDatabaseException carrying the job id.
                            error = ex;
                            throw new DownloadDatabaseException(job.Id, ex.Message, ex);
                        }
                        catch (AggregateException ex) when (ex.Contains<SQLiteException>() == true)
                        {
                            error = ex;
                            throw new DownloadDatabaseException(job.Id, ex.Message, ex);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            throw;
                        }
                        finally
                        {
                            // The job is disposed with the error, or null on success, before any
                            // media job starts.
                            await job.DisposeAsync(error);
                        }

                        if (withMedia)
                        {
                            // The media job is forked from the first job's ForkId and marked as a
                            // media job; it reuses the same progress mediator.
                            var mediaJob = await FtmJobService.Create(_documentId, OnJobFinished, jobResult.ForkId, true, cancelToken);

                            error = null;
                            try
                            {
                                journalProvider = GetJournalProvider(databaseManager);

                                // The false flag downloads the remaining, non-service media under
                                // the media job.
                                await InitialDownloadMedias(databaseManager, pathToMediaDirectory, mediaJob, false, cancelToken, mprogress);
                                var mediaJobResult = await mediaJob.Commit(cancelToken);
                                OnInitialJobFinishing(mediaJobResult, journalProvider);
                            }
                            catch (SQLiteException ex)
                            {
                                error = ex;
                                throw new DownloadDatabaseException(mediaJob.Id, ex.Message, ex);
                            }
                            catch (AggregateException ex) when (ex.Contains<SQLiteException>() == true)
                            {
                                error = ex;
                                throw new DownloadDatabaseException(mediaJob.Id, ex.Message, ex);
                            }
                            catch (Exception ex)
                            {
                                error = ex;
                                throw;
                            }
                            finally
                            {
                                await mediaJob.DisposeAsync(error);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on success and on every exception, including those thrown before the
                // transaction began.
                sqlDB.SettingsProvider.IsDisabled = false;
            }
        }
        protected abstract Task InitialUploadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, IProgressNotificationTV progress = null, CancellationToken cancelToken = default(CancellationToken));
        protected abstract Task InitialDownloadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, bool? service, CancellationToken cancelToken, IProgressExtender progress = null);

        private int GetProcessingStatus(StickyNoteItem.StatusEnum? status)
        {
            if (status.HasValue && status.Value != StickyNoteItem.StatusEnum.Notinformed && status.Value != StickyNoteItem.StatusEnum.Informed)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Builds a new FtmMediaCloudService on each call; ProcessChangedMedias calls it once per
        /// media item.
        /// </summary>
        public virtual IMediaCloudService GetMediaService()
        {
            WriteToLog("FtmDocumentCloudService: GetMediaService");
            return new FtmMediaCloudService(_documentId);
        }

        /// <summary>
        /// Sets the progress part count to the number of records, which enumerates the sequence
        /// once, then uploads them; the upload enumerates it again.
        /// </summary>
        protected async Task SendJournalRecords(IEnumerable<JournalRecord> journalRecords, IJobService job, IProgressNotificationTV progressNotifycation = null, CancellationToken cancelToken = default(CancellationToken))
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            progressNotifycation?.SetNumberOfParts(journalRecords.Count());
            await UpdloadChanges(journalRecords, job, progressNotifycation, cancelToken);
        }

        /// <summary>
        /// Holds the journal API, job id and current buffer so StartUpload can be handed as a retry
        /// delegate; each call rewinds the buffer through ReInitializeStream before sending it
        /// again.
        /// </summary>
        private class UploadJournalContentHelper
        {
            private IJournalApi _journalApi;
            private string _jobId;

            public UploadJournalContentHelper(IJournalApi  journalApi, string jobId)
            {
                _journalApi = journalApi;
                _jobId = jobId;
            }

            public  CustomStreamProviderWrapper Stream { get; set; }
            public async Task StartUpload(CancellationToken cancelToken)
            {
                await Stream.ReInitializeStream();
                await _journalApi.UploadJournalContentAsync(Stream, _jobId, cancelToken);
                
            }

        }


        /// <summary>
        /// Uploads journal records in compressed batches using two memory buffers: while one buffer
        /// is being uploaded, the next batch is compressed into the other. Each pass clears the
        /// current buffer, starts compressing, waits for the previous upload (retrying if needed)
        /// and reports its count, then starts uploading the new batch and swaps buffers. The loop
        /// ends when a batch holds no records; an empty sequence uploads nothing.
        /// </summary>
        private async Task UpdloadChanges(IEnumerable<JournalRecord> journalRecords, IJobService job, IProgressNotificationTV progressNotifycation = null, CancellationToken cancelToken = default(CancellationToken))
        {
            using (var ms1 = new MemoryStream())
            using (var ms2 = new MemoryStream())
            {
                var recordsEnumerator = journalRecords.GetEnumerator();
                int processedRecordsCount = 0;
                int uploadedRecordsCount = 0;
                int uploadingRecordsCount = 0;

                var ems1  = new NonClosableStream(ms1);
                var ems2 = new NonClosableStream(ms2);

                // The reinitialize lambda only rewinds the same stream to position 0, so a retry
                // re-sends the bytes already in the buffer.
                var streamProvider1 = new CustomStreamProviderWrapper(ems1, true, prevStream => { prevStream.Position = 0; return Task.FromResult(prevStream); }, true);
                var streamProvider2 = new CustomStreamProviderWrapper(ems2, true, prevStream => { prevStream.Position = 0; return Task.FromResult(prevStream); }, true);

                CustomStreamProviderWrapper streamProvider = streamProvider1;

                //one stream is being uploaded while the other is used for serializing and compressing records

                Task uploadTask = null;
                var uploadHelper = new UploadJournalContentHelper(_journalApi, job.Id);
                do
                {
                    // Position and length are reset so the buffer holds only the new batch and
                    // none of the bytes of the batch two passes back.
                    streamProvider.Stream.Position = 0;
                    streamProvider.Stream.SetLength(0);
                    var archivateTask = SerializeJournalRecords(recordsEnumerator, streamProvider.Stream, cancelToken);
                    if (uploadTask != null)
                    {
                        // The previous upload is awaited here before uploadHelper.Stream changes,
                        // so a retry still sends that upload's own buffer.
                        DocumentApiExtension.WaitUploadAndRetryIfNeed(uploadTask, uploadHelper.StartUpload,cancelToken);
                        uploadTask = null;
                        uploadedRecordsCount += uploadingRecordsCount;
                        progressNotifycation?.PartOfComplete(ProgressAction.Uploaded, uploadingRecordsCount);
                    }
                    processedRecordsCount = await archivateTask;
                    // A batch of zero records means the enumerator is exhausted; no upload starts
                    // and the loop condition ends the loop.
                    if (processedRecordsCount > 0)
                    {
                        uploadHelper.Stream = streamProvider;
                        uploadTask = uploadHelper.StartUpload(cancelToken);
                        uploadingRecordsCount = processedRecordsCount;
                    }
                    // Swaps buffers; the one just handed to the upload is left alone until that
                    // upload has been waited for.
                    streamProvider = (streamProvider == streamProvider1) ? streamProvider2 : streamProvider1;
                } while (processedRecordsCount > 0);

                // The last non-empty batch is still in flight when the loop ends and is waited for
                // here with the same retry.
                if (uploadTask != null)
                {
                    DocumentApiExtension.WaitUploadAndRetryIfNeed(uploadTask, uploadHelper.StartUpload,cancelToken);
                    uploadTask = null;
                    progressNotifycation?.PartOfComplete(ProgressAction.Uploaded, uploadedRecordsCount);
                }
            }
        }

        /// <summary>
        /// Writes records from the shared enumerator into destStream through gzip until a batch
        /// limit is hit: a size limit of 307200 bytes (1024 × 300) or 25000 records. The enumerator
        /// keeps its place, so the next call continues with the next record. Disposing the
        /// GZipStream writes the gzip trailer before the buffer is uploaded, and leaveOpen true
        /// keeps destStream usable. Returns the number of records written, zero once nothing is
        /// left.
        /// </summary>
        private async Task<int> SerializeJournalRecords(IEnumerator<JournalRecord> recordsEnumerator, Stream destStream, CancellationToken cancelToken = default(CancellationToken))
        {
            int processedRecordsCount = 0;
            using (var gzip = new GZipStream(destStream, CompressionMode.Compress, true))
            {
                processedRecordsCount = await recordsEnumerator.WriteJournalRecordsIntoStreamLimitedBySize(gzip, cancelToken, 1024 * 300, 25000);
            }
            return processedRecordsCount;
        }

        /// <summary>
        /// Fetches journal records newer than fromVersion from the server and deserializes the
        /// whole JSON body with the journal and binary converters on a background task. ToList runs
        /// inside the awaited task, so all records are read before the reader and response stream
        /// are disposed.
        /// </summary>
        public async Task<IEnumerable<JournalRecord>> GetJournalRecords(string fromVersion, CancellationToken cancelToken = default(CancellationToken))
        {
            using (var streamProvider = await _journalApi.SearchJournalRecordsAsync(_documentId, fromVersion, null, null, cancelToken))
            using (var reader = new StreamReader(streamProvider.Stream))
            {
                return await Task.Factory.StartNew(() =>
                 (
                     JsonConvert.DeserializeObject<IEnumerable<JournalRecord>>(reader.ReadToEnd(),
                         new JournalRecordConverter(), new BinaryConverter()).ToList()
                 ), cancelToken);
            }
        }

        private IEnumerable<JournalRecord> DeserializeChanges(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return
                    (
                        JsonConvert.DeserializeObject<IEnumerable<JournalRecord>>(reader.ReadToEnd(),
                            new JournalRecordConverter(), new BinaryConverter()).ToList()
                    );
            }
        }

        /// <summary>
        /// Passes the cache period straight to the cached sync status.
        /// </summary>
        public Task<SyncStatusResponse> GetSyncStatus(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            return _syncStatus.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// On success every cache is cleared so the next reads go to the server, and OnChanged is
        /// dispatched; a failure changes nothing here.
        /// </summary>
        public void PendingJobCompleted(bool isSuccessfully)
        {
            WriteToLog($"FtmDocumentCloudService: PendingJobCompleted isSuccessfully-{isSuccessfully}");
            if (isSuccessfully)
            {
                ResetCachedValues();
                DispatchingEventHandler.InvokeAsync(OnChanged, this, EventArgs.Empty, _eventDispatcher);
            }
        }
        /// <summary>
        /// Called when the commit of the pending job failed: the job is cancelled on the server
        /// with the failure as its reason (a job the server no longer knows needs no cancel). When
        /// the failure says the document or job is not found, it goes on to the caller, which ends
        /// the run; otherwise the wait ends quietly and the changes go up again in a new job.
        /// </summary>
        public async Task AbortCommitAndExitIfNotFound(string jobId, HttpApiException exception)
        {
            WriteToLog($"FtmDocumentCloudService: AbortCommitAndExitIfNotFound jobId-{jobId}, exception-{exception}");
            // The single job is cancelled with a reason text built from the exception;
            // PendingJobCompleted(false) then leaves caches and OnChanged untouched.
            await FtmJobService.CancelFailedJobs(new List<(string jobId, string message)> { (jobId, FtmJobService.ExceptionToReason(exception)) });
            PendingJobCompleted(false);

            // Either a 404 status or a NOTFOUND error code counts as not found; a null exception
            // is never rethrown.
            if (exception != null && (exception.ErrorCode == 404 || exception.HasErrorCode(Error.CodeEnum.NOTFOUND)))
                throw exception;
        }

        /// <summary>
        /// Clears the five cached server responses so each is reloaded on its next request.
        /// </summary>
        protected void ResetCachedValues()
        {
            WriteToLog("FtmDocumentCloudService: ResetCachedValues");
            _syncStatus.ResetCache();
            _model.ResetCache();
            _sharedDocsInfo.ResetCache();
            _sharedDocInfo.ResetCache();
            _docStatus.ResetCache();
        }

        /// <summary>
        /// When the default client pool is a LimitedPersistentConnectionHttpClientPool, its
        /// persistent connection count is set to 4 and the returned object puts the old count back
        /// when disposed. For any other pool, or none, the returned object does nothing.
        /// </summary>
        private IDisposable EnablePersistConnectionsWithServer()
        {
            var clientPool = HttpConfiguration.Default.ClientPool as Services.GeneralClient.LimitedPersistentConnectionHttpClientPool;
            var prevPersistantConectioCount = clientPool?.PersistentConnectionCount;
            if (prevPersistantConectioCount != null)
            {
                clientPool.PersistentConnectionCount = 4;
            }

            return new DelegateDisposableEntity(() =>
            {
                if (prevPersistantConectioCount != null)
                {
                    // The pool is read again from the configuration at dispose time and the saved
                    // count is restored on that pool.
                    clientPool = HttpConfiguration.Default.ClientPool as Services.GeneralClient.LimitedPersistentConnectionHttpClientPool;
                    clientPool.PersistentConnectionCount = prevPersistantConectioCount.Value;
                }
            });
        }


        /// <summary>
        /// Records a started job id in the media or the non-media set under that set's lock, so it
        /// can be handled later by CancelNonCompletedJobs.
        /// </summary>
        protected void RememberStartedJob(string jobId, bool isMediaJob)
        {
            WriteToLog($"FtmDocumentCloudService: RememberStartedJob jobId-{jobId}, isMediaJob-{isMediaJob}");
            if (isMediaJob)
            {
                lock (_nonCompletedMediaJobsLock)
                {
                    _nonCompletedMediaJobs.Add(jobId);
                }
            }
            else
            {
                lock (_nonCompletedJobs)
                {
                    _nonCompletedJobs.Add(jobId);
                }
            }
        }
        /// <summary>
        /// Finish callback given to FtmJobService.Create: removes the job id from the set that
        /// matches the job's media flag; the result string does not affect the removal.
        /// </summary>
        protected void OnJobFinished(IJobService jobSrv, string result)
        {
            WriteToLog($"FtmDocumentCloudService: OnJobFinished jobSrv?.Id-{jobSrv?.Id}, jobSrv?.IsMediaJob-{jobSrv?.IsMediaJob}, result-{result}");
            if (jobSrv.IsMediaJob)
            {
                lock (_nonCompletedMediaJobsLock)
                {
                    _nonCompletedMediaJobs.Remove(jobSrv.Id);
                }
            }
            else
            {
                lock (_nonCompletedJobs)
                {
                    _nonCompletedJobs.Remove(jobSrv.Id);
                }
            }
        }

        /// <summary>
        /// Cancels leftover non-media jobs, then commits leftover media jobs; both steps always
        /// run, and true is returned only when every job in both sets was handled.
        /// </summary>
        public async Task<bool> CancelNonCompletedJobs(CancellationToken cancelToken = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: CancelNonCompletedJobs");
            bool isSuccessCancelCommonJobs = await CancelNonCompletedCommonJobs(cancelToken);
            bool isSuccessCommitMediaJobs = await CommitNonCompletedMediaJobs(cancelToken);
            WriteToLog($"FtmDocumentCloudService: CancelNonCompletedJobs, isSuccessCancelCommonJobs-{isSuccessCancelCommonJobs}, isSuccessCommitMediaJobs-{isSuccessCommitMediaJobs}");
            return isSuccessCancelCommonJobs & isSuccessCommitMediaJobs;
        }
        /// <summary>
        /// Copies the ids under the lock, each paired with the text from
        /// FileUtils.GetUncleanedJobError, and calls the server outside the lock, since C# allows
        /// no await inside a lock. Only ids reported as cancelled leave the set and have
        /// RemoveJobID applied. With 3 pending jobs of which 2 are cancelled, the result is false
        /// and one id stays for a later attempt; an empty set returns true with no server call.
        /// </summary>
        private async Task<bool> CancelNonCompletedCommonJobs(CancellationToken cancelToken = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: CancelNonCompletedCommonJobs");
            List<string> successItemsToDelete;
            List<(string jobId, string error)> jobsToCancel;
            lock (_nonCompletedJobs)
            {
                WriteToLog("FtmDocumentCloudService: CancelNonCompletedCommonJobs _nonCompletedJobs-'" + string.Join(", ", _nonCompletedJobs) + "'");
                if (_nonCompletedJobs.Count() == 0)
                {
                    return true;
                }
                // ToList fixes the snapshot while the lock is held, so later changes to the set do
                // not affect this attempt.
                jobsToCancel = _nonCompletedJobs.Select(jobId => (jobId, error: FileUtils.GetUncleanedJobError(jobId))).ToList();
            }

            successItemsToDelete = await FtmJobService.CancelFailedJobs(jobsToCancel, cancelToken);
            WriteToLog("FtmDocumentCloudService: CancelNonCompletedCommonJobs successItemsToDelete-'" + string.Join(", ", successItemsToDelete) + "'");
            lock (_nonCompletedJobs)
            {
                foreach (var jobId in successItemsToDelete)
                {
                    _nonCompletedJobs.Remove(jobId);
                }
            }

            foreach (var jobId in successItemsToDelete)
            {
                jobId.RemoveJobID(false, true);
            }

            return (successItemsToDelete.Count == jobsToCancel.Count);
        }

        /// <summary>
        /// Same pattern as the cancel step, but leftover media jobs are committed instead of
        /// cancelled; RemoveJobID gets true as its first argument here to mark media jobs. Returns
        /// true when every copied id was committed, or when the set was empty.
        /// </summary>
        private async Task<bool> CommitNonCompletedMediaJobs(CancellationToken cancelToken = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: CommitNonCompletedMediaJobs START");
            ICollection<string> successItemsToDelete;
            List<string> jobsToCommit;
            lock (_nonCompletedMediaJobsLock)
            {
                WriteToLog("FtmDocumentCloudService: CommitNonCompletedMediaJobs  _nonCompletedMediaJobs-'" + string.Join(", ", _nonCompletedMediaJobs) + "'");
                if (!_nonCompletedMediaJobs.Any())
                {
                    return true;
                }
                jobsToCommit = _nonCompletedMediaJobs.ToList();
            }

            successItemsToDelete = await FtmJobService.CommitFailedMediaJobs(jobsToCommit, cancelToken);
            WriteToLog("FtmDocumentCloudService: CommitNonCompletedMediaJobs  CommitFailedMediaJobs successItemsToDelete-'" + string.Join(", ", successItemsToDelete) + "'");

            lock (_nonCompletedMediaJobsLock)
            {
                foreach (var jobId in successItemsToDelete)
                {
                    _nonCompletedMediaJobs.Remove(jobId);
                }
            }

            foreach (var jobId in successItemsToDelete)
            {
                jobId.RemoveJobID(true, true);
            }

            return (successItemsToDelete.Count == jobsToCommit.Count);
        }

        /// <summary>
        /// Cached form: returns a stored sharing info when it is recent enough for the given
        /// period.
        /// </summary>
        public Task<SharedDocumentInfoResponse> GetDocumentSharingInfoAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            return _sharedDocInfo.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// Uncached form: always asks the server and does not update the cached value.
        /// </summary>
        public Task<SharedDocumentInfoResponse> GetDocumentSharingInfoAsync(CancellationToken cancelToken = default(CancellationToken))
        {
            return _sharingApi.GetSharedDocumentInfoAsync(_documentId, cancelToken);
        }

        public Task<SharedDocumentsListResponse> GetSharedDocumentsListAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            return _sharedDocsInfo.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// Decodes the base64 template from the server; any failure, network or decoding, gives
        /// null instead of an exception.
        /// </summary>
        public async Task<byte[]> GetInvitationMailTemplate(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var response = await _sharingApi.GetSharingMailTemplateAsync(cancellationToken);
                return Convert.FromBase64String(response.Template);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the number of viewers in the sharing info, with a null info or null viewer list
        /// counting as 0. A SHARINGLISTEMPTY error also gives 0; any other error goes to the
        /// caller.
        /// </summary>
        public async Task<int> GetInvitedGuestsCount(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                var info = await GetDocumentSharingInfoAsync(acceptableCachePeriod, cancelToken);
                return info?.Viewers?.Count ?? 0;
            }
            catch (HttpApiException ex) when (ex.HasErrorCode(Error.CodeEnum.SHARINGLISTEMPTY))
            {
                return 0;
            }
        }

        /// <summary>
        /// Stops sharing with one email address. SharingOperationExecuted is raised before the
        /// request and SharingOperationCompleted in finally, with cause Unknown on failure; the
        /// failure itself still goes to the caller after that event.
        /// </summary>
        public async Task StopSharing(string email, string documentName, CancellationToken cancellation = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: StopSharing START email-" + email + ", documentName-" + documentName);

            DispatchingEventHandler.InvokeAsync(SharingOperationExecuted, this, EventArgs.Empty, _eventDispatcher);

            var success = false;
            try
            {
                var request = new DocumentStopSharingRequest(email);
                await _sharingApi.StopDocumentSharingAsync(this.Id, request, cancellation);
                success = true;
            }
            finally
            {
                DispatchingEventHandler.InvokeAsync(SharingOperationCompleted, this,
                    new TreeSharingOperationCompletedEventArgs()
                    {
                        TreeName = documentName,
                        Success = success,
                        Emails = new List<string>() { email },
                        Operation = TreeSharingOperations.StopSharing,
                        FailureCause = success ? TreeSharingOperationFailureCauses.None : TreeSharingOperationFailureCauses.Unknown
                    }
                    , _eventDispatcher);
                WriteToLog("FtmDocumentCloudService: StopSharing FINISH");
            }
        }

        /// <summary>
        /// Sends invitations and returns whether the request succeeded. Unlike StopSharing, errors
        /// are not rethrown: the daily invitation limit error maps to InvitationCountLimitExceeded
        /// and any other error to Unknown, and the completed event lists every invited email.
        /// </summary>
        public async Task<bool> ShareDocument(IList<PersonalizedInvitation> emails, string documentName,
            CancellationToken cancellation = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: ShareDocument START emails-'" + string.Join(", ", emails) + "', documentName-" + documentName);

            DispatchingEventHandler.InvokeAsync(SharingOperationExecuted, this, EventArgs.Empty, _eventDispatcher);

            var success = false;
            TreeSharingOperationFailureCauses failureCause = TreeSharingOperationFailureCauses.None;

            try
            {
                // The first list in the request is left empty; the invitations go in the second.
                var request = new DocumentShareRequest(new List<string>(), emails.ToList());
                await _sharingApi.ShareDocumentAsync(this.Id, request, cancellation);
                success = true;
            }
            catch (HttpApiException ex) when ((ex.ErrorContent is Error error) && (error.Code == Error.CodeEnum.MAXCOUNTLIMITOFUSERINVITATIONPERDAY))
            {
                failureCause = TreeSharingOperationFailureCauses.InvitationCountLimitExceeded;
            }
            catch (Exception)
            {
                failureCause = TreeSharingOperationFailureCauses.Unknown;
            }
            finally
            {
                DispatchingEventHandler.InvokeAsync(SharingOperationCompleted, this,
                    new TreeSharingOperationCompletedEventArgs()
                    {
                        TreeName = documentName,
                        Success = success,
                        FailureCause = failureCause,
                        Emails = emails.Select(i => i.Email).ToArray(),
                        Operation = TreeSharingOperations.Sharing
                    },
                    _eventDispatcher);
                WriteToLog($"FtmDocumentCloudService: ShareDocument FINISH success-{success}");
            }
            return success;
        }

        /// <summary>
        /// Stops sharing with all viewers; the completed event carries no emails, and an error
        /// reaches the caller after that event is raised.
        /// </summary>
        public async Task<bool> StopSharingWithEveryone(string documentName, CancellationToken cancellation = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: StopSharingWithEveryone START documentName-" + documentName);

            DispatchingEventHandler.InvokeAsync(SharingOperationExecuted, this, EventArgs.Empty, _eventDispatcher);

            var success = false;
            try
            {
                await _sharingApi.StopSharingAllAsync(this.Id, cancellation);
                success = true;
            }
            finally
            {
                DispatchingEventHandler.InvokeAsync(SharingOperationCompleted, this, new TreeSharingOperationCompletedEventArgs()
                {
                    TreeName = documentName,
                    Success = success,
                    FailureCause = success ? TreeSharingOperationFailureCauses.None : TreeSharingOperationFailureCauses.Unknown,
                    Operation = TreeSharingOperations.StopSharingAll
                },
                    _eventDispatcher);
                WriteToLog($"FtmDocumentCloudService: StopSharingWithEveryone FINISH  success-{success}");
            }
            return success;
        }

        #region UploadChanges

        /// <summary>
        /// Runs the shared upload on the thread pool. Both finish callbacks store the job id as the
        /// journal's PendingJobId before committing, then pass the result to OnJobFinishing; if the
        /// commit fails, PendingJobId is cleared and the error rethrown. The media job is finished
        /// the same way as the main job.
        /// </summary>
        public virtual Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory, IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken))
        {
            WriteToLog("FtmDocumentCloudService: UploadChanges Start");
            return Task.Run(async () => await UploadChanges(databaseManager, mediaDirectory, async job =>
            {
                var journalProvider = GetJournalProvider(databaseManager);
                journalProvider.PendingJobId = job.Id;
                WriteToLog("FtmDocumentCloudService: public UploadChanges FinishJob job.Id-" + job.Id);
                try
                {
                    var jobRes = await job.Commit(cancelToken);
                    WriteToLog("FtmDocumentCloudService: public UploadChanges FinishJob jobRes-" + jobRes);
                    OnJobFinishing(jobRes, journalProvider);
                }
                catch (Exception ex)
                {
                    WriteToLog("FtmDocumentCloudService: public UploadChanges FinishJob e-" + ex);
                    journalProvider.PendingJobId = null;
                    throw;
                }
            }, async job =>
            {
                var journalProvider = GetJournalProvider(databaseManager);
                journalProvider.PendingJobId = job.Id;
                WriteToLog("FtmDocumentCloudService: public UploadChanges FinishMediaJob job.Id-" + job.Id);
                try
                {
                    var jobRes = await job.Commit(cancelToken);
                    WriteToLog("FtmDocumentCloudService: public UploadChanges FinishMediaJob jobRes-" + jobRes);
                    OnJobFinishing(jobRes, journalProvider);
                }
                catch (Exception ex)
                {
                    WriteToLog("FtmDocumentCloudService: public UploadChanges FinishMediaJob e-" + ex);
                    journalProvider.PendingJobId = null;
                    throw;
                }
            }, progressNotification, cancelToken), cancelToken);
        }

        /// <summary>
        /// Calls the shared upload directly, without Task.Run. The main job is committed and handed
        /// to OnJobFinishing, but PendingJobId is not cleared on failure. The media job only gets
        /// BeginCommit, so OnJobFinishing is not called for it here and PendingJobId keeps the
        /// media job id. The preview callback is passed through.
        /// </summary>
        public virtual Task UploadChanges2(IDatabaseManager databaseManager, string mediaDirectory, IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken), Action<IList<JournalRecord>> previewUploadedJournal = null)
        {
            return UploadChanges(databaseManager, mediaDirectory, 
                async job =>
            {
                var journalProvider = GetJournalProvider(databaseManager);
                journalProvider.PendingJobId = job.Id;
                WriteToLog("FtmDocumentCloudService: public UploadChanges2 FinishJob job.Id-" + job.Id);
                try
                {
                    var jobRes = await job.Commit(cancelToken);
                    WriteToLog("FtmDocumentCloudService: public UploadChanges2 FinishJob jobRes-" + jobRes);
                    OnJobFinishing(jobRes, journalProvider);
                }
                catch (Exception ex)
                {
                    WriteToLog($"FtmDocumentCloudService: public UploadChanges2 FinishJob ex-{ex}");
                    throw;
                }
            }, 
            async job =>
            {
                GetJournalProvider(databaseManager).PendingJobId = job.Id;

                WriteToLog("FtmDocumentCloudService: public UploadChanges2 FinishMediaJob job.Id-" + job.Id);
                await job.BeginCommit(cancelToken);
                WriteToLog("FtmDocumentCloudService: public UploadChanges2 FinishMediaJob After BeginCommit");
            },
                progressNotification, cancelToken, previewUploadedJournal);
        }

        /// <summary>
        /// Sends local journal changes in one job, then media changes in a second job. The database
        /// is committed first so pending writes reach the journal; changes since
        /// VersionMergedToCloud are taken and a new journal segment started. With no changes
        /// nothing is started. A failure in the first job is rethrown after its dispose, so no
        /// media job starts.
        /// </summary>
        protected virtual async Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory, Func<IJobService, Task> finishJob, Func<IJobService, Task> finishMediaJob = null, IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken), Action<IList<JournalRecord>> previewUploadedJournal = null)
        {
            databaseManager.Commit();
            var journalProvider = GetJournalProvider(databaseManager);
            var localChanges = journalProvider.ChangesItemsFromVersionAndStartNew(journalProvider.VersionMergedToCloud);
            WriteToLog($"FtmDocumentCloudService: protected UploadChanges localChanges.changes?.Any() != true-{localChanges.changes?.Any() != true}");

            if (localChanges.changes?.Any() != true)
            {
                return;
            }
            // The caller sees the exact list of records about to be sent before any job is
            // started.
            previewUploadedJournal?.Invoke(localChanges.changes);

            var job = await StartJob(journalProvider, false, cancelToken);

            Exception ex = null;
            try
            {
                WriteToLog("FtmDocumentCloudService: protected UploadChanges StartJob job.Id-" + job.Id);

                await SendJournalRecords(localChanges.changes, job, progressNotification, cancelToken);
                WriteToLog("FtmDocumentCloudService: protected UploadChanges before finishJob job.Id-" + job.Id);
                await finishJob(job);
            }
            catch (Exception e)
            {
                ex = e;
                WriteToLog("FtmDocumentCloudService: protected UploadChanges StartJob Exception ex-" + ex);
                throw;
            }
            finally
            {
                // DisposeAsync receives the caught exception, or null on success.
                await job.DisposeAsync(ex);
            }

            var mediaJob = await StartJob(journalProvider, true, cancelToken);

            ex = null;
            try
            {
                WriteToLog("FtmDocumentCloudService: protected UploadChanges StartMediaJob job.Id-" + job.Id);
                // The media diff starts at VersionMergedToCloud as read at this point, after the
                // first job's finish callback has run.
                await ProcessChangedMedias(databaseManager, mediaDirectory, mediaJob, journalProvider.VersionMergedToCloud, cancelToken);
                WriteToLog("FtmDocumentCloudService: protected UploadChanges before finishMediaJob job.Id-" + job.Id);
                // Applied with no records and the current journal version, after media processing
                // and before the media job is finished.
                journalProvider.ApplyMergedChanges(Enumerable.Empty<JournalRecord>(), journalProvider.CurrentJournalVersion);

                // A null finishMediaJob leaves the media job to be only disposed, with no commit.
                if (finishMediaJob != null)
                {
                    await finishMediaJob(mediaJob);
                }
            }
            catch (Exception e)
            {
                ex = e;
                WriteToLog("FtmDocumentCloudService: protected UploadChanges StartMediaJob Exception ex-" + ex);
                throw;
            }
            finally
            {
                await mediaJob.DisposeAsync(ex);
            }
        }
        #endregion UploadChanges

        protected void WriteToLog(string text)
        {
        }
    }
}
