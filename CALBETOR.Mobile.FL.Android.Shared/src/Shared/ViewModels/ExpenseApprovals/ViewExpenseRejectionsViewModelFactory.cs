/*
 * Supplies Android's ViewModelProvider with a ViewExpenseRejectionsViewModel, built from the
 * approvals and expense services captured by the constructor, in that same argument order.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class ViewExpenseRejectionsViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        public ViewExpenseRejectionsViewModelFactory(IApprovalsService approvalsService, IExpenseService expenseService)
        {
            _approvalsService = approvalsService;
            _expenseService = expenseService;
        }

        #region Methods

        /// <summary>
        /// p0 is not inspected, so any requested class gets a new ViewExpenseRejectionsViewModel
        /// that shares this factory's two service references.
        /// </summary>
        public Java.Lang.Object Create(Class p0)
        {
            return new ViewExpenseRejectionsViewModel(_approvalsService, _expenseService);
        }

        #endregion

        #region Fields

        private IApprovalsService _approvalsService;
        private IExpenseService _expenseService;

        #endregion
    }
}
