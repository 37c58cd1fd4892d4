/*
 * Loads the rejected expense approvals and the expense categories for a view-rejections screen,
 * and passes resubmit and delete requests to the services. RefreshExpenseViewModelData fetches the
 * rejections first and sets each one's image count, then reloads the categories. Both lists are
 * cleared and refilled in place, so the list objects held by callers stay current. Selection is
 * read from each timecard's IsSelected flag at the moment GetSelectedRejections runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class ViewExpenseRejectionsViewModel : ViewModel
    {
        public ViewExpenseRejectionsViewModel(IApprovalsService approvalsService, IExpenseService expenseService)
        {
            _approvalsService = approvalsService;
            _expenseService = expenseService;

            ExpenseCategoryList = new List<ExpenseCategory>();
            RejectedExpenseList = new List<Timecard>();
        }

        #region Methods

        public async Task RefreshExpenseViewModelData()
        {
            await GetRejectedExpensesAsync();
            await GetExpenseCategories();
        }

        public async Task GetRejectedExpensesAsync()
        {
            // The list is cleared before the fetch, so it is empty while the call is awaited and
            // stays empty if the service returns null.
            RejectedExpenseList.Clear();
            var expenseList = await _approvalsService.GetRejectedExpenseApprovalsAsync();

            if (expenseList != null)
            {
                // Image counts are fetched one timecard at a time, each awaited before the next,
                // so five rejections mean five sequential service calls before any is added to the
                // list.
                foreach (var exp in expenseList)
                {
                    exp.TimecardImageCount = await GetExpenseImageCountAsync(exp);
                }

                RejectedExpenseList.AddRange(expenseList);
            }
        }

        private async Task GetExpenseCategories()
        {
            ExpenseCategoryList.Clear();
            
            ExpenseCategoryList.AddRange(await _expenseService.GetExpenseCategoriesAsync());
        }

        public async Task<int> GetExpenseImageCountAsync(Timecard expense)
        {
            return await _expenseService.GetTimecardImageCount(expense.RecordID);
        }

        public List<Timecard> GetSelectedRejections()
        {
            // ToList already yields a new list, so the result is independent of
            // RejectedExpenseList, while the timecard objects inside are the same shared
            // instances.
            var selectedRejections = RejectedExpenseList.Where(x => x.IsSelected).ToList();
            var selection = new List<Timecard>();

            foreach (var item in selectedRejections)
            {
                selection.Add(item);
            }

            return selection;
        }

        public async Task<bool> ResubmitExpenses(List<Timecard> selectedExpenses)
        {
            // Resubmits the whole batch through the approvals service without images, unlike the
            // single-timecard resubmit in ManageExpenseRejectionsViewModel.
            return await _approvalsService.ResubmitTimeCardsAsync(selectedExpenses);
        }

        public async Task<bool> DeleteExpenseApproval(List<string> idsToDelete)
        {
            return await _expenseService.DeleteExpenseApprovalByIDListAsync(idsToDelete);
        }

        #endregion

        #region Properties

        public List<Timecard> RejectedExpenseList { get; private set; }
        public List<ExpenseCategory> ExpenseCategoryList { get; private set; }

        #endregion

        #region Fields

        private IApprovalsService _approvalsService;
        private IExpenseService _expenseService;

        #endregion
    }
}
