using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Where a pending timecard was clocked in and out, as posted to the back office with it.
    /// </summary>
    public class TimecardLocation : CasSyncTable
    {
        public int CompanyNo { get; set; }
        public string RecordStatus { get; set; }

        public string ClockInLatitude { get; set; }
        public string ClockInLongitude { get; set; }
        /// <summary>
        /// Name of the TimecardLocationFlag the location was taken with.
        /// </summary>
        public string ClockInDeviceType { get; set; }

        public string ClockOutLatitude { get; set; }
        public string ClockOutLongitude { get; set; }
        public string ClockOutDeviceType { get; set; }
    }
}
