/*
 * Keeps an in-memory list of rejected expense timecards for a manage-rejections screen and passes
 * resubmit, delete and image-upload requests to the expense service. Callers fill the list with
 * SetExpenseRejectionList and record a start position. They look up a timecard's index by ID and
 * pass that index to RemoveExpense, so the lookup and the removal must both act on the same list
 * state. Each async method returns the service's boolean as is, except that the upload returns
 * true straight away when there is nothing to send.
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
    public class ManageExpenseRejectionsViewModel : ViewModel
    {
        public ManageExpenseRejectionsViewModel(IExpenseService expenseService, IApprovalsService approvalsService)
        {
            _expenseService = expenseService;
            _approvalsService = approvalsService;

            ExpenseRejectionList = new List<Timecard>();
        }

        #region Methods

        public void SetExpenseRejectionList(List<Timecard> expList)
        {
            // Clearing and then adding changes the contents in place, so the object exposed by
            // ExpenseRejectionList stays the same list reference.
            ExpenseRejectionList.Clear();
            ExpenseRejectionList.AddRange(expList);
        }

        public void SetStartPositionIndex(int index)
        {
            StartPostionIndex = index;
        }

        public int GetActiveRejectionIndex(Timecard rejection)
        {
            // IDs compare case-insensitively, so "ab1" matches "AB1"; the result is -1 when no
            // timecard matches.
            return ExpenseRejectionList.FindIndex(x => x.ID.Equals(rejection.ID, System.StringComparison.OrdinalIgnoreCase));
        }

        public void RemoveExpense(int index)
        {
            // This check skips the -1 that GetActiveRejectionIndex returns for a missing timecard;
            // an index at or above Count still makes RemoveAt throw.
            if(index > -1)
            {
                ExpenseRejectionList.RemoveAt(index);
            }
        }

        public async Task<bool> ResubmitRejection(Timecard rejection, List<TimecardImage> imageList)
        {
            var timecardList = new List<Timecard>();
            timecardList.Add(rejection);

            // Images are keyed by the timecard's RecordID, not its string ID, and travel with a
            // list that holds only that one timecard.
            var imagesToAdd = new Dictionary<System.Guid, List<TimecardImage>>()
            {
                { rejection.RecordID, imageList }
            };

            return await _expenseService.ResubmitExpenseAsync(timecardList, imagesToAdd);
        }

        public async Task<bool> DeleteExpenseApproval(List<string> idsToDelete)
        {
            return await _expenseService.DeleteExpenseApprovalByIDListAsync(idsToDelete);
        }

        public async Task<bool> UploadImagesToAzureAsync(List<AzureTimecardImageModel> imageList)
        {
            var uploadResult = false;
            // The upload runs only when at least one image has a stream; a null list, an empty
            // list, or images whose streams are all null give true.
            if (imageList?.Count > 0 && imageList.Any(x => x.FileStream != null))
            {
                uploadResult = await _expenseService.UploadImagesToAzureAsync(imageList);
            }
            else
            {
                uploadResult = true;
            }

            return uploadResult;
        }

        #endregion

        #region Properties

        public List<Timecard> ExpenseRejectionList { get; private set; }
        public int StartPostionIndex { get; private set; }

        #endregion

        #region Fields

        private IExpenseService _expenseService;
        private IApprovalsService _approvalsService;

        #endregion
    }
}
