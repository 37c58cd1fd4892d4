/*
 * Declares asynchronous reads of settings and configuration: signature employees, client modules,
 * company and role settings and filters, disclaimers, statements and role grid earn codes. It also
 * declares reading and updating the user's settings.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface ISettingsBusiness
    {
        Task<IEnumerable<SignatureEmployee>> GetSignatureEmployeeConfiguration();
        Task<List<ClientModule>> GetClientModulesForClientAsync();
        Task<CompanySetting> GetCompanySettingsAsync();
        Task<CompanyFilter> GetCompanyFiltersAsync();
        Task<RoleFilter> GetRoleFiltersAsync();
        Task<RoleSetting> GetRoleSettingsAsync();
        Task<IEnumerable<Disclaimer>> GetDisclaimers();
        /// <summary>
        /// Takes the current date from the caller, as GetActiveStatements does, but returns a
        /// single Disclaimer, whereas the statement version returns a sequence.
        /// </summary>
        Task<Disclaimer> GetActiveDisclaimer(DateTime currentDate);
        Task<IEnumerable<Statement>> GetStatements();
        Task<IEnumerable<Statement>> GetActiveStatements(DateTime currentDate);
        Task<IEnumerable<RoleGridEarnCode>> GetRoleGridEarnCodes();

        Task<UserSetting> GetUserSettingsByUser();
        /// <summary>
        /// Takes one UserSetting but returns a sequence of UserSetting.
        /// </summary>
        Task<IEnumerable<UserSetting>> UpdateUserSettingsAsync(UserSetting userSettings);
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}
