/*
 * Returns the note category and note priority lookups for the user's company, each limited to
 * non-deleted rows. RecentlyUsedOrder is stamped from the user's recent items, and each list is
 * sorted by its number.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public partial class MaintenanceBusiness
    {
        /// <summary>
        /// Category numbers are matched against the recent keys stored under the NoteCategories
        /// resource name.
        /// </summary>
        public async Task<List<NoteCategories>> GetNoteCategoriesAsync(IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var noteCategoriesList = await _dbOperations.GetAsync<NoteCategories>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(NoteCategories), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key numbers only the first category with that number, and keys with
                // no match use no number, so the orders stay consecutive.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var noteCategory in noteCategoriesList)
                    {
                        if (noteCategory.note_category_no == recentlyUsedItem)
                        {
                            noteCategory.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return noteCategoriesList.OrderBy(o => o.note_category_no).ToList();
        }

        /// <summary>
        /// Priority numbers are matched against the recent keys stored under the NotePriorities
        /// resource name.
        /// </summary>
        public async Task<List<NotePriorities>> GetNotePrioritiesAsync(IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var notePrioritiesList = await _dbOperations.GetAsync<NotePriorities>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(NotePriorities), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Recent keys are taken in order; each stamps the next number on the first
                // priority with that note_priority_no.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var notepriority in notePrioritiesList)
                    {
                        if (notepriority.note_priority_no == recentlyUsedItem)
                        {
                            notepriority.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return notePrioritiesList.OrderBy(o => o.note_priority_no).ToList();
        }
    }
}
