/*
 * Header of an inventory job material document with a non-nullable dated field, a description, and
 * company, document and job ids paired with their number fields.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class InventoryJobMatHeader: CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string inv_job_mat_no { get; set; }
        public DateTime dated { get; set; }
        public string description { get; set; }

        public string company_id { get; set; }
        public string inv_job_mat_id { get; set; }
        public string job_id { get; set; }

    }
}
