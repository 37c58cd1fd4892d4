/*
 * Adds JobCostCodeUnitOfMeasureNo to the shared list item model for cost code lists.
 */
using CALBETOR.Mobile.FL.Android.ViewModels.Common;

namespace CALBETOR.Mobile.FL.Android.ViewModels.QuantityComplete
{
    public class CostCodeItemListViewModel : ItemListViewModel
    {
        public string JobCostCodeUnitOfMeasureNo { get; set; }
    }
}
