/*
 * Provides the item and item price level lookups for the user's company. GetItemsAsync can
 * restrict items to those on a job's inventory material details. It pads the unit numbers, stamps
 * RecentlyUsedOrder and sorts by item_no.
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
        /// With a job number, items are narrowed to those whose item_no appears on a detail row of
        /// a non-deleted material header for that job and company. If the job has no headers, or
        /// those headers have no detail items, every company item is returned.
        /// </summary>
        public async Task<List<Items>> GetItemsAsync(string jobNo = null, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var itemsList = await _dbOperations.GetAsync<Items>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);

            if (!string.IsNullOrWhiteSpace(jobNo))
            {
                var invJobMaterialHeaders = await _dbOperations.GetAsync<InventoryJobMatHeader>(i => i.company_no == UserInfo.CompanyNo && i.job_no == jobNo && i.IsDeleted == false);

                if (invJobMaterialHeaders.Any())
                {
                    var inventoryJobMatNumbers = invJobMaterialHeaders.Select(i => i.inv_job_mat_no);

                    var invJobMaterialDetails = await _dbOperations.GetAsync<InventoryJobMatDetail>(i => i.company_no == UserInfo.CompanyNo && i.job_no == jobNo && i.IsDeleted == false);
                    // Details are fetched for the whole job, then kept only when their
                    // inv_job_mat_no belongs to one of the headers found above.
                    invJobMaterialDetails = invJobMaterialDetails.Where(i => inventoryJobMatNumbers.Contains(i.inv_job_mat_no)).ToList();

                    var itemNumbers = invJobMaterialDetails.Select(i => i.item_no);
                    if (itemNumbers.Any())
                    {
                        itemsList = itemsList.Where(cc => itemNumbers.Contains(cc.item_no)).ToList();
                    }
                }
            }

            if (itemsList.Any())
            {
                foreach (var item in itemsList)
                {
                    // Both unit numbers are passed through ApplyPadding with 5 before the items
                    // are returned.
                    item.delivery_unit_no = FLBusinessHelper.ApplyPadding(item.delivery_unit_no, 5);
                    item.purchasing_unit_no = FLBusinessHelper.ApplyPadding(item.purchasing_unit_no, 5);
                }
            }

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Items), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key numbers the first item with that item_no, and keys with no match
                // use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var item in itemsList)
                    {
                        if (item.item_no == recentlyUsedItem)
                        {
                            item.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return itemsList.OrderBy(o => o.item_no).ToList();
        }

        /// <summary>
        /// Returns the company's non-deleted item price levels sorted by price_level_no, with no
        /// recent numbering.
        /// </summary>
        public async Task<List<ItemPriceLevels>> GetItemPriceLevelsAsync()
        {
            var itemPriceLevelsList = await _dbOperations.GetAsync<ItemPriceLevels>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            return itemPriceLevelsList.OrderBy(o => o.price_level_no).ToList();
        }
    }
}
