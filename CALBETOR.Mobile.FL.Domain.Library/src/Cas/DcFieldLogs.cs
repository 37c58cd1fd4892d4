using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a DC Field Log entity
    /// </summary>
    public class DcFieldLogs : CasSyncTable
    {
        /// <summary>
        /// Daily field log header, keyed by company_no, job_no and dc_field_log_no. The head counts
        /// are plain ints, so a log with no one on site holds zeros rather than nulls.
        /// </summary>
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string dc_field_log_no { get; set; }
        public DateTime? log_date { get; set; }
        public int on_site_customers { get; set; }
        public int on_site_employees { get; set; }
        public int on_site_vendors { get; set; }
        public int on_site_others { get; set; }
        /// <summary>
        /// Non-nullable, so a record built without setting it carries DateTime.MinValue.
        /// </summary>
        public DateTime row_created_on { get; set; }
        /// <remarks>
        /// The following mobile-calculated columns (company_id, job_id) are not persisted in SQL Server. 
        /// They are calculated and populated for mobile use only. 
        /// They will be excluded from any update query, i.e. when you sync local data to the server.
        /// </remarks>
        public string company_id { get; set; }
        /// <summary>
        /// dc_field_log_id is another string id kept beside the numeric and code keys.
        /// </summary>
        public string dc_field_log_id { get; set; }
        public string job_id { get; set; }
    }
}
