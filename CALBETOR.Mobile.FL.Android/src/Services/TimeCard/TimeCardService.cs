/*
 * Android-side wrapper around ITimecardsBusiness for saving, reading, deleting, submitting and
 * clocking out timecards. Each public call forwards to the business object inside a try block,
 * logs exceptions as errors together with the call's arguments, and returns a default (false, an
 * empty list or a new Timecard) instead of throwing. Most write calls also log a warning when the
 * business layer reports no success. Clock-in saves and clock-outs first stamp GPS coordinates
 * onto the timecard objects through the two private helpers, which check role settings, then the
 * fine-location permission, then ask the location service. The business object comes from
 * InitializeAsync, gets credentials through SetAuthModel and is dropped by Terminate.
 */
using Android.App;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Locations;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.TimeCard
{
    public class TimeCardService : ITimeCardService, IBusinessService
    {
        /// <summary>
        /// Null before InitializeAsync and after Terminate; data methods use it inside their try
        /// blocks, so calls made then are logged and return their defaults.
        /// </summary>
        private ITimecardsBusiness _timecardsBusiness;
        private ILogService _logService;
        /// <summary>
        /// The location, settings and permission services are used only by the two location
        /// helpers.
        /// </summary>
        private ILocationService _locationService;
        private ISettingsService _settingsService;
        private IPermissionService _permissionService;

        public TimeCardService(ILogService logService, ILocationService locationService, ISettingsService settingsService,
            IPermissionService permissionService)
        {
            _logService = logService;
            _locationService = locationService;
            _settingsService = settingsService;
            _permissionService = permissionService;
        }

        /// <summary>
        /// Builds the business object only once; further calls do nothing until Terminate clears
        /// it.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_timecardsBusiness == null)
            {
                _timecardsBusiness = await TimecardsBusiness.Factory(dBOperations);
            }
        }

        /// <summary>
        /// Ignored when called before InitializeAsync, so it must follow initialization.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_timecardsBusiness != null)
            {
                _timecardsBusiness.SetAuthModel(authModel);
            }
        }

        public void Terminate()
        {
            _timecardsBusiness = null;
        }

        public async Task<bool> SaveTimeCardsAsync(List<Timecard> timeCards, bool saveRecentlyUsedMaintenanceItems, bool isClockIn)
        {
            var isSuccessful = false;
            try
            {
                // This must come before the save, because it writes location onto the same
                // timecard objects that are then saved. On clock-in with geotagging on, it replaces
                // any existing TimecardLocation.
                if (isClockIn)
                    await AppendLocationForGeocodingTimecardsClockIn(timeCards);

                var result = await _timecardsBusiness.SaveTimecards(timeCards, saveRecentlyUsedMaintenanceItems, isClockIn);
                // Only Success counts here. Any other status, including NoActionPerformed, is
                // logged as a warning and returned as false.
                if (result.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceSaveTimeCardsAsync_Header),
                        "TimeCardService.SaveTimeCardsAsync", null, result);
                }
            }
            catch (Exception ex)
            {
                // Logged with all three arguments; if the save itself threw, the cards already
                // carry the location written before it.
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceSaveTimeCardsAsync_Header),
                    "TimeCardService.SaveTimeCardsAsync", ex, timeCards, saveRecentlyUsedMaintenanceItems, isClockIn);
            }
            return isSuccessful;
        }

        public async Task<List<JobTimecard>> GetClockedInTimeCardsAsync()
        {
            // An empty list is returned on failure, so an error looks to callers the same as
            // having no clocked-in cards.
            var timeCards = new List<JobTimecard>();
            try
            {
                timeCards = await _timecardsBusiness.GetAllClockedInTimecardsListAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_TimeCardServiceGetClockedInTimeCardsAsync_Header),
                    "TimeCardService.GetClockedInTimeCardsAsync", ex);
            }
            return timeCards;
        }

        public async Task<List<Timecard>> GetTimeCardsAsync()
        {
            var timeCards = new List<Timecard>();
            try
            {
                timeCards = await _timecardsBusiness.GetTimecardsListAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_TimeCardServiceGetTimeCardsAsync_Header),
                    "TimeCardService.GetTimeCardsAsync", ex);
            }
            return timeCards;
        }

        public async Task<Timecard> GetTimeCardByIdAsync(string timeCardId)
        {
            // On failure a new, empty Timecard is returned rather than null, so a null check will
            // not reveal the failure.
            var timeCard = new Timecard();
            try
            {
                timeCard = await _timecardsBusiness.GetTimecardByIdAsync(timeCardId);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_TimeCardServiceGetTimeCardsAsync_Header),
                    "TimeCardService.GetTimeCardByIdAsync", ex, timeCardId);
            }
            return timeCard;
        }

        public async Task<bool> DeleteTimeCard(Timecard timeCard)
        {
            var isSuccessful = false;
            try
            {
                // Deletes through a one-element id list and passes the card's IsSubmitted flag
                // along; a false result is logged as a warning together with the card.
                var result = await _timecardsBusiness.DeleteTimecards(new List<string>() { timeCard.ID }, timeCard.IsSubmitted);
                if (result)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceDeleteTimeCard_Header),
                        "TimeCardService.DeleteTimeCard", null, timeCard);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceDeleteTimeCard_Header),
                    "TimeCardService.DeleteTimeCard", ex, timeCard);
            }
            return isSuccessful;
        }

        public async Task<bool> SubmitTimeCardsAsync(List<Timecard> timeCards)
        {
            var isSuccessful = false;
            try
            {
                // Only the IDs reach the business layer, so changes held on the passed objects are
                // not sent with the submit. Only Success counts here, unlike
                // SubmitAllTimeCardsAsync; a null list throws inside the try and is logged.
                var result = await _timecardsBusiness.SubmitTimecards(timeCards.Select(x => x.ID).ToList());
                if (result.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceSubmitTimeCardsAsync_Header),
                        "TimeCardService.SubmitTimeCardsAsync", null, result);
                }
            }
            catch
                (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceSubmitTimeCardsAsync_Header),
                    "TimeCardService.SubmitTimeCardsAsync", ex, timeCards);
            }
            return isSuccessful;
        }

        public async Task<bool> SubmitAllTimeCardsAsync()
        {
            var isSuccessful = false;
            try
            {
                var result = await _timecardsBusiness.SubmitAllTimecards();
                // NoActionPerformed also counts as success here, so a run that reports no action
                // returns true, while the same status returns false in SubmitTimeCardsAsync and
                // SaveTimeCardsAsync.
                if (result.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success
                    || result.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.NoActionPerformed)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceSubmitAllTimeCardsAsync_Header),
                        "TimeCardService.SubmitAllTimeCardsAsync", null, result);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceSubmitAllTimeCardsAsync_Header),
                        "TimeCardService.SubmitAllTimeCardsAsync", ex);
            }
            return isSuccessful;
        }

        public async Task<bool> ClockOutTimeCardsAsync(List<Timecard> timeCards, DateTime clockOutTime)
        {
            var isSuccessful = false;
            try
            {
                // Unlike SaveTimeCardsAsync, clock-out always runs the location step (it still
                // checks the geotagging setting), writing onto the same objects passed to the
                // business call.
                await AppendLocationForGeocodingTimecardsClockOut(timeCards);

                var result = await _timecardsBusiness.ClockOutTimecardsAsync(timeCards, clockOutTime);
                // Success only needs the business result to have at least one entry: clocking out
                // three cards and getting a result with Count 1 still returns true, while an empty
                // result is logged as a warning with the cards and time.
                if (result.Count > 0)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceClockOutTimeCardsAsync_Header),
                        "TimeCardService.ClockOutTimeCardsAsync", null, timeCards, clockOutTime);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_TimeCardServiceClockOutTimeCardsAsync_Header),
                    "TimeCardService.ClockOutTimeCardsAsync", ex, timeCards, clockOutTime);
            }
            return isSuccessful;
        }

        /// <summary>
        /// Acts only when role settings enable CICO geotagging; otherwise the cards are left
        /// untouched. One location fix is taken for the whole batch and shared by every card, and
        /// because each card gets a new TimecardLocation, any clock-out values already on it are
        /// dropped.
        /// </summary>
        private async Task AppendLocationForGeocodingTimecardsClockIn(List<Timecard> timeCards)
        {
            var roleSettings = await _settingsService.GetRoleSettingsAsync();
            if (roleSettings.IsCICOGeotaggingEnabled)
            {
                // Without fine-location permission the location service is not called and result
                // stays null, which gives null coordinates and the Unavailable flag on every card.
                var locationPermissionsStatus =
                    await _permissionService.CheckPermissionStatusAsync(Application.Context,
                    global::Android.Manifest.Permission.AccessFineLocation);

                // Get location
                var result = locationPermissionsStatus == PermissionStatus.Granted ?
                    await _locationService.GetCurrentLocationAsync(Application.Context) : null;

                foreach (var timeclock in timeCards)
                {
                    // Coordinates are written with the invariant culture, so 45.5 becomes "45.5"
                    // even on a device whose locale uses a decimal comma.
                    var location = new TimecardLocation
                    {
                        ClockInLatitude = result != null ? result.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : null,
                        ClockInLongitude = result != null ? result.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : null,
                        ClockInFlag = result != null ? (int)TimecardLocationFlag.HighAccuracy : (int)TimecardLocationFlag.Unavailable
                    };

                    timeclock.TimecardLocation = location;
                }
            }
        }

        /// <summary>
        /// Clock-out counterpart with the same setting and permission checks and one shared fix,
        /// but it keeps an existing TimecardLocation and fills only the ClockOut fields, so
        /// clock-in values set earlier survive.
        /// </summary>
        private async Task AppendLocationForGeocodingTimecardsClockOut(List<Timecard> timeCards)
        {
            var roleSettings = await _settingsService.GetRoleSettingsAsync();
            if (roleSettings.IsCICOGeotaggingEnabled)
            {
                var locationPermissionsStatus =
                    await _permissionService.CheckPermissionStatusAsync(Application.Context,
                    global::Android.Manifest.Permission.AccessFineLocation);

                // Get location
                var result = locationPermissionsStatus == PermissionStatus.Granted ?
                    await _locationService.GetCurrentLocationAsync(Application.Context) : null;

                foreach (var timeclock in timeCards)
                {
                    // A card with no clock-in location is marked with ClockInFlag Unavailable, the
                    // same value used when no clock-in fix was captured.
                    if (timeclock.TimecardLocation == null)
                    {
                        timeclock.TimecardLocation = new TimecardLocation() { ClockInFlag = (int)TimecardLocationFlag.Unavailable };
                    }

                    // A location created just above keeps null clock-in coordinates next to these
                    // clock-out values.
                    timeclock.TimecardLocation.ClockOutLatitude = result != null ? result.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;
                    timeclock.TimecardLocation.ClockOutLongitude = result != null ? result.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;
                    // Same flag rule as clock-in: HighAccuracy when coordinates were captured,
                    // Unavailable when they were not.
                    timeclock.TimecardLocation.ClockOutFlag = result != null ? (int)TimecardLocationFlag.HighAccuracy : (int)TimecardLocationFlag.Unavailable;
                }
            }
        }
    }
}
