/*
 * Contract for reading company, role, user and client module settings through IBusinessService,
 * plus a user settings update and an approver check.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Settings
{
    public interface ISettingsService : IBusinessService
    {
        Task<CompanyUsers> GetCompanyUserAsync(string userID);
        Task<CompanySetting> GetCompanySettingsAsync();
        Task<RoleSetting> GetRoleSettingsAsync();
        Task<RoleFilter> GetRoleFiltersAsync();
        Task<UserSetting> GetUserSettingsAsync();
        Task<ClientModule> GetClientModuleAsync();
        Task<bool> IsUserTimeCardApproverAsync();
        Task<Disclaimer> GetActiveDisclaimerAsync();


        /// <summary>
        /// Returns a list of Statement, while GetActiveDisclaimerAsync returns a single Disclaimer.
        /// </summary>
        Task<System.Collections.Generic.List<Statement>> GetActiveStatementsAsync();


        /// <summary>
        /// Synchronous check on a RoleFilter the caller already holds, for example one from
        /// GetRoleFiltersAsync.
        /// </summary>
        bool IsEmployeeFilterSelfEntryOnly(RoleFilter roleFilter);
        Task<bool> UpdateUserSettingsAsync(UserSetting userSetting);
    }
}
