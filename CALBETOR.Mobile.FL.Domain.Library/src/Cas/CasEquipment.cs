/*
 * Equipment record kept as a CasSyncTable, with number, id, description and full description
 * strings beside a nullable RecentlyUsedOrder that stays null until something assigns it a
 * position.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents an Equipment entity
    /// </summary>
    public class CasEquipment : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string equipment_no { get; set; }
        public string equipment_id { get; set; }
        public string description { get; set; }
        public int? RecentlyUsedOrder { get; set; }
        public string equipment_full_description { get; set; }
    }
}
