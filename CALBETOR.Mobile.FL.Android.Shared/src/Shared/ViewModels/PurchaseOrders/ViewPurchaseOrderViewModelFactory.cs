/*
 * Lets the Android lifecycle framework build ViewPurchaseOrderViewModel. Create ignores the
 * requested class p0 and hands the stored purchase order service to every new instance.
 */
using System;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders
{
    public class ViewPurchaseOrderViewModelFactory : Java.Lang.Object,
        ViewModelProvider.IFactory
    {
        private IPurchaseOrderService _purchaseOrderService;

        public ViewPurchaseOrderViewModelFactory(IPurchaseOrderService purchaseOrderService)
        {
            _purchaseOrderService = purchaseOrderService;
        }

        public Java.Lang.Object Create(Class p0)
        {
            return new ViewPurchaseOrderViewModel(_purchaseOrderService);
        }
    }
}
