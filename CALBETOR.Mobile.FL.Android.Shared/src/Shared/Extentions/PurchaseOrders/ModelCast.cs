/*
 * Maps an ItemListViewModel onto a new PurchaseOrderItemListModel, copying Description into both
 * Description and FullDescription.
 */
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;

namespace CALBETOR.Mobile.FL.Android.Shared.Extentions.PurchaseOrders
{
    public static class ModelCast
    {
        public static PurchaseOrderItemListModel CastToPurchaseOrderItemListModel(this ItemListViewModel listModel)
        {
            // listModel must not be null, because IsSelected and IsEnabled are read without the ?.
            // operator.
            return new PurchaseOrderItemListModel
            {
                Id = listModel?.Id,
                No = listModel?.No,
                Description = listModel?.Description,
                FullDescription = listModel?.Description,
                IsSelected = listModel.IsSelected,
                IsEnabled = listModel.IsEnabled,
            };
        }
    }
}
