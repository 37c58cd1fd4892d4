/*
 * Keeps an edit only when the field text after the splice matches a signed quantity pattern, and
 * returns empty text to reject it otherwise.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.RFC
{
    public class QuantityUnitsInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Up to 6 whole digits and 3 decimals, with an optional minus; "1234567" fails at the
            // seventh digit.
            Regex regex = new Regex("^-?([0-9]\\d{0,5})?([\\.]\\d{0,3})?$");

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
