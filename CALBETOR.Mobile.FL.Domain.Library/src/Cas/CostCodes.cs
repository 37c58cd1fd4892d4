/*
 * Cost code record within a company, found by cost_code_no, with its id, description, full
 * description and a unit_of_measure string.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Cost Code entity
    /// </summary>
    public class CostCodes : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string cost_code_no { get; set; }
        public string cost_code_id { get; set; }
        public string description { get; set; }
        public string unit_of_measure { get; set; }
        public string cost_code_full_description { get; set; }
        /// <summary>
        /// Nullable, so a cost code that was never given a recently used position keeps null here.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }
    }
}
