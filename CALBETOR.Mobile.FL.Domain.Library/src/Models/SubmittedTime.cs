/*
 * Represents one submitted time entry for display. It holds the date, job, employee, start and
 * stop times, cost code, phase, shift, trade and equipment with their descriptions, plus hours,
 * earn type, amount, quantity, approval status, approver, submitter, entry time and votes.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SubmittedTime
    {
        public DateTime? TimecardDate { get; set; }
        public string JobNo { get; set; }
        public string JobFullDescription { get; set; }
        public string EmployeeNo { get; set; }
        public string EmployeeLastName { get; set; }
        public string EmployeeFullDescription { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? StopTime { get; set; }
        public string CostCodeNo { get; set; }
        public string CostCodeFullDescription { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Hours and Amount are non-nullable and read 0 when unset, while Quantity is nullable.
        /// </summary>
        public decimal Hours { get; set; }
        public string EarnTypeNo { get; set; }
        public decimal Amount { get; set; }
        public string Approver { get; set; }
        public string EquipmentNo { get; set; }
        public string EquipmentFullDescription { get; set; }
        public decimal? Quantity { get; set; }
        public string SubmittedBy { get; set; }
        public string ShiftNo { get; set; }
        public string ShiftFullDescription { get; set; }
        public string TradeNo { get; set; }
        public string TradeFullDescription { get; set; }
        public string PhaseNo { get; set; }
        public string PhaseFullDescription { get; set; }
        public string ApprovalStatus { get; set; }
        /// <summary>
        /// EntryDateTime is kept apart from TimecardDate and from the start and stop times.
        /// </summary>
        public DateTime? EntryDateTime { get; set; }
        /// <summary>
        /// ApprovalVotes holds ApprovalGroupApprovalVote records, each with its own flag for each
        /// field.
        /// </summary>
        public List<CloudStorage.ApprovalGroupApprovalVote> ApprovalVotes { get; set; }
    }
}
