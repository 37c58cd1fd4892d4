/*
 * Keeps each user's dashboard tile settings in the local database and applies tile toggle and
 * position changes to them. Rows belong to the user whose UserNo matches UserInfo.UserName. The DI
 * constructor takes UserInfo from IUserInformation, while Factory builds its own dependencies and
 * loads the user through ServicesBusiness. SaveDashboardSettings loads the user's rows, copies
 * each request onto its stored row, stamps user and dates for sync, runs FLValidator, then saves
 * the valid rows and reports the rest as invalid.
 */
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class DashboardSettingBusiness : CommonBusiness, IDashboardSettingBusiness
    {
        private IServicesBusiness _servicesBusiness;
        /// <summary>
        /// Every read filters on this user's UserName, so it must be set before any settings call.
        /// </summary>
        private User UserInfo { get; set; }
        /// <summary>
        /// Used by Factory, which assigns every field itself.
        /// </summary>
        private DashboardSettingBusiness() { }
        IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        ISettingsBusiness _settingsBusiness;

        public DashboardSettingBusiness(IDBOperations dbObj, IUserInformation userInformation, IServicesBusiness servicesBusiness, ISettingsBusiness settingsBusiness, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness)
        {
            _dbOperations = dbObj;
            _servicesBusiness = servicesBusiness;
            _settingsBusiness = settingsBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            UserInfo = userInformation.UserInfo;
        }

        public static async Task<DashboardSettingBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new DashboardSettingBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            // The user is loaded with the inherited auth model's user ID and access token.
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);

            return toReturn;
        }

        /// <summary>
        /// Gets list of all supported single tile names.
        /// </summary>
        public static List<string> TileList { get;  } = new List<string>
        {
            "TimecardSingle", "TimecardReview", "TimecardApprovals", "TimecardRejected",
            "TimecardClock", "TimecardGrid", "TimecardSignatures",
            "ExpenseTrackingEnter", "ExpenseTrackingReview", "ExpenseTrackingApprovals", "ExpenseTrackingRejected",
            "PurchaseOrderEnter", "PurchaseOrderReview",
            "EquipmentEnter", "EquipmentReview",
            "MaterialEnter", "MaterialReview",
            "WeatherEnter", "WeatherReview", "WeatherForecast",
            "NoteEnter", "NoteReview",
            "QuantityEnter", "QuantityReview",
            "ReportsDailyLog", "ReportsSubmittedTime", "ReportsSubmittedExpense", "ReportsPurchaseOrder",
            "RFCEnter", "RFCReview",
            "SubmitRecords", "SetDefaultJobDate", "Settings", "SignOut", "Map", "JobFiles", "Geotagging"
        };

        private async Task<List<DashboardSetting>> GetDashboardSettingsAsync(Func<DashboardSetting, bool> predicate)
        {
            // Loads every DashboardSetting row and filters in memory, so the predicate sees the
            // rows of all users.
            var dbObjects = await _dbOperations.GetAsync<DashboardSetting>();
            return dbObjects.Where(predicate).ToList();
        }

        public async Task<List<DashboardSetting>> GetDashboardSettingsAsync()
        {
            // Stored UserNo is compared with the user's UserName, which is the value
            // UpdateDashboardSettingForSync writes.
            return await GetDashboardSettingsAsync(o => o.UserNo == UserInfo.UserName).ConfigureAwait(false);
        }

        /// <summary>
        /// Saves dashboard tile positions
        /// </summary>
        /// <returns>A list of invalid setting records</returns>
        public async Task<MultiTransactionResult<DashboardSetting>> SaveDashboardSettings(List<DashboardSetting> settingsList)
        {
            try
            {
                // First get existing setting rows
                var dbSettings = await GetDashboardSettingsAsync().ConfigureAwait(false);


                var toUpdateSettings = new List<DashboardSetting>();


                // Get role and company settings.
                var roleSettings = await _settingsBusiness.GetRoleSettingsAsync().ConfigureAwait(false);
                var companySettings = await _settingsBusiness.GetCompanySettingsAsync().ConfigureAwait(false);
                var isTcApprovalEnabled = companySettings.IsTCApprovalEnabled;

                // Sync settings based on update request
                foreach (var setting in settingsList)
                {
                    // First find the db object
                    var dbSetting = dbSettings.FirstOrDefault(o => o.ID == setting.ID);
                    // Requests are matched by ID only among this user's rows, so an ID that
                    // belongs to another user is treated as missing.
                    if (dbSetting != null)
                    {
                        // The stored row object is changed in place, so dbSettings and
                        // toUpdateSettings hold the same instances.
                        var toUpdate = ModifyDatabaseSettingWithUpdateRequest(roleSettings, isTcApprovalEnabled, setting, dbSetting);
                        toUpdateSettings.Add(toUpdate);
                    }
                    else
                    {
                        // One unknown ID aborts the whole save before anything is written, because
                        // saving happens only after the loop.
                        throw new CriticalRecordNotFoundException("Dashboard tile " + setting.ID + " not found for this user.");
                    }
                }

                // Validation splits the updated rows into valid and invalid sets. Invalid rows
                // keep their in-memory changes but are not saved.
                var validationResponse = FLValidator.ValidateDashboardSettings(toUpdateSettings);

                //Set the output and add records with any invalid validation rules
                var output = new MultiTransactionResult<DashboardSetting>();
                if (validationResponse.InvalidRecords.Any())
                {
                    output.ErrorResult.InvalidObjects.AddRange(validationResponse.InvalidRecords);
                }

                //Save the valid records if there are any
                if (validationResponse.ValidRecords.Count() > 0)
                {
                    // One timestamp is used for every saved row. It overwrites the UpdateDate set
                    // during the merge with a slightly later UTC time.
                    var now = DateTime.Now;
                    validationResponse.ValidRecords = validationResponse.ValidRecords.Select(r =>
                    {
                        r.UpdateDate = now.ToUniversalTime();
                        r.IsSynced = false;
                        return r;
                    }).ToList();

                    var attemptedSave = await _dbOperations.SaveAsync(validationResponse.ValidRecords, false).ConfigureAwait(false);
                    // SuccessResult holds whatever SaveAsync returns, not the input list.
                    output.SuccessResult.AddRange(attemptedSave);
                }



                return output;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Applies the toggle state and position of the update request to the stored setting.
        /// A setting that is toggled off gets position 0.
        /// </summary>
        /// <returns></returns>
        private DashboardSetting ModifyDatabaseSettingWithUpdateRequest(RoleSetting roleSettings, bool isTcApprovalEnabled, DashboardSetting dashboardSettingUpdateRequest, DashboardSetting dbDashboardSetting)
        {
            dbDashboardSetting.IsToggled = dashboardSettingUpdateRequest.IsToggled;
            // For example, a request with IsToggled false and Position 5 stores Position 0, while
            // IsToggled true and Position 3 stores 3.
            dbDashboardSetting.Position = dashboardSettingUpdateRequest.IsToggled ?
               dashboardSettingUpdateRequest.Position
                 : 0;
            return UpdateDashboardSettingForSync(dbDashboardSetting);
        }

        /// <summary>
        /// Update the user and dates for sync purposes.
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        private DashboardSetting UpdateDashboardSettingForSync(DashboardSetting setting)
        {
            var currentDate = DateTime.Now;

            // Each saved row is assigned to the current user, which keeps it visible to the UserNo
            // filter.
            setting.UserNo = this.UserInfo.UserName;
            setting.IsSynced = false;
            setting.UpdateDate = currentDate.ToUniversalTime();

            // CreateDate is filled only when it was never set, so an existing creation time is
            // kept while UpdateDate moves forward.
            if (setting.CreateDate == DateTime.MinValue)
            {
                setting.CreateDate = currentDate.ToUniversalTime();
            }

            return setting;
        }
    }
}
