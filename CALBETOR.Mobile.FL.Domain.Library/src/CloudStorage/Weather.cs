/*
 * Holds one weather entry for a job in cloud storage: conditions, temperature, humidity, wind
 * speed, units and direction, an icon, a note, and the weather date and time. OriginalId and
 * RecordID identify the entry. The explicit ISqLitePushPullRecord and ICloudRecord members forward
 * to the sync flags and dates inherited from CloudSyncTable.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    /// <summary>
    /// Class to keep track of which weather are in the Cloud Storage.
    /// </summary>
    public class Weather : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }

        public int CompanyRowID { get; set; }
        public string GeneralConditions { get; set; }
        public string Direction { get; set; }
        public int? Humidity { get; set; }
        public string JobNo { get; set; }
        public string WeatherNote { get; set; }
        public string OriginalId { get; set; }

        public Guid RecordID { get; set; }
        /// <summary>
        /// Temperature, Humidity and WindSpeed are nullable ints, so a reading not taken stays null
        /// and no fractional value is kept.
        /// </summary>
        public int? Temperature { get; set; }
        public DateTime? WeatherTime { get; set; }
        public DateTime? WeatherDate { get; set; }
        public string WindUnits { get; set; }
        public string WindDirection { get; set; }
        public int? WindSpeed { get; set; }
        public string Icon { get; set; }

        public string job_description { get; set; }
        public string job_full_description { get; set; }

        /// <summary>
        /// The explicit implementations keep one IsValid and one IsSynced value behind both
        /// interfaces, so a change made through either interface is seen by the other.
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
