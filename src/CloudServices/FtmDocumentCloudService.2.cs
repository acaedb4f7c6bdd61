/*
 * Links one server-side document, identified by its id, to a local SQLite family-tree database. It
 * keeps time-limited caches of server responses and can upload a whole local database, with its
 * sticky notes and media, inside one job. It can also download a whole document into one local
 * transaction, or push incremental journal changes as gzip chunks through two alternating buffers.
 * Subclasses supply job creation, document locking, the journal provider, the media transfer and
 * the hooks run after a job is committed. Job ids started here are kept in two sets until
 * finished, so leftover data jobs can later be cancelled and leftover media jobs committed. Each
 * sharing operation raises an "executed" event before its server call and a "completed" event
 * carrying the outcome afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Shared.Streams;
using FTM.Data.DF;
using FTM.Data.DF.DataObjects;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;
using FTM.Data.DF.Utils;
using FTM.Shared;
using FTM.Shared.Helpers;
using FTM.Shared.Interfaces;
using FTM.Shared.TreeVault;
using Newtonsoft.Json;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Model;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;
using Sync.JALTALOR.Utils.WebHelper;
using IDatabaseManager = FTM.Data.DF.IDatabaseManager;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Abstract base for a document's cloud service; the abstract members below are the points
    /// where a subclass plugs in job handling, the journal and media transfer.
    /// </summary>
    internal abstract class FtmDocumentCloudService : IDocumentCloudService
    {
        /// <summary>
        /// Passed as the document key to every API call in this class, and parsed with Guid.Parse
        /// when a download attaches the journal, so on that path it must be GUID text.
        /// </summary>
        private string _documentId;
        /// <summary>
        /// Protected so subclasses can make their own document calls with the same client.
        /// </summary>
        protected readonly IDocumentApi _docApi;
        private IDocumentsApi _docsApi;
        private IJournalApi _journalApi;
        private IDocumentSharingApi _sharingApi;

        /// <summary>
        /// Each TimeCachedValue wraps one server call; GetAsync takes the age of a cached response
        /// the caller will accept, and ResetCachedValues clears all four caches.
        /// </summary>
        private TimeCachedValue<SyncStatusResponse> _syncStatus;
        private TimeCachedValue<DocumentGetResponse> _model;

        /// <summary>
        /// Ids of started data jobs not yet reported finished; this set is also the object locked
        /// when it is read or written.
        /// </summary>
        private HashSet<string> _nonCompletedJobs;
        /// <summary>
        /// Ids of started media jobs not yet reported finished; guarded by
        /// _nonCompletedMediaJobsLock rather than by the set itself.
        /// </summary>
        private HashSet<string> _nonCompletedMediaJobs;
        private object _nonCompletedMediaJobsLock = new object();

        TimeCachedValue<SharedDocumentInfoResponse> _sharedDocInfo;

        private TimeCachedValue<DocumentGetStatusResponse> _docStatus;

        private ICallDispatcher _eventDispatcher;

        /// <summary>
        /// A public delegate field rather than an event, so outside code assigns it directly;
        /// raised through the dispatcher after the name or tree id changes and after a pending job
        /// completes successfully.
        /// </summary>
        public EventHandler OnChanged;

        public event EventHandler SharingOperationExecuted;
        public event EventHandler<TreeSharingOperationCompletedEventArgs> SharingOperationCompleted;

        /// <summary>
        /// UploadDatabase passes a null journal provider here, so implementations must accept null;
        /// isMediaJob selects which tracking set and commit path the job belongs to.
        /// </summary>
        public abstract Task<IJobService> StartJob(IJournalProvider journalProvider, bool isMediaJob, CancellationToken cancelToken = default(CancellationToken));

        public abstract Task<IDisposable> LockDocument(CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// Called with the committed result of a full upload or download job, as opposed to
        /// OnJobFinishing, which the incremental UploadChanges paths call.
        /// </summary>
        protected abstract void OnInitialJobFinishing(JobResult jobResult, IJournalProvider journalProvider);

        protected abstract void OnJobFinishing(JobResult jobResult, IJournalProvider journalProvider);

        /// <summary>
        /// Called afresh at many points in this class instead of being stored, so every call for
        /// the same database manager is expected to give a provider over the same journal state.
        /// </summary>
        protected abstract IJournalProvider GetJournalProvider(IDatabaseManager databaseManager);

        protected abstract ValueTuple<int, int> CalculateInitialUploadMediasCount(IDatabaseManager databaseManager, string pathToMediaDirectory, bool includeMedia);

        protected abstract Task InitialUploadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job,
            IProgressNotificationTV progress = null, CancellationToken cancelToken = default(CancellationToken));

        /// <summary>
        /// DownloadDatabase calls this twice: with service set to true inside the data job, and
        /// with false inside the separate media job when media are requested.
        /// </summary>
        protected abstract Task InitialDownloadMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job,
            bool? service, CancellationToken cancelToken, IProgressExtender progress = null);

        /// <summary>
        /// A null dispatcher falls back to a TaskCallDispatcher, so event raising never needs a
        /// null check.
        /// </summary>
        protected FtmDocumentCloudService(string documentId, ICallDispatcher eventDispatcher)
        {
            _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();
            _documentId = documentId;
            _docApi = new DocumentApi();
            _docsApi = new DocumentsApi();
            _journalApi = new JournalApi();
            _sharingApi = new DocumentSharingApi();

            // The loader lambdas capture _documentId and run only when the cache decides a fresh
            // server call is needed.
            _syncStatus = new TimeCachedValue<SyncStatusResponse>(async cslTkn => await _docApi.GetServerStatusAsync(_documentId, cslTkn));
            _model = new TimeCachedValue<DocumentGetResponse>(async cslTkn => await _docsApi.GetDocumentAsync(_documentId, cslTkn));

            _nonCompletedJobs = new HashSet<string>();
            _nonCompletedMediaJobs = new HashSet<string>();

            _sharedDocInfo = new TimeCachedValue<SharedDocumentInfoResponse>(async cslTkn => await _sharingApi.GetSharedDocumentInfoAsync(_documentId, cslTkn));
            _docStatus = new TimeCachedValue<DocumentGetStatusResponse>(async cslTkn => await _docApi.GetDocumentStatusAsync(_documentId, cslTkn));
        }

        #region IDocumentCloudService Members

        public string Id
        {
            get { return _documentId; }
        }

        public Task<DocumentGetStatusResponse> GetDocumentStatus(TimeSpan acceptableCachePeriod = default(TimeSpan), CancellationToken cancelToken = default(CancellationToken))
        {
            return _docStatus.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// Asynchronusly provides document data
        /// </summary>
        /// <returns>Description of a document on a server</returns>
        public Task<DocumentGetResponse> GetModel(TimeSpan acceptableCachePeriod = default(TimeSpan), CancellationToken cancelToken = default(CancellationToken))
        {
            return _model.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// Counts run on a thread-pool task with at most four requests at once; each parallel body
        /// blocks on .Result, so results go into a ConcurrentDictionary that many threads write. An
        /// empty list returns an empty dictionary.
        /// </summary>
        public Task<IDictionary<string, long>> GetTablesRecordsCount(List<string> tableNames, bool? privateOnly = null, CancellationToken cancelToken = default(CancellationToken))
        {
            return Task.Run(() =>
            {
                IDictionary<string, long> resultDict = new ConcurrentDictionary<string, long>();

                // Cancelling the token stops Parallel.ForEach from starting new tables and makes
                // it throw OperationCanceledException.
                var pOptions = new ParallelOptions() {MaxDegreeOfParallelism = 4, CancellationToken = cancelToken};
                Parallel.ForEach(tableNames, pOptions,
                    (tableName, state) =>
                    {
                        try
                        {
                            var tableCountResponse =
                                _docApi.CountTableRecordsAsync(_documentId, tableName, privateOnly, cancelToken).Result;
                            resultDict[tableName] = tableCountResponse.RecordsCount;
                        }
                        catch (AggregateException excpt)
                        {
                            // .Result wraps API errors in an AggregateException; rethrowing the
                            // inner one means the AggregateException that Parallel.ForEach throws
                            // holds the API exceptions themselves rather than nested aggregates.
                            throw excpt.InnerException;
                        }
                    });

                return resultDict;
            });
        }

        public async Task<long> GetTableRecordsCount(string tableName, bool? privateOnly = null, CancellationToken cancelToken = default(CancellationToken))
        {
            var resp = (await _docApi.CountTableRecordsAsync(_documentId, tableName, privateOnly, cancelToken));
            return resp.RecordsCount;
        }

        /// <summary>
        /// The update request carries both the name and the tree id, so the current model is read
        /// first with a zero cache period, and its DocName goes back unchanged alongside the new
        /// ancestry id.
        /// </summary>
        public async Task UpdateAncestryId(long ancestryId, CancellationToken cancelToken = default(CancellationToken))
        {
            var model = await GetModel(TimeSpan.Zero, cancelToken);
            var docModel = new DocumentUpdateRequest(model.DocName, ancestryId);
            await _docApi.UpdateDocumentAsync(_documentId, docModel, cancelToken);
            // Raised through the dispatcher without being awaited, so handlers run after this
            // method may already have returned.
            DispatchingEventHandler.InvokeAsync(OnChanged, this, new EventArgs(), _eventDispatcher);
        }

        /// <summary>
        /// Mirror of UpdateAncestryId: the model's AncestryTreeId is resent unchanged so that only
        /// the name changes on the server.
        /// </summary>
        public async Task UpdateName(string newDocumentName, CancellationToken cancelToken = default(CancellationToken))
        {
            var model = await GetModel(TimeSpan.Zero, cancelToken);
            var docModel = new DocumentUpdateRequest(newDocumentName, model.AncestryTreeId);
            await _docApi.UpdateDocumentAsync(_documentId, docModel, cancelToken);
            DispatchingEventHandler.InvokeAsync(OnChanged, this, new EventArgs(), _eventDispatcher);
        }

        /// <summary>
        /// Pushes media added or deleted in the journal since fromVersion. Without a media
        /// directory nothing is done. Creations already on the server as type 13 are skipped.
        /// Operation types other than creation and deletion fall through the switch with no action.
        /// </summary>
        private async Task ProcessChangedMedias(IDatabaseManager sqlDB, string pathToMediaDirectory, IJobService job, string fromVersion, CancellationToken cancelToken)
        {
            if (string.IsNullOrWhiteSpace(pathToMediaDirectory)) return;

            // Each GetMediaService call in this class's implementation builds a new
            // FtmMediaCloudService, so every call here and in the loop gets its own instance.
            var mediaList = await GetMediaService().GetMediaInfoList();
            Dictionary<long, bool> mediaDictionary = new Dictionary<long, bool>();
            // Used only as a set of server media ids of type 13; it is filled before the parallel
            // loop and only read inside it.
            foreach (var mediaItem in mediaList.Where(m => m.Type == 13)) mediaDictionary[mediaItem.ID] = true;

            // Stays null for every upload made here, so the media service gets no service-media
            // flag.
            bool? isServiceMedia = null;
            var mediasList =
                GetJournalProvider(sqlDB)
                    .GetCurrentlyAddedDeletedUpdatedMedias(fromVersion);
            // Up to four media are handled at once; this token-less ParallelOptions means
            // cancelToken reaches only the individual upload and delete calls, not the loop
            // itself.
            var pOptions = new ParallelOptions() {MaxDegreeOfParallelism = 4};
            Parallel.ForEach(mediasList, pOptions,
                mediaObject =>
                {
                    switch (mediaObject.Item2)
                    {
                        case OperationType.ObjectCreation:
                            bool exists = false;
                            mediaDictionary.TryGetValue(mediaObject.Item1, out exists);
                            if (exists) return;

                            // Paths stored as "~\..." are relative to the media directory:
                            // "~\photos\a.jpg" with directory "C:\m" has its first character
                            // dropped and becomes "C:\m\photos\a.jpg".
                            string fullFileName = sqlDB.GetMediaFileProvider().GetObject(mediaObject.Item1).get_Fields("FileName") as string;
                            if (fullFileName != null && fullFileName.IndexOf(@"~\") == 0) fullFileName = pathToMediaDirectory + fullFileName.Substring(1);
                            // A media record with no file name, or whose file is missing on disk,
                            // is silently skipped, so the server copy stays absent.
                            if (string.IsNullOrEmpty(fullFileName) || !File.Exists(fullFileName))
                            {
                                return;
                            }

                            using (
                                var fileStream = new FileStream(fullFileName, FileMode.Open, FileAccess.Read,
                                    FileShare.Read))
                            {
                                // The non-closable wrapper keeps the file stream open until the
                                // using block ends, and the provider rewinds it to position 0 each
                                // time a stream is requested, so a repeated request reads the file
                                // from the start.
                                var csp =
                                    new CustomStreamProviderWrapper(
                                        new FTM.Shared.Streams.NonClosableStream(fileStream), false,
                                        stream =>
                                        {
                                            stream.Position = 0;
                                            return Task.FromResult(stream);
                                        }, true);
                                // .Wait() blocks the parallel worker until the upload ends, and
                                // failures arrive wrapped in AggregateException.
                                GetMediaService()
                                    .UploadMedia(13, mediaObject.Item1, csp, job, isServiceMedia, cancelToken).Wait();
                            }
                            break;
                        case OperationType.ObjectDeletion:
                            GetMediaService().DeleteMedia(13, mediaObject.Item1, job, cancelToken).Wait();
                            break;
                    }
                });
        }

        /// <summary>
        /// Full upload of the local database under an already started job. It first gathers table
        /// facts on the long-operations queue, then uploads every chosen table with progress.
        /// Sticky notes are built in the background and sent after the tables, and media follow
        /// when a directory is given.
        /// </summary>
        private async Task UploadDatabase(IJobService job, IDatabaseManager databaseManager,
            string pathToMediaDirectory, bool includeMedia, IProgressNotificationTV progressNotifycation = null,
            CancellationToken cancelToken = default(CancellationToken))
        {
            // The cast must succeed; a manager that is not an ISQLiteDatabaseManager gives null
            // and fails on the next line.
            var sqlDB = databaseManager as ISQLiteDatabaseManager;
            bool isSyncTablesExists = sqlDB.SyncManager.IsDatabaseSyncTablesExist();
            var journalProvider = GetJournalProvider(databaseManager);

            long UploadStickyNotesCount = 0;
            bool isUnitedResultSetExists = false;
            string unitedResultSetTableName = sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetTableName();
            // When the queue hands over a null connection, both flags keep their defaults, so
            // neither the united result set nor sticky notes are uploaded.
            sqlDB.LongOperationsDatabaseQueue.ExecuteSync(conn =>
            {
                if (conn == null)
                {
                    return;
                }

                isUnitedResultSetExists = SQLiteHelpers.IsTableExist(conn, unitedResultSetTableName);
                UploadStickyNotesCount = SQLiteHelpers.IsTableExist(conn, sqlDB.StickyNotesTableName)
                    ? sqlDB.StickyNoteProvider.GetCount(true)
                    : 0;
            });

            string tablenameRenamed = null;
            IDisposable unitedResultSetPartialTempTable = null;
            if (isUnitedResultSetExists)
            {
                var cloudDfProvider = sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetDynamicFilterIdProvider();
                // Builds a temporary copy holding only colored records and returns its name
                // through tablenameRenamed; the handle is disposed in the finally block once the
                // tables are uploaded.
                unitedResultSetPartialTempTable = cloudDfProvider.CreateTemporaryTableWithOnlyColoredRecords(out tablenameRenamed, true);
            }

            // Upload order: common tables, then sync tables only if they exist locally, then
            // cloud-specific tables, then the renamed result-set copy and the filter item tables
            // appended below.
            var tablesWithUidsToUpload =
                SqLiteJournalProvider.CommonTablesWithUidStrings
                    .Concat(isSyncTablesExists ? SqLiteJournalProvider.SyncTablesWithIdStrings : Enumerable.Empty<string>())
                    .Concat(SqLiteJournalProvider.CloudSpecificTables)
                    .ToList();


            // append united resul set table to the uploading list of tables
            Dictionary<string, string> tableRenamingInmedList = null;
            // The renamed temporary table is sent under the original result-set name through this
            // map, which stays null when no such table exists.
            if (isUnitedResultSetExists) {
                tablesWithUidsToUpload.Add(tablenameRenamed);
                tableRenamingInmedList = new Dictionary<string, string>();
                tableRenamingInmedList[tablenameRenamed] = unitedResultSetTableName;
            }

            // Each tuple's Item1 is a table name; these tables are uploaded after the fixed set.
            var filterItemsCollection = sqlDB.DynamicFilterItemProvider.GenerateListOfFilterItemsSetTable();

            tablesWithUidsToUpload.AddRange(filterItemsCollection.Select(item => item.Item1));

            // The raised persistent-connection limit lasts for the table, sticky-note and media
            // uploads, and the previous limit comes back when this block ends.
            using (EnablePersistConnectionsWithServer())
            {
                try
                {
                    // One count query per table feeds both the progress total and the uploader,
                    // which uses the counts to split tables into pieces.
                    var progressRecordsCount = GetRecordsInTables(sqlDB.LongOperationsDatabaseQueue, tablesWithUidsToUpload);
                    // With tables of 1000 and 500 rows and 20 sticky notes, the progress bar is
                    // set to 1520 parts.
                    long totalRecords = progressRecordsCount.Sum(x => x.Value) + UploadStickyNotesCount;

                    if (progressNotifycation != null)
                        progressNotifycation.SetNumberOfParts(totalRecords);

                    Action<long> onRecordsDone = (long recordsDone) =>
                    {
                        progressNotifycation?.PartOfComplete(ProgressAction.AnotherPortion, (int)recordsDone);
                    };

                    Task<StickyNoteUploadNotesRequest> dbStickyNotes = null;
                    if (UploadStickyNotesCount > 0)
                    {
                        // Built on the thread pool while the tables upload; it takes deleted notes
                        // too, but only those with a PersonID. It is created only when the count
                        // is positive, and awaited only under the same check, so a null task is
                        // never awaited.
                        dbStickyNotes = Task.Run(() =>
                        {
                            List<StickyNoteUploadNotesRequestNotes> notes = new List<StickyNoteUploadNotesRequestNotes>();
                            foreach (var item in sqlDB.StickyNoteProvider.EnumerateAllObjects(incoludeDeleted: true).
                                Where(ido => ido.get_Fields("PersonID") != null))
                            {
                                var tempNote =
                                    new StickyNoteUploadNotesRequestNotes(item.get_Fields("NoteID") as string,
                                        IntegralUnboxing.ToNInt64(item.get_Fields("PersonID")),
                                        IntegralUnboxing.ToNInt64(item.get_Fields("AuthorPersonID")),
                                        item.get_Fields("Text") as string, item.get_Fields("CreatorEmail") as string,
                                        item.get_Fields("CreatorAlias") as string,
                                        item.get_Fields("CreateDate") as DateTime?,
                                        item.get_Fields("UpdateDate") as DateTime?);
                                notes.Add(tempNote);
                            }
                            var rslt =
                                new StickyNoteUploadNotesRequest(_documentId, notes);
                            return rslt;
                        }, cancelToken);
                    }
                    await _docApi.UploadSpecificTables2InPieces4(_documentId,
                        sqlDB.LongOperationsDatabaseQueue,
                        tablesWithUidsToUpload, progressRecordsCount,
                        job, onRecordsDone, cancelToken, tableRenamingInmedList);

                    if (UploadStickyNotesCount > 0)
                    {
                        // Any failure while building the sticky-note request surfaces here, after
                        // all tables have already been uploaded.
                        var dbS = await dbStickyNotes;
                        StickyNotesApi stikyApi = new StickyNotesApi();
                        await stikyApi.UploadStickyNotesAsync(_documentId, dbS, cancelToken);
                        progressNotifycation?.PartOfComplete(ProgressAction.AnotherPortion,
                            (int)UploadStickyNotesCount);
                    }
                }
                finally
                {
                    // Guarded by the same flag that created the temporary table, so Dispose is
                    // never called on a null handle, and the table is released even when the
                    // upload throws.
                    if (isUnitedResultSetExists)
                    {
                        unitedResultSetPartialTempTable.Dispose();
                        unitedResultSetPartialTempTable = null;
                    }
                }

                // Media go up only after the tables and the temporary-table cleanup, while the
                // raised connection limit is still in effect.
                if (!string.IsNullOrWhiteSpace(pathToMediaDirectory))
                {
                    await InitialUploadMedias(databaseManager, pathToMediaDirectory, job, progressNotifycation, cancelToken);
                }
            }
        }

        /// <summary>
        /// Adds to a shared double without a lock: it takes a snapshot, computes the sum and swaps
        /// it in only if the value still equals the snapshot, retrying otherwise. With 1.0 plus 0.5
        /// and no contention the swap returns 1.0, the loop exits and the value is 1.5. If another
        /// thread had made it 2.0, the swap returns 2.0 and the next pass adds to 2.0. A NaN on
        /// either side leaves the value unchanged.
        /// </summary>
        static void Add(ref double currentValue, double increment)
        {
            double initialValue = currentValue;
            if (double.IsNaN(initialValue) || double.IsNaN(increment)) return;

            double computedValue;
            do
            {
                computedValue = initialValue;
                var newValue = computedValue + increment;
                initialValue = Interlocked.CompareExchange(ref currentValue, newValue, computedValue);
            }
            while (Math.Abs(initialValue - computedValue) >= double.Epsilon);
        }

        /// <summary>
        /// Sums COUNT() over the listed tables. Every name in tablesToUpload must exist or
        /// ExecuteScalar throws, while dynamicTables are counted only if present. A null connection
        /// yields 0.
        /// </summary>
        private long GetTotalRecordsInTables(IDatabaseQueue dbQueue, IEnumerable<string> tablesToUpload,
            params string[] dynamicTables)
        {
            long totalRecords = 0;
            dbQueue.ExecuteSync(conn =>
            {
                if (conn == null) return;
                using (var cmd = new SQLiteCommand(conn))
                {
                    foreach (var tableName in tablesToUpload)
                    {
                        cmd.CommandText = "SELECT COUNT() FROM " + tableName;
                        totalRecords += IntegralUnboxing.ToInt64(cmd.ExecuteScalar());
                    }
                    foreach (var tableName in dynamicTables)
                    {
                        if (SQLiteHelpers.IsTableExist(conn, tableName, false))
                        {
                            cmd.CommandText = "SELECT COUNT() FROM " + tableName;
                            totalRecords += IntegralUnboxing.ToInt64(cmd.ExecuteScalar());
                        }
                    }
                }
            });
            return totalRecords;
        }

        /// <summary>
        /// Same queries as GetTotalRecordsInTables but kept per table; a name listed twice is
        /// counted once, since the second write overwrites the first.
        /// </summary>
        private IDictionary<string, long> GetRecordsInTables(IDatabaseQueue dbQueue, IEnumerable<string> tablesToUpload,
            params string[] dynamicTables)
        {
            Dictionary<string, long> dict = new Dictionary<string, long>();
            dbQueue.ExecuteSync(conn =>
            {
                if (conn == null) return;
                using (var cmd = new SQLiteCommand(conn))
                {
                    foreach (var tableName in tablesToUpload)
                    {
                        cmd.CommandText = "SELECT COUNT() FROM " + tableName;
                        dict[tableName] = IntegralUnboxing.ToInt64(cmd.ExecuteScalar());
                    }
                    foreach (var tableName in dynamicTables)
                    {
                        if (SQLiteHelpers.IsTableExist(conn, tableName, false))
                        {
                            cmd.CommandText = "SELECT COUNT() FROM " + tableName;
                            dict[tableName] = IntegralUnboxing.ToInt64(cmd.ExecuteScalar());
                        }
                    }
                }
            });
            return dict;
        }

        /// <summary>
        /// Full upload as one committed job: the job is started, the data uploaded, progress
        /// committed, the job committed and the result passed to OnInitialJobFinishing. The finally
        /// block disposes the job and ends progress even on failure, leaving an uncommitted job
        /// behind.
        /// </summary>
        internal async Task UploadDatabase(IDatabaseManager databaseManager, string pathToMediaDirectory,
            bool includeMedia, IProgressNotificationTV progressNotification = null,
            CancellationToken cancelToken = default(CancellationToken))
        {
            progressNotification?.Begin();

            // The null journal provider is passed on to StartJob as is.
            var job = await StartJob(null, false, cancelToken);
            try
            {
                await UploadDatabase(job, databaseManager, pathToMediaDirectory, includeMedia, progressNotification,
                    cancelToken);

                progressNotification?.Commit();

                var jobResult = await job.Commit();
                var journalProvider = GetJournalProvider(databaseManager);
                OnInitialJobFinishing(jobResult, journalProvider);
                progressNotification?.Committed();
            }
            finally
            {
                await job.DisposeAsync();
                progressNotification?.End();
            }
        }

        /// <summary>
        /// Variant that does not wait for a commit result: the job id goes to storeJobIdAction,
        /// which must not be null, and only BeginCommit is called, so OnInitialJobFinishing is not
        /// called here.
        /// </summary>
        internal async Task UploadDatabase2(IDatabaseManager databaseManager, string pathToMediaDirectory,
            bool includeMedia, Action<string> storeJobIdAction, IProgressNotificationTV progressNotification = null,
            CancellationToken cancelToken = default(CancellationToken))
        {
            progressNotification?.Begin();

            var job = await StartJob(null, false, cancelToken);
            try
            {
                var journalProvider = databaseManager.GetTreeVaultJournalProvider();
                // AllowMedia is nullable; only an explicit true allows media in the tree-vault
                // journal provider.
                journalProvider.IsMediaAllowed = (job.AllowMedia == true);
                journalProvider.IsMediaUploadedToTreeVault = false;
                await UploadDatabase(job, databaseManager, pathToMediaDirectory, includeMedia, progressNotification,
                    cancelToken);
                storeJobIdAction(job.Id);
                progressNotification?.Commit();

                await job.BeginCommit();
            }
            finally
            {
                await job.DisposeAsync();
                progressNotification?.End();
            }
        }
        #endregion

        /// <summary>
        /// Fills the local database from the server inside one transaction on DatabaseQueue. It
        /// downloads the tables, dynamic filter data, filter item lists, service media and sticky
        /// notes, attaches the journal, then commits the transaction and the job. When withMedia is
        /// set, a second media job forked from the first downloads the rest. Settings persistence
        /// is off for the whole run and restored in the outer finally.
        /// </summary>
        public async Task DownloadDatabase(IDatabaseManager databaseManager, string pathToMediaDirectory,
            bool withMedia, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            var sqlDB = databaseManager as ISQLiteDatabaseManager;
            try
            {
                sqlDB.SettingsProvider.IsDisabled = true;
                IDatabaseQueue dbQueue = sqlDB.DatabaseQueue;
                using (EnablePersistConnectionsWithServer())
                {

                    using (var dbTransact = dbQueue.BeginTransaction())
                    {
                        IProgressExtender mprogress;
                        try
                        {
                            // Any failure while creating the sync tables is swallowed, so the
                            // download goes on; the sync table names are requested from the server
                            // below either way.
                            databaseManager.SyncManager.CreateTables();
                        }
                        catch { };

                        // OnJobFinished is the completion callback that removes the id again;
                        // registering the id means CancelNonCompletedJobs can clean up this job if
                        // the download is interrupted.
                        var job = await FtmJobService.Create(_documentId, OnJobFinished, false, cancelToken);
                        RememberStartedJob(job.Id, false);
                        JobResult jobResult;
                        try
                        {


                            var mediaList = await GetMediaService().GetMediaInfoList(cancelToken);
                            await GetMediaService().GetSizeOfAllMedia(cancelToken);

                            var dynamicFilterIdProvider = sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory
                                .GetDynamicFilterIdProvider();
                            // Unlike the upload, sync tables are always requested here, together
                            // with the dynamic filter id table and the cloud-specific tables.
                            List<string> tablesToDownload =
                                new List<string>(SqLiteJournalProvider.CommonTablesWithUidStrings);
                            tablesToDownload.AddRange(SqLiteJournalProvider.SyncTablesWithIdStrings);
                            tablesToDownload.Add(sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetTableName());
                            tablesToDownload.AddRange(SqLiteJournalProvider.CloudSpecificTables);
                            var tabelsRecordsCount =
                                await GetTablesRecordsCount(tablesToDownload);

                            long totalRecords = 0;
                            // Despite its name, this value is the fixed progress weight given to
                            // each table, to sticky notes and to the filter item lists.
                            const int coeffNumberOfMedia = 40;
                            var totalMediaNumber = mediaList.Count();

                            // One weighted step per table plus one for the sticky notes report and
                            // one for the "FilterItemList_" report. With 30 tables, 10000 server
                            // records and an empty local filter table: (32 × 40 + 10000) × 1.05 =
                            // 11844 progress units.
                            var initializeDFCount = tablesToDownload.Count + 1 + 1;
                            totalRecords += initializeDFCount * coeffNumberOfMedia;
                            totalRecords += dynamicFilterIdProvider.GetCount();
                            totalRecords += tabelsRecordsCount.Aggregate(0L,
                                (cnt, kvp) =>
                                {
                                    cnt += kvp.Value;
                                    return cnt;
                                });

                            // increase a little bit to have time to fill in changelog etc
                            totalRecords = (long)(totalRecords * 1.05);

                            // ProgressMediator spreads the record total and the media count over
                            // the caller's progress; without a caller it is null and every later
                            // report is skipped.
                            mprogress = progress != null ? new ProgressMediator(progress, totalRecords, totalMediaNumber) : null;

                            // Sticky notes are fetched and written at the same time as the table
                            // download, and the same dictionary is cleared after each note is
                            // written. The progress step is reported even when the server has no
                            // notes.
                            var downloadStockyNotes = Task.Run(async () =>
                            {
                                StickyNotesApi stikyApi = new StickyNotesApi();
                                var stickyNotes = await stikyApi.GetListOfStickyNotesAsync(_documentId, cancelToken);
                                if (stickyNotes?.Notes?.Count > 0)
                                {
                                    var snProv = sqlDB.StickyNoteProvider;
                                    Dictionary<string, object> recordDef = new Dictionary<string, object>();
                                    foreach (var note in stickyNotes.Notes)
                                    {
                                        recordDef["PersonID"] = note.PersonId;
                                        recordDef["NoteID"] = note.NoteId;
                                        recordDef["Text"] = note.Note;
                                        recordDef["CreatorEmail"] = note.Email;
                                        recordDef["CreatorAlias"] = note.Alias;
                                        recordDef["IsRead"] = false;
                                        recordDef["IsDetached"] = false;
                                        recordDef["IsProcessed"] = false;
                                        recordDef["CreateDate"] = note.Created;
                                        recordDef["UpdateDate"] = note.Modified;
                                        recordDef["AuthorID"] = note.AuthorId;
                                        recordDef["AuthorPersonID"] = note.AuthorPersonId;
                                        snProv.CreateObjectWithData(recordDef);
                                        recordDef.Clear();
                                    }
                                }
                                mprogress?.ReportTableProgress(sqlDB.StickyNotesTableName, coeffNumberOfMedia);
                            });

                            var journalProvider = GetJournalProvider(databaseManager);
                            // The cloud tables must exist before the download below writes into
                            // them.
                            journalProvider.EnsureCloudRelatedTablesAreCreated();

                            await _docApi.DownloadSpecificTablesInPieces2(_documentId,
                                dbQueue,
                                tablesToDownload,
                                tabelsRecordsCount,
                                cancelToken, mprogress);

                            // When the downloaded dynamic filter table has no rows, its provider
                            // is removed rather than left empty.
                            if (sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.GetDynamicFilterIdProvider().GetCount() == 0)
                            {
                                sqlDB.DynamicFilterProvider.DynamicFilterIdProviderFactory.RemoveDynamicFilterIdProvider();
                            }

                            // The filter item tables are known only after the main download. Each
                            // list table is created locally from Item2, then a second download
                            // fills them without progress reporting, and one fixed step is
                            // reported afterwards.
                            var filterItemsCollection = sqlDB.DynamicFilterItemProvider.GenerateListOfFilterItemsSetTable();
                            if (filterItemsCollection.Count > 0)
                            {
                                foreach (var item in filterItemsCollection)
                                {
                                    sqlDB.DynamicFilterItemProvider.CreateFilterItemList((int) item.Item2);
                                }
                                tablesToDownload = filterItemsCollection.Select(item => item.Item1).ToList();

                                tabelsRecordsCount = await GetTablesRecordsCount(tablesToDownload);
                                await _docApi.DownloadSpecificTablesInPieces2(_documentId,
                                    dbQueue,
                                    tablesToDownload,
                                    tabelsRecordsCount,
                                    cancelToken, null);
                            }

                            mprogress?.ReportTableProgress("FilterItemList_", coeffNumberOfMedia);

                            // Media that belong to the data job are fetched here with service set
                            // to true; the rest wait for the media job below.
                            await InitialDownloadMedias(databaseManager, pathToMediaDirectory, job, true, cancelToken, mprogress);

                            // If every sync table is still empty after the download, the sync
                            // tables are deleted.
                            await dbQueue.ExecuteAsync(conn =>
                            {
                                if (conn == null) return;
                                if (FtmDbFileHelper.IsAllSyncTablesAreEmpty(conn))
                                {
                                    databaseManager.SyncManager.DeleteTables();
                                }
                            });

                            // Awaited before the commit so the notes land in the same transaction;
                            // a failure in the note task surfaces here and the commit is skipped.
                            await downloadStockyNotes;

                            // Guid.Parse throws FormatException if the document id is not GUID
                            // text.
                            journalProvider.AttachToJournal(Guid.Parse(_documentId));
                            // The local transaction commits before the job commit, so a failing
                            // job commit leaves the downloaded data already committed locally.
                            dbTransact.Commit();
                            jobResult = await job.Commit(cancelToken);
                            // With media requested, the hook runs later with the media job's
                            // result instead of this one.
                            if (!withMedia)
                            {
                                OnInitialJobFinishing(jobResult, journalProvider);
                            }
                        }
                        catch (SQLiteException ex)
                        {
                            throw new DownloadDatabaseException(job.Id, ex.Message, ex);
                        }
                        catch (AggregateException excpt) when (excpt.Contains<SQLiteException>())
                        {
                            throw new DownloadDatabaseException(job.Id, excpt.Message, excpt);
                        }
                        finally
                        {
                            await job.DisposeAsync();
                        }

                        // jobResult is set only on the success path, since every catch above
                        // rethrows; its ForkId ties the media job to the committed data job.
                        if (withMedia)
                        {
                            var mediaJob = await FtmJobService.Create(_documentId, OnJobFinished, jobResult.ForkId, true,
                                cancelToken);
                            try
                            {
                                {
                                    var journalProvider = GetJournalProvider(databaseManager);

                                    // This job runs after the data job is disposed and after the
                                    // transaction has committed, so a media failure does not roll
                                    // back the downloaded tables.
                                    await InitialDownloadMedias(databaseManager, pathToMediaDirectory, mediaJob, false, cancelToken, mprogress);

                                    var mediaJobResult = await mediaJob.Commit(cancelToken);
                                    OnInitialJobFinishing(mediaJobResult, journalProvider);
                                }
                            }
                            catch (SQLiteException ex)
                            {
                                throw new DownloadDatabaseException(mediaJob.Id, ex.Message, ex);
                            }
                            catch (AggregateException excpt) when (excpt.Contains<SQLiteException>())
                            {
                                throw new DownloadDatabaseException(mediaJob.Id, excpt.Message, excpt);
                            }
                            finally
                            {
                                await mediaJob.DisposeAsync();
                            }
                        }
                    }
                }
            }
            finally
            {
                sqlDB.SettingsProvider.IsDisabled = false;
            }
        }

        /// <summary>
        /// Virtual, so subclasses can supply a different media service; this version builds a new
        /// instance on every call.
        /// </summary>
        public virtual IMediaCloudService GetMediaService()
        {
            return new FtmMediaCloudService(_documentId);
        }

        /// <summary>
        /// Runs the shared upload on the thread pool. Both the data job and the media job finish
        /// the same way: the job id is recorded as pending, the job committed and OnJobFinishing
        /// called; on failure the pending id is cleared and the exception rethrown.
        /// </summary>
        public virtual Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory,
            IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken))
        {
            return Task.Run(async () =>
            await UploadChanges(databaseManager, mediaDirectory,
                async job =>
                {
                var journalProvider = GetJournalProvider(databaseManager);

                    journalProvider.PendingJobId = job.Id;
                    try
                    {
                        var jobResult = await job.Commit(cancelToken);
                        OnJobFinishing(jobResult, journalProvider);
                    }
                    catch
                    {
                        journalProvider.PendingJobId = null;
                        throw;
                    }
                },
                async job =>
                {
                var journalProvider = GetJournalProvider(databaseManager);

                journalProvider.PendingJobId = job.Id;
                try
                {
                    var jobResult = await job.Commit(cancelToken);
                    OnJobFinishing(jobResult, journalProvider);
                }
                    catch
                    {
                        journalProvider.PendingJobId = null;
                        throw;
                    }
                }, progressNotification, cancelToken), cancelToken);
        }

        /// <summary>
        /// Runs without Task.Run. The data job commits and calls OnJobFinishing as in
        /// UploadChanges, but its pending id is left set when the commit fails. The media job is
        /// only started committing, with BeginCommit. previewUploadedJournal receives the records
        /// before anything is sent.
        /// </summary>
        public virtual Task UploadChanges2(IDatabaseManager databaseManager, string mediaDirectory,
            IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken),
            Action<IList<JournalRecord>> previewUploadedJournal = null)
        {
            return UploadChanges(databaseManager, mediaDirectory,
                async job =>
                {
                    var journalProvider = GetJournalProvider(databaseManager);
                    journalProvider.PendingJobId = job.Id;
                    try
                    {
                        var jobResult = await job.Commit(cancelToken);
                        OnJobFinishing(jobResult, journalProvider);
                    }
                    catch
                    {
                        throw;
                    }
                },
                async job =>
                {
                    var journalProvider = GetJournalProvider(databaseManager);
                    journalProvider.PendingJobId = job.Id;
                    await job.BeginCommit(cancelToken);
                }, progressNotification, cancelToken, previewUploadedJournal);

        }

        /// <summary>
        /// Reads the journal records since VersionMergedToCloud and, when there are none or the
        /// list is null, returns before starting any job, including the media job. Otherwise a data
        /// job sends the records and is finished by finishJob. A media job then pushes media
        /// changes, the journal is passed CurrentJournalVersion, and finishMediaJob runs if given;
        /// each job is disposed even when its step throws.
        /// </summary>
        protected virtual async Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory,
            Func<IJobService, Task> finishJob,
            Func<IJobService, Task> finishMediaJob = null,
            IProgressNotificationTV progressNotification = null,
            CancellationToken cancelToken = default(CancellationToken),
            Action<IList<JournalRecord>> previewUploadedJournal = null)
        {
            // The local database is committed before the journal is read.
            databaseManager.Commit();

            var journalProvider = GetJournalProvider(databaseManager);
            var localChanges = journalProvider.ChangesItemsFromVersionAndStartNew(journalProvider.VersionMergedToCloud, false);
            if (localChanges.Item3?.Any() != true) return; //nothing to upload

            previewUploadedJournal?.Invoke(localChanges.Item3);

            // A failure in the data job propagates before the media job starts, so media changes
            // are only processed after the data job has been finished.
            var job = await StartJob(journalProvider, false, cancelToken);
            try
            {
                await SendJournalRecords(localChanges.Item3, job, progressNotification, cancelToken);
                await finishJob(job);
            }
            finally
            {
                await job.DisposeAsync();
            }

            var mediaJob = await StartJob(journalProvider, true, cancelToken);
            try
            {
                // Media changes are read from VersionMergedToCloud before ApplyMergedChanges is
                // called below with CurrentJournalVersion.
                await ProcessChangedMedias(databaseManager, mediaDirectory, mediaJob, journalProvider.VersionMergedToCloud, cancelToken);

                journalProvider.ApplyMergedChanges(Enumerable.Empty<JournalRecord>(), journalProvider.CurrentJournalVersion);

                if (finishMediaJob != null) await finishMediaJob(mediaJob);
            }
            finally
            {
                await mediaJob.DisposeAsync();
            }
        }

        /// <summary>
        /// The sequence is enumerated once for Count when progress is given and again for the
        /// upload, so it must support being enumerated twice.
        /// </summary>
        protected async Task SendJournalRecords(IEnumerable<JournalRecord> journalRecords, IJobService job,
            IProgressNotificationTV progressNotifycation = null, CancellationToken cancelToken = default(CancellationToken))
        {
            var timer = Stopwatch.StartNew();

            if (progressNotifycation != null)
            {
                progressNotifycation.SetNumberOfParts(journalRecords.Count());
            }

            await UpdloadChanges(journalRecords, job, progressNotifycation, cancelToken);
        }

        /// <summary>
        /// Holds the buffer currently being uploaded; StartUpload re-initializes that stream before
        /// each send, so the same delegate can serve as the retry action.
        /// </summary>
        private class UploadJournalContentHelper
        {
            public CustomStreamProviderWrapper Stream { get; set; }
            private IJournalApi _journalApi;
            private string _jobId;
            public UploadJournalContentHelper(IJournalApi journalApi, string jobId)
            {
                _journalApi = journalApi;
                _jobId = jobId;
            }

            public async Task StartUpload(CancellationToken cancelToken)
            {
                await Stream.ReInitializeStream();
                await _journalApi.UploadJournalContentAsync(Stream, _jobId, cancelToken);
            }
        }

        /// <summary>
        /// Streams journal records as gzip chunks through two buffers: each chunk is serialized
        /// into one buffer while the previous chunk's upload, from the other buffer, is waited on.
        /// A buffer is cleared only after its own upload was waited on in the previous pass. With
        /// 60000 records and the 25000-record cap the chunks are 25000, 25000 and 10000. The fourth
        /// pass writes nothing, waits for the last upload and ends the loop.
        /// </summary>
        private async Task UpdloadChanges(IEnumerable<JournalRecord> journalRecords, IJobService job,
            IProgressNotificationTV progressNotifycation = null, CancellationToken cancelToken = default(CancellationToken))
        {
            using (var memoryStream1 = new MemoryStream())
            using (var memoryStream2 = new MemoryStream())
            {  
                var recordsEnumerator = journalRecords.GetEnumerator();

                int writtenRecordsCount = 0;
                int uploadedRecordsCount = 0;
                int uploadingRecordsCount = 0;

                var buf1 = new NonClosableStream(memoryStream1);
                var buf2 = new NonClosableStream(memoryStream2);

                Func<Stream, Task<Stream>> returnStreamToBegining = stream =>
               {
                   stream.Position = 0;
                   return Task.FromResult(stream);
               };

                CustomStreamProviderWrapper streamProvider1 = new CustomStreamProviderWrapper(buf1, true,
                    returnStreamToBegining, true);
                CustomStreamProviderWrapper streamProvider2 = new CustomStreamProviderWrapper(buf2, true,
                    returnStreamToBegining, true);

                CustomStreamProviderWrapper streamProvider = streamProvider1;

                Task uploadTask = null;
                var uploadHelper = new UploadJournalContentHelper(_journalApi, job.Id);
                do
                {
                    // Clearing position and length is what makes the buffer reusable; without it
                    // an old chunk's tail could follow a shorter new one.
                    streamProvider.Stream.Position = 0;
                    streamProvider.Stream.SetLength(0);
                    // Started before the wait below, so serializing this chunk overlaps the wait
                    // on the other buffer's upload.
                    Task<int> observeTask = SerializeJournalRecords(recordsEnumerator, streamProvider.Stream, cancelToken);

                    if (uploadTask != null)
                    {
                        // Called without await; uploadHelper.Stream still points at the pending
                        // upload's buffer here, since it is changed only after this wait, so a
                        // retry resends the right chunk.
                        DocumentApiExtension.WaitUploadAndRetryIfNeed(uploadTask, uploadHelper.StartUpload,  cancelToken);

                        uploadTask = null;
                        uploadedRecordsCount += uploadingRecordsCount;
                        if (progressNotifycation != null)
                            progressNotifycation.PartOfComplete(ProgressAction.AnotherPortion, uploadingRecordsCount);
                    }

                    writtenRecordsCount = await observeTask;
                    if (writtenRecordsCount > 0)
                    {
                        // The stream is set before StartUpload so the retry delegate reads this
                        // buffer.
                        uploadHelper.Stream = streamProvider;
                        uploadTask = uploadHelper.StartUpload(cancelToken);
                        uploadingRecordsCount = writtenRecordsCount;
                    }

                    // The buffers alternate every pass, including the final pass that writes
                    // nothing.
                    if (streamProvider == streamProvider1) streamProvider = streamProvider2;
                    else streamProvider = streamProvider1;

                } while (writtenRecordsCount > 0);

                if (uploadTask != null)
                {
                    DocumentApiExtension.WaitUploadAndRetryIfNeed(uploadTask, uploadHelper.StartUpload,  cancelToken);

                    uploadTask = null;
                    progressNotifycation?.PartOfComplete(ProgressAction.AnotherPortion, uploadedRecordsCount);
                }
            }
        }

        /// <summary>
        /// Gzips the next batch into destStream, stopping at the size or record limit given to the
        /// extension, and returns how many records were written; 0 means the enumerator is
        /// finished.
        /// </summary>
        private async Task<int> SerializeJournalRecords(
            IEnumerator<JournalRecord> recordsEnumerator, Stream destStream, CancellationToken cancelToken = default(CancellationToken))
        {
            const int cMaxBytesToStream = 300 * 1024; // 300 Kb
            const int cMaxRecordsToStream = 25000;

            int writtenRecordsCount = 0;
            // leaveOpen keeps the buffer usable for upload, and disposing the GZipStream before
            // returning writes the gzip trailer into it.
            using (
                GZipStream zipStream = new GZipStream(destStream, CompressionMode.Compress, true))
            {
                writtenRecordsCount = await recordsEnumerator.WriteJournalRecordsIntoStreamLimitedBySize(
                    zipStream,
                    cancelToken,
                    cMaxBytesToStream,
                    cMaxRecordsToStream);
            }

            return writtenRecordsCount;
        }

        /// <summary>
        /// Downloads the server journal after fromVersion, reads the whole body into one string and
        /// deserializes it on a task with the journal and binary converters; ToList materializes
        /// every record before the stream is disposed.
        /// </summary>
        public async Task<IEnumerable<JournalRecord>> GetJournalRecords(string fromVersion, CancellationToken cancelToken = default(CancellationToken))
        {
            using (var streamProvider = await _journalApi.SearchJournalRecordsAsync(_documentId, fromVersion, null, null, cancelToken))
            using (var reader = new StreamReader(streamProvider.Stream))
            {
                return await Task.Factory.StartNew(() =>
                {
                    var journalRecords = JsonConvert
                        .DeserializeObject<IEnumerable<JournalRecord>>(reader.ReadToEnd(), new JournalRecordConverter(), new BinaryConverter())
                        .ToList();
                    return journalRecords;
                }, cancelToken);
            }
        }

        /// <summary>
        /// Synchronous form of the same deserialization; disposing the reader also disposes the
        /// passed stream.
        /// </summary>
        private IEnumerable<JournalRecord> DeserializeChanges(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                var journalRecords = JsonConvert
                    .DeserializeObject<IEnumerable<JournalRecord>>(reader.ReadToEnd(), new JournalRecordConverter(), new BinaryConverter())
                    .ToList();
                return journalRecords;
            }
        }

        public Task<SyncStatusResponse> GetSyncStatus(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            return _syncStatus.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// Only a successful pending job clears the caches and raises OnChanged; a failed one
        /// changes nothing here.
        /// </summary>
        public void PendingJobCompleted(bool isSuccessfully)
        {
            if (isSuccessfully)
            {
                ResetCachedValues();
                DispatchingEventHandler.InvokeAsync(OnChanged, this, new EventArgs(), _eventDispatcher);
            }
        }

        /// <summary>
        /// Clears all four caches, so the next GetAsync on each one asks the server again.
        /// </summary>
        protected void ResetCachedValues()
        {
            _syncStatus.ResetCache();
            _model.ResetCache();
            _sharedDocInfo.ResetCache();
            _docStatus.ResetCache();
        }

        /// <summary>
        /// When the HTTP pool is a LimitedPersistentConnectionHttpClientPool, its
        /// persistent-connection count becomes 4 and the returned disposable restores the previous
        /// count; any other pool type makes both steps no-ops. Nested uses restore correctly only
        /// when disposed in reverse order.
        /// </summary>
        private IDisposable EnablePersistConnectionsWithServer()
        {
            var clientPool = HttpConfiguration.Default.ClientPool as LimitedPersistentConnectionHttpClientPool;
            var prevPersistantConectioCount = clientPool?.PersistentConnectionCount;
            if (prevPersistantConectioCount != null)
            {
                clientPool.PersistentConnectionCount = 4;
            }

            return new DelegateDisposableEntity(() =>
            {
                if (prevPersistantConectioCount != null)
                {
                    // The pool is read again at dispose time, which assumes the default pool is
                    // still of the limited type it was when the count was raised.
                    clientPool = HttpConfiguration.Default.ClientPool as LimitedPersistentConnectionHttpClientPool;
                    clientPool.PersistentConnectionCount = prevPersistantConectioCount.Value;
                }
            });
        }

        /// <summary>
        /// Adding an id already in the set leaves it unchanged, so registering a job twice is
        /// harmless.
        /// </summary>
        protected void RememberStartedJob(string jobId, bool isMediaJob)
        {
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
        /// Registered as the finish callback of jobs; it removes the id from the set matching the
        /// job's media flag, and the result string is not used here.
        /// </summary>
        protected void OnJobFinished(IJobService jobSrv, string result)
        {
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
        /// Data jobs are cancelled and media jobs are committed; both steps always run, and true
        /// means each one succeeded for every job.
        /// </summary>
        public async Task<bool> CancelNonCompletedJobs(CancellationToken cancelToken = default(CancellationToken))
        {
            var isSuccessCancelCommonJobs = await CancelNonCompletedCommonJobs(cancelToken);
            var isSuccessCommitMediaJobs = await CommitNonCompletedMediaJobs(cancelToken);
            return isSuccessCancelCommonJobs && isSuccessCommitMediaJobs;
        }

        /// <summary>
        /// The ids are copied under the lock and the lock is released during the network call. Only
        /// ids the server reports as cancelled are removed and have their stored job id deleted.
        /// Three jobs with two cancelled leave one in the set and return false; an empty set
        /// returns true at once.
        /// </summary>
        private async Task<bool> CancelNonCompletedCommonJobs(
            CancellationToken cancelToken = default(CancellationToken))
        {
            List<string> jobsToCancel;
            lock (_nonCompletedJobs)
            {
                if (_nonCompletedJobs.Count() == 0) return true;
                jobsToCancel = new List<string>(_nonCompletedJobs);
            }

            var removeSuccessfulResult = await FtmJobService.CancelFailedJobs(jobsToCancel, cancelToken);

            lock (_nonCompletedJobs)
            {
                foreach (var successfullyRemovedJobId in removeSuccessfulResult)
                    _nonCompletedJobs.Remove(successfullyRemovedJobId);
            }

            foreach (var successfullyRemovedJobId in removeSuccessfulResult)
                FileUtils.RemoveJobID(successfullyRemovedJobId);

            return removeSuccessfulResult.Count == jobsToCancel.Count;
        }

        /// <summary>
        /// Same pattern as the data-job cleanup, but leftover media jobs are committed on the
        /// server, and stored ids are removed with the media flag set.
        /// </summary>
        private async Task<bool> CommitNonCompletedMediaJobs(
            CancellationToken cancelToken = default(CancellationToken))
        {
            List<string> jobsToCommit;
            lock (_nonCompletedMediaJobsLock)
            {
                if (!_nonCompletedMediaJobs.Any()) return true;
                jobsToCommit = _nonCompletedMediaJobs.ToList();
            }

            var commitSuccessfulResult = await FtmJobService.CommitFailedMediaJobs(jobsToCommit, cancelToken);

            lock (_nonCompletedMediaJobsLock)
            {
                foreach (var successfullyRemovedJobId in commitSuccessfulResult)
                    _nonCompletedMediaJobs.Remove(successfullyRemovedJobId);
            }

            foreach (var sucessfulyCommittedJob in commitSuccessfulResult)
            {
                FileUtils.RemoveJobID(sucessfulyCommittedJob, true);
            }
            return commitSuccessfulResult.Count == jobsToCommit.Count;
        }

        public Task<SharedDocumentInfoResponse> GetDocumentSharingInfoAsync(
            TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            return _sharedDocInfo.GetAsync(acceptableCachePeriod, cancelToken);
        }

        /// <summary>
        /// Fetches the RTF invitation template and decodes it from Base64; any failure, including a
        /// network error or invalid Base64, yields null instead of an exception.
        /// </summary>
        public async Task<byte[]> GetInvitationMailTemplate(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var response = await _sharingApi.GetSharingMailTemplateAsync("rtf", cancellationToken);
                return Convert.FromBase64String(response.Template);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A missing response or viewer list counts as zero guests, as does the server's
        /// empty-sharing-list error; other errors reach the caller.
        /// </summary>
        public async Task<int> GetInvitedGuestsCount(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                var response = await GetDocumentSharingInfoAsync(acceptableCachePeriod, cancelToken);
                if (response?.Viewers == null) return 0;

                return response.Viewers.Count;
            }
            catch (HttpApiException excpt) when (excpt.HasErrorCode(Error.CodeEnum.SHARINGLISTEMPTY))
            {
                return 0;
            }
        }

        /// <summary>
        /// The executed event fires before the server call and the completed event always fires in
        /// finally, with Success false if the call threw; the exception still reaches the caller.
        /// </summary>
        public async Task StopSharing(string email, string documentName, CancellationToken cancellation = default(CancellationToken))
        {
            DispatchingEventHandler.InvokeAsync(SharingOperationExecuted, this, EventArgs.Empty, _eventDispatcher);
            bool sucess = false;
            try
            {
                var revokeRequest = new DocumentStopSharingRequest(email);
                await _sharingApi.StopDocumentSharingAsync(Id, revokeRequest, cancellation);
                sucess = true;
            }
            finally
            {
                DispatchingEventHandler.InvokeAsync(SharingOperationCompleted, this,
                    new TreeSharingOperationCompletedEventArgs()
                    {
                        TreeName = documentName,
                        Success = sucess,
                        Emails = new List<string>() {email},
                        Operation = TreeSharingOperations.StopSharing
                    }, _eventDispatcher);
            }
        }

        /// <summary>
        /// Sends an empty first list and the personalized invitations. On failure the exception
        /// propagates, so false is seen only by the completed event's handlers, never by the
        /// caller.
        /// </summary>
        public async Task<bool> ShareDocument(IList<PersonalizedInvitation> emails, string documentName, CancellationToken cancellation = default(CancellationToken))
        {
            DispatchingEventHandler.InvokeAsync(SharingOperationExecuted, this, EventArgs.Empty, _eventDispatcher);
            var sucess = false;
            try
            {
                var shareRequest = new DocumentShareRequest(new List<string>(), emails.ToList());
                await _sharingApi.ShareDocumentAsync(Id, shareRequest, cancellation);
                sucess = true;
            }

            finally
            {
                // The event lists every invited address whether or not the call succeeded.
                DispatchingEventHandler.InvokeAsync(SharingOperationCompleted, this,
                   new TreeSharingOperationCompletedEventArgs()
                   {
                       TreeName = documentName,
                       Success = sucess,
                       Emails = emails.Select(i => i.Email).ToArray(),
                       Operation = TreeSharingOperations.Sharing
                   }, _eventDispatcher);
            }
            return sucess;
        }

        /// <summary>
        /// Same event pattern as StopSharing, but the completed event carries no email list because
        /// sharing ends for every guest.
        /// </summary>
        public async Task<bool> StopSharingWithEveryone(string documentName, CancellationToken cancellation = default(CancellationToken))
        {
            DispatchingEventHandler.InvokeAsync(SharingOperationExecuted, this, EventArgs.Empty, _eventDispatcher);
            bool success = false;
            try
            {
                await _sharingApi.StopSharingAllAsync(Id, cancellation);
                success = true;

            }
            finally
            {
                DispatchingEventHandler.InvokeAsync(SharingOperationCompleted, this,
                    new TreeSharingOperationCompletedEventArgs
                    {
                        TreeName = documentName,
                        Success = success,
                        Operation = TreeSharingOperations.StopSharingAll
                    }, _eventDispatcher);
            }
            return success;
        }
    }
}
