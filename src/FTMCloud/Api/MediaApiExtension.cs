/*
 * Downloads a set of media items from the cloud media API, at most MaxThreadsForDownload at a
 * time. Each item goes either into a uniquely named file on disk or into memory, for helper
 * services that ask for a stream. DownloadMedias picks the route per item and reserves a free file
 * name in a shared concurrent set, so parallel items never target the same path. Both
 * DownloadMediaById overloads copy the stream from GetMediaStream in chunks, report progress, then
 * run the item's completion callback. API errors are filtered: some are swallowed so the other
 * items keep downloading, others are rethrown.
 */
using FTM.Data;
using FTM.Data.DF;
using FTM.Shared;
using Sync.JALTALOR.CloudServices.Media;
using static Sync.JALTALOR.FTMCloud.Model.Error;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace Sync.JALTALOR.FTMCloud.Api
{
    public static class MediaApiExtension
    {
        /// <summary>
        /// Runs the parallel loop on a thread-pool task so the caller can await it. Cancelling
        /// cancelToken stops new items from starting. An exception rethrown by one download ends
        /// the loop and surfaces from the await, wrapped by Parallel.ForEach in an
        /// AggregateException.
        /// </summary>
        public static async Task DownloadMedias(this IMediaApi mediaApi, string documentId, IDatabaseManager databaseManager, string pathToMediaDirectory, IEnumerable<(ITreeVaultMediaHelperService service, long id)> mediaInfos, CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null)
        {
            await Task.Run(() =>
            {
                // Holds the full paths already claimed by any worker; the byte value is unused.
                // Without it, two items with the same name could pick the same free path before
                // either file exists.
                ConcurrentDictionary<string, byte> filenameToCreate = new ConcurrentDictionary<string, byte>();

                Parallel.ForEach(mediaInfos, new ParallelOptions() { MaxDegreeOfParallelism = MaxThreadsForDownload, CancellationToken = cancelToken },
                    (mediaInfo) =>
                    {
                        var mediaHelperService = mediaInfo.service;
                        var virtualMediaHelper = mediaHelperService as ITreeVaultVirtualMediaHelperService;
                        // Only when ShouldUseStream is true is the media kept in memory and handed
                        // over as bytes. HTTP errors are skipped unless IsService recognises the
                        // service.
                        if (virtualMediaHelper != null && virtualMediaHelper.ShouldUseStream(mediaInfo.id, databaseManager))
                        {
                            DownloadMediaById(mediaApi, documentId, mediaInfo.service.TypeId, mediaInfo.id, (content) =>
                            {
                                virtualMediaHelper.OnDownloadCompleted(databaseManager, mediaInfo.id, content);
                            }, !MediaHelperUtils.IsService(mediaInfo.service), cancelToken, progress);
                        }
                        else
                        {
                            (var pathToFileDir, var mediaFileName) = mediaInfo.service.GetPathFileToMediaDownload(mediaInfo.id, databaseManager, pathToMediaDirectory);
                            var fileName = FileUtils.GetFileNameWithoutExtension(mediaFileName);
                            // A blank or whitespace base name becomes "media", and the extension
                            // is still taken from the original name.
                            if (string.IsNullOrWhiteSpace(fileName))
                                fileName = "media";
                            var fileExtension = FileUtils.GetExtension(mediaFileName);

                            try
                            {
                                // A null directory, or an IOException while creating it, skips
                                // only this item: return leaves the lambda, not the loop.
                                if (pathToFileDir == null)
                                    return;

                                var folderFile = new DirectoryInfo(pathToFileDir);
                                if (!folderFile.Exists)
                                    folderFile.Create();
                            }
                            catch (IOException)
                            {
                                return;
                            }

                            string fullPathToMedia;
                            // ContainsKey lets FindNextAvailableFileName skip names reserved by
                            // other workers. If another worker claims the same path between that
                            // check and TryAdd, TryAdd fails and the search repeats.
                            do
                            {
                                fullPathToMedia = FTM.Shared.Utils.FindNextAvailableFileName(pathToFileDir, fileName, fileExtension, "*", filenameToCreate.ContainsKey);
                            }
                            while (!filenameToCreate.TryAdd(fullPathToMedia, 0));

                            DownloadMediaById(mediaApi, documentId, fullPathToMedia, mediaInfo.service.TypeId, mediaInfo.id
                                , () => { mediaInfo.service.OnDownloadCompleted(databaseManager, mediaInfo.id, fullPathToMedia); }, cancelToken, progress);
                        }
                    });
            }, cancelToken);
        }

        /// <summary>
        /// Writes the media to a new file. If the file already exists it returns at once, with no
        /// download and no callback. On an HTTP failure the partial file is deleted and the error
        /// is swallowed, so the loop continues.
        /// </summary>
        private static void DownloadMediaById(IMediaApi mediaApi, string documentId, string filePath, int typeId, long id, Action downloadCompleted, CancellationToken cancelToken, IProgressExtender progress = null)
        {
            if (string.IsNullOrEmpty(filePath) || File.Exists(filePath))
                return;

            try
            {
                int bytesToRead = 65536;
                var buffer = new byte[bytesToRead];

                using (var mediaStreamBox = GetMediaStream(mediaApi, documentId, typeId, id, cancelToken))
                using (var output = new FileStream(filePath, FileMode.CreateNew))
                {
                    int read;
                    while ((read = mediaStreamBox.Stream.Read(buffer, 0, bytesToRead)) > 0)
                    {
                        output.Write(buffer, 0, read);
                    }

                    // Progress is reported only after the whole stream is copied, so a failed
                    // download adds none.
                    if (progress != null)
                    {
                        progress.ReportTableProgress(GlobalStrings.MediaFilesLabel, 400);
                    }

                    if (downloadCompleted != null)
                    {
                        downloadCompleted();
                    }
                }
            }
            catch (HttpApiException)
            {
                //probabil id-ul media nu mai exista pe server => se sterge media
                FileUtils.Delete(filePath);
            }
            catch (AggregateException agregEx)
            {
                //probabil id-ul media nu mai exista pe server => se sterge media
                FileUtils.Delete(filePath);

                // This check runs first so that a subscription-not-supported code stops
                // everything, even when every inner exception is an HttpApiException.
                if (agregEx.InnerExceptions.OfType<HttpApiException>()
                    .Any(ex => ex.HasErrorCode(CodeEnum.SUBSCRIPTIONMEDIANOTSUPPORTED)))
                    throw;

                if( agregEx.InnerExceptions.Any(ex => !(ex is HttpApiException)) )
                {
                    throw;
                }
            }
            catch
            {
                // Any other failure, including cancellation raised by GetMediaStream, also removes
                // the partial file but is rethrown.
                FileUtils.Delete(filePath);
                throw;
            }
        }

        /// <summary>
        /// Buffers the whole media in memory and passes the bytes to the callback. A 404 is
        /// swallowed without calling the callback, and so is any HTTP error when skipMediaOnError
        /// is set. There is no file to clean up, and OperationCanceledException is not caught.
        /// </summary>
        private static void DownloadMediaById(IMediaApi mediaApi, string documentId, int typeId, long id, Action<byte[]> downloadCompleted, bool skipMediaOnError, CancellationToken cancelToken, IProgressExtender progress = null)
        {
            try
            {
                int bytesToRead = 65536;
                var buffer = new byte[bytesToRead];

                using (var mediaStreamBox = GetMediaStream(mediaApi, documentId, typeId, id, cancelToken))
                using (var output = new MemoryStream())
                {
                    int read;
                    while ((read = mediaStreamBox.Stream.Read(buffer, 0, bytesToRead)) > 0)
                    {
                        output.Write(buffer, 0, read);
                    }

                    if (progress != null)
                    {
                        progress.ReportTableProgress(GlobalStrings.MediaFilesLabel, 400);
                    }

                    if (downloadCompleted != null)
                    {
                        downloadCompleted(output.ToArray());
                    }
                }
            }
            catch (HttpApiException ex)
            {
                //aici probabil id-ul media nu mai exista pe server => se continua pe celelalte media pt a nu bloca comunicarea
                if(skipMediaOnError || ex.ErrorCode == 404)
                    return;
                else
                    throw; // nu e nevoie de delete pt ca e facut in mediaHelperService.GetPathFileToMediaDownload();
            }
            catch (AggregateException agregEx)
            {
                //aici probabil id-ul media nu mai exista pe server => se continua pe celelalte media pt a nu bloca comunicarea
                if (agregEx.InnerExceptions.Any(ex => !(ex is HttpApiException ft && (skipMediaOnError || ft.ErrorCode == 404))))
                {
                    // Example: with skipMediaOnError false, an aggregate holding a 404 and a 500
                    // is rethrown, because the 500 does not qualify.
                    throw;
                }
            }
        }

        /// <summary>
        /// Blocks on the async download, and Wait wraps any fault in the AggregateException that
        /// the callers inspect. A cancellation from the caller's own token is unwrapped and thrown
        /// as the OperationCanceledException itself. A cancellation from another token stays
        /// wrapped.
        /// </summary>
        private static IResponceStreamProvider GetMediaStream(IMediaApi mediaApi, string documentId, int typeId, long id, CancellationToken cancelToken)
        {
            try
            {
                var downloadTask = mediaApi.DownloadMediaAsync(documentId, id, typeId, cancelToken);
                downloadTask.Wait();
                return downloadTask.Result;
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException is OperationCanceledException cancelEx && cancelEx.CancellationToken == cancelToken)
                {
                    throw ex.InnerException;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Used as MaxDegreeOfParallelism, so it caps concurrent downloads.
        /// </summary>
        private static int MaxThreadsForDownload = 4;
    }
}
