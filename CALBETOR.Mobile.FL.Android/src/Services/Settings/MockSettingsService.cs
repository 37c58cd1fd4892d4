/*
 * Stands in for the real settings service with fixed in-memory results and no data access or
 * logging. The constructor creates one default object for each kind of setting, and each matching
 * getter returns that same instance. As a result, changes a caller makes to one are seen by later
 * calls. InitializeAsync, SetAuthModel and Terminate do nothing, so no call order is required.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;
using Disclaimer = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Disclaimer;
using Statement = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Statement;

namespace CALBETOR.Mobile.FL.Android.Services.Settings
{
    public class MockSettingsService : ISettingsService, IBusinessService
    {
        #region Private Variables

        /// <summary>
        /// These instances are shared by all calls; the getters hand them out directly rather than
        /// creating new ones per call.
        /// </summary>
        private CompanySetting _companySetting;
        private RoleSetting _roleSetting;
        private RoleFilter _roleFilter;
        private UserSetting _userSetting;
        private ClientModule _clientModule;
        private CompanyUsers _companyUser;

        #endregion

        #region Constructors

        public MockSettingsService()
        {
            _companySetting = new CompanySetting();
            _roleSetting = new RoleSetting();
            _roleFilter = new RoleFilter();
            _userSetting = new UserSetting();
            _clientModule = new ClientModule();
            _companyUser = new CompanyUsers();
        }

        #endregion

        #region Public Methods

        public void Terminate()
        {
        }

        #endregion

        #region ISettingsService

        public async Task<CompanySetting> GetCompanySettingsAsync()
        {
            return await Task.FromResult(_companySetting);
        }

        public async Task<RoleSetting> GetRoleSettingsAsync()
        {
            return await Task.FromResult(_roleSetting);
        }

        public async Task<RoleFilter> GetRoleFiltersAsync()
        {
            return await Task.FromResult(_roleFilter);
        }

        public async Task<UserSetting> GetUserSettingsAsync()
        {
            return await Task.FromResult(_userSetting);
        }

        /// <summary>
        /// Determines if the RoleFilter has the setting for the self entry only.
        /// </summary>
        /// <param name="roleFilter">Role filter to check the EmployeeFilterMethod value</param>
        public bool IsEmployeeFilterSelfEntryOnly(RoleFilter roleFilter)
        {
            // Ignores its argument, so a null roleFilter does not throw here as it does in
            // SettingsService.
            return false;
        }

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // Completes at once; the DBOperations argument is never read.
            await Task.FromResult(true);
        }

        public void SetAuthModel(AuthModel authModel)
        {
        }

        public async Task<bool> IsUserTimeCardApproverAsync()
        {
            // Reports true whatever the current user is.
            return await Task.FromResult(true);
        }

        public async Task<ClientModule> GetClientModuleAsync()
        {
            return await Task.FromResult(_clientModule);
        }

        public async Task<bool> UpdateUserSettingsAsync(UserSetting userSetting)
        {
            // Reports success without storing anything, so a later GetUserSettingsAsync still
            // returns the same unchanged shared instance.
            return await Task.FromResult(true);
        }

        public async Task<CompanyUsers> GetCompanyUserAsync(string userID)
        {
            // The userID is ignored: every id, numeric or not, gets the same shared object.
            return await Task.FromResult(_companyUser);
        }

        public Task<Disclaimer> GetActiveDisclaimerAsync()
        {
            // Unlike the field-backed getters, this creates a new Disclaimer on each call, so
            // changes made to one are not kept.
            return Task.FromResult(new Disclaimer());
        }

        public Task<List<Statement>> GetActiveStatementsAsync()
        {
            // Returns a new empty list on each call, meaning there are no active statements.
            return Task.FromResult(new List<Statement>());
        }

        #endregion
    }
}
