/*
 * Supplies the Android ViewModelProvider with AddExpenseViewModel instances built from the three
 * services given to its constructor.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class AddExpenseViewModelFactory : Object, ViewModelProvider.IFactory
    {
        private IExpenseService _expenseService;
        private IMaintenanceService _maintenanceService;
        private ISettingsService _settingsService;

        public AddExpenseViewModelFactory(IExpenseService expenseService, IMaintenanceService maintenanceService,
            ISettingsService settingsService)
        {
            _expenseService = expenseService;
            _maintenanceService = maintenanceService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Ignores the requested class and always builds an AddExpenseViewModel; every instance it
        /// creates shares the same service objects.
        /// </summary>
        public Object Create(Class p0)
        {
            return new AddExpenseViewModel(_expenseService, _maintenanceService, _settingsService);
        }
    }
}
