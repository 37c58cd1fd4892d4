/*
 * Summarizes one purchase order on a job: number, date, vendor, amount and description, with
 * format and status kept as strings.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogPurchaseOrder
    {
        public string JobNo { get; set; }
        public string PurchaseOrderNumber { get; set; }
        /// <summary>
        /// Date is nullable here but not in SubmittedPO.
        /// </summary>
        public DateTime? Date { get; set; }
        public string VendorNo { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public string Format { get; set; }
        public string Status { get; set; }
    }
}
