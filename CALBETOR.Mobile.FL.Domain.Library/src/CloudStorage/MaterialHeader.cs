/*
 * Represents one material transaction header as a cloud-synced row, with its line items held only
 * in memory. The header covers job, phase, cost code, source, date and transaction number. The
 * constructor starts MaterialItems as an empty list, and [Ignore] keeps that list out of the
 * SQLite table, so saving a header does not save its items. The items are MaterialItem rows, which
 * refer back through their own MaterialHeaderID and MaterialHeaderRecordID fields. The explicit
 * ICloudRecord and ISqLitePushPullRecord members all forward to CloudSyncTable, so both interfaces
 * share the base flags and dates.
 */
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class MaterialHeader : CloudSyncTable, ICloudRecord, ISqLitePushPullRecord, IBaseTable, IUserInfo
    {
        /// <summary>
        /// A new header starts with an empty MaterialItems, so callers can add items without a null
        /// check; a later assignment can still replace it with null.
        /// </summary>
        public MaterialHeader() : base()
        {
            MaterialItems = new List<MaterialItem>();
        }
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public string CategoryNo { get; set; }
        public string FromNo { get; set; }
        public string JobNo { get; set; }
        public DateTime? MaterialDate { get; set; }
        public string ToCostCodeNo { get; set; }
        public string ToPhaseNo { get; set; }
        public string TransactionNo { get; set; }
        public int RoleID { get; set; }
        /// <summary>
        /// [Ignore] keeps OriginalId out of the table, so it exists only on the in-memory object.
        /// </summary>
        [Ignore]
        public string OriginalId { get; set; }
        public Guid RecordID { get; set; }
        /// <summary>
        /// An int identifier kept beside the Guid RecordID; nothing here keeps the two in step.
        /// </summary>
        public int ServerID { get; set; }
        public string vendor_name { get; set; }
        public string job_description { get; set; }
        public string phase_code_description { get; set; }
        public string cost_code_description { get; set; }
        public string warehouse_description { get; set; }
        public string job_full_description { get; set; }
        public string phase_full_description { get; set; }
        public string cost_code_full_description { get; set; }
        public string warehouse_full_description { get; set; }
        public string vendor_full_description { get; set; }

        /// <summary>
        /// Not a column, so a header read back from SQLite has only the empty list from the
        /// constructor, not the items that were saved.
        /// </summary>
        [Ignore]
        public List<MaterialItem> MaterialItems { get; set; }

        /// <summary>
        /// Explicit members are reachable only through an interface reference. Code holding a
        /// MaterialHeader sees the base properties directly.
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

        /// <summary>
        /// Same base flags as the ICloudRecord pair above, so a change through either interface
        /// shows through the other.
        /// </summary>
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
