/*
 * Phase of a job with description, cost_code_method, record and phase status strings, and number
 * and id pairs for company, job and phase.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class JobPhases : CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string phase_no { get; set; }
        public string description { get; set; }
        public string cost_code_method { get; set; }
        public string record_status { get; set; }
        public string company_id { get; set; }
        public string job_id { get; set; }
        public string phase_id { get; set; }
        public string phase_status { get; set; }
    }
}
