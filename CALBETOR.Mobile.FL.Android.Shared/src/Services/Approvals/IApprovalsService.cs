/*
 * Contract for an approvals service built on IBusinessService. It sets or submits lists of
 * ApprovalGroupApprovalVote objects and reads them back as pending, rejected or unreviewed lists,
 * with separate expense variants. Rejected items come back as Timecard records, which is the same
 * type ResubmitTimeCardsAsync accepts. It also reports two integer counts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Approvals
{
    public interface IApprovalsService : IBusinessService
    {
        Task<bool> ResubmitTimeCardsAsync(List<Timecard> approvals);
        /// <summary>
        /// Deletion is keyed by record ID strings, while the vote-setting and submit methods take
        /// whole vote objects.
        /// </summary>
        Task<bool> DeleteApprovalsAsync(List<string> timecardRecordIds);
        Task<bool> SetAsPendingRejectionAsync(List<ApprovalGroupApprovalVote> approvals);
        Task<bool> SetAsPendingApprovalAsync(List<ApprovalGroupApprovalVote> approvals);
        Task<bool> SetAsUnreviewedAsync(List<ApprovalGroupApprovalVote> approvals);
        Task<bool> SubmitApprovalsAsync(List<ApprovalGroupApprovalVote> approvals);
        Task<List<ApprovalGroupApprovalVote>> GetPendingApprovedApprovalsAsync();
        Task<List<ApprovalGroupApprovalVote>> GetPendingRejectedApprovalsAsync();
        Task<List<ApprovalGroupApprovalVote>> GetUnreviewedApprovalsAsync();
        Task<List<ApprovalGroupApprovalVote>> GetUnreviewedExpenseApprovalsAsync();
        Task<List<ApprovalGroupApprovalVote>> GetPendingApprovedExpenseApprovalsAsync();
        Task<List<ApprovalGroupApprovalVote>> GetPendingRejectedExpenseApprovalsAsync();
        /// <summary>
        /// Rejected items are Timecard, not ApprovalGroupApprovalVote, so these results fit
        /// ResubmitTimeCardsAsync directly.
        /// </summary>
        Task<List<Timecard>> GetRejectedApprovalsAsync();
        Task<List<Timecard>> GetRejectedExpenseApprovalsAsync();
        Task<int> GetRejectionsCountAsync();
        Task<int> GetApprovalsCountAsync();
    }
}
