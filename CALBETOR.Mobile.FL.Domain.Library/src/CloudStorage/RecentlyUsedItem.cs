/*
 * Keeps a recently used list for a client, user, company and Resource as one string in
 * RecentlyUsedItems, inside a cloud-synced row. This class treats that string as opaque text and
 * neither parses nor checks it. Each explicit ICloudRecord and ISqLitePushPullRecord member
 * forwards to CloudSyncTable, so both interfaces share the base flags and dates.
 */
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using Newtonsoft.Json;
using SQLite;
using System;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class RecentlyUsedItem : CloudSyncTable, ICloudRecord, ISqLitePushPullRecord, IBaseTable
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public string Resource { get; set; }
        /// <summary>
        /// A single string column, so the whole list is read and replaced as one value rather than
        /// item by item.
        /// </summary>
        public string RecentlyUsedItems { get; set; }
        /// <summary>
        /// A Guid, so a new row holds Guid.Empty until one is assigned.
        /// </summary>
        public Guid RecordID { get; set; }
        /// <summary>
        /// [Ignore] keeps OriginalId out of the table, so it is null after a read.
        /// </summary>
        [Ignore]
        public string OriginalId { get; set; }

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
        /// Same base flags as the ICloudRecord members above, so a change through either interface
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
