/*
 * Phase record with no job field, unlike JobPhases, holding number, id, description, full
 * description and a nullable recently used position.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a job phase entity
    /// </summary>
    public class Phases : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string phase_no { get; set; }
        public string description { get; set; }
        public string company_id { get; set; }
        public string phase_id { get; set; }
        public string phase_full_description { get; set; }
        public int? RecentlyUsedOrder { get; set; }
    }
}
