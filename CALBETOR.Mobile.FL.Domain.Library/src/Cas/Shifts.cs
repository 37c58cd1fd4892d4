/*
 * Shift record within a company, found by shift_no, with id, description, full description and a
 * nullable recently used position; Employees and PendingTimecards carry shift fields of their own.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Shift entity
    /// </summary>
    public class Shifts : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string shift_no { get; set; }
        public string shift_id { get; set; }
        public string description { get; set; }
        public string shift_full_description { get; set; }
        public int? RecentlyUsedOrder { get; set; }
    }
}
