using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// A timecard line that its employee has not signed yet, as the signature screens list it.
    /// </summary>
    public class UnsignedTimecard : CasSyncTable
    {
        public string EmployeeNo { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }

        public DateTime TimecardDate { get; set; }
        public string JobNo { get; set; }
        public string JobDescription { get; set; }
        public string PhaseNo { get; set; }
        public string PhaseDescription { get; set; }
        public string CostCodeNo { get; set; }
        public string CostCodeDescription { get; set; }

        /// <summary>
        /// A type of "M" means the time carries its own AM/PM; otherwise "P" marks PM and anything
        /// else AM.
        /// </summary>
        public DateTime? TimeIn { get; set; }
        public string TimeInType { get; set; }
        public DateTime? TimeOut { get; set; }
        public string TimeOutType { get; set; }
        public decimal Hours { get; set; }
    }
}
