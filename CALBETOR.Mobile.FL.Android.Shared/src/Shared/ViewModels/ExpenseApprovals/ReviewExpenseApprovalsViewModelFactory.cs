/*
 * Supplies ReviewExpenseApprovalsViewModel instances to Android's ViewModelProvider, handing each
 * one the approvals, expense and sync services given to this factory.
 */
using System;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using Java.Lang;
namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class ReviewExpenseApprovalsViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        IApprovalsService _approvalsService;
        IExpenseService _expenseService;
        ISyncService _syncService;

        public ReviewExpenseApprovalsViewModelFactory(IApprovalsService approvalsService, IExpenseService expenseService, ISyncService syncService)
        {
            _approvalsService = approvalsService;
            _expenseService = expenseService;
            _syncService = syncService;
        }

        /// <summary>
        /// Ignores the requested class and always builds the review view model, so the factory fits
        /// only that type.
        /// </summary>
        public Java.Lang.Object Create(Class p0)
        {
            return new ReviewExpenseApprovalsViewModel(_approvalsService, _expenseService, _syncService);
        }
    }
}
