/*
 * Waits for a server-side commit job to finish and records its outcome in the journal provider.
 * The job id is the provider's PendingJobId. The mode is fixed at construction: an empty
 * VersionMergedToCloud means a first upload, and anything else means a merge. On success
 * ApplyCommitResult stores the committed version, and the TreeVault subclass extends it to also
 * store the fork id. On failure the job is handed to the document service when one was supplied;
 * otherwise it is cancelled and the HTTP error is rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.CloudServices
{
	#region Implementation.

	internal class ServerCommitResultHandler : IServerCommitResultHandler
	{
		private IJobApi _jobApi;
		private IJournalProvider _journalProvider;
		private string _jobId;
		private bool _isOperationUpload;
		private IDocumentCloudService _docSrv;

		public ServerCommitResultHandler(IJournalProvider journalProvider, IDocumentCloudService docSrv)
		{
			_docSrv = docSrv;
			Init(journalProvider, journalProvider.PendingJobId);
		}

		public ServerCommitResultHandler(IJournalProvider journalProvider)
		{
			Init(journalProvider, journalProvider.PendingJobId);
		}

		private void Init(IJournalProvider journalProvider, string jobId)
		{
			_jobApi = new JobApi(null);
			_journalProvider = journalProvider;
			_jobId = jobId;

			_isOperationUpload = String.IsNullOrWhiteSpace(_journalProvider.VersionMergedToCloud);
		}

		public async Task WaitAndHandleResult(CancellationToken cancelToken)
		{
			JobStatusResponse jobStatus = null;
			bool isFailed = false;
			HttpApiException exp = null;

			try
			{
				jobStatus = await _jobApi.WaitForJobCompleted(_jobId, _isOperationUpload, cancelToken);
				isFailed = !jobStatus.CommitResult.IsSuccess;
			}
			catch (HttpApiException exception)
			{
				exp = exception;
				isFailed = true;
			}

			if (!isFailed)
			{
				ApplyCommitResult(jobStatus);
				return;
			}

			// With a document service the failure is handed over to it and nothing is thrown here;
			// the job it cancelled is no longer pending.
			if (_docSrv != null)
			{
				await _docSrv.AbortCommitAndExitIfNotFound(_jobId, exp);
				_journalProvider.PendingJobId = null;
				return;
			}

			// A failed commit that raised no HTTP exception, with no document service supplied,
			// returns quietly and leaves PendingJobId set.
			if (exp != null)
			{
				await _jobApi.CancelJob(cancelToken, _jobId);
				_journalProvider.PendingJobId = null;
				throw exp;
			}
		}

		protected bool IsOperationUpload => _isOperationUpload;
		protected virtual void ApplyCommitResult(JobStatusResponse jobStatus)
		{
			// A first upload sets the initial merged version through
			// SetInitialMergedToCloudVersion. Later commits overwrite VersionMergedToCloud
			// directly.
			if (_isOperationUpload)
			{
				_journalProvider.SetInitialMergedToCloudVersion(jobStatus.CommitVersion);
			}
			else
			{
				_journalProvider.VersionMergedToCloud = jobStatus.CommitVersion;
			}
		}
	}

	internal class TreeVaultServerCommitResultHandler: ServerCommitResultHandler
	{
		/// <summary>
		/// Holds the same provider as the base class, typed as ITreeVaultJournalProvider so that
		/// fork ids can be written.
		/// </summary>
		private ITreeVaultJournalProvider _journalProvider;
		public TreeVaultServerCommitResultHandler(ITreeVaultJournalProvider journalProvider, IDocumentCloudService docSrv = null): base(journalProvider, docSrv)
		{
			_journalProvider = journalProvider;
		}
		public TreeVaultServerCommitResultHandler(ITreeVaultJournalProvider journalProvider) : base(journalProvider)
		{
			_journalProvider = journalProvider;
		}

		protected override void ApplyCommitResult(JobStatusResponse jobStatus)
		{
			// The version is written before the fork id, and both follow the same upload-or-merge
			// choice made in the base class.
			base.ApplyCommitResult(jobStatus);

			if (IsOperationUpload)
			{
				_journalProvider.SetInitialMergedToTreeVaultForkId(jobStatus.CommitForkId);
			}
			else
			{
				_journalProvider.ForkId = jobStatus.CommitForkId;
			}
		}
	}
	#endregion

}
