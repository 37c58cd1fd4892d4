/*
 * Provides the equipment lookup for the user's company and a fixed list of unit types.
 * GetEquipmentAsync loads non-deleted rows with a predicate query and narrows them in memory by
 * the role's equipment filter. It then stamps RecentlyUsedOrder on matching equipment numbers and
 * returns the rows sorted by equipment_no.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public partial class MaintenanceBusiness
    {
        /// <summary>
        /// Filtering runs only when it is requested and rows exist. With no role filter or with
        /// IncludeAll, every row is kept. IncludeAllExcept drops listed equipment and IncludeOnly
        /// keeps only listed equipment, both compared on the trimmed equipment_no.
        /// </summary>
        public async Task<List<CasEquipment>> GetEquipmentAsync(bool filtered = true, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var equipmentList = await _dbOperations.GetAsync<CasEquipment>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            if (filtered && equipmentList.Count > 0)
            {
                var roleFilters = await _settingsBusiness.GetRoleFiltersAsync();

                if (roleFilters != null && roleFilters.EqFilterMethod != (byte)AppConfigurationFL.FilterMethod.IncludeAll)
                {
                    var filterListArray = UtilityService.ParseStringifiedArray(roleFilters.EqFilterList);

                    // An empty list under IncludeAllExcept excludes nothing.
                    if (filterListArray.Count() > 0)
                    {

                        if (roleFilters.EqFilterMethod == (byte)AppConfigurationFL.FilterMethod.IncludeAllExcept)
                        {
                            //Method 1 -- Show equipment that is NOT listed in the list.
                            equipmentList = equipmentList.Where(eq => filterListArray.Contains(eq.equipment_no.Trim()) == false)?.ToList();
                        }
                        else if (roleFilters.EqFilterMethod == (byte)AppConfigurationFL.FilterMethod.IncludeOnly)
                        {
                            //Method 2 -- Show ONLY equipment that is listed in the list
                            equipmentList = equipmentList.Where(eq => filterListArray.Contains(eq.equipment_no.Trim()))?.ToList();
                        }
                    }
                    else if (roleFilters.EqFilterMethod == (byte)AppConfigurationFL.FilterMethod.IncludeOnly)
                    {
                        // An IncludeOnly filter with an empty list returns at once, without recent
                        // numbering.
                        return new List<CasEquipment>();
                    }
                }
            }

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(CasEquipment), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key stamps the next number on the first equipment with that number,
                // and keys with no match use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var equipment in equipmentList)
                    {
                        if (equipment.equipment_no == recentlyUsedItem)
                        {
                            equipment.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return equipmentList.OrderBy(o => o.equipment_no).ToList();
        }

        /// <summary>
        /// Builds a new list of the six fixed unit types on each call, with IDs 1 to 6 and
        /// one-letter values such as H for Hours and X for Down.
        /// </summary>
        public List<DomainModel.UnitType> GetUnitTypes()
        {
            return new List<DomainModel.UnitType>
            {
                new DomainModel.UnitType { UnitTypeID = 1, UnitTypeDescription = "Hours", Value = "H" },
                new DomainModel.UnitType { UnitTypeID = 2, UnitTypeDescription = "Days", Value = "D" },
                new DomainModel.UnitType { UnitTypeID = 3, UnitTypeDescription = "Weeks", Value = "W" },
                new DomainModel.UnitType { UnitTypeID = 4, UnitTypeDescription = "Months", Value = "M" },
                new DomainModel.UnitType { UnitTypeID = 5, UnitTypeDescription = "Idle", Value = "I" },
                new DomainModel.UnitType { UnitTypeID = 6, UnitTypeDescription = "Down", Value = "X" }
            };
        }
    }
}
