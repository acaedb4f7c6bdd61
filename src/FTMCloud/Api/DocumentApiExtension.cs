/*
 * Moves the table content of a document between a local SQLite database and a server reached
 * through IDocumentApi, in both directions. Downloads fetch each table as JSON, either whole or in
 * offset/count pieces, and hand the text to an inserter. Uploads serialize tables to JSON in
 * temporary files, usually gzip-compressed and always encrypted with a per-file Rijndael key, then
 * send those files. Most piece-based paths run two stages at once: one piece is transferred over
 * the network while the previous piece is written to, or read from, the database, alternating
 * between two temp-file workspaces. The document-level entry points always handle the
 * CommonTablesWithUidStrings tables before the SyncTablesWithIdStrings tables, and parallel
 * variants cap concurrency at ServerAcceptedParallelsCount or 10.
 */
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.DF.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.NextDB;
using System.IO.Compression;
using System.Linq;
using System.Diagnostics;
using FTM.Data.NextDB.Core;
using FTM.Data.NextDB.Interfaces;
using FTM.Data.DB;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;
using FTM.Data.DB.SQLite;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using FTM.Data;
using System.Collections;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.ExceptionServices;

namespace Sync.JALTALOR.FTMCloud.Api
{
    /// <summary>
    /// Holds only constants and static methods, so concurrent calls share no state through the
    /// class itself, only through the arguments passed in (the connection, the queue and the
    /// progress objects).
    /// </summary>
    public static class DocumentApiExtension
    {
        /// <summary>
        /// Used both as MaxDegreeOfParallelism and as the number of worker tasks started by the
        /// piece-provider variants, so at most four table transfers or pieces run against the
        /// server at once on those paths.
        /// </summary>
        public const int ServerAcceptedParallelsCount = 4;

        /// <summary>
        /// Default number of records per download request; GetDownloadPieceSize returns a smaller
        /// value for a few specific tables.
        /// </summary>
        private const int DownloadPieceSize = 1000;
        /// <summary>
        /// Default records per upload piece for the count-based uploader; it also serves as the
        /// record cap passed to the size-limited serializer, so a size-limited piece never holds
        /// more than 5000 records.
        /// </summary>
        public const int UploadPieceRecordsCount = 5000;
        /// <summary>
        /// Byte budget for one size-limited upload piece: 300 * 1024 = 307200 bytes.
        /// </summary>
        public const int UploadPieceSizeInB = 300 * 1024;
        /// <summary>
        /// Number of re-sends after a failed upload, so one piece can be attempted at most four
        /// times before the error propagates.
        /// </summary>
        private const int ErrorOnUpload_MaxRetryCount = 3;
        /// <summary>
        /// Pause before each re-send; with three retries a piece that keeps failing waits 6 seconds
        /// in total before the last error is thrown.
        /// </summary>
        private const int ErrorOnUpload_DelayBeforeRepeatMs = 2000;

        /// <summary>
        /// Connection-based download of a whole document; the progress wrapper is created once and
        /// shared by both stages so its table total covers every table in both lists.
        /// </summary>
        public static async Task DownloadDocument(this IDocumentApi docApi, string syncId, SQLiteConnection conn, CancellationToken cancelToken = default(CancellationToken),
            IProgressExtender progress = null)
        {
            // The mediator is sized with the combined table count of both lists; when no progress
            // sink is given, null is passed on and every later progress call is skipped through
            // the null-conditional.
            var mprogress = progress != null
                ? new ProgressMediator(progress,
                    SqLiteJournalProvider.CommonTablesWithUidStrings.Length + SqLiteJournalProvider.SyncTablesWithIdStrings.Length)
                : null;
            // Data tables go first and sync tables second, each stage in its own transaction, so a
            // failure in the sync stage leaves the already committed data tables in place.
            await docApi.DownloadDataTables(syncId, conn, cancelToken, mprogress);
            await docApi.DownloadSyncTables(syncId, conn, cancelToken, mprogress);
        }

        /// <summary>
        /// Copies the static list of data-table names, so the list passed down never aliases the
        /// shared array.
        /// </summary>
        public static async Task DownloadDataTables(this IDocumentApi docApi, string syncId, SQLiteConnection conn, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            //Do it separately because of memory limits
            var tablesToDownload = new List<string>(SqLiteJournalProvider.CommonTablesWithUidStrings);
            // The whole list is downloaded within one transaction opened by
            // DownloadSpecificTables.
            await docApi.DownloadSpecificTables(syncId, conn, tablesToDownload, cancelToken, progress);
        }
        /// <summary>
        /// Same as the data-table stage, but for the tables named in SyncTablesWithIdStrings.
        /// </summary>
        public static async Task DownloadSyncTables(this IDocumentApi docApi, string syncId, SQLiteConnection conn, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            //Do it separately and consequentially because of PK references when processing DL in parallel mode
            //INSERT-UPDATE process
            var tablesToDownload = new List<string>(SqLiteJournalProvider.SyncTablesWithIdStrings);
            // These tables are downloaded only after the data tables have been committed by the
            // previous call in DownloadDocument.
            await docApi.DownloadSpecificTables(syncId, conn, tablesToDownload, cancelToken, progress);
        }

        /// <summary>
        /// Новая версия, на единой транзакции для всех скачиваемых таблиц
        /// </summary>
        /// <param name="conn">
        /// You can receive connection within a 'using' directive but it isn't necessary because the created connection
        /// will be closed and disposed inside 'using' directive automatically
        /// </param>
        public static async Task DownloadSpecificTables(this IDocumentApi docApi, string syncId, SQLiteConnection conn, List<string> tablesToDownload, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            // A single transaction spans every table in the list; Commit is reached only if all
            // inserts finish, and disposing an uncommitted SQLiteTransaction rolls it back, so a
            // failure on any table discards them all.
            using (var tran = conn.BeginTransaction())
            {
                // These four variables carry the previous table's insert task, stream and reader
                // into the next iteration of the loop, which is what lets the two stages overlap.
                Task insertOperationTask = null;
                Task<IResponceStreamProvider> downloadTask = null;
                StreamReader tableContentStreamReader = null;
                IResponceStreamProvider tableContentStreamProvider = null;

                try
                {
                    // Pipeline per step: request table N, wait for the insert of table N-1,
                    // release its stream, then wait for table N and start inserting it. With
                    // tables A and B, A's insert runs while B is being requested, and B's insert
                    // is awaited after the loop.
                    foreach (var downloadedTableName in tablesToDownload)
                    {
                        // The request is started before waiting on the previous insert, so the
                        // network transfer and the database write overlap.
                        downloadTask = docApi.DownloadTableAsync(syncId, downloadedTableName, null, null, cancelToken);

                        // Null only on the first iteration, when no insert has been started yet.
                        if (insertOperationTask != null)
                        {
                            // Must finish before the previous reader is disposed, because the
                            // insert is still reading from it.
                            await insertOperationTask;
                            // The provider is disposed first and the reader second; the reader is
                            // set to null so the finally block does not dispose it again.
                            tableContentStreamProvider.Dispose();
                            tableContentStreamReader.Dispose(); tableContentStreamReader = null;
                        }

                        // Any failure of the download surfaces here, after the previous table's
                        // insert has already completed.
                        tableContentStreamProvider = await downloadTask;
                        // The reader wraps the response stream directly, so the insert consumes
                        // the data as it arrives and the table is not buffered to disk.
                        tableContentStreamReader = new StreamReader(tableContentStreamProvider.Stream);

                        // Started but not awaited; the next loop iteration requests the following
                        // table while this insert runs.
                        insertOperationTask =
                            tableContentStreamReader.InsertContentIntoTable(downloadedTableName, conn, cancelToken);

                        // Progress is reported with 0 when the insert starts, not when it ends, so
                        // the last table is reported before its content has been written.
                        progress?.ReportTableProgress(downloadedTableName, 0);
                    }

                    //if started progress pocessing wait it completed
                    if (insertOperationTask != null)
                    {
                        // Waits for the insert of the last table; without this the commit could
                        // run before that table's rows were written.
                        await insertOperationTask;
                    }
                }
                finally
                {
                    // Releases whichever reader is still open, including on an exception thrown in
                    // the middle of the loop.
                    tableContentStreamReader?.Dispose();
                }

                // Reached only when every download and insert completed; an exception skips it and
                // the using block rolls the transaction back.
                tran.Commit();
            }
        }


        /// <summary>
        /// Queue-based download of a whole document; unlike the connection overload, the progress
        /// sink is passed down as-is, without a ProgressMediator.
        /// </summary>
        public static async Task DownloadDocument(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue,
            CancellationToken cancelToken = default(CancellationToken),
            IProgressExtender mprogress = null)
        {
            // Data tables first, then sync tables; the per-table record counts returned by the
            // piece downloader are discarded here.
            await docApi.DownloadDataTables(syncId, dbQueue, cancelToken, mprogress);
            await docApi.DownloadSyncTables(syncId, dbQueue, cancelToken, mprogress);
        }

        /// <summary>
        /// Routes the data tables through the piece-based downloader, which requests at most a few
        /// hundred or thousand records per call.
        /// </summary>
        public static async Task DownloadDataTables(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, CancellationToken cancelToken = default(CancellationToken),
            IProgressExtender progress = null)
        {
            //Do it separately because of memory limits
            var tablesToDownload = new List<string>(SqLiteJournalProvider.CommonTablesWithUidStrings);
            // The returned dictionary of record counts is awaited but not kept.
            await docApi.DownloadSpecificTablesInPieces(syncId, dbQueue, tablesToDownload, cancelToken, progress);
        }
        /// <summary>
        /// Sync tables go through the same piece-based downloader, after the data-table stage has
        /// finished.
        /// </summary>
        public static async Task DownloadSyncTables(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, CancellationToken cancelToken = default(CancellationToken),
            IProgressExtender progress = null)
        {
            //Do it separately and consequentially because of PK references when processing DL in parallel mode
            //INSERT-UPDATE process
            var tablesToDownload = new List<string>(SqLiteJournalProvider.SyncTablesWithIdStrings);
            // Runs only after DownloadDataTables has returned, so the two stages never overlap.
            await docApi.DownloadSpecificTablesInPieces(syncId, dbQueue, tablesToDownload, cancelToken, progress);
        }

        /// <summary>
        /// Downloads up to 10 tables at once. Each table's full response is first stored in an
        /// encrypted temporary file, then inserted through the database queue inside one queue
        /// transaction.
        /// </summary>
        public static async Task DownloadSpecificTables(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToDownload, 
            CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            // Parallel.ForEach blocks the calling thread, so the whole loop is pushed onto the
            // thread pool, which keeps the returned task asynchronous for the caller.
            await Task.Run(() =>
            {
                // One transaction covers every table; it is committed after Parallel.ForEach
                // returns and is left uncommitted if any table fails.
                using (var trans = dbQueue.BeginTransaction())
                {
                    // Cancelling the token stops new tables from starting and makes
                    // Parallel.ForEach throw OperationCanceledException; a failure in any body is
                    // rethrown as an AggregateException.
                    Parallel.ForEach(tablesToDownload, new ParallelOptions() { MaxDegreeOfParallelism = 10, CancellationToken = cancelToken }, 
                        downloadedTableName =>
                        {
                            // Each table gets its own Rijndael instance, and therefore its own
                            // randomly generated key and IV, so parallel bodies never share cipher
                            // state.
                            using (var rijAlg = Rijndael.Create())
                            {
                                // PKCS7 padding lets the decryptor strip the final block, so a
                                // response of any length round-trips through the file exactly.
                                rijAlg.Padding = PaddingMode.PKCS7;
                                using (var streamProvider = new EncryptedFileStreamWriterProvider(rijAlg))
                                {
                                    // .Result blocks this worker thread until the response
                                    // arrives; a failed request surfaces as an AggregateException.
                                    using (var tableContentStreamProvider = 
                                        docApi.DownloadTableAsync(syncId, downloadedTableName, null, null, cancelToken).Result)
                                    {
                                        // The whole response is copied to the encrypted file
                                        // before any database work begins, so the network read
                                        // never holds the database queue.
                                        tableContentStreamProvider.Stream.CopyTo(streamProvider.Stream);
                                    }
                                    // Closing writes the final cipher block; reading the file
                                    // before this point would yield truncated ciphertext.
                                    streamProvider.CloseStream();

                                    // The insert runs synchronously on the queue, so inserts from
                                    // parallel tables are handed to the queue one call at a time.
                                    dbQueue.ExecuteSync(conn =>
                                    {
                                        // When the queue supplies no connection, the table is
                                        // skipped and its progress is still reported as done.
                                        if (conn == null) return;
                                        using (var fstream = new FileStream(streamProvider.File,FileMode.Open))
                                        {
                                            // Uses the same key and IV that encrypted the file
                                            // during the download above.
                                            var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
                                            using (var csDecrypt = new CryptoStream(fstream, decryptor, CryptoStreamMode.Read))
                                            using (var tableContentStreamReader = new StreamReader(csDecrypt))
                                            {
                                                // Reads the decrypted JSON text and writes it into
                                                // the table through the connection supplied by the
                                                // queue.
                                                var opTask =
                                                    tableContentStreamReader.InsertContentIntoTable(downloadedTableName, conn, cancelToken);
                                                try
                                                {
                                                    // Wait(cancelToken) throws
                                                    // OperationCanceledException directly if the token
                                                    // fires while waiting; a fault inside the task
                                                    // arrives as an AggregateException instead.
                                                    opTask.Wait(cancelToken);
                                                    // Leaving the callback here lets the using blocks
                                                    // close the decryptor, the file and the reader
                                                    // before the queue moves on.
                                                    return;
                                                }
                                                catch (AggregateException ex) when (
                                                          ex.InnerException is OperationCanceledException oce &&
                                                          oce.CancellationToken == cancelToken)
                                                {
                                                    // a real cancellation, triggered by the caller
                                                    throw ex.InnerException;
                                                }
                                            }
                                        }
                                    });
                                }
                            }
                            // Reported after the insert has finished, with 0 as the amount.
                            progress?.ReportTableProgress(downloadedTableName, 0);
                        }
                        );

                    // Only reached when no body failed and nothing was cancelled, because
                    // Parallel.ForEach throws in either case.
                    trans.Commit();
                }
            }
                                    , cancelToken);
        }

        /// <summary>
        /// Picks the records-per-request size for one table, matching names case-insensitively. For
        /// example, "publication" in a 32-bit process gives 10; "Source" or "MediaFile" gives 500;
        /// "Publication" in a 64-bit process and any other table give 1000.
        /// </summary>
        internal static int GetDownloadPieceSize(string tableName)
        {
            return Environment.Is64BitProcess == false && tableName.Equals("Publication", StringComparison.OrdinalIgnoreCase)
                ? 10
                : tableName.Equals("MediaFile", StringComparison.OrdinalIgnoreCase) || tableName.Equals("Source", StringComparison.OrdinalIgnoreCase)
                    ? 500
                    : DownloadPieceSize;
        }

        /// <summary>
        /// Downloads up to four tables at once, each in offset/count pieces, and returns the record
        /// count used for each table. A count supplied by the caller is used as-is; otherwise the
        /// server is asked for it.
        /// </summary>
        public static async Task<IDictionary<string, long>> DownloadSpecificTablesInPieces(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToDownload,
            CancellationToken cancelToken2 = default(CancellationToken), IProgressExtender progress = null, IDictionary<string, long> tablesRecordsCount = null)
        {
            // Concurrent because several table bodies write to it at the same time.
            IDictionary<string, long> resultDict = new ConcurrentDictionary<string, long>();

            // Each body receives its own token from TaskParallel.ForEachAsync, and every call
            // inside the body uses that token rather than cancelToken2.
            await TaskParallel.ForEachAsync(tablesToDownload, async (downloadedTableName, cancelToken) =>
            {
                long recordsCount = 0;
                // The null-conditional makes the expression null when no dictionary was given, so
                // "!= true" covers both a missing dictionary and a missing key, and in either case
                // the server is asked for the count.
                if (tablesRecordsCount?.TryGetValue(downloadedTableName, out recordsCount) != true)
                {
                    // Содержит кол-во записей, отдаваемых API
                    var tableRecordsCount = await docApi.CountTableRecordsAsync(syncId, downloadedTableName, null, cancelToken);
                    recordsCount = tableRecordsCount.RecordsCount;
                }
                // Recorded before any download, so a table with zero records still appears in the
                // result with 0.
                resultDict[downloadedTableName] = recordsCount;

                // An empty table is reported at full table weight at once, and no files or writer
                // are created for it.
                if (recordsCount == 0)
                {
                    progress?.ReportTableProgress(downloadedTableName, (long)DownloadWeights.Table);
                    return;
                }


                // Two algorithm instances, one per workspace, so the file being inserted and the
                // file being downloaded have separate keys and separate transforms.
                var rijAlg = Rijndael.Create();
                var rijAlg2 = Rijndael.Create();
                {
                    // Each workspace pairs a file writer with the algorithm that encrypts it;
                    // tmpFileInfo names the workspace that receives the next download.
                    var tmpFileInfo1 = (new EncryptedFileStreamWriterProvider(rijAlg), rijAlg);
                    var tmpFileInfo2 = (new EncryptedFileStreamWriterProvider(rijAlg2), rijAlg2);
                    var tmpFileInfo = tmpFileInfo1;
                    // One writer serves every piece of this table; pieces never reach it at the
                    // same time, because the previous insert is always awaited before the next one
                    // starts.
                    var jsonTableContent2DbWriter = new JsonTableContent2DbWriter(downloadedTableName, dbQueue, cancelToken); 
                    // Holds the insert of the most recently downloaded piece; it is awaited before
                    // the following insert begins.
                    Task<long> saveToDbTask = null;

                    try
                    {
                        var downloadPieceSize = GetDownloadPieceSize(downloadedTableName);
                        // Offsets run 0, size, 2*size and so on while below the count. For 2300
                        // records with a size of 1000 the requests start at 0, 1000 and 2000; for
                        // 1200 Source records with a size of 500 they start at 0, 500 and 1000.
                        for (var i = 0; i < recordsCount; i += downloadPieceSize)
                        {
                            using (var tableContentStreamProvider =
                                await docApi.DownloadTableAsync(syncId, downloadedTableName, downloadPieceSize, i, cancelToken))
                            {
                                // The copy into the current workspace is started first, so it runs
                                // while the previous piece is still being inserted from the other
                                // workspace.
                                var downloadTask = tableContentStreamProvider.Stream.CopyToAsync(tmpFileInfo.Item1.Stream);

                                if (saveToDbTask != null)
                                {
                                    // The insert returns how many records it processed, and that
                                    // number is reported as table progress.
                                    var proccessedCount = await saveToDbTask;
                                    progress?.ReportTableProgress(downloadedTableName, proccessedCount);
                                }
                                // The copy must complete before the response provider is disposed
                                // at the end of this using block.
                                await downloadTask;
                            }
                            // Closing flushes the final encrypted block so the inserter reads a
                            // complete file.
                            tmpFileInfo.Item1.CloseStream();

                            // Not awaited here; this insert reads the current workspace's file
                            // while the next iteration downloads into the other workspace.
                            saveToDbTask = InsertJSonRecordIntoDatabase(tmpFileInfo.Item1.File, tmpFileInfo.Item2, jsonTableContent2DbWriter, cancelToken);                              

                            //Change currently saving and downloading data workspaces
                            // Attention: same objects should be compared only by references
                            if (tmpFileInfo.Item1 == tmpFileInfo1.Item1 && tmpFileInfo.Item2 == tmpFileInfo1.Item2) tmpFileInfo = tmpFileInfo2;
                            else tmpFileInfo = tmpFileInfo1;
                            // After the switch, this workspace is the one whose insert was awaited
                            // earlier in this iteration, so its old file can be released and
                            // replaced. On the first pass it simply replaces the unused initial
                            // writer.
                            tmpFileInfo.Item1.Dispose();
                            // The tuple is a value type, so this changes only the local copy held
                            // in tmpFileInfo.
                            tmpFileInfo.Item1 = new EncryptedFileStreamWriterProvider(tmpFileInfo.Item2);
                            // Writes the updated copy back into the matching slot, identified by
                            // its algorithm reference; without this the next switch comparison and
                            // the finally block would see the stale writer.
                            if (tmpFileInfo.Item2 == tmpFileInfo1.Item2) tmpFileInfo1 = tmpFileInfo; else tmpFileInfo2 = tmpFileInfo;
                        }

                        // Waits for the last piece's insert, which the loop leaves running when it
                        // exits.
                        if (saveToDbTask != null)
                        {
                            var proccessedCount = await saveToDbTask;
                            progress?.ReportTableProgress(downloadedTableName, proccessedCount);
                        }
                    }
                    finally
                    {
                        // Writer disposal errors are ignored so the algorithms and the table
                        // writer are still disposed.
                        try { tmpFileInfo1.Item1.Dispose(); } catch { }
                        if (tmpFileInfo1.Item2 != null) { tmpFileInfo1.Item2.Dispose(); }
                        try { tmpFileInfo2.Item1.Dispose(); } catch { }
                        if (tmpFileInfo2.Item2 != null) { tmpFileInfo2.Item2.Dispose(); }

                        // Disposed only after every piece of the table has been inserted or the
                        // loop has failed.
                        jsonTableContent2DbWriter.Dispose();
                    }
                }


                // Reported after all pieces, at full table weight, just as empty tables are
                // reported above.
                progress?.ReportTableProgress(downloadedTableName, (long)DownloadWeights.Table);
            }
                            , ServerAcceptedParallelsCount
                            , cancelToken2
                            );

            // Maps each table to the count that drove its loop, whether it came from the caller or
            // from the server.
            return resultDict; 
        }

        /// <summary>
        /// Reads a piece's encrypted file back as text and passes it to the table writer, returning
        /// the count the writer reports.
        /// </summary>
        private static async Task<long> InsertJSonRecordIntoDatabase(string jsonFileName, Rijndael rijAlg, JsonTableContent2DbWriter jsonTableContent2DbWriter, CancellationToken cancelToken = default(CancellationToken))
        {
            using (var fs = new FileStream(jsonFileName, FileMode.Open))
            {
                // Must use the same algorithm instance that encrypted this workspace's file, since
                // the key and IV live only in that object.
                var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
                using (var csDecrypt = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                using (var tableContentStreamReader = new StreamReader(csDecrypt))
                {
                    // Awaited inside the using blocks, so the file and the decrypting streams stay
                    // open until InsertValues has finished reading.
                    Task<long> insertOperationTask = jsonTableContent2DbWriter.InsertValues(tableContentStreamReader);
                    return await insertOperationTask;
                }
            }
        }


        /// <summary>
        /// Starts four workers that pull pieces (table, offset, count, writer) from a shared
        /// DownloadTablesInfoProvider until it runs out or a worker fails. Each worker runs the
        /// same two-workspace download/insert pipeline as DownloadSpecificTablesInPieces and
        /// returns each writer to the provider after its piece is inserted.
        /// </summary>
        public static async Task<IDictionary<string, long>> DownloadSpecificTablesInPieces2(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToDownload,
            IDictionary<string, long> tablesRecordsCount, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            // Shared by every worker through the closure; once one worker stores its thread id
            // here, the others stop taking new pieces at the top of their loops.
            int threadFailId;
            // The provider hands out pieces and writers to all workers and is disposed only after
            // Task.WhenAll has completed.
            using (var pieceProvider = new DownloadTablesInfoProvider(tablesToDownload, tablesRecordsCount, dbQueue, cancelToken, progress))
            {
                // Exactly ServerAcceptedParallelsCount workers run, however many tables or pieces
                // there are.
                var tasks = new Task[ServerAcceptedParallelsCount];
                threadFailId = default(int);
                for (int i = 0; i < ServerAcceptedParallelsCount; i++)
                {
                    tasks[i] = Task.Run(async () =>
                    {
                        // Each worker owns two algorithms and two workspaces, so workers never
                        // share files or keys.
                        var rijAlg = Rijndael.Create();
                        var rijAlg2 = Rijndael.Create();
                        {
                            var tmpFileInfo1 = (new EncryptedFileStreamWriterProvider(rijAlg), rijAlg); 
                            var tmpFileInfo2 = (new EncryptedFileStreamWriterProvider(rijAlg2), rijAlg2); 
                            var tmpFileInfo = tmpFileInfo1;
                            Task<long> saveToDbTask = null;
                            (string Name, long FromIndex, int Count, JsonTableContent2DbWriter JsonDbWriter) savedToDbPieceInfo = default((string Name, long FromIndex, int Count, JsonTableContent2DbWriter JsonDbWriter));

                            try
                            {
                                (string Name, long FromIndex, int Count, JsonTableContent2DbWriter JsonDbWriter) downloadedPieceInfo = default((string Name, long FromIndex, int Count, JsonTableContent2DbWriter JsonDbWriter));
                                // The piece is obtained first and the failure flag is checked
                                // afterwards; both must hold for the loop body to run.
                                while (pieceProvider.TryObtainPortionInfo(ref downloadedPieceInfo) && threadFailId==default(int))
                                {
                                    // The provider's long offset is cast to int for the API call.
                                    using (var tableContentStreamProvider =
                                        await docApi.DownloadTableAsync(syncId, downloadedPieceInfo.Name, downloadedPieceInfo.Count, (int)downloadedPieceInfo.FromIndex, cancelToken))
                                    {
                                        // The copy into the current workspace overlaps with the
                                        // insert of the worker's previous piece.
                                        var downloadTask = tableContentStreamProvider.Stream.CopyToAsync(tmpFileInfo.Item1.Stream);

                                        if (saveToDbTask != null)
                                        {
                                            var proccessedCount = await saveToDbTask;
                                            // Progress is reported under the name of the piece
                                            // whose insert just ended, which can be a different
                                            // table from the piece now downloading.
                                            progress?.ReportTableProgress(savedToDbPieceInfo.Name, proccessedCount);
                                            // Returns the writer only after its insert has
                                            // finished, so the provider never hands out a writer
                                            // that is still in use.
                                            pieceProvider.GiveBackJsonDbWriter(savedToDbPieceInfo.JsonDbWriter);
                                        }
                                        await downloadTask;
                                    }
                                    tmpFileInfo.Item1.CloseStream();

                                    // Kept so the insert result and the writer can be matched to
                                    // this piece after the next download, or after the loop ends.
                                    savedToDbPieceInfo = downloadedPieceInfo;
                                    saveToDbTask = InsertJSonRecordIntoDatabase(tmpFileInfo.Item1.File, tmpFileInfo.Item2, savedToDbPieceInfo.JsonDbWriter, cancelToken);

                                    //Change currently saving and downloading data workspaces
                                    // Attention: same objects should be compared only by references
                                    if (tmpFileInfo.Item1 == tmpFileInfo1.Item1 && tmpFileInfo.Item2 == tmpFileInfo1.Item2) tmpFileInfo = tmpFileInfo2;
                                    else tmpFileInfo = tmpFileInfo1;
                                    // As in the single-table version, the workspace switched to is
                                    // the one whose insert has already been awaited, so its writer
                                    // can be replaced.
                                    tmpFileInfo.Item1.Dispose();
                                    tmpFileInfo.Item1 = new EncryptedFileStreamWriterProvider(tmpFileInfo.Item2);
                                    // Copies the updated value tuple back into the slot that owns
                                    // this algorithm.
                                    if (tmpFileInfo.Item2 == tmpFileInfo1.Item2) tmpFileInfo1 = tmpFileInfo; else tmpFileInfo2 = tmpFileInfo;
                                }

                                // Completes the worker's last insert, reports it and returns its
                                // writer.
                                if (saveToDbTask != null)
                                {
                                    var proccessedCount = await saveToDbTask;
                                    progress?.ReportTableProgress(savedToDbPieceInfo.Name, proccessedCount);
                                    pieceProvider.GiveBackJsonDbWriter(savedToDbPieceInfo.JsonDbWriter);
                                }
                            }
                            catch(Exception)
                            {
                                // Records which worker failed so the others stop pulling pieces;
                                // the exception itself still propagates through this worker's
                                // task.
                                threadFailId = Thread.CurrentThread.ManagedThreadId;
                                // A bare throw keeps the original stack trace.
                                throw;
                            }
                            finally
                            {
                                // Runs on success and on failure; writer disposal errors are
                                // ignored so both algorithms are still disposed.
                                try { tmpFileInfo1.Item1.Dispose(); } catch { }
                                if (tmpFileInfo1.Item2 != null) { tmpFileInfo1.Item2.Dispose(); }
                                try { tmpFileInfo2.Item1.Dispose(); } catch { }
                                if (tmpFileInfo2.Item2 != null) { tmpFileInfo2.Item2.Dispose(); }
                            }
                        }
                    });
                }

                // Completes when every worker ends; if any worker threw, awaiting rethrows the
                // first exception.
                await Task.WhenAll(tasks);

                // Returns the caller's dictionary unchanged; this method does not fill it.
                return tablesRecordsCount;
            }
        }

        /// <summary>
        /// Records per upload piece, matched case-insensitively: 2500 for "MediaFile" or "Source",
        /// 5000 for any other table.
        /// </summary>
        private static int GetUploadPieceSize(string tableName)
        {
            return tableName.Equals("MediaFile", StringComparison.OrdinalIgnoreCase) ||  tableName.Equals("Source", StringComparison.OrdinalIgnoreCase)
                ? 2500
                : UploadPieceRecordsCount; 
        }

        /// <summary>
        /// Produces a quoted SQLite identifier by doubling any embedded double quotes: my"tab
        /// becomes "my""tab". A null name yields an empty quoted pair, because null concatenates as
        /// an empty string.
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            return "\"" + tableName?.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Uploads data tables first; sync tables follow only when the flag is set.
        /// </summary>
        public static async Task UploadDocument(this IDocumentApi docApi, string syncId, SQLiteConnection conn, IJobService job, bool areSyncTablesMustBeUploaded, CancellationToken cancelToken = default(CancellationToken))
        {
            await docApi.UploadDataTables(syncId, conn, job, cancelToken);
            if(areSyncTablesMustBeUploaded) await docApi.UploadSyncTables(syncId, conn, job, cancelToken);
        }

        /// <summary>
        /// Queue-based document upload, in the same order as the connection overload; the callback
        /// receives record counts as pieces finish.
        /// </summary>
        public static async Task UploadDocument(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, IJobService job, bool areSyncTablesMustBeUploaded, Action<long> progressForTableCompleted = null, 
            CancellationToken cancelToken = default(CancellationToken))
        {
            // The data-table stage must finish before the sync-table stage starts.
            await docApi.UploadDataTables(syncId, dbQueue, job, progressForTableCompleted, cancelToken);
            if (areSyncTablesMustBeUploaded) await docApi.UploadSyncTables(syncId, dbQueue, job, progressForTableCompleted, cancelToken);
        }

        /// <summary>
        /// Sends whole data tables over a single connection through the gzip pipeline of
        /// UploadSpecificTables2.
        /// </summary>
        public static async Task UploadDataTables(this IDocumentApi docApi, string syncId, SQLiteConnection conn, IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            //Do it separately because of memory limits
            var tablesToUpload = new List<string>(SqLiteJournalProvider.CommonTablesWithUidStrings);
            // The list is a copy of the static array, so the callee receives a fresh list.
            await docApi.UploadSpecificTables2(syncId, conn, tablesToUpload, job, cancelToken);
        }
        /// <summary>
        /// Sends whole sync tables over the same connection, after the data tables.
        /// </summary>
        public static async Task UploadSyncTables(this IDocumentApi docApi, string syncId, SQLiteConnection conn, IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            //Process INSERT and UPDATE operations
            var tablesToUpload = new List<string>(SqLiteJournalProvider.SyncTablesWithIdStrings); 
            await docApi.UploadSpecificTables2(syncId, conn, tablesToUpload, job, cancelToken);
        }
        /// <summary>
        /// Sends data tables in size-limited pieces, up to four tables at once.
        /// </summary>
        public static async Task UploadDataTables(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, IJobService job, 
            Action<long> progressForTableCompleted = null, CancellationToken cancelToken = default(CancellationToken))
        {
            //Do it separately because of memory limits
            var tablesToUpload = new List<string>(SqLiteJournalProvider.CommonTablesWithUidStrings);
            // Goes through UploadSpecificTables2InPieces3, which uses each local table name as the
            // server table name.
            await docApi.UploadSpecificTables2InPieces3(syncId, dbQueue, tablesToUpload, job, progressForTableCompleted, cancelToken);
        }
        /// <summary>
        /// Sends sync tables in size-limited pieces, after the data tables when called from
        /// UploadDocument.
        /// </summary>
        public static async Task UploadSyncTables(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, IJobService job, 
            Action<long> progressForTableCompleted = null, CancellationToken cancelToken = default(CancellationToken))
        {
            //Process INSERT and UPDATE operations
            var tablesToUpload = new List<string>(SqLiteJournalProvider.SyncTablesWithIdStrings);
            // Same piece uploader as the data-table stage.
            await docApi.UploadSpecificTables2InPieces3(syncId, dbQueue, tablesToUpload, job, progressForTableCompleted, cancelToken);
        }


        #region Original version without Gzip (need server improvment)

        /// <summary>
        /// Sequential pipeline without compression: while one table's encrypted file is being
        /// uploaded, the next table is serialized into a new temp file. A single key and IV, taken
        /// from one algorithm instance, encrypt every file.
        /// </summary>
        [Obsolete("It uses IDocumentApi.Uploadable method that compress by gzip content into memory before sending")]
        public static async Task UploadSpecificTables(this IDocumentApi docApi, string syncId, SQLiteConnection conn, List<string> tablesToUpload, IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            // One algorithm for every table; each file gets a fresh encryptor or decryptor from
            // it, since a transform is not reused after it has finished.
            using (var rijAlg = Rijndael.Create())
            {
                rijAlg.Padding = PaddingMode.PKCS7;

                // These variables carry the upload in flight, with its open streams and file path,
                // into the next iteration.
                Task loadFromDbTask = null;
                Task uploadTask = null;
                FileStream fs2 = null;
                CryptoStream csEncrypt2 = null;
                string tempPath2 = null;

                try
                {
                    foreach (var uploadededTableName in tablesToUpload)
                    {
                        // GetTempFileName creates an empty file on disk; FileMode.Create then
                        // truncates and reuses it.
                        var tempPath = Path.GetTempFileName();

                        using (var fs = new System.IO.FileStream(tempPath, FileMode.Create))
                        {
                            var encryptor = rijAlg.CreateEncryptor();
                            using (var csEncrypt = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                            using (var sw = new StreamWriter(csEncrypt))
                            using (JsonWriter writer = new JsonTextWriter(sw))
                            {
                                // Passes -1 for both the start index and the count, unlike the
                                // piece-based callers, which pass a real range.
                                loadFromDbTask = JsonExtension.WriteTableIntoStream(uploadededTableName, conn, writer, cancelToken, -1, -1);
                                // The previous table's upload is awaited while this table is being
                                // serialized, so the database read and the network send overlap.
                                if (uploadTask != null)
                                {
                                    await uploadTask;
                                    csEncrypt2.Dispose(); //In the end of using block flushes all data into file
                                    fs2.Dispose();
                                    // The previous file is deleted only after its upload and its
                                    // streams are finished; deletion errors are ignored.
                                    try { File.Delete(tempPath2); } catch { }
                                }
                                // Serialization must finish inside the using blocks, so the final
                                // flush and the closing cipher block are written before the file
                                // is reopened.
                                await loadFromDbTask;
                            }
                        }


                        // Remembers this file so the next iteration, or the finally block, can
                        // close and delete it.
                        tempPath2 = tempPath;
                        // The file stays open here and is closed only after its upload completes,
                        // in the next iteration or in the finally block.
                        fs2 = new FileStream(tempPath2, FileMode.Open);
                        var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
                        csEncrypt2 = new CryptoStream(fs2, decryptor, CryptoStreamMode.Read);

                        // Not awaited here; the upload reads the decrypted stream while the next
                        // table is serialized.
                        uploadTask = docApi.UploadTableContentAsync(csEncrypt2, job.Id, uploadededTableName, cancelToken);
                    }

                    // Waits for the last table's upload, which no later iteration would otherwise
                    // await.
                    if (uploadTask != null)
                    {
                        await uploadTask;
                    }
                }
                finally
                {
                    // Closes the streams of the last or interrupted upload and deletes its file,
                    // ignoring deletion errors.
                    if (csEncrypt2 != null)
                        csEncrypt2.Dispose();
                    if (fs2 != null)
                        fs2.Dispose();
                    if (tempPath2 != null)
                    {
                        try { File.Delete(tempPath2); } catch { }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Sequential pipeline with compression: each table is written as JSON, gzip-compressed and
        /// encrypted into a temp file, which is then uploaded while the next table is serialized.
        /// </summary>
        public static async Task UploadSpecificTables2(this IDocumentApi docApi, string syncId, SQLiteConnection conn, List<string> tablesToUpload, IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            // One algorithm serves every file in this call, with a fresh transform created for
            // each one.
            using (var rijAlg = Rijndael.Create())
            {
                rijAlg.Padding = PaddingMode.PKCS7;

                Task loadFromDbTask = null;
                Task uploadTask = null;
                // Owns the file that is currently uploading; it is disposed only once that upload
                // has completed.
                EncryptedFileStreamReaderProvider streamProvider = null;
                string tempPath2 = null;

                try
                {
                    foreach (var uploadededTableName in tablesToUpload)
                    {
                        var tempPath = Path.GetTempFileName();

                        using (var fs = new System.IO.FileStream(tempPath, FileMode.Create))
                        {
                            var encryptor = rijAlg.CreateEncryptor();
                            // Stream chain: JSON writer, then StreamWriter, then GZip, then
                            // CryptoStream, then the file. The using blocks unwind in reverse
                            // order, so gzip writes its trailer into the cipher stream before the
                            // final cipher block is written.
                            using (var csEncrypt = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                            using (var gzip = new GZipStream(csEncrypt, CompressionMode.Compress, true))
                            using (var sw = new StreamWriter(gzip))
                            using (JsonWriter writer = new JsonTextWriter(sw))
                            {
                                // As in the uncompressed version, -1 and -1 are passed for the
                                // start index and count.
                                loadFromDbTask = JsonExtension.WriteTableIntoStream(uploadededTableName, conn, writer, cancelToken, -1, -1);
                                if (uploadTask != null)
                                {
                                    // The previous upload is awaited while this table serializes;
                                    // its provider is then disposed and its file deleted.
                                    await uploadTask;
                                    streamProvider.Dispose();
                                    streamProvider = null;

                                    // Deletion happens after the provider is disposed, so the file
                                    // is no longer open when it is removed.
                                    try { File.Delete(tempPath2); } catch { }
                                }
                                // Awaited inside the using blocks so every stream is flushed and
                                // closed before the file is reopened for reading.
                                await loadFromDbTask;
                            }
                        }


                        tempPath2 = tempPath;
                        // Opens the finished file for reading with the same algorithm that
                        // encrypted it.
                        streamProvider = new EncryptedFileStreamReaderProvider(rijAlg, tempPath2, true);


                        // The upload receives the provider rather than a raw stream, and the loop
                        // moves on without awaiting it.
                        uploadTask = docApi.UploadTableContentAsync(streamProvider, job.Id, uploadededTableName, cancelToken);
                    }

                    // The final upload is awaited before the finally block removes its file.
                    if (uploadTask != null)
                    {
                        await uploadTask;
                    }
                }
                finally
                {
                    // Disposes the provider of the last or interrupted upload and deletes its
                    // file, ignoring deletion errors.
                    if (streamProvider != null)
                    {
                        streamProvider.Dispose();
                        streamProvider = null;
                    }

                    if (tempPath2 != null)
                    {
                        try { File.Delete(tempPath2); } catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Uploads up to 10 tables at once without compression. Each table is serialized whole
        /// under the database queue into its own encrypted file and then uploaded while the worker
        /// thread blocks.
        /// </summary>
        [Obsolete("It uses IDocumentApi.Uploadable method that compress by gzip content into memory before sending")]
        public static async Task UploadSpecificTables(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToUpload, IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            // Parallel.ForEach blocks, so it is run on the thread pool and the method stays
            // awaitable.
            await Task.Run(() =>
            {
                Parallel.ForEach(tablesToUpload, new ParallelOptions() { MaxDegreeOfParallelism = 10, CancellationToken = cancelToken }, 
                    uploadededTableName =>
                {
                    // Created before the try so the finally block can always delete it.
                    var tempPath = Path.GetTempFileName();

                    // A per-table algorithm gives each parallel body its own key and avoids
                    // sharing transforms between threads.
                    using (var rijAlg = Rijndael.Create())
                    {
                        rijAlg.Padding = PaddingMode.PKCS7;

                        try
                        {
                            using (var fs = new System.IO.FileStream(tempPath, FileMode.Create))
                            {
                                var encryptor = rijAlg.CreateEncryptor();
                                using (var csEncrypt = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                                using (var sw = new StreamWriter(csEncrypt))
                                using (JsonWriter writer = new JsonTextWriter(sw))
                                {
                                    // The queue's connection is used only inside this callback,
                                    // and serialization is waited on inside it, so the file is
                                    // complete once ExecuteSync returns.
                                    dbQueue.ExecuteSync(conn =>
                                    {
                                        // With no connection, nothing is read from the table; the
                                        // file holds only what the writers flush when they are
                                        // disposed.
                                        if (conn == null) return;
                                        var loadFromDbTask = JsonExtension.WriteTableIntoStream(uploadededTableName, conn, writer, cancelToken, -1, -1);
                                        try
                                        {
                                            // A cancellation of this token is rethrown unwrapped;
                                            // any other failure leaves as an AggregateException.
                                            loadFromDbTask.Wait(cancelToken);
                                        }
                                        catch (AggregateException ex) when (
                                                  ex.InnerException is OperationCanceledException oce &&
                                                 oce.CancellationToken == cancelToken)
                                        {
                                            // a real cancellation, triggered by the caller
                                            throw ex.InnerException;
                                        }
                                    });
                                }
                            }

                            // The file is reopened only after the writing streams have been
                            // closed, so the ciphertext is complete.
                            using (var fs = new System.IO.FileStream(tempPath, FileMode.Open))
                            {
                                var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
                                using (var csEncrypt = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                                {
                                    // The upload reads plain JSON through the decrypting stream,
                                    // straight from disk.
                                    var uploadTask = docApi.UploadTableContentAsync(csEncrypt, job.Id, uploadededTableName, cancelToken);
                                    try
                                    {
                                        // Blocks this worker until the upload finishes, so the
                                        // file is deleted only after the send.
                                        uploadTask.Wait(cancelToken);
                                    }
                                    catch (AggregateException ex) when (
                                        ex.InnerException is OperationCanceledException oce &&
                                        oce.CancellationToken == cancelToken)
                                    {
                                        // a real cancellation, triggered by the caller
                                        throw ex.InnerException;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Runs whether serialization or upload succeeded or failed, and
                            // ignores deletion errors.
                            if (tempPath != null)
                            {
                                try { File.Delete(tempPath); } catch { }
                            }
                        }
                    }
                }
                );
            }
            , cancelToken );
        }

        /// <summary>
        /// Same per-table flow as the uncompressed parallel version, but gzip-compressed, limited
        /// to ServerAcceptedParallelsCount tables at once, and uploaded through an
        /// EncryptedFileStreamReaderProvider.
        /// </summary>
        public static async Task UploadSpecificTables2(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToUpload, IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            await Task.Run(() =>
            {
                Parallel.ForEach(tablesToUpload, new ParallelOptions() { MaxDegreeOfParallelism = ServerAcceptedParallelsCount, CancellationToken = cancelToken }, 
                    uploadededTableName =>
                    { 
                        // Each table has its own temp file, deleted in the finally block below.
                        var tempPath = Path.GetTempFileName();

                        using (var rijAlg = Rijndael.Create())
                        {
                            rijAlg.Padding = PaddingMode.PKCS7;

                            try
                            {
                                using (var fs = new System.IO.FileStream(tempPath, FileMode.Create))
                                {
                                    var encryptor = rijAlg.CreateEncryptor();
                                    // Gzip is told to leave the cipher stream open, so the cipher
                                    // stream is closed by its own using block after gzip has
                                    // written its trailer.
                                    using (var csEncrypt = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                                    using (var gzip = new GZipStream(csEncrypt, CompressionMode.Compress, true))
                                    using (var sw = new StreamWriter(gzip))
                                    using (JsonWriter writer = new JsonTextWriter(sw))
                                    {
                                        // The whole table is serialized while this call holds the
                                        // database queue.
                                        dbQueue.ExecuteSync(conn =>
                                        {
                                            if (conn == null) return;
                                            var loadFromDbTask = JsonExtension.WriteTableIntoStream(uploadededTableName, conn, writer, cancelToken, -1, -1);
                                            try
                                            {
                                                loadFromDbTask.Wait(cancelToken);
                                            }
                                            catch (AggregateException ex) when (
                                                      ex.InnerException is OperationCanceledException oce &&
                                                     oce.CancellationToken == cancelToken)
                                            {
                                                // a real cancellation, triggered by the caller
                                                throw ex.InnerException;
                                            }
                                        });
                                    }
                                }

                                // The provider decrypts the file for the upload and is disposed
                                // once the upload has been waited on.
                                using (var streamProvider = new EncryptedFileStreamReaderProvider(rijAlg, tempPath, true))
                                {
                                    var uploadTask = docApi.UploadTableContentAsync(streamProvider, job.Id, uploadededTableName, cancelToken);
                                    try
                                    {
                                        // Blocks until the table has been sent; the wrapped
                                        // cancellation is unwrapped as in the serialization step.
                                        uploadTask.Wait(cancelToken);
                                    }
                                    catch (AggregateException ex) when (
                                        ex.InnerException is OperationCanceledException oce &&
                                        oce.CancellationToken == cancelToken)
                                    {
                                        // a real cancellation, triggered by the caller
                                        throw ex.InnerException;
                                    }
                                }
                            }
                            finally
                            {
                                // The file is deleted on success and on failure alike, with errors
                                // ignored.
                                if (tempPath != null)
                                {
                                    try { File.Delete(tempPath); } catch { }
                                }
                            }

                        }
                    }
                );
            }
            , cancelToken);
        }


        /// <summary>
        /// Uploads up to 10 tables at once; within one table the pieces are sent one after another,
        /// and each piece is serialized into the same temp file and uploaded before the next piece
        /// overwrites it.
        /// </summary>
        public static async Task UploadSpecificTables2InPieces(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToUpload, IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            await Task.Run(() =>           
                Parallel.ForEach(tablesToUpload, new ParallelOptions() { MaxDegreeOfParallelism = 10, CancellationToken = cancelToken },
                    uploadededTableName =>
            {
                // A single file per table, rewritten for every piece.
                var tempPath = Path.GetTempFileName();

                long recordsCount = 0;
                // The row count fixes the number of pieces before any serialization starts.
                dbQueue.ExecuteSync(conn =>
                {
                    if (conn == null) return;
                    // The table name is quoted so a name containing quotes or spaces still forms a
                    // valid identifier.
                    using (var selectCountCmd = new SQLiteCommand("SELECT COUNT() FROM " + QuoteTableName(uploadededTableName), conn))
                    {
                        // Converts the scalar from ExecuteScalar to a long row count.
                        recordsCount = IntegralUnboxing.ToInt64(selectCountCmd.ExecuteScalar());
                    }
                });


                using (var rijAlg = Rijndael.Create())
                {
                    rijAlg.Padding = PaddingMode.PKCS7;

                    try
                    {
                        var uploadPieceSize = GetUploadPieceSize(uploadededTableName); 
                        // For 12,000 rows and a piece size of 5000, pieces start at 0, 5000 and
                        // 10000, so three uploads are made; a table with no rows makes none.
                        for (long i = 0; i < recordsCount; i += uploadPieceSize)
                        {
                            // FileMode.Create truncates the previous piece's content, which has
                            // already been sent because each upload is waited on before the loop
                            // continues.
                            using (var fs = new System.IO.FileStream(tempPath, FileMode.Create))
                            {
                                var encryptor = rijAlg.CreateEncryptor();
                                using (var csEncrypt = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                                using (var gzip = new GZipStream(csEncrypt, CompressionMode.Compress, true))
                                using (var sw = new StreamWriter(gzip))
                                using (JsonWriter writer = new JsonTextWriter(sw))
                                {
                                    dbQueue.ExecuteSync(conn =>
                                    {
                                        if (conn == null) return;
                                        // Serializes only the rows from index i up to the piece
                                        // size.
                                        var loadFromDbTask = JsonExtension.WriteTableIntoStream(uploadededTableName, conn, writer, cancelToken, i, uploadPieceSize);
                                        try
                                        {
                                            loadFromDbTask.Wait(cancelToken);
                                        }
                                        catch (AggregateException ex) when (
                                                  ex.InnerException is OperationCanceledException oce &&
                                                 oce.CancellationToken == cancelToken)
                                        {
                                            // a real cancellation, triggered by the caller
                                            throw ex.InnerException;
                                        }
                                    });
                                }
                            }

                            // The upload reads the just-closed file through a decrypting provider,
                            // and the provider is disposed before the next piece rewrites the
                            // file.
                            using (var streamProvider = new EncryptedFileStreamReaderProvider(rijAlg, tempPath, true))
                            {
                                var uploadTask = docApi.UploadTableContentAsync(streamProvider, job.Id, uploadededTableName, cancelToken);
                                try
                                {
                                    uploadTask.Wait(cancelToken);
                                }
                                catch (AggregateException ex) when (
                                    ex.InnerException is OperationCanceledException oce &&
                                    oce.CancellationToken == cancelToken)
                                {
                                    // a real cancellation, triggered by the caller
                                    throw ex.InnerException;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (tempPath != null)
                        {
                            try { File.Delete(tempPath); } catch { }
                        }
                    }
                }
            }
            ),
                cancelToken
                );
        }

        /// <summary>
        /// Uploads up to four tables at once. Within a table, two temp files, each with its own
        /// algorithm, alternate: piece n+1 is serialized into one file while piece n uploads from
        /// the other, and the callback is invoked as each upload completes.
        /// </summary>
        public static async Task UploadSpecificTables2InPieces2(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToUpload, IJobService job,
            Action<long> progressForTableCompleted = null, CancellationToken cancelToken = default(CancellationToken))
        {
            await Task.Run(() =>
            {
                Parallel.ForEach(tablesToUpload, new ParallelOptions() { MaxDegreeOfParallelism = ServerAcceptedParallelsCount, CancellationToken = cancelToken },
                    (uploadededTableName, state) =>
                    {
                        // Each slot pairs a temp path with the algorithm that encrypts that file.
                        var tmpFileInfo1 = (Path.GetTempFileName(), Rijndael.Create());
                        var tmpFileInfo2 = (Path.GetTempFileName(), Rijndael.Create());
                        // Names the slot that receives the next serialization; the upload in
                        // flight always uses the other slot.
                        var currentUploadTmpFileInfo = tmpFileInfo1;
                        Task uploadingTask = null;

                        try
                        {
                            // Stays 0 if the queue gives no connection, and then the loop below
                            // does not run.
                            long recordsCount = 0;
                            dbQueue.ExecuteSync(conn =>
                            {
                                if (conn == null) return;
                                using (var selectCountCmd = new SQLiteCommand("SELECT COUNT() FROM " + QuoteTableName(uploadededTableName), conn))
                                {
                                    recordsCount = IntegralUnboxing.ToInt64(selectCountCmd.ExecuteScalar());
                                }
                            });

                            long i = 0;
                            var uploadPieceSize = GetUploadPieceSize(uploadededTableName);
                            while (i < recordsCount)
                            {
                                // Stops taking new pieces once another table's body has thrown.
                                if (state.IsExceptional) break;

                                // Started before the previous upload is awaited, so serialization
                                // into this slot overlaps the send from the other slot.
                                var jsonSerializationTask = SerializeRecordsToJson(currentUploadTmpFileInfo.Item1, uploadededTableName, i, uploadPieceSize,
                                    currentUploadTmpFileInfo.Item2, dbQueue, cancelToken);

                                if (uploadingTask != null)
                                {
                                    try
                                    {
                                        // The upload must finish before this slot's partner is
                                        // overwritten by the serialization started in the next
                                        // iteration.
                                        uploadingTask.Wait(cancelToken);
                                        uploadingTask = null;
                                        // Reports the nominal piece size for every piece except
                                        // the last, which is reported after the loop.
                                        progressForTableCompleted?.Invoke(uploadPieceSize);
                                    }
                                    catch (AggregateException ex)
                                    {
                                        // The inner exception is rethrown so callers see the
                                        // original exception type rather than AggregateException.
                                        throw ex.InnerException;
                                    }
                                }

                                try
                                {
                                    // The serialized file must be complete before its upload
                                    // starts.
                                    jsonSerializationTask.Wait(cancelToken);
                                }
                                catch (AggregateException ex)
                                {
                                    throw ex.InnerException;
                                }

                                // Not waited here; it is waited on in the next iteration or after
                                // the loop.
                                uploadingTask =
                                    UploadJsonRecords(currentUploadTmpFileInfo.Item1, uploadededTableName, currentUploadTmpFileInfo.Item2, docApi, job, cancelToken);

                                // Switches to the other slot, whose upload was waited on earlier
                                // in this iteration.
                                if (currentUploadTmpFileInfo.Item1 == tmpFileInfo1.Item1 && currentUploadTmpFileInfo.Item2 == tmpFileInfo1.Item2) currentUploadTmpFileInfo = tmpFileInfo2;
                                else currentUploadTmpFileInfo = tmpFileInfo1;

                                // Advances by the nominal piece size, regardless of how many rows
                                // the piece actually held.
                                i += uploadPieceSize;
                            }

                            if (uploadingTask != null)
                            {
                                try
                                {
                                    uploadingTask.Wait(cancelToken);
                                    // The last piece is reported as the remainder. For 12,000 rows
                                    // and pieces of 5000, i ends at 15000, so 12000 - 10000 = 2000
                                    // is reported after two reports of 5000, giving 12,000 in
                                    // total.
                                    progressForTableCompleted?.Invoke(recordsCount - (i - uploadPieceSize));
                                }
                                catch (AggregateException ex)
                                {
                                    throw ex.InnerException;
                                }
                            }
                        }
                        finally
                        {
                            // Both temp files are deleted and both algorithms disposed, whatever
                            // happened; deletion errors are ignored.
                            if (tmpFileInfo1.Item1 != null) { try { File.Delete(tmpFileInfo1.Item1); } catch { } }
                            if (tmpFileInfo1.Item2 != null) tmpFileInfo1.Item2.Dispose();
                            if (tmpFileInfo2.Item1 != null) { try { File.Delete(tmpFileInfo2.Item1); } catch { } }
                            if (tmpFileInfo2.Item2 != null) tmpFileInfo2.Item2.Dispose();
                        }
                    });
            }
            , cancelToken);
        }

        /// <summary>
        /// Runs UploadSpecificTableInPieces for each table, at most ServerAcceptedParallelsCount at
        /// a time, and uses the local table name as the server table name.
        /// </summary>
        public static Task UploadSpecificTables2InPieces3(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToUpload, IJobService job, 
            Action<long> progressForTableCompleted = null, CancellationToken cancelToken = default(CancellationToken))
        {
            return TaskParallel.ForEachAsync(tablesToUpload, (uploadededTableName, cancelTokenInner) => UploadSpecificTableInPieces(docApi, syncId, dbQueue, uploadededTableName, 
                uploadededTableName, job, progressForTableCompleted, cancelTokenInner),
                ServerAcceptedParallelsCount, cancelToken);
        }

        /// <summary>
        /// Uploads one table in pieces bounded by bytes as well as by records. Serialization of the
        /// next piece overlaps the upload of the previous one through two alternating temp files,
        /// and each upload is retried on HTTP errors from its own still-intact file.
        /// </summary>
        public static async Task UploadSpecificTableInPieces(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, string tableToUpload, string serverNameOfUploadedTable, IJobService job, 
            Action<long> progressForTableCompleted = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // Two temp files, each encrypted with its own algorithm; the one being uploaded is
            // never the one being written.
            var tmpFileInfo1 = (Path.GetTempFileName(), Rijndael.Create());
            var tmpFileInfo2 = (Path.GetTempFileName(), Rijndael.Create());
            var currentUploadTmpFileInfo = tmpFileInfo1;
            (string, Rijndael)? currentlyUploadingTmpFileInfo = default((string, Rijndael)?);
            // Holds the pending upload; it is always assigned together with
            // currentlyUploadingTmpFileInfo, so a retry knows which file to send again.
            Task uploadingTask = null;

            try
            {
                long recordsCount = 0;
                // Counts the rows to upload; with no connection the count stays 0 and nothing is
                // sent.
                dbQueue.ExecuteSync(conn =>
                {
                    if (conn == null) return;
                    using (var selectCountCmd = new SQLiteCommand("SELECT COUNT() FROM " + QuoteTableName(tableToUpload), conn))
                    {
                        recordsCount = IntegralUnboxing.ToInt64(selectCountCmd.ExecuteScalar());
                    }
                });

                // Advances by the number of records each piece actually held, not by a fixed size.
                long fromIndex = 0;
                // Holds the record count of the piece that is currently uploading until its
                // progress has been reported.
                var uploadingRecordsCount = 0;
                while (fromIndex < recordsCount)
                {
                    // Writes the next piece into the free slot while the previous piece uploads
                    // from the other slot.
                    Task<int> jsonSerializationTask = SerializeRecordsToJsonLimitedBySize(currentUploadTmpFileInfo.Item1, tableToUpload, fromIndex,
                        currentUploadTmpFileInfo.Item2, dbQueue, cancelToken);

                    if (uploadingTask != null)
                    {
                        // Waits for the previous upload; on an HttpServiceException it re-sends
                        // the same file up to three times before giving up.
                        await WaitUploadAndRetryIfNeed(uploadingTask, currentlyUploadingTmpFileInfo, serverNameOfUploadedTable, docApi, job, cancelToken);
                        uploadingTask = null;
                        currentlyUploadingTmpFileInfo = default((string, Rijndael)?);
                        try
                        {
                            // Still holds the previous piece's count here, because it is
                            // reassigned only after this report. Exceptions from the callback,
                            // including when the callback is null, are swallowed, so progress
                            // reporting cannot stop the upload.
                            progressForTableCompleted(uploadingRecordsCount);
                        }
                        catch
                        {
                        }
                    }

                    // The serializer returns how many records fitted within the byte and record
                    // limits. For example, if a 12,000-row table yields pieces of 3200, 5000 and
                    // 3800 records, fromIndex runs 3200, 8200 and 12000, and the loop ends.
                    uploadingRecordsCount = await jsonSerializationTask;
                    fromIndex += uploadingRecordsCount;

                    // Not awaited now; it completes during the next iteration's wait or after the
                    // loop.
                    uploadingTask =
                        UploadJsonRecords(currentUploadTmpFileInfo.Item1, serverNameOfUploadedTable, currentUploadTmpFileInfo.Item2, docApi, job, cancelToken);
                    // Remembers which file and algorithm this upload uses, so
                    // WaitUploadAndRetryIfNeed can re-send them.
                    currentlyUploadingTmpFileInfo = currentUploadTmpFileInfo;

                    // Switches slots so the next serialization never touches the file that is
                    // currently uploading.
                    if (currentUploadTmpFileInfo.Item1 == tmpFileInfo1.Item1 && currentUploadTmpFileInfo.Item2 == tmpFileInfo1.Item2) currentUploadTmpFileInfo = tmpFileInfo2;
                    else currentUploadTmpFileInfo = tmpFileInfo1;
                }

                // Waits for the last piece, with retries, and reports its record count.
                if (uploadingTask != null)
                {
                    await WaitUploadAndRetryIfNeed(uploadingTask, currentlyUploadingTmpFileInfo, serverNameOfUploadedTable, docApi, job, cancelToken);
                    uploadingTask = null;
                    currentlyUploadingTmpFileInfo = default((string, Rijndael)?);
                    try
                    {
                        progressForTableCompleted(uploadingRecordsCount);
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // Temp files are deleted and algorithms disposed on every exit path; deletion
                // errors are ignored.
                if (tmpFileInfo1.Item1 != null) { try { File.Delete(tmpFileInfo1.Item1); } catch { } }
                if (tmpFileInfo1.Item2 != null) tmpFileInfo1.Item2.Dispose();
                if (tmpFileInfo2.Item1 != null) { try { File.Delete(tmpFileInfo2.Item1); } catch { } }
                if (tmpFileInfo2.Item2 != null) tmpFileInfo2.Item2.Dispose();
            }
        }



        /// <summary>
        /// Starts four workers that pull (table, offset) pieces from a shared
        /// UploadTablesInfoProvider, serialize each into a size-limited file, and upload it under
        /// an optional server-side name. Each worker overlaps its serialization with its previous
        /// upload through two temp files, as in UploadSpecificTableInPieces.
        /// </summary>
        public static async Task UploadSpecificTables2InPieces4(this IDocumentApi docApi, string syncId, IDatabaseQueue dbQueue, List<string> tablesToUpload, IDictionary<string, long> tablesRecordsCount, IJobService job, 
            Action<long> progressForTableCompleted = null, CancellationToken cancelToken = default(CancellationToken), IDictionary<string, string> localName2ServerNameRemap = null)
        {
            // The provider is created from the caller's counts and disposed in the outer finally
            // block, after every worker has ended.
            var pieceProvider = new UploadTablesInfoProvider(tablesToUpload, tablesRecordsCount);
            try
            {
                var tasks = new Task[ServerAcceptedParallelsCount];
                // Shared by all workers through the closure; a nonzero value makes the other
                // workers leave their loops at the next check.
                int threadFailId = default(int);
                for(int i = 0; i < ServerAcceptedParallelsCount; i++)
                {
                    // Each worker blocks synchronously on its waits, so it occupies one
                    // thread-pool thread until it finishes.
                    tasks[i] = Task.Run(() =>
                    {
                        // Per-worker temp files and algorithms; workers never share a file.
                        var tmpFileInfo1 = (Path.GetTempFileName(), Rijndael.Create());
                        var tmpFileInfo2 = (Path.GetTempFileName(), Rijndael.Create());
                        var currentUploadTmpFileInfo = tmpFileInfo1;
                        (string, Rijndael)? currentlyUploadingTmpFileInfo = default((string, Rijndael)?);
                        Task uploadingTask = null;
                        // The server name of the upload in flight, needed if that upload has to be
                        // retried.
                        string currentlyUploadingServerName = null;
                        int uploadingRecordsCount = 0;

                        try
                        {
                            (string Name, long FromIndex) uploadedPieceInfo = default((string Name, long FromIndex));
                            // A piece is taken first; the loop runs only if no worker has recorded
                            // a failure.
                            while(pieceProvider.TryObtainPortionInfo(ref uploadedPieceInfo) && threadFailId == default(int))
                            {
                                try
                                {
                                    // Serializes the newly obtained piece into the free slot while
                                    // the previous upload is still running.
                                    Task<int> jsonSerializationTask = SerializeRecordsToJsonLimitedBySize(currentUploadTmpFileInfo.Item1, uploadedPieceInfo.Name, uploadedPieceInfo.FromIndex,
                                        currentUploadTmpFileInfo.Item2, dbQueue, cancelToken);

                                    if (uploadingTask != null)
                                    {
                                        try
                                        {
                                            // The async retry helper is waited on synchronously,
                                            // and its AggregateException is unwrapped just below.
                                            WaitUploadAndRetryIfNeed(uploadingTask, currentlyUploadingTmpFileInfo, currentlyUploadingServerName, docApi, job, cancelToken).Wait();
                                        }
                                        catch (AggregateException ex)
                                        {
                                            throw ex.InnerException;
                                        }
                                        uploadingTask = null;
                                        currentlyUploadingTmpFileInfo = default((string, Rijndael)?);
                                        try
                                        {
                                            // Still the count of the previous piece, because it is
                                            // reassigned only after this point; exceptions from
                                            // the callback are swallowed.
                                            progressForTableCompleted(uploadingRecordsCount);
                                        }
                                        catch { }
                                    }

                                    try
                                    {
                                        // Blocks until serialization ends and yields the number of
                                        // records written to the file.
                                        uploadingRecordsCount = jsonSerializationTask.Result;
                                    }
                                    catch (AggregateException ex) 
                                    {
                                        throw ex.InnerException;
                                    }
                                }
                                finally
                                {
                                    // In a finally block, so the provider is told about this piece
                                    // and its record count even when serialization or the previous
                                    // upload failed.
                                    pieceProvider.ReleaseTable(uploadedPieceInfo.Name, uploadingRecordsCount);
                                }

                                // Uses the remapped server name when one exists; a null map or a
                                // missing key falls back to the local table name.
                                if (localName2ServerNameRemap?.TryGetValue(uploadedPieceInfo.Name, out currentlyUploadingServerName) != true) currentlyUploadingServerName = uploadedPieceInfo.Name;
                                uploadingTask =
                                    UploadJsonRecords(currentUploadTmpFileInfo.Item1, currentlyUploadingServerName, currentUploadTmpFileInfo.Item2, docApi, job, cancelToken);
                                // Remembers this slot so a failed upload can be re-sent from the
                                // same file.
                                currentlyUploadingTmpFileInfo = currentUploadTmpFileInfo;

                                // Switches to the slot whose upload has already been waited on.
                                if (currentUploadTmpFileInfo.Item1 == tmpFileInfo1.Item1 && currentUploadTmpFileInfo.Item2 == tmpFileInfo1.Item2) currentUploadTmpFileInfo = tmpFileInfo2;
                                else currentUploadTmpFileInfo = tmpFileInfo1;
                            }

                            // Finishes the worker's last upload, with retries, and reports its
                            // record count.
                            if (uploadingTask != null)
                            {
                                try
                                {
                                    WaitUploadAndRetryIfNeed(uploadingTask, currentlyUploadingTmpFileInfo, currentlyUploadingServerName, docApi, job, cancelToken).Wait();
                                }
                                catch(AggregateException ex)
                                {
                                    throw ex.InnerException;
                                }
                                uploadingTask = null;
                                currentlyUploadingTmpFileInfo = default((string, Rijndael)?);
                                try
                                {
                                    progressForTableCompleted(uploadingRecordsCount);
                                }
                                catch { }
                            }
                        }
                        catch (Exception)
                        {
                            // Signals the other workers to stop taking pieces, then rethrows so
                            // Task.WhenAll observes the failure.
                            threadFailId = Thread.CurrentThread.ManagedThreadId;
                            throw;
                        }
                        finally
                        {
                            // Each worker's files are deleted and its algorithms disposed, whether
                            // it finished or failed.
                            if (tmpFileInfo1.Item1 != null) { try { File.Delete(tmpFileInfo1.Item1); } catch { } }
                            if (tmpFileInfo1.Item2 != null) tmpFileInfo1.Item2.Dispose();
                            if (tmpFileInfo2.Item1 != null) { try { File.Delete(tmpFileInfo2.Item1); } catch { } }
                            if (tmpFileInfo2.Item2 != null) tmpFileInfo2.Item2.Dispose();
                        }
                    });
                }


                // Completes when all workers have ended; if any worker threw, awaiting rethrows
                // the first exception.
                await Task.WhenAll(tasks);
            }
            finally
            {
                // Disposed after all workers have finished or failed.
                if (pieceProvider != null) pieceProvider.Dispose();
            }

        }

        /// <summary>
        /// Awaits an upload and re-sends the same encrypted file after each HttpServiceException,
        /// up to three retries with a 2-second pause before each. For example, two failures
        /// followed by a success mean three attempts and 4 seconds of delay; a fourth failure
        /// propagates, and any other exception propagates at once.
        /// </summary>
        private static async Task WaitUploadAndRetryIfNeed(Task uploadTask, 
            (string Path, Rijndael Alg)? currentlyUploadingTmpFileInfo, string uploadededTableName, IDocumentApi docApi, IJobService job, CancellationToken cancelToken)
        {
            // Counts retries only; the first attempt is not included.
            var retryAfterNetworkErrorCount = 0;
            do
            {
                try
                {
                    await uploadTask;
                    // Clearing this local copy of the tuple ends the loop; the caller's variable
                    // is not affected.
                    currentlyUploadingTmpFileInfo = null;
                }
                catch (Services.GeneralClient.HttpServiceException) when (retryAfterNetworkErrorCount < ErrorOnUpload_MaxRetryCount)
                {
                    retryAfterNetworkErrorCount++;
                    // The pause does not use the cancellation token.
                    await Task.Delay(ErrorOnUpload_DelayBeforeRepeatMs);
                    // Builds a new upload from the same file and algorithm, which the caller keeps
                    // unchanged until this method returns.
                    uploadTask = UploadJsonRecords(currentlyUploadingTmpFileInfo.Value.Item1, uploadededTableName, currentlyUploadingTmpFileInfo.Value.Item2, docApi, job, cancelToken);
                }
            }
            while (currentlyUploadingTmpFileInfo != null);
        }

        /// <summary>
        /// Blocking variant that retries only when the inner exception is an HttpServiceException
        /// classified as a can't-connect error. Each retry starts a new upload through the caller's
        /// function, up to three times, 2 seconds apart.
        /// </summary>
        public static void WaitUploadAndRetryIfNeed(Task uploadTask, Func<CancellationToken, Task> reuploadFunc, CancellationToken cancelToken)
        {
            var retryAfterNetworkErrorCount = 0;
            do
            {
                try
                {
                    // Cancellation of the token while waiting throws OperationCanceledException
                    // directly, which none of the catch clauses here handle.
                    uploadTask.Wait(cancelToken);
                    // Null ends the loop once the upload has succeeded.
                    uploadTask = null;
                }
                catch (AggregateException ex) when ((ex.InnerException is Services.GeneralClient.HttpServiceException) && retryAfterNetworkErrorCount < ErrorOnUpload_MaxRetryCount
                    && HttpServiceExceptionExtension.IsCantConnectToServerError(ex.InnerException))
                {
                    retryAfterNetworkErrorCount++;
                    // Blocks the calling thread for the retry pause.
                    Thread.Sleep(ErrorOnUpload_DelayBeforeRepeatMs);
                    // The caller's function must start a fresh upload, because the failed task
                    // cannot be awaited again.
                    uploadTask = reuploadFunc(cancelToken);
                }
                catch(AggregateException ex)
                {
                    // All other failures, including the final one after three retries, are
                    // rethrown as the unwrapped inner exception.
                    throw ex.InnerException;
                }
            }
            while (uploadTask != null);
        }

        /// <summary>
        /// Сериализует содержимое локальной таблицы в tmp файл - метод для асинхронной работы с БД
        /// </summary>
        private static async Task SerializeRecordsToJson(string currentPath, string uploadededTableName, long fromIndex, long count, Rijndael rijAlg, 
            IDatabaseQueue dbQueue, CancellationToken cancelToken = default(CancellationToken))
        {
            // Stream chain: JSON writer, then StreamWriter, then GZip, then CryptoStream, then the
            // file. Disposal runs in reverse order after ExecuteAsync returns, so gzip writes its
            // trailer before the final cipher block, and the file is complete when this task ends.
            using (var fs = new System.IO.FileStream(currentPath, FileMode.Create))
            {
                // Uses the key and IV of the algorithm in the caller's slot; the uploader later
                // decrypts with the same instance.
                var encryptor = rijAlg.CreateEncryptor();
                using (var csEncrypt = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                using (var gzip = new GZipStream(csEncrypt, CompressionMode.Compress, true))
                using (var sw = new StreamWriter(gzip))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    // The database is read only inside the queue callback, which waits for
                    // serialization to finish, so the connection is not used after the callback
                    // returns.
                    await dbQueue.ExecuteAsync(conn =>
                    {
                        // With no connection, no rows are written; the file holds only what the
                        // writers flush when they are disposed.
                        if (conn == null) return;
                        // Writes the rows from fromIndex, at most count of them, into the JSON
                        // writer.
                        var loadFromDbTask = JsonExtension.WriteTableIntoStream(uploadededTableName, conn, writer, cancelToken, fromIndex, count);
                        try
                        {
                            // A cancellation of this token is rethrown unwrapped; other failures
                            // leave as an AggregateException and fault the returned task.
                            loadFromDbTask.Wait(cancelToken);
                        }
                        catch (AggregateException ex) when (
                                  ex.InnerException is OperationCanceledException oce &&
                                 oce.CancellationToken == cancelToken)
                        {
                            // a real cancellation, triggered by the caller
                            throw ex.InnerException; 
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Сериализует содержимое локальной таблицы в tmp файл - метод для асинхронной работы с БД
        /// </summary>
        private static async Task<int> SerializeRecordsToJsonLimitedBySize(string currentPath, string uploadededTableName, long fromIndex, Rijndael rijAlg,
            IDatabaseQueue dbQueue, CancellationToken cancelToken = default(CancellationToken))
        {
            // Set inside the queue callback and read after ExecuteAsync completes.
            int writtentRecordsCount;
            // Unlike SerializeRecordsToJson, the gzip stream is handed straight to the table
            // writer, which produces the JSON bytes itself.
            using (var fs = new System.IO.FileStream(currentPath, FileMode.Create))
            {
                var encryptor = rijAlg.CreateEncryptor();
                using (var csEncrypt = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                using (var gzip = new GZipStream(csEncrypt, CompressionMode.Compress, true))
                {
                    // Stays 0 when the queue supplies no connection.
                    writtentRecordsCount = default(int);
                    await dbQueue.ExecuteAsync(conn =>
                    {
                        if (conn == null) return;
                        // Stops at whichever limit is reached first, UploadPieceSizeInB bytes or
                        // UploadPieceRecordsCount records, starting from fromIndex, and returns
                        // how many records it wrote.
                        var loadFromDbTask = JsonExtension.WriteTableIntoStreamLimitedBySize(uploadededTableName, conn, gzip, cancelToken, UploadPieceSizeInB, fromIndex, UploadPieceRecordsCount);
                        try
                        {
                            loadFromDbTask.Wait(cancelToken);
                            // Read after Wait has succeeded, so Result does not block here.
                            writtentRecordsCount = loadFromDbTask.Result;
                        }
                        catch (AggregateException ex) when (
                                  ex.InnerException is OperationCanceledException oce &&
                                 oce.CancellationToken == cancelToken)
                        {
                            // a real cancellation, triggered by the caller
                            throw ex.InnerException;
                        }
                    });

                    // Returning inside the using blocks disposes gzip, then the cipher stream,
                    // then the file before the task completes, so the caller never sees a
                    // half-written file.
                    return writtentRecordsCount;
                }
            }
        }

        /// <summary>
        /// Загружаем содержимое tmp файла на сервер
        /// </summary>
        private static async Task UploadJsonRecords(string currentPath, string uploadededTableName, Rijndael rijAlg, IDocumentApi docApi, 
            IJobService job, CancellationToken cancelToken = default(CancellationToken))
        {
            // The provider decrypts the file with the slot's algorithm and is disposed once the
            // upload completes; the file itself is left in place for the caller's next piece or
            // for its finally block.
            using (var streamProvider = new EncryptedFileStreamReaderProvider(rijAlg, currentPath, true))
            {
                await docApi.UploadTableContentAsync(streamProvider, job.Id, uploadededTableName, cancelToken);
            }
        }

        /// <summary>
        /// Writes a four-line entry to the given writer: the long time and long date, read from the
        /// clock twice, then a blank marker line, the message and a dashed separator.
        /// </summary>
        private static void Log(string logMessage, TextWriter w)
        {
            w.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(),
                DateTime.Now.ToLongDateString());
            w.WriteLine("  :");
            w.WriteLine("  :{0}", logMessage);
            w.WriteLine("-------------------------------");
        }
    }
}
