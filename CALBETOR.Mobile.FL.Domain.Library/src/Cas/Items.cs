/*
 * Inventory item record with a decimal standard_cost, number and id strings for its delivery unit,
 * purchasing unit and unit conversion, a full description and a nullable recently used position.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class Items : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string item_no { get; set; }
        public string item_id { get; set; }
        public string description { get; set; }
        public decimal standard_cost { get; set; }

        public string delivery_unit_no { get; set; }
        public string purchasing_unit_no { get; set; }
        public string unit_conversion_no { get; set; }
        /// <summary>
        /// String is the same type as string; these three ids pair with the three number fields
        /// above.
        /// </summary>
        public String delivery_unit_id { get; set; }
        public String purchasing_unit_id { get; set; }
        public String unit_conversion_id { get; set; }
        public string item_full_description { get; set; }
        public int? RecentlyUsedOrder { get; set; }
    }
}
