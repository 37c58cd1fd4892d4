/*
 * Factory that Android's ViewModelProvider calls to build the add-purchase-order view model. Each
 * Create call returns a new AddPurchaseOrderViewModel wired to the three services passed to the
 * factory's constructor. The requested class is ignored, so this type comes back whatever is asked
 * for.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using System;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders
{
    public class AddPurchaseOrderViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        #region Private Variables

        private IPurchaseOrderService _purchaseOrderService;

        private ISettingsService _settingsService;

        private IMaintenanceService _maintenanceService;

        #endregion

        #region Constructor

        public AddPurchaseOrderViewModelFactory(IPurchaseOrderService purchaseOrderService, ISettingsService settingsService, IMaintenanceService maintenanceService)
        {
            _purchaseOrderService = purchaseOrderService;
            _settingsService = settingsService;
            _maintenanceService = maintenanceService;
        }
        #endregion


        /// <summary>
        /// Every view model built here shares the same service instances.
        /// </summary>
        public Java.Lang.Object Create(Java.Lang.Class p0)
        {
            return new AddPurchaseOrderViewModel(_purchaseOrderService, _settingsService, _maintenanceService);
        }
    }
}
