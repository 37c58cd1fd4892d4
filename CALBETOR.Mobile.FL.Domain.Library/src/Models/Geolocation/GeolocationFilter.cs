/*
 * Selects timecard locations for a job, a set of employees and a date range, with switches for
 * showing pins inside the job area and pins with no location.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.Geolocation
{
    public class GeolocationFilter
    {
        public string JobNo { get; set; }
        public string[] EmployeeNos { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool ShowPinsInsideJobArea { get; set; }
        public bool ShowPinsWithNoLocation { get; set; }
    }
}
