using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// An employee's signature (or refusal to sign) for the timecards of one pay period.
    /// </summary>
    public class SignedTimecard : CasSyncTable
    {
        public DateTime TimecardPeriodStartDate { get; set; }
        public DateTime? TimecardPeriodEndDate { get; set; }
        public DateTime EmployeeSignatureDate { get; set; }
        /// <summary>
        /// Base64 image of the signature.
        /// </summary>
        public string EmployeeSignatureImage { get; set; }
        public string EmployeeSignatureDeclineFlag { get; set; }
        public string DisclaimerText { get; set; }

        /// <summary>
        /// Each statement's text and the employee's answer to it.
        /// </summary>
        public string Statement1 { get; set; }
        public string StatementFlag1 { get; set; }
        public string Statement2 { get; set; }
        public string StatementFlag2 { get; set; }
        public string Statement3 { get; set; }
        public string StatementFlag3 { get; set; }

        /// <summary>
        /// The signed timecards as JSON.
        /// </summary>
        public string UnsignedTimecardsSerializedString { get; set; }
    }
}
