/*
 * Returns the user's company's non-deleted warehouses, stamped with RecentlyUsedOrder from the
 * user's recent warehouse numbers and sorted by warehouse_no.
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
        public async Task<List<Warehouses>> GetWarehousesAsync(IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var warehousesList = await _dbOperations.GetAsync<Warehouses>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Warehouses), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Recent keys are taken in order, and each numbers the first warehouse whose
                // warehouse_no matches. Keys with no warehouse use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var warehouse in warehousesList)
                    {
                        if (warehouse.warehouse_no == recentlyUsedItem)
                        {
                            warehouse.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return warehousesList.OrderBy(o => o.warehouse_no).ToList();
        }
    }
}
