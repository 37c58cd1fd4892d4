/*
 * Records one approver's vote on one version of a timecard or expense entry: a copy of the entry's
 * values, a nullable flag for each field, and the group, approver and totals that place the vote
 * in its approval. Like Approval, it inherits CloudSyncTable and implements ISqLitePushPullRecord.
 * Approval, SubmittedTime and SubmittedExpense each hold lists of it.
 */
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class ApprovalGroupApprovalVote : Common.Domain.Library.Sync.CloudSyncTable, Common.Domain.Library.Contracts.ISqLitePushPullRecord
    {
        // Pk
        public int ApprovalGroupApprovalVoteID { get; set; }
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        /// <summary>
        /// TimecardVersionGUID is nullable, while TimecardRecordID and RecordID are not and read as
        /// Guid.Empty when unset.
        /// </summary>
        public Guid? TimecardVersionGUID { get; set; }
        public Guid TimecardRecordID { get; set; }
        public string EmployeeNo { get; set; }
        public string EarnTypeNo { get; set; }
        public decimal Amount { get; set; }
        public decimal? JCQuantity { get; set; }
        public decimal Hours { get; set; }
        public string JobNo { get; set; }
        public string PhaseNo { get; set; }
        public string CostCodeNo { get; set; }
        public string TradeNo { get; set; }
        public string ShiftNo { get; set; }
        public string EquipmentNo { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? StopTime { get; set; }
        public DateTime? TimecardDate { get; set; }
        public DateTime? TimecardTime { get; set; }
        public byte? Format { get; set; }
        public string TCDescription { get; set; }
        public string GroupID { get; set; }
        public int ApprovalGroupID { get; set; }
        public int ApprovalGroupApproverID { get; set; }
        public Guid RecordID { get; set; }
        public byte Status { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }

        // Vote values
        public bool? EmployeeFlag { get; set; }
        public bool? EarnTypeFlag { get; set; }
        public bool? AmountFlag { get; set; }
        public bool? JCQuantityFlag { get; set; }
        public bool? HoursFlag { get; set; }
        public bool? JobFlag { get; set; }
        public bool? PhaseFlag { get; set; }
        public bool? CostCodeFlag { get; set; }
        public bool? TradeFlag { get; set; }
        public bool? ShiftFlag { get; set; }
        public bool? EquipmentFlag { get; set; }
        public bool? StartTimeFlag { get; set; }
        public bool? StopTimeFlag { get; set; }
        public bool? TimecardDateFlag { get; set; }
        public bool? TimecardTimeFlag { get; set; }
        public bool? TCDescriptionFlag { get; set; }
        public bool? GroupFlag { get; set; }

        // Expense only
        public bool? ExpenseCategoryFlag { get; set; }
        /// <summary>
        /// These flags pair with ExpenseCategoryID, ExpensePaymentTypeID, StartOdometer,
        /// EndOdometer and RateQuantity below.
        /// </summary>
        public bool? ExpensePaymentTypeFlag { get; set; }
        public bool? StartOdometerFlag { get; set; }
        public bool? EndOdometerFlag { get; set; }
        public bool? RateQuantityFlag { get; set; }

        public string EditNote { get; set; }
        public string RejectedByUser { get; set; }
        public int UserId { get; set; }
        public byte TimecardType { get; set; }
        public int? ExpenseCategoryID { get; set; }
        public byte? ExpensePaymentTypeID { get; set; }
        public decimal? StartOdometer { get; set; }
        public decimal? EndOdometer { get; set; }
        public decimal? RateQuantity { get; set; }

        public string ClientNo { get; set; }
        /// <summary>
        /// UserNo is derived. Its getter formats UserId, so a UserId of 42 reads as "42", and its
        /// setter discards the value, so assigning "abc" still leaves "42". Set UserId to change
        /// it.
        /// </summary>
        public string UserNo { get { return UserId.ToString(); } set { } }
        public string ApproverUsername { get; set; }
        public int TotalRequiredApprovers { get; set; }
        public int TotalApprovals { get; set; }
        public int ApprovalVoteMethod { get; set; }
        /// <summary>
        /// Approver is virtual and starts as null, and nothing here loads it from
        /// ApprovalGroupApproverID.
        /// </summary>
        public virtual ApprovalGroupApprover Approver { get; set; }
    }
}
