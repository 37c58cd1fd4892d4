using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Proxy.Contracts;
using CALBETOR.Mobile.FL.Domain.Library.BusinessKernel.CloudStorage.Permissions;
using ClientModuleDomain = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings.ClientModule;
using CompanySettingDomain = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings.CompanySetting;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using RoleGridEarnCodeDomain = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings.RoleGridEarnCode;
using RoleSettingDomain = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings.RoleSetting;
using AuthModel = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.AuthModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Proxy
{
    /// <summary>
    /// Answers feature-access questions for the signed-in user by combining role settings, the
    /// client module and, for some checks, company settings or grid earn codes; the decision rules
    /// themselves live in DomainModulePermission.
    /// </summary>
    public class ModulePermissionProxy : CommonBusiness, IModulePermissionProxy
    {
        #region Private variables
        /// <summary>
        /// Loaded once in Factory from the services layer and kept for the life of the proxy.
        /// </summary>
        private User UserInfo;
        ISettingsBusiness _settingsBusiness;
        IServicesBusiness _servicesBusiness;
        #endregion

        #region Proxy Methods

        /// <summary>
        /// Private constructor to prevent proxy instantiation using new
        /// </summary>
        private ModulePermissionProxy()
        {
            // intentionally left blank
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModulePermissionProxy"/> class.
        /// </summary>
        /// <param name="dbObj">DbObj.</param>
        public static async Task<ModulePermissionProxy> Factory(DBOperations dbObj)
        {
            // The constructor is private, so Factory is the only way to build a proxy; it fills
            // the business objects and user info before returning.
            var proxy = new ModulePermissionProxy();
            proxy._dbOperations = dbObj;

            #region ServicesBusiness Implementation
            proxy._servicesBusiness = new ServicesBusiness(dbObj);
            #endregion

            #region SettingsBusiness Implementation
            // SettingsBusiness is built through its own async factory, so it must be awaited
            // before any permission check can read settings.
            proxy._settingsBusiness = await SettingsBusiness.Factory(dbObj);
            #endregion

            // _authModel is not set in this method; it comes from AppConfigurationCommon.authModel
            // and must be set when Factory runs.
            proxy.UserInfo = await proxy._servicesBusiness.GetUserInfo(proxy._authModel.UserID, proxy._authModel.AccessToken);

            return proxy;
        }

        /// <summary>
        /// Determines whether the current user has permission to access the Manage Reports
        /// screen for for Daily Labor, Single Daily Labor and
        /// RFC. To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has DailyLabor, SingleDailyLabor or Rfc permission otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasTimecardAccess()
        {
            // Every access check reloads the role setting and client module, so a check always
            // reflects the current stored settings rather than values cached on the proxy.
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            // GetRoleSetting and GetClientModule throw CriticalRecordNotFoundException when the
            // record is missing, so a missing setting surfaces as an exception rather than a false
            // answer.
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            return domainModulePermission.HasTimecardAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the current user has CICO Daily Labor permission.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has CICO Daily Labor permission otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasCICOTimecardAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            return domainModulePermission.HasCICOTimecardAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the current user has GRID Daily Labor permission.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has GRID Daily Labor permission otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasGridTimecardAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            // Grid timecards are the only timecard check that also needs the role's grid earn
            // codes; an empty list is passed on, only a null result throws.
            IEnumerable<RoleGridEarnCodeDomain> roleGridEarnCodes = await GetRoleGridEarnCodes();
            return domainModulePermission.HasGridTimecardAccess(roleSetting, clientModule, roleGridEarnCodes);
        }

        /// <summary>
        /// Determines whether this instance has HasSingleTimecardAccess permission.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has HasSingleTimecardAccess the specified user; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasSingleTimecardAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            return domainModulePermission.HasSingleTimecardAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the specified user [has approvals access] otherwise we return <c>false</c>.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified user's role is admin, supervisor or anyother roles that
        /// has the board and/or firmes independent approval set as true; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasApprovalsAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            // Approvals are the only check that also reads company settings, and a missing company
            // setting throws before the decision is made.
            CompanySettingDomain companySetting = await GetCompanySetting();

            return domainModulePermission.HasApprovalsAccess(roleSetting, clientModule, companySetting);
        }

        /// <summary>
        /// Determines whether the specified user [has equipment access] otherwise we return <c>false</c>.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified user's role is admin, supervisor or anyother roles that
        /// has the board and/or firmes independent approval set as true; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasEquipmentAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();

            return domainModulePermission.HasEquipmentAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the specified user [has material access] otherwise we return <c>false</c>.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified user's role is admin, supervisor or anyother roles that
        /// has the board and/or firmes independent approval set as true; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasMaterialAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();

            return domainModulePermission.HasMaterialAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the specified user [has note access] otherwise we return <c>false</c>.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified user's role is admin, supervisor or anyother roles that
        /// has the board and/or firmes independent approval set as true; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasNoteAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();

            return domainModulePermission.HasNoteAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the specified user [has RFC access] otherwise we return <c>false</c>.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified user's role is admin, supervisor or anyother roles that
        /// has the board and/or firmes independent approval set as true; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasRfcAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();

            return domainModulePermission.HasRfcAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the specified user [has Quantity access] otherwise we return <c>false</c>.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified user's role is admin, supervisor or anyother roles that
        /// has the board and/or firmes independent approval set as true; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasQuantityAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();

            return domainModulePermission.HasQuantityAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the current user has access to the image module.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has imaging access otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasImagingAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            return domainModulePermission.HasImagingAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the user has weather group access permission.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles and the client's plugin setup. After getting
        /// the client plugin and client module, we then remove 
        /// the available features if the user does not match the required role, 
        /// see comments in the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the user has weather group access permission; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasWeatherAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();

            return domainModulePermission.HasWeatherAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether the daily log is enabled.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the daily log enabled; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasDailyLogAccess()
        {
            // Daily log and submitted time read only the role setting, so the client module is not
            // consulted and its absence does not block these two checks.
            RoleSetting roleSetting = await GetRoleSetting();
            return roleSetting.IsDailyLogEnabled;
        }

        /// <summary>
        /// Determines whether the submitted time option in the hamburger menu should be enabled or not.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has submitted time access; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasSubmittedTimeAccess()
        {
            RoleSetting roleSetting = await GetRoleSetting();

            return roleSetting.IsSubmitedTimeEnabled;
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Gets the company setting.
        /// </summary>
        /// <returns>The company setting.</returns>
        async Task<CompanySetting> GetCompanySetting()
        {
            // A null company setting is treated as a critical missing record rather than as no
            // permission.
            CompanySetting result = await this._settingsBusiness.GetCompanySettingsAsync();

            if (result == null)
                throw new CriticalRecordNotFoundException("CompanySetting not found.");

            return result;
        }

        /// <summary>
        /// Gets the client module.
        /// </summary>
        /// <returns>The client module.</returns>
        async Task<ClientModule> GetClientModule()
        {
            // Only the first client module returned is used; if several exist the rest are
            // ignored, and an empty list throws like a null record.
            IEnumerable<ClientModule> clientModulePlugins = await this._settingsBusiness.GetClientModulesForClientAsync();
            ClientModule result = clientModulePlugins.FirstOrDefault();

            if (result == null)
                throw new CriticalRecordNotFoundException("ClientModule not found.");

            return result;
        }

        /// <summary>
        /// Gets the role setting.
        /// </summary>
        /// <returns>The role setting.</returns>
        async Task<RoleSetting> GetRoleSetting()
        {
            RoleSetting roleSetting = await this._settingsBusiness.GetRoleSettingsAsync();

            if (roleSetting == null)
                throw new CriticalRecordNotFoundException("RoleSetting not found.");

            return roleSetting;
        }

        /// <summary>
        /// Gets the role grid earn codes.
        /// </summary>
        /// <returns>The role grid earn codes.</returns>
        async Task<IEnumerable<RoleGridEarnCode>> GetRoleGridEarnCodes()
        {
            // The null check separates a failed lookup, which throws, from an empty set of earn
            // codes, which is returned as is.
            IEnumerable<RoleGridEarnCode> roleGridEarnCodes = await this._settingsBusiness.GetRoleGridEarnCodes();

            if (roleGridEarnCodes == null)
                throw new CriticalRecordNotFoundException("RoleGridEarnCode not found.");

            return roleGridEarnCodes;
        }
        #endregion

        #region CICO
        /// <summary>
        /// Determines whether the current user has CICO GEOTAGGING permission.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has CICO GEOTAGGING permission otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasCICOGeotaggingAccess()
        {
            // Geotagging permissions follow the same role-setting and client-module lookup as the
            // other checks, so they throw under the same missing-record conditions.
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            return domainModulePermission.HasCICOGeotaggingAccess(roleSetting, clientModule);
        }

        /// <summary>
        /// Determines whether this instance has HasGeotaggingReportAccess permission.
        /// To do this we need to check for the client's member modules setting
        /// depending on the user's roles. After getting the client module, we then remove 
        /// the available features if the user does not match the required role, see comments
        /// on the DomainModulePermission class for more details.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has HasGeotaggingReportAccess permission otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> HasGeotaggingReportAccess()
        {
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            return domainModulePermission.HasGeotaggingReportAccess(roleSetting, clientModule);
        }

        #endregion

        /// <summary>
        /// Has User the permission to Manage the job location?
        /// </summary>
        /// <returns></returns>
        public async Task<bool> HasSetJobLocationPermission()
        {
            // Job location permission uses the same two settings; any missing record throws
            // instead of returning false.
            DomainModulePermission domainModulePermission = new DomainModulePermission();
            RoleSettingDomain roleSetting = await GetRoleSetting();
            ClientModuleDomain clientModule = await GetClientModule();
            return domainModulePermission.HasSetJobLocationPermission(roleSetting, clientModule);
        }
    }
}
