/*
 * Holds one Rfc entry on a job: its date, respond-by date, estimated income, cost, quantity and
 * units, description and status.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Models.DailyLog
{
    public class DailyLogRfc
    {
        public DateTime? Date { get; set; }
        public string JobNo { get; set; }
        public DateTime? RespondByDate { get; set; }
        /// <summary>
        /// The estimate fields are non-nullable and read as 0 when unset.
        /// </summary>
        public decimal EstimatedIncome { get; set; }
        public decimal EstimatedCost { get; set; }
        public decimal EstimatedQuantity { get; set; }
        public decimal EstimatedUnits { get; set; }
        public string Description { get; set; }
        public string RfcStatus { get; set; }
    }
}
