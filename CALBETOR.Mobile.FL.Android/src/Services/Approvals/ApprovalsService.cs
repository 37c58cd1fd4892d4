/*
 * Wraps one approvals business object for the Android app so that callers get plain counts, lists
 * and flags and never see exceptions. InitializeAsync must run first: it builds the business
 * object from the database operations, and SetAuthModel then passes credentials to it. Terminate
 * drops the object. Each read or write method sends one call to that object and turns any failure
 * into a log entry plus a default value. Reads return zero or a list, and writes return true only
 * when the result status is Success. Most log messages are looked up from string resources through
 * the Android application context when the failure happens.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Approvals
{
    /// <summary>
    /// Wraps the approvals business layer. Every call catches and logs its own exceptions,
    /// returning zero, an empty list or false instead of throwing.
    /// </summary>
    public class ApprovalsService : IApprovalsService, IBusinessService
    {
        /// <summary>
        /// Used by every catch block and warning branch. If the log call itself throws, nothing
        /// here catches it, so that exception reaches the caller.
        /// </summary>
        private ILogService _logService;

        /// <summary>
        /// Null until InitializeAsync runs and again after Terminate. Calls made in that state
        /// throw, are caught, and return the default value.
        /// </summary>
        IApprovalsBusiness _approvalsBusiness;

        /// <summary>
        /// Only the logger is stored here. The business object does not exist yet, so every data
        /// call fails and returns its default until InitializeAsync completes.
        /// </summary>
        public ApprovalsService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// Creates the business object only once; repeated calls keep the first instance and ignore
        /// the new DBOperations.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // Because Terminate sets the field back to null, a later InitializeAsync builds a
            // fresh business object from whatever DBOperations it receives then.
            if (_approvalsBusiness is null)
            {
                // Unlike the data methods, this await is not wrapped in try/catch. If the factory
                // throws, the exception reaches the caller and the field stays null.
                _approvalsBusiness = await ApprovalsBusiness.Factory(dBOperations);
            }
        }

        /// <summary>
        /// Does nothing before initialization, so the auth model must be set again after
        /// InitializeAsync.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            _approvalsBusiness?.SetAuthModel(authModel);
        }

        public void Terminate()
        {
            // A call already in progress keeps using the instance it read before this line runs.
            // Only calls that start afterwards see null and fall back to their default.
            _approvalsBusiness = null;
        }

        /// <summary>
        /// Returns 0 both when there are no approvals and when the lookup fails, so callers cannot
        /// tell these apart.
        /// </summary>
        public async Task<int> GetApprovalsCountAsync()
        {
            // Starts at zero so that a failed lookup still returns a number.
            var approvalsCount = 0;
            try
            {
                // If the service is uninitialized or terminated, the field is null and this line
                // throws a NullReferenceException. The catch below handles it like any business
                // failure.
                approvalsCount = await _approvalsBusiness.GetAllApprovalsCount();
            }
            catch (Exception ex)
            {
                // The second argument is a fixed label that names this method, and the exception
                // itself is passed third so the log keeps the stack trace.
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_approvals_count_error_message),
                    "ApprovalsService.GetApprovalsCountAsync",
                    ex);
            }

            return approvalsCount;
        }


        /// <summary>
        /// Works exactly like GetApprovalsCountAsync but asks for the rejection count, so zero is
        /// again ambiguous between none and failure.
        /// </summary>
        public async Task<int> GetRejectionsCountAsync()
        {
            var rejectionsCount = 0;
            try
            {
                rejectionsCount = await _approvalsBusiness.GetRejectionsCount();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_rejected_timecards_count_error_message),
                    "ApprovalsService.GetRejectionsCountAsync",
                    ex);
            }

            // As with the approvals count, an exception was already logged in the catch above and
            // the value here is still zero.
            return rejectionsCount;

        }

        /// <summary>
        /// An empty list means either no records with this status or a logged failure.
        /// </summary>
        public async Task<List<ApprovalGroupApprovalVote>> GetUnreviewedApprovalsAsync()
        {
            // The list is created before the call so a failure returns an empty, non-null list. If
            // the business call itself returns null, that null is assigned and returned as is.
            var approvals = new List<ApprovalGroupApprovalVote>();
            try
            {
                // The status value is the only difference between the three timecard list methods.
                // Unreviewed here selects votes that have not been acted on.
                approvals = await _approvalsBusiness.GetApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord.Unreviewed);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_unreviewed_timecards_count_error_message),
                    "ApprovalsService.GetUnreviewedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        /// <summary>
        /// Same flow as GetUnreviewedApprovalsAsync, using the PendingRejected status.
        /// </summary>
        public async Task<List<ApprovalGroupApprovalVote>> GetPendingRejectedApprovalsAsync()
        {
            var approvals = new List<ApprovalGroupApprovalVote>();
            try
            {
                approvals = await _approvalsBusiness.GetApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord.PendingRejected);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_pending_rejected_timecards_error_message),
                    "ApprovalsService.GetPendingRejectedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        public async Task<List<ApprovalGroupApprovalVote>> GetPendingApprovedApprovalsAsync()
        {
            var approvals = new List<ApprovalGroupApprovalVote>();
            try
            {
                // This method's name says Approved, but the status it passes is PendingApproval.
                approvals = await _approvalsBusiness.GetApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord.PendingApproval);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_pending_approved_timecards_error_message),
                    "ApprovalsService.GetPendingApprovedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        /// <summary>
        /// Expense lists reuse the timecard error strings and method names in their logs.
        /// </summary>
        public async Task<List<ApprovalGroupApprovalVote>> GetUnreviewedExpenseApprovalsAsync()
        {
            // The expense list methods call GetExpenseApprovalsListAsync with the same three
            // status values the timecard methods pass to GetApprovalsListAsync.
            var approvals = new List<ApprovalGroupApprovalVote>();
            try
            {
                approvals = await _approvalsBusiness.GetExpenseApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord.Unreviewed);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_unreviewed_timecards_count_error_message),
                    "ApprovalsService.GetUnreviewedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        public async Task<List<ApprovalGroupApprovalVote>> GetPendingRejectedExpenseApprovalsAsync()
        {
            var approvals = new List<ApprovalGroupApprovalVote>();
            try
            {
                approvals = await _approvalsBusiness.GetExpenseApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord.PendingRejected);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_pending_rejected_timecards_error_message),
                    "ApprovalsService.GetPendingRejectedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        public async Task<List<ApprovalGroupApprovalVote>> GetPendingApprovedExpenseApprovalsAsync()
        {
            var approvals = new List<ApprovalGroupApprovalVote>();
            try
            {
                approvals = await _approvalsBusiness.GetExpenseApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord.PendingApproval);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_pending_approved_timecards_error_message),
                    "ApprovalsService.GetPendingApprovedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        /// <summary>
        /// Returns Timecard objects rather than approval votes. This is the same element type that
        /// ResubmitTimeCardsAsync accepts.
        /// </summary>
        public async Task<List<Timecard>> GetRejectedApprovalsAsync()
        {
            var approvals = new List<Timecard>();
            try
            {
                approvals = await _approvalsBusiness.GetRejections();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_rejected_timecards_error_message),
                    "ApprovalsService.GetRejectedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        public async Task<List<Timecard>> GetRejectedExpenseApprovalsAsync()
        {
            var approvals = new List<Timecard>();
            try
            {
                // Expense counterpart of GetRejections. On failure it returns an empty list just
                // like the timecard version.
                approvals = await _approvalsBusiness.GetExpenseRejections();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.get_rejected_timecards_error_message),
                    "ApprovalsService.GetRejectedApprovalsAsync",
                    ex);
            }

            return approvals;
        }

        /// <summary>
        /// True only when the business result status is Success. Any other result is logged as a
        /// warning with the result, while an exception is logged as an error with the submitted
        /// approvals.
        /// </summary>
        public async Task<bool> SubmitApprovalsAsync(List<ApprovalGroupApprovalVote> approvals)
        {
            // Starts false, so both a thrown exception and any non-Success status leave the method
            // returning false.
            var isSuccessful = false;
            try
            {
                // The list goes to the business layer unchanged. Null or empty input is not
                // checked here, so it gets whatever handling the business layer gives it.
                var result = await _approvalsBusiness.SubmitApprovalsAsync(approvals);
                // If the business call returns a null result, reading ResultStatus throws. That
                // case is then logged as an error, not as a warning.
                if (result.ResultStatus == CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    // This message is a literal rather than a string resource. The result object
                    // is attached so the log shows the non-success status and its details.
                    await _logService.LogWarningAsync("Submit Approvals Failed", "ApprovalsService.SubmitApprovalsAsync", null, result);
                }
            }
            catch (Exception ex)
            {
                // Attaches the votes that were being submitted, so the error log shows which items
                // failed.
                await _logService.LogErrorAsync("Submit Approvals Failed", "ApprovalsService.SubmitApprovalsAsync", ex, approvals);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Marks the given votes as pending rejection and follows the same success and logging
        /// rules as SubmitApprovalsAsync.
        /// </summary>
        public async Task<bool> SetAsPendingRejectionAsync(List<ApprovalGroupApprovalVote> approvals)
        {
            var isSuccessful = false;
            try
            {
                // SetAsPendingRejection is called with the same list shape that
                // SubmitApprovalsAsync sends, so votes can be staged before they are submitted.
                var result = await _approvalsBusiness.SetAsPendingRejection(approvals);
                if (result.ResultStatus == CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.set_vote_pending_rejection_error_message),
                        "ApprovalsService.SetAsPendingRejectionAsync",
                        null, result);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.set_vote_pending_rejection_error_message),
                    "ApprovalsService.SetAsPendingRejectionAsync",
                    ex, approvals);
            }

            return isSuccessful;
        }

        public async Task<bool> SetAsPendingApprovalAsync(List<ApprovalGroupApprovalVote> approvals)
        {
            var isSuccessful = false;
            try
            {
                // The business method name ends in Approved, while this public wrapper ends in
                // Approval. Both take the same vote list.
                var result = await _approvalsBusiness.SetAsPendingApproved(approvals);
                if (result.ResultStatus == CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.set_vote_pending_approval_error_message),
                        "ApprovalsService.SetAsPendingApprovalAsync",
                        null, result);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.set_vote_pending_approval_error_message),
                    "ApprovalsService.SetAsPendingApprovalAsync",
                    ex, approvals);
            }

            return isSuccessful;
        }

        public async Task<bool> SetAsUnreviewedAsync(List<ApprovalGroupApprovalVote> approvals)
        {
            var isSuccessful = false;
            try
            {
                // Moves votes back to unreviewed, so they appear again in the list that
                // GetUnreviewedApprovalsAsync returns.
                var result = await _approvalsBusiness.SetAsUnreviewed(approvals);
                if (result.ResultStatus == CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.set_vote_unreviewed_error_message),
                        "ApprovalsService.SetAsUnreviewedAsync",
                        null, result);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.set_vote_unreviewed_error_message),
                    "ApprovalsService.SetAsUnreviewedAsync",
                    ex, approvals);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Logs the timecards themselves on exception, so the error log shows what was resubmitted.
        /// </summary>
        public async Task<bool> ResubmitTimeCardsAsync(List<Timecard> approvals)
        {
            var isSuccessful = false;
            try
            {
                // Unlike the vote methods, this works on Timecard objects, typically the ones that
                // GetRejectedApprovalsAsync returns.
                var result = await _approvalsBusiness.ResubmitTimecards(approvals);
                if (result.ResultStatus == CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    // The non-success warning carries the result object, while the catch below
                    // carries the timecards.
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.resubmit_timecards_error_message),
                        "ApprovalsService.ResubmitTimeCardsAsync",
                        null, result);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.resubmit_timecards_error_message),
                    "ApprovalsService.ResubmitTimeCardsAsync",
                    ex, approvals);
            }

            return isSuccessful;
        }

        /// <summary>
        /// The business call receives false as its second argument for every delete made here. A
        /// false result is logged as a warning together with the record ids.
        /// </summary>
        public async Task<bool> DeleteApprovalsAsync(List<string> timecardRecordIds)
        {
            // Starts false, so an exception and a false business result both give the caller
            // false.
            var isSuccessful = false;

            try
            {
                // The business call returns a plain bool here, not a transaction result, so no
                // status comparison is needed.
                var result = await _approvalsBusiness.DeleteApprovalsAsync(timecardRecordIds, false);
                if (result)
                {
                    isSuccessful = true;
                }
                else
                {
                    // The message is a literal, and the ids are logged in both the warning and the
                    // error paths so a failed delete can be traced to specific records.
                    await _logService.LogWarningAsync("Delete Approvals Failed", "ApprovalsService.DeleteApprovalsAsync", null, timecardRecordIds);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Delete Approvals Failed", "ApprovalsService.DeleteApprovalsAsync", ex, timecardRecordIds);
            }

            return isSuccessful;
        }
    }
}
