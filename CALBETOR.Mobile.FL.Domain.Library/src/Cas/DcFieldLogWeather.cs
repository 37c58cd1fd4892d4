/*
 * Weather entry for one field log, found by company_no, job_no and dc_field_log_no, the same three
 * fields DcFieldLogs carries, with line_no telling the entries of one log apart.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class DcFieldLogWeather : CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string dc_field_log_no { get; set; }
        public int line_no { get; set; }
        public DateTime time_of_day { get; set; }
        public string general_conditions { get; set; }
        /// <summary>
        /// These readings are nullable, so temperature, humidity and wind_speed can be absent
        /// instead of showing 0.
        /// </summary>
        public int? temperature { get; set; }
        public int? humidity { get; set; }
        public string weather_notes { get; set; }
        public int? wind_speed { get; set; }
        public string wind_units { get; set; }

        public string wind_direction { get; set; }
        public int? user_id { get; set; }
        public string user_name { get; set; }
        public DateTime? weather_timestamp { get; set; }

    }
}
