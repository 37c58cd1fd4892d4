/*
 * Line of a pending purchase order: the header's shared fields, an item with description, decimal
 * quantity, unit and unit_cost, the creating user, record_status and creation time.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PendingPurchaseOrderItem: CasSyncTable
    {
        public int company_no { get; set; }
        public string po_no { get; set; }
        public string job_no { get; set; }
        public DateTime date { get; set; }
        public string vendor_no { get; set; }
        public string item_no { get; set; }
        public string description { get; set; }
        public decimal quantity { get; set; }
        public string unit_no { get; set; }
        public decimal unit_cost { get; set; }
        public string md_user { get; set; }
        public int? UserID { get; set; }
        public string UserName { get; set; }
        public string record_status { get; set; }
        public DateTime row_created_on { get; set; }
        /// <summary>
        /// Nullable here, unlike the int row_unique_id on the header, so it reads null until
        /// assigned.
        /// </summary>
        public int? row_unique_id { get; set; }
    }
}
