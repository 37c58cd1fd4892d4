using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a Job entity
    /// </summary>
    public class Jobs : CasSyncTable, IRecentlyUsedItems
    {
        /// <summary>
        /// Job lookup row. row_unique_id below tells apart jobs whose other keys match.
        /// </summary>
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string job_id { get; set; }
        public string description { get; set; }
        public string cost_code_method { get; set; }
        public string sd_flag { get; set; }
        public string job_status { get; set; }
        public string zip_code { get; set; }

        //Row Unique Id specifies the unique integer value per row, simliar to record_id in android db.
        //We use that to uniquely identify a record of Jobs within Jobs list (List<Job>).
        //This is an extra datapoint we are using to handle Oracle unique errors which currently does not exist
        //in the way that WE use the oracle unique columns (company_id, job_id etc).
        public int row_unique_id { get; set; }

        /// <summary>
        /// Text shown in pickers.
        /// </summary>
        public string job_full_description { get; set; }
        /// <summary>
        /// Null means the job is not in the recently used list.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }

        //storing job location info here for time being to make it easier to display on Select/Search job view
        public JobLocation jobLocation { get; set; }
    }
}
