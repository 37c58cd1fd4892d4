using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Unit of Measure entity
    /// </summary>
    public class UnitsOfMeasure : CasSyncTable, IRecentlyUsedItems
    {
        /// <summary>
        /// Unit lookup row. Items name their delivery and purchasing units by unit_id, and the
        /// unit conversion rows list units by unit_id too.
        /// </summary>
        public int company_no { get; set; }
        public string unit_no { get; set; }
        public string unit_id { get; set; }
        public string description { get; set; }
        public string unit_of_measure_full_description { get; set; }
        /// <summary>
        /// Null means the unit is not in the recently used list.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }
    }
}
