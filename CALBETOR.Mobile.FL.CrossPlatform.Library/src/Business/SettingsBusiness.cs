/*
 * Reads settings records through the injected database operations and narrows them to the current
 * user's client, company, role or user name. An instance gets its User from an IUserInformation,
 * from a ServicesBusiness lookup, or from the caller, and every client, company, role and user
 * filter reads UserInfo, so it must be set before those methods run. Some lookups hand an
 * expression to GetAsync, while others load every row of a type and filter in memory. The only
 * write is UpdateUserSettingsAsync, which stamps the record before saving.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class SettingsBusiness : CommonBusiness, ISettingsBusiness
    {
        /// <summary>
        /// Source of ClientRowID, CompanyRowID, RoleID and UserName for every scoped query below.
        /// </summary>
        private User UserInfo { get; set; }

        /// <summary>
        /// Used only by the static factories, which then set _dbOperations and UserInfo through the
        /// object initializer or field access.
        /// </summary>
        private SettingsBusiness() { }

        public SettingsBusiness(IDBOperations dbObj, IUserInformation userInformation)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
        }

        /// <summary>
        /// Awaits a ServicesBusiness user lookup keyed by the user ID and access token in
        /// _authModel, so the returned instance is ready for the scoped queries.
        /// </summary>
        public static async Task<SettingsBusiness> Factory(IDBOperations dbObj)
        {
            SettingsBusiness toReturn = new SettingsBusiness();
            toReturn._dbOperations = dbObj;

            ServicesBusiness services = new ServicesBusiness(dbObj);
            toReturn.UserInfo = await services.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);

            return toReturn;
        }

        public static async Task<SettingsBusiness> Factory(IDBOperations dbObj, User userInfo)
        {
            return new SettingsBusiness()
            {
                UserInfo = userInfo,
                _dbOperations = dbObj
            };
        }

        #region Settings

        /// <summary>
        /// Returns only rows not marked deleted; an empty store yields an empty sequence.
        /// </summary>
        public async Task<IEnumerable<SignatureEmployee>> GetSignatureEmployeeConfiguration()
        {
            IEnumerable<SignatureEmployee> result = await _dbOperations.GetAsync<SignatureEmployee>(s => s.IsDeleted == false);
            return result;
        }

        /// <summary>
        /// The expression is passed to GetAsync rather than applied after loading, unlike the
        /// Func-based helpers.
        /// </summary>
        private async Task<List<ClientModule>> GetClientModulesAsync(System.Linq.Expressions.Expression<Func<ClientModule, bool>> predicate)
        {
            return await _dbOperations.GetAsync<ClientModule>(predicate);
        }

        public async Task<List<ClientModule>> GetClientModulesForClientAsync()
        {
            string clientRowIdString = UserInfo.ClientRowID.ToString();
            // ClientRowID is stored as a string on ClientModule, so the user's value is converted
            // once and compared by its string form.
            return await GetClientModulesAsync(o => o.ClientRowID == clientRowIdString && o.IsDeleted == false);
        }

        /// <summary>
        /// Loads every CompanySetting row, then filters in memory; First throws
        /// InvalidOperationException when no row matches, unlike the FirstOrDefault used by the
        /// other single-record lookups.
        /// </summary>
        private async Task<CompanySetting> GetCompanySettingsAsync(Func<CompanySetting, bool> predicate)
        {
            return (await _dbOperations.GetAsync<CompanySetting>()).Where(predicate).First();
        }

        public async Task<CompanySetting> GetCompanySettingsAsync()
        {
            return await GetCompanySettingsAsync(o =>
                o.ClientRowID == UserInfo.ClientRowID.ToString() &&
                o.CompanyRowID == UserInfo.CompanyRowID.ToString() &&
                o.IsDeleted == false);
        }

        /// <summary>
        /// Loads every row and filters in memory; returns null when nothing matches.
        /// </summary>
        private async Task<CompanyFilter> GetCompanyFiltersAsync(Func<CompanyFilter, bool> predicate)
        {
            return (await _dbOperations.GetAsync<CompanyFilter>()).Where(predicate).FirstOrDefault();
        }

        public async Task<CompanyFilter> GetCompanyFiltersAsync()
        {
            return await GetCompanyFiltersAsync(o =>
                o.ClientRowID == UserInfo.ClientRowID.ToString() &&
                o.CompanyRowID == UserInfo.CompanyRowID.ToString() &&
                o.IsDeleted == false);
        }

        public async Task<IEnumerable<Disclaimer>> GetDisclaimers()
        {
            IEnumerable<Disclaimer> result = await _dbOperations.GetAsync<Disclaimer>();
            return result;
        }
        
        public async Task<Disclaimer> GetActiveDisclaimer(DateTime currentDate)
        {
            IEnumerable<Disclaimer> result = await _dbOperations.GetAsync<Disclaimer>();
            // DisableDate is an exclusive bound: a disclaimer disabled exactly at currentDate is
            // inactive. With several active disclaimers, the first in stored order wins; with
            // none, null is returned.
            return result.FirstOrDefault(d => d.EffectiveDate <= currentDate && (!d.DisableDate.HasValue || d.DisableDate > currentDate));
        }

        public async Task<IEnumerable<Statement>> GetStatements()
        {
            IEnumerable<Statement> result = await _dbOperations.GetAsync<Statement>();
            return result;
        }

        /// <summary>
        /// Keeps statements active at currentDate, then returns the three with the earliest
        /// EffectiveDate; for example, four active statements effective 1, 2, 3 and 4 days ago
        /// yield the ones from 4, 3 and 2 days ago.
        /// </summary>
        public async Task<IEnumerable<Statement>> GetActiveStatements(DateTime currentDate)
        {
            IEnumerable<Statement> result = await _dbOperations.GetAsync<Statement>();
            return result
                .Where(s => s.EffectiveDate <= currentDate && (!s.DisableDate.HasValue || s.DisableDate > currentDate))
                .OrderBy(s => s.EffectiveDate)
                .Take(3)
                .ToList();
        }

        /// <summary>
        /// Returns the first match or null.
        /// </summary>
        private async Task<RoleFilter> GetRoleFiltersAsync(System.Linq.Expressions.Expression<Func<RoleFilter, bool>> predicate)
        {
            return (await _dbOperations.GetAsync(predicate)).FirstOrDefault();
        }

        public async Task<RoleFilter> GetRoleFiltersAsync()
        {
            return await GetRoleFiltersAsync(o => o.RoleID == UserInfo.RoleID && o.IsDeleted == false);
        }
        
        private async Task<RoleSetting> GetRoleSettingsAsync(System.Linq.Expressions.Expression<Func<RoleSetting, bool>> predicate)
        {
            return (await _dbOperations.GetAsync<RoleSetting>(predicate)).FirstOrDefault();
        }

        public async Task<RoleSetting> GetRoleSettingsAsync()
        {
            return await GetRoleSettingsAsync(o => o.RoleID == UserInfo.RoleID && o.IsDeleted == false);
        }

        /// <summary>
        /// Loads every UserSetting row, then filters in memory with the predicate.
        /// </summary>
        private async Task<List<UserSetting>> GetUserSettingsAsync(Func<UserSetting, bool> predicate)
        {
            return (await _dbOperations.GetAsync<UserSetting>()).Where(predicate).ToList();
        }

        public async Task<UserSetting> GetUserSettingsByUser()
        {
            // Never returns null: with no stored row a new UserSetting for the user is returned, so
            // callers cannot tell "no settings" from defaults.
            return (await GetUserSettingsAsync(o => o.UserNo == UserInfo.UserName)).FirstOrDefault() ?? new UserSetting { UserNo = UserInfo.UserName };
        }
        /// <summary>
        /// Saves the passed record itself and returns a one-element list containing it.
        /// </summary>
        public async Task<IEnumerable<UserSetting>> UpdateUserSettingsAsync(UserSetting userSettings)
        {
            List<UserSetting> updatedRecords = new List<UserSetting>();

            // Add or Update Record
            UserSetting currentRecord = await GetUserSettingsByUser();

            // Update User Settings Changes
            userSettings.UpdateDate = DateTime.Now.ToUniversalTime();
            // The record is stamped with the current UTC time and its IsSynced flag is cleared
            // before the save.
            userSettings.IsSynced = false;

            await _dbOperations.SaveAsync<UserSetting>(userSettings, false);
            updatedRecords.Add(userSettings);
            return updatedRecords;
        }

        /// <summary>
        /// Returns all earn codes for the user's role, with no IsDeleted filter.
        /// </summary>
        public async Task<IEnumerable<RoleGridEarnCode>> GetRoleGridEarnCodes()
        {
            return await _dbOperations.GetAsync<RoleGridEarnCode>(ec => ec.RoleId == UserInfo.RoleID);
        }
        #endregion
    }
}
