/*
 * Describes one material entry on a job for a date: the item, phase, cost code, a source given by
 * FromNo and FromFlag, quantity, unit of measure and unit cost, each with display text.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogMaterial
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public string ItemNo { get; set; }
        public string ItemFullDescription { get; set; }
        public string PhaseNo { get; set; }
        public string PhaseFullDescription { get;set; }
        public string CostCodeNo { get;set; }
        public string CostCodeFullDescription { get; set; }
        public string FromNo { get; set; }
        public string FromFlag { get; set; }
        public string FromFullDescription { get; set; }
        /// <summary>
        /// Quantity and UnitCost default to 0, and no total is stored or computed here.
        /// </summary>
        public decimal Quantity { get; set; }
        public string UnitNo { get; set; }
        public string UnitOfMeasureFullDescription { get; set; }
        public decimal UnitCost { get; set; }
    }
}
