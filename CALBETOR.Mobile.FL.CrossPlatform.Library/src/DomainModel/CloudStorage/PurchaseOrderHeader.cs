/*
 * Maps the shared purchase order header to a local SQLite row and turns it, with its in-memory
 * items, into a pending purchase order. The conversion passes this header to each item's own
 * conversion, so every pending line repeats the header's PO number, job, date and vendor. Items
 * are not stored in the table, so they must be loaded into PurchaseOrderItems before converting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class PurchaseOrderHeader : Domain.Library.CloudStorage.PurchaseOrderHeader, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }

        public bool IsSelected { get; set; }

        public string job_full_description { get; set; }

        public string vendor_full_description { get; set; }

        [SQLite.Ignore]
        public string OriginalId { get; set; }

        [SQLite.Ignore]
        public bool HasDefaultAmount { get; set; }

        [SQLite.Ignore]
        public List<PurchaseOrderItem> PurchaseOrderItems { get; set; } = new List<PurchaseOrderItem>();

        /// <summary>
        /// Copies the header fields and stamps fixed values: N for created, Y for submitted, the
        /// mobile approval status and the current local time. userName fills both md_user and
        /// UserName.
        /// </summary>
        public PendingPurchaseOrderHeader ConvertToCPLPendingPurchaseOrderHeader(int companyNo, string userName, int? userId)
        {
            // If PurchaseOrderItems is null, the pending list is null. An empty list gives an
            // empty one, and two items give two pending items in the same order.
            var pendingHeader = new PendingPurchaseOrderHeader()
            {
                company_no = companyNo,
                po_no = base.PurchaseOrderNumber,
                job_no = base.JobNo,
                date = base.PurchaseOrderDate,
                vendor_no = base.VendorNo,
                amount = base.Amount,
                po_description = base.Description,
                po_format = base.Format,
                po_created = "N",
                po_submitted = "Y",
                md_user = userName,
                UserId = userId,
                UserName = userName,
                record_status = FLBusinessHelper.MOBILE_APPROVAL_STATUS,
                row_created_on = DateTime.Now,
                po_no_changed = base.PurchaseOrderNumberChanged,
                PendingPurchaseOrderItems = PurchaseOrderItems?.Select(x => x.ConvertToCPLPendingPurchaseOrderItem(this, companyNo, userName, userId))?.ToList()
            };
            return pendingHeader;
        }

        DateTime ISyncTable.UpdateDate
        {
            get { return base.UpdateDate; }
            set { base.UpdateDate = value; }
        }

        bool ISyncTable.IsSynced
        {
            get { return base.IsSynced; }
            set { base.IsSynced = value; }
        }
    }
}
