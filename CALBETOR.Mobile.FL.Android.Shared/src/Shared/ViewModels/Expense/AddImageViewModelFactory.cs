/*
 * Supplies the Android ViewModelProvider with AddImageViewModel instances; Create ignores the
 * requested class and gives each new instance the expense service passed to the constructor.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class AddImageViewModelFactory : Object, ViewModelProvider.IFactory
    {
        private IExpenseService _expenseService;

        public AddImageViewModelFactory(IExpenseService expenseService)
        {
            _expenseService = expenseService;
        }

        public Object Create(Class p0)
        {
            return new AddImageViewModel(_expenseService);
        }
    }
}
