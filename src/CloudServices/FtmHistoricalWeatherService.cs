/*
 * Looks up historical weather text for family-tree facts through an online smart-stories API, and
 * reports whether the feature can be used. Availability combines login, the connection manager's
 * online state, the profile's expiry flag and IsServiceUnavailable. The event handlers subscribed
 * in the constructor keep IsServiceUnavailable updated from the outcomes of cloud sync requests.
 * GetHistoricalWeather checks each fact, sends the valid ones in one batch through GetResponse,
 * and returns one response per non-null fact. The dialog and window methods pass a fact to the
 * injected window action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using FTM.Connectivity;
using FTM.Shared;
using FTM.Shared.Helpers;
using FTM.Shared.Services;
using MyFamily.Shared.HistoricalWeather;
using MyFamily.Shared.Interfaces;
using Sync.JALTALOR.FTMWeather.Api;
using Sync.JALTALOR.FTMWeather.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Utils;

namespace Sync.JALTALOR.CloudServices
{
    public class FtmHistoricalWeatherService : IHistoricalWeatherManager
    {
        private readonly ICloudSyncService _cloudSyncService;
        /// <summary>
        /// Not readonly because SetConnectionManager can replace it after construction, and
        /// IsConnected and TryEnable always read the current instance.
        /// </summary>
        private IConnectionManager _connectionManager;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IExpirationHandler _expirationHandler;
        /// <summary>
        /// Supplied by the caller and may be null, in which case ShowHistoricalWeatherWindow does
        /// nothing.
        /// </summary>
        private readonly Action<IFact> _showHistoricalWeatherWindowAction;
        private readonly SmartStoriesApi _smartStoriesApi;

        public FtmHistoricalWeatherService(
            ICloudSyncService cloudSyncService,
            IConnectionManager connectionManager,
            IMessageBoxService messageBoxService,
            Action<IFact> showHistoricalWeatherWindowAction, 
            IExpirationHandler expirationHandler)
        {
            _cloudSyncService = cloudSyncService;
            _connectionManager = connectionManager;
            _messageBoxService = messageBoxService;
            _showHistoricalWeatherWindowAction = showHistoricalWeatherWindowAction;
            // The handlers ignore the service id in the event, so IsServiceUnavailable follows the
            // outcome of every cloud sync request, not only weather calls.
            _cloudSyncService.HttpApiException += _cloudSyncService_HttpApiException;
            _cloudSyncService.CloudServiceRequestCompleted += _cloudSyncService_CloudServiceRequestCompleted;
            _expirationHandler = expirationHandler;
            _smartStoriesApi = new SmartStoriesApi();

        }

        /// <summary>
        /// Any successful request clears the unavailable flag, whichever service it was for. A
        /// failed completion leaves the flag unchanged.
        /// </summary>
        private void _cloudSyncService_CloudServiceRequestCompleted(object sender, (bool isSucceded, FtmServiceId serviceId) e)
        {
            if (e.isSucceded)
            {
                IsServiceUnavailable = false;
            }
        }

        /// <summary>
        /// Only server-unavailable errors set the flag. Other HTTP errors leave it as it was, so a
        /// flag that is still null stays null.
        /// </summary>
        private void _cloudSyncService_HttpApiException(object sender, (HttpApiException exception, FtmServiceId serviceId) e)
        {
            if (e.exception.IsServerUnavailableError())
            {
                IsServiceUnavailable = true;
            }
        }

        public bool IsEnabled
        {
            get
            {
                // A null IsServiceUnavailable (no request seen yet) counts as available; a null
                // IsExpired does not.
                return IsLoggedIn && IsConnected && (IsServiceUnavailable != true) && (IsExpired == false);
            }
        }

        public bool IsConnected => _connectionManager.ConnectionState == ConnectionState.Online;

        public bool IsLoggedIn => _cloudSyncService?.IsLoggedIn == true;

        public bool? IsExpired => _cloudSyncService?.GetUserProfileService()?.IsExpired;
        /// <summary>
        /// Null until the first relevant request event. IsEnabled treats null as available.
        /// </summary>
        public bool? IsServiceUnavailable { get; private set; }

        /// <summary>
        /// Tries to make the feature usable by prompting the user where it can, then re-evaluates
        /// IsEnabled. When offline it returns false at once, without any prompt.
        /// </summary>
        public async Task<bool> TryEnable()
        {
            if (_connectionManager.ConnectionState != ConnectionState.Online)
            {
                return false;
            }

            if (!_cloudSyncService.IsLoggedIn)
            {
                // Opens the login window but continues either way. The final IsEnabled shows
                // whether the login took effect.
                _cloudSyncService.LoginUiService.LoginWindowTreeVault();
            }

            // Expiry is handled before the maintenance notice, so when both flags are true only
            // the expiration check runs.
            if (IsExpired == true)
            {
                await _expirationHandler.CheckTreeVaultIsExpired(LastCheckExpirationPolicy.None);
            }
            else if (IsServiceUnavailable == true)
            {
                _expirationHandler.DisplayMaintenance();
            }

            return IsEnabled;
        }

        /// <summary>
        /// Takes an untyped object. Anything that is not an IConnectionManager, null included, is
        /// ignored and the current manager is kept.
        /// </summary>
        public void SetConnectionManager(object connectionManagerObject)
        {
            if (connectionManagerObject is IConnectionManager connectionManager)
            {
                _connectionManager = connectionManager;
            }
        }

        /// <summary>
        /// Shows a modal info dialog with two buttons: a right-aligned Details button that closes
        /// the dialog and opens the weather window for the same fact, and OK, which is the default.
        /// The dialog's owner is the current process's main window.
        /// </summary>
        public void ShowHistoricalWeatherNotFound(IFact fact)
        {
            var openDetailsButtonInfo = MessageBoxButtonFactory.CreateClosingButton(
                GlobalStrings.DetailsButton,
                (msgBox, buttonIndex) =>
                {
                    ShowHistoricalWeatherWindow(fact);
                },
                MessageBoxService.ButtonInfo.HorizontalAlignment.Right);

            var closeButtonInfo = MessageBoxPredefinedButtonInfoFactory.CreateOk(null);

            _messageBoxService.CreateStandardDialog(
                GlobalStrings.ProductName,
                GlobalStrings.HistoricalWeatherNotFoundTitle,
                GlobalStrings.HistoricalWeatherNotFoundMessage,
                MessageBoxService.Image.Info,
                new[] {
                    openDetailsButtonInfo,
                    closeButtonInfo
                },
                closeButtonInfo,
                Process.GetCurrentProcess().MainWindowHandle).ShowDialog();
        }

        public void ShowHistoricalWeatherWindow(IFact fact)
        {
            _showHistoricalWeatherWindowAction?.Invoke(fact);
        }

        /// <summary>
        /// The result lists the rejected facts first, in input order, followed by the service's
        /// responses. Null facts are dropped and get no entry.
        /// </summary>
        public async Task<IEnumerable<IHistoricalWeatherResponse>> GetHistoricalWeather(IEnumerable<IFact> facts)
        {
            var results = new List<IHistoricalWeatherResponse>();
            var requests = new List<HistoricalWeatherRequest>();
            foreach (var fact in facts.Where(x => x != null))
            {
                // A null or true IsExpired rejects every fact, because only an explicit false
                // allows a lookup.
                if (IsExpired != false || !IsDateValid(fact.Date) || !IsPlaceValid(fact.Place))
                {
                    results.Add(new HistoricalWeatherResponse(fact.ID, HistoricalWeatherStatus.InvalidInput, null));
                    continue;
                }

                requests.Add(new HistoricalWeatherRequest(
                    fact.ID,
                    GetDateTime(fact.Date),
                    fact.Type.ID,
                    fact.Place.Name?.ToString(),
                    fact.Place.Latitude,
                    fact.Place.Longitude));
            }

            // All valid facts go to the service in a single call. GetResponse catches failures of
            // the call itself and turns them into per-fact statuses.
            var response = await GetResponse(requests);
            results.AddRange(response);

            return results;
        }

        private async Task<IEnumerable<IHistoricalWeatherResponse>> GetResponse(IList<HistoricalWeatherRequest> requests)
        {
            // Each request item holds: the fact id as an invariant integer string (echoed back as
            // Rid), the place name or an empty string, the fact type as an int, the coordinates
            // converted from radians to degrees with six decimals, and the date as yyyyMMdd. For
            // example, latitude 0.5 becomes "28.647890" and 1 March 1900 becomes "19000301".
            // Missing coordinates are sent as null.
            var request = new GetSmartStoriesRequest(
                System.Globalization.CultureInfo.CurrentUICulture.Name,
                requests
                    .Select(x => new SmartStoryRequest(
                        ((int)x.FactId).ToString(System.Globalization.CultureInfo.InvariantCulture),
                        x.PlaceName ?? string.Empty,
                        (int)x.FactTypeId,
                        x.Latitude.HasValue ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000000}", x.Latitude.Value * 180 / Math.PI) : null,
                        x.Longitude.HasValue ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000000}", x.Longitude.Value * 180 / Math.PI) : null,
                        x.Date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)))
                    .ToList());

            try
            {
                var executing = await _smartStoriesApi.SmartStoriesAsync(request);
                // Rids that do not parse as integers are dropped here and are then treated as
                // missing below. ConvertStatus throws for any status other than Success or Failed,
                // and the catch turns that into OnlineServiceUnavailable for the whole batch.
                var result = executing.List
                    .Select(x =>
                    {
                        if (!int.TryParse(x.Rid, out var factId))
                        {
                            return null;
                        }

                        return new HistoricalWeatherResponse((FactID)factId, ConvertStatus(x.Status), x.Message);
                    })
                    .Where(x => x != null)
                    .ToList();

                // Requests with no matching response get ServiceFailure. For example, three
                // requests answered only for ids 1 and 2 add a ServiceFailure for id 3. Duplicate
                // Rids count once in the set.
                var receivedIds = new HashSet<FactID>(result.Select(x => x.FactId));
                if (requests.Count > receivedIds.Count)
                {
                    result.AddRange(requests
                        .Where(x => !receivedIds.Contains(x.FactId))
                        .Select(x => new HistoricalWeatherResponse(x.FactId, HistoricalWeatherStatus.ServiceFailure, null)));
                }

                return result;
            }
            catch (Exception)
            {
                return requests
                    .Select(x => new HistoricalWeatherResponse(x.FactId, HistoricalWeatherStatus.OnlineServiceUnavailable, null))
                    .ToList();
            }
        }

        private static HistoricalWeatherStatus ConvertStatus(SmartStoryResponse.StatusEnum status)
        {
            switch (status)
            {
                case SmartStoryResponse.StatusEnum.Success:
                    return HistoricalWeatherStatus.Succeeded;

                case SmartStoryResponse.StatusEnum.Failed:
                    return HistoricalWeatherStatus.ServiceFailure;

                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        private static DateTime GetDateTime(IDate date)
        {
            // Safe only after IsDateValid, which rejects an impossible date such as 31 February.
            return new DateTime(date.Year.Value, date.Month.Value, date.Day.Value);
        }

        /// <summary>
        /// Requires a plain date whose year, month and day are all set and in range. DaysInMonth is
        /// reached only after the year and month pass their range checks, so it cannot throw here.
        /// For example, 29 February 2023 fails because DaysInMonth(2023, 2) is 28.
        /// </summary>
        private static bool IsDateValid(IDate date)
        {
            return date?.Year != null &&
                   date.Month != null &&
                   date.Day != null &&
                   date.Modifier == DateModifier.None &&
                   date.Year >= 1 && date.Year <= 9999 && date.Month >= 1 && date.Month <= 12 &&
                   date.Day >= 1 && date.Day <= DateTime.DaysInMonth(date.Year.Value, date.Month.Value);
        }

        /// <summary>
        /// A place qualifies with a non-empty name, or without one if both coordinates are present.
        /// A single coordinate is not enough.
        /// </summary>
        private static bool IsPlaceValid(IPlace place)
        {
            return !string.IsNullOrEmpty(place?.Name?.ToString()) ||
                   (place?.Latitude != null && place.Longitude != null);
        }
    }
}
