/*
 * Selects and shapes a submitted-expense report: grouping, a named date range or explicit start
 * and end dates, employees, jobs, expense categories, displayed columns and a toggle for an amount
 * subtotal.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SubmittedExpenseFilter
    {
        public string GroupBy { get; set; }
        public string DateRange { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public IEnumerable<Cas.Employees> Employees { get; set; }
        public IEnumerable<Cas.Jobs> Jobs { get; set; }
        public IEnumerable<CloudStorage.ExpenseCategory> ExpenseCategories { get; set; }
        public string[] Columns { get; set; }
        public bool ShowAmountSubtotal { get; set; }

    }
}
