/*
 * Price level definition with base_col, operation, a decimal amount and a description;
 * ItemPriceLevels repeats the first three per item.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PriceLevels : CasSyncTable
    {
        public int company_no { get; set; }
        public string price_level_no { get; set; }
        public string base_col { get; set; }
        public string operation { get; set; }
        public decimal amount { get; set; }
        public string description { get; set; }
    }
}
