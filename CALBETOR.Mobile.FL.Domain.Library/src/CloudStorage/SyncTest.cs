/*
 * Holds a sync test record scoped by client, user, company row and client row, with a RandomData
 * string. The explicit interface members forward to the sync flags and dates inherited from
 * CloudSyncTable, so both interfaces see the same state.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    /// <summary>
    /// Keeps track of which mobile sync tests exist within the cloud storage.
    /// </summary>
    public class SyncTest : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public int ClientRowID { get; set; }
        public string RandomData { get; set; }

        /// <summary>
        /// Explicit, so IsValid reached through ISqLitePushPullRecord reads and writes the
        /// inherited property instead of a separate value.
        /// </summary>
        bool ISqLitePushPullRecord.IsValid
        {
            get => this.IsValid;
            set => this.IsValid = value;
        }

        bool ISqLitePushPullRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
        bool ICloudRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
        bool ICloudRecord.IsValid { get => this.IsValid; set => this.IsValid = value; }
        DateTime ICloudRecord.ModifiedOn { get => this.ModifiedOn; set => this.ModifiedOn = value; }
        DateTime ICloudRecord.UpdateDate { get => this.UpdateDate; set => this.UpdateDate = value; }
        DateTime ICloudRecord.CreateDate { get => this.CreateDate; set => this.CreateDate = value; }
    }
}
