/*
 * Builds the list of dashboard tiles the current user may see and saves tile changes, both through
 * a DashboardSettingBusiness instance held in a field. InitializeAsync must run before
 * GetDashboardSettingsAsync or SaveDashboardSettingsAsync. Otherwise the null field throws inside
 * their try blocks, the error is logged, Get returns an empty list and Save returns false. Get
 * loads company, role and client-module settings plus the signature method and approver flag,
 * reads the stored tiles, removes each tile whose feature a module, role or company flag switches
 * off, then sorts by position. Terminate drops the business object so that a later InitializeAsync
 * builds a fresh one.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;

namespace CALBETOR.Mobile.FL.Android.Services.Dashboard
{
    public class DashboardService : IDashboardService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync runs and again after Terminate; every other member reads it.
        /// </summary>
        DashboardSettingBusiness _dashboardSettingsBusiness;

        ILogService _logService;
        ISettingsService _settingsService;
        IPreferenceService _preferenceService;
        ITimecardSignatureService _signaturesService;

        public DashboardService(ILogService logService, ISettingsService settingsService, IPreferenceService preferenceService, ITimecardSignatureService signaturesService)
        {
            _logService = logService;
            _settingsService = settingsService;
            _preferenceService = preferenceService;
            _signaturesService = signaturesService;
        }

        /// <summary>
        /// The business object is created only once. Repeated calls keep the existing instance and
        /// ignore the new dBOperations until Terminate clears the field.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_dashboardSettingsBusiness == null)
            {
                _dashboardSettingsBusiness = await DashboardSettingBusiness.Factory(dBOperations);
            }
        }

        /// <summary>
        /// Does nothing when called before InitializeAsync, so the auth model is not stored and has
        /// to be set again after initialization.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_dashboardSettingsBusiness != null)
            {
                _dashboardSettingsBusiness.SetAuthModel(authModel);
            }
        }

        public void Terminate()
        {
            _dashboardSettingsBusiness = null;
        }

        /// <summary>
        /// All settings reads and the filtering sit inside one try, so a failure in any of them
        /// ends filtering at that point.
        /// </summary>
        public async Task<List<DashboardSetting>> GetDashboardSettingsAsync()
        {
            var dashboardSettings = new List<DashboardSetting>();

            // If anything throws, the catch logs it and the list is still sorted and returned as
            // it stands. It is empty if the failure came before the tiles were read, and possibly
            // only partly filtered if it came later.
            try
            {
                // Get and validate the general settings, role settings etc
                var companySettings = await _settingsService.GetCompanySettingsAsync();
                var roleSettings = await _settingsService.GetRoleSettingsAsync();
                var clientModule = await _settingsService.GetClientModuleAsync();
                var authModel = _preferenceService.GetAuthModel();
                // A result of SignatureMethod.NoEmployeesFound hides the signatures tile below,
                // even when signatures are enabled for the company.
                var signatureMethod = await _signaturesService.GetSignatureMedthodAsync();
                var isUserTimeCardApprover = await _settingsService.IsUserTimeCardApproverAsync();

                // Get dashboard settings
                dashboardSettings = await _dashboardSettingsBusiness.GetDashboardSettingsAsync();

                // Remove the 2 cell tiles not enabled in app
                dashboardSettings.RemoveAll(x => (x.TileName.Equals("Map", StringComparison.OrdinalIgnoreCase) ||
                x.TileName.Equals("TimecardGrid", StringComparison.OrdinalIgnoreCase)));

                //check timecard single and review
                if (!clientModule.Timecard || !roleSettings.IsSingleTCEnabled)
                {
                    // Tile names match case-insensitively, and RemoveAll with no matching names
                    // changes nothing. Each rule can therefore run whatever tiles the stored list
                    // holds.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("TimecardSingle", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("TimecardReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check timecard clock
                if (!clientModule.Timecard || (!roleSettings.IsCICOEnabled))
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("TimecardClock", StringComparison.OrdinalIgnoreCase)));
                }

                //check timecard signatures
                if (!clientModule.Timecard || (companySettings.TimecardSignatureMethod == (byte)TimecardSignatureMethod.Disabled) || (signatureMethod == SignatureMethod.NoEmployeesFound))
                {
                    // The company stores TimecardSignatureMethod as a byte, so the enum is cast
                    // for the comparison. Any one of the three conditions is enough to hide the
                    // tile.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("TimecardSignatures", StringComparison.OrdinalIgnoreCase)));
                }

                //check timecard rejected
                if (!clientModule.Timecard || !companySettings.IsTCApprovalEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("TimecardRejected", StringComparison.OrdinalIgnoreCase)));
                }

                //check timecard approvals
                if (!clientModule.Timecard || !companySettings.IsTCApprovalEnabled || !isUserTimeCardApprover)
                {
                    // Approvals add one condition to the rejected rule: the user must be a
                    // timecard approver. For example, with approval enabled and
                    // isUserTimeCardApprover false, TimecardRejected stays and TimecardApprovals
                    // is removed.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("TimecardApprovals", StringComparison.OrdinalIgnoreCase)));
                }

                //check expense tracking
                if (!clientModule.ExpenseTracking || !roleSettings.IsExpenseTrackingEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ExpenseTrackingEnter", StringComparison.OrdinalIgnoreCase)));
                }

                // The expense rejected and approvals tiles also depend on the company's timecard
                // approval flag, not on a flag specific to expenses.
                if (!clientModule.ExpenseTracking || !roleSettings.IsExpenseTrackingEnabled || !companySettings.IsTCApprovalEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ExpenseTrackingRejected", StringComparison.OrdinalIgnoreCase)));
                }

                if (!clientModule.ExpenseTracking || !roleSettings.IsExpenseTrackingEnabled || !companySettings.IsTCApprovalEnabled || !isUserTimeCardApprover)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ExpenseTrackingApprovals", StringComparison.OrdinalIgnoreCase)));
                }

                if (!clientModule.ExpenseTracking || !roleSettings.IsExpenseTrackingEnabled)
                {
                    // The condition is the same as for the enter tile, so ExpenseTrackingEnter and
                    // ExpenseTrackingReview are removed together or kept together.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ExpenseTrackingReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check geotagging report
                if (!clientModule.Geotagging || !roleSettings.IsGeotaggingReportEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("Geotagging", StringComparison.OrdinalIgnoreCase)));
                }

                //check equipment
                if (!clientModule.Equipment || !roleSettings.IsEquipmentEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("EquipmentEnter", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("EquipmentReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check Material
                if (!clientModule.Material || !roleSettings.IsMaterialEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("MaterialEnter", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("MaterialReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check Weather
                if (!clientModule.Weather || !roleSettings.IsWeatherEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("WeatherEnter", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("WeatherReview", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("WeatherForecast", StringComparison.OrdinalIgnoreCase)));
                }

                //check Notes
                if (!clientModule.Notes || !roleSettings.IsJobNoteEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("NoteEnter", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("NoteReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check Quantity
                if (!clientModule.Quantity || !roleSettings.IsQuantityEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("QuantityEnter", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("QuantityReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check RFC
                if (!clientModule.Rfc || !roleSettings.IsRFCEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("RFCEnter", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("RFCReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check Job File
                if (!clientModule.Imaging || !roleSettings.IsJobFilesEnabled)
                {
                    // Job files depend on the Imaging module flag.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("JobFiles", StringComparison.OrdinalIgnoreCase)));
                }

                // check personnel daily log
                if (!roleSettings.IsDailyLogEnabled)
                {
                    // The daily log and submitted time reports check only role settings and have
                    // no client-module condition.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ReportsDailyLog", StringComparison.OrdinalIgnoreCase)));
                }

                // check personnels submitted time
                if (!roleSettings.IsSubmitedTimeEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ReportsSubmittedTime", StringComparison.OrdinalIgnoreCase)));
                }

                // check users submitted expense tracking
                if (!clientModule.ExpenseTracking || !roleSettings.IsExpenseTrackingEnabled || !roleSettings.IsExpenseTrackingReportEnabled)
                {
                    // Needs the expense module, the expense role flag and the expense report flag;
                    // any one of them being false hides the tile.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ReportsSubmittedExpense", StringComparison.OrdinalIgnoreCase)));
                }

                //check purchase order enter
                if (!roleSettings.IsPurchaseOrderEnabled)
                {
                    // The purchase order tiles and report are also gated only by role settings.
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("PurchaseOrderEnter", StringComparison.OrdinalIgnoreCase) || x.TileName.Equals("PurchaseOrderReview", StringComparison.OrdinalIgnoreCase)));
                }

                //check purchase order report
                if (!roleSettings.IsPOReportEnabled)
                {
                    dashboardSettings.RemoveAll(x => (x.TileName.Equals("ReportsPurchaseOrder", StringComparison.OrdinalIgnoreCase)));
                }
            }
            catch (Exception ex)
            {
                // The list as it stood when the failure occurred is attached to the log entry.
                await _logService.LogErrorAsync("Get Dashboard Settings Failed", "DashboardService.GetDashboardSettingsAsync", ex, dashboardSettings);
            }

            // OrderBy on Position == 0 sorts false before true, so tiles with a set position come
            // first in ascending order and tiles at zero go last. The sort is stable, so the zero
            // tiles keep their stored order. Example: positions 0, 3, 1 come out as 1, 3, 0.
            return dashboardSettings.OrderBy(x => x.Position == 0).ThenBy(x => x.Position).ToList();
        }

        /// <summary>
        /// Returns true only when the whole transaction reports Success. Anything else is logged
        /// as a warning, and exceptions are logged as errors; both cases return false.
        /// </summary>
        public async Task<bool> SaveDashboardSettingsAsync(List<DashboardSetting> dashboardSettings)
        {
            bool isSuccessful = false;

            try
            {
                // The call is awaited inside the try, so a null business object or any thrown
                // error reaches the catch and the method returns false.
                MultiTransactionResult<DashboardSetting> postResult = await _dashboardSettingsBusiness.SaveDashboardSettings(dashboardSettings);

                if (postResult.ResultStatus == TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    // The whole transaction result, not the input list, is attached to the
                    // warning.
                    await _logService.LogWarningAsync("Save Dashboard Settings Failed", "DashboardService.SaveDashboardSettingsAsync", null, postResult);
                }
            }
            catch (Exception ex)
            {
                // Here the input list is logged, because no transaction result exists.
                await _logService.LogErrorAsync("Save Dashboard Settings Failed", "DashboardService.SaveDashboardSettingsAsync", ex, dashboardSettings);
            }

            return isSuccessful;
        }
    }
}
