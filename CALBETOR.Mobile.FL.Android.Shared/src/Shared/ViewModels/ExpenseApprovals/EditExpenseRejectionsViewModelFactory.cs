/*
 * Builds EditExpenseRejectionsViewModel instances for Android's ViewModelProvider, handing each
 * one the expense, maintenance and settings services given to this factory.
 */
using Android.Arch.Lifecycle;
using Android.Runtime;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using System;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    /// <seealso cref="Java.Lang.Object" />
    /// <seealso cref="Android.Arch.Lifecycle.ViewModelProvider.IFactory" />
    public class EditExpenseRejectionsViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        IExpenseService _expenseService;
        IMaintenanceService _maintenanceService;
        ISettingsService _settingService;

        public EditExpenseRejectionsViewModelFactory(IExpenseService expenseService, IMaintenanceService maintenanceService, ISettingsService settingService)
        {
            _expenseService = expenseService;
            _maintenanceService = maintenanceService;
            _settingService = settingService;
        }

        /// <summary>
        /// The requested class is not checked; every call returns a new
        /// EditExpenseRejectionsViewModel, and the provider calls this only when its store has no
        /// instance yet.
        /// </summary>
        public Java.Lang.Object Create(Java.Lang.Class p0)
        {
            return new EditExpenseRejectionsViewModel(_expenseService, _maintenanceService, _settingService);
        }
    }
}
