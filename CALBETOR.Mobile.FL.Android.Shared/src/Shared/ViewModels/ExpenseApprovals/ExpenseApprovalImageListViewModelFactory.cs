/*
 * Builds ExpenseApprovalImageListViewModel instances for Android's ViewModelProvider.
 */
using Android.Arch.Lifecycle;
using Android.Runtime;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using System;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    /// <seealso cref="Java.Lang.Object" />
    /// <seealso cref="Android.Arch.Lifecycle.ViewModelProvider.IFactory" />
    public class ExpenseApprovalImageListViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        IExpenseService _expenseService;

        public ExpenseApprovalImageListViewModelFactory(IExpenseService expenseService)
        {
            _expenseService = expenseService;
        }

        /// <summary>
        /// Ignores the requested class and always returns a new ExpenseApprovalImageListViewModel
        /// sharing the one expense service held here.
        /// </summary>
        public Java.Lang.Object Create(Java.Lang.Class p0)
        {
            return new ExpenseApprovalImageListViewModel(_expenseService);
        }
    }
}
