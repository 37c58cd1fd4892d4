/*
 * Extends the shared geolocation filter with job and employee display text and an employee list,
 * none of which SQLite stores as columns.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using SQLite;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    public class GeolocationFilter : CALBETOR.Mobile.FL.Domain.Library.Models.Geolocation.GeolocationFilter
    {
        /// <summary>
        /// [Ignore] leaves each of these members out of the SQLite table mapping, so their values
        /// live only in memory and are lost on reload.
        /// </summary>
        [Ignore]
        public string job_full_description { get; set; }
        [Ignore]
        public string employee_full_description { get; set; }
        [Ignore]
        public List<Employees> EmployeesList { get; set; }
    }
}
