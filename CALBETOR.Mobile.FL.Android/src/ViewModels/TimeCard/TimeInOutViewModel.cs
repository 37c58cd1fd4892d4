/*
 * Start and stop times plus a count of hours for one time entry.
 */
using System;

namespace CALBETOR.Mobile.FL.Android.ViewModels.TimeCard
{
    public class TimeInOutViewModel
    {
        public DateTime? StartTime { get; set; }

        public DateTime? StopTime { get; set; }

        public Decimal Hours { get; set; }

        public bool IsClockedInAndOut()
        {
            // True only when both times are set; Hours is not consulted.
            return (StartTime.HasValue && StopTime.HasValue);
        }
    }
}
