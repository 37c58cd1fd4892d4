/*
 * Holds one purchase order header as a cloud-synced row, with its items in memory only: number,
 * vendor, job, date, amount, description and format. ConvertToPendingPurchaseOrderHeader maps the
 * header onto the Cas pending type. Through PurchaseOrderItem.ConvertToPendingPurchaseOrderItem it
 * also maps each item. Every result is stamped with the company, the user and
 * DomainHelper.MOBILE_APPROVAL_STATUS. As in the other record classes, the explicit interface
 * members forward to CloudSyncTable.
 */
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class PurchaseOrderHeader : CloudSyncTable, ICloudRecord, ISqLitePushPullRecord, IBaseTable, IUserInfo
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public Guid RecordID { get; set; }
        /// <summary>
        /// An int identifier kept beside the Guid RecordID; nothing here ties the two together.
        /// </summary>
        public int ServerID { get; set; }
        public string Format { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public string VendorNo { get; set; }
        public string JobNo { get; set; }
        public DateTime PurchaseOrderDate { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public string PurchaseOrderNumberChanged { get; set; }
        public bool SubmitDuringSync { get; set; }

        /// <summary>
        /// Not a column, and there is no constructor to create the list, so PurchaseOrderItems is
        /// null on a new or loaded header until a caller fills it.
        /// </summary>
        [Ignore]
        public List<PurchaseOrderItem> PurchaseOrderItems { get; set; }
        
        /// <summary>
        /// Builds the pending header from this header's fields and the given company number, user
        /// name and optional user ID; userName fills both md_user and UserName. row_created_on
        /// takes the local clock at the moment of the call. The method is virtual, so a subclass
        /// can change the mapping.
        /// </summary>
        public virtual PendingPurchaseOrderHeader ConvertToPendingPurchaseOrderHeader(int companyNo, string userName, int? userId)
        {            
            var pendingPO = new PendingPurchaseOrderHeader
            {
                company_no = companyNo,
                po_no = PurchaseOrderNumber,
                date = PurchaseOrderDate,
                vendor_no = VendorNo,
                job_no = JobNo,
                amount = Amount,
                po_description = Description,
                po_format = Format,
                md_user = userName,
                UserId = userId,
                UserName = userName,
                record_status = DomainHelper.MOBILE_APPROVAL_STATUS,
                row_created_on = DateTime.Now,
                po_no_changed = PurchaseOrderNumberChanged
            };
            // Null-conditional, so a missing items list gives the pending header null items, and
            // an empty list gives an empty one. Each item receives this header, so the item's
            // po_no, job_no, date and vendor_no copy the header's values. ToList runs the
            // conversion now: three items give three pending items, and later edits to the source
            // items do not reach them.
            pendingPO.PendingPurchaseOrderItems = PurchaseOrderItems?.Select(x => x.ConvertToPendingPurchaseOrderItem(this, companyNo, userName, userId)).ToList();
            return pendingPO;

        }

        /// <summary>
        /// These and the members below share the base flags and dates. A row marked synced through
        /// ICloudRecord reads as synced through ISqLitePushPullRecord too.
        /// </summary>
        bool ICloudRecord.IsSynced
        {
            get
            {
                return base.IsSynced;
            }

            set
            {
                base.IsSynced = value;
            }
        }

        bool ICloudRecord.IsValid
        {
            get
            {
                return base.IsValid;
            }

            set
            {
                base.IsValid = value;
            }
        }

        DateTime ICloudRecord.ModifiedOn
        {
            get
            {
                return base.ModifiedOn;
            }

            set
            {
                base.ModifiedOn = value;
            }
        }

        DateTime ICloudRecord.UpdateDate
        {
            get
            {
                return base.UpdateDate;
            }

            set
            {
                base.UpdateDate = value;
            }
        }

        DateTime ICloudRecord.CreateDate
        {
            get
            {
                return base.CreateDate;
            }

            set
            {
                base.CreateDate = value;
            }
        }

        bool ISqLitePushPullRecord.IsValid
        {
            get
            {
                return base.IsValid;
            }

            set
            {
                base.IsValid = value;
            }
        }

        bool ISqLitePushPullRecord.IsSynced
        {
            get
            {
                return base.IsSynced;
            }

            set
            {
                base.IsSynced = value;
            }
        }
    }
}
