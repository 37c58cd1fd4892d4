/*
 * Represents one submitted expense row for display. It holds the employee, job, phase, cost code,
 * earn type and expense category, mileage and odometer readings, amount, quantity and rate,
 * attachment count, approval status and approver, and the votes cast on it.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SubmittedExpense
    {
        public DateTime? TimecardDate { get; set; }
        public string EmployeeNo { get; set; }
        public string EmployeeLastName { get; set; }
        public string EmployeeFullDescription { get; set; }
        public string JobNo { get; set; }
        public string JobFullDescription { get; set; }
        public string PhaseNo { get; set; }
        public string PhaseFullDescription { get; set; }
        public string CostCodeNo { get; set; }
        public string CostCodeFullDescription { get; set; }
        public string EarnTypeNo { get; set; }
        public string ExpenseCategoryDescription { get; set; }
        /// <summary>
        /// Miles, the odometer readings, Quantity and Rate are nullable, while Amount reads 0 when
        /// unset. Miles is stored alongside OdometerStart and OdometerEnd and is not computed from
        /// them here.
        /// </summary>
        public decimal? Miles { get; set; }
        public decimal? OdometerStart { get; set; }
        public decimal? OdometerEnd { get; set; }
        public decimal Amount { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? Rate { get; set; }
        public string Description { get; set; }
        public int AttachmentCount { get; set; }
        public string ApprovalStatus { get; set; }
        public string Approver { get; set; }
        public DateTime? RowModifiedOn { get; set; }
        public string SubmittedBy { get; set; }
        /// <summary>
        /// ApprovalVotes uses the same vote type as approvals, including its expense-only flags.
        /// </summary>
        public List<CloudStorage.ApprovalGroupApprovalVote> ApprovalVotes { get; set; }
    }
}
