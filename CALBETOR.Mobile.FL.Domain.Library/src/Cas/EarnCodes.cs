/*
 * Earn code record found by earn_type_no, with an earn_type_flag string; Employees carries a
 * property of the same name alongside its own earn_type_no.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class EarnCodes : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string earn_type_no { get; set; }
        public string earn_type_id { get; set; }
        public string earn_type_flag { get; set; }
        public string description { get; set; }
        public string earn_code_full_description { get; set; }
        public int? RecentlyUsedOrder { get; set; }
    }
}
