/*
 * Maps the shared purchase order line to a local SQLite row keyed by its own ID and converts it
 * into a pending purchase order line. The conversion takes the owning header, so the line carries
 * the header's PO number, job, date and vendor alongside its own item, description, quantity, unit
 * and cost.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class PurchaseOrderItem : Domain.Library.CloudStorage.PurchaseOrderItem, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; } 

        public bool IsSelected { get; set; }

        public string item_full_description { get; set; }
        public string unit_of_measure_full_description { get; set; }

        [SQLite.Ignore]
        public string OriginalId { get; set; }


        /// <summary>
        /// Virtual, so a subclass can change the mapping. A null header throws
        /// NullReferenceException at the first header read.
        /// </summary>
        public virtual PendingPurchaseOrderItem ConvertToCPLPendingPurchaseOrderItem(PurchaseOrderHeader header, int companyNo, string userName, int? userId)
        {
            // ModifiedOn and row_created_on each read DateTime.Now separately, so they can differ
            // slightly; userName fills both md_user and UserName.
            var pendingItem = new PendingPurchaseOrderItem()
            {
                company_no = companyNo,
                po_no = header.PurchaseOrderNumber,
                job_no = header.JobNo,
                date = header.PurchaseOrderDate,
                vendor_no = header.VendorNo,
                item_no = base.ItemNo,
                description = base.ItemDescription,
                quantity = base.Quantity,
                unit_no = base.UnitNo,
                unit_cost = base.UnitCost,
                md_user = userName,
                UserID = userId,
                UserName = userName,
                record_status = FLBusinessHelper.MOBILE_APPROVAL_STATUS,
                ModifiedOn = DateTime.Now,
                row_created_on = DateTime.Now
            };

            return pendingItem;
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
