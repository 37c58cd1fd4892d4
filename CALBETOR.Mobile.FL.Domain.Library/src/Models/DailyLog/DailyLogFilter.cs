/*
 * Selects daily logs by date, jobs and category names. Date is non-nullable, so an unset filter
 * holds DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogFilter
    {
        public string DateTitle { get; set; }
        public DateTime Date { get; set; }
        public IEnumerable<Cas.Jobs> Jobs { get; set; }
        public IEnumerable<string> Categories { get; set; }
    }
}
