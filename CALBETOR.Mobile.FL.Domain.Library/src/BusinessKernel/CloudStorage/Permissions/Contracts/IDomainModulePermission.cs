using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.BusinessKernel.CloudStorage.Permissions.Contracts
{
    /// <summary>
    /// Each check takes the role's settings together with the client's module data, so access
    /// depends on both inputs. Some checks also take company settings, grid earn codes or an app
    /// version. GetClientRoleModuleAccess takes all of these inputs at once, so callers can fetch
    /// every module flag in one call instead of making the checks one by one.
    /// </summary>
    public interface IDomainModulePermission
    {
        /// <summary>
        /// Determines whether this instance has single timecard access.
        /// </summary>
        bool HasSingleTimecardAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has approvals access.
        /// </summary>
        bool HasApprovalsAccess(RoleSetting roleSetting, ClientModule clientModule, CompanySetting companySetting);

        /// <summary>
        /// Determines whether this instance has CICO timecard access.
        /// </summary>
        bool HasCICOTimecardAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has expense tracking access.
        /// </summary>
        bool HasExpenseTrackingAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has CICO geotagging access.
        /// </summary>
        bool HasCICOGeotaggingAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has equipment access.
        /// </summary>
        bool HasEquipmentAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has geotagging report access.
        /// </summary>
        bool HasGeotaggingReportAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has grid timecard access.
        /// </summary>
        bool HasGridTimecardAccess(RoleSetting roleSetting, ClientModule clientModule, IEnumerable<RoleGridEarnCode> defaultGridEarnCodes);

        /// <summary>
        /// Determines whether this instance has imaging access.
        /// </summary>
        bool HasImagingAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has material access.
        /// </summary>
        bool HasMaterialAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has note access.
        /// </summary>
        bool HasNoteAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has quantity access.
        /// </summary>
        bool HasQuantityAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has RFC access.
        /// </summary>
        bool HasRfcAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has weather access.
        /// </summary>
        bool HasWeatherAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has set job location permission.
        /// </summary>
        bool HasSetJobLocationPermission(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has timecard access.
        /// </summary>
        bool HasTimecardAccess(RoleSetting roleSetting, ClientModule clientModule);

        /// <summary>
        /// Determines whether this instance has purchase order access.
        /// </summary>
        bool HasPurchaseOrderAccess(RoleSetting roleSetting, ClientModule clientModule, Version version);

        /// <summary>
        /// Determines whether this instance has purchase order report access.
        /// </summary>
        bool HasPurchaseOrderReportAccess(RoleSetting roleSetting, ClientModule clientModule, Version version);

        /// <summary>
        /// Gets the client role module access.
        /// </summary>
        ClientRoleModuleAccess GetClientRoleModuleAccess(RoleSetting roleSetting, ClientModule clientModule, CompanySetting companySettings, IEnumerable<RoleGridEarnCode> defaultGridEarnCodes, Version version);
    }
}
