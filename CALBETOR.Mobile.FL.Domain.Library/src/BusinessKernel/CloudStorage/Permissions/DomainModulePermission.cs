/*
 * Turns a role's settings, the client's licensed modules, the company settings, the default grid
 * earn codes and a version record into yes or no answers about which mobile features are open.
 * Each check is a short-circuit AND of flags and null tests on its arguments. The timecard
 * variants build on HasTimecardAccess, and CICO geotagging builds on HasCICOTimecardAccess.
 * GetClientRoleModuleAccess runs all the checks to fill one ClientRoleModuleAccess snapshot.
 * Nothing is stored between calls, so each result depends only on the arguments passed in.
 */
using System.Collections.Generic;
using System.Linq;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.BusinessKernel.CloudStorage.Permissions.Contracts;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Domain.Library.BusinessKernel.CloudStorage.Permissions
{
    /// <summary>
    /// The access rules behind the module permission checks: a feature is open when the client has
    /// its module and the user's role has it enabled. The timecard kinds also need timecard access,
    /// grid timecards need the role's grid earn codes, approvals need time card approval switched on
    /// in the company settings, and purchase orders need the accounting system's version row.
    /// </summary>
    public class DomainModulePermission : IDomainModulePermission
    {
        /// <summary>
        /// This is the base of the timecard checks: both the client's Timecard module and the
        /// role's IsTimecardEnabled must be true. When Timecard is false, the role flag is never
        /// read, and the single, CICO, grid and CICO geotagging checks all return false whatever
        /// their own flags say.
        /// </summary>
        public bool HasTimecardAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Timecard && roleSetting.IsTimecardEnabled;
        }

        public bool HasSingleTimecardAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return HasTimecardAccess(roleSetting, clientModule) && roleSetting.IsSingleTCEnabled;
        }

        public bool HasCICOTimecardAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return HasTimecardAccess(roleSetting, clientModule) && roleSetting.IsCICOEnabled;
        }

        /// <summary>
        /// Four conditions are tested in order: timecard access, the role's IsGridEnabled, a
        /// non-null sequence and at least one element. The null test comes before Any, so a null
        /// sequence gives false instead of an exception. Example: with timecard access and grids
        /// both on, an empty list still gives false.
        /// </summary>
        public bool HasGridTimecardAccess(RoleSetting roleSetting, ClientModule clientModule, IEnumerable<RoleGridEarnCode> defaultGridEarnCodes)
        {
            return HasTimecardAccess(roleSetting, clientModule) && roleSetting.IsGridEnabled
                && defaultGridEarnCodes != null && defaultGridEarnCodes.Any();
        }

        /// <summary>
        /// The roleSetting argument is never read, so every role in a company with the
        /// Mobile2Approval module and IsTCApprovalEnabled set gets the same answer.
        /// </summary>
        public bool HasApprovalsAccess(RoleSetting roleSetting, ClientModule clientModule, CompanySetting companySetting)
        {
            return clientModule.Mobile2Approval && companySetting.IsTCApprovalEnabled;
        }

        public bool HasExpenseTrackingAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.ExpenseTracking && roleSetting.IsExpenseTrackingEnabled;
        }

        public bool HasCICOGeotaggingAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            // Five flags must all be true: the client's Timecard and Geotagging modules and the
            // role's IsTimecardEnabled, IsCICOEnabled and IsCICOGeotaggingEnabled. The geotagging
            // report and set-job-location checks below need only the Geotagging module plus their
            // own role flag.
            return HasCICOTimecardAccess(roleSetting, clientModule) && clientModule.Geotagging && roleSetting.IsCICOGeotaggingEnabled;
        }

        public bool HasGeotaggingReportAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Geotagging && roleSetting.IsGeotaggingReportEnabled;
        }

        public bool HasSetJobLocationPermission(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Geotagging && roleSetting.IsSetJobLocationEnabled;
        }

        public bool HasEquipmentAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Equipment && roleSetting.IsEquipmentEnabled;
        }

        public bool HasImagingAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            // Imaging access is gated by the role's IsJobFilesEnabled flag.
            return clientModule.Imaging && roleSetting.IsJobFilesEnabled;
        }

        public bool HasMaterialAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Material && roleSetting.IsMaterialEnabled;
        }

        public bool HasNoteAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Notes && roleSetting.IsJobNoteEnabled;
        }

        public bool HasQuantityAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Quantity && roleSetting.IsQuantityEnabled;
        }

        public bool HasRfcAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Rfc && roleSetting.IsRFCEnabled;
        }

        public bool HasWeatherAccess(RoleSetting roleSetting, ClientModule clientModule)
        {
            return clientModule.Weather && roleSetting.IsWeatherEnabled;
        }

        public bool HasPurchaseOrderAccess(RoleSetting roleSetting, ClientModule clientModule, Version version)
        {
            // The version test comes first, so a null version returns false without reading either
            // settings object. The report check below repeats this test but uses IsPOReportEnabled
            // in place of IsPurchaseOrderEnabled.
            return version != null && clientModule.PurchaseOrder && roleSetting.IsPurchaseOrderEnabled;
        }

        public bool HasPurchaseOrderReportAccess(RoleSetting roleSetting, ClientModule clientModule, Version version)
        {
            return version != null && clientModule.PurchaseOrder && roleSetting.IsPOReportEnabled;
        }

        /// <summary>
        /// Most flags come from the checks above called with the same arguments, so they match
        /// those methods. Three flags are worked out inline. The expense report flag needs the
        /// ExpenseTracking module and IsExpenseTrackingReportEnabled. The daily log and submitted
        /// time flags read role flags only, so they can be true even when the client lacks every
        /// module. The initializers do not depend on one another, so their order does not matter.
        /// </summary>
        public ClientRoleModuleAccess GetClientRoleModuleAccess(RoleSetting roleSetting, ClientModule clientModule, CompanySetting companySettings, IEnumerable<RoleGridEarnCode> defaultGridEarnCodes, Version version)
        {
            return new ClientRoleModuleAccess
            {
                HasApprovalsAccess = HasApprovalsAccess(roleSetting, clientModule, companySettings),
                HasCICOGeotaggingAccess = HasCICOGeotaggingAccess(roleSetting, clientModule),
                HasCICOTimecardAccess = HasCICOTimecardAccess(roleSetting, clientModule),
                HasEquipmentAccess = HasEquipmentAccess(roleSetting, clientModule),
                HasGeotaggingReportAccess = HasGeotaggingReportAccess(roleSetting, clientModule),
                HasGridTimecardAccess = HasGridTimecardAccess(roleSetting, clientModule, defaultGridEarnCodes),
                HasImagingAccess = HasImagingAccess(roleSetting, clientModule),
                HasMaterialAccess = HasMaterialAccess(roleSetting, clientModule),
                HasNoteAccess = HasNoteAccess(roleSetting, clientModule),
                HasQuantityAccess = HasQuantityAccess(roleSetting, clientModule),
                HasRfcAccess = HasRfcAccess(roleSetting, clientModule),
                HasSetJobLocationPermission = HasSetJobLocationPermission(roleSetting, clientModule),
                HasSingleTimecardAccess = HasSingleTimecardAccess(roleSetting, clientModule),
                HasTimecardAccess = HasTimecardAccess(roleSetting, clientModule),
                HasExpenseTrackingAccess = HasExpenseTrackingAccess(roleSetting, clientModule),
                HasExpenseTrackingReportAccess = clientModule.ExpenseTracking && roleSetting.IsExpenseTrackingReportEnabled,
                HasWeatherAccess = HasWeatherAccess(roleSetting, clientModule),
                HasDailyLogAccess = roleSetting.IsDailyLogEnabled,
                HasSubmittedTimeAccess = roleSetting.IsSubmitedTimeEnabled,
                HasPurchaseOrderAccess = HasPurchaseOrderAccess(roleSetting, clientModule, version),
                HasPurchaseOrderReportAccess = HasPurchaseOrderReportAccess(roleSetting, clientModule, version)
            };
        }
    }
}
