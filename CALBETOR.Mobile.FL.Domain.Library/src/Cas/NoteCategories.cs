/*
 * Note category record found by note_category_no, with id, description, full description and a
 * nullable recently used position that stays null until assigned.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Note Category entity
    /// </summary>
    public class NoteCategories : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string note_category_no { get; set; }
        public string note_category_id { get; set; }
        public string description { get; set; }
        public int? RecentlyUsedOrder { get; set; }
        public string note_category_full_description { get; set; }
    }
}
