/*
 * Selects submitted purchase orders by grouping, date range, a range of purchase order numbers,
 * jobs and vendors.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SubmittedPOFilter
    {
        public string GroupBy { get; set; }
        public string DateRange { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// The purchase order number bounds are strings, not numbers.
        /// </summary>
        public string StartPONumber { get; set; }
        public string EndPONumber { get; set; }
        public IEnumerable<Cas.Jobs> Jobs { get; set; }
        public IEnumerable<Cas.Vendors> Vendors { get; set; }
    }
}
