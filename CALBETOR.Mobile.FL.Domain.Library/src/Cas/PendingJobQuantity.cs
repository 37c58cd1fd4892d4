/*
 * Quantity entry for a job phase and cost code on a date, with a unit, decimal quantity, notes,
 * the creating user and row_created_on.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PendingJobQuantity : CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public DateTime date { get; set; }
        public string phase_no { get; set; }
        public string cost_code_no { get; set; }
        public string unit_no { get; set; }
        public decimal quantity { get; set; }
        public string notes { get; set; }
        public string md_user { get; set; }
        public string job_qty_created { get; set; }
        /// <summary>
        /// Nullable, so it reads null until assigned.
        /// </summary>
        public int? job_trx_row_unique_id { get; set; }
        public DateTime row_created_on { get; set; }
        /// <summary>
        /// These id strings pair with the five number fields for company, job, phase, cost code and
        /// unit.
        /// </summary>
        public string company_id { get; set; }
        public string cost_code_id { get; set; }
        public string job_id { get; set; }
        public string phase_id { get; set; }
        public string unit_id { get; set; }
        public int? UserID { get; set; }
        public string UserName { get; set; }
    }
}
