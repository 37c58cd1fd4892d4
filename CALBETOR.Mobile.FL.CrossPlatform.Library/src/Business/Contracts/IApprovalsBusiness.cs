using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    /// <summary>
    /// Approval and rejection lists plus bulk status changes for timecard and expense approvals.
    /// </summary>
    public interface IApprovalsBusiness
    {
        /// <summary>
        /// A null status leaves the list unfiltered by approval status.
        /// </summary>
        Task<List<ApprovalGroupApprovalVote>> GetApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord? status);
        Task<List<ApprovalGroupApprovalVote>> GetExpenseApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord? status);

        Task<List<Timecard>> GetRejections();
        Task<List<Timecard>> GetExpenseRejections();
        Task<ApprovalGroupApprovalVote> GetApprovalByIdAsync(string id);
        Task<int> GetAllApprovalsCount();
        Task<int> GetExpenseAllApprovalsCount();
        Task<int> GetRejectionsCount();
        Task<int> GetExpenseRejectionsCount();
        /// <summary>
        /// Calls the Cloud service Bulk web service to delete each record.
        /// </summary>
        Task<bool> DeleteApprovalsAsync(List<string> recordIds, bool submitted);
        /// <summary>
        /// Calls the cloud Bulk web service to submit the approvals
        /// </summary>
        Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SubmitApprovalsAsync(List<ApprovalGroupApprovalVote> approvals);
        /// <summary>
        /// Sets each object model as Unreviewed
        /// </summary>
        Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SetAsUnreviewed(List<ApprovalGroupApprovalVote> approvals);
        /// <summary>
        /// Sets each object model as Pending Approved
        /// </summary>
        Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SetAsPendingApproved(List<ApprovalGroupApprovalVote> approvals);
        /// <summary>
        /// Sets each object model as Pending Rejection
        /// </summary>
        Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SetAsPendingRejection(List<ApprovalGroupApprovalVote> approvals);
        /// <summary>
        /// Each status-change method returns per-record results, so some records can succeed while
        /// others fail.
        /// </summary>
        Task<bool> IsUserTimecardApproverAsync();
        Task<MultiTransactionResult<Timecard>> ResubmitTimecards(List<Timecard> rejectedApprovalTcs);
        Task<bool> ResubmitExpense(Timecard rejectedExpense, List<TimecardImage> imageList);
        /// <summary>
        /// The auth model must be set before any call that reaches the cloud service.
        /// </summary>
        void SetAuthModel(AuthModel authModel);
        /// <summary>
        /// Callers can check this before online-only actions such as submit and delete.
        /// </summary>
        bool IsOnline();
    }
}
