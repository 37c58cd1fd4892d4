/*
 * Line of an inventory job material document, sharing company_no, job_no and inv_job_mat_no with
 * InventoryJobMatHeader and adding line_no, an item, a purchasing unit and a decimal quantity.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class InventoryJobMatDetail: CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string inv_job_mat_no { get; set; }
        public int line_no { get; set; }
        public string item_no { get; set; }
        public string description { get; set; }
        public string purchasing_unit_no { get; set; }
        public decimal quantity { get; set; }

        /// <summary>
        /// Each id string below pairs with the number field of the same stem above, so both forms
        /// are set separately on one object.
        /// </summary>
        public string company_id { get; set; }
        public string inv_job_mat_id { get; set; }
        public string item_id { get; set; }
        public string job_id { get; set; }
        // line_id is calculated in mobile and not stored in database
        public string line_id { get; set; }
        public string purchasing_unit_id { get; set; }

    }
}
