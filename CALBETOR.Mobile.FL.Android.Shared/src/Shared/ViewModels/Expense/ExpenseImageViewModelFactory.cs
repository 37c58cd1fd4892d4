/*
 * Gives the Android ViewModelProvider a way to build AddExpenseImageListViewModel instances that
 * share the expense service passed to this factory.
 */
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.Res;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class ExpenseImageViewModelFactory : Java.Lang.Object, ViewModelProvider.IFactory
    {
        private IExpenseService _expenseService;

        public ExpenseImageViewModelFactory(IExpenseService expenseService)
        {
            _expenseService = expenseService;
        }

        /// <summary>
        /// Ignores the requested class and always returns a new AddExpenseImageListViewModel.
        /// </summary>
        public Java.Lang.Object Create(Class p0)
        {
            return new AddExpenseImageListViewModel(_expenseService);
        }
    }
}
