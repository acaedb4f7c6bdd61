/*
 * Gives the signed-in user's profile, storage use, subscription state, plan prices and password
 * operations by forwarding calls to SSO and cloud API clients. Size and subscription responses
 * come through time-cached values, so each caller says how old a cached response may be. Each size
 * or subscription read recomputes IsExpired and the expiry timeout from the seconds left on the
 * subscription. A subscription read also sets the guest, media, trial, title and about-to-expire
 * properties. An HTTP error during that read records whether the client is out of date before it
 * is rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Model;
using Sync.JALTALOR.SSO.Services;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;

namespace Sync.JALTALOR
{
    public class FtmUserProfileService : IUserProfileService, ISSOUserProfile, ISubscriptionService
    {
        private UserApi _ssoUserApi;
        private UsersApi _cloudUserApi;
        /// <summary>
        /// Acceptable cache age used by GetIsExpired; starts at 300 seconds, then
        /// UpdateIsExpiredTimeout sets it to the seconds left on the subscription, or to
        /// TimeSpan.MaxValue once expired.
        /// </summary>
        private TimeSpan _isExpiredValueTimeout = TimeSpan.FromSeconds(cDefaultExpirationTimeoutSec);

        /// <summary>
        /// Null until the first size or subscription read, so that first read always counts as a
        /// change and raises IsExpiredChanged.
        /// </summary>
        private bool? _isExpired;
        private TimeCachedValue1<UserSizeResponse> _userSize;
        private TimeCachedValue1<UserSubscriptionResponse> _userSubsription;
        const int cDefaultExpirationTimeoutSec = 300;

        /// <summary>
        /// Latest subscription response, read by LimitToInviteGuests; stays null until
        /// UpdateIsExpiredImpl fetches one.
        /// </summary>
        private UserSubscriptionResponse _lastSubscriptionResponce;

        private bool? _isMediaAllowed;
        private ICallDispatcher _eventDispatcher;

        public event EventHandler<bool?> IsMediaAllowedChanged;

        /// <summary>
        /// A null dispatcher falls back to a new TaskCallDispatcher, so the media event always has
        /// a dispatcher to post to.
        /// </summary>
        public FtmUserProfileService(ICallDispatcher eventDispatcher)
        {
            _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();
            _ssoUserApi = new UserApi();
            _cloudUserApi = new UsersApi();
            _userSize = new TimeCachedValue1<UserSizeResponse>(_cloudUserApi.GetUserSizeAsync);
            _userSubsription = new TimeCachedValue1<UserSubscriptionResponse>(_cloudUserApi.GetUserSubscriptionAsync);
        }

        public Task<WebUIUserProfileResponse> GetProfileAsync(CancellationToken cancelToken = default(CancellationToken))
        {
            return _cloudUserApi.WebUIGetUserProfileAsync(cancelToken);
        }

        public async Task<UserSizeResponse> GetUserSizeAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
           var userSizeValue = await _userSize.GetAsync(acceptableCachePeriod, cancelToken);

           // A missing SubscriptionExpireSec counts as 0, which marks the subscription expired.
           UpdateIsExpiredTimeout(userSizeValue.SubscriptionExpireSec ?? 0);
           
           return userSizeValue;

        }

        public async Task<(int userSize, int maxSizeAvailableKb, int deadLimitSizeKb)> GetUserSizeInKbAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            var userSizeValue = await GetUserSizeAsync(acceptableCachePeriod, cancelToken);

            // Sums DocumentsDBSize, DocumentsMediaSize and AlbumWalkMediaSize, counting a
            // missing size as 0.
            var docDbSize = (userSizeValue.DocumentsDBSize ?? 0) + (userSizeValue.DocumentsMediaSize ?? 0) + (userSizeValue.AlbumWalkMediaSize ?? 0);
            // A missing quota falls back to 5 GB in KB (5 * 1024 * 1024 = 5,242,880); a missing
            // dead limit becomes Int32.MaxValue, so no size can exceed it.
            var maxSize = userSizeValue.MaxSizeAvailable ?? DefaultMaxSizeAvailableKb;
            var deadLimitSize = userSizeValue.DeadLimitSize ?? Int32.MaxValue;
            return (docDbSize, maxSize, deadLimitSize);
        }

        public ISubscriptionService SubscriptionService => this;

        /// <summary>
        /// Builds a new SubscriptionsApi on each call instead of keeping one in a field.
        /// </summary>
        private async Task<(string basicPlanPrice, string mediaPlanPrice)> GetSubscriptionPricesAsync(CancellationToken ct = default)
        {
            var api = new SubscriptionsApi();
            var value = await api.GetSubscriptionPricesAsync(ct);
                       
            return (value.BasicPlan, value.MediaPlan);
        }

        public async Task UpdateSubscriptionPrices(CancellationToken ct = default(CancellationToken))
        {
            // Both prices are assigned only after the fetch returns, so a failing fetch keeps the
            // previous values.
            var (basicPlanPrice, mediaPlanPrice) = await GetSubscriptionPricesAsync(ct);
            BasicPlanPrice = basicPlanPrice;
            MediaPlanPrice = mediaPlanPrice;
        }

        public string BasicPlanPrice
        {
            get;
            private set;
        }        

        public string MediaPlanPrice
        {
            get;
            private set;
        }


        public event EventHandler<bool?> IsExpiredChanged;
        public bool? IsExpired
        {
            get { return _isExpired; }
            // Raises IsExpiredChanged on the calling thread only when the value really changes;
            // exceptions thrown by handlers are swallowed, so they never abort the update that set
            // the value.
            internal set
            {
                if (_isExpired != value)
                {
                    _isExpired = value;
                    try
                    {
                        IsExpiredChanged?.Invoke(this, _isExpired);                        
                    }
                    catch
                    {}
                }
            }
        }

        public bool? IsGuestAccount
        {
            get;
            private set;
        }

        public bool? IsMediaAllowed
        {
            get { return _isMediaAllowed; }
            // Unlike IsExpired, the change event is posted through _eventDispatcher, so handlers
            // may run after this setter has returned.
            private set
            {
                if (_isMediaAllowed != value)
                {
                    _isMediaAllowed = value;
                    IsMediaAllowedChanged.InvokeAsync(this, _isMediaAllowed, _eventDispatcher);
                }
            }
        }

        public bool IsTrialAccount
        {
            get;
            private set;
        }

        private const int DefaultMaxSizeAvailableKb = 5 * 1024 * 1024; //5Gb
        private const string TrialSubscriptionProductId = "one-year-free";

        public string UserSubscriptionTitle
        {
            get;
            private set;
        }

 

        public bool? IsAboutToExpire
        {
            get;
            private set;
        }

        /// <summary>
        /// While the subscription is active, the allowed cache age is the time left on it; once
        /// expired it is TimeSpan.MaxValue.
        /// </summary>
        public async Task<bool?> GetIsExpired(CancellationToken cancelToken = default(CancellationToken))
        {
            await UpdateIsExpiredImpl(_isExpiredValueTimeout, cancelToken);
            return IsExpired;
        }

        /// <summary>
        /// TimeSpan.Zero forces a fresh response. IsExpired.Value cannot be null here, because
        /// UpdateIsExpiredImpl always sets it before returning normally. When expired, the timeout
        /// drops from MaxValue back to 300 seconds, so later GetIsExpired calls stop reusing the
        /// expired response forever.
        /// </summary>
        public async Task UpdateIsExpired(CancellationToken cancelToken = default(CancellationToken))
        {
            await UpdateIsExpiredImpl(TimeSpan.Zero, cancelToken);
            if (IsExpired.Value)
            {
                _isExpiredValueTimeout = TimeSpan.FromSeconds(cDefaultExpirationTimeoutSec);
            }
        }

        private async Task UpdateIsExpiredImpl(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                _lastSubscriptionResponce = await _userSubsription.GetAsync(acceptableCachePeriod, cancelToken);
            }
            catch (HttpApiException exception)
            {
                UpdateClientOutOfDateInfo(exception);
                throw;
            }
            // A cancellation that arrives after the fetch still stops here, before any profile
            // state is changed.
            cancelToken.ThrowIfCancellationRequested();
            UpdateIsExpiredTimeout(_lastSubscriptionResponce.SubscriptionExpireSec ?? 0);
            IsAboutToExpire = _lastSubscriptionResponce.IsAboutToExpire;
            IsGuestAccount = _lastSubscriptionResponce.IsGuestAccount;
            IsMediaAllowed = _lastSubscriptionResponce.IsMediaAllowed;
            // An account counts as trial when the product id equals the constant; a missing
            // SubscriptionProduct gives false.
            IsTrialAccount = _lastSubscriptionResponce.SubscriptionProduct?.Product == TrialSubscriptionProductId;
            UserSubscriptionTitle = _lastSubscriptionResponce.SubscriptionProduct?.ProductTitle;
        }

        /// <summary>
        /// Takes the seconds left on the subscription. For example, 3600 gives IsExpired false and
        /// a one-hour timeout, while 0 or less gives IsExpired true and TimeSpan.MaxValue.
        /// </summary>
        private void UpdateIsExpiredTimeout(long subscriptionExpire)
        {
            IsExpired = subscriptionExpire <= 0;
            if (IsExpired.Value)
            {
                _isExpiredValueTimeout = TimeSpan.MaxValue;
            }
            else
            {
                _isExpiredValueTimeout = TimeSpan.FromSeconds(subscriptionExpire);
            }
        }

        public async Task<UserProfile> GetUserProfileAsync(CancellationToken token = default(CancellationToken))
        {
            return await _ssoUserApi.ContactsGetAsync(token);
        }

        public async Task<string> GetUserIdAsync(CancellationToken ct)
        {
            var tmp = await GetUserProfileAsync(ct);
            // A null profile yields a null id instead of an exception.
            return tmp?.Id;
        }


        public Task ChangePasswordAsync(string oldPassword, string newPassword, string verify, CancellationToken token = default(CancellationToken))
        {
            ChangePasswordRequest data = new ChangePasswordRequest(oldPassword, newPassword, verify);
            return _ssoUserApi.ChangePasswordAsync(data, token);
        }

        public Task ForgotPassword(string email, CancellationToken token = default(CancellationToken))
        {
            RestorePasswordRequest data = new RestorePasswordRequest(email);
            return _ssoUserApi.RestorePasswordAsync(data, token);
        }

        /// <summary>
        /// Null until a subscription response has been read.
        /// </summary>
        public int? LimitToInviteGuests => _lastSubscriptionResponce?.LimitToInviteGuests;
        public bool IsClientOutOfDate
        {
            get;
            private set;
        }
        public string ClientOutOfDateDetailsUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs on every HttpApiException from the subscription read. ExplanationURL is read
        /// dynamically from ErrorContent, and a null ErrorContent leaves the URL null. A later
        /// successful read does not clear these flags.
        /// </summary>
        private void UpdateClientOutOfDateInfo(HttpApiException ex)
        {
            if(ex.IsClientOutOfDateError())
            {
                IsClientOutOfDate = true;
				dynamic errorContent = ex.ErrorContent;
                ClientOutOfDateDetailsUrl = errorContent?.ExplanationURL;
            }
            else
            {
                IsClientOutOfDate = false;
                ClientOutOfDateDetailsUrl = null;
            }
        }        
    }
}
