/*
 * One purchase order line as a sync table row, tied to its header by PurchaseOrderHeaderID and
 * PurchaseOrderHeaderRecordID: item, description, quantity, unit and unit cost.
 */
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using SQLite;
using System;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class PurchaseOrderItem : CloudSyncTable, IBaseTable
    {

        public string PurchaseOrderHeaderID { get; set; }
        public string UserNo { get; set; }  
        public Guid RecordID { get; set; }
        public string PurchaseOrderHeaderRecordID { get; set; }
        public string ItemNo { get; set; }
        public string ItemDescription { get; set; }
        public decimal Quantity { get; set; }
        public string UnitNo { get; set; }
        public decimal UnitCost { get; set; }
        /// <summary>
        /// Needs the owning header object, not just its IDs: po_no, job_no, date and vendor_no come
        /// from it, so a null header throws NullReferenceException. Item fields come from this
        /// line, and the user fields from the arguments. ModifiedOn and row_created_on each read
        /// DateTime.Now separately, so they can differ slightly. The method is virtual, so a
        /// subclass can change the mapping.
        /// </summary>
        public virtual PendingPurchaseOrderItem ConvertToPendingPurchaseOrderItem(PurchaseOrderHeader header, int companyNo, string userName, int? userId)
        {
            return new PendingPurchaseOrderItem
            {
                company_no = companyNo,
                po_no = header.PurchaseOrderNumber,
                job_no = header.JobNo,
                date = header.PurchaseOrderDate,
                vendor_no = header.VendorNo,
                item_no = ItemNo,
                description = ItemDescription,
                quantity = Quantity,
                unit_no = UnitNo,
                unit_cost = UnitCost,
                md_user = userName,
                UserID = userId,
                UserName = userName,
                record_status = DomainHelper.MOBILE_APPROVAL_STATUS,
                ModifiedOn = DateTime.Now,
                row_created_on = DateTime.Now
            };
        }
    }
}
