/*
 * Budget key of phase, cost code and cost class within a job, holding all five parts, company and
 * job included, both as a number and as an id string, plus a record_status.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class JobBudgets : CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string phase_no { get; set; }
        public string cost_code_no { get; set; }
        public string cost_class_no { get; set; }

        public string company_id { get; set; }
        public string job_id { get; set; }
        public string phase_id { get; set; }
        public string cost_code_id { get; set; }
        public string cost_class_id { get; set; }
        public string record_status { get; set; }
    }
}
