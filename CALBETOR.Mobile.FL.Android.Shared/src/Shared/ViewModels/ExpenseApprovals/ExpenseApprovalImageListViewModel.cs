/*
 * Image list view model for expense approvals that adds nothing of its own; all behaviour comes
 * from BaseImageListViewModel, built with the given expense service.
 */
using Android.Arch.Lifecycle;
using Android.Runtime;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Shared;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    /// <seealso cref="CALBETOR.Mobile.FL.Android.Shared.ViewModels.Shared.BaseImageListViewModel" />
    public class ExpenseApprovalImageListViewModel : BaseImageListViewModel
    {
        public ExpenseApprovalImageListViewModel(IExpenseService expenseService) : base(expenseService)
        {
        }
    }
}
