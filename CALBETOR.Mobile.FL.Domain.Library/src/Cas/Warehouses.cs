using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Warehouse entity
    /// </summary>
    public class Warehouses : CasSyncTable, IRecentlyUsedItems
    {
        /// <summary>
        /// Warehouse lookup row. Material (category "W") refers to it by warehouse_no.
        /// </summary>
        public int company_no { get; set; }
        public string warehouse_no { get; set; }
        public string warehouse_id { get; set; }
        public string description { get; set; }
        public string warehouse_full_description { get; set; }
        /// <summary>
        /// Null means the warehouse is not in the recently used list.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }
    }
}
