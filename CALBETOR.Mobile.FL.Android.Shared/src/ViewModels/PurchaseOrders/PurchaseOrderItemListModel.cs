/*
 * A list row with purchase order fields added. IsValid is set to true by the item detail view
 * model once a unit cost parses.
 */
using CALBETOR.Mobile.FL.Android.ViewModels.Common;

namespace CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders
{
    public class PurchaseOrderItemListModel : ItemListViewModel
    {
        public decimal Quantity { get; set; }
        public string UnitNo { get; set; }
        public decimal? UnitCost { get; set; }
        public string UnitOfMeasureFullDescription { get; set; }
        public bool? IsValid { get; set; }
    }
}
