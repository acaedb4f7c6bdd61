/*
 * Creates, deletes and lists cloud sync documents through a documents API client, and hands out
 * one per-document service per sync id, kept in a concurrent dictionary. Each per-document
 * service's OnChanged event clears the time-cached document list, so the next listing fetches
 * again from the server. The creation methods first register the document on the server and then
 * upload data or commit a job, deleting the server document again when certain failures occur.
 * Most public methods check a disposed flag first and throw OperationCanceledException once
 * Dispose has run.
 */
using FTM.Data.DB;
using FTM.Data.DF;
using FTM.Shared.Interfaces;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.CloudServices.Media;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;

namespace Sync.JALTALOR.CloudServices
{
  internal class FtmDocumentsCloudService : IDocumentsCloudService
  {
    private IDocumentsApi _docsApi;
    /// <summary>
    /// Per-document services keyed by sync id; entries are added by GetTVDocument and removed only
    /// by DeleteDocument.
    /// </summary>
    private ConcurrentDictionary<string, FtmTreeVaultDocumentCloudService> _documents;
    /// <summary>
    /// Holds the server's document list, filled by GetListOfDocumentsAsync and cleared whenever a
    /// document is deleted or reports a change.
    /// </summary>
    private TimeCachedValue<DocumentsListResponse> _documentsResponce;
    private ICallDispatcher _eventDispatcher;
    private bool _disposedValue = false;

    public FtmDocumentsCloudService(ICallDispatcher eventDispatcher)
    {
      // With no dispatcher supplied, events go through a TaskCallDispatcher; the same dispatcher
      // is passed to every per-document service.
      _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();

      _docsApi = new DocumentsApi();
      _documents = new ConcurrentDictionary<string, FtmTreeVaultDocumentCloudService>();
      _documentsResponce = new TimeCachedValue<DocumentsListResponse>(_docsApi.GetListOfDocumentsAsync);
    }

    public async Task<IDocumentCloudService> CreateEmptyDocument(string documentName, DocumentType docType,
      string documentId = null, long? documentSize = null,  long? totalRecordCount = null, CancellationToken cancelToken = default(CancellationToken))
    {
      ThrowCancelIfDisposed();

      // A caller-supplied id is reused as is, otherwise a fresh GUID string becomes the sync id.
      var syncId = documentId ?? Guid.NewGuid().ToString();
      var newDocument = new DocumentRequest(syncId, documentName, 0, documentSize, totalRecordCount);
      await _docsApi.CreateSyncDocumentAsync(newDocument, cancelToken);

      var docJaltalor = GetTVDocument(syncId);
      // An empty document is produced by starting a job and committing it at once with no data.
      var job = await docJaltalor.StartJob(null,false, cancelToken);
      Exception exceptionBeforeDispose = null;
      try
      {
        await job.Commit(cancelToken);
      }
      catch (Exception e)
      {
        // The commit failure is kept so DisposeAsync learns the job ended with an error; the
        // exception is still rethrown.
        exceptionBeforeDispose = e;
        throw;
      }
      finally
      {
        await job.DisposeAsync(exceptionBeforeDispose);
      }

      return docJaltalor;
    }

    public async Task<IDocumentCloudService> CreateDocument(string documentName, DocumentType docType, IDatabaseManager databaseManager,
      string pathToMediaDirectory, bool includeMedia,
      string documentId = null, IProgressNotificationTV progressUpload = null,
      long? documentSize = null, long? totalRecordCount =null,
      CancellationToken cancelToken = default(CancellationToken))
    {
      ThrowCancelIfDisposed();

      var syncId = documentId ?? Guid.NewGuid().ToString();
      var newDocument = new DocumentRequest(syncId, documentName, 0, documentSize, totalRecordCount);
      await _docsApi.CreateSyncDocumentAsync(newDocument, cancelToken);

      try
      {
        switch (docType)
        {
          case DocumentType.CloudDoc:
            throw new NotImplementedException("CloudDoc");
          case DocumentType.TreeVaultDoc:
          default:
            var docJaltalor = GetTVDocument(syncId);
            await docJaltalor.UploadDatabase(databaseManager, pathToMediaDirectory, includeMedia, progressUpload, cancelToken);
            return docJaltalor;
        }
      }
      catch (Exception e)
      {
        // Any failure during upload rolls back the server document; the deletion call gets no
        // cancel token, so a cancelled token does not stop it.
        try
        {
          await _docsApi.DeleteDocumentAsync(syncId);
        }
        catch (Exception)
        {
          // If the rollback itself fails, the upload exception is rethrown instead of the deletion
          // error, so the caller still sees the upload cause.
          throw e;
        }
        throw;
      }
    }

    public async Task CreateDocument2(string documentName, DocumentType docType,
      IDatabaseManager databaseManager,
      string pathToMediaDirectory, bool includeMedia,
      Action<string> storeJobIdAction,
      IProgressNotificationTV progressUpload = null,
      string documentId = null,
      long? documentSize = null,
      long? totalRecordCount = null,
      Action<string> syncIdHasBeenCreatedCallback = null,
      CancellationToken cancelToken = default(CancellationToken))
    {
      if (storeJobIdAction == null) throw new ArgumentNullException(nameof(storeJobIdAction));
      ThrowCancelIfDisposed();

      var syncId = documentId ?? Guid.NewGuid().ToString();

      // The id is reported before the server call, so the caller knows it even if creation or
      // upload later fails.
      syncIdHasBeenCreatedCallback?.Invoke(syncId);

      var newDocument = new DocumentRequest(syncId, documentName, 0, documentSize, totalRecordCount);
      await _docsApi.CreateSyncDocumentAsync(newDocument, cancelToken);

      try
      {
        switch (docType)
        {
          case DocumentType.CloudDoc:
            throw new NotImplementedException("CloudDoc");
          case DocumentType.TreeVaultDoc:
          default:
            var docJaltalor = GetTVDocument(syncId);
            await docJaltalor.UploadDatabase2(databaseManager, pathToMediaDirectory, includeMedia, storeJobIdAction, progressUpload, cancelToken);
            break;
        }
      }
      catch (OperationCanceledException)
      {
        try
        {
          await _docsApi.DeleteDocumentAsync(syncId);
        }
        catch (Exception) {}

        throw;
      }
    }

    public async Task DeleteDocument(string documentId, bool? replace = null, IList<long> cleanNotesPersonIds = null, CancellationToken cancelToken = default(CancellationToken))
    {
      ThrowCancelIfDisposed();

      // A non-empty person id list selects the special delete that also cleans sticky notes for
      // those persons; a null or empty list uses a plain delete with the replace flag.
      if (cleanNotesPersonIds?.Any() ?? false)
      {
        await _docsApi.SpecialDeleteDocumentAsync(documentId, new PersonIdsToCleanupInStickyNotes(cleanNotesPersonIds.Select(x => (long?)x).ToList()), cancelToken);
      }
      else
      {
        await _docsApi.DeleteDocumentAsync(documentId, replace, cancelToken: cancelToken);
      }
      
      ResetDocumentsCachedValues();

      FtmTreeVaultDocumentCloudService doc = null;
      // The handler is removed along with the entry, so the dropped service can no longer clear
      // the list cache.
      if (_documents.TryRemove(documentId, out doc))
      {
        doc.OnChanged -= DocumentDataChanged;
      }

      // Subscribers are invoked through the dispatcher, and the returned task is not awaited.
      DocumentDeleted?.InvokeAsync(this, documentId, _eventDispatcher);
    }

    public event EventHandler<string> DocumentDeleted;

    public IDocumentCloudService GetDocument(string documentId)
    {
      // A null id yields null; any other id yields a cached or newly created service without
      // contacting the server.
      if (documentId == null)
        return null;

      return GetTVDocument(documentId);
    }

    public async Task<IList<DocumentGetResponse>> GetListOfDocuments(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
    {
      ThrowCancelIfDisposed();
      var docsResponse = await _documentsResponce.GetAsync(acceptableCachePeriod, cancelToken);

      // A null response or a null Documents list both come back as an empty list.
      return docsResponse?.Documents ?? new List<DocumentGetResponse>();
    }

    public (long documentSize, long mediaSize, long totalRecordCount) CalculateTreeSize(IFtmFileDatabase ftmFileDatabase, string pathToMediaDirectory)
    {
      var (documentSize, totalRecordCount) = ftmFileDatabase.GetTreeSizeInfo();
      var databaseManager = ftmFileDatabase.IDatabaseManager();
      var mediaSize = MediaSizeHelperUtils.GetMediaSizeToUpload(databaseManager, pathToMediaDirectory);
      var documentMediaSize = MediaSizeHelperUtils.GetDocumentMediaSizeToUpload(databaseManager, pathToMediaDirectory);
      
      // Document media counts toward the document size, while general media is reported
      // separately; for a database of 1000 bytes, document media of 200 and media of 5000, the
      // result is (1200, 5000, record count).
      var docSize = documentSize + documentMediaSize;
      return (docSize, mediaSize, totalRecordCount);
    }

    public async Task<CannotCreateDocumentReason> CanCreateDocument(IFtmFileDatabase ftmFileDatabase, string pathToMediaDirectory, CancellationToken cancellationToken)
    {
      ThrowCancelIfDisposed();
      var (docSize, mediaSize, totalRecordCount) = CalculateTreeSize(ftmFileDatabase, pathToMediaDirectory);
      return await CanCreateDocument(docSize, mediaSize, totalRecordCount, cancellationToken);
    }

    public async Task<CannotCreateDocumentReason> CanCreateDocument(long documentSize, long mediaSize, long totalRecordCount, CancellationToken cancellationToken)
    {
      ThrowCancelIfDisposed();

      try
      {
        // The server answers with an error instead of a value, so success means creation is
        // allowed and each known error code is mapped to a reason.
        await _docsApi.CanCreateSyncDocumentAsync(documentSize, mediaSize, totalRecordCount, cancelToken: cancellationToken);
        return CannotCreateDocumentReason.None;
      }
      catch (HttpApiException e) when (e.ErrorCode == 400 && e.HasErrorCode(Error.CodeEnum.BETADOCUMENTSAMOUNTEXCEEDED))
      {
        return CannotCreateDocumentReason.DocumentsAmountExceeded;
      }
      catch (HttpApiException e) when (e.ErrorCode == 400 && e.HasErrorCode(Error.CodeEnum.SIZELIMITEXCEEDED))
      {
        return CannotCreateDocumentReason.SizeLimitExceeded;
      }
      catch (HttpApiException e) when (e.HasErrorCode(Error.CodeEnum.SERVERBUSY))
      {
        return CannotCreateDocumentReason.ServerBusy;
      }
      catch (HttpApiException e) when (e.HasErrorCode(Error.CodeEnum.USERHASBEENLOCKEDBYNOK))
      {
        return CannotCreateDocumentReason.LockedByNok;
      }
    }

    private FtmTreeVaultDocumentCloudService GetTVDocument(string syncId)
    {
      // Under concurrent calls for the same id the factory may run more than once, but only one
      // instance is stored and returned to every caller.
      return _documents.GetOrAdd(syncId, key => 
      {
        var newTvDoc = new FtmTreeVaultDocumentCloudService(key, _eventDispatcher);
        newTvDoc.OnChanged += DocumentDataChanged;
        return newTvDoc;
      });
    }

    private void DocumentDataChanged(object sender, EventArgs args)
    {
      ResetDocumentsCachedValues();
    }

    protected void ResetDocumentsCachedValues()
    {
      _documentsResponce.ResetCache();
    }

    private void ThrowCancelIfDisposed()
    {
      if (_disposedValue)
        throw new OperationCanceledException("TV finalized");
    }

    #region IDisposable Support

    protected virtual void Dispose(bool disposing)
    {
      // Only sets the flag read by ThrowCancelIfDisposed; cached document services and the API
      // client are left as they are.
      _disposedValue = true;
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
      Dispose(true);
    }
    #endregion

    private void WriteToLog(string text)
    {
    }
  }
}
