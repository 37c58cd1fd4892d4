/*
 * Supplies Android's ViewModelProvider with a ManageExpenseApprovalsViewModel, passing it the
 * expense and approvals services given to this factory's constructor.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class ManageExpenseApprovalsViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        public ManageExpenseApprovalsViewModelFactory(Services.Expense.IExpenseService expenseService, IApprovalsService approvalsService)
        {
            _expenseService = expenseService;
            _approvalsService = approvalsService;
        }

        #region Methods

        /// <summary>
        /// The p0 argument is not read, so every call, whatever class is requested, builds a new
        /// ManageExpenseApprovalsViewModel that shares the same two service references.
        /// </summary>
        public Java.Lang.Object Create(Class p0)
        {
            return new ManageExpenseApprovalsViewModel(_expenseService, _approvalsService);
        }

        #endregion

        #region Fields

        private Services.Expense.IExpenseService _expenseService;
        private IApprovalsService _approvalsService;

        #endregion
    }
}
