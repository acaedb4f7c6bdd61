/*
 * Exposes the signed-in user's profile, storage use, subscription state and password operations by
 * calling SSO and cloud user APIs, with four cloud responses held in time-based caches.
 * Subscription calls and user-size calls both pass the seconds left on the subscription to
 * UpdateIsExpiredTimeout, which sets IsExpired. A subscription refresh also sets the guest, media,
 * trial, about-to-expire and title properties. GetIsExpired waits on a refresh that is already
 * running, through a shared TaskCompletionSource, or starts a new one if the last refresh failed.
 * After Dispose, every public method that calls ThrowCancelIfDisposed throws
 * OperationCanceledException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Services;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.SSO.Model;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;

namespace Sync.JALTALOR
{
  /// <summary>
  /// Implements <see cref="T:Sync.JALTALOR.SSO.Services.ISSOUserProfile" />.
  /// </summary>
  public class FtmUserProfileService : IUserProfileService, ISSOUserProfile, ISubscriptionService, System.IDisposable
  {
    private UserApi _ssoUserApi;
    private UsersApi _cloudUserApi;
    private readonly ICallDispatcher _eventDispatcher;

    private bool? _isExpired;
    private TimeSpan _isExpiredValueTimeout = TimeSpan.FromSeconds(cDefaultExpirationTimeoutSec);
    private TimeCachedValue<UserSizeResponse> _userSize;
    private TimeCachedValue<UserSubscriptionResponse> _userSubsription;
    private TimeCachedValue<ListOfSharedDocumentsResponse> _listOfSharedDocuments;
    private TimeCachedValue<UserCoPilotResponse> _userCoPilotStatistic;

    private const int cDefaultExpirationTimeoutSec = 300;
    private const int DefaultMaxSizeAvailableKb = 5242880;

    private volatile TaskCompletionSource<bool> _updateIsExpiredTask;
    private UserSubscriptionResponse _lastSubscriptionResponce;
    private bool? _lastUpdateIsExpiredFailed;

    private bool _disposedValue;
    private const string TrialSubscriptionProductId = "one-year-free";
    private bool? _isMediaAllowed;
    private bool _isClientOutOfDate;

    public FtmUserProfileService(ICallDispatcher eventDispatcher)
    {
      // With no dispatcher supplied, a TaskCallDispatcher is used, so IsMediaAllowedChanged always
      // has a dispatcher to post through.
      _eventDispatcher = eventDispatcher ?? new TaskCallDispatcher();
      _ssoUserApi = new UserApi();
      _cloudUserApi = new UsersApi();

      // Each cache gets a cloud API method group as the fetch function it calls when it needs
      // fresh data.
      _userSize = new TimeCachedValue<UserSizeResponse>(_cloudUserApi.GetUserSizeAsync);
      _userSubsription = new TimeCachedValue<UserSubscriptionResponse>(_cloudUserApi.GetUserSubscriptionAsync);
      _listOfSharedDocuments = new TimeCachedValue<ListOfSharedDocumentsResponse>(_cloudUserApi.WebUIGetListOfSharedDocumentsAsync);
      _userCoPilotStatistic = new TimeCachedValue<UserCoPilotResponse>(_cloudUserApi.GetUserCoPilotAsync);
    }

    public Task<WebUIUserProfileResponse> GetProfileAsync(CancellationToken cancelToken = default)
    {
      ThrowCancelIfDisposed();
      return _cloudUserApi.WebUIGetUserProfileAsync(cancelToken);
    }

    public Task<ListOfSharedDocumentsResponse> GetListOfSharedDocumentsAsync(CancellationToken cancelToken = default)
    {
      ThrowCancelIfDisposed();
      // The caller cannot pick a cache period here, unlike GetUserSizeAsync; a zero acceptable
      // period is always passed.
      return _listOfSharedDocuments.GetAsync(TimeSpan.Zero, cancelToken);
    }
    public async Task<UserSizeResponse> GetUserSizeAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default)
    {
      ThrowCancelIfDisposed();
      var r = await _userSize.GetAsync(acceptableCachePeriod, cancelToken);
      // A size response also carries the subscription's remaining seconds, so reading the size
      // updates IsExpired as a side effect.
      UpdateIsExpiredTimeout(r.SubscriptionExpireSec.GetValueOrDefault());
      return r;
    }

    public async Task<(int usedKb, int maxKb, int limitKb)> GetUserSizeInKbAsync(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default)
    {
      ThrowCancelIfDisposed();
      var r = await GetUserSizeAsync(acceptableCachePeriod, cancelToken);
      // The used size is the sum of the three sizes; a missing one counts as 0.
      var currentSizeKb = (r.DocumentsDBSize ?? 0) + (r.DocumentsMediaSize ?? 0) + (r.AlbumWalkMediaSize ?? 0);
      // With no server maximum, 5242880 KB (5 × 1024 × 1024 KB) is used. The dead limit falls back
      // to int.MaxValue. Example: sizes 100, 200 and null with no limits give (300, 5242880,
      // int.MaxValue).
      var maxSizeKb = r.MaxSizeAvailable ?? DefaultMaxSizeAvailableKb;
      var limitSizeKb = r.DeadLimitSize ?? int.MaxValue;

      return (currentSizeKb, maxSizeKb, limitSizeKb);
    }

    public Task<UserCoPilotResponse> GetUserCoPilotAsync(CancellationToken cancelToken = default)
    {
      ThrowCancelIfDisposed();
      return _userCoPilotStatistic.GetAsync(TimeSpan.Zero, cancelToken);
    }

    public ISubscriptionService SubscriptionService => this;

    private async Task<(string basicPrice, string mediaPrice)> GetSubscriptionPricesAsync(CancellationToken ct = default)
    {
      // A new SubscriptionsApi is created on each call; the prices are not cached.
      var api = new SubscriptionsApi();
      var response = await api.GetSubscriptionPricesAsync(ct);
      return (response.BasicPlan, response.MediaPlan);
    }

    public async Task UpdateSubscriptionPrices(CancellationToken ct = default)
    {
      ThrowCancelIfDisposed();
      var (basicPlanPrice, mediaPlanPrice) = await GetSubscriptionPricesAsync(ct);
      // Both prices stay null until the first call succeeds, and they keep their old values if a
      // call throws.
      BasicPlanPrice = basicPlanPrice;
      MediaPlanPrice = mediaPlanPrice;
    }

    public string BasicPlanPrice { get; private set; }

    public string MediaPlanPrice { get; private set; }

    #region IUserProfileService

    public event System.EventHandler<bool?> IsExpiredChanged;
    public bool? IsExpired
    {
      get => _isExpired;
      internal set
      {
        // The event fires only on a real change. It is raised synchronously, and any exception a
        // handler throws is swallowed, so the caller that sets the value is never interrupted.
        var oldValue = _isExpired;
        if (oldValue != value)
        {
          _isExpired = value;
          try
          {
            IsExpiredChanged?.Invoke(this, _isExpired);
          }
          catch
          { }
        }
      }
    }

    public async Task<(bool? isEligible, bool? isCreated, bool? isLoggedIn, bool? isAntennaExist,
      bool? isPaidSubscription, bool? isSubscriptionExpired, DateTime? subscriptiopnExpirationDate, string subscriptionTitle)>
      GetEmailVerificationData(string email, CancellationToken ct)
    {
      var response = await _ssoUserApi.GetVerifyUserByEmailAsync(new GetVerifyUserRequest(email), ct);
      DateTime? expirationDT = null;
      // The expiration value is read as milliseconds since 1970-01-01. Example: 86400000 gives
      // 1970-01-02 00:00. A value that does not parse as a double leaves the date null.
      if (double.TryParse(response.SubscriptionExpirationDate.ToString(), out var subExp))
      {
        expirationDT = new DateTime(1970, 1, 1).AddMilliseconds(subExp);
      }

      return (response.IsEligible, response.IsCreated, response.IsLoggedIn, response.IsAntennaExist,
        response.IsPaidSubscription, response.IsSubscriptionExpired, expirationDT,
        (response.SubscriptionTitle));
    }

    public bool? IsGuestAccount { get; private set; }
    public bool? IsMediaAllowed
    {
      get => _isMediaAllowed;
      private set
      {
        var oldValue = _isMediaAllowed;
        if (oldValue != value)
        {
          _isMediaAllowed = value;
          // Unlike IsExpiredChanged, this event is posted through the dispatcher, so handlers run
          // later and the setter does not wait for them.
          IsMediaAllowedChanged.InvokeAsync(this, _isMediaAllowed, _eventDispatcher);
        }
      }
    }

    public event System.EventHandler<bool?> IsMediaAllowedChanged;

    public bool IsTrialAccount { get; private set; }
    public string UserSubscriptionTitle { get; private set; }
    public bool? IsAboutToExpire { get; private set; }

    public async Task<bool?> GetIsExpired(CancellationToken cancelToken = default)
    {
      ThrowCancelIfDisposed();
      // A null failure flag counts as false. After a failed refresh, or when
      // AlwaysUpdateExpiredOnGet is set, a fresh query is made.
      if (_lastUpdateIsExpiredFailed.GetValueOrDefault() || AlwaysUpdateExpiredOnGet)
        await UpdateIsExpired(cancelToken);
      else
      {
        // The volatile field is copied first because a refresh sets it to null when it finishes.
        // If that refresh faulted with an HttpApiException, awaiting its task throws here.
        var localTask = _updateIsExpiredTask;
        if (localTask != null)
          await localTask.Task;
      }
      return IsExpired;
    }

    internal bool AlwaysUpdateExpiredOnGet { get; set; }

    public async Task UpdateIsExpired(CancellationToken cancelToken = default)
    {
      ThrowCancelIfDisposed();
      await UpdateIsExpiredImpl(TimeSpan.Zero, cancelToken);
      if (IsExpired.Value)
        _isExpiredValueTimeout = TimeSpan.FromSeconds(cDefaultExpirationTimeoutSec);
    }

    private async Task UpdateIsExpiredImpl(TimeSpan acceptableCachePeriod, CancellationToken cancelToken = default)
    {
      // The completion source is published before the request, so concurrent GetIsExpired calls
      // wait for this refresh instead of reading a stale IsExpired.
      _updateIsExpiredTask = new TaskCompletionSource<bool>();
      _lastUpdateIsExpiredFailed = false;
      try
      {
        try
        {
          _lastSubscriptionResponce = await _userSubsription.GetAsync(acceptableCachePeriod, cancelToken);
        }
        catch (HttpApiException ex)
        {
          // The source is faulted and cleared so the finally block does not also try to complete
          // it. Waiters then see the exception.
          _updateIsExpiredTask.SetException(ex);
          _updateIsExpiredTask = null;
          throw;
        }

        cancelToken.ThrowIfCancellationRequested();
        UpdateIsExpiredTimeout(_lastSubscriptionResponce.SubscriptionExpireSec.GetValueOrDefault());
        IsAboutToExpire = _lastSubscriptionResponce.IsAboutToExpire;
        IsGuestAccount = _lastSubscriptionResponce.IsGuestAccount;
        IsMediaAllowed = _lastSubscriptionResponce.IsMediaAllowed;
        // A missing IsTrial counts as a trial. Only an explicit false makes IsTrialAccount false.
        IsTrialAccount = _lastSubscriptionResponce?.IsTrial != false;
        UserSubscriptionTitle = _lastSubscriptionResponce.SubscriptionProduct?.ProductTitle;
      }
      catch
      {
        // Any failure, including cancellation, marks the refresh as failed, so the next
        // GetIsExpired queries again.
        _lastUpdateIsExpiredFailed = true;
        throw;
      }
      finally
      {
        // For success and for failures other than HttpApiException, waiters are released with a
        // result of true.
        if (_updateIsExpiredTask != null)
        {
          _updateIsExpiredTask.SetResult(true);
          _updateIsExpiredTask = null;
        }
      }
    }

    private void UpdateIsExpiredTimeout(long subscriptionExpire)
    {
      // Zero or negative seconds mean expired. Example: 3600 gives IsExpired false and a one-hour
      // timeout. A missing value arrives as 0, which gives expired with a timeout of
      // TimeSpan.MaxValue.
      IsExpired = (subscriptionExpire <= 0);
      if (IsExpired.Value)
        _isExpiredValueTimeout = TimeSpan.MaxValue;
      else
        _isExpiredValueTimeout = TimeSpan.FromSeconds(subscriptionExpire);
    }

    public async Task<UserProfile> GetUserProfileAsync(CancellationToken token = default)
    {
      ThrowCancelIfDisposed();
      return await _ssoUserApi.UserProfileGetAsync(token);
    }

    public async Task<string> GetUserIdAsync(CancellationToken ct)
    {
      ThrowCancelIfDisposed();
      var profile = await GetUserProfileAsync(ct);
      return profile?.Id;
    }

    public Task ChangePasswordAsync(string oldPassword, string newPassword, string verify, CancellationToken token = default)
    {
      ThrowCancelIfDisposed();
      var rq = new ChangePasswordRequest(oldPassword, newPassword, verify);
      return _ssoUserApi.ChangePasswordAsync(rq, token);
    }

    public Task ForgotPassword(string email, CancellationToken token = default)
    {
      ThrowCancelIfDisposed();
      var rq = new RestorePasswordRequest(email);
      return _ssoUserApi.RestorePasswordAsync(rq, token);
    }

    /// <summary>
    /// This stays null until a subscription refresh has stored a response.
    /// </summary>
    public int? LimitToInviteGuests => _lastSubscriptionResponce?.LimitToInviteGuests;

    public bool IsClientOutOfDate
    {
      get => _isClientOutOfDate;
      private set
      {
        if (value == _isClientOutOfDate) return;

        _isClientOutOfDate = value;
        // Raised synchronously, without the exception guard that IsExpired uses.
        IsClientOutOfDateChanged?.Invoke(this, _isClientOutOfDate);
      }
    }

    public string ClientOutOfDateDetailsUrl { get; private set; }
    public event EventHandler<bool?> IsClientOutOfDateChanged;

    internal void UpdateClientOutOfDateInfo(HttpApiException ex)
    {
      // On the out-of-date error, the explanation URL is read from the error content by dynamic
      // member access; null content gives a null URL. Any other error clears both the flag and the
      // URL.
      if (ex.IsClientOutOfDateError())
      {
        IsClientOutOfDate = true;
        ClientOutOfDateDetailsUrl = (string)(ex.ErrorContent as dynamic)?.ExplanationURL;
      }
      else
      {
        IsClientOutOfDate = false;
        ClientOutOfDateDetailsUrl = null;
      }
    }
    
    public Task GetUserStatusAsync(CancellationToken ct = default)
    {
      ThrowCancelIfDisposed();
      return _cloudUserApi.GetUserStatusAsync(ct);
    }

    private void ThrowCancelIfDisposed()
    {
      // Disposal shows up as cancellation, so callers that already handle
      // OperationCanceledException need no separate disposed case.
      if (_disposedValue)
        throw new System.OperationCanceledException("TV finalized");
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only this flag is set; ThrowCancelIfDisposed checks it.
      _disposedValue = true;
    }

    public void Dispose()
    {
      // Не изменяйте этот код. Разместите код очистки в методе "Dispose(bool disposing)".
      Dispose(true);
    }

    #endregion
  }
}
