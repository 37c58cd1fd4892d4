/*
 * Describes one labor entry on a job for a date: the employee, start and end times, phase, cost
 * code, shift and trade with their descriptions, plus hours, earn type, amount and approval
 * status.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogLabor
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public string EmployeeNo { get; set; }
        public string EmployeeFullDescription { get; set; }
        /// <summary>
        /// StartTime and EndTime are nullable while Hours is a plain decimal, so hours can be
        /// present without a time span.
        /// </summary>
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public string PhaseNo { get; set; }
        public string PhaseFullDescription { get; set; }
        public string CostCodeNo { get; set; }
        public string CostCodeFullDescription { get; set; }
        public string ShiftNo { get; set; }
        public string ShiftFullDescription { get; set; }
        public string TradeNo { get; set; }
        public string TradeFullDescription { get; set; }
        public decimal Hours { get; set; }
        public string EarnTypeNo { get; set; }
        public decimal Amount { get; set; }
        public string ApprovalStatus { get; set; }
    }
}
