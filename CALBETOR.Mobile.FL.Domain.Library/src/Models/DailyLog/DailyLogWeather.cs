/*
 * Records one weather observation on a job for a date: time of day, general conditions, humidity,
 * temperature, wind description and notes.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogWeather
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public DateTime TimeOfDay { get; set; }
        public string GeneralConditions { get; set; }
        /// <summary>
        /// Humidity and Temperature are nullable, so a missing reading differs from 0.
        /// </summary>
        public int? Humidity { get; set; }
        public int? Temperature { get; set; }
        public string WindSpeedFullDescription { get; set; }
        public string WeatherNotes { get; set; }
    }
}
