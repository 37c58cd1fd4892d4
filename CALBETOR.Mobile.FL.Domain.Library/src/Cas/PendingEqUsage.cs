/*
 * Equipment usage entry for a job, phase, cost code and cost class on a booking date, with decimal
 * units, a unit_type, the creating user and row_created_on.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PendingEqUsage : CasSyncTable
    {
        public int company_no { get; set; }
        public string equipment_no { get; set; }
        public DateTime date_booked { get; set; }
        public string job_no { get; set; }
        public string phase_no { get; set; }
        public string cost_code_no { get; set; }
        public string cost_class_no { get; set; }
        public decimal units { get; set; }
        public string unit_type { get; set; }
        public string md_user { get; set; }
        public string eq_usage_created { get; set; }
        /// <summary>
        /// Each id string below pairs with one of the six number fields above, so both forms are
        /// set separately on one object.
        /// </summary>
        public string company_id { get; set; }
        public string cost_class_id { get; set; }
        public string cost_code_id { get; set; }
        public string equipment_id { get; set; }
        public string job_id { get; set; }
        public string phase_id { get; set; }
        /// <summary>
        /// Nullable, so it stays null until assigned.
        /// </summary>
        public int? eq_usage_row_unique_id { get; set; }
        public int? UserID { get; set; }
        public string UserName { get; set; }
        public DateTime row_created_on { get; set; }
    }
}
