/*
 * Inventory usage entry for a job and date: an item, a decimal quantity, unit and unit_cost, a
 * source named by from_flag and from_no, and a target phase and cost code.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PendingInventoryUsage : CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public DateTime date { get; set; }
        public string item_no { get; set; }
        public string from_flag { get; set; }
        public string from_no { get; set; }
        public decimal quantity { get; set; }
        public string unit_no { get; set; }
        public decimal unit_cost { get; set; }
        public string to_phase_no { get; set; }
        public string to_cost_code_no { get; set; }
        public string md_user { get; set; }
        /// <summary>
        /// UserID is nullable while md_user and UserName are strings; all three are set
        /// independently.
        /// </summary>
        public int? UserID { get; set; }
        public string UserName { get; set; }
        public DateTime row_created_on { get; set; }
    }
}
