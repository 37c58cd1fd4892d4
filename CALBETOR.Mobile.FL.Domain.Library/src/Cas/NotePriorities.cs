/*
 * Note priority record laid out like NoteCategories: number, id, description, full description and
 * a nullable recently used position.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class NotePriorities : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string note_priority_no { get; set; }
        public string note_priority_id { get; set; }
        public string description { get; set; }
        public int? RecentlyUsedOrder { get; set; }
        public string note_priority_full_description { get; set; }
    }
}
