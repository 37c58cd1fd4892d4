using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Trade entity
    /// </summary>
    public class Trades : CasSyncTable, IRecentlyUsedItems
    {
        /// <summary>
        /// Trade lookup row. Employees.trade_no and Timecard.TradeNo refer to it.
        /// </summary>
        public int company_no { get; set; }
        public string trade_no { get; set; }
        public string trade_id { get; set; }
        public string description { get; set; }
        public string trade_full_description { get; set; }
        /// <summary>
        /// Null means the trade is not in the recently used list.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }
    }
}
