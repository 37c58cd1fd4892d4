/*
 * Supplies ViewExpenseApprovalsViewModel instances to ViewModelProvider from the expense and
 * approvals services given here.
 */
using System;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using Java.Lang;
namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class ViewExpenseApprovalsViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        IApprovalsService _approvalsService;
        IExpenseService _expenseService;

        public ViewExpenseApprovalsViewModelFactory(IExpenseService expenseService, IApprovalsService approvalsService)
        {
            _expenseService = expenseService;
            _approvalsService = approvalsService;
        }

        /// <summary>
        /// Builds the list view model whatever class is requested; the arguments go in the view
        /// model's order, expense before approvals.
        /// </summary>
        public Java.Lang.Object Create(Class p0)
        {
            return new ViewExpenseApprovalsViewModel(_expenseService, _approvalsService);
        }
    }
}
