/*
 * Location of a job: latitude and longitude kept as strings, so numeric use needs parsing, and a
 * decimal radius; Jobs holds one in its jobLocation property.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class JobLocation : CasSyncTable
    {
        public int job_location_id { get; set; }
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string job_latitude { get; set; }
        public string job_longitude { get; set; }
        public decimal job_radius { get; set; }
        public string record_status { get; set; }
    }
}
