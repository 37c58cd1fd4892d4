/*
 * Holds one Rfc record for cloud storage, with its job, dates, estimated income and cost, quantity
 * and units. Its sync flags and dates come from the CloudSyncTable base. The explicit
 * ISqLitePushPullRecord and ICloudRecord members forward to those inherited properties, so reading
 * or writing through either interface changes the same values.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    /// <summary>
    /// Class to keep track of which Rfc are in the Cloud Storage.
    /// </summary>
    public class Rfc : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }

        public int CompanyRowID { get; set; }
        public string JobNo { get; set; }
        public DateTime? RFCDate { get; set; }
        public DateTime? RespondByDate { get; set; }
        /// <summary>
        /// Nullable, so an estimate not yet given stays null rather than reading as zero.
        /// </summary>
        public decimal? EstimatedIncome { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? EstimatedCost { get; set; }
        public decimal? Units { get; set; }
        public string Description { get; set; }
        public string OriginalId { get; set; }

        public Guid RecordID { get; set; }

        public string job_full_description { get; set; }

        /// <summary>
        /// IsValid and IsSynced from both interfaces each map to one inherited property, so a value
        /// set through one interface shows through the other.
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
