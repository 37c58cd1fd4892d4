/*
 * Holds one timecard image record for cloud storage: its integer id and Guid, the RecordID of the
 * timecard it belongs to, file extension, names, image URL and a byte status. Sync flags and dates
 * come from CloudSyncTable, and the explicit interface members forward to them.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    /// <summary>
    /// Class to keep track of which timecard are in the Cloud Storage.
    /// </summary>
    public class TimecardImage : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord
    {
        public int TimecardImageID { get; set; }
        public Guid TimecardImageGuid { get; set; }

        public string ClientNo { get; set; }
        public string UserNo { get; set; }

        public int CompanyRowID { get; set; }
        /// <summary>
        /// Holds the Guid of the timecard record this image belongs to.
        /// </summary>
        public Guid TimecardRecordID { get; set; }
        public string Extension { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public string ImageUrl { get; set; }
        public byte Status { get; set; }

        bool ISqLitePushPullRecord.IsValid
        {
            get => this.IsValid;
            set => this.IsValid = value;
        }

        /// <summary>
        /// Both IsSynced implementations read and write the one inherited property, so sync state
        /// set through either interface agrees.
        /// </summary>
        bool ISqLitePushPullRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
        bool ICloudRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
        bool ICloudRecord.IsValid { get => this.IsValid; set => this.IsValid = value; }
        DateTime ICloudRecord.ModifiedOn { get => this.ModifiedOn; set => this.ModifiedOn = value; }
        DateTime ICloudRecord.UpdateDate { get => this.UpdateDate; set => this.UpdateDate = value; }
        DateTime ICloudRecord.CreateDate { get => this.CreateDate; set => this.CreateDate = value; }
    }
}
