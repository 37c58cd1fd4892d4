/*
 * Describes equipment used on a job for a date, with its phase, cost code, their descriptions and
 * the units used.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogEquipment
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public string EquipmentNo { get; set; }
        public string EquipmentFullDescription { get; set; }
        public string PhaseNo { get; set; }
        public string PhaseFullDescription { get; set; }
        public string CostCodeNo { get; set; }
        public string CostCodeFullDescription { get; set; }
        /// <summary>
        /// Units defaults to 0. UnitType is free text with no link to the UnitType model class.
        /// </summary>
        public decimal Units { get; set; }
        public string UnitType { get; set; }
    }
}
