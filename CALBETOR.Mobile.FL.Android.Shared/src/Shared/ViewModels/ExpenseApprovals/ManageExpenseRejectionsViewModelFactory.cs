/*
 * Supplies Android's ViewModelProvider with a ManageExpenseRejectionsViewModel, handing it the
 * expense and approvals services captured when this factory was constructed.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class ManageExpenseRejectionsViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        public ManageExpenseRejectionsViewModelFactory(Services.Expense.IExpenseService expenseService, IApprovalsService approvalsService)
        {
            _expenseService = expenseService;
            _approvalsService = approvalsService;
        }

        #region Methods

        /// <summary>
        /// The requested class in p0 is not checked, so each call builds a fresh
        /// ManageExpenseRejectionsViewModel over the same two shared service references.
        /// </summary>
        public Java.Lang.Object Create(Class p0)
        {
            return new ManageExpenseRejectionsViewModel(_expenseService, _approvalsService);
        }

        #endregion

        #region Fields

        private Services.Expense.IExpenseService _expenseService;
        private IApprovalsService _approvalsService;

        #endregion
    }
}
