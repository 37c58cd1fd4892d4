using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Vendor entity
    /// </summary>
    public class Vendors : CasSyncTable, IRecentlyUsedItems
    {
        /// <summary>
        /// Vendor lookup row. Material (category "V") and purchase order headers refer to it by
        /// vendor_no.
        /// </summary>
        public int company_no { get; set; }
        public string vendor_no { get; set; }
        public string vendor_id { get; set; }
        public string vendor_full_description { get; set; }
        /// <summary>
        /// Null means the vendor is not in the recently used list.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }
    }
}
