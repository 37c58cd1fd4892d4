/*
 * Per-item price level entry holding base_col, operation and a decimal amount, the same three
 * fields PriceLevels carries without an item_no.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class ItemPriceLevels : CasSyncTable
    {
        public int company_no { get; set; }
        public string item_no { get; set; }
        public string price_level_no { get; set; }
        public string base_col { get; set; }
        public string operation { get; set; }
        public decimal amount { get; set; }
    }
}
