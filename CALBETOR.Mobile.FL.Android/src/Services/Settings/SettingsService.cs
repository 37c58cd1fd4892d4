/*
 * Wraps three business objects, for settings, services and approvals, behind the settings
 * interface used by the Android app. InitializeAsync creates each missing one from the given
 * DBOperations, and SetAuthModel forwards credentials to whichever of them exist. Terminate clears
 * all three so that the next InitializeAsync rebuilds them. Each query catches any exception, logs
 * it with a fixed English message and the method name, and returns a fallback value. Unlike the
 * equipment service, its log messages are literal strings rather than Android resources.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Disclaimer = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Disclaimer;
using Statement = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Statement;

namespace CALBETOR.Mobile.FL.Android.Services.Settings
{
    public class SettingsService : ISettingsService, IBusinessService
    {
        #region Private Variables

        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// Only GetCompanyUserAsync reads this field.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        /// <summary>
        /// Only IsUserTimeCardApproverAsync reads this field.
        /// </summary>
        private IApprovalsBusiness _approvalsBusiness;
        private ILogService _logService;

        #endregion

        #region Constructors

        public SettingsService(ILogService logService)
        {
            _logService = logService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each field is checked separately, so a partial earlier setup is completed rather than
        /// rebuilt. ServicesBusiness is constructed directly, while the other two come from async
        /// factories. If a factory throws, the exception escapes this method and any fields after
        /// it stay null.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_settingsBusiness == null)
            {
                _settingsBusiness = await CrossPlatform.Library.Business.SettingsBusiness.Factory(dBOperations);
            }

            if (_servicesBusiness == null)
            {
                _servicesBusiness = new ServicesBusiness(dBOperations);
            }

            if (_approvalsBusiness == null)
            {
                _approvalsBusiness = await CrossPlatform.Library.Business.ApprovalsBusiness.Factory(dBOperations);
            }
        }

        /// <summary>
        /// Sets the auth model for the settings, services and approvals business.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_settingsBusiness != null)
            {
                _settingsBusiness.SetAuthModel(authModel);
            }

            if (_servicesBusiness != null)
            {
                _servicesBusiness.SetAuthModel(authModel);
            }

            if (_approvalsBusiness != null)
            {
                _approvalsBusiness.SetAuthModel(authModel);
            }
        }

        /// <summary>
        /// After this runs, SetAuthModel does nothing, and each query throws internally and returns
        /// its fallback until InitializeAsync runs again.
        /// </summary>
        public void Terminate()
        {
            _settingsBusiness = null;
            _servicesBusiness = null;
            _approvalsBusiness = null;
        }

        #endregion

        #region ISettingsService

        public async Task<CompanyUsers> GetCompanyUserAsync(string userID)
        {
            CompanyUsers user = new CompanyUsers();

            try
            {
                // A userID such as "42" is looked up as the integer 42. One that does not parse,
                // such as "abc", skips the lookup without logging and returns the empty
                // CompanyUsers.
                if (int.TryParse(userID, out int user_id))
                {
                    user = await _servicesBusiness.GetCompanyUsersByUserIdAsync(user_id);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Company User Failed.", "SettingsService.GetCompanyUserAsync", ex, userID);
            }

            return user;
        }

        public async Task<bool> IsUserTimeCardApproverAsync()
        {
            // Starts false, so any failure reports the user as not an approver.
            bool isApprover = false;

            try
            {
                isApprover = await _approvalsBusiness.IsUserTimecardApproverAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Is User Timecard Approver Failed.", "SettingsService.IsUserTimeCardApproverAsync", ex);
            }

            return isApprover;
        }

        public async Task<ClientModule> GetClientModuleAsync()
        {
            var clientModule = new ClientModule();

            try
            {
                var clientModules = await _settingsBusiness.GetClientModulesForClientAsync();

                // Only the first module is used. An empty result is logged as a warning and leaves
                // the default ClientModule, while a null collection throws here and is logged as
                // an error.
                var firstClientModule = clientModules.FirstOrDefault();

                if (firstClientModule != null)
                {
                    clientModule = firstClientModule;
                }
                else
                {
                    await _logService.LogWarningAsync("Get Client Modules Failed.", "SettingsService.GetClientModuleAsync");
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Client Modules Failed.", "SettingsService.GetClientModuleAsync", ex);
            }

            return clientModule;
        }

        public async Task<CompanySetting> GetCompanySettingsAsync()
        {
            // On any exception a default CompanySetting is returned, so a caller sees default
            // settings rather than an error.
            CompanySetting companySetting = new CompanySetting();

            try
            {
                companySetting = await _settingsBusiness.GetCompanySettingsAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Company Settings Failed.", "SettingsService.GetCompanySettingsAsync", ex);
            }

            return companySetting;
        }

        public async Task<RoleSetting> GetRoleSettingsAsync()
        {
            RoleSetting roleSetting = new RoleSetting();

            try
            {
                roleSetting = await _settingsBusiness.GetRoleSettingsAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Role Settings Failed.", "SettingsService.GetRoleSettingsAsync", ex);
            }

            return roleSetting;
        }

        public async Task<RoleFilter> GetRoleFiltersAsync()
        {
            RoleFilter roleFilter = new RoleFilter();

            try
            {
                roleFilter = await _settingsBusiness.GetRoleFiltersAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Role Filters Failed.", "SettingsService.GetRoleFiltersAsync", ex);
            }

            return roleFilter;
        }

        public async Task<List<Statement>> GetActiveStatementsAsync()
        {
            var statements = new List<Statement>();

            try
            {
                // The business layer receives the device's local current time from DateTime.Now,
                // not UTC.
                var activeStatements = await _settingsBusiness.GetActiveStatements(DateTime.Now);

                // If the business layer returns null, the null-conditional operator leaves
                // statements null. Callers then get null here rather than the empty list used when
                // an exception occurs.
                statements = activeStatements?.ToList();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Active Statement Failed.", "SettingsService.GetActiveStatementsAsync", ex);
            }

            return statements;
        }

        public async Task<Disclaimer> GetActiveDisclaimerAsync()
        {
            var disclaimer = new Disclaimer();

            try
            {
                // A null disclaimer from the business layer replaces the default object and is
                // returned as null.
                disclaimer = await _settingsBusiness.GetActiveDisclaimer(DateTime.Now);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Active Disclaimer Failed.", "SettingsService.GetActiveDisclaimerAsync", ex);
            }

            return disclaimer;
        }

        public async Task<UserSetting> GetUserSettingsAsync()
        {
            UserSetting userSetting = new UserSetting();

            try
            {
                // No user id is passed in; the business object decides whose settings to load.
                userSetting = await _settingsBusiness.GetUserSettingsByUser();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get User Settings Failed.", "SettingsService.GetUserSettingsAsync", ex);
            }

            return userSetting;
        }

        /// <summary>
        /// Determines if the RoleFilter has the setting for the self entry only.
        /// </summary>
        /// <param name="roleFilter">Role filter to check the EmployeeFilterMethod value</param>
        public bool IsEmployeeFilterSelfEntryOnly(RoleFilter roleFilter)
        {
            // A null roleFilter throws here, because this method has no try block.
            return roleFilter.EmployeeFilterMethod == (int)AppConfigurationFL.EmployeeFilterMethod.SelfEntryOnly;
        }

        public async Task<bool> UpdateUserSettingsAsync(UserSetting userSetting)
        {
            bool isSuccessful = false;

            try
            {
                // Success means the returned collection has at least one item. An empty collection
                // is logged as a warning with the submitted setting, while a null one throws on
                // Any and is logged as an error.
                var successUserSetting = await _settingsBusiness.UpdateUserSettingsAsync(userSetting);
                if (successUserSetting.Any())
                {
                    isSuccessful = true;
                    return isSuccessful;
                }
                else
                {
                    await _logService.LogWarningAsync("Update User Settings Failed.", "SettingsService.UpdateUserSettingsAsync", null, userSetting);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Update User Settings Failed.", "SettingsService.UpdateUserSettingsAsync", ex, userSetting);
            }

            return isSuccessful;
        }

        #endregion
    }
}
