/*
 * Records a quantity completed on a job for a date, against a phase and cost code, with its unit
 * of measure and a note.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogQuantityComplete
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public string PhaseNo { get; set; }
        public string PhaseFullDescription { get; set; }
        public string CostCodeNo { get; set; }
        public string CostCodeFullDescription { get; set; }
        /// <summary>
        /// Quantity is non-nullable, so an unset value reads as 0.
        /// </summary>
        public decimal Quantity { get; set; }
        public string UnitNo { get; set; }
        public string UnitOfMeasureFullDescription { get; set; }
        public string Note { get; set; }
    }
}
