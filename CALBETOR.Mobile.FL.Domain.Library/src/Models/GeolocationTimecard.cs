/*
 * Pairs a timecard's employee, date and times with where it was clocked in and clocked out. For
 * each point it holds the coordinates, the distance from the job, a location flag and whether the
 * point lies outside the radius.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class GeolocationTimecard
    {
        public string EmployeeNo { get; set; }
        public string UserNo { get; set; }
        public DateTime? TimecardDate { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? StopTime { get; set; }
        public bool IsClockedIn { get; set; }

        /// <summary>
        /// Coordinates are strings and distances are nullable doubles. Unset clock-out fields stay
        /// null, and the outside-radius booleans default to false.
        /// </summary>
        public string ClockInLatitude { get; set; }
        public string ClockInLongitude { get; set; }
        public double? ClockInDistanceFromJob { get; set; }
        public CloudStorage.TimecardLocationFlag? ClockInFlag { get; set; }
        public bool IsClockInOutsideRadius { get; set; }

        public string ClockOutLatitude { get; set; }
        public string ClockOutLongitude { get; set; }
        public double? ClockOutDistanceFromJob { get; set; }
        public CloudStorage.TimecardLocationFlag? ClockOutFlag { get; set; }
        public bool IsClockOutOutsideRadius { get; set; }

        public string employee_full_description { get; set; }
    }
}
