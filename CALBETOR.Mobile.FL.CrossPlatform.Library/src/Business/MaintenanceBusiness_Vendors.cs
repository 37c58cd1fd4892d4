/*
 * Returns the user's company's non-deleted vendors, stamped with RecentlyUsedOrder from the user's
 * recent vendor numbers and sorted by vendor_no.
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
        public async Task<List<Vendors>> GetVendorsAsync(IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var vendorsList = await _dbOperations.GetAsync<Vendors>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Vendors), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Recent keys are taken in order, and each numbers the first vendor whose
                // vendor_no matches. Keys with no vendor use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var vendor in vendorsList)
                    {
                        if (vendor.vendor_no == recentlyUsedItem)
                        {
                            vendor.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return vendorsList.OrderBy(o => o.vendor_no).ToList();
        }
    }
}
