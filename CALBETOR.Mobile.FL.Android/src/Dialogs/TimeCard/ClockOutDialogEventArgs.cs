/*
 * Turns the clock-out dialog's texts into typed values: an empty description becomes null, and the
 * quantity becomes a decimal or null when it cannot be parsed.
 */
using Android.Views.InputMethods;
using System;

namespace CALBETOR.Mobile.FL.Android.Dialogs.TimeCard
{
    public class ClockOutDialogEventArgs : EventArgs
    {
        public string Description { get; set; }
        public decimal? Quantity { get; set; }
        public DateTime ClockOutTime { get; set; }

        public ClockOutDialogEventArgs(string description, string quantity, DateTime clockOutTime)
        {
            ClockOutTime = clockOutTime;

            if (!string.IsNullOrEmpty(description))
            {
                Description = description;
            }
            else
            {
                Description = null;
            }

            // The parse uses the current culture; for example, "2.5" gives 2.5 where the point is
            // the decimal separator, while "" or "abc" gives null.
            if (decimal.TryParse(quantity, out decimal decimalQuantity))
            {
                Quantity = decimalQuantity;
            }
            else
            {
                Quantity = null;
            }
        }
    }
}
