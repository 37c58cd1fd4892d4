/*
 * Lists the units of measure that apply to an item for a transaction source, or every company unit
 * when no item is given. Item data builds a LINQ predicate. The predicate is applied in memory to
 * the company's non-deleted units, followed by recent use numbering and sorting by unit_no.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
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
        /// Without an item number, or when the number matches no company item, the predicate stays
        /// true and all units are returned.
        /// </summary>
        public async Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync(string itemNo, AppConfigurationFL.TransactionSource transactionSource, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var filterPredicate = PredicateBuilder.True<UnitsOfMeasure>();
            var filterUnitConversionDetail = PredicateBuilder.True<UnitsOfMeasure>();
            var filterUnitConversionGroup = PredicateBuilder.True<UnitsOfMeasure>();

            if (!string.IsNullOrWhiteSpace(itemNo))
            {
                var itemsCollect = await _dbOperations.GetAsync<Items>(i => i.item_no == itemNo && i.company_no == UserInfo.CompanyNo);
                var item = itemsCollect.FirstOrDefault();

                if (item != null)
                {
                    // An item with no conversion id is limited to one unit: the purchasing unit
                    // for vendor transactions or the delivery unit for warehouse transactions. A
                    // blank unit id, or any other source, adds no restriction.
                    if (string.IsNullOrWhiteSpace(item.unit_conversion_id))
                    {
                        switch (transactionSource)
                        {
                            case AppConfigurationFL.TransactionSource.Vendor:
                                if (!string.IsNullOrWhiteSpace(item.purchasing_unit_id))
                                    filterPredicate = filterPredicate.And(u => u.unit_id == item.purchasing_unit_id);
                                break;
                            case AppConfigurationFL.TransactionSource.Warehouse:
                                if (!string.IsNullOrWhiteSpace(item.delivery_unit_id))
                                    filterPredicate = filterPredicate.And(u => u.unit_id == item.delivery_unit_id);
                                break;
                        }
                    }
                    else
                    {
                        // For a group whose largest unit is U1 and details with units U2 and U3,
                        // units U1, U2 and U3 are kept. When neither table has rows for the
                        // conversion id, the flag stays false and no restriction is added.
                        bool applyConversionFilter = false;
                        var unitConversionGroups = await _dbOperations.GetAsync<UnitConversionGroup>(u => u.unit_conversion_id == item.unit_conversion_id);
                        var unitConversionDetails = await _dbOperations.GetAsync<UnitConversionDetail>(u => u.unit_conversion_id == item.unit_conversion_id);

                        if (unitConversionGroups.Any())
                        {
                            var unitConversionGroupsNos = unitConversionGroups.Select(ucg => ucg.largest_unit_id).ToList();
                            filterUnitConversionGroup = filterUnitConversionGroup.And(u => unitConversionGroupsNos.Contains(u.unit_id));
                            applyConversionFilter = true;
                        }
                        if (unitConversionDetails.Any())
                        {
                            var unitConversionDetailsNos = unitConversionDetails.Select(ucd => ucd.unit_id).ToList();
                            filterUnitConversionDetail = filterUnitConversionDetail.And(u => unitConversionDetailsNos.Contains(u.unit_id));
                            applyConversionFilter = true;
                        }
                        if (applyConversionFilter)
                        {
                            // A unit is allowed when it appears in either set. A set whose table
                            // has no rows stays True, so it is left out of the OR.
                            filterPredicate = filterPredicate.And(!unitConversionGroups.Any() ? filterUnitConversionDetail
                                : !unitConversionDetails.Any() ? filterUnitConversionGroup
                                : filterUnitConversionDetail.Or(filterUnitConversionGroup));
                        }
                    }
                }
            }

            var unitsList = await _dbOperations.GetAsync<UnitsOfMeasure>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            // AsQueryable lets the expression-based predicate be applied to the list that is
            // already loaded.
            unitsList = unitsList.AsQueryable().Where(filterPredicate).ToList();

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(UnitsOfMeasure), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key stamps the next number on the first unit with that unit_no, and
                // keys with no match use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var unit in unitsList)
                    {
                        if (unit.unit_no == recentlyUsedItem)
                        {
                            unit.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return unitsList.OrderBy(o => o.unit_no).ToList();
        }
    }
}
