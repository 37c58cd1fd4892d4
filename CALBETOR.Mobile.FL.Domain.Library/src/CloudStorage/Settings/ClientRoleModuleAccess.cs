/*
 * Holds a plain set of access flags, one per feature, with no sync base class or interfaces, so it
 * is not a stored table row itself.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class ClientRoleModuleAccess
    {
        public bool HasApprovalsAccess { get; set; }
        public bool HasCICOGeotaggingAccess { get; set; }
        public bool HasCICOTimecardAccess { get; set; }
        public bool HasEquipmentAccess { get; set; }
        public bool HasGeotaggingReportAccess { get; set; }
        public bool HasGridTimecardAccess { get; set; }
        public bool HasImagingAccess { get; set; }
        public bool HasMaterialAccess { get; set; }
        public bool HasNoteAccess { get; set; }
        public bool HasQuantityAccess { get; set; }
        public bool HasRfcAccess { get; set; }
        /// <summary>
        /// This is a permission to set a job location, not access to a module area like the flags
        /// around it.
        /// </summary>
        public bool HasSetJobLocationPermission { get; set; }
        public bool HasSingleTimecardAccess { get; set; }
        public bool HasTimecardAccess { get; set; }
        public bool HasExpenseTrackingAccess { get; set; }
        /// <summary>
        /// Expense tracking and its report are separate flags, so either can be granted alone.
        /// </summary>
        public bool HasExpenseTrackingReportAccess { get; set; }
        public bool HasWeatherAccess { get; set; }
        public bool HasDailyLogAccess { get; set; }
        public bool HasSubmittedTimeAccess { get; set; }

        /// <summary>
        /// Purchase order access and purchase order report access are also separate flags, so a
        /// role can hold one without the other.
        /// </summary>
        public bool HasPurchaseOrderAccess { get; set; }
        public bool HasPurchaseOrderReportAccess { get; set; }
    }
}
