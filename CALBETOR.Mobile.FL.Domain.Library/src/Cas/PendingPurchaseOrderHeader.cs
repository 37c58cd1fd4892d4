/*
 * Purchase order header sharing company_no, po_no, job_no, date and vendor_no with its
 * PendingPurchaseOrderItem entries, plus amount, description, format, status strings and the
 * creating user.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PendingPurchaseOrderHeader: CasSyncTable
    {
        public int company_no { get; set; }
        public string po_no { get; set; }
        public string job_no { get; set; }
        public DateTime date { get; set; }
        public string vendor_no { get; set; }
        public decimal amount { get; set; }
        public string po_description { get; set; }
        public string po_format { get; set; }
        public string md_user { get; set; }
        public string po_created { get; set; }
        public string po_submitted { get; set; }
        public int? UserId { get; set; }
        public string UserName {get;set;}
        public string record_status { get; set; }
        public DateTime row_created_on { get; set; }

        /// <summary>
        /// row_unique_id is a plain int here, while the item's is nullable; unset, it reads 0.
        /// </summary>
        public int row_unique_id { get; set; }
        public string po_no_changed { get; set; }
        /// <summary>
        /// The list stays null until assigned, so enumerating it unset throws a
        /// NullReferenceException.
        /// </summary>
        public List<PendingPurchaseOrderItem> PendingPurchaseOrderItems { get; set; }
    }
}
