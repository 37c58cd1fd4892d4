using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Cas;


namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    /// <summary>
    /// Represents timecard location data that is stored in the cloud database. This data is used to submit timecard location data to CAS.
    /// </summary>
    public class TimecardLocation : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }

        /// <summary>
        /// Matches the RecordID of the Timecard this location belongs to.
        /// </summary>
        public Guid TimecardRecordID { get; set; }

        /// <summary>
        /// Location info was recorded at clock in
        /// </summary>
        public string ClockInLatitude { get; set; }
        /// <summary>
        /// Location info was recorded at clock in
        /// </summary>
        public string ClockInLongitude { get; set; }

        /// <summary>
        /// Parsed as a TimecardLocationFlag when converted; null maps to unknown.
        /// </summary>
        public Nullable<int> ClockInFlag { get; set; }

        /// <summary>
        /// Location info was recorded at clock out
        /// </summary>
        public string ClockOutLatitude { get; set; }

        /// <summary>
        /// Location info was recorded at clock out
        /// </summary>
        public string ClockOutLongitude { get; set; }

        public Nullable<int> ClockOutFlag { get; set; }

        public Guid RecordID { get; set; }

        /// <summary>
        /// Copies the coordinates and sets RecordStatus to the mobile approval status. A null flag
        /// becomes the name "unknown". Enum.GetName returns null for an int with no matching
        /// TimecardLocationFlag member, so that device type comes out null.
        /// </summary>
        public virtual CALBETOR.Mobile.FL.Domain.Library.Cas.TimecardLocation ConvertToCasTimecardLocation(int companyNo)
        {
            return new CALBETOR.Mobile.FL.Domain.Library.Cas.TimecardLocation
            {
                CompanyNo = companyNo,
                RecordStatus = DomainHelper.MOBILE_APPROVAL_STATUS,
                ClockInLatitude = this.ClockInLatitude,
                ClockInLongitude = this.ClockInLongitude,
                ClockInDeviceType =  ClockInFlag == null ? Enum.GetName(typeof(TimecardLocationFlag), TimecardLocationFlag.unknown) : Enum.GetName(typeof(TimecardLocationFlag), ClockInFlag),
                ClockOutLatitude = this.ClockOutLatitude,
                ClockOutLongitude = this.ClockOutLongitude,
                ClockOutDeviceType = ClockOutFlag == null ? Enum.GetName(typeof(TimecardLocationFlag), TimecardLocationFlag.unknown) : Enum.GetName(typeof(TimecardLocationFlag), ClockOutFlag)
            };
        }


        /// <summary>
        /// The sync contracts forward to the inherited CloudSyncTable fields, so each contract sees
        /// the same state.
        /// </summary>
        bool ICloudRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
        bool ICloudRecord.IsValid { get => this.IsValid; set => this.IsValid = value; }

        DateTime ICloudRecord.ModifiedOn { get => this.ModifiedOn; set => this.ModifiedOn = value; }
        DateTime ICloudRecord.UpdateDate { get => this.UpdateDate; set => this.UpdateDate = value; }
        DateTime ICloudRecord.CreateDate { get => this.CreateDate; set => this.CreateDate = value; }

        bool ISqLitePushPullRecord.IsValid
        {
            get => this.IsValid;
            set => this.IsValid = value;
        }

        bool ISqLitePushPullRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
    }
}
