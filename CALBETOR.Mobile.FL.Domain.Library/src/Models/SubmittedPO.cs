/*
 * Represents one submitted purchase order with its job, date, vendor, description, number, amount,
 * format, status, submitting user and line items.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SubmittedPO
    {
        public string JobNo { get; set; }
        /// <summary>
        /// Date is not nullable here, unlike in DailyLogPurchaseOrder.
        /// </summary>
        public DateTime Date { get; set; }
        public string VendorNo { get; set; }
        public string Description { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public decimal Amount { get; set; }
        public string Format { get; set; }
        public string Status { get; set; }
        public string UserNo { get; set; }
        public List<SubmittedPOItem> SubmittedPOItems { get; set; }
    }
}
