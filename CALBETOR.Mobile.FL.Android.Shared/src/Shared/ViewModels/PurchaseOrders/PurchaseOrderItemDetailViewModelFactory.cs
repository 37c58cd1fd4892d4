/*
 * Supplies the Android lifecycle framework with a way to build PurchaseOrderItemDetailViewModel
 * instances. The constructor stores three services, and Create passes those same references to
 * every view model it builds.
 */
using System;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders
{
    public class PurchaseOrderItemDetailViewModelFactory : Java.Lang.Object, 
        ViewModelProvider.IFactory
    {
        private IPurchaseOrderService _purchaseOrderService;
        private IMaintenanceService _maintenanceService;
        private ISettingsService _settingsService;

        public PurchaseOrderItemDetailViewModelFactory(IPurchaseOrderService purchaseOrderService, IMaintenanceService maintenanceService, ISettingsService settingsService)
        {
            _purchaseOrderService = purchaseOrderService;
            _maintenanceService = maintenanceService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// The requested class p0 is ignored, so this factory returns a new
        /// PurchaseOrderItemDetailViewModel whatever type is asked for.
        /// </summary>
        public Java.Lang.Object Create(Class p0)
        {
            return new PurchaseOrderItemDetailViewModel(_purchaseOrderService, _maintenanceService, _settingsService);
        }
    }
}
