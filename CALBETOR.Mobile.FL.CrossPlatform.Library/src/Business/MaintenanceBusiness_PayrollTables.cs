/*
 * Returns the shift and trade lookups for the user's company, limited to non-deleted rows, stamped
 * with their recent use order and sorted by number.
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
        /// Shifts are matched to recent keys through shift_no and sorted by shift_no.
        /// </summary>
        public async Task<List<Shifts>> GetShiftsAsync(IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var shiftsList = await _dbOperations.GetAsync<Shifts>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Shifts), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key stamps the next number on the first matching shift, and keys
                // with no match use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var shift in shiftsList)
                    {
                        if (shift.shift_no == recentlyUsedItem)
                        {
                            shift.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return shiftsList.OrderBy(o => o.shift_no).ToList();
        }

        /// <summary>
        /// Trades are matched to recent keys through trade_no and sorted by trade_no.
        /// </summary>
        public async Task<List<Trades>> GetTradesAsync(IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var tradesList = await _dbOperations.GetAsync<Trades>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Trades), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key stamps the next number on the first matching trade, so the
                // orders stay consecutive.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var trade in tradesList)
                    {
                        if (trade.trade_no == recentlyUsedItem)
                        {
                            trade.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return tradesList.OrderBy(o => o.trade_no).ToList();
        }
    }
}
