/*
 * Downloads a document's media items from a media API, with up to four running in parallel on a
 * background task. Each item either goes into memory and its bytes are handed to its helper, or it
 * is written to a uniquely named file in a folder the helper chooses, and the helper is then given
 * the path. A concurrent dictionary shared by the workers reserves file paths so that two items in
 * one call never get the same name. Most HTTP API failures skip only their own item, while
 * cancellation and other errors propagate once any partly written file has been deleted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DF;
using FTM.Shared;
using Sync.JALTALOR.CloudServices.Media;
using Sync.JALTALOR.FTMCloud.Model.Error;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;

namespace Sync.JALTALOR.FTMCloud.Api
{
    public static class MediaApiExtension
    {
        /// <summary>
        /// Caps concurrent downloads for each call; because it is a mutable static, a change
        /// applies to every later call.
        /// </summary>
        static int MaxThreadsForDownload = 4;

        public static async Task DownloadMedias(
            this IMediaApi mediaApi,
            string documentId,
            IDatabaseManager databaseManager,
            string pathToMediaDirectory,
            IEnumerable<(ITreeVaultMediaHelperService, long)> mediaInfos,
            CancellationToken cancelToken = default,
            IProgressExtender progress = null)
        {
            // Parallel.ForEach blocks, so it runs inside Task.Run to leave the caller's thread
            // free; the ParallelOptions token stops new items from being scheduled and surfaces as
            // OperationCanceledException.
            await Task.Run(() =>
            {
                // Avoid same filename in parallelism
                var filenameToCreate = new ConcurrentDictionary<string, byte>();

                var parallelOptions = new ParallelOptions
                {
                    MaxDegreeOfParallelism = MaxThreadsForDownload,
                    CancellationToken = cancelToken
                };

                Parallel.ForEach(mediaInfos, parallelOptions, mediaInfo =>
                {
                    // Only virtual helpers that opt in for this media id take the in-memory path;
                    // every other item is written to disk.
                    if (mediaInfo.Item1 is ITreeVaultVirtualMediaHelperService virtualMediaHelper && virtualMediaHelper.ShouldUseStream(mediaInfo.Item2, databaseManager))
                    {
                        DownloadMediaById(mediaApi, documentId, mediaInfo.Item1.TypeId, mediaInfo.Item2, delegate (byte[] content)
                        {
                            virtualMediaHelper.OnDownloadCompleted(databaseManager, mediaInfo.Item2, content);
                        }, cancelToken, progress);
                    }
                    else
                    {
                        // Item1 is the target directory and Item2 is the suggested file name; a
                        // null directory skips the item below.
                        var tuplePathName = mediaInfo.Item1.GetPathFileToMediaDownload(mediaInfo.Item2, databaseManager, pathToMediaDirectory);
                        var directoryPath = tuplePathName.Item1;
                        var fileName = FileUtils.GetFileNameWithoutExtension(tuplePathName.Item2);

                        if (string.IsNullOrWhiteSpace(fileName))
                        {
                            // Use a default filename when the media record does not have
                            // a media file name in its schema.  This is normal for records
                            // whose suggested name depends on their foreign key media 
                            // relationships.
                            fileName = "media";
                        }

                        var extension = FileUtils.GetExtension(tuplePathName.Item2);

                        // An IOException while preparing the folder skips only this item, whereas
                        // any other exception faults the whole parallel loop.
                        try
                        {
                            if (directoryPath == null)
                            {
                                return;
                            }
                            var folder = new DirectoryInfo(directoryPath);
                            if (!folder.Exists)
                            {
                                folder.Create();
                            }
                        }
                        catch (IOException)
                        {
                            return;
                        }

                        // Concurrent loop with download
                        string fullPathToMedia;
                        // The search treats names already in the dictionary as taken, but another
                        // worker can reserve the same name between the search and TryAdd, so the
                        // loop retries until this worker's TryAdd succeeds.
                        do
                        {
                            fullPathToMedia = FTM.Shared.Utils.FindNextAvailableFileName(directoryPath, fileName, extension, "*", file => filenameToCreate.ContainsKey(file));
                        }
                        while (!filenameToCreate.TryAdd(fullPathToMedia, 0));

                        // Reserved paths are never removed from the dictionary, so a path stays
                        // taken for the rest of the call even when its download fails.
                        DownloadMediaById(mediaApi, documentId, fullPathToMedia, mediaInfo.Item1.TypeId, mediaInfo.Item2, delegate
                        {
                            mediaInfo.Item1.OnDownloadCompleted(databaseManager, mediaInfo.Item2, fullPathToMedia);
                        }, cancelToken, progress);
                    }
                });

            }, cancelToken);
        }

        /// <summary>
        /// Streams one media item to a new file. An empty path is skipped, and so is an existing
        /// file, in which case the helper callback is not run.
        /// </summary>
        private static void DownloadMediaById(IMediaApi mediaApi,
            string documentId,
            string filePath,
            int typeId,
            long id,
            Action downloadCompleted,
            CancellationToken cancelToken,
            IProgressExtender progress = null)
        {
            if (string.IsNullOrEmpty(filePath) || File.Exists(filePath))
            {
                return;
            }

            try
            {
                // Copies the response in 64 KiB chunks, so a file of any size is never held whole
                // in memory.
                const int bufferSize = 65536;
                var buffer = new byte[bufferSize];
                using (var responceProvider = GetMediaStream(mediaApi, documentId, typeId, id, cancelToken))
                using (var fs = new FileStream(filePath, FileMode.CreateNew))
                {
                    var read = 0;
                    while ((read = responceProvider.Stream.Read(buffer, 0, bufferSize)) > 0)
                    {
                        fs.Write(buffer, 0, read);
                    }

                    // Progress advances by a fixed 400 per finished item, not by the number of
                    // bytes.
                    if (progress != null)
                    {
                        progress.ReportTableProgress(GlobalStrings.MediaFilesLabel, 400);
                    }

                    // The callback runs only after the entire stream has been copied, so a failure
                    // earlier never marks the media as downloaded.
                    downloadCompleted?.Invoke();
                }
            }
            catch (HttpApiException)
            {
                // A direct HTTP error deletes the partial file and quietly skips the item.
                FileUtils.Delete(filePath);
                // silently fail the media download for downloadById method
            }
            catch (AggregateException ex)
            {
                FileUtils.Delete(filePath);

                // Errors from the blocking call arrive wrapped. A subscription-not-supported error
                // is rethrown and stops the batch, a wrapper holding any non-HTTP exception is
                // rethrown, and a wrapper holding only other HTTP errors is swallowed.
                if (ex.InnerExceptions.OfType<HttpApiException>().Any(ex => ex.HasErrorCode(CodeEnum.SUBSCRIPTIONMEDIANOTSUPPORTED)))
                {
                    throw;
                }

                if (ex.InnerExceptions.Any(ex => ex is not HttpApiException))
                {
                    throw;
                }
            }
            catch
            {
                // Any other failure, including cancellation unwrapped by GetMediaStream, removes
                // the partial file and rethrows, and Parallel.ForEach gathers these exceptions
                // into an AggregateException.
                FileUtils.Delete(filePath);
                throw;
            }
        }

        /// <summary>
        /// In-memory variant with no file to clean up. Unlike the file variant, it swallows a
        /// subscription-not-supported error like any other purely HTTP failure, and it lets
        /// unrelated exceptions pass through unchanged.
        /// </summary>
        private static void DownloadMediaById(IMediaApi mediaApi,
            string documentId,
            int typeId,
            long id,
            Action<byte[]> downloadCompleted,
            CancellationToken cancelToken,
            IProgressExtender progress = null)
        {
            try
            {
                const int bufferSize = 65536;
                var buffer = new byte[bufferSize];
                using (var responceProvider = GetMediaStream(mediaApi, documentId, typeId, id, cancelToken))
                using (var result = new MemoryStream())
                {
                    var read = 0;
                    while ((read = responceProvider.Stream.Read(buffer, 0, bufferSize)) > 0)
                    {
                        result.Write(buffer, 0, read);
                    }

                    if (progress != null)
                    {
                        progress.ReportTableProgress(GlobalStrings.MediaFilesLabel, 400);
                    }

                    // ToArray copies the accumulated bytes, so the array stays valid after the
                    // MemoryStream is disposed.
                    downloadCompleted?.Invoke(result.ToArray());
                }
            }
            catch (HttpApiException)
            {
                // silently fail the media download for downloadById method
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Any(ex => ex is not HttpApiException))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Blocks on the async download through .Result, which wraps any failure in an
        /// AggregateException.
        /// </summary>
        private static IResponceStreamProvider GetMediaStream(IMediaApi mediaApi, string documentId, int typeId, long id, CancellationToken cancelToken)
        {
            try
            {
                return mediaApi.DownloadMediaAsync(documentId, id, typeId, cancelToken).Result;
            }
            catch (AggregateException ex)
            {
                // A cancellation from this call's own token is unwrapped so that callers see an
                // OperationCanceledException; every other failure keeps the wrapper that the
                // DownloadMediaById catch blocks inspect.
                if (ex.InnerException is OperationCanceledException oex && oex.CancellationToken == cancelToken)
                {
                    throw ex.InnerException;
                }
                throw;
            }
        }
    }
}
