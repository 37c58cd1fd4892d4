/*
 * Cost code as set up on one job phase, with description, status and method strings, number and id
 * pairs for company, job, phase and cost code, and a um_no that has no id partner.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class JobCostCodes : CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string phase_no { get; set; }
        public string cost_code_no { get; set; }
        public string description { get; set; }
        public string cost_code_status { get; set; }
        public string cost_code_method { get; set; }
        public string record_status { get; set; }
        public string company_id { get; set; }
        public string cost_code_id { get; set; }
        public string job_id { get; set; }
        public string phase_id { get; set; }
        public string um_no { get; set; }
    }
}
