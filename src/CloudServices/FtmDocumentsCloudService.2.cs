using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using FTM.Data.DF;
using FTM.Data.DB;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Client;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Diagnostics;
using Sync.JALTALOR.Services.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.CloudServices.Media;
using System.Net.Http;
using Sync.JALTALOR.Services;
using FTM.Shared.Interfaces;
using Newtonsoft.Json.Linq;


namespace Sync.JALTALOR.CloudServices
{
	/// <summary>
	/// FTM cloud implementation of Documents service
	/// </summary>
	internal class FtmDocumentsCloudService : IDocumentsCloudService
	{
		#region Construction

		/// <summary>
		/// Crates FTM cloud implementation of Documents service
		/// </summary>
		public FtmDocumentsCloudService(ICallDispatcher eventDispatcher)
		{
			// A null dispatcher falls back to a new TaskCallDispatcher, so the DocumentDeleted
			// event can always be raised through _eventDispatcher.
			_eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();
			_docsApi = new DocumentsApi(null);
			// There is one cached service per document id. GetTVDocument adds entries here and
			// DeleteDocument removes them, so every caller shares the same instance and its
			// OnChanged subscription.
			_documents = new ConcurrentDictionary<string, FtmTreeVaultDocumentCloudService>();
			// The document list is fetched lazily and kept for whatever period each caller
			// accepts. ResetDocumentsCachedValues clears it after a delete or when any document
			// reports a change.
			_documentsResponce = new TimeCachedValue1<DocumentsListResponse>(cslTkn => _docsApi.GetListOfDocumentsAsync(cslTkn));
		}
		#endregion

		#region IDocumentsCloudService Members

		/// <summary>
		/// Creates empty server document with specified name
		/// </summary>
		/// <param name="documentName"> name of new document </param>
		/// <param name="docType"> database type for the new document </param>
		/// <param name="documentId"> id the document will have after creation </param>
		/// <param name="documentSize"> size of new document. Can be specified when we already know it, to reduce server queries </param>
		/// <param name="totalRecordCount"> Value will be saved in the new document and can help every time figure out
		///                                 how much <tv-events> nodes the document has, without careful examination of its content </param>
		/// <param name="cancelToken"> Cancellation token for the operation </param>
		/// <returns> New created document cloud service or exception if operation failed </returns>
		public async Task<IDocumentCloudService> CreateEmptyDocument(string documentName,
																   DocumentType docType,
																   string documentId = null,
																   long? documentSize = null,
																   long? totalRecordCount = null,
																   CancellationToken cancelToken = default)
		{

			// A caller-supplied id is used as is. Otherwise a new GUID becomes the sync id, and
			// the returned service is keyed by that same string.
			var syncId = documentId ?? Guid.NewGuid().ToString();
			var request = new DocumentRequest(syncId, documentName, documentSize: documentSize, totalRecordCount: totalRecordCount);
			await _docsApi.CreateSyncDocumentAsync(request, cancelToken);

			// The server document is created before a job is started on it. Starting and
			// committing an empty job right away gives the new document a committed state.
			var docJaltalor = GetTVDocument(syncId);
			var job = await docJaltalor.StartJob(isMedia: false, cancelToken: cancelToken);
			try
			{
				await job.Commit(cancelToken);
			}
			finally
			{
				// The job is disposed even when the commit throws. If the job is not stopped yet,
				// disposing it cancels it on the server, so no lock is left held.
				await job.DisposeAsync();
			}
			return docJaltalor;
		}

		/// <summary>
		/// Creates server document with specified name, and database of specified type. holds documend uploading
		/// </summary>
		/// <param name="documentName"> name of new document </param>
		/// <param name="docType"> database type for the new document </param>
		/// <param name="databaseManager"> database of specified type, which will be saved in new document </param>
		/// <param name="pathToMediaDirectory"> Path to the directory with media of the tree database which be saved in 
		///                                     new document with appropriate content</param>
		/// <param name="includeMedia"> whether other media will be uploaded with database</param>
		/// <param name="documentId"> id the document will have after creation </param>
		/// <param name="progressUpload"> Objcet which will notify us about upload process</param>
		/// <param name="documentSize"> size of new document. Can be specified when we already know it, to reduce server queries </param>
		/// <param name="totalRecordCount"> Value will be saved in the new document and can help every time figure out
		///                                 how much <tv-events> nodes the document has, without careful examination of its content </param>
		/// <param name="cancelToken"> Cancellation token for the operation </param>
		/// <returns> New created document cloud service or exception if operation failed </returns>		
		public async Task<IDocumentCloudService> CreateDocument(string documentName,
																DocumentType docType,
																IDatabaseManager databaseManager,
																string pathToMediaDirectory,
																bool includeMedia,
																string documentId = null,
																IProgressNotificationTV progressUpload = null,
																long? documentSize = null,
																long? totalRecordCount = null,
																CancellationToken cancelToken = default)
		{
			var syncId = documentId ?? Guid.NewGuid().ToString();
			var request = new DocumentRequest(syncId, documentName, documentSize: documentSize, totalRecordCount: totalRecordCount);
			// The server document already exists from here on. Any failure after this point
			// reaches the catch below, which deletes the document so a half-uploaded one is not
			// left behind.
			await _docsApi.CreateSyncDocumentAsync(request, cancelToken);
			try
			{
				switch (docType)
				{
					case DocumentType.CloudDoc:
						throw new NotImplementedException("CloudDoc");

					case DocumentType.TreeVaultDoc:
					// Every type other than CloudDoc, including values not in the enum, is treated
					// as a tree-vault document.
					default:
						var docJaltalor = GetTVDocument(syncId);
						await docJaltalor.UploadDatabase(databaseManager, pathToMediaDirectory, includeMedia, progressUpload, cancelToken);
						return docJaltalor;
				}
			}
			catch (Exception e)
			{
				try // For case of incomplete server, try to delete document upon failure
				{
					// This delete gets no cancellation token, so cleanup still runs when the
					// failure came from cancellation.
					await _docsApi.DeleteDocumentAsync(syncId);
				}
				catch (Exception)
				{
					// If cleanup also fails, the upload error is rethrown rather than the delete
					// error. A plain "throw e" resets that exception's stack trace.
					throw e;
				}

				// Cleanup succeeded, so the original upload exception is rethrown with its stack
				// intact.
				throw;
			}
		 
		}

		// ==== New methods to save jobId instantly ====

		public async Task CreateDocument2(
			string documentName,
			DocumentType docType,
			IDatabaseManager databaseManager,
			string pathToMediaDirectory,
			bool includeMedia,
			Action<string> storeJobIdAction,
			IProgressNotificationTV progressUpload = null,
			string documentId = null,
			long? documentSize = null,
			long? totalRecordCount = null,
			CancellationToken cancelToken = default)
		{
			// The job id must be reported as soon as the job exists, so crash recovery can find it
			// later. That is why this callback is required.
			if (storeJobIdAction == null)
				throw new ArgumentNullException("storeJobIdAction");

			var syncId = documentId ?? Guid.NewGuid().ToString();
			var request = new DocumentRequest(syncId, documentName, documentSize: documentSize, totalRecordCount: totalRecordCount);
			await _docsApi.CreateSyncDocumentAsync(request, cancelToken);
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
						return;
				}
			}
			catch (OperationCanceledException)
			{
				try // For case of incomplete server, try to delete document upon failure
				{
					await _docsApi.DeleteDocumentAsync(syncId);
				}
				catch (Exception) { }
				throw;
			}
		}

		/// <summary>
		/// Deletes document with specified id from server.
		/// </summary>
		/// <param name="documentId"> Id of document which will be created </param>
		/// <param name="cancelToken"> Cancellation token for the operation </param>	
		public async Task DeleteDocument(string documentId, CancellationToken cancelToken = default)
		{
			await _docsApi.DeleteDocumentAsync(documentId, cancelToken);
			// The cached document list may still contain the deleted id, so it is invalidated
			// before the deletion event fires.
			ResetDocumentsCachedValues();
			FtmTreeVaultDocumentCloudService removed = null;
			if (_documents.TryRemove(documentId, out removed))
			{
				// The service is unsubscribed so a removed instance can no longer reset the cache
				// of this service.
				removed.OnChanged -= DocumentDataChanged;
			}
			// The event is raised through the dispatcher, not directly, and this method does not
			// await it.
			DocumentDeleted.InvokeAsync(this, EventArgs.Empty, _eventDispatcher);
		}

		public event EventHandler DocumentDeleted;

		/// <summary>
		/// Get document on server with specified id
		/// </summary>
		/// <param name="documentId"> Id of document which will be created </param>
		/// <returns> Document cloud service </returns>	
		public IDocumentCloudService GetDocument(string documentId)
		{
			if (documentId == null)
				return null;
			return GetTVDocument(documentId);
		}

		/// <summary>
		/// Get a list of all the documents on the server for the current user
		/// </summary>
		/// <param name="cancelToken"> Cancellation token for the operation </param>	
		public async Task<System.Collections.Generic.IList<DocumentGetResponse>> GetListOfDocuments(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default)
		{
			var docListResponse = await _documentsResponce.GetAsync(acceptableCachePeriod, cancelToken);
			// A response without a document list is returned as an empty list, so callers never
			// get null.
			return docListResponse.Documents ?? new List<DocumentGetResponse>();
		}

		/// <summary>
		/// Calculates size of all stuff, needed for future document, including:
		///  - size of tree content including calculation of size of all <tv-event> items in it
		///  - size of media, realted to the <tv-event> items in it, to upload media
		///  - some other residual files, QAData.json and archive.json if they directly on the level of .fte folder
		/// Method also counts total number of <tv-events> items in the tree (needed for future document)
		/// </summary>
		/// <param name="ftmFileDatabase"> Database instance </param>
		/// <param name="pathToMediaDirectory"> Path to the directory with media of the tree database </param>
		/// <returns> Complexed value (documentSize = treeSize + mediaDocSize, mediaSize, totalRecordCount) </returns>
		public (long documentSize, long mediaSize, long recordCount) CalculateTreeSize(IFtmFileDatabase ftmFileDatabase, string pathToMediaDirectory)
		{
			var (treeSize, recordCount) = ftmFileDatabase.GetTreeSizeInfo();

			var databaseManager = ftmFileDatabase.IDatabaseManager();

			// Size of media, needed for the media upload
			long mediaSize = MediaSizeHelperUtils.GetMediaSizeToUpload(databaseManager, pathToMediaDirectory);

			// Size of residual files, if the are directly on the level of the .mff
			long mediaDocSize = MediaSizeHelperUtils.GetDocumentMediaSizeToUpload(databaseManager, pathToMediaDirectory);

			// The residual document-level files count toward the document size, while the media
			// count separately. For example, a 10 MB tree with 1 MB of residual files gives
			// documentSize 11 MB.
			return (documentSize: treeSize + mediaDocSize,
					mediaSize,
					recordCount);
		}

		/// <summary>
		/// Check whether document can be created according to limitation from server
		/// </summary>
		/// <param name="ftmFileDatabase"> Database instance </param>
		/// <param name="pathToMediaDirectory"> Path to the directory with media of the tree database </param>
		/// <param name="cancellationToken"> Cancellation token for the operation </param>
		/// <returns> Reason, why document cannot be created, or <see cref="CannotCreateDocumentReason.None"> if no reason. </returns>
		public async Task<CannotCreateDocumentReason> CanCreateDocument(IFtmFileDatabase ftmFileDatabase, string pathToMediaDirectory, CancellationToken cancellationToken)
		{
			var (documentSize, mediaSize, recordCount) = CalculateTreeSize(ftmFileDatabase, pathToMediaDirectory);
			return await CanCreateDocument(documentSize, mediaSize, recordCount, cancellationToken);
		}

		/// <summary>
		/// Check whether document can be created according to limitation from server
		/// </summary>
		/// <param name="documentSize"> size of new document</param>
		/// <param name="mediaSize"> size of media of the document</param>
		/// <param name="totalRecordCount"> total number of tree records in the new document</param>
		/// <param name="cancellationToken"> Cancellation token for the operation </param>
		/// <returns> Reason, why document cannot be created, or <see cref="CannotCreateDocumentReason.None"> if no reason. </returns>
		public async Task<CannotCreateDocumentReason> CanCreateDocument(long documentSize,
																		long mediaSize,
																		long totalRecordCount,
																		CancellationToken cancellationToken)
		{
			try
			{
				await _docsApi.CanCreateSyncDocumentAsync(documentSize, mediaSize, totalRecordCount, cancellationToken);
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
		}
		#endregion Construction

		/// <summary>
		/// Creates FtmTreeVaultDocumentCloudService with specified id if none have been created before 
		/// </summary>
		/// <param name="syncId"> Id of document for which the FtmTreeVaultDocumentCloudService will be created </param>
		/// <returns> Instance of cloud service or null if no is such </returns>		
		FtmTreeVaultDocumentCloudService GetTVDocument(string syncId)
		{
			// GetOrAdd can run the factory more than once under contention, but only one instance
			// is stored and returned.
			return _documents.GetOrAdd(syncId, key =>
			{
				var td = new FtmTreeVaultDocumentCloudService(key, _eventDispatcher);
				td.OnChanged += DocumentDataChanged;
				return td;
			});
		}

		void DocumentDataChanged(object sender, EventArgs args)
		{
			ResetDocumentsCachedValues();
		}
		protected void ResetDocumentsCachedValues()
		{
			_documentsResponce.ResetCache();
		}

		IDocumentsApi _docsApi;
		ConcurrentDictionary<string, FtmTreeVaultDocumentCloudService> _documents;

		TimeCachedValue1<DocumentsListResponse> _documentsResponce;
		ICallDispatcher _eventDispatcher;
	}
}
