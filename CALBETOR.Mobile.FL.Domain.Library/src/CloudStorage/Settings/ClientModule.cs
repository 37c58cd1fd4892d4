/*
 * Holds one client's module switches, with one boolean per feature area, stored as a syncable row
 * keyed by a string ClientRowID.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class ClientModule : CloudSyncTable, IBaseTable
    {
        /// <summary>
        /// This key is a string here, while several other settings rows use an int ClientRowID, so
        /// comparing across them needs a conversion.
        /// </summary>
        public string ClientRowID { get; set; }
        public bool Timecard { get; set; }
        public bool ExpenseTracking { get; set; }
        public bool Equipment { get; set; }
        public bool Material { get; set; }
        public bool Notes { get; set; }
        public bool Quantity { get; set; }
        public bool Weather { get; set; }
        public bool Rfc { get; set; }
        public bool Imaging { get; set; }
        public bool Geotagging { get; set; }
        public bool PurchaseOrder { get; set; }
        public bool Mobile2Approval { get; set; }
    }
}
