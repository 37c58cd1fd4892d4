/*
 * Returns the user's company's non-deleted price levels sorted by price_level_no, with no recently
 * used numbering.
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
        public async Task<List<PriceLevels>> GetPriceLevelsAsync()
        {
            var priceLevelsList = await _dbOperations.GetAsync<PriceLevels>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            return priceLevelsList.OrderBy(o => o.price_level_no).ToList();
        }
    }
}
