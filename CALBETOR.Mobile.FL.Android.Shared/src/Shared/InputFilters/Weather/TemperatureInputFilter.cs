/*
 * Checks each edit by matching the text it would leave in the field and returns empty text to stop
 * any edit that breaks the pattern.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.Weather
{
    public class TemperatureInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Whole numbers only, optional minus, at most 3 digits: "-120" passes, while "1000"
            // and "12.5" fail.
            Regex regex = new Regex("^-?([0-9]\\d{0,2})?$");

            if (regex.IsMatch(dest
                .ToString()
                .Remove(dstart, dend - dstart)
                .Insert(dstart, source.ToString())))
            {
                return null;
            }
            else
            {
                return new Java.Lang.String("");
            }
        }
    }
}
