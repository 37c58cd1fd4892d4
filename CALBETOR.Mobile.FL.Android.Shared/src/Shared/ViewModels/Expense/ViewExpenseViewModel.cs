/*
 * Holds the saved expenses and expense categories fetched from the expense service.
 * RefreshExpenseViewModelData loads expenses first and then categories, one after the other. Each
 * fetched expense gets its image count from its own awaited service call before being listed.
 * Delete and submit change the local list as well as calling the service.
 */
using System;
using System.Collections.Generic;
using Android.Arch.Lifecycle;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Android.Content;
using Android.Content.Res;
using Android.Webkit;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class ViewExpenseViewModel:ViewModel
    {
        IExpenseService _expenseService;

        public List<Timecard> ExpenseList { get; private set; }
        public List<ExpenseCategory> ExpenseCategories { get; set; }

        public ViewExpenseViewModel(IExpenseService expenseService)
        {
            _expenseService = expenseService;
            ExpenseList = new List<Timecard>();
            ExpenseCategories = new List<ExpenseCategory>();
        }

        public async Task RefreshExpenseViewModelData()
        {
            await GetExpensesAsync();
            await GetExpenseCategories();
        }

        public async Task GetExpensesAsync()
        {
            // The list is cleared before the fetch, so it stays empty when the service returns
            // null.
            ExpenseList.Clear();

            var newExpenses = await _expenseService.GetExpensesAsync();
            
            if(newExpenses != null)
            {
                foreach(var expense in newExpenses)
                {
                    // One service call per expense, awaited in turn, so loading time grows with
                    // the number of expenses.
                    expense.TimecardImageCount = await GetExpenseImageCountAsync(expense);
                }

                ExpenseList.AddRange(newExpenses);
            }
        }

        async Task GetExpenseCategories()
        {
            ExpenseCategories.Clear();
            ExpenseCategories.AddRange(await _expenseService.GetExpenseCategoriesAsync());
        }

        /// <summary>
        /// Counts the expenses currently in memory, not the ones on the service.
        /// </summary>
        public int GetSavedExpenseCount{get{ return ExpenseList.Count();}}

        public async Task<int> GetExpenseImageCountAsync(Timecard expense)
            {
            return await _expenseService.GetTimecardImageCount(expense.RecordID);
            }

        public async Task<bool> DeleteExpense(Timecard tcToDelete)
        {
            // The local entry is removed before the service call and stays removed even when the
            // service reports false; deletion goes by RecordID.
            ExpenseList.Remove(tcToDelete);
            return await _expenseService.DeleteExpensesByIdAsync(new List<string> { tcToDelete.RecordID.ToString() });            
        }

        public async Task<bool> SubmitExpensesAsync()
        {
            // Only expenses marked IsSelected are sent, by ID; they leave the local list only when
            // the service returns true, and on false the list is unchanged.
            var idList = ExpenseList.Where(e => e.IsSelected).Select(e => e.ID).ToList();

            if(await _expenseService.SubmitExpensesAsync(idList))
            {
                ExpenseList.RemoveAll(x => idList.Contains(x.ID));

                return true;
            }

            return false;
        }       
    }
}
