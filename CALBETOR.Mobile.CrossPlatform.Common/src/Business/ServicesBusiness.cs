/*
 * Builds the current user's profile from locally stored company-user, client, company, user and
 * role rows, and caches it. GetUserInfo rebuilds the profile only when the cache is empty or the
 * user ID or token differs from the last call. It then publishes the result to
 * AppConfigurationCommon.userInfo. GetCompanyUsersAsync joins the tables in memory by taking the
 * first matching row of each, and GetCompanyUsersByUserIdAsync returns that single merged record.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Version = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    public class ServicesBusiness : CommonBusiness, IServicesBusiness
    {
        /// <summary>
        /// These fields are static, so the cached profile and the last user ID and token are shared
        /// by every instance.
        /// </summary>
        static User _userInfo;
        static string _token;
        static string _userId;
        public ServicesBusiness(IDBOperations dbOperations)
        {
            _dbOperations = dbOperations;
            // Each new instance reloads the cache from the global profile, replacing whatever an
            // earlier instance cached.
            _userInfo = AppConfigurationCommon.userInfo;
        }

        public async Task<User> GetUserInfo(string userId, string token)
        {
            // Rebuilds when nothing is cached or when the caller's user ID or token has changed;
            // otherwise the cached profile is returned unchanged.
            if (_userInfo == null || userId != _userId || token != _token)
            {
                _userInfo = null;
                // A user ID that does not parse leaves userIdInt at 0, so the lookup runs for ID
                // 0; a null userId throws on Trim.
                int.TryParse(userId.Trim(), out int userIdInt);
                var companyUsers = await GetCompanyUsersByUserIdAsync(userIdInt);            
                var versions = await _dbOperations.GetAsync<Version>(null);
                // Only the first stored Version row supplies VersionNo, which stays null when
                // there are none.
                var version = versions.FirstOrDefault();

                if (companyUsers != null)
                {
                    // CompanyNo is 0 when DatabaseCompanyNo is null or blank, otherwise its parsed
                    // integer; for example, "12" gives 12.
                    _userInfo = new User
                    {
                        UserID = userId,
                        CompanyNo = companyUsers.DatabaseCompanyNo != null ? (companyUsers.DatabaseCompanyNo.Trim() != "" ? int.Parse(companyUsers.DatabaseCompanyNo) : 0) : 0,
                        ClientRowID = companyUsers.ClientRowID,
                        CompanyRowID = companyUsers.CompanyRowID,
                        TechnicianNo = companyUsers.TechnicianNo,
                        EmployeeNo = companyUsers.EmployeeNo,
                        ClientID = companyUsers.ClientID,
                        UserName = companyUsers.UserName,
                        RoleID = companyUsers.RoleID,
                        DatabaseUser = companyUsers.DatabaseUser,
                        VersionNo = version?.VersionNo
                    };
                }
                else
                {
                    // When no company user is returned, the profile gets -1 row IDs and empty
                    // strings.
                    _userInfo = new User
                    {
                        UserID = userId,
                        CompanyNo = -1,
                        ClientRowID = -1,
                        CompanyRowID = -1,
                        TechnicianNo = "",
                        EmployeeNo = "",
                        ClientID = "",
                        UserName = "",
                        RoleID = -1,
                        VersionNo = null
                    };
                }
            }

            // The pair is stored even when the cache was reused, so the next call compares against
            // it.
            _userId = userId;
            _token = token;

            AppConfigurationCommon.userInfo = _userInfo;

            return _userInfo;
        }

        /// <summary>
        /// Each table is filtered to non-deleted rows, and the first row matching the keys gathered
        /// so far fills the merged record. The company-user loop must run first, because the client
        /// and company loops match on the row IDs it copies. A table with no match leaves its
        /// fields at their defaults.
        /// </summary>
        private async Task<List<CompanyUsers>> GetCompanyUsersAsync(int UserId)
        {
            var company_users_data = await _dbOperations.GetAsync<CompanyUsers>(o => o.UserID == UserId && o.IsDeleted == false);
            var clients_data = await _dbOperations.GetAsync<Clients>(o => o.IsDeleted == false);
            var companies_data = await _dbOperations.GetAsync<Companies>(o => o.IsDeleted == false);
            var users_data = (await _dbOperations.GetAsync<Users>(o => o.IsDeleted == false)).Where(o => o.UserID == UserId);
            var user_roles_data = await _dbOperations.GetAsync<UserRoles>(o => o.UserID == UserId && o.ProductID == (int)AppConfigurationCommon.productType && o.IsDeleted == false);

            CompanyUsers company_user = new CompanyUsers();

            foreach (var m in company_users_data)
            {
                if (m.UserID == UserId)
                {
                    company_user.ID = m.ID;
                    company_user.UserID = m.UserID;
                    company_user.CompanyRowID = m.CompanyRowID;
                    company_user.ClientRowID = m.ClientRowID;
                    break;
                }
            }

            foreach (var o in clients_data)
            {
                if (o.ClientRowID == company_user.ClientRowID)
                {
                    company_user.ClientID = o.ClientID;
                    break;
                }
            }

            foreach (var m in companies_data)
            {
                if (m.CompanyRowID == company_user.CompanyRowID && m.ClientRowID == company_user.ClientRowID)
                {
                    company_user.DatabaseCompanyNo = m.DatabaseCompanyNo;
                    company_user.DatabaseUser = m.DatabaseUser;
                    break;
                }
            }

            foreach (var u in users_data)
            {
                if (u.UserID == UserId)
                {
                    company_user.UserName = u.UserName;
                    company_user.TechnicianNo = u.TechnicianNo;
                    company_user.EmployeeNo = u.EmployeeNo;
                    break;
                }
            }

            foreach (var r in user_roles_data)
            {
                if (r.UserID == UserId && r.ProductID == (int)AppConfigurationCommon.productType)
                {
                    company_user.RoleID = r.RoleID;
                    break;
                }
            }


            // The list always holds one element, even when nothing matched, so callers get a
            // record with default fields rather than null.
            return new List<CompanyUsers> { company_user };
        }

        /// <summary>
        /// Returns the single merged record built by GetCompanyUsersAsync.
        /// </summary>
        public async Task<CompanyUsers> GetCompanyUsersByUserIdAsync(int UserId)
        {
            var results = await GetCompanyUsersAsync(UserId);
            return results.FirstOrDefault();
        }
    }
}
