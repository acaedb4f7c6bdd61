/*
 * Manages the signed-in cloud session and the services tied to it. Login uses either email and
 * password or a stored refresh token, builds an OAuth2SessionService, and attaches that session to
 * the SSO, cloud, weather and gallery HTTP configurations so their clients send authorized
 * requests. Login, logout and saved-credential login are serialized by one single-slot semaphore,
 * which IsAuthorizingNow and WaitForAuthorizeAsync observe. Each session change raises
 * LoginStateChanging before and LoginStateChanged after through the event dispatcher.
 * Request-completion callbacks update the connection-error flag and raise completion events. The
 * class also builds account URLs from the SSO base path and clears leftover cloud jobs after
 * login.
 */
using FTM.Data.DF;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.Helpers;
using FTM.Shared.Interfaces;
using FTM.Shared.Utils;
using Microsoft.Practices.CompositeUI;
using MyFamily.Shared;
using MyFamily.Shared.LocationConfiguration;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;
using Sync.JALTALOR.SSO.Services;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;
using System;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using WebServiceProxies.API3.Authorization;
using WebServiceProxies.FTMSMKLogger.Authorization;
using WebServiceProxies.TreeVault;

namespace Sync.JALTALOR.CloudServices
{
    public partial class FtmCloudSyncService : ICloudSyncService, ICloudSyncManagementService
    {
        /// <summary>
        /// Sent as the machine description with both registration and the login call in
        /// SSOLoginImplAsync.
        /// </summary>
        private const string MachineDescription = "Win10_developer";
        /// <summary>
        /// Both constructors take it from JALTALORSyncLogSenderToken.UserId; it is sent alongside
        /// MachineDescription on register and login.
        /// </summary>
        private readonly string MachineId;
        /// <summary>
        /// A non-null session is what IsLoggedIn means. It is set in ProcessSesSrv and nulled in
        /// LogoutImpl.
        /// </summary>
        private OAuth2SessionService _oauthService;
        private IAuthenticateApi _authApi;
        private IDocumentsCloudService _docService;
        private FtmUserProfileService _userProfileSrv;
        /// <summary>
        /// Set only by the internal constructor. When null, GetCurrentSSOConfiguration falls back
        /// to HttpConfiguration.Default.
        /// </summary>
        private HttpConfiguration _ssoCustomConfiguration;
        private bool _hasConnectionError;
        /// <summary>
        /// Initial and maximum count of 1 let only one login, logout, saved-credential login or
        /// wait run at a time. A current count of 0 means one of them is in progress.
        /// </summary>
        private SemaphoreSlim _authSignal = new SemaphoreSlim(1, 1);
        private IAlbumWalkGalleryCloudService _albumWalkGalleryService;
        /// <summary>
        /// Starts from the SCldPD setting in the public constructor and is replaced after each
        /// successful login.
        /// </summary>
        private SecureString _password;
        private ICallDispatcher _eventDispatcher;

        /// <summary>
        /// Initializes the global configuration of each client library and registers completion
        /// observers that call back into this instance. It then loads the saved email and password
        /// from settings. It does not log in. A null dispatcher is replaced by a
        /// TaskCallDispatcher, so event raising always has a dispatcher.
        /// </summary>
        public FtmCloudSyncService(ICallDispatcher eventDispatcher)
        {
            _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();
            GlobalConfiguration.Init();
            Sync.JALTALOR.FTMCloud.Client.GlobalConfiguration.Init();
            Sync.JALTALOR.FTMWeather.Client.GlobalConfiguration.Init();
            // Each observer is tagged with a service id so completion callbacks can tell which
            // service a request went to; the cloud client gets its own proxy type.
            HttpConfiguration.Default.PerformExchangeExecutionObserver = new PerformExchangeExecutionObserverProxy(this, FtmServiceId.Sso);
            Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default.PerformExchangeExecutionObserver = new FCSSPerformExchangeExecutionObserverProxy(this);
            Sync.JALTALOR.FTMWeather.Client.HttpConfiguration.Default.PerformExchangeExecutionObserver = new PerformExchangeExecutionObserverProxy(this, FtmServiceId.FtmWeather);

            JALTALORSyncLogSenderToken toke = new JALTALORSyncLogSenderToken();
            MachineId = toke.UserId;

            _authApi = new AuthenticateApi();
            UserEmail = FTM.Shared.Settings.Default.SCldUN;
            _password = SecureStringHelper.StringToSecureString(FTM.Shared.Settings.Default.SCldPD);
        }

        /// <summary>
        /// Persisted in settings, so it outlives the process. SSOLoginAsync and LogoutImpl clear
        /// it, and ProcessSesSrv fills it from the user profile when it is blank.
        /// </summary>
        public string Id
        {
            get => FTM.Shared.Settings.Default.SCldUI;
            private set => FTM.Shared.Settings.Default.SCldUI = value;
        }

        public string UserEmail { get; protected set; }

        public bool? IsSubscriptionExpired => _userProfileSrv.IsExpired;

        public bool IsLoggedIn => _oauthService != null;

        public ICloudSyncLoginUiService LoginUiService { get; set; }

        public bool SuppressIsExpiredNotification { get; set; }

        /// <summary>
        /// Carries the login state current at the time of raising and the email being switched to;
        /// LoginStateChanged carries the state after the switch.
        /// </summary>
        public event EventHandler<(bool loggedIn, string email)> LoginStateChanging;

        public event EventHandler<Tuple<bool, string>> LoginStateChanged;

        public event EventHandler LogoutedByCloud;

        /// <summary>
        /// Uses a caller-supplied SSO configuration and registers no observers. When
        /// loginWithSavedCredentials is true, the saved-credential login is started without being
        /// awaited, so the constructor can return before it finishes.
        /// </summary>
        internal FtmCloudSyncService(HttpConfiguration ssoCustomConfiguration, bool loginWithSavedCredentials = false)
        {
            if (ssoCustomConfiguration == null)
            {
                throw new ArgumentNullException(nameof(ssoCustomConfiguration));
            }
            _ssoCustomConfiguration = ssoCustomConfiguration;

            JALTALORSyncLogSenderToken toke = new JALTALORSyncLogSenderToken();
            MachineId = toke.UserId;

            _authApi = new AuthenticateApi(_ssoCustomConfiguration);
            if (loginWithSavedCredentials)
            {
                TryLoginWithSavedCredentials();
            }
        }

        public event EventHandler<(string syncId, CloudDocumentOperation operation)> DocumentsChanged;

        /// <summary>
        /// Returns null while logged out. Otherwise it looks up the cloud document matching the
        /// database journal's SyncId and requires it to be a tree-vault document service, throwing
        /// NotSupportedException if it is not.
        /// </summary>
        public IFileSyncJaltalorCloudService GetFileSyncService(IDatabaseManager databaseManager, string mediaDirectory, ITreeVaultSettings settings, IDbMediaFileManager mediaFileManager, FTM.Data.NextDB.Managers.IDbStickyNoteManager stickyNoteManager = null, bool suspendByCreate = false, IProgressNotificationTV progressNotification = null)
        {
            if (!IsLoggedIn)
            {
                return null;
            }
            if (databaseManager == null)
            {
                throw new ArgumentNullException(nameof(databaseManager));
            }
            // Documents exists only while a session is installed, which is why the IsLoggedIn
            // check comes first.
            var docSrv = Documents.GetDocument(databaseManager.GetTreeVaultJournalProvider().SyncId.ToString()) as ITreeVaultDocumentCloudService;
            if (docSrv == null)
            {
                throw new NotSupportedException(nameof(docSrv));
            }
            return new FileSyncJaltalorCloudService(databaseManager, docSrv, mediaDirectory, settings, GetUserProfileService(), suspendByCreate, stickyNoteManager, progressNotification);
        }

        /// <summary>
        /// Thin forward to FtmJobService.SendErrorLog with the same optional details.
        /// </summary>
        public Task SendErrorLog(string jobId, long? sqlError = null, string message = null, string stackTrace = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return FtmJobService.SendErrorLog(jobId, sqlError: sqlError, message: message, stackTrace: stackTrace, cancellationToken: cancellationToken);
        }

        public IDocumentsCloudService Documents => _docService;

        public IUserProfileService GetUserProfileService()
        {
            if (!IsLoggedIn)
                return null;
            return _userProfileSrv;
        }

        string ICloudSyncManagementService.GetPlanManagementUrl()
        {
            return GenerateUrl(LocationProvider.Current.TreeVaultUpgradeStoragePlanPath.ToString());
        }

        /// <summary>
        /// Unlike the other URL builders, the path comes from a method that takes the
        /// allowSeparatePostPurchase flag, passed here as the string "false".
        /// </summary>
        string ICloudSyncManagementService.GetPlanSubscriptionUrl()
        {
            var baseUrlStr = GetCurrentSSOConfiguration().BasePath;
            var allowSeparatePostPurchase = "false";
            var treeVaultSubscriptionPath = LocationProvider.Current.GetTreeVaultSubscriptionPath(allowSeparatePostPurchase);
            return new Uri(new Uri(baseUrlStr), treeVaultSubscriptionPath).AbsoluteUri;
        }
        string ICloudSyncManagementService.GetPlanNextOfKinUrl()
        {
            return GenerateUrl(LocationProvider.Current.TreeVaultNextOfKinURL.ToString());
        }

        string ICloudSyncManagementService.GetFTMConnectUrl()
        {
            return GenerateUrl(LocationProvider.Current.TreeVaultFTMConnectURL.ToString());
        }

        string ICloudSyncManagementService.GetFTMAlbumWALKUrl()
        {
            return GenerateUrl(LocationProvider.Current.TreeVaultFTMAlbumWALKURL.ToString());
        }
        string ICloudSyncManagementService.GetNextOfKinAboutUrl()
        {
            return GenerateUrl(LocationProvider.Current.TreeVaultNextOfKinAboutURL.ToString());
        }

        string ICloudSyncManagementService.GetGuestInviteUrl()
        {
            return GenerateUrl(LocationProvider.Current.TreeVaultTreeSharingURL.ToString());
        }

        /// <summary>
        /// Resolves the relative path against the SSO base path using Uri rules. For example, base
        /// /a/b/ plus c gives /a/b/c, base /a/b plus c gives /a/c, and a path starting with '/'
        /// replaces the whole base path.
        /// </summary>
        private string GenerateUrl(string url)
        {
            return new Uri(new Uri(GetCurrentSSOConfiguration().BasePath), url).AbsoluteUri;
        }

        string ICloudSyncManagementService.GetRestorePasswordUrl(string email)
        {
            // The email is URL-encoded so characters such as '+' or '&' in the address cannot
            // change the structure of the generated path.
            return GenerateUrl(LocationProvider.Current.GetTreeVaultForgotPasswordPath(HttpUtility.UrlEncode(email)).ToString());
        }

        string ICloudSyncManagementService.GetToken()
        {
            // Gives an empty string rather than null when no session exists.
            return _oauthService?.AccessToken ?? string.Empty;
        }

        Task ICloudSyncManagementService.UpdateToken(CancellationToken cancellationToken)
        {
            // Yields null instead of a task when no session exists.
            return _oauthService?.UpdateRefreshToken(cancellationToken);
        }

        Task ICloudSyncManagementService.Logout(CancellationToken cancellationToken)
        {
            return SSOLogoutAsync(cancellationToken);
        }

        Task ICloudSyncManagementService.DeleteAntenaTree(CancellationToken cancellationToken)
        {
            return DeleteCurrentUserTree(cancellationToken);
        }

        /// <summary>
        /// Deletes current user's tree
        /// </summary>
        private async Task DeleteCurrentUserTree(CancellationToken cancellationToken = default)
        {
            // Does nothing while logged out. Otherwise it deletes a single document: the first one
            // whose database was already uploaded, or else the first in the list.
            if (_docService != null)
            {
                var docs = await _docService.GetListOfDocuments(TimeSpan.Zero, cancellationToken);
                if (docs?.Count > 0)
                {
                    var document = docs.FirstOrDefault(x => x.DatabaseAlreadyUploaded) ?? docs.FirstOrDefault();
                    if (document != null)
                    {
                        await _docService.DeleteDocument(document.SyncId, cancellationToken);
                        try
                        {
                            // Exceptions from raising the event are swallowed so the deletion,
                            // which already succeeded, is not reported as failed.
                            DocumentsChanged?.InvokeAsync(this, (document.SyncId, CloudDocumentOperation.Deleted), _eventDispatcher);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Raises LoginStateChanging with the state before clearing, then deletes the stored token
        /// and clears Id and every per-session service. It then detaches the session from the HTTP
        /// configurations so later requests carry no authorization, and raises LoginStateChanged
        /// with IsLoggedIn now false.
        /// </summary>
        private async Task LogoutImpl()
        {
            LoginStateChanging?.InvokeAsync(this, (IsLoggedIn, string.Empty), _eventDispatcher);
            DeleteAuthInfo();
            Id = string.Empty;
            _oauthService = null;
            _docService = null;
            _userProfileSrv = null;
            _albumWalkGalleryService = null;
            // Clears the same SSO configuration that ProcessSesSrv attached the session to.
            if (_ssoCustomConfiguration == null)
            {
                HttpConfiguration.Default.AuthServiceProvider.AuthService = null;
            }
            else
            {
                _ssoCustomConfiguration.AuthServiceProvider.AuthService = null;
            }
            Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = null;
            Sync.JALTALOR.FTMWeather.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = null;
            LoginStateChanged?.InvokeAsync(this, new Tuple<bool, string>(IsLoggedIn, string.Empty), _eventDispatcher);
        }

        /// <summary>
        /// Installs a session and creates fresh per-session services, then makes best-effort
        /// follow-up calls: load the profile if Id is blank, optionally list documents, refresh the
        /// expiry flag, resolve the email from the profile if none was given, and update
        /// subscription prices. An exception stops the remaining calls but is swallowed, so the
        /// session stays installed and LoginStateChanged still fires.
        /// </summary>
        private async Task ProcessSesSrv(OAuth2SessionService oauthSrv, string email, bool makeSameRequestToTheServer = false)
        {
            LoginStateChanging?.InvokeAsync(this, (IsLoggedIn, email), _eventDispatcher);
            _oauthService = oauthSrv;
            // A server-side rejection of the session triggers a logout through
            // SessionService_OnUnauthorized.
            oauthSrv.OnUnauthorized += SessionService_OnUnauthorized;
            _docService = new FtmDocumentsCloudService(_eventDispatcher);
            _userProfileSrv = new FtmUserProfileService(_eventDispatcher);
            _albumWalkGalleryService = new FtmAlbumWalkGalleryCloudService();
            if (_ssoCustomConfiguration == null)
            {
                HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;
            }
            else
            {
                _ssoCustomConfiguration.AuthServiceProvider.AuthService = oauthSrv;
            }
            Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;
            Sync.JALTALOR.FTMWeather.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;
            Sync.JALTALOR.AlbumWalkGallery.Client.HttpConfiguration.Default.AuthServiceProvider.AuthService = oauthSrv;
            try
            {
                UserProfile userInfo = null;
                // A fresh login has just cleared Id, so it always loads the profile here. A
                // saved-credential login keeps the stored Id and skips this call.
                if (string.IsNullOrWhiteSpace(Id))
                {
                    userInfo = await _userProfileSrv.GetUserProfileAsync();
                    Id = userInfo?.Id;
                }
                if (makeSameRequestToTheServer)
                {
                    await this.Documents.GetListOfDocuments();
                }
                await _userProfileSrv.UpdateIsExpired();
                // The saved-credential path passes the stored email, so the profile is fetched
                // again only when no email is known.
                if (string.IsNullOrWhiteSpace(email))
                {
                    if (userInfo == null)
                    {
                        userInfo = await _userProfileSrv.GetUserProfileAsync();
                    }
                    email = userInfo.Email;
                }
                await _userProfileSrv.SubscriptionService.UpdateSubscriptionPrices();
            }
            catch (Exception) { }

            LoginStateChanged?.InvokeAsync(this, new Tuple<bool, string>(IsLoggedIn, email), _eventDispatcher);
        }

        /// <summary>
        /// Blocks until the local logout finishes, then tells listeners the cloud ended the
        /// session. It does not take the semaphore.
        /// </summary>
        private void SessionService_OnUnauthorized()
        {
            LogoutImpl().Wait();
            LogoutedByCloud?.InvokeAsync(this, null, _eventDispatcher);
        }

        /// <summary>
        /// Does nothing when the new email matches the current one. Otherwise it waits for the
        /// LoginStateChanging handlers before deleting the stored token. It then reports logged
        /// out, announces the new email, stores the new token and credentials, and reports logged
        /// in. The current OAuth session object is left as it is.
        /// </summary>
        private void OnSuccessfulReLogoutByCloudInitiative(string newUserMail, SecureString newUserPwd, Oauth2Response resp)
        {
            if (UserEmail == newUserMail)
                return;

            LoginStateChanging?.InvokeAsyncAwaitable(this, (IsLoggedIn, string.Empty), _eventDispatcher).Wait();
            DeleteAuthInfo();
            LoginStateChanged?.InvokeAsync(this, new Tuple<bool, string>(false, string.Empty), _eventDispatcher);
            LoginStateChanging?.InvokeAsync(this, (IsLoggedIn, newUserMail), _eventDispatcher);
            SaveAuthInfo(resp, newUserMail);
            UserEmail = newUserMail;
            _password = newUserPwd;
            LoginStateChanged?.InvokeAsync(this, new Tuple<bool, string>(true, string.Empty), _eventDispatcher);
        }

        public async Task SSORegisterAsync(string userEmail, string firstName, string lastName, string password, DateTime birthDay, string userResidenceRegion, string state, string language, CancellationToken cancelToken = default)
        {
            // The birth date is sent as year-month-day, for example 5 March 1990 becomes
            // "1990-03-05". The password fills both the password and confirmation fields.
            var birthDayStr = birthDay.ToString("yyyy-MM-dd");
            var signup = new SignupRequest(userEmail, password, password, firstName, lastName, birthDayStr, MachineDescription, MachineId, userResidenceRegion, null, state, language);
            await _authApi.RegistrationAsync(signup);
        }

        public Task SSOLoginAsync(string userEmail, string password, CancellationToken cancelToken = default)
        {
            // Converts the plain password to a SecureString and defers to the SecureString
            // overload.
            return SSOLoginAsync(userEmail, SecureStringHelper.StringToSecureString(password), cancelToken);
        }

        public async Task SSOLoginAsync(string userEmail, SecureString password, CancellationToken cancelToken = default)
        {
            // Held for the whole login so a concurrent logout or saved-credential login cannot
            // interleave; it is released in finally even when login throws.
            await _authSignal.WaitAsync(cancelToken);
            try
            {
                // Throws before any state changes when the credentials are rejected, so a failed
                // attempt leaves the previous state as it was.
                var resp = await SSOLoginImplAsync(userEmail, password, cancelToken);
                SaveAuthInfo(resp, userEmail);
                // Cleared so ProcessSesSrv reloads the account Id from the profile of the user who
                // just logged in.
                Id = string.Empty;
                UserEmail = userEmail;
                _password = password;
                var sesSrv = new OAuth2SessionService(resp, GetCurrentSSOConfiguration().ClientId, GetSCldClS(GetCurrentSSOConfiguration()), OnRefreshTokenUpdatingRequired);
                // The true flag makes ProcessSesSrv list the documents once as part of login.
                // Leftover jobs are cleared only after the session is installed.
                await ProcessSesSrv(sesSrv, userEmail, true);
                await ClearUnusedJobs(cancelToken);
            }
            finally
            {
                _authSignal.Release();
            }
        }

        public async Task SSOLogoutAsync(CancellationToken cancelToken = default)
        {
            await _authSignal.WaitAsync(cancelToken);
            try
            {
                // Local state is cleared first, and a failed server-side logout is ignored, so
                // logout works even offline.
                await LogoutImpl();
                try
                {
                    await _authApi.LogoutAsync(cancelToken);
                }
                catch
                {
                }
            }
            finally
            {
                _authSignal.Release();
            }
        }

        public ISSOUserProfile SSOGetUserProfileService()
        {
            if (!IsLoggedIn)
                return null;
            return _userProfileSrv;
        }

        /// <summary>
        /// Two calls in sequence: a login call carrying the machine description and id, then an
        /// OAuth password grant using the configured client id and the value from GetSCldClS. The
        /// SecureString is turned into plain text for both calls.
        /// </summary>
        private async Task<Oauth2Response> SSOLoginImplAsync(string userEmail, SecureString password, CancellationToken cancelToken = default)
        {
            var pwd = SecureStringHelper.DangerousSecureStringToString(password);
            await _authApi.Login_1Async(userEmail, pwd, MachineDescription, MachineId, cancelToken);
            var resp = await _authApi.OauthAsync("password", "user user:id user:email treevault.ftmcloud.example/personal", GetCurrentSSOConfiguration().ClientId, GetSCldClS(GetCurrentSSOConfiguration()), null, null, null, userEmail, pwd, null, cancelToken);
            return resp;
        }

        /// <summary>
        /// Only acts when a session exists but has no access token. It then tries to get a new one
        /// and ignores failures, so it can be called on every reconnect.
        /// </summary>
        public async Task HandleOnline()
        {
            if (_oauthService == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_oauthService.AccessToken))
            {
                try
                {
                    await _oauthService.UpdateSessionToken();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Also reads true for the brief moment WaitForAuthorizeAsync holds the semaphore.
        /// </summary>
        public bool IsAuthorizingNow => _authSignal.CurrentCount == 0;

        /// <summary>
        /// Acquires and immediately releases the semaphore, so it returns only after any login or
        /// logout in progress has finished, and reports the resulting state.
        /// </summary>
        public async Task<bool> WaitForAuthorizeAsync(CancellationToken ct)
        {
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
        /// Restores a session from the stored refresh token. It first fetches an access token, and
        /// only when that succeeds installs the session without the documents request. A failed
        /// refresh leaves the service logged out. Job cleanup still runs whenever a refresh token
        /// was found, and its errors are swallowed by the outer catch.
        /// </summary>
        public async Task TryLoginWithSavedCredentials(CancellationToken cancelToken = default)
        {
            await _authSignal.WaitAsync(cancelToken);
            try
            {
                var tokenRegistrySrv = new TV_RegistryTokenDataService();
                TV_Token token_new = tokenRegistrySrv.LoadToken() as TV_Token;
                if (!string.IsNullOrEmpty(token_new?.RefreshToken))
                {
                    var resp = new Oauth2Response(refreshToken: token_new.RefreshToken, tokenType: token_new.TokenType, region: token_new.Region);
                    var sesSrv = new OAuth2SessionService(resp, GetCurrentSSOConfiguration().ClientId, GetSCldClS(GetCurrentSSOConfiguration()), this.OnRefreshTokenUpdatingRequired);
                    try
                    {
                        await sesSrv.UpdateSessionToken(cancelToken);

                        await ProcessSesSrv(sesSrv, token_new.UserId, false);
                    }
                    catch (Exception)
                    {
                    }
                    await ClearUnusedJobs(cancelToken);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _authSignal.Release();
            }
        }

        /// <summary>
        /// clear unused common and media jobs on cloud
        /// </summary>
        public async Task ClearUnusedJobs(CancellationToken cancelToken = default)
        {
            // Common jobs are cleared before media jobs. An exception in the first step skips the
            // second.
            await ClearUnusedCommonJobs(cancelToken);
            await ClearUnusedMediaJobs(cancelToken);
        }

        /// <summary>
        /// cancel failed common jobs on cloud and forget the processed ones
        /// </summary>
        private async Task ClearUnusedCommonJobs(CancellationToken cancelToken = default)
        {
            // Keys are the job ids sent to the server, and values are what RemoveUncleanedJobID
            // needs to forget an entry. Only ids the server reports as processed are removed
            // locally. For example, with three stored and two returned, one stays for the next
            // login.
            var unusedJobsIDs = FileUtils.GetUncleanedJobsID(false, true);
            if ((unusedJobsIDs == null) || (unusedJobsIDs.Count < 1))
            {
                return;
            }

            var processedJobs = await FtmJobService.CancelFailedJobs(unusedJobsIDs.Keys.ToList(), cancelToken);
            foreach (var item in processedJobs)
            {
                if (unusedJobsIDs.ContainsKey(item))
                {
                    FileUtils.RemoveUncleanedJobID(unusedJobsIDs[item]);
                }
            }
        }

        /// <summary>
        /// commit failed Media jobs on cloud and forget the processed ones
        /// </summary>
        private async Task ClearUnusedMediaJobs(CancellationToken cancelToken = default)
        {
            // Same pattern as the common jobs, but the media jobs are committed on the server
            // instead of cancelled.
            var unusedJobsIDs = FileUtils.GetUncleanedJobsID(true, true);
            if ((unusedJobsIDs == null) || (unusedJobsIDs.Count < 1))
            {
                return;
            }
            var processedJobs = await FtmJobService.CommitFailedMediaJobs(unusedJobsIDs.Keys.ToList(), cancelToken);
            foreach (var item in processedJobs)
            {
                if (unusedJobsIDs.ContainsKey(item))
                {
                    FileUtils.RemoveUncleanedJobID(unusedJobsIDs[item]);
                }
            }
        }

        /// <summary>
        /// Stores only the refresh token, token type, region and the email as UserId, which
        /// TryLoginWithSavedCredentials later reads back. The access token is not stored. Storage
        /// errors are swallowed so login continues.
        /// </summary>
        private void SaveAuthInfo(Oauth2Response resp, string email)
        {
            try
            {
                var tokenRegistrySrv = new TV_RegistryTokenDataService();
                TV_Token token_new = new TV_Token();
                token_new.RefreshToken = resp.RefreshToken;
                token_new.TokenType = resp.TokenType;
                token_new.UserId = email;
                token_new.Region = resp.Region;
                token_new.DeviceToken = "";
                tokenRegistrySrv.SaveToken(token_new);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Errors from the token store are ignored, so logout paths never fail here.
        /// </summary>
        private void DeleteAuthInfo()
        {
            try
            {
                var tokenRegistrySrv = new TV_RegistryTokenDataService();
                tokenRegistrySrv.Logout();
            }
            catch { }
        }

        /// <summary>
        /// Returns a new instance each call, independent of any session, so it can be used before
        /// login.
        /// </summary>
        public ISSOUserProfile SSOGetNewUserProfileService()
        {
            return new FtmUserProfileService(_eventDispatcher);
        }

        public event EventHandler<bool> HasConnectionErrorChanged;

        /// <summary>
        /// Raises the event only on an actual change. For example, two failed requests in a row
        /// raise it once, and the next success raises it once more.
        /// </summary>
        public bool HasConnectionError
        {
            get => _hasConnectionError;
            set
            {
                if (_hasConnectionError == value)
                {
                    return;
                }
                _hasConnectionError = value;
                HasConnectionErrorChanged?.InvokeAsync(this, _hasConnectionError, _eventDispatcher);
            }
        }

        public IAlbumWalkGalleryCloudService AlbumWalkGallery => _albumWalkGalleryService;

        public event EventHandler<(bool success, FtmServiceId serviceId)> ServiceRequestCompleted;
        public event EventHandler<(bool success, FtmServiceId serviceId)> CloudServiceRequestCompleted;

        public event EventHandler<(HttpApiException exception, FtmServiceId serviceId)> HttpApiException;

        /// <summary>
        /// Cloud-client counterpart of ExecuteCompleteSuccess. It raises
        /// CloudServiceRequestCompleted instead of ServiceRequestCompleted.
        /// </summary>
        internal void CloudExecuteCompleteSuccess(FtmServiceId serviceId)
        {
            HasConnectionError = false;
            CloudServiceRequestCompleted?.InvokeAsync(this, (true, serviceId), _eventDispatcher);
        }

        public void ExecuteCompleteSuccess(FtmServiceId serviceId)
        {
            HasConnectionError = false;
            ServiceRequestCompleted?.InvokeAsync(this, (true, serviceId), _eventDispatcher);
        }

        /// <summary>
        /// Returns true for cancellations so the caller raises no completion event. An
        /// HttpServiceException sets the connection-error flag. An HttpApiException with the
        /// subscription-expired code marks the profile expired on a background task, ignoring
        /// errors, and is then forwarded through the HttpApiException event. In all other cases it
        /// returns false, and the caller reports a failed request.
        /// </summary>
        private bool PreprocessExecuteCompleteWithError(Exception exception, FtmServiceId serviceId)
        {
            if (exception is OperationCanceledException)
            {
                return true;
            }
            if (exception is HttpServiceException)
            {
                HasConnectionError = true;
            }
            if (exception is HttpApiException exc)
            {
                try
                {
                    if (exc.HasErrorCode(Error.CodeEnum.SUBSCRIPTIONEXPIRED))
                    {
                        Task.Run(() => _userProfileSrv.IsExpired = true);
                    }
                }
                catch (Exception)
                {
                }

                HttpApiException?.InvokeAsync(this, (exc, serviceId), _eventDispatcher);
            }
            return false;
        }

        internal void CloudExecuteCompleteWithError(Exception exception, FtmServiceId serviceId)
        {
            // Cancellation ends here without raising a failure event.
            if (PreprocessExecuteCompleteWithError(exception, serviceId))
                return;

            CloudServiceRequestCompleted?.InvokeAsync(this, (false, serviceId), _eventDispatcher);
        }

        public void ExecuteCompleteWithError(Exception exception, FtmServiceId serviceId)
        {
            if (PreprocessExecuteCompleteWithError(exception, serviceId))
                return;

            ServiceRequestCompleted?.InvokeAsync(this, (false, serviceId), _eventDispatcher);
        }

        /// <summary>
        /// Holds the service through a WeakReference so the delegate does not keep it alive. Login
        /// only performs the credential exchange and records the response, email and password for
        /// the caller to apply. It clears those three first so a failed attempt leaves no stale
        /// result, records any exception before rethrowing, and throws ObjectDisposedException once
        /// the service has been collected.
        /// </summary>
        private class LoginDelegate : ILoginDelegate
        {
            private WeakReference<FtmCloudSyncService> _cloudSrv;

            public string Email { get; private set; }

            public SecureString Password { get; private set; }

            public Oauth2Response OResp { get; private set; }

            public Exception Exception { get; private set; }

            public LoginDelegate(WeakReference<FtmCloudSyncService> cloudSrv)
            {
                _cloudSrv = cloudSrv;
            }

            public async Task Login(string userEmail, SecureString password, CancellationToken cancellationToken)
            {
                this.Email = null;
                this.Password = null;
                this.OResp = null;

                if (_cloudSrv.TryGetTarget(out FtmCloudSyncService cloudSrv))
                {
                    try
                    {
                        this.OResp = await cloudSrv.SSOLoginImplAsync(userEmail, password, cancellationToken);
                        this.Email = userEmail;
                        this.Password = password;
                    }
                    catch (Exception ex)
                    {
                        this.Exception = ex;
                        throw;
                    }
                }
                else
                {
                    throw new ObjectDisposedException(nameof(FtmCloudSyncService));
                }
            }
        }

        /// <summary>
        /// Returns the SCldStgClS setting for the four listed server ids and SCldPrdClS for any
        /// other, including ids added later.
        /// </summary>
        private string GetSCldClS(HttpConfiguration httpConfig)
        {
            switch (httpConfig.UsedServerId)
            {
                case FtmCloudServiceId.Stage:
                case FtmCloudServiceId.STLFFTMDev:
                case FtmCloudServiceId.STLFFTMQA:
                case FtmCloudServiceId.STLFFTMStage:
                    return FTM.Shared.Settings.Default.SCldStgClS;
                default:
                    return FTM.Shared.Settings.Default.SCldPrdClS;
            }
        }

        /// <summary>
        /// The configuration from the internal constructor takes precedence over
        /// HttpConfiguration.Default.
        /// </summary>
        private HttpConfiguration GetCurrentSSOConfiguration()
        {
            return _ssoCustomConfiguration ?? HttpConfiguration.Default;
        }
    }
}
