/*
 * Lets the Android ViewModelProvider build ViewExpenseViewModel around the given expense service;
 * Create ignores the requested class and always returns that type.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class ViewExpenseViewModelFactory:Java.Lang.Object,ViewModelProvider.IFactory
    {
        IExpenseService _expenseService;

        public ViewExpenseViewModelFactory(IExpenseService expenseService)
        {
            _expenseService = expenseService;
        }

        public Java.Lang.Object Create(Class p0)
        {
            return new ViewExpenseViewModel(_expenseService);
        }
    }
}
