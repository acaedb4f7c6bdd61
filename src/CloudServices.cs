/*
 * Declares the contracts, enums and callbacks through which the desktop code talks to the cloud:
 * accounts and login, tree documents and their sync jobs, media transfer, expiration checks and
 * the AlbumWalk gallery. ICloudSyncService is the root a caller holds, and its Documents,
 * GetFileSyncService, GetUserProfileService and AlbumWalkGallery members hand out the narrower
 * services. A document service in turn hands out its media service, and the TreeVault interfaces
 * narrow those return types to ones with batch media operations. Nothing here holds state or code;
 * progress, failures and state changes travel back to callers through events, IProgress
 * implementations and Action callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml.XPath;
using System.Web;
using System.Threading;
using FTM.Data.DF;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.DF.DataObjectProvider.Journal;
using Microsoft.Practices.CompositeUI;
using System.Collections;
using FTM.Data.DB.SQLite;
using System.Security.Cryptography;
using FTM.Data.DB;
using FTM.Data.NextDB.Entity;
using FTM.Data.NextDB.Managers;
using MyFamily.Shared;
using FTM.Shared.CommerceFlow;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Newtonsoft.Json.Linq;
using Sync.JALTALOR.SSO.Services;
using System.Net.Http;
using System.Security;
using FTM.Shared;
using FTM.Shared.Interfaces;
using FTM.Shared.TreeVault;
using Microsoft.Practices.ObjectBuilder;
using MyFamily.Shared.ExpirationHandlers;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR
{
	using Sync.JALTALOR.CloudServices;

	/// <summary>
	/// Root service of the cloud layer, combining login state, document access, per-tree sync
	/// services, the user profile and the AlbumWalk gallery behind one object.
	/// </summary>
	public interface ICloudSyncService
	{
		event EventHandler<LoginStateChangedArgs> LoginStateChanged;
		event EventHandler LogoutedByCloud;

		/// <summary>
		/// With CloudDocumentOperation as declared below, the operation element of every payload of
		/// this event can only be Deleted.
		/// </summary>
		event EventHandler<(string documentId, CloudDocumentOperation operation)> DocumentsChanged;

		bool IsLoggedIn { get; }
		string Id { get; }
		string UserEmail { get; }
		/// <summary>
		/// Nullable, so besides true and false the value can be null, which callers must handle on
		/// its own rather than reading it as false.
		/// </summary>
		bool? IsSubscriptionExpired { get; }

		/// <summary>
		/// Paired with the settable HasConnectionError below; the same event and property pair
		/// appears again on IFileSyncJaltalorCloudService, so connection errors can be followed
		/// both on the root service and on each tree's sync service.
		/// </summary>
		event EventHandler<bool> HasConnectionErrorChanged;
		bool HasConnectionError { get; set; }

		IUserProfileService GetUserProfileService();
		IDocumentsCloudService Documents { get; }

		/// <summary>
		/// Builds the sync service for one local tree from its database manager, media folder,
		/// settings, media file manager and sticky-note manager. The result is IDisposable, so the
		/// caller that receives it is responsible for disposing it. The progress notification is
		/// the only optional parameter and defaults to null.
		/// </summary>
		IFileSyncJaltalorCloudService GetFileSyncService(IDatabaseManager databaseManager, string mediaDirectory, ITreeVaultSettings settings,
			IDbMediaFileManager mediaFileManager, IDbStickyNoteManager stickyNoteManager, bool suspendByCreate, IProgressNotificationTV progressNotification = null);

		/// <summary>
		/// Registration takes the profile fields as plain strings and the birthday as a nullable
		/// DateTime. With the default token the call cannot be cancelled, since
		/// default(CancellationToken) equals CancellationToken.None.
		/// </summary>
		Task SSORegisterAsync(string userEmail, string firstName, string lastName, string password, DateTime? birthDay, string userResidenceRegion, string state, string otherCountry, string language, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// The two login overloads differ only in the password type: this one takes a SecureString,
		/// the next a plain string.
		/// </summary>
		Task SSOLoginAsync(string userEmail, SecureString password, CancellationToken cancelToken = default(CancellationToken));
		Task SSOLoginAsync(string userEmail, string password, CancellationToken cancelToken = default(CancellationToken));
		Task SSOLogoutAsync(CancellationToken cancelToken = default(CancellationToken));

		ISSOUserProfile SSOGetUserProfileService();
		ISSOUserProfile SSOGetNewUserProfileService();

		IAlbumWalkGalleryCloudService AlbumWalkGallery { get; }
		ICloudSyncLoginUiService LoginUiService { get; set; }
		bool IsAuthorizingNow { get; }
		bool SuppressIsExpiredNotification { get; set; }

		/// <summary>
		/// The three events below carry value tuples that pair an outcome with the FtmServiceId of
		/// the request, so one handler can serve every service and filter by that id.
		/// </summary>
		event EventHandler<(HttpApiException exception, FtmServiceId ftmServiceId)> HttpApiException;
		event EventHandler<(bool serviceCompleteSuccessfull, FtmServiceId ftmServiceId)> ServiceRequestCompleted;
		event EventHandler<(bool serviceCompleteSuccessfull, FtmServiceId ftmServiceId)> CloudServiceRequestCompleted;
		Task HandleOnline();

		/// <summary>
		/// Only syncId and jobId are required; sqlError, message and stackTrace default to null,
		/// and sqlError is a nullable long so an error without a SQL code can still be passed.
		/// </summary>
		Task SendErrorLog(string syncId, string jobId, long? sqlError = null, string message = null, string stackTrace = null, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		///     Clear all unused (canceled/failed) jobs.
		/// </summary>
		Task ClearUnusedJobs(CancellationToken cancelToken = default);

		/// <summary>
		/// The token here has no default value, so every caller must pass one explicitly.
		/// </summary>
		Task<bool> WaitForAuthorizeAsync(CancellationToken ct);
	}

	/// <summary>
	/// Control of a tree's sync by its owner: suspending and resuming it (the calls nest), and the
	/// state changes the owner follows.
	/// </summary>
	public interface IFileSyncJaltalorCloudServiceController
	{
		int SuspendSync();
		int ResumeSync();
		bool IsSyncSuspended { get; }
		event EventHandler<bool> IsSyncSuspendChanged;

		/// <summary>
		/// Plain Action events rather than EventHandler, so handlers receive no sender;
		/// FileNameChanged passes a string as its only argument.
		/// </summary>
		event Action FileSyncStateChanged;
		event Action<string> FileNameChanged;
		/// <summary>
		/// Takes the journal provider of the tree being checked;
		/// IJaltalorCloudTreeUploadService.UploadingCanBeContinued has the same shape for uploads.
		/// </summary>
		bool SyncingMustBeContinued(IJournalProvider journalProvider);
	}

	/// <summary>
	/// Extends the controller with the full sync surface and with IDisposable;
	/// ICloudSyncService.GetFileSyncService and both upload methods of
	/// IJaltalorCloudTreeUploadService return this type.
	/// </summary>
	public interface IFileSyncJaltalorCloudService : IFileSyncJaltalorCloudServiceController, IDisposable
	{
		/// <summary>
		/// Settable, with its own AutoSyncEnabledChanged event carrying a bool.
		/// </summary>
		bool AutoSyncEnabled { get; set; }
		event Action<bool> AutoSyncEnabledChanged;
		JaltalorCloudSyncState State { get; }

		Task UpdateState(CancellationToken cancToken = default);
		/// <summary>
		/// SyncNow takes no token while ForceSyncNow does; both default syncMedia to true.
		/// </summary>
		Task SyncNow(bool syncMedia = true);
		Task ForceSyncNow(bool syncMedia = true, CancellationToken cancelToken = default(CancellationToken));
		Task Cancel();
		bool IsSyncing { get; }
		bool IsMediaSyncing { get; }
		bool AreExternalEnitiesSyncing { get; }

		/// <summary>
		/// Returns the document service of the synced tree, which leads on to its media service
		/// through GetMediaService.
		/// </summary>
		IDocumentCloudService GetDocument();

		/// <summary>
		/// The sync lifecycle is reported through Action events: SyncFinished hands over a Guid,
		/// SyncProgress a (value, total) tuple and SyncFailed the exception.
		/// </summary>
		event Action SyncStarted;
		event Action<Guid> SyncFinished;
		event Action<(int value, int total)> SyncProgress;
		event Action<Exception> SyncFailed;
		event Action<bool?> SyncMediaSizeLimitChanged;
		event Action DocumentNotFound;
		event Action<bool> KeepCloudDialogShowing;

		void NotifyKeepCloudDialogShowing(bool documentNotFound);

		void StartErrorTimer();
		void StopErrorTimer();
		void ProcessDocumentNotFoundOnTreeVault();

		void UpdateAutoSyncEnabled();
		void EnableAutoSync();

		event EventHandler<bool> HasConnectionErrorChanged;
		bool HasConnectionError { get; set; }

		bool CanBeInterrupted { get; }
		bool IsSyncMustBeContinued { get; }
		bool IsInitialServiceDataSyncing { get; }
		bool IsServiceDataSyncing { get; }

		(int val, int total) LastProgressValue { get; }
		string SyncId { get; }
		bool IsTreeRelinked { get; set; }

		IStickyNoteSyncService StickyNoteSyncService { get; }

		Uri LastFileLocationURI { get; }
		Uri LocalFileLocationURI { get; }
	}

	/// <summary>
	/// A media item is addressed by an int typeId together with a long mediaId, not by a single
	/// key; each member that targets one item takes that pair.
	/// </summary>
	public interface IMediaCloudService
	{
		/// <summary>
		/// The two UploadMedia overloads differ in the content source: a ready Stream here, an
		/// IReadableStreamProvider in the next. Uploads and deletes take the IJobService of the
		/// running job, while DownloadMedia writes into a destination stream the caller supplies
		/// and takes no job.
		/// </summary>
		Task UploadMedia(int typeId, long mediaId, Stream mediaContent, IJobService job, bool? service = null, CancellationToken cancelToken = default(CancellationToken));
		Task UploadMedia(int typeId, long mediaId, IReadableStreamProvider mediaContentStreamProvider, IJobService job, bool? service = null, CancellationToken cancelToken = default(CancellationToken));
		Task DownloadMedia(int typeId, long mediaId, Stream destStream, CancellationToken cancelToken = default(CancellationToken));
		Task DeleteMedia(int typeId, long mediaId, IJobService job, CancellationToken cancelToken = default(CancellationToken));

		Task<long> GetSizeOfAllMedia(CancellationToken cancelToken = default(CancellationToken));

		Task<IList<MedialistResponse>> GetMediaInfoList(CancellationToken cancelToken = default(CancellationToken));
	}

	public interface IDownloadProgress
	{
		void DownloadService_DownloadFinished(ITreeDownloadService sender, TreeVaultDownloadArgs args);
		void DownloadService_DownloadStarted(ITreeDownloadService sender);
		void DownloadService_DownloadProgressChanged(ITreeDownloadService sender, long current, long total, string description);
	}

	/// <summary>
	/// Extends IProgress of a (long, long, string) tuple, so Report receives all three values as
	/// one tuple; TotalSteps is settable, and OnDownloadStarted also receives a total step count.
	/// </summary>
	public interface IProgressExtender : IProgress<(long, long, string)>
	{
		long TotalSteps { get; set; }
		void OnDownloadStarted(long totalSteps);
		/// <summary>
		/// records defaults to 0L, so a table can be reported by its description alone.
		/// </summary>
		void ReportTableProgress(string description, long records = 0L);
	}

	/// <summary>
	/// The explicit values start at None = 0, which makes None the default of the type, so a zeroed
	/// or uninitialized result reads as no reason blocking document creation.
	/// </summary>
	public enum CannotCreateDocumentReason
	{
		None = 0,
		DocumentsAmountExceeded = 1,
		SizeLimitExceeded = 2,
		ServerBusy = 3,
		LockedByNok = 4
	}

	/// <summary>
	/// Values are numbered 0 to 2 explicitly, so Sharing is the default of the type.
	/// </summary>
	public enum TreeSharingOperations
	{
		Sharing = 0,
		StopSharing = 1,
		StopSharingAll = 2
	}

	/// <summary>
	/// Document entry point, reached through ICloudSyncService.Documents; it creates, lists,
	/// deletes and sizes documents and hands out an IDocumentCloudService for a given id through
	/// GetDocument.
	/// </summary>
	public interface IDocumentsCloudService
	{
		Task<IList<DocumentGetResponse>> GetListOfDocuments(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken));
		Task<IDocumentCloudService> CreateEmptyDocument(string documentName, DocumentType docType, string documentId = null,
			long? documentSize = null, long? totalRecordCount = null, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// CreateDocument returns the new document's service, while CreateDocument2 returns a bare
		/// Task and reports through storeJobIdAction and syncIdHasBeenCreatedCallback instead.
		/// Their optional parameters also differ in order: documentId precedes progressUpload here
		/// but follows it in CreateDocument2, so positional arguments cannot be moved between the
		/// two unchanged.
		/// </summary>
		Task<IDocumentCloudService> CreateDocument(string documentName, DocumentType docType, IDatabaseManager databaseManager,
			string pathToMediaDirectory, bool includeMedia,
			string documentId = null, IProgressNotificationTV progressUpload = null, long? documentSize = null,
			long? totalRecordCount = null, CancellationToken cancelToken = default(CancellationToken));
		Task CreateDocument2(string documentName, DocumentType docType, IDatabaseManager databaseManager,
			string pathToMediaDirectory, bool includeMedia, Action<string> storeJobIdAction,
			IProgressNotificationTV progressUpload = null, string documentId = null, long? documentSize = null,
			long? totalRecordCount = null, Action<string> syncIdHasBeenCreatedCallback = null, CancellationToken cancelToken = default(CancellationToken));
		Task DeleteDocument(string documentId, bool? replace = null, IList<long> cleanNotesPersonIds = null, CancellationToken cancelToken = default(CancellationToken));
		event EventHandler<string> DocumentDeleted;
		IDocumentCloudService GetDocument(string documentId);
		(long documentSize, long mediaSize, long totalRecordCount) CalculateTreeSize(IFtmFileDatabase ftmFileDatabase, string pathToMediaDirectory);
		/// <summary>
		/// The first overload takes the database and media folder; the second takes the three
		/// numbers CalculateTreeSize returns, in the same order, so a caller that already has them
		/// can pass them straight through. Neither overload gives cancellationToken a default.
		/// </summary>
		Task<CannotCreateDocumentReason> CanCreateDocument(IFtmFileDatabase ftmFileDatabase, string pathToMediaDirectory,
			CancellationToken cancellationToken);
		Task<CannotCreateDocumentReason> CanCreateDocument(long documentSize, long mediaSize, long totalRecordCount,
			CancellationToken cancellationToken);

	}

	/// <summary>
	/// Service for one cloud document, identified by Id, reached through
	/// IDocumentsCloudService.GetDocument or a sync service's GetDocument.
	/// </summary>
	public interface IDocumentCloudService
	{
		string Id { get; }
		event EventHandler SharingOperationExecuted;
		/// <summary>
		/// Sharing is reported through two events: SharingOperationExecuted with plain EventArgs
		/// and SharingOperationCompleted with TreeSharingOperationCompletedEventArgs.
		/// </summary>
		event EventHandler<TreeSharingOperationCompletedEventArgs> SharingOperationCompleted;
		/// <summary>
		/// Where acceptableCachePeriod is optional its default is default(TimeSpan), which is
		/// TimeSpan.Zero.
		/// </summary>
		Task<DocumentGetResponse> GetModel(TimeSpan acceptableCachePeriod = default(TimeSpan), CancellationToken cancelToken = default(CancellationToken));
		Task UpdateName(string newDocumentName, CancellationToken cancelToken = default(CancellationToken));
		Task UpdateAncestryId(long ancestryId, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// StartJob returns the IJobService that the upload and delete calls of IMediaCloudService
		/// and ITreeVaultMediaCloudService take as their job argument.
		/// </summary>
		Task<IJobService> StartJob(IJournalProvider journalProvider, bool isMediaJob, CancellationToken cancelToken = default(CancellationToken));
		void PendingJobCompleted(bool isSuccessfully);
		/// <summary>
		/// Ends a failed commit of the job: cancels it on the server, and throws the failure on
		/// only when the document or job is not found.
		/// </summary>
		Task AbortCommitAndExitIfNotFound(string jobId, HttpApiException exception);
		/// <summary>
		/// The optional progress parameter comes after cancelToken, so passing progress without a
		/// token needs a named argument.
		/// </summary>
		Task DownloadDatabase(IDatabaseManager databaseManager, string pathToMediaDirectory, bool withMedia,
			CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null);
		Task<DocumentGetStatusResponse> GetDocumentStatus(TimeSpan acceptableCachePeriod = default(TimeSpan), CancellationToken cancelToken = default(CancellationToken));
		Task<long> GetTableRecordsCount(string tableName, bool? privateOnly = null, CancellationToken cancelToken = default(CancellationToken));

		IMediaCloudService GetMediaService();
		Task UploadChanges(IDatabaseManager databaseManager, string mediaDirectory,
			IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// Same parameters as UploadChanges plus a previewUploadedJournal callback that receives a
		/// list of JournalRecord; it sits after cancelToken, so callers name it when they leave the
		/// token out.
		/// </summary>
		Task UploadChanges2(IDatabaseManager databaseManager, string mediaDirectory,
			IProgressNotificationTV progressNotification = null, CancellationToken cancelToken = default(CancellationToken),
			Action<IList<JournalRecord>> previewUploadedJournal = null);
		Task<IEnumerable<JournalRecord>> GetJournalRecords(string fromVersion, CancellationToken cancelToken = default(CancellationToken));
		Task<SyncStatusResponse> GetSyncStatus(TimeSpan acceptableCachePeriod,
			CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// Yields an IDisposable, so a caller can hold the result in a using block and have it
		/// disposed on every exit path.
		/// </summary>
		Task<IDisposable> LockDocument(CancellationToken cancelToken = default(CancellationToken));
		Task<bool> CancelNonCompletedJobs(CancellationToken cancelToken = default(CancellationToken));

		Task<byte[]> GetInvitationMailTemplate(CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// ShareDocument and StopSharingWithEveryone return a bool through their task, while
		/// StopSharing returns nothing.
		/// </summary>
		Task<bool> ShareDocument(IList<PersonalizedInvitation> emails, string documentName,
			CancellationToken cancellation = default(CancellationToken));
		Task StopSharing(string email, string documentName,
			CancellationToken cancellation = default(CancellationToken));
		Task<bool> StopSharingWithEveryone(string documentName, CancellationToken cancellation = default(CancellationToken));
		Task<SharedDocumentInfoResponse> GetDocumentSharingInfoAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken));
		Task<int> GetInvitedGuestsCount(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken));
	}

	/// <summary>
	/// Uses new to hide GetMediaService with a narrower return type: a call through this interface
	/// yields ITreeVaultMediaCloudService, while a call through the IDocumentCloudService base
	/// still yields the plain IMediaCloudService type.
	/// </summary>
	public interface ITreeVaultDocumentCloudService : IDocumentCloudService
	{
		new ITreeVaultMediaCloudService GetMediaService();
	}
	#region for JALTALOR

	/// <summary>
	/// Members have implicit values 0 to 3, so None is the default; CheckTreeVaultIsExpired takes
	/// one as its first argument.
	/// </summary>
	public enum LastCheckExpirationPolicy
	{
		None,
		Login,
		Wait,
		Schedule
	}

	public interface IExpirationHandler
	{
		/// <summary>
		/// Only the policy is required; processMaintenance defaults to false and wizardExpire to
		/// null. The result is a nullable bool, so callers must handle a null outcome as well as
		/// true and false.
		/// </summary>
		Task<bool?> CheckTreeVaultIsExpired(LastCheckExpirationPolicy lastCheckExpirationPolicy, CancellationToken cancellationToken = default(CancellationToken), bool processMaintenance = false, Action<string, bool?, bool?> wizardExpire = null);
		bool IsExpired { get; }
		Task UpdateIsExpired(CancellationToken cancellationToken);

		void DisplayMaintenance();
	}

	/// <summary>
	/// Several account flags here are nullable bools, and IsExpired and IsMediaAllowed each have a
	/// Changed event carrying the same nullable type.
	/// </summary>
	public interface IUserProfileService
	{
		Task<WebUIUserProfileResponse> GetProfileAsync(CancellationToken cancelToken = default(CancellationToken));
		Task<UserSizeResponse> GetUserSizeAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// All three sizes are ints in kilobytes, so each tops out at int.MaxValue, 2,147,483,647
		/// KB, which is 2^41 bytes or about 2 TiB.
		/// </summary>
		Task<(int usedKb, int maxKb, int limitKb)> GetUserSizeInKbAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken));
		Task<string> GetUserIdAsync(CancellationToken ct = default);

		ISubscriptionService SubscriptionService { get; }
		bool? IsExpired { get; }
		bool? IsGuestAccount { get; }
		Task<bool?> GetIsExpired(CancellationToken cancelToken = default(CancellationToken));
		event EventHandler<bool?> IsExpiredChanged;
		Task UpdateIsExpired(CancellationToken cancellation = default(CancellationToken));
		/// <summary>
		/// Nullable int, so null has to be handled apart from a limit of zero.
		/// </summary>
		int? LimitToInviteGuests { get; }
		bool IsClientOutOfDate { get; }
		string ClientOutOfDateDetailsUrl { get; }
		bool? IsMediaAllowed { get; }
		event EventHandler<bool?> IsMediaAllowedChanged;
		bool IsTrialAccount { get; }
		bool? IsAboutToExpire { get; }
		string UserSubscriptionTitle { get; }
	}

	public interface ISubscriptionService
	{
		Task UpdateSubscriptionPrices(CancellationToken cancellation = default(CancellationToken));
		string BasicPlanPrice { get; }
		string MediaPlanPrice { get; }
	}

	/// <summary>
	/// Public, read-only settings; both endpoints have Changed events carrying a string, so
	/// subscribers can react to a change without polling.
	/// </summary>
	public interface ICloudSettings
	{
		string UserAgent { get; }
		string EndPoint { get; }
		event EventHandler<string> EndPointChanged;
		string OAuth2EndPoint { get; }
		event EventHandler<string> OAuth2EndPointChanged;
	}

	/// <summary>
	/// Internal, so visible only within this assembly, unlike ICloudSettings. ClientId and
	/// ClientSecret are get-only here, while RefreshToken can also be set through the interface.
	/// </summary>
	internal interface IPrivateCloudSettings
	{
		string ClientId { get; }
		string ClientSecret { get; }
		string RefreshToken { get; set; }
	}

	/// <summary>
	/// Wraps one Login call taking the email and a SecureString; ICloudSyncLoginUiService.Login
	/// receives an instance of it.
	/// </summary>
	public interface ILoginDelegate
	{
		Task Login(string email, SecureString password, CancellationToken cancelToken);
	}

	public interface ICloudSyncLoginUiService
	{
		Task LogoutTreeVault();
		void LoginWindowTreeVault();

		Task Login(ILoginDelegate loginDelegate);
		Task ProcessUserHasBeenLockedByNOKError(string email);
		void ProcessGuestUserLogin();
	}

	/// <summary>
	/// Mostly URL getters returning strings; GetRestorePasswordUrl is the only one taking an
	/// argument, the email.
	/// </summary>
	public interface ICloudSyncManagementService
	{
		string GetPlanManagementUrl();
		string GetPlanSubscriptionUrl();
		string GetRestorePasswordUrl(string email);
		string GetPlanNextOfKinUrl();
		string GetFTMConnectUrl();
		string GetFTMAlbumWALKUrl();
		string GetNextOfKinAboutUrl();
		string GetGuestInviteUrl();

		Task Logout(CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Synchronous and returns a string, unlike the token update methods below, which are
		/// asynchronous.
		/// </summary>
		string GetToken();

		Task DeleteFenlenoTree(CancellationToken cancellationToken = default(CancellationToken));

		Task UpdateSessionToken(CancellationToken cancellationToken = default(CancellationToken));
		Task UpdateRefreshToken(CancellationToken cancellationToken = default(CancellationToken));
	}

	/// <summary>
	/// Deleted is the only member and has value 0, so a default value of this type is also Deleted.
	/// </summary>
	public enum CloudDocumentOperation
	{
		Deleted
	}

	/// <summary>
	/// Four states with implicit values 0 to 3; NoChanges is the default.
	/// </summary>
	public enum DocumentState
	{
		NoChanges,
		OnlyLocalChangesPresent,
		OnlyRemoteChangesPresent,
		BothChangesPresent
	}

	/// <summary>
	/// Uploads a whole tree and reports on it; it is IDisposable, so its owner disposes it.
	/// Progress is exposed both as polled properties and through UploadProgressChanged, whose two
	/// ints and string have the same types as CurrentProgressStep, CurrentProgressStepCount and
	/// CurrentProgressMessage.
	/// </summary>
	public interface IJaltalorCloudTreeUploadService : IDisposable
	{
		bool IsUploading { get; }
		bool CanBeInterrupted { get; }
		int CurrentProgressStep { get; }
		string CurrentProgressMessage { get; }
		int CurrentProgressStepCount { get; }

		bool IsWaitingForUploading { get; }
		IUIProgressNotificationTV ProgressUpload { get; }

		event Action UploadStarted;
		event Action UploadStartWaitingChanged;
		event Action<UploadFinishedArgs> UploadFinished;
		event Action<int, int, string> UploadProgressChanged;
		event Action<Exception> UploadFailed;

		/// <summary>
		/// Takes no token, so the caller cannot cancel this wait.
		/// </summary>
		Task<bool> WaitForUploadFinished();

		/// <summary>
		/// Upload JALTALOR Cloud.
		/// </summary>
		Task<IFileSyncJaltalorCloudService> Upload(IFtmFileDatabase dbStorage, IDbMediaFileManager mediaFileManager,
			IDbStickyNoteManager snManager, DocumentType docType, string pathToMediaDirectory, string fileName,
			ITreeVaultSettings settings, IDbDynamicFilterManager dbDynamicFilterManager, Action<string> syncIdHasBeenCreatedCallback = null);
		/// <summary>
		/// Two Cancel overloads: one without arguments and one taking a CancellationReason.
		/// </summary>
		Task Cancel();
		Task Cancel(CancellationReason reason);

		/// <summary>
		/// A synchronous check on the journal provider, matching SyncingMustBeContinued on the
		/// controller interface.
		/// </summary>
		bool UploadingCanBeContinued(IJournalProvider journalProvider);
		/// <summary>
		/// Continue to upload JALTALOR Cloud if needed.
		/// </summary>
		Task<IFileSyncJaltalorCloudService> ContinueUploading(IDatabaseManager databaseManager, IDbMediaFileManager mediaFileManager, 
			IDbStickyNoteManager snManager, string pathToMediaDirectory, ITreeVaultSettings settings,
			IProgressNotificationTV progressUpload = null);
	}

	/// <summary>
	/// Extends IMediaCloudService with batch operations over a tree's database and media folder;
	/// ITreeVaultDocumentCloudService.GetMediaService returns this type.
	/// </summary>
	public interface ITreeVaultMediaCloudService : IMediaCloudService
	{
		Task UploadMedias(IDatabaseManager databaseManager, string pathToMediaDirectory, IJobService job,
			MediaType mediaType, bool skipMediaOnError, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// As in DownloadDatabase, the progress parameter comes after cancelToken.
		/// </summary>
		Task DownloadMedias(IDatabaseManager databaseManager, string pathToMediaDirectory, bool? service = null,
			CancellationToken cancelToken = default(CancellationToken), IProgressExtender progress = null);
		Task SyncMedias(IDatabaseManager databaseManager, IEnumerable<JournalRecord> changes, string pathToMediaDirectory,
			MediaType mediaType, IJobService job, IProgressNotificationTV progressUpload = null, CancellationToken cancelToken = default(CancellationToken));
		Task DeleteAllMediaContentFromServer(IJobService job, bool? service, IProgressNotificationTV progressUpload = null,
			CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// Reports back through a tuple of two bools, one for service and one for common media, and
		/// through the optional syncStarted and onSizeLimitExceed callbacks; onSizeLimitExceed
		/// receives the exception and a bool.
		/// </summary>
		Task<(bool isUploadedService, bool isUploadedCommon)> StartUploadingMedia(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType,
			IDocumentCloudService docSrv, IProgressNotificationTV progressUpload = null,
			Action syncStarted = null, Action<Exception, bool> onSizeLimitExceed = null);
		Task CancelUploadingMedia();
		Task StopUploadingMedia(CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// GetMediaFileCountToUpload is synchronous and returns an int count, while
		/// GetMediaSizeInKbToUpload is asynchronous and returns a long.
		/// </summary>
		int GetMediaFileCountToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default);
		Task<long> GetMediaSizeInKbToUpload(IDatabaseManager databaseManager, string pathToMediaDirectory, MediaType mediaType, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// Each tuple holds MediaType as an int, an optional SubType and MediaId as a long, the
		/// same typeId and mediaId pair IMediaCloudService uses to address one item.
		/// </summary>
		Task<IReadOnlyList<(int MediaType, int? SubType, long MediaId)>> GetCommonMediaToUpload(IDatabaseManager databaseManager,
			string pathToMediaDirectory);
	}

	/// <summary>
	/// Reached through ICloudSyncService.AlbumWalkGallery; media here are addressed by a string
	/// mediaId rather than by the typeId and mediaId pair of IMediaCloudService.
	/// </summary>
	public interface IAlbumWalkGalleryCloudService
	{
		Task<IList<MediaObject>> GetMediaObjects(CancellationToken cancelToken = default(CancellationToken));
		Task DeleteAlbumWalkMediaAsync(string mediaId, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// Writes the media into destStream, and isThumbnailRequired is a nullable bool. Progress
		/// arrives as HttpProgressEventArgs from System.Net.Http.Handlers, which carries the bytes
		/// transferred and a percentage.
		/// </summary>
		Task DownloadAlbumWalkMediaAsync(string mediaId, bool? isThumbnailRequired, Stream destStream, IProgress<System.Net.Http.Handlers.HttpProgressEventArgs> progress, CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// caption, description and album are optional and default to null; filename, spotsNumber
		/// and thumbnail are required.
		/// </summary>
		Task UploadAlbumWalkMediaAsync(Stream mediaData, string mediaId, string filename, decimal spotsNumber,  string thumbnail, string caption = null, string description = null, string album = null,CancellationToken cancelToken=default(CancellationToken));
		/// <summary>
		/// CreateNodesAsync takes object and DeleteNodeAsync takes dynamic, so the compiler checks
		/// neither argument; with dynamic, member access on node binds at run time, and a mismatch
		/// throws RuntimeBinderException then.
		/// </summary>
		Task CreateNodesAsync(object node, CancellationToken cancelToken = default(CancellationToken));
		Task DeleteNodeAsync(dynamic node, CancellationToken cancelToken = default(CancellationToken));
		Task<NodeObject> GetNodeAsync(string nodeId, CancellationToken cancelToken = default(CancellationToken));
		Task<List<NodeObject>> GetListOfNodesAsync(CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// The albums are built from the node tree and the media list.
		/// </summary>
		Task<IList<FTM.Shared.AlbumWalk.Interfaces.IAWTapAlbum>> GetAlbums(CancellationToken cancelToken = default(CancellationToken));
		/// <summary>
		/// The three download methods return the same tuple: whether the run was aborted by an
		/// error and whether to show the can't-download alert. The list forms give each item its
		/// own destination folder and original-filename flag; DownloadMediaParallel takes no
		/// progress callback or currentIndex, and none of the three gives the token a default.
		/// </summary>
		Task<(bool isAbortedByError, bool showCantDownloadAlert)> DownloadMedia(IList<(string mediaId, string destDir, bool useOriginalFilename)> mediaIds, FTM.Shared.Controls.IProgressCallback progressDlg, int currentIndex, CancellationToken token);
		Task<(bool isAbortedByError, bool showCantDownloadAlert)> DownloadMediaParallel(IList<(string mediaId, string destDir, bool useOriginalFilename)> mediaIds, CancellationToken token);
		Task<(bool isAbortedByError, bool showCantDownloadAlert)> DownloadMedia(string mediaId, string fileName, FTM.Shared.Controls.IProgressCallback progressDlg, int currentIndex, CancellationToken token);
		void ClearCache();
	}

	#endregion
}

