/*
 * Budget line joining a job's phase and cost code with their names, unit and cost class, each
 * status in its own string, and a nullable row_modified_on.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class JobBudgetPhaseCostCode : CasSyncTable
    {
        /// <summary>
        /// Nullable, unlike the int company_no on the other classes in this library.
        /// </summary>
        public int? company_no { get; set; }
        public string job_no { get; set; }
        public string phase_no { get; set; }
        public string PhaseName { get; set; }
        public string cost_code_no { get; set; }
        public string CostCodeName { get; set; }
        public string UnitOfMeasureNo { get; set; }
        public string CostClassNo { get; set; }
        public string record_status { get; set; }
        public string cost_code_status { get; set; }
        public string phase_status { get; set; }
        public DateTime? row_modified_on { get; set; }
    }
}
