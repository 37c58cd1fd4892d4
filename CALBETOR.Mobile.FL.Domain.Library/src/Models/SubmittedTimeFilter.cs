/*
 * Selects and shapes a submitted-time report: grouping, a named date range or explicit dates,
 * jobs, employees, users, displayed columns, approval statuses, and toggles for hours and amount
 * subtotals.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SubmittedTimeFilter
    {
        public string GroupBy { get; set; }
        public string DateRange { get; set; }
        /// <summary>
        /// Both dates are nullable, so either bound may be absent.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public IEnumerable<Cas.Jobs> Jobs { get; set; }
        public IEnumerable<Cas.Employees> Employees { get; set; }
        public IEnumerable<Common.Domain.Library.Services.Users> Users { get; set; }
        public string[] Columns { get; set; }
        public string[] ApprovalStatuses { get; set; }
        public bool ShowHoursSubtotal { get; set; }
        public bool ShowAmountSubtotal { get; set; }
    }
}
