/*
 * Keeps approval votes and rejected timecards or expenses in the local database: it counts and
 * lists them, soft-deletes them, changes vote status and resubmits rejected items. Every vote read
 * follows one path: BuildApprovalsQuery produces SQL scoped to the user's company and client,
 * FilterApprovals clears job and cost-code data that the user may not see, AssignGroupData narrows
 * the rows to the user's own approver rows and adds group totals, and only then do the caller's
 * predicate and the deleted-row filter run. Writes stamp UpdateDate, set IsSynced to false and
 * call SaveAsync. Status changes go through UpdateVoteStatus, which copies the caller's edits onto
 * the stored rows and saves only votes held by one of the user's approver ids. UserInfo must be
 * set, by the public constructor or by Factory, before any method runs, because every query reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FluentValidation;
using FluentValidation.Results;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper;
using User = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User;
using Users = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Users;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// Gets _dbOperations from CommonBusiness. The Factory path also reads _authModel from that
    /// base class.
    /// </summary>
    public class ApprovalsBusiness : CommonBusiness, IApprovalsBusiness
    {
        #region Datamembers

        /// <summary>
        /// Used only by Factory, to fetch the user record that fills UserInfo.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        /// <summary>
        /// Supplies the company settings that FilterApprovals passes to the cost-code filter when
        /// full vote data is needed.
        /// </summary>
        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// Supplies the timecard and expense lists that the rejection count and list methods filter
        /// on IsRejection.
        /// </summary>
        private ITimecardsBusiness _timecardsBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;

        #endregion

        #region Properties

        /// <summary>
        /// Holds the identity behind every query filter: UserID, CompanyRowID, ClientID, CompanyNo,
        /// RoleID, and UserName for audit stamps. It is null after the parameterless constructor
        /// until Factory assigns it.
        /// </summary>
        private User UserInfo { get; set; }

        #endregion

        /// <summary>
        /// Used only by Factory, which fills every dependency and UserInfo after construction.
        /// </summary>
        private ApprovalsBusiness()
        {

        }

        /// <summary>
        /// Takes ready-built dependencies and copies UserInfo from userInformation once, so later
        /// changes to that object are not seen here.
        /// </summary>
        public ApprovalsBusiness(IDBOperations dbObj, IUserInformation userInformation, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, IServicesBusiness servicesBusiness, ISettingsBusiness settingsBusiness, ITimecardsBusiness timecardsBusiness)
           : base()
        {
            this._dbOperations = dbObj;
            this._servicesBusiness = servicesBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            this.UserInfo = userInformation.UserInfo;
            this._settingsBusiness = settingsBusiness;
            this._timecardsBusiness = timecardsBusiness;
        }

        /// <summary>
        /// Builds the services and recently-used helpers itself, and awaits the settings and
        /// timecards factories. It then loads the user with the credentials held in the inherited
        /// _authModel.
        /// </summary>
        public static async Task<ApprovalsBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new ApprovalsBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            // Needs _servicesBusiness, which is assigned just above. Moving this line earlier
            // would dereference a null field.
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj);
            toReturn._timecardsBusiness = await TimecardsBusiness.Factory(dbObj);
            return toReturn;
        }

        public async Task<bool> IsUserTimecardApproverAsync()
        {
            // GetAllApproverIdsForUser always returns a list, possibly empty, so the null guard
            // below only protects against a change to that method.
            var approverIds = await GetAllApproverIdsForUser();

            // True when the user owns at least one ApprovalGroupApprover row in any company. The
            // check does not require the user to have any votes.
            return ((approverIds?.Count() ?? 0) > 0) ? true : false;
        }


        public async Task<int> GetAllApprovalsCount()
        {
            // Reads the vote table directly instead of going through GetApprovalsAsync, so no
            // company, client or approver-group narrowing applies. It counts the user's undeleted
            // timecard votes whose status is anything other than Rejected or Approved.
            var approvals = await _dbOperations.GetAsync<ApprovalGroupApprovalVote>(x => x.UserNo == UserInfo.UserID && x.Status != (byte)StatusOfApprovalRecord.Rejected &&
                                                                                    x.Status != (byte)StatusOfApprovalRecord.Approved &&
                                                                                    x.TimecardType == (int)TimecardType.Timecard && x.IsDeleted == false);
            return approvals?.Count() ?? 0;
        }

        public async Task<int> GetExpenseAllApprovalsCount()
        {
            // Same count as GetAllApprovalsCount, but for votes of the Expense type.
            var approvals = await _dbOperations.GetAsync<ApprovalGroupApprovalVote>(x => x.UserNo == UserInfo.UserID && x.Status != (byte)StatusOfApprovalRecord.Rejected &&
                                                                                    x.Status != (byte)StatusOfApprovalRecord.Approved &&
                                                                                    x.TimecardType == (int)TimecardType.Expense && x.IsDeleted == false);
            return approvals?.Count() ?? 0;
        }

        public async Task<int> GetRejectionsCount()
        {
            // Asks for the list with rejections included. Only rows whose IsRejection is exactly
            // true are counted, and a null list gives 0.
            var approvals = await _timecardsBusiness.GetApprovalTimecardsAsync(includeRejections: true);
            return approvals?.Where(x => x.IsRejection == true).Count() ?? 0;
        }

        public async Task<int> GetExpenseRejectionsCount()
        {
            // Expense counterpart of GetRejectionsCount, with the same true-only test and the same
            // 0 for a null list.
            var approvals = await _timecardsBusiness.GetExpenseApprovalTimecardsAsync(includeRejections: true);
            return approvals?.Where(x => x.IsRejection == true).Count() ?? 0;
        }

        public async Task<List<Timecard>> GetRejections()
        {
            var approvals = await _timecardsBusiness.GetApprovalTimecardsAsync(includeRejections: true);
            // Unlike the count methods, this returns null rather than an empty list when the
            // timecards call returns null.
            return approvals?.Where(x => x.IsRejection == true).ToList();
        }

        public async Task<List<Timecard>> GetExpenseRejections()
        {
            var approvals = await _timecardsBusiness.GetExpenseApprovalTimecardsAsync(includeRejections: true);
            // Expense counterpart of GetRejections. It also returns null when the source list is
            // null.
            return approvals?.Where(x => x.IsRejection == true).ToList();
        }

        public async Task<ApprovalGroupApprovalVote> GetApprovalByIdAsync(string id)
        {
            // Passes listOnly false, so full cost-code filtering runs on every vote of the company
            // and client before the ID is matched in memory. The result is null when the vote is
            // missing, deleted or not held by one of the user's approver rows.
            return (await GetApprovalsAsync(x => x.ID == id, false)).FirstOrDefault();
        }

        public async Task<List<ApprovalGroupApprovalVote>> GetApprovalsListAsync(StatusOfApprovalRecord? status = null)
        {
            // The status is compared as a byte, matching how Status is stored. listOnly true skips
            // the cost-code lookups, so CostCodeNo and its description keep the values the SQL
            // returned.
            var allApprovalsList = status != null
                                   ? await GetApprovalsAsync(x => x.Status == (byte)status && x.TimecardType == (int)TimecardType.Timecard, listOnly: true)
                                   : await GetApprovalsAsync(x => x.TimecardType == (int)TimecardType.Timecard, listOnly: true);

            return allApprovalsList?.ToList();
        }
        public async Task<List<ApprovalGroupApprovalVote>> GetExpenseApprovalsListAsync(StatusOfApprovalRecord? status = null)
        {
            // Expense counterpart of GetApprovalsListAsync, with the same byte status match and
            // the same lighter list-only path.
            var allApprovalsList = status != null
                                   ? await GetApprovalsAsync(x => x.Status == (byte)status && x.TimecardType == (int)TimecardType.Expense, listOnly: true)
                                   : await GetApprovalsAsync(x => x.TimecardType == (int)TimecardType.Expense, listOnly: true);

            return allApprovalsList?.ToList();
        }

        /// <summary>
        /// Soft-deletes by ID. Each string is treated as a timecard RecordID. When an undeleted
        /// vote points at that record, the vote and its timecard are both flagged. Otherwise only
        /// the timecard with that RecordID is flagged. No row is removed from the table.
        /// </summary>
        public async Task<bool> DeleteApprovalsAsync(List<string> timecardRecordIds, bool submitted)
        {
            var isSuccessful = false;
            var timecardRecordIdsToDelete = UtilityService.FilterOutNullAndEmptyFromStringList(timecardRecordIds);
            var votesToDelete = new List<ApprovalGroupApprovalVote>();
            var tcsToDelete = new List<Timecard>();

            foreach (var tcRecordId in timecardRecordIdsToDelete)
            {
                // On a parse failure TryParse sets the out value to Guid.Empty, so the check below
                // skips malformed strings as well as the empty GUID.
                Guid.TryParse(tcRecordId, out Guid tcRecordIdGuid);
                if (tcRecordIdGuid != Guid.Empty)
                {
                    var existingVotes = await _dbOperations.GetAsync<ApprovalGroupApprovalVote>(x => x.TimecardRecordID == tcRecordIdGuid && !x.IsDeleted);
                    // Only the first undeleted vote for the record is flagged. Any other votes on
                    // the same timecard stay as they are.
                    var vote = existingVotes.FirstOrDefault();
                    if (vote != null)
                    {
                        vote.IsDeleted = true;
                        // Lets the caller also mark the deleted vote as submitted. The timecard
                        // never gets that flag.
                        if (submitted)
                        {
                            vote.IsSubmitted = true;
                        }
                        vote.UpdateDate = DateTime.UtcNow;
                        // Clearing IsSynced is how a changed row is marked for the next sync.
                        // Every branch that modifies a row does this.
                        vote.IsSynced = false;
                        votesToDelete.Add(vote);

                        // vote.TimecardRecordID equals tcRecordIdGuid here, so this finds the same
                        // timecard the caller named.
                        var tc = (await _dbOperations.GetAsync<Timecard>(x => x.RecordID == vote.TimecardRecordID)).FirstOrDefault();
                        if (tc != null)
                        {
                            tc.IsDeleted = true;
                            tc.IsSynced = false;
                            tc.UpdateDate = DateTime.UtcNow;
                            tcsToDelete.Add(tc);
                        }
                    }
                    else
                    {
                        // With no live vote, the ID is matched to the timecard's own RecordID.
                        // This lets a timecard that never received a vote still be deleted.
                        var dbTimecardSubmission = (await _dbOperations.GetAsync<Timecard>(x => x.RecordID == tcRecordIdGuid)).FirstOrDefault();
                        if (dbTimecardSubmission != null)
                        {
                            dbTimecardSubmission.IsDeleted = true;
                            dbTimecardSubmission.IsSynced = false;
                            dbTimecardSubmission.UpdateDate = DateTime.UtcNow;
                            tcsToDelete.Add(dbTimecardSubmission);
                        }
                    }
                }
            }

            // Chooses the SaveAsync overload that fits what was collected. Example: one ID with a
            // vote and a timecard plus one bare timecard gives 1 vote and 2 timecards, so both
            // lists are saved in one call.
            if (tcsToDelete?.Count > 0)
            {
                if (votesToDelete?.Count > 0)
                {
                    await _dbOperations.SaveAsync(votesToDelete, tcsToDelete, inTransaction: false);
                    isSuccessful = true;
                }
                else
                {
                    await _dbOperations.SaveAsync(tcsToDelete, inTransaction: false);
                    isSuccessful = true;
                }
            }
            else if (votesToDelete?.Count > 0)
            {
                await _dbOperations.SaveAsync(votesToDelete, inTransaction: false);
                isSuccessful = true;
            }

            // False only when nothing matched. An exception from GetAsync or SaveAsync propagates
            // to the caller instead of producing false.
            return isSuccessful;
        }

        public async Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SubmitApprovalsAsync(List<ApprovalGroupApprovalVote> approvals)
        {
            // Passes no status. UpdateVoteStatus works out the final status from each stored
            // vote's current pending status.
            return await UpdateVoteStatus(approvals, isSubmit: true);
        }

        public async Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SetAsUnreviewed(List<ApprovalGroupApprovalVote> approvals)
        {
            // Starts as an empty result, which is what the caller gets if the update throws
            // ArgumentException.
            var result = new MultiTransactionResult<ApprovalGroupApprovalVote>();
            try
            {
                // Unlike the two pending setters, this path does not check the list for null or
                // empty first.
                result = await UpdateVoteStatus(approvals, StatusOfApprovalRecord.Unreviewed);
            }
            catch (ArgumentException) { }
            return result;
        }

        public async Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SetAsPendingApproved(List<ApprovalGroupApprovalVote> approvals)
        {
            // Throws ArgumentException when FLBusinessHelper.IsNullOrEmpty returns true for the
            // list.
            return await PendingApproveOrPendingRejectTimecardsAsync(approvals, StatusOfApprovalRecord.PendingApproval);
        }

        public async Task<MultiTransactionResult<ApprovalGroupApprovalVote>> SetAsPendingRejection(List<ApprovalGroupApprovalVote> approvals)
        {
            // Same guard and path as SetAsPendingApproved, but sets PendingRejected, which also
            // stamps RejectedByUser.
            return await PendingApproveOrPendingRejectTimecardsAsync(approvals, StatusOfApprovalRecord.PendingRejected);
        }

        /// <summary>
        /// Every resubmitted timecard gets the same UpdateDate taken once here. Each one is saved
        /// on its own, so earlier saves stay in place if a later item throws.
        /// </summary>
        public async Task<MultiTransactionResult<Timecard>> ResubmitTimecards(List<Timecard> rejectedApprovalTcs)
        {
            var result = new MultiTransactionResult<Timecard>();
            var now = DateTime.UtcNow;

            foreach (var rejApprovalTc in rejectedApprovalTcs)
            {
                var tcList = await _dbOperations.GetAsync<Timecard>(a => a.ID == rejApprovalTc.ID);
                // SingleOrDefault throws if more than one stored timecard shares the ID.
                var dbApprovalTc = tcList?.SingleOrDefault();
                // Only rows still marked as rejections in the database are resubmitted. Others are
                // skipped and add nothing to SuccessResult.
                if (dbApprovalTc.IsRejection == true)
                {
                    // The caller's edits are copied first, and then the flags are reset. Reversing
                    // this order would not matter for the flags, because MapDBTimecard does not
                    // copy them.
                    MapDBTimecard(rejApprovalTc, dbApprovalTc);
                    await UpdateApprovalTimecardAfterResubmit(dbApprovalTc, now);
                    result.SuccessResult.Add(await _dbOperations.SaveAsync(dbApprovalTc, inTransaction: false));
                }
            }

            return result;
        }

        /// <summary>
        /// Resubmits one rejected expense and saves it with its images in a single SaveAsync call.
        /// The result is false when the stored row is not a rejection or when mapping or saving
        /// throws.
        /// </summary>
        public async Task<bool> ResubmitExpense(Timecard rejectedExpense, List<TimecardImage> imageList)
        {
            List<Timecard> dbRejectedExpenseList = new List<Timecard>();
            bool isSuccess = false;
            var now = DateTime.UtcNow;

            // This lookup sits outside the try block, so its failures reach the caller instead of
            // turning into false.
            var dbExpenseList = await _dbOperations.GetAsync<Timecard>(a => a.ID == rejectedExpense.ID);
            var dbRejectedExpense = dbExpenseList?.SingleOrDefault();
            if (dbRejectedExpense.IsRejection == true)
            {
                try
                {
                    MapDBTimecard(rejectedExpense, dbRejectedExpense);
                    dbRejectedExpenseList.Add(dbRejectedExpense);
                    await UpdateApprovalTimecardAfterResubmit(dbRejectedExpense, now);
                    await _dbOperations.SaveAsync(dbRejectedExpenseList, imageList, inTransaction: false);
                    isSuccess = true;
                }
                catch (Exception)
                {
                    isSuccess = false;
                }                
            }
            return isSuccess;
        }

        /// <summary>
        /// Builds the raw SQL for votes in the current user's company and client, with display
        /// descriptions taken from the lookup tables. Table names come from nameof of the table
        /// classes. Renaming one of those classes therefore changes the SQL too.
        /// </summary>
        private string BuildApprovalsQuery(string id = null)
        {
            // Most table names use nameof, but Phases and JobBudgetPhaseCostCode below are plain
            // strings and do not change when a class is renamed.
            string approvalGroupApprovalVote = $"{nameof(ApprovalGroupApprovalVote)}";
            string earnCodeTable = $"{nameof(EarnCodes)}";
            string employeeTable = $"{nameof(Employees)}";
            string equipmentTable = $"{nameof(CasEquipment)}";
            string tradeTable = $"{nameof(Trades)}";
            string shiftTable = $"{nameof(Shifts)}";
            string jobTable = $"{nameof(Jobs)}";
            string phaseTable = "Phases";
            string jobBudgetPhaseCostCodeTable = "JobBudgetPhaseCostCode";
            string costCodeTable = $"{nameof(CostCodes)}";

            // Every vote column is selected under its property name, and each joined key and
            // description is aliased to a vote property with nameof, so the rows fill
            // ApprovalGroupApprovalVote by name. For jobs whose cost_code_method equals
            // JOB_BUDGETED_COST_CODE_METHOD, phase and cost-code descriptions come from the budget
            // table as the trimmed number plus " - " plus the name. For example, phase_no "  10"
            // with the name "Site Work" gives "10 - Site Work". The budget join falls back to a
            // fixed phase value when the vote has no PhaseNo. DISTINCT drops rows that repeat
            // across every selected column.
            string sql = $@"
                SELECT DISTINCT {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.Amount)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.AmountFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ApprovalGroupApprovalVoteID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ApprovalGroupApproverID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ApprovalGroupID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ClientNo)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ClientRowID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CompanyRowID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CostCodeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CostCodeNo)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CreateDate)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CreatedBy)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EarnTypeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EditNote)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EmployeeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EndOdometer)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EndOdometerFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EquipmentFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EquipmentNo)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ExpenseCategoryFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ExpenseCategoryID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ExpensePaymentTypeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ExpensePaymentTypeID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.Format)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.GroupFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.GroupID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.Hours)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.HoursFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.IsDeleted)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.IsSubmitted)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.IsSynced)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.IsValid)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.JCQuantity)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.JCQuantityFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.JobFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ModifiedOn)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.PhaseFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.PhaseNo)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.RateQuantity)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.RateQuantityFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.RejectedByUser)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ShiftFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ShiftNo)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.StartTime)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.StartTimeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.Status)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.StartOdometer)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.StartOdometerFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.StopTime)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.StopTimeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TCDescription)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TCDescriptionFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TimecardDate)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TimecardDateFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TimecardRecordID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TimecardTime)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TimecardTimeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TimecardType)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TimecardVersionGUID)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TradeFlag)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TradeNo)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.UpdateDate)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.UpdatedBy)},
                       {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.UserNo)},
                       {jobTable}.job_no as {nameof(ApprovalGroupApprovalVote.JobNo)},
                       ifnull({jobTable}.job_full_description, '') as {nameof(ApprovalGroupApprovalVote.job_full_description)},
                       {earnCodeTable}.earn_type_no as {nameof(ApprovalGroupApprovalVote.EarnTypeNo)},
                       ifnull({earnCodeTable}.earn_code_full_description, '') as {nameof(ApprovalGroupApprovalVote.earn_code_full_description)},
                       {employeeTable}.employee_no as {nameof(ApprovalGroupApprovalVote.EmployeeNo)},
                       ifnull({employeeTable}.employee_full_description, '') as {nameof(ApprovalGroupApprovalVote.employee_full_description)},
                       {equipmentTable}.equipment_no as {nameof(ApprovalGroupApprovalVote.EquipmentNo)},
                       ifnull({equipmentTable}.equipment_full_description, '') as {nameof(ApprovalGroupApprovalVote.equipment_full_description)},
                       {tradeTable}.trade_no as {nameof(ApprovalGroupApprovalVote.TradeNo)},
                       ifnull({tradeTable}.trade_full_description, '') as {nameof(ApprovalGroupApprovalVote.trade_full_description)},
                       {shiftTable}.shift_no as {nameof(ApprovalGroupApprovalVote.ShiftNo)},
                       ifnull({shiftTable}.shift_full_description, '') as {nameof(ApprovalGroupApprovalVote.shift_full_description)},
                       {phaseTable}.phase_no as {nameof(ApprovalGroupApprovalVote.PhaseNo)},
                       (CASE WHEN {jobTable}.cost_code_method = '{JOB_BUDGETED_COST_CODE_METHOD}'
                              THEN trim({jobBudgetPhaseCostCodeTable}.phase_no) || ' - ' || {jobBudgetPhaseCostCodeTable}.PhaseName
                              ELSE {phaseTable}.phase_full_description
                              END) as {nameof(ApprovalGroupApprovalVote.phase_full_description)},
                       {costCodeTable}.cost_code_no as {nameof(ApprovalGroupApprovalVote.CostCodeNo)},
                       (CASE WHEN {jobTable}.cost_code_method = '{JOB_BUDGETED_COST_CODE_METHOD}'
                              THEN trim({jobBudgetPhaseCostCodeTable}.cost_code_no) || ' - ' || {jobBudgetPhaseCostCodeTable}.CostCodeName
                              ELSE {costCodeTable}.cost_code_full_description
                              END) as {nameof(ApprovalGroupApprovalVote.cost_code_full_description)},
                       (trim({jobBudgetPhaseCostCodeTable}.phase_no) || ' - ' || {jobBudgetPhaseCostCodeTable}.PhaseName) as {nameof(ApprovalGroupApprovalVote.job_phase_full_description)},
                       (trim({jobBudgetPhaseCostCodeTable}.cost_code_no) || ' - ' || {jobBudgetPhaseCostCodeTable}.CostCodeName) as {nameof(ApprovalGroupApprovalVote.job_cost_code_full_description)}    
                FROM {approvalGroupApprovalVote}                                
                LEFT JOIN {jobTable} ON {jobTable}.{"job_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.JobNo)}
                LEFT JOIN {earnCodeTable} ON {earnCodeTable}.{"earn_type_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EarnTypeNo)}
                LEFT JOIN {employeeTable} ON {employeeTable}.{"employee_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EmployeeNo)}
                LEFT JOIN {equipmentTable} ON {equipmentTable}.{"equipment_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.EquipmentNo)}
                LEFT JOIN {tradeTable} ON {tradeTable}.{"trade_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.TradeNo)}
                LEFT JOIN {shiftTable} ON {shiftTable}.{"shift_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ShiftNo)}
                LEFT JOIN {phaseTable} ON {phaseTable}.{"phase_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.PhaseNo)}
                LEFT JOIN {jobBudgetPhaseCostCodeTable} ON {jobBudgetPhaseCostCodeTable}.{"job_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.JobNo)}
                AND {jobBudgetPhaseCostCodeTable}.{"phase_no"} = ifnull({approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.PhaseNo)}, '         1')
                AND {jobBudgetPhaseCostCodeTable}.{"cost_code_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CostCodeNo)}
                LEFT JOIN {costCodeTable} ON {costCodeTable}.{"cost_code_no"} = {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CostCodeNo)}
                WHERE {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.CompanyRowID)} = {UserInfo.CompanyRowID}
                AND {approvalGroupApprovalVote}.{nameof(ApprovalGroupApprovalVote.ClientNo)} = '{UserInfo.ClientID?.Replace("'", "''")}'";

            // The optional ID filter has single quotes doubled, the same way ClientID is handled
            // above. The public methods shown call GetApprovalsAsync without an ID, so they take
            // the unfiltered query.
            if (id != null)
            {
                sql += $" AND {approvalGroupApprovalVote}.ID = '{id.Replace("'", "''")}'";
            }

            return sql;
        }

        /// <summary>
        /// The SQL query fetches every vote for the company and client. The predicate then filters
        /// in memory after the group totals are computed, so the totals count the votes it leaves
        /// out, and it works on the joined descriptions as well as the stored columns. Deleted
        /// rows are removed last, so deleted votes still count toward TotalRequiredApprovers.
        /// </summary>
        private async Task<IEnumerable<ApprovalGroupApprovalVote>> GetApprovalsAsync(Func<ApprovalGroupApprovalVote, bool> predicate, bool listOnly, string id = null)
        {
            // Builds the SQL from UserInfo, so the rows are already limited to the user's company
            // and client before any C# filtering runs.
            string query = BuildApprovalsQuery(id);

            List<ApprovalGroupApprovalVote> approvalsLists = await _dbOperations.QueryAsync<ApprovalGroupApprovalVote>(query);

            // With no rows, the enrichment steps are skipped. The method never returns null,
            // because an empty list comes back in that case.
            if (approvalsLists?.Count > 0)
            {
                // FilterApprovals runs before AssignGroupData, so group totals count votes whose
                // job or cost code was just cleared.
                approvalsLists = await FilterApprovals(approvalsLists, listOnly);
                // From this point the list holds only votes on the user's approver rows, while
                // totals were computed over the whole company and client set.
                approvalsLists = await AssignGroupData(approvalsLists);

                if (predicate != null)
                {
                    // The predicate sees the enriched fields, such as CurrentUserStatus,
                    // TotalRequiredApprovers and the cleared job values, not only the raw columns.
                    approvalsLists = approvalsLists.ToList().Where(predicate).ToList();
                }

                approvalsLists = approvalsLists.Where(a => !a.IsDeleted).ToList();
            }

            return approvalsLists ?? new List<ApprovalGroupApprovalVote>();
        }

        /// <summary>
        /// Limits each vote to the jobs that MaintenanceBusiness.GetJobsAsync(true) returns. When
        /// listOnly is false it also limits the cost code to those allowed for the job, phase and
        /// user role. The objects in the list are changed in place and the same list is returned.
        /// </summary>
        private async Task<List<ApprovalGroupApprovalVote>> FilterApprovals(List<ApprovalGroupApprovalVote> approvals, bool listOnly)
        {
            var maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);
            var jobs = await maintenanceBusiness.GetJobsAsync(true);
            var updatedJobNos = approvals.Select(o => o.JobNo);
            // Narrows the job list to jobs that appear on some vote, so the per-vote lookup below
            // searches fewer entries.
            jobs = jobs.Where(o => updatedJobNos.Contains(o.job_no)).ToList();

            var jobsUnfiltered = new List<Jobs>();
            var costCodesUnfiltered = new List<CostCodes>();
            var jobCostCodeFiltersUnfiltered = new List<JobCostCodeFilter>();
            // These empty defaults stay in place when listOnly is true, and the loop does not read
            // them then.
            var companySettings = new CompanySetting();

            if (!listOnly)
            {
                // Loads every undeleted job of the company, not just the filtered list, so the
                // budgeted check and the cost-code method can still be read for a job the first
                // filter dropped.
                jobsUnfiltered = await _dbOperations.GetAsync<Jobs>(j => j.company_no == UserInfo.CompanyNo && j.IsDeleted == false);
                // Converted to a string because JobCostCodeFilter stores RoleID as text.
                var userRoleIdString = UserInfo.RoleID.ToString();
                costCodesUnfiltered = await _dbOperations.GetAsync<CostCodes>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
                jobCostCodeFiltersUnfiltered = await _dbOperations.GetAsync<JobCostCodeFilter>(o => o.RoleID == userRoleIdString && o.IsDeleted == false);
                companySettings = await _settingsBusiness.GetCompanySettingsAsync();
            }

            foreach (var vote in approvals)
            {
                var job = jobs.FirstOrDefault(j => j.job_no == vote.JobNo);

                if (!listOnly) //only grab full data when the whole object is needed
                {
                    var jobUnfiltered = jobsUnfiltered.FirstOrDefault(j => j.job_no == vote.JobNo);
                    // Builds the allowed cost-code list from the job's cost-code method, job
                    // number and phase together with the role filters and company settings.
                    var costCodeList = maintenanceBusiness.FilterCostCodes(costCodesUnfiltered, jobCostCodeFiltersUnfiltered,
                        companySettings, jobCostCodeMethod: jobUnfiltered?.cost_code_method, jobNo: vote.JobNo, phaseNo: vote.PhaseNo);
                    // Budgeted jobs take both descriptions from the job-budget columns of the SQL.
                    // An empty string replaces a missing value.
                    if (vote.JobNo != null && IsJobBudgeted(jobUnfiltered))
                    {
                        vote.phase_full_description = vote.job_phase_full_description ?? "";
                        vote.cost_code_full_description = vote.job_cost_code_full_description ?? "";
                    }
                    else
                    {
                        // Other jobs keep the looked-up description only when the vote's code is
                        // allowed. For example, a code of "200" with allowed ["100","300"] gets an
                        // empty description.
                        vote.cost_code_full_description = costCodeList.Contains(vote.CostCodeNo) ? vote.cost_code_full_description ?? "" : "";
                    }
                    // A code that is not allowed is replaced by an empty string. This step must
                    // come before JobNo is cleared below, because FilterCostCodes reads
                    // vote.JobNo.
                    vote.CostCodeNo = costCodeList.FirstOrDefault(x => x == vote.CostCodeNo) ?? "";
                }
                // Clears the job description and number when the job is not in the filtered list,
                // so a vote never shows a job the user cannot see.
                vote.job_full_description = job != null ? vote.job_full_description : "";
                vote.JobNo = job != null ? job.job_no : "";
            }

            return approvals;
        }

        /// <summary>
        /// Keeps only votes held by one of the user's approver rows in the current company. It
        /// stamps the user's name on each kept vote and sets the approval-method totals.
        /// </summary>
        private async Task<List<ApprovalGroupApprovalVote>> AssignGroupData(List<ApprovalGroupApprovalVote> allApprovalsList)
        {
            // A null predicate loads every approval group. The groups are then matched to votes by
            // comparing the string ID with ApprovalGroupID.ToString().
            var groupsList = await _dbOperations.GetAsync<ApprovalGroup>(null);
            // UserID is a string in UserInfo, while the approver and user tables compare it as a
            // number, so it is converted once here.
            var userIdInt = UtilityService.SafeCastStringToNullableInt(UserInfo.UserID);

            var groupsForUser = groupsList.Where(
                                            x => allApprovalsList.Select
                                                 (y => y.ApprovalGroupID.ToString()).Contains(x.ID));
            // Unlike GetAllApproverIdsForUser, this lookup also requires the current CompanyRowID,
            // so approver rows from other companies do not qualify a vote.
            var approverForUser = await _dbOperations.GetAsync<ApprovalGroupApprover>(
                                            x => x.UserID == userIdInt &&
                                                 x.CompanyRowID == UserInfo.CompanyRowID);
            var approvalGroupApproverIDsForUser = approverForUser.Select(x => x.ID).ToList();
            // Approver IDs are strings, so the vote's numeric ApprovalGroupApproverID is converted
            // to a string before matching.
            var approvalsListForUser = allApprovalsList?.Where(x => approvalGroupApproverIDsForUser.Contains(x.ApprovalGroupApproverID.ToString())).ToList();

            var memberDetails = await _dbOperations.GetAsync<Users>(x => x.UserID == userIdInt);
            // The same user row is stamped on every kept vote. When no row exists, the three name
            // fields become null.
            var member = memberDetails.FirstOrDefault();

            foreach (var approval in approvalsListForUser)
            {
                // CurrentUserStatus is a copy of this vote's own Status, so predicates can read it
                // after the list is built.
                approval.CurrentUserStatus = (approval?.Status ?? 0);
                approval.UserFirstName = member?.FirstName;
                approval.UserLastName = member?.LastName;
                approval.UserName = member?.UserName;

                var group = groupsForUser?.FirstOrDefault
                          (g => g.ID == approval.ApprovalGroupID.ToString());

                // Under AllMustApprove, every vote that shares this vote's TimecardVersionGUID
                // counts as one required approver. Two null GUIDs count as a match, so all votes
                // without a version are grouped together. Example: three votes on one version, two
                // of them Approved, give TotalRequiredApprovers 3 and TotalApprovals 2.
                if (group.ApprovalVoteMethod == (int)ApprovalVoteMethod.AllMustApprove)
                {
                    approval.ApprovalVoteMethod = (int)ApprovalVoteMethod.AllMustApprove;
                    // Counts over allApprovalsList, which still includes other approvers' votes,
                    // not just the user's. That is why the total reflects every approver on the
                    // version.
                    var votesTotal = allApprovalsList.Where(x =>
                                {
                                    if (x.TimecardVersionGUID == null && approval.TimecardVersionGUID == null)
                                        return true;
                                    else if (x.TimecardVersionGUID == null || approval.TimecardVersionGUID == null)
                                        return false;
                                    else
                                        return x.TimecardVersionGUID == approval.TimecardVersionGUID;
                                });
                    approval.TotalRequiredApprovers = votesTotal?.Count() ?? 0;
                    approval.TotalApprovals = votesTotal?.Where(v => v.Status == (byte)StatusOfApprovalRecord.Approved)?.Count() ?? 0;
                }
                else
                {
                    // A value of -1 marks that no approver count applies under OneMustApprove, so
                    // readers must not treat it as a real count.
                    approval.TotalRequiredApprovers = -1;
                    approval.ApprovalVoteMethod = (int)ApprovalVoteMethod.OneMustApprove;
                }
            }

            return approvalsListForUser;
        }

        /// <summary>
        /// Reads the stored votes whose IDs appear in voteList and copies the caller's field edits
        /// onto them. It changes status and saves only those whose ApprovalGroupApproverID is one
        /// of the user's approver IDs. Other matched votes are edited in memory and are not saved.
        /// </summary>
        private async Task<MultiTransactionResult<ApprovalGroupApprovalVote>> UpdateVoteStatus(List<ApprovalGroupApprovalVote> voteList, StatusOfApprovalRecord? status = null, bool isSubmit = false)
        {
            var result = new MultiTransactionResult<ApprovalGroupApprovalVote>();

            var frontEndIDs = voteList.Select(v => v.ID);
            // IDs from the caller that are not in the database are ignored. If none match, the
            // empty result is returned.
            var dbVotes = await _dbOperations.GetAsync<ApprovalGroupApprovalVote>(x => frontEndIDs.Contains(x.ID));

            if (dbVotes.Any())
            {

                var approverIdList = await GetAllApproverIdsForUser();
                var now = DateTime.UtcNow;

                foreach (var v in dbVotes)
                {
                    // When voteList has the same ID twice, the first entry supplies the field
                    // values.
                    var vote = voteList.FirstOrDefault(fv => fv.ID == v.ID);
                    // Copies the editable fields before the status is set. MapDBApprovalVote does
                    // not touch Status, so the stored status is still the one tested below.
                    MapDBApprovalVote(vote, v);
                    v.IsSynced = false;
                    v.UpdateDate = now;
                    v.UpdatedBy = UserInfo.UserName;
                    if (approverIdList.Contains(v.ApprovalGroupApproverID))
                    {
                        if (!isSubmit)
                        {
                            // Each non-submit caller passes a status, so Value is read only on
                            // that path.
                            v.Status = (byte)status.Value;
                            if (v.Status == (byte)StatusOfApprovalRecord.PendingRejected)
                            {
                                // Overrides the RejectedByUser value copied from the caller with
                                // the acting user's name whenever the new status is
                                // PendingRejected.
                                v.RejectedByUser = UserInfo.UserName;
                            }
                        }
                        else
                        {
                            // On submit, PendingApproval becomes Approved and every other stored
                            // status becomes Rejected. For example, Unreviewed and PendingRejected
                            // both end as Rejected.
                            var newStatus = v.Status == (byte)StatusOfApprovalRecord.PendingApproval
                                          ? StatusOfApprovalRecord.Approved
                                          : StatusOfApprovalRecord.Rejected;
                            v.Status = (byte)newStatus;
                        }

                        // Called with isRejection left false, so only the vote is saved and its
                        // timecard is left unchanged.
                        await UpdateApproval(v, now);
                    }
                }

                // Adds the caller's list as passed, not the stored rows, whenever at least one
                // stored vote matched.
                result.SuccessResult.AddRange(voteList);
            }
            return result;
        }

        /// <summary>
        /// Copies the editable values and their flags onto the stored vote. ID, Status,
        /// ApprovalGroupApproverID, TimecardRecordID, IsDeleted and the sync fields keep their
        /// stored values. TimecardTime falls back to TimecardDate when it is null.
        /// </summary>
        private void MapDBApprovalVote(ApprovalGroupApprovalVote vote, ApprovalGroupApprovalVote dbVote)
        {
            dbVote.Amount = vote.Amount;
            dbVote.CostCodeNo = vote.CostCodeNo;
            dbVote.EarnTypeNo = vote.EarnTypeNo;
            dbVote.EmployeeNo = vote.EmployeeNo;
            dbVote.EquipmentNo = vote.EquipmentNo;
            dbVote.EditNote = vote.EditNote;
            dbVote.RejectedByUser = vote.RejectedByUser;
            dbVote.Hours = vote.Hours;
            dbVote.IsValid = vote.IsValid;
            dbVote.JCQuantity = vote.JCQuantity;
            dbVote.JobNo = vote.JobNo;
            dbVote.PhaseNo = vote.PhaseNo;
            dbVote.ShiftNo = vote.ShiftNo;
            dbVote.StartTime = vote.StartTime;
            dbVote.StopTime = vote.StopTime;
            dbVote.TCDescription = vote.TCDescription;
            dbVote.TimecardDate = vote.TimecardDate;
            dbVote.TimecardTime = vote.TimecardTime ?? vote.TimecardDate;
            dbVote.TradeNo = vote.TradeNo;
            dbVote.AmountFlag = vote.AmountFlag;
            dbVote.CostCodeFlag = vote.CostCodeFlag;
            dbVote.EarnTypeFlag = vote.EarnTypeFlag;
            dbVote.EmployeeFlag = vote.EmployeeFlag;
            dbVote.EquipmentFlag = vote.EquipmentFlag;
            dbVote.GroupFlag = vote.GroupFlag;
            dbVote.HoursFlag = vote.HoursFlag;
            dbVote.JCQuantityFlag = vote.JCQuantityFlag;
            dbVote.JobFlag = vote.JobFlag;
            dbVote.PhaseFlag = vote.PhaseFlag;
            dbVote.ShiftFlag = vote.ShiftFlag;
            dbVote.StartTimeFlag = vote.StartTimeFlag;
            dbVote.StopTimeFlag = vote.StopTimeFlag;
            dbVote.TCDescriptionFlag = vote.TCDescriptionFlag;
            dbVote.TimecardDateFlag = vote.TimecardDateFlag;
            dbVote.TimecardTimeFlag = vote.TimecardTimeFlag;
            dbVote.TradeFlag = vote.TradeFlag;
            dbVote.EndOdometer = vote.EndOdometer;
            dbVote.EndOdometerFlag = vote.EndOdometerFlag;
            dbVote.ExpenseCategoryFlag = vote.ExpenseCategoryFlag;
            dbVote.ExpenseCategoryID = vote.ExpenseCategoryID;
            dbVote.ExpensePaymentTypeFlag = vote.ExpensePaymentTypeFlag;
            dbVote.ExpensePaymentTypeID = vote.ExpensePaymentTypeID;
            dbVote.RateQuantity = vote.RateQuantity;
            dbVote.RateQuantityFlag = vote.RateQuantityFlag;
            dbVote.StartOdometer = vote.StartOdometer;
            dbVote.StartOdometerFlag = vote.StartOdometerFlag;
            dbVote.TimecardType = vote.TimecardType;
        }

        /// <summary>
        /// Same copy for timecards, with the same TimecardTime fallback. EditNote, RejectedByUser
        /// and the rejection, resubmit and sync flags are not copied, so the reset step alone
        /// controls them.
        /// </summary>
        private void MapDBTimecard(Timecard timecard, Timecard dbTimecard)
        {
            dbTimecard.Amount = timecard.Amount;
            dbTimecard.CostCodeNo = timecard.CostCodeNo;
            dbTimecard.EarnTypeNo = timecard.EarnTypeNo;
            dbTimecard.EmployeeNo = timecard.EmployeeNo;
            dbTimecard.EquipmentNo = timecard.EquipmentNo;
            dbTimecard.Hours = timecard.Hours;
            dbTimecard.IsValid = timecard.IsValid;
            dbTimecard.JCQuantity = timecard.JCQuantity;
            dbTimecard.JobNo = timecard.JobNo;
            dbTimecard.PhaseNo = timecard.PhaseNo;
            dbTimecard.ShiftNo = timecard.ShiftNo;
            dbTimecard.StartTime = timecard.StartTime;
            dbTimecard.StopTime = timecard.StopTime;
            dbTimecard.TCDescription = timecard.TCDescription;
            dbTimecard.TimecardDate = timecard.TimecardDate;
            dbTimecard.TimecardTime = timecard.TimecardTime ?? timecard.TimecardDate;
            dbTimecard.TradeNo = timecard.TradeNo;
            dbTimecard.AmountFlag = timecard.AmountFlag;
            dbTimecard.CostCodeFlag = timecard.CostCodeFlag;
            dbTimecard.EarnTypeFlag = timecard.EarnTypeFlag;
            dbTimecard.EmployeeFlag = timecard.EmployeeFlag;
            dbTimecard.EquipmentFlag = timecard.EquipmentFlag;
            dbTimecard.GroupFlag = timecard.GroupFlag;
            dbTimecard.HoursFlag = timecard.HoursFlag;
            dbTimecard.JCQuantityFlag = timecard.JCQuantityFlag;
            dbTimecard.JobFlag = timecard.JobFlag;
            dbTimecard.PhaseFlag = timecard.PhaseFlag;
            dbTimecard.ShiftFlag = timecard.ShiftFlag;
            dbTimecard.StartTimeFlag = timecard.StartTimeFlag;
            dbTimecard.StopTimeFlag = timecard.StopTimeFlag;
            dbTimecard.TCDescriptionFlag = timecard.TCDescriptionFlag;
            dbTimecard.TimecardDateFlag = timecard.TimecardDateFlag;
            dbTimecard.TimecardTimeFlag = timecard.TimecardTimeFlag;
            dbTimecard.TradeFlag = timecard.TradeFlag;
            dbTimecard.EndOdometer = timecard.EndOdometer;
            dbTimecard.EndOdometerFlag = timecard.EndOdometerFlag;
            dbTimecard.ExpenseCategoryFlag = timecard.ExpenseCategoryFlag;
            dbTimecard.ExpenseCategoryID = timecard.ExpenseCategoryID;
            dbTimecard.ExpensePaymentTypeFlag = timecard.ExpensePaymentTypeFlag;
            dbTimecard.ExpensePaymentTypeID = timecard.ExpensePaymentTypeID;
            dbTimecard.RateQuantity = timecard.RateQuantity;
            dbTimecard.RateQuantityFlag = timecard.RateQuantityFlag;
            dbTimecard.StartOdometer = timecard.StartOdometer;
            dbTimecard.StartOdometerFlag = timecard.StartOdometerFlag;
            dbTimecard.TimecardType = timecard.TimecardType;
        }

        /// <summary>
        /// Collects the IDs of all of the user's approver rows in any company, converted from
        /// stored strings to ints so they compare with a vote's ApprovalGroupApproverID.
        /// </summary>
        private async Task<List<int>> GetAllApproverIdsForUser()
        {
            var idsAsInts = new List<int>();
            var userId = UtilityService.SafeCastStringToNullableInt(UserInfo.UserID);
            var approverIDsForUser =
                (await _dbOperations.GetAsync<ApprovalGroupApprover>(a => a.UserID == userId)).Select(a => a.ID).ToList();

            foreach (var id in approverIDsForUser)
            {
                idsAsInts.Add(UtilityService.SafeCastStringToNullableInt(id).Value);
            }

            return idsAsInts;
        }

        private async Task<MultiTransactionResult<ApprovalGroupApprovalVote>> PendingApproveOrPendingRejectTimecardsAsync(List<ApprovalGroupApprovalVote> approvals,
                                                                                                                          StatusOfApprovalRecord status)
        {
            if (FLBusinessHelper.IsNullOrEmpty(approvals))
            {
                // The exception message is the vote type's name, and the list is neither saved nor
                // read.
                throw new ArgumentException(nameof(ApprovalGroupApprovalVote));
            }

            return await UpdateVoteStatus(approvals, status);
        }

        /// <summary>
        /// Only sets flags and the timestamp, so the timecard reads as a resubmitted item waiting
        /// for sync rather than a rejection. It contains no await and does not save, so the caller
        /// must save afterwards.
        /// </summary>
        private async Task UpdateApprovalTimecardAfterResubmit(Timecard approvalTc, DateTime now)
        {
            approvalTc.IsSubmitted = false;
            approvalTc.IsSynced = false;
            approvalTc.IsRejection = false;
            approvalTc.IsResubmit = true;
            approvalTc.UpdateDate = now;
        }

        /// <summary>
        /// When isRejection is true, the vote's timecard is found by comparing its ID with
        /// TimecardRecordID.ToString() and is saved as a rejection before the vote itself is saved.
        /// </summary>
        private async Task UpdateApproval(ApprovalGroupApprovalVote approval, DateTime now, bool isRejection = false)
        {
            if (isRejection)
            {
                var approvalTimecardList = await _dbOperations.GetAsync<Timecard>(x => x.ID == approval.TimecardRecordID.ToString());
                var approvalTimecard = approvalTimecardList.FirstOrDefault();
                await UpdateApprovalRejectionTimecard(approvalTimecard, now);
            }
            approval.IsSynced = false;
            approval.UpdateDate = now;
            approval.UpdatedBy = UserInfo.UserName;
            // This save is separate from the timecard save in the rejection branch. Each call
            // passes inTransaction false, so a failure here leaves an earlier timecard save in
            // place.
            await _dbOperations.SaveAsync(approval, inTransaction: false);
        }

        /// <summary>
        /// Marks the timecard as a rejection, stamps it unsynced and saves it immediately.
        /// </summary>
        private async Task UpdateApprovalRejectionTimecard(Timecard approvalTc, DateTime now)
        {
            approvalTc.IsSynced = false;
            approvalTc.IsRejection = true;
            approvalTc.UpdateDate = now;
            await _dbOperations.SaveAsync(approvalTc, inTransaction: false);
        }
    }
}
