/*
 * Plain pay-period model holding a start date, an optional end date, a total hours figure, a
 * selection flag and the unsigned timecards for that period.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature
{
    public class PayPeriod
    {
        public DateTime PayPeriodDate { get; set; }
        public Nullable<DateTime> PayPeriodEndDate { get; set; }
        public decimal Hours { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is null only if a caller assigns null.
        /// </summary>
        public IReadOnlyList<UnsignedTimecard> UnsignedTimecards { get; set; } = new List<UnsignedTimecard>();
    }
}
