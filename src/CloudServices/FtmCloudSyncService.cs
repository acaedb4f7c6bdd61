/*
 * Manages the user's cloud sign-in over OAuth2 and the services that depend on it. A login, either
 * with credentials or with saved tokens, builds an OAuth2SessionService. ProcessSesSrv then
 * installs that session as the auth service on every HTTP client configuration, creates the
 * document, profile and album services, connects the CloudStateReporter and raises
 * LoginStateChanging and LoginStateChanged; LogoutImpl clears the same state. Public login, logout
 * and saved-token login are serialized by the single-slot semaphore _authSignal. Request outcomes
 * passed to the ExecuteComplete* methods update the connection-error, server-unavailable and
 * maintenance flags, and maintenance can start a 30-second polling timer. When a restored token
 * cannot be refreshed for network reasons, a 60-second timer and a connectivity watcher retry the
 * refresh until it succeeds once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using FTM.Data.DF;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.Interfaces;
using FTM.Shared.NetworkManager;
using static FTM.Shared.Utils;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;
using Sync.JALTALOR.SSO.Services;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;
using HttpApiException = Sync.JALTALOR.Services.GeneralClient.HttpApiException;
using HttpServiceException = Sync.JALTALOR.Services.GeneralClient.HttpServiceException;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>Облачный сервис (стандартная реализация ICloudSyncService на новом OUATH2)</summary>
    public partial class FtmCloudSyncService : ICloudSyncService, ICloudSyncManagementService, IDisposable
    {
        #region private class LoginDelegate: Вспомогательный класс для выполнения функции AppContext.LoginAsync

        /// <summary>Класс, реализующий интерфейс ILoginDelegate</summary>
        private class LoginDelegate : ILoginDelegate
        {
            #region Поля

            /// <summary>Слабая ссылка на родительский FtmCloudSyncService</summary>
            private WeakReference<FtmCloudSyncService> _cloudSrv;

            #endregion
            #region Свойства

            /// <summary>Email пользователя</summary>
            public string Email { get; private set; }

            /// <summary>Password пользователя</summary>
            public SecureString Password { get; private set; }

            /// <summary>Полная информация о залогинившемся пользователе</summary>
            public Oauth2Response OResp { get; private set; }

            /// <summary>Ошибка при выполнении (при успешном выполнении всегда null)</summary>
            public Exception Exception { get; private set; }

            #endregion
            #region Конструктор

            /// <summary>Конструктор</summary>
            public LoginDelegate(WeakReference<FtmCloudSyncService> cloudSrv)
            {
                // Only a weak reference is kept, so the delegate handed to the login UI does not
                // keep the service alive; once the service has been collected, Login throws
                // ObjectDisposedException.
                _cloudSrv = cloudSrv;
            }

            #endregion
            #region Реализация ILoginDelegate

            /// <summary>Выполнить фактическую операцию по Логину</summary>
            public async Task Login(string userEmail, SecureString password, CancellationToken cancellationToken)
            {
                // Results of an earlier call are cleared first, so after a failed attempt Email,
                // Password and OResp are all null and callers can test OResp alone.
                Email = null;
                Password = null;
                OResp = null;

                // TryGetTarget fails only after the service object has been garbage-collected; in
                // that case no login is attempted.
                if (_cloudSrv.TryGetTarget(out var cloudSrv))
                    try
                    {
                        // Runs the same credential-login plus password-grant sequence as
                        // SSOLoginAsync, but without taking _authSignal and without installing a
                        // session; OnRefreshTokenUpdatingRequired reads OResp afterwards and
                        // decides what to do with it.
                        OResp = await cloudSrv.SSOLoginImplAsync(userEmail, password, cancellationToken);
                        // Email and Password are set only after the server returned tokens, so
                        // whenever OResp is non-null they belong to the same user.
                        Email = userEmail;
                        Password = password;
                    }
                    catch (Exception error)
                    {
                        // The error is recorded on the delegate and rethrown, so the awaiting
                        // caller sees the failure as well.
                        Exception = error;
                        throw;
                    }
                else
                    throw new ObjectDisposedException(nameof(FtmCloudSyncService));
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Device id sent with the credential login and with signup; both constructors take it from
        /// the log-sender token's UserId.
        /// </summary>
        private readonly string MachineId;
        /// <summary>
        /// Device description sent with the credential login and the signup request.
        /// </summary>
        private readonly string MachineDescription = "Win10_developer";

        #region Поля
        /// <summary>
        /// Query parameter read from a maintenance error's ExplanationURL to get the time shown in
        /// MaintenanceDescription.
        /// </summary>
        const string QueryKeyCancelTime = "cancelTime";

        /// <summary>
        /// Current session; it is non-null exactly while IsLoggedIn is true. The token-retry code
        /// also locks on this object.
        /// </summary>
        private OAuth2SessionService _oauthService;

        #region Для SSO

        /// <summary>
        /// SSO authentication client; it is built over the custom configuration in the internal
        /// constructor and with a null configuration in the public one.
        /// </summary>
        private IAuthenticateApi _authApi;
        /// <summary>
        /// Created for each login in ProcessSesSrv and dropped in LogoutImpl; Documents returns it.
        /// </summary>
        private FtmDocumentsCloudService _docService;
        /// <summary>
        /// Profile service created for each login; the maintenance polling code also uses it as its
        /// lock object, so polling cannot start while it is null.
        /// </summary>
        private FtmUserProfileService _userProfileSrv;
        /// <summary>
        /// Set only by the internal constructor. When non-null, it replaces
        /// HttpConfiguration.Default for SSO calls, for client ids and for installing the session.
        /// </summary>
        private HttpConfiguration _ssoCustomConfiguration;

        #endregion

        /// <summary>
        /// Backing fields for HasConnectionError and InMaintenance, whose setters decide when
        /// change events are raised.
        /// </summary>
        private bool _hasConnectionError;
        private bool _inMaintenance;
        private IAlbumWalkGalleryCloudService _albumWalkGalleryService;
        /// <summary>
        /// Single-slot gate held by SSOLoginAsync, SSOLogoutAsync, TryLoginWithSavedCredentials and
        /// WaitForAuthorizeAsync; a CurrentCount of 0 means one of them is running.
        /// </summary>
        SemaphoreSlim _authSignal = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Password of the current user. The public constructor restores it from settings, and each
        /// successful login or cloud-initiated re-login replaces it.
        /// </summary>
        SecureString _password = null;

        /// <summary>
        /// Every event of this class is raised through this dispatcher.
        /// </summary>
        private ICallDispatcher _eventDispatcher;
        private bool _isDisposed;
        /// <summary>
        /// Cancelled in Dispose; its token is passed to UpdateUserProfile so that running expiry
        /// checks stop.
        /// </summary>
        private CancellationTokenSource _disposingTokenSrc;

        /// <summary>
        /// Maintenance polling timer. It is non-null while polling runs, and it is created and
        /// cleared under a lock on _userProfileSrv.
        /// </summary>
        System.Timers.Timer _maintananceWatchTimer;
        /// <summary>
        /// 30 seconds between maintenance probes.
        /// </summary>
        const int _maintananceCheckingPeriodMs = 30000;

        #endregion
        #region Свойства

        /// <summary>Идентификатор залогиненного пользователя</summary>
        public string Id {
            // Id is stored in application settings, so it survives restarts. A stored value is
            // reused for the reporter connection and decides whether the profile must be fetched
            // after login.
            get {
                return FTM.Shared.Settings.Default.SCldUI;
            }
            private set {
                FTM.Shared.Settings.Default.SCldUI = value;
                // Save errors are swallowed; the property is assigned before saving, so this run
                // of the program still sees the new value.
                try { FTM.Shared.Settings.Default.Save(); } catch { }
            }
        }

        /// <summary>Email пользователя</summary>
        public string UserEmail { get; protected set; }

        /// <summary>Истёк ли срок подписки?</summary>
        public bool? IsSubscriptionExpired => _userProfileSrv?.IsExpired;

        /// <summary>
        /// When null, a refresh token the server no longer accepts cannot be renewed by asking the
        /// user to sign in again, and guest logins are not handed to any UI.
        /// </summary>
        public ICloudSyncLoginUiService LoginUiService { get; set; }
        public bool SuppressIsExpiredNotification { get; set; }
        /// <summary>
        /// State-server connection created in each constructor; it gets its tokens from
        /// GetOAuthTokenAsync, so it always uses whatever session is current.
        /// </summary>
        public ICloudStateReporter CloudStateReporter { get; private set; }

        #endregion
        #region Конструкторы

        /// <summary>Конструктор</summary>
        public FtmCloudSyncService(ICallDispatcher eventDispatcher)
        {
            // A null dispatcher falls back to a TaskCallDispatcher, so events always have a
            // dispatcher.
            _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();

            // Passing GetOAuthTokenAsync rather than a token lets the reporter ask for a fresh
            // token each time, including after re-logins.
            CloudStateReporter = new CloudStateReporter(GetOAuthTokenAsync, _eventDispatcher);
            // Only this constructor subscribes to the reporter events; Dispose removes the same
            // five handlers, and removing them after the internal constructor is harmless because
            // removing an absent handler does nothing.
            CloudStateReporter.SubscriptionChanged += CloudStateReporter_SubcriptionChanged;
            CloudStateReporter.ConnectedToServer += CloudStateReporter_ConnectedToServer;
            CloudStateReporter.ProfileChanged += CloudStateReporter_ProfileChanged;
            CloudStateReporter.DisconnectedFromServer += CloudStateReporter_DisconnectedFromServer;
            ((CloudStateReporter)CloudStateReporter).InMaintenanceChanged += FtmCloudSyncService_InMaintenanceChanged;

            // Initializes the global configuration of the SSO, cloud and weather clients; their
            // Default configurations are set up right after.
            GlobalConfiguration.Init();
            FTMCloud.Client.GlobalConfiguration.Init();
            FTMWeather.Client.GlobalConfiguration.Init();

            // Each client's Default configuration gets an execution observer built around this
            // instance. The SSO and weather observers are tagged with their FtmServiceId, and the
            // cloud client uses its own observer type.
            HttpConfiguration.Default.PerformExchangeExecutionObserver = new PerformExchangeExecutionObserverProxy(this, FtmServiceId.Sso);
            FTMCloud.Client.HttpConfiguration.Default.PerformExchangeExecutionObserver = new FCSSPerformExchangeExecutionObserverProxy(this);
            FTMWeather.Client.HttpConfiguration.Default.PerformExchangeExecutionObserver = new PerformExchangeExecutionObserverProxy(this, FtmServiceId.FtmWeather);

            var token = new WebServiceProxies.FTMSMKLogger.Authorization.JALTALORSyncLogSenderToken();
            MachineId = token.UserId;

            // The public constructor passes no configuration here; the internal constructor passes
            // its custom one.
            _authApi = new AuthenticateApi(null);

            // Email and password of the last login are restored from settings, and the password is
            // converted to a SecureString.
            UserEmail = Settings.Default.SCldUN;
            _password = FTM.Shared.Helpers.SecureStringHelper.StringToSecureString(Settings.Default.SCldPD);

            _disposingTokenSrc = new CancellationTokenSource();
        }

        /// <summary>
        /// Variant that takes an explicit SSO configuration, which must not be null. It subscribes
        /// to no reporter events, sets no execution observers, and can start a saved-token login at
        /// once.
        /// </summary>
        internal FtmCloudSyncService(HttpConfiguration ssoCustomConfiguration, bool loginWithSavedCredentials = false, TaskCallDispatcher eventDispatcher = null)
        {
            _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();
            CloudStateReporter = new CloudStateReporter(GetOAuthTokenAsync, _eventDispatcher);

            _ssoCustomConfiguration = ssoCustomConfiguration ?? throw new ArgumentNullException(nameof(ssoCustomConfiguration));

            var token = new WebServiceProxies.FTMSMKLogger.Authorization.JALTALORSyncLogSenderToken();
            MachineId = token.UserId;

            _authApi = new AuthenticateApi(_ssoCustomConfiguration);

            _disposingTokenSrc = new CancellationTokenSource();
                                    
            // The saved-token login is started but not awaited, so the constructor can return
            // while that login still holds _authSignal; WaitForAuthorizeAsync waits for it to
            // finish.
            if (loginWithSavedCredentials)
                TryLoginWithSavedCredentials();
        }

        #endregion

        /// <summary>Возвращает признак полной Логинизации в облаке или нет</summary>
        public bool IsLoggedIn => _oauthService != null;

        #region События

        /// <summary>Изменилось состояние (Логин/Логаут)</summary>
        public event EventHandler<(bool hadState, string nextEmail)> LoginStateChanging;

        /// <summary>Изменилось состояние (Логин/Логаут)</summary>
        public event EventHandler<LoginStateChangedArgs> LoginStateChanged;

        /// <summary>Только подчиненное окружение может создать это событие (завершил свою работу)</summary>
        public event EventHandler LogoutedByCloud;

        /// <summary>Произошла операция над документом на Сервере (добавился / удалился / сменил доступы)</summary>
        public event EventHandler<(string documentId, CloudDocumentOperation operation)> DocumentsChanged;
        #endregion
        #region Методы

        /// <summary>
        /// Uses the logged-in profile service when there is one and otherwise a new
        /// FtmUserProfileService, so verification data can be read before login.
        /// </summary>
        public async Task<(bool? ProfileVerified, bool? EmailVerified, bool? EmailChanged, bool? EmailSet, bool? CountryChanged, bool? IsTemp, DateTime? Expiration, string Session)> GetEmailVerificationData(string email, CancellationToken ct) => 
            await (_userProfileSrv ?? new FtmUserProfileService(_eventDispatcher)).GetEmailVerificationData(email, ct);


        /// <summary>Подготовить службу обмена файлами с облаком (загружать / скачивать / удалять / резервировать)</summary>
        /// <param name="databaseManager">Элемент управления выбранной базой данных</param>
        /// <param name="mediaDirectory">Media каталог, откуда будут скачаны актуальные файлы и нем будут искаться новые для загрузки</param>
        /// <param name="settings">Выбранные настройки дерева в базе (используется для NotificationSuppressDataPeriods)</param>
        /// <param name="mediaFileManager">Менеджер файлов базы (используется для NotificationSuppressDataPeriods)</param>
        /// <param name="stickyNoteManager">Менеджер стикеров базы</param>
        /// <param name="suspendByCreate">Создавать уже приостановленное</param>
        /// <param name="progressNotification">Interface for showing load percent</param>
        public IFileSyncJaltalorCloudService GetFileSyncService(IDatabaseManager databaseManager, string mediaDirectory, MyFamily.Shared.ITreeVaultSettings settings, IDbMediaFileManager mediaFileManager, IDbStickyNoteManager stickyNoteManager = null, bool suspendByCreate = false,
            IProgressNotificationTV progressNotification = null)
        {
            // Returns null rather than throwing when logged out; a null databaseManager only
            // throws once logged in.
            if (!IsLoggedIn) return null;
            if (databaseManager == null) throw new ArgumentNullException(nameof(databaseManager));
            // The document is looked up by the database journal's SyncId. Anything that is not an
            // ITreeVaultDocumentCloudService, including a missing document, throws
            // NotSupportedException.
            if (!(Documents.GetDocument(databaseManager.GetTreeVaultJournalProvider().SyncId.ToString()) is ITreeVaultDocumentCloudService docSrv))
                throw new NotSupportedException(nameof(docSrv));
            return new FileSyncJaltalorCloudService(databaseManager, docSrv, mediaDirectory, settings, GetUserProfileService(), suspendByCreate, stickyNoteManager, CloudStateReporter, progressNotification);
        }

        public Task SendErrorLog(string syncId, string jobId, long? sqlError = default, string message = null, string stackTrace = null, CancellationToken cancellationToken = default)
        {
            // A disposed service throws OperationCanceledException, as every ThrowCancelIfDisposed
            // caller does.
            ThrowCancelIfDisposed();
            return FtmJobService.SendErrorLog(syncId, jobId, sqlError, message, stackTrace, cancellationToken);
        }

        #region ICloudSyncService

        /// <summary>Получение конечного продукта всей работы сервиса - интерфейса для работы с документами на Облаке</summary>
        public IDocumentsCloudService Documents => _docService;

        public IUserProfileService GetUserProfileService() => IsLoggedIn ? _userProfileSrv : null;

        #endregion

        #region ICloudSyncManagementService

        string ICloudSyncManagementService.GetPlanManagementUrl()
        {
            // Each management URL is a location path resolved against the current SSO BasePath
            // through GenerateUrl.
            return GenerateUrl(MyFamily.Shared.LocationConfiguration.LocationProvider.Current.TreeVaultUpgradeStoragePlanPath.ToString());
        }
        string ICloudSyncManagementService.GetPlanSubscriptionUrl()
        {
            var currentSSOConfiguration = GetCurrentSSOConfiguration();
            var baseUrl = currentSSOConfiguration.BasePath;
            // The subscription path is built with this literal text argument and resolved directly
            // against BasePath.
            var subscriptionInitiateId = "false";
            return new Uri(new Uri(baseUrl), MyFamily.Shared.LocationConfiguration.LocationProvider.Current.GetTreeVaultSubscriptionPath(subscriptionInitiateId)).AbsoluteUri;
        }
        string ICloudSyncManagementService.GetPlanNextOfKinUrl()
        {
            return GenerateUrl(MyFamily.Shared.LocationConfiguration.LocationProvider.Current.TreeVaultNextOfKinURL.ToString());
        }
        string ICloudSyncManagementService.GetFTMConnectUrl()
        {
            return GenerateUrl(MyFamily.Shared.LocationConfiguration.LocationProvider.Current.TreeVaultFTMConnectURL.ToString());
        }
        string ICloudSyncManagementService.GetFTMAlbumWALKUrl()
        {
            return GenerateUrl(MyFamily.Shared.LocationConfiguration.LocationProvider.Current.TreeVaultFTMAlbumWALKURL.ToString());
        }
        string ICloudSyncManagementService.GetNextOfKinAboutUrl()
        {
            return GenerateUrl(MyFamily.Shared.LocationConfiguration.LocationProvider.Current.TreeVaultNextOfKinAboutURL.ToString());
        }
        string ICloudSyncManagementService.GetGuestInviteUrl()
        {
            return GenerateUrl(MyFamily.Shared.LocationConfiguration.LocationProvider.Current.TreeVaultTreeSharingURL.ToString());
        }
        string ICloudSyncManagementService.GetRestorePasswordUrl(string email)
        {
            // The email is URL-encoded before it goes into the forgot-password path, so characters
            // such as + or @ survive.
            return GenerateUrl(MyFamily.Shared.LocationConfiguration.LocationProvider.Current.GetTreeVaultForgotPasswordPath(HttpUtility.UrlEncode(email)).ToString());
        }

        string GenerateUrl(string url)
        {
            return new Uri(new Uri(GetCurrentSSOConfiguration().BasePath), url).AbsoluteUri;
        }

        string ICloudSyncManagementService.GetToken()
        {
            // Returns an empty string rather than null when no session exists.
            return _oauthService?.AccessToken ?? string.Empty;
        }
        Task ICloudSyncManagementService.UpdateSessionToken(CancellationToken cancelToken)
        {
            // With no session this returns a null Task, so callers must check the result before
            // awaiting it; the same holds for UpdateRefreshToken.
            return _oauthService?.UpdateSessionToken(cancelToken);
        }
        Task ICloudSyncManagementService.UpdateRefreshToken(CancellationToken cancelToken)
        {
            return _oauthService?.UpdateRefreshToken(cancelToken);
        }
        Task ICloudSyncManagementService.Logout(CancellationToken cancellationToken)
        {
            return SSOLogoutAsync(cancellationToken);
        }
        Task ICloudSyncManagementService.DeleteFenlenoTree(CancellationToken cancellationToken)
        {
            return DeleteCurrentUserTree(cancellationToken);
        }

        /// <summary>
        /// Deletes a single document: the first one whose database is already uploaded, otherwise
        /// the first one in the list. Nothing happens when logged out or when the list is null or
        /// empty.
        /// </summary>
        private async Task DeleteCurrentUserTree(CancellationToken cancellationToken = default)
        {
            if (_docService == null) return;
            var sourceList = await _docService.GetListOfDocuments(TimeSpan.Zero, cancellationToken);
            if ((sourceList?.Count ?? 0) > 0)
            {
                var targetDocument = sourceList.FirstOrDefault(x => x.DatabaseAlreadyUploaded) ?? sourceList.FirstOrDefault();
                if (targetDocument != null)
                    await _docService.DeleteDocument(targetDocument.SyncId, replace: null, cancelToken: cancellationToken);
            }
        }

        #endregion

        /// <summary>
        /// Forwards deletions from the documents service as DocumentsChanged with Deleted; dispatch
        /// errors are swallowed so they never reach the documents service.
        /// </summary>
        private void DocumentsCloudService_DocumentDeleted(object sender, string documentId)
        {
            try
            {
                DispatchingEventHandler.InvokeAsync(DocumentsChanged, this, (documentId, CloudDocumentOperation.Deleted), _eventDispatcher);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Steps in order: announce LoginStateChanging with the current state, disconnect the
        /// reporter, wipe saved tokens and Id, drop the services and remove the session from every
        /// client configuration, then announce LoginStateChanged, which carries false because
        /// _oauthService is already null.
        /// </summary>
        private async Task LogoutImpl()
        {
            ThrowCancelIfDisposed();

            //Обнуляем состояние залогиненности
            DispatchingEventHandler.InvokeAsync(LoginStateChanging, this, (IsLoggedIn, string.Empty), _eventDispatcher);

            await TerminateComunicationWithReporter();

            //Очищаем учетку
            DeleteAuthInfo();
            // Clearing Id also clears the stored setting, so the next login fetches the profile to
            // get the new user's Id.
            Id = string.Empty;

            //Освобождаем службы Облака
            _oauthService = null;
            if (_docService != null)
            {
                _docService.DocumentDeleted -= DocumentsCloudService_DocumentDeleted;
                _docService = null;
            }
            _userProfileSrv = null;
            _albumWalkGalleryService = null;
            // The SSO session lives on whichever configuration GetCurrentSSOConfiguration returns;
            // the cloud, weather and album clients always use their Default configuration.
            if (_ssoCustomConfiguration == null)
                HttpConfiguration.Default.AuthServiceProvider.AuthService = null;
            else
                _ssoCustomConfiguration.AuthServiceProvider.AuthService = null;
            FTMCloud.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = null;
            FTMWeather.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = null;
            global::Sync.JALTALOR.AlbumWalkGallery.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = null;

            //Обнуляем состояние залогиненности
            DispatchingEventHandler.InvokeAsync(LoginStateChanged, this, new LoginStateChangedArgs(IsLoggedIn, string.Empty), _eventDispatcher);
        }

        /// <summary>
        /// Makes oauthSrv the current session. It announces LoginStateChanging with the new email,
        /// hooks the session events, creates new per-login services, installs the session on every
        /// client configuration, optionally loads Id and connects the reporter, then loads prices
        /// and the expiry flag. It ends with LoginStateChanged, or for a guest account with the
        /// login UI and an immediate logout.
        /// </summary>
        async Task ProcessSesSrv(OAuth2SessionService oauthSrv, string email, bool userAction, bool makeSameRequestToTheServer = false, bool updateRequiredInfoFromServer = true)
        {
            DispatchingEventHandler.InvokeAsync(LoginStateChanging, this, (IsLoggedIn, email), _eventDispatcher);

            // IsLoggedIn turns true here, before any server call of this method.
            _oauthService = oauthSrv;

            // OnUnauthorized leads to a full logout; OnAuthUpdated saves every refreshed token
            // under UserEmail.
            oauthSrv.OnUnauthorized += SessionService_OnUnauthorized;
            oauthSrv.OnAuthUpdated += SessionService_OnAuthUpdated;

            _docService = new FtmDocumentsCloudService(_eventDispatcher);
            _docService.DocumentDeleted += DocumentsCloudService_DocumentDeleted;
            _userProfileSrv = new FtmUserProfileService(_eventDispatcher);
            _albumWalkGalleryService = new FtmAlbumWalkGalleryCloudService();

            if (_ssoCustomConfiguration == null)
                HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;
            else
                _ssoCustomConfiguration.AuthServiceProvider.AuthService = oauthSrv;

            FTMCloud.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;
            FTMWeather.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;
            global::Sync.JALTALOR.AlbumWalkGallery.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;

            // False only on the saved-token path with a stored access token. There, Id, the
            // document listing and the reporter connection wait until the token is confirmed, and
            // the second ProcessSesSrv overload does them then.
            if (updateRequiredInfoFromServer)
                await ProcessSesSrvUpdateAllRequiredInfoFromServer(email, makeSameRequestToTheServer);

            try
            {
                // Price loading errors of any kind are swallowed, so they never stop the login.
                await _userProfileSrv.SubscriptionService.UpdateSubscriptionPrices(CancellationToken.None);
            }
            catch (HttpApiException e)
            {
            }
            catch(Exception e)
            {
            }

            // Refreshes the subscription-expired flag; errors are swallowed inside
            // UpdateUserProfile.
            await UpdateUserProfile();


            #region Оповещить Всех о Logined (Залогинен)

            // A missing profile service counts as a non-guest account.
            if (!(_userProfileSrv?.IsGuestAccount ?? false))
            {
                DispatchingEventHandler.InvokeAsync(LoginStateChanged, this, new LoginStateChangedArgs(IsLoggedIn, email, userAction), _eventDispatcher);
            }
            else
            {
                LoginUiService?.ProcessGuestUserLogin();

                // Guest sessions are not kept. SSOLogoutImplAsync is used instead of
                // SSOLogoutAsync because the calling login may already hold _authSignal, and
                // taking it again would wait forever.
                await SSOLogoutImplAsync();
            }

            #endregion
        }

        /// <summary>
        /// Second stage for a session already installed by the first overload: it loads Id,
        /// connects the reporter and updates the expiry flag. It then raises LoginStateChanged a
        /// second time, now with profile data loaded.
        /// </summary>
        async Task ProcessSesSrv(string email, bool userAction)
        {
            await ProcessSesSrvUpdateAllRequiredInfoFromServer(email, false);

            await UpdateUserProfile();

            #region Оповещить Всех о Logined (Залогинен)

            if (!(_userProfileSrv?.IsGuestAccount ?? false))
            {
                DispatchingEventHandler.InvokeAsync(LoginStateChanged, this, new LoginStateChangedArgs(IsLoggedIn, email, userAction), _eventDispatcher);
            }
            else
            {
                LoginUiService?.ProcessGuestUserLogin();

                await SSOLogoutImplAsync();
            }

            #endregion
        }

        /// <summary>
        /// Loads what a new session needs from the server: the user Id when none is stored,
        /// optionally a document listing, the reporter connection and subscription prices. Each
        /// server call swallows its errors, so a failed step leaves its value unset without
        /// stopping the later steps.
        /// </summary>
        private async Task ProcessSesSrvUpdateAllRequiredInfoFromServer(string email, bool makeSameRequestToTheServer = false)
        {
            UserProfile userInfo = null;
            // Id is fetched only when it is missing. A credential login clears Id first, so it
            // always fetches, while a saved-token start reuses the stored value.
            if (string.IsNullOrWhiteSpace(Id))
            {
                try
                {
                    userInfo = await _userProfileSrv.GetUserProfileAsync(default);
                }
                catch (Exception)
                {
                }
                // A failed profile fetch stores null, so the next session start tries again.
                Id = userInfo?.Id;
            }

            if (makeSameRequestToTheServer)
            {
                try
                {
                    // The result is discarded; only the request itself is wanted here.
                    await Documents.GetListOfDocuments(TimeSpan.Zero, default);
                }
                catch (Exception)
                {
                }
            }

            // The reporter connects with the Id resolved just above.
            await InitComunicationWithReporter();

            if (string.IsNullOrWhiteSpace(email))
            {
                if (userInfo == null)
                {
                    try
                    {
                        userInfo = await _userProfileSrv.GetUserProfileAsync(default);
                    }
                    catch (Exception)
                    {
                    }
                }
                email = userInfo?.Email;
            }

            try
            {
                await _userProfileSrv.SubscriptionService.UpdateSubscriptionPrices(CancellationToken.None);
            }
            catch (HttpApiException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raised by the session when the server rejects it; it is handled as a logout started by
        /// the cloud.
        /// </summary>
        private void SessionService_OnUnauthorized()
        {
            OnLogoutedByCloud();
        }

        /// <summary>
        /// Every token refresh is written to the token store, so the next start can restore the
        /// session with the newest tokens.
        /// </summary>
        private void SessionService_OnAuthUpdated(Oauth2Response resp)
        {
            SaveAuthInfo(resp,UserEmail);
        }

        /// <summary>
        /// Waits synchronously for LogoutImpl and then raises LogoutedByCloud, so subscribers
        /// already see the service logged out. This path does not take _authSignal.
        /// </summary>
        private void OnLogoutedByCloud()
        {
            LogoutImpl().Wait();
            DispatchingEventHandler.InvokeAsync(LogoutedByCloud, this, null, _eventDispatcher);
        }

        /// <summary>
        /// Runs after the user signed in again because the refresh token failed. For the same email
        /// nothing changes here, and the response is left to the session. For a different email it
        /// raises a logout pair of events, replaces the saved tokens, switches UserEmail and
        /// password, then raises a login pair.
        /// </summary>
        private async Task OnSuccessfulReLogoutByCloudInitiative(string newUserMail, SecureString newUserPwd, Oauth2Response resp)
        {
            if (UserEmail == newUserMail)
                return;

            //Обновить информацию
            await DispatchingEventHandler.InvokeAsyncAwaitable(LoginStateChanging, this, (IsLoggedIn, string.Empty), _eventDispatcher); // Выходим в состояние IsLoggedOut, LogoutAsync();
            // Only the preceding LoginStateChanging is awaited, so its subscribers have finished
            // before the previous user's saved tokens are deleted; the later events are not
            // awaited.
            DeleteAuthInfo();
            // Reported as logged out although the session object stays installed throughout this
            // switch.
            DispatchingEventHandler.InvokeAsync(LoginStateChanged, this, new LoginStateChangedArgs(false, string.Empty), _eventDispatcher);

            DispatchingEventHandler.InvokeAsync(LoginStateChanging, this, (IsLoggedIn, newUserMail), _eventDispatcher); // Входим в состояние IsLoggedIn, LoginAsync();
            SaveAuthInfo(resp, newUserMail);
            UserEmail = newUserMail;
            _password = newUserPwd;
            DispatchingEventHandler.InvokeAsync(LoginStateChanged, this, new LoginStateChangedArgs(true, string.Empty), _eventDispatcher);
        }

        /// <summary>
        /// Called by the session when the refresh token is no longer taken: the user signs in again
        /// through the login UI, and the new tokens go to the session. Null when there is no login
        /// UI or the user did not sign in.
        /// </summary>
        private async Task<Oauth2Response> OnRefreshTokenUpdatingRequired()
        {
            // Read once into a local, so the same UI service is tested and used.
            var loginUiService = LoginUiService;
            if (loginUiService == null)
                return null;

            // The delegate holds this service only weakly, so a long-lived login UI does not keep
            // it alive.
            var loginDelegate = new LoginDelegate(new WeakReference<FtmCloudSyncService>(this));
            await loginUiService.Login(loginDelegate);
            // A null response means the user did not complete a successful sign-in; returning null
            // gives the session no new tokens.
            if (loginDelegate.OResp == null)
                return null;

            await OnSuccessfulReLogoutByCloudInitiative(loginDelegate.Email, loginDelegate.Password, loginDelegate.OResp);
            return loginDelegate.OResp;
        }

        /// <summary>
        /// Sign up a new user to the SSO
        /// </summary>
        public async Task SSORegisterAsync(string userEmail, string firstName, string lastName, string password,
            DateTime? birthDay, string userResidenceRegion, string state, string otherCountry, string language, CancellationToken cancelToken = default)
        {
            ThrowCancelIfDisposed();

            // The birthday is sent as year-month-day, for example 1980-05-07, or as an empty
            // string when none is given.
            var birthday = birthDay?.ToString("yyyy-MM-dd") ?? string.Empty;
                        
            // The same password fills both password fields, and the client id comes from the
            // current SSO configuration.
            var request = new SignupRequest(
                username: userEmail,
                password: password,
                passwordReenter: password,
                firstName: firstName,
                lastName: lastName,
                birthday: birthday,
                deviceDescription: MachineDescription,
                deviceUid: MachineId,
                residenceCountry: userResidenceRegion,
                otherCountry: otherCountry,
                residenceState: state,
                language: language,
                clientId: GetCurrentSSOConfiguration().ClientId
            );
            await _authApi.RegistrationAsync(request);
        }

        /// <summary>
        /// Login user with his credentials
        /// </summary>
        public Task SSOLoginAsync(string userEmail, string password, CancellationToken cancelToken = default)
        {
            // Converts the plain password to a SecureString and uses the SecureString overload.
            return SSOLoginAsync(userEmail, FTM.Shared.Helpers.SecureStringHelper.StringToSecureString(password), cancelToken);
        }

        /// <summary>
        /// Login user with his credentials
        /// </summary>
        public async Task SSOLoginAsync(string userEmail, SecureString password, CancellationToken cancelToken = default)
        {
            ThrowCancelIfDisposed();

            // Waits for any running login, logout or saved-token login. Cancellation while waiting
            // throws before any state has changed.
            await _authSignal.WaitAsync(cancelToken);

            try
            {

                // Two server calls: the credential login, then a password-grant token request; a
                // failure in either aborts before anything is saved.
                var oresp = await SSOLoginImplAsync(userEmail, password, cancelToken);

                //Для последующих операций обновления AccessToken сохраняем данные авторизации
                SaveAuthInfo(oresp, userEmail);
                // Id is cleared so ProcessSesSrv fetches the new user's Id instead of keeping the
                // previous user's.
                Id = string.Empty;
                UserEmail = userEmail;
                _password = password;

                // The session gets the client id and the GetSCldClS value of the current server,
                // plus OnRefreshTokenUpdatingRequired as the fallback when its refresh token is
                // refused.
                var oss = new OAuth2SessionService(oresp, GetCurrentSSOConfiguration().ClientId, GetSCldClS(GetCurrentSSOConfiguration()), OnRefreshTokenUpdatingRequired);

                // userAction true marks the resulting LoginStateChanged as started by the user,
                // and makeSameRequestToTheServer adds a document listing request.
                await ProcessSesSrv(oss, userEmail, true, makeSameRequestToTheServer:true);
                
                //Очистка не используемых файлов с информацией о джобах
                if (IsLoggedIn)
                    await ClearUnusedJobs(cancelToken);

            }
            finally
            {
                // Released on every path, including failed logins, guest logouts and cancellation.
                _authSignal.Release();
            }
        }

        public async Task SSOLogoutAsync(CancellationToken cancelToken = default)
        {
            ThrowCancelIfDisposed();

            await _authSignal.WaitAsync(cancelToken);
            try
            {
                await SSOLogoutImplAsync(cancelToken);
            }
            finally
            {
                _authSignal.Release();
            }
        }

        /// <summary>
        /// The server logout is sent first, while the session still carries its token. Server
        /// logout failures are ignored, so the local logout always stands.
        /// </summary>
        private async Task SSOLogoutImplAsync(CancellationToken cancelToken = default)
        {
            try
            {
                await _authApi.LogoutAsync(cancelToken);
            }
            catch
            {
                // ignored
            }

            await LogoutImpl();
        }

        public ISSOUserProfile SSOGetUserProfileService()
        {
            return IsLoggedIn ? _userProfileSrv : null;
        }

        /// <summary>
        /// Returns tokens without installing a session. The plain password is recovered from the
        /// SecureString once and used for both calls.
        /// </summary>
        private async Task<Oauth2Response> SSOLoginImplAsync(string userEmail, SecureString password, CancellationToken cancelToken = default)
        {
            var pwd = FTM.Shared.Helpers.SecureStringHelper.DangerousSecureStringToString(password);
            await _authApi.LoginAsync(userEmail, pwd, MachineDescription, MachineId, cancelToken);

            // Uses the password grant with the user's email and password, a fixed scope string and
            // the client id and GetSCldClS value of the current server.
            Oauth2Response oresp = await _authApi.OauthAsync("password", "user user:id user:email treevault.ftmcloud.com/personal", GetCurrentSSOConfiguration().ClientId, GetSCldClS(GetCurrentSSOConfiguration()), null, null, null, userEmail, pwd, null, cancelToken);
            return oresp;
        }

        /// <summary>
        /// Обрабатывает появление соединения.
        /// </summary>
        public async Task HandleOnline()
        {
            // Does nothing when logged out. A missing access token is refreshed first, and refresh
            // errors are swallowed so the reporter reconnect is still tried.
            if (_oauthService == null) return;
            ThrowCancelIfDisposed();
            if (string.IsNullOrEmpty(_oauthService.AccessToken))
            {
                try
                {
                    await _oauthService.UpdateSessionToken();
                }
                catch
                {
                }
            }

            await InitComunicationWithReporter();
        }

        /// <summary>
        /// Обрабатывает пропадание соединения.
        /// </summary>
        public Task HandleOffline()
        {
            return TerminateComunicationWithReporter();
        }

        /// <summary>
        /// True while any operation guarded by _authSignal is running.
        /// </summary>
        public bool IsAuthorizingNow => _authSignal.CurrentCount == 0;

        /// <summary>
        /// Takes and releases the gate only to wait out a running authorization, then reports
        /// whether it ended logged in.
        /// </summary>
        public async Task<bool> WaitForAuthorizeAsync(CancellationToken ct)
        {
            ThrowCancelIfDisposed();
            await _authSignal.WaitAsync(ct);
            try
            {
                return IsLoggedIn;
            }
            finally
            {
                _authSignal.Release();
            }
        }
        /// <summary>
        /// Restores a session from the token store. With a stored access token the user appears
        /// logged in at once and the token is checked afterwards; a network-level refresh failure
        /// then keeps the session and hands the refresh to the retry timer. Without an access
        /// token, the session is installed only after a successful refresh. All errors are
        /// swallowed.
        /// </summary>
        public async Task TryLoginWithSavedCredentials(CancellationToken cancelToken = default)
        {
            ThrowCancelIfDisposed();

            await _authSignal.WaitAsync(cancelToken);
            try
            {
                var registryTokenDataService = new WebServiceProxies.TreeVault.TV_RegistryTokenDataService();
                var token_new = registryTokenDataService.LoadToken() as WebServiceProxies.TreeVault.TV_Token;
                // Without a stored refresh token there is nothing to restore, and the user stays
                // logged out.
                if (!string.IsNullOrEmpty(token_new?.RefreshToken))
                {
                    var oresp = new Oauth2Response(token_new.AccessToken, token_new.RefreshToken, token_new.TokenType, null, token_new.Region);
                    var oss = new OAuth2SessionService(oresp, GetCurrentSSOConfiguration().ClientId, GetSCldClS(GetCurrentSSOConfiguration()), OnRefreshTokenUpdatingRequired);
                    // A stored access token allows the session to be installed and announced
                    // before the server has confirmed it.
                    bool forceLoginEvent = !string.IsNullOrEmpty(token_new.AccessToken);
                    if (forceLoginEvent)
                        await ProcessSesSrv(oss, token_new.UserId, false, makeSameRequestToTheServer: false, updateRequiredInfoFromServer: false);

                    try
                    {
                        //  обновим токен, действительно ли юзер?
                        try
                        {
                            // This refresh confirms the stored refresh token with the server.
                            await oss.UpdateSessionToken(cancelToken);
                        }
                        catch (HttpApiException e) when (forceLoginEvent && !e.IsClientError())
                        {
                            //  Начать ожидание восстановления соединения и потом обновить SessionToken
                            BeginInitialUpdateSessionToken(token_new.UserId);
                            // Returns with the session still installed. Errors other than client
                            // errors, and connect failures, count as temporary, and the timer and
                            // watcher started above retry the refresh.
                            return;
                        }
                        catch (HttpServiceException e) when (forceLoginEvent && e.IsCantConnectToServerError())
                        {
                            //  Начать ожидание восстановления соединения и потом обновить SessionToken. 
                            BeginInitialUpdateSessionToken(token_new.UserId);
                            return;
                        }

                        // Marks the first refresh as done, so any retry timer or connectivity
                        // handler shuts itself down on its next run.
                        _tokenWasReceivedFirstTime = true;

                        // Without a stored access token, the session is installed only now, with
                        // full server data; otherwise only the second stage runs.
                        if (!forceLoginEvent)
                            await ProcessSesSrv(oss, token_new.UserId, false, makeSameRequestToTheServer: false);
                        else
                        {
                            //Вручную обновляем сведения о профиле
                            await ProcessSesSrv(token_new.UserId, false);
                        }
                    }
                    catch
                    {
                    }

                    //Очистка не используемых файлов с информацией о джобах
                    if (IsLoggedIn)
                        await ClearUnusedJobs(cancelToken);
                }
            }
            catch
            {
            }
            finally
            {
                _authSignal.Release();
            }
        }

        /// <summary>
        /// Удаляет файлы с ID незавершённых джоб, которые удалось отменить или подтвердить на сервере.
        /// </summary>
        public async Task ClearUnusedJobs(CancellationToken cancelToken = default)
        {
            // Common jobs are cancelled and media jobs are committed on the server, and in both
            // cases the local record is removed only for ids the server returns.
            ThrowCancelIfDisposed();

            await ClearUnusedCommonJobs(cancelToken);
            await ClearUnusedMediaJobs(cancelToken);

        }

        private async Task ClearUnusedCommonJobs(CancellationToken cancelToken = default)
        {
            var unusedJobsIDs = FileUtils.GetUncleanedJobsID(false, true);
            // A null or empty map means there is nothing to clean up.
            if ((unusedJobsIDs == null) || (unusedJobsIDs.Count < 1)) return;

            // Each pending job id is sent together with its stored error.
            var cleanedJobs = await FtmJobService.CancelFailedJobs(
                unusedJobsIDs.Keys
                    .ToList()
                    .Select(jobId => (jobId, FileUtils.GetUncleanedJobError(jobId, false, true)))
                    .ToList(), cancelToken);

            foreach (var cleanedJob in cleanedJobs)
            {
                // Returned ids that are not in the local map are ignored. The map's value, not the
                // id, is what RemoveUncleanedJobID receives.
                if (unusedJobsIDs.ContainsKey(cleanedJob))
                {
                    FileUtils.RemoveUncleanedJobID(unusedJobsIDs[cleanedJob]);
                }
            }

        }

        /// <summary>
        /// Same pattern as ClearUnusedCommonJobs, but the jobs are committed instead of cancelled
        /// and no error text is sent.
        /// </summary>
        private async Task ClearUnusedMediaJobs(CancellationToken cancelToken = default)
        {
            var unusedJobsIDs = FileUtils.GetUncleanedJobsID(true, true);
            if ((unusedJobsIDs == null) || (unusedJobsIDs.Count < 1))
                return;
            
            var cleanedJobs = await FtmJobService.CommitFailedMediaJobs(unusedJobsIDs.Keys.ToList(),  cancelToken);
       
            foreach (var cleanedJob in cleanedJobs)
            {
                if (unusedJobsIDs.ContainsKey(cleanedJob))
                {
                    FileUtils.RemoveUncleanedJobID(unusedJobsIDs[cleanedJob]);
                }
            }
        }

        #endregion
        #region Методы

        #region Сохранение входа (хранилка предыдущего состояния с проверкой и реанимацией при загрузке)

        /// <summary>Сохранить параметры авторизации на диске</summary>
        private void SaveAuthInfo(Oauth2Response resp, string email)
        {
            // Overwrites the stored token with the response's tokens and region, with the email
            // stored as UserId. Failures are swallowed, so a login still succeeds when saving
            // fails.
            try
            {
                var registryTokenDataService = new WebServiceProxies.TreeVault.TV_RegistryTokenDataService();
                var token_new = new WebServiceProxies.TreeVault.TV_Token();

                token_new.RefreshToken = resp.RefreshToken;
                token_new.AccessToken = resp.AccessToken;
                token_new.TokenType = resp.TokenType;
                token_new.UserId = email;
                token_new.Region = resp.Region;

                token_new.DeviceToken = "";

                registryTokenDataService.SaveToken(token_new);
            }
            catch
            {
            }
        }

        /// <summary>Очистить ранее сохраненный контекст входа пользователя</summary>
        private void DeleteAuthInfo()
        {
            // Errors are swallowed so a logout always goes on past this step.
            try
            {
                var registryTokenDataService = new WebServiceProxies.TreeVault.TV_RegistryTokenDataService();
                registryTokenDataService.Logout();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always a new profile service, whether logged in or not.
        /// </summary>
        public ISSOUserProfile SSOGetNewUserProfileService()
        {
            return new FtmUserProfileService(_eventDispatcher);
        }
        #endregion

        #endregion
        #region server unvailable state

        public event EventHandler<bool> HasConnectionErrorChanged;

        /// <summary>
        /// The setter raises HasConnectionErrorChanged only when the value actually changes.
        /// </summary>
        public bool HasConnectionError
        {
            get => _hasConnectionError;
            set
            {
                if (_hasConnectionError == value) return;
                _hasConnectionError = value;
                DispatchingEventHandler.InvokeAsync(HasConnectionErrorChanged, this, _hasConnectionError, _eventDispatcher);
            }
        }

        public bool HasServerUnavailableError { get; private set; }

        public event EventHandler<bool> InMaintenanceChanged;

        /// <summary>
        /// Setting false while already false is ignored; any other assignment, including true while
        /// true, stores the value and raises InMaintenanceChanged. Leaving maintenance clears the
        /// description, and entering it while the reporter is offline starts polling.
        /// </summary>
        public bool InMaintenance
        {
            get => _inMaintenance;
            private set
            {
                if (!_inMaintenance && !value)
                    return;

                _inMaintenance = value;
                if (!_inMaintenance) 
                    MaintenanceDescription = null;
                else if (_inMaintenance && !CloudStateReporter.IsOnline)
                    StartMaintenanceCheckingByRequest();
                
                DispatchingEventHandler.InvokeAsync(InMaintenanceChanged, this, _inMaintenance, _eventDispatcher);
            }
        }

        public string MaintenanceDescription { get; private set; }

        public IAlbumWalkGalleryCloudService AlbumWalkGallery => _albumWalkGalleryService;

        #endregion
        #region api3 api execution delegates

        public event EventHandler<(bool serviceCompleteSuccessfull, FtmServiceId ftmServiceId)> ServiceRequestCompleted;
        public event EventHandler<(bool serviceCompleteSuccessfull, FtmServiceId ftmServiceId)> CloudServiceRequestCompleted;
        public event EventHandler<(HttpApiException exception, FtmServiceId ftmServiceId)> HttpApiException;

        /// <summary>
        /// A successful cloud request clears all three error states; the InMaintenance setter
        /// raises its event only if maintenance was on.
        /// </summary>
        internal void CloudExecuteCompleteSuccess(FtmServiceId serviceId)
        {
            InMaintenance = false;
            HasConnectionError = false;
            HasServerUnavailableError = false;
            DispatchingEventHandler.InvokeAsync(CloudServiceRequestCompleted, this, (true, serviceId), _eventDispatcher);
        }

        /// <summary>
        /// Same as CloudExecuteCompleteSuccess, but reports on ServiceRequestCompleted.
        /// </summary>
        public void ExecuteCompleteSuccess(FtmServiceId serviceId)
        {
            InMaintenance = false;
            HasConnectionError = false;
            HasServerUnavailableError = false;
            DispatchingEventHandler.InvokeAsync(ServiceRequestCompleted, this, (true, serviceId), _eventDispatcher);
        }

        /// <summary>
        /// Error handling shared by both request channels. It returns true only for cancellation,
        /// which callers then do not report. A maintenance code sets InMaintenance and a
        /// description, HttpServiceException sets the connection error, and any HttpApiException
        /// updates expiry, client-out-of-date and server-unavailable state and raises the
        /// HttpApiException event.
        /// </summary>
        private bool PreprocessExecuteCompleteWithError(Exception exception, FtmServiceId serviceId)
        {
            if (exception is OperationCanceledException)
                return true;

            if (exception is HttpApiException httpApiException && httpApiException.HasErrorCode(FTMCloud.Model.Error.CodeEnum.SERVERMAINTENANCE))
            {
                InMaintenance = true;

                // The end time comes from the cancelTime parameter of the error's ExplanationURL
                // and is parsed with the invariant culture; a missing or unparsable value falls
                // back to the text without a time.
                if (Uri.TryCreate((httpApiException.ErrorContent as FTMCloud.Model.Error)?.ExplanationURL, UriKind.Absolute, out var explanationUrl)
                    && DateTime.TryParse(explanationUrl.ParseQueryString().Get(QueryKeyCancelTime), CultureInfo.InvariantCulture, DateTimeStyles.None, out var cancelTimeUtc))
                {
                    // Formats hour and minutes with lowercase dotted markers; a value that
                    // converts to 14:05 UTC shows as 2:05 p.m.
                    var fi = new DateTimeFormatInfo { AMDesignator = "a.m.", PMDesignator = "p.m." };
                    MaintenanceDescription = string.Format(GlobalStrings.MaintainceWork_Description, cancelTimeUtc.ToUniversalTime().ToString("h:mm tt", fi));
                }
                else
                {
                    MaintenanceDescription = GlobalStrings.MaintainceWorkWithoutTime_Description;
                }
            }
            
            if (exception is HttpServiceException)
                HasConnectionError = true;


            if (exception is HttpApiException apiException)
            {
                try
                {
                    // The expired flag is set on a thread-pool task, off the reporting thread.
                    if (apiException.HasErrorCode(FTMCloud.Model.Error.CodeEnum.SUBSCRIPTIONEXPIRED))
                        Task.Run(() => _userProfileSrv.IsExpired = true);
                }
                catch (Exception e)
                {
                }

                // Null-conditional because errors can arrive before login, when there is no
                // profile service.
                _userProfileSrv?.UpdateClientOutOfDateInfo(apiException);
                // Recomputed on each API error, so a later API error of another kind clears it
                // again.
                HasServerUnavailableError = apiException.IsServerUnavailableError();
                DispatchingEventHandler.InvokeAsync(HttpApiException, this, (apiException, serviceId), _eventDispatcher);
            }

            return false;
        }

        /// <summary>
        /// Cancellations raise no completion event on either channel.
        /// </summary>
        internal void CloudExecuteCompleteWithError(Exception exception, FtmServiceId serviceId)
        {
            if (PreprocessExecuteCompleteWithError(exception, serviceId))
                return;
            DispatchingEventHandler.InvokeAsync(CloudServiceRequestCompleted, this, (false, serviceId), _eventDispatcher);
        }

        public void ExecuteCompleteWithError(Exception exception, FtmServiceId serviceId)
        {
            if (PreprocessExecuteCompleteWithError(exception, serviceId))
                return;
            DispatchingEventHandler.InvokeAsync(ServiceRequestCompleted, this, (false, serviceId), _eventDispatcher);
        }
        #endregion
        #region SSO helpers

        /// <summary>
        /// Chooses between two stored settings by server: the ids Stg, Stg01, Stg02 and Sta get
        /// SCldStgClS, and every other id gets SCldPrdClS.
        /// </summary>
        private string GetSCldClS(HttpConfiguration httpConfig)
        {
            switch (httpConfig.UsedServerId)
            {
                case FTM.Shared.Utils.FtmCloudServiceId.Stg:
                case FTM.Shared.Utils.FtmCloudServiceId.Stg01:
                case FTM.Shared.Utils.FtmCloudServiceId.Stg02:
                case FTM.Shared.Utils.FtmCloudServiceId.Sta:
                    return Settings.Default.SCldStgClS;
                default:
                    return Settings.Default.SCldPrdClS;
            }
        }

        /// <summary>
        /// The custom configuration takes precedence over the default one.
        /// </summary>
        private HttpConfiguration GetCurrentSSOConfiguration() => _ssoCustomConfiguration ?? HttpConfiguration.Default;
        #endregion
        #region Region of user

        /// <summary>
        /// Both region methods do nothing when logged out.
        /// </summary>
        public void ResetRegion()
        {
            _oauthService?.ResetRegion();
        }

        public void SetUserRegion(string region)
        {
            _oauthService?.SetRegion(region);
        }
        #endregion

        /// <summary>
        /// isTarget forces a token refresh first. The token is then read from _oauthService again,
        /// so a logout during the refresh yields null instead of the old token.
        /// </summary>
        private async Task<string> GetOAuthTokenAsync(bool isTarget)
        {
            var oauthService = _oauthService;
            if (isTarget && oauthService != null)
                await oauthService.UpdateSessionToken();

            return _oauthService?.AccessToken;
        }

        /// <summary>
        /// When the state server is reachable again, maintenance polling stops and the expiry flag
        /// is refreshed.
        /// </summary>
        private async void CloudStateReporter_ConnectedToServer(object sender, EventArgs e)
        {
            StopMaintenanceCheckingByRequest();
            await UpdateUserProfile();
        }

        /// <summary>
        /// Losing the state server starts polling, which does nothing while logged out.
        /// </summary>
        private void CloudStateReporter_DisconnectedFromServer(object sender, EventArgs e)
        {
            StartMaintenanceCheckingByRequest();
        }

        private async void CloudStateReporter_SubcriptionChanged(object sender, bool e)
        {
            await UpdateUserProfile();
        }
        /// <summary>
        /// Refreshes the expired flag with the disposal token, so Dispose stops it; every error is
        /// swallowed.
        /// </summary>
        private async Task UpdateUserProfile()
        {
            try
            {
                if (_userProfileSrv != null)
                    await _userProfileSrv.UpdateIsExpired(_disposingTokenSrc.Token);
            }
            catch (OperationCanceledException) { }
            catch (HttpApiException) { }
            catch (Exception) { }
        }

        /// <summary>
        /// Connects with the stored Id; failures are swallowed and leave the reporter disconnected.
        /// </summary>
        private async Task InitComunicationWithReporter()
        {
            //Подключаемся к серверу взаимодействия
            try
            {
                await CloudStateReporter.ConnectAsync(Id);
            }
            catch (Exception)
            {
            }
        }

        private async Task TerminateComunicationWithReporter()
        {
            //Отключаемся от сервера взаимодействия
            try
            {
                await CloudStateReporter.DisconnectAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A profile change that reports true is handled as a logout started by the cloud.
        /// </summary>
        private void CloudStateReporter_ProfileChanged(object sender, bool e)
        {
            if (e)
                OnLogoutedByCloud();
        }

        /// <summary>
        /// The profile service is read once and locked, so two callers cannot both create a timer;
        /// an existing timer is kept.
        /// </summary>
        private void StartMaintenanceCheckingByRequest()
        {
            // After logout there is no profile service to lock, and nothing to poll with.
            var userProfileSrv = Volatile.Read(ref _userProfileSrv);
            if (userProfileSrv == null)
                return;
            lock (userProfileSrv)
            {
                if (_maintananceWatchTimer != null)
                    return;

                // AutoReset makes the probe repeat every 30 seconds until
                // StopMaintenanceCheckingByRequest disposes the timer.
                _maintananceWatchTimer = new System.Timers.Timer(_maintananceCheckingPeriodMs);
                _maintananceWatchTimer.Elapsed += MaintenanceWatchTimer_Elapsed;
                _maintananceWatchTimer.AutoReset = true;
                _maintananceWatchTimer.Start();
            }
        }

        /// <summary>
        /// Locks the same profile service when there is one. Without it, the timer is still
        /// stopped, only without the lock.
        /// </summary>
        private void StopMaintenanceCheckingByRequest()
        {
            var userProfileSrv = Volatile.Read(ref _userProfileSrv);
            try
            {
                if (userProfileSrv != null)
                    Monitor.Enter(userProfileSrv);
                if (_maintananceWatchTimer != null)
                {
                    _maintananceWatchTimer.Elapsed -= MaintenanceWatchTimer_Elapsed;
                    _maintananceWatchTimer.Stop();
                    _maintananceWatchTimer.Dispose();
                }
            }
            finally
            {
                // Cleared in finally so the field is null even if Stop or Dispose throws.
                _maintananceWatchTimer = null;
                if (userProfileSrv != null)
                    Monitor.Exit(userProfileSrv);
            }
        }

        private async void MaintenanceWatchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            await CheckMaintenanceStateByHandlingResponse();
        }


        /// <summary>
        /// One probe. Success, or any API error other than maintenance, ends maintenance; a
        /// maintenance error, cancellation, network failures and other errors leave it unchanged.
        /// When logged out, the completed task counts as success.
        /// </summary>
        private async Task CheckMaintenanceStateByHandlingResponse(CancellationToken ct = default)
        {
            try
            {
                await (_userProfileSrv?.GetProfileAsync(ct) ?? Task.CompletedTask);
                InMaintenance = false;
            }
            catch (HttpApiException apiException) when (!apiException.HasErrorCode(FTMCloud.Model.Error.CodeEnum.SERVERMAINTENANCE))
            {
                InMaintenance = false;
            }
            catch (HttpApiException apiException) when (apiException.HasErrorCode(FTMCloud.Model.Error.CodeEnum.SERVERMAINTENANCE))
            {
            }
            catch (OperationCanceledException) { }
            catch (HttpServiceException e) when (e.IsCantConnectToServerError() || e.IsWebExceptionStatus(WebExceptionStatus.Timeout, WebExceptionStatus.ReceiveFailure,
                                                     WebExceptionStatus.SendFailure))
            { }
            catch (Exception) { }
        }

        /// <summary>
        /// The reporter signals maintenance: a generic description is set, maintenance is entered,
        /// and one probe runs right away, which can end it again.
        /// </summary>
        private async void FtmCloudSyncService_InMaintenanceChanged(object sender, EventArgs e)
        {
            MaintenanceDescription = GlobalStrings.MaintainceWorkWithoutTime_Description;
            InMaintenance = true;
            await CheckMaintenanceStateByHandlingResponse();
        }

        /// <summary>
        /// Retry timer for the first refresh of a restored token; it is created under a lock on
        /// _oauthService.
        /// </summary>
        System.Timers.Timer _updateStoredAccessTokenTimer;
        /// <summary>
        /// 60 seconds between refresh retries.
        /// </summary>
        const int _repeatUpdateStoredAccessTokenPeriodMs = 60000;

        /// <summary>
        /// Set once a restored token was refreshed; the timer and connectivity handlers then shut
        /// themselves down.
        /// </summary>
        bool _tokenWasReceivedFirstTime;
        /// <summary>
        /// Email passed to ProcessSesSrvUpdateAllRequiredInfoFromServer once a delayed refresh
        /// succeeds.
        /// </summary>
        string _emailOfUpdatingToken;

        /// <summary>
        /// Starts two retry sources for the token refresh: a 60-second timer and an internet
        /// connectivity watcher. It is called only while a session is installed and locks on it. If
        /// the timer already exists, only the counter is reset.
        /// </summary>
        private void BeginInitialUpdateSessionToken(string email)
        {
            // Resets the entry counter shared by the timer and connectivity retry handlers.
            _initialUpdateSessionTokenCounter = 0;
            lock (_oauthService)
            {
                if (_updateStoredAccessTokenTimer != null)
                {
                    return;
                }

                _emailOfUpdatingToken = email;
                _updateStoredAccessTokenTimer = new System.Timers.Timer(_repeatUpdateStoredAccessTokenPeriodMs);
                _updateStoredAccessTokenTimer.Elapsed += InitialUpdateSessionToken_Elapsed;
                _updateStoredAccessTokenTimer.AutoReset = true;
                _updateStoredAccessTokenTimer.Start();

                // The watcher is started on the thread pool. If it cannot start it is dropped, and
                // only the timer retries.
                _connectivityWatcher = new InternetConnectivityWatcher();

                Task.Run(() =>
                {
                    if (_connectivityWatcher.Start())
                    {
                        _connectivityWatcherWaitingHandlers = 0;
                        _connectivityWatcher.ConnectionStateChanged += ConnectivityWatcher_ConnectionStateChanged;
                    }
                    else
                    {
                        _connectivityWatcher = null;
                    }
                });
            }
        }

        /// <summary>
        /// Tears down both retry sources under the session lock.
        /// </summary>
        private void StopInitialUpdateSessionToken()
        {
            var oauthService = Volatile.Read(ref _oauthService);
            try
            {
                if (oauthService != null)
                    Monitor.Enter(oauthService);
                // Interlocked.Exchange hands each timer or watcher to exactly one caller, even
                // when an elapsed or connectivity handler is clearing it at the same moment.
                var updateStoredAccessTokenTimer = Interlocked.Exchange(ref _updateStoredAccessTokenTimer, null);
                if (updateStoredAccessTokenTimer != null)
                {
                    updateStoredAccessTokenTimer.Elapsed -= InitialUpdateSessionToken_Elapsed;
                    updateStoredAccessTokenTimer.Stop();
                    updateStoredAccessTokenTimer.Dispose();
                }
                var cw = Interlocked.Exchange(ref _connectivityWatcher, null);
                if (cw != null)
                {
                    cw.Stop();
                    cw.Dispose();
                }
            }
            finally
            {
                _updateStoredAccessTokenTimer = null;
                if (oauthService != null)
                    Monitor.Exit(oauthService);
            }
        }

        /// <summary>
        /// Each tick first checks whether a retry is still needed; if the session is gone or the
        /// token already arrived, the timer disposes itself. Otherwise the shared counter allows
        /// only one refresh at a time across the timer and the connectivity handler.
        /// </summary>
        private async void InitialUpdateSessionToken_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var oauthService = Volatile.Read(ref _oauthService);
            if (oauthService == null || _tokenWasReceivedFirstTime)
            {
                var updateStoredAccessTokenTimer = Interlocked.Exchange(ref _updateStoredAccessTokenTimer, null);

                if (updateStoredAccessTokenTimer != null)
                {
                    updateStoredAccessTokenTimer.Elapsed -= InitialUpdateSessionToken_Elapsed;
                    updateStoredAccessTokenTimer.Stop();
                    updateStoredAccessTokenTimer.Dispose();
                }

                return;
            }

            // Only the caller that raises the counter from 0 to 1 runs the refresh.
            if (Interlocked.Increment(ref _initialUpdateSessionTokenCounter) == 1)
            {
                try
                {
                    // The timer is paused during the attempt, so a slow refresh does not overlap
                    // the next tick.
                    _updateStoredAccessTokenTimer.Enabled = false;
                    try
                    {
                        await InitialUpdateSessionToken(oauthService);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Resumed only if a successful attempt has not already stopped and cleared
                        // the timer.
                        if (_updateStoredAccessTokenTimer != null)
                            _updateStoredAccessTokenTimer.Enabled = true;
                    }
                }
                finally
                {
                    Interlocked.Decrement(ref _initialUpdateSessionTokenCounter);
                }
            }
        }

        /// <summary>
        /// Runs the refresh when internet returns, unless it is no longer needed; in that case the
        /// watcher is stopped and disposed on the thread pool. Going offline does nothing.
        /// </summary>
        private async void ConnectivityWatcher_ConnectionStateChanged(bool isInternetAvailable)
        {
            OAuth2SessionService oauthService = Volatile.Read(ref _oauthService);
            if (oauthService == null || _tokenWasReceivedFirstTime)
            {
                var watcher = Interlocked.Exchange(ref _connectivityWatcher, null);
                if (watcher != null)
                    await Task.Run(() =>
                    {
                        watcher.Stop();
                        watcher.Dispose();
                    });
                
                return;
            }

            if (isInternetAvailable)
            {
                // Same 0-to-1 gate as the timer handler, so the timer and the watcher never
                // refresh at the same time.
                if (Interlocked.Increment(ref _initialUpdateSessionTokenCounter) == 1)
                {
                    try
                    {
                        // Values 1 and 2 pass, so at most two connectivity handlers enter this
                        // section at once and a third concurrent one skips it.
                        if (Interlocked.Increment(ref _connectivityWatcherWaitingHandlers) < 3)
                        {
                            var waitingTask = new TaskCompletionSource<bool>();
                            TaskCompletionSource<bool> prevWaitingTask;
                            do
                            {
                                // _connectivityWatcherHandled works as an async lock: the handler
                                // that swaps in its task source goes first, and the others await
                                // that task and try the swap again.
                                prevWaitingTask = Interlocked.CompareExchange(ref _connectivityWatcherHandled, waitingTask, null);
                                if (prevWaitingTask != null)
                                {
                                    await prevWaitingTask.Task;
                                }
                            } while (prevWaitingTask != null);

                            try
                            {
                                await InitialUpdateSessionToken(oauthService);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // Release: the slot is cleared before the task completes, so
                                // waiters that retry the swap find it empty.
                                Interlocked.Exchange(ref _connectivityWatcherHandled, null);
                                waitingTask.SetResult(true);
                            }
                        }
                        Interlocked.Decrement(ref _connectivityWatcherWaitingHandlers);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref _initialUpdateSessionTokenCounter);
                    }
                }
            }
        }

        /// <summary>
        /// Watcher from BeginInitialUpdateSessionToken; null when it is not running or could not
        /// start.
        /// </summary>
        InternetConnectivityWatcher _connectivityWatcher;
        /// <summary>
        /// Non-null while a connectivity handler is running a refresh.
        /// </summary>
        TaskCompletionSource<bool> _connectivityWatcherHandled;
        /// <summary>
        /// Number of connectivity handlers inside the limited section.
        /// </summary>
        int _connectivityWatcherWaitingHandlers;
        /// <summary>
        /// Entry counter shared by the timer and connectivity retries.
        /// </summary>
        int _initialUpdateSessionTokenCounter;

        /// <summary>
        /// One retry attempt. Temporary failures return quietly so a later tick or connectivity
        /// change tries again. After success, Id, reporter and prices are loaded, the done flag is
        /// set and both retry sources are stopped; any other error is swallowed and leaves retrying
        /// on.
        /// </summary>
        private async Task InitialUpdateSessionToken(OAuth2SessionService oauthService)
        {
            try
            {
                try
                {
                    await oauthService.UpdateSessionToken();
                }
                catch (HttpApiException e) when (!e.IsClientError())
                {
                    return;
                }
                catch (HttpServiceException e) when (e.IsCantConnectToServerError())
                {
                    return;
                }

                await ProcessSesSrvUpdateAllRequiredInfoFromServer(_emailOfUpdatingToken, makeSameRequestToTheServer: false);

                _tokenWasReceivedFirstTime = true;

                StopInitialUpdateSessionToken();
            }
            catch
            {
            }
        }

        #region IDisposable Support

        /// <summary>
        /// On a disposed instance, guarded calls throw OperationCanceledException with a fixed
        /// message.
        /// </summary>
        private void ThrowCancelIfDisposed()
        {
            if (_isDisposed)
                throw new OperationCanceledException("TV finalized");
        }

        /// <summary>
        /// Runs its cleanup once. It disposes the per-login services, cancels running profile
        /// updates, removes the reporter handlers, and disconnects and disposes the reporter.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (_docService != null)
                    {
                        _docService.DocumentDeleted -= DocumentsCloudService_DocumentDeleted;
                        _docService.Dispose();
                    }

                    _userProfileSrv?.Dispose();

                    _disposingTokenSrc.Cancel();

                    try
                    {
                        if (CloudStateReporter != null)
                        {
                            ((CloudStateReporter)CloudStateReporter).InMaintenanceChanged -= FtmCloudSyncService_InMaintenanceChanged;
                            CloudStateReporter.DisconnectedFromServer -= CloudStateReporter_DisconnectedFromServer;
                            CloudStateReporter.ProfileChanged -= CloudStateReporter_ProfileChanged;
                            CloudStateReporter.ConnectedToServer -= CloudStateReporter_ConnectedToServer;
                            CloudStateReporter.SubscriptionChanged -= CloudStateReporter_SubcriptionChanged;
                            
                            // Disconnect and disposal run on a background task that is not
                            // awaited, so Dispose does not wait for the network.
                            Task.Run(async () =>
                            {
                                await CloudStateReporter.DisconnectAsync();
                                CloudStateReporter.Dispose();
                            });
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
