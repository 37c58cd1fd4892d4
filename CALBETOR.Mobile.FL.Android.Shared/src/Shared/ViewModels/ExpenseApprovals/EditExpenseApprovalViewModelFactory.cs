/*
 * Creates EditExpenseApprovalViewModel instances for the Android ViewModelProvider and hands each
 * one the four services this factory received in its constructor. Create ignores the requested
 * class, so the factory only suits requests for this view model.
 */
using System;
using Android.OS;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class EditExpenseApprovalViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        IExpenseService _expenseService;
        IApprovalsService _approvalsService;
        IMaintenanceService _maintenanceService;
        ISettingsService _settingService;
        public EditExpenseApprovalViewModelFactory(IExpenseService expenseService, IApprovalsService approvalsService,
            IMaintenanceService maintenanceService, ISettingsService settingService)
        {
            _expenseService = expenseService;
            _approvalsService = approvalsService;
            _maintenanceService = maintenanceService;
            _settingService = settingService;
        }

        /// <summary>
        /// The p0 argument is unused. Each call builds a new instance, and all instances share the
        /// same service objects.
        /// </summary>
        public Java.Lang.Object Create(Java.Lang.Class p0)
        {
            return new EditExpenseApprovalViewModel(_expenseService, _approvalsService, _maintenanceService, _settingService);
        }        
    }
}
