/*
 * Pay period with a required start and an optional, nullable end.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PayPeriod
    {
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
