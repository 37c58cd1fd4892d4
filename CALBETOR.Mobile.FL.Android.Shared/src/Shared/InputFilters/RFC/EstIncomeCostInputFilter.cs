/*
 * Filters edits by testing the text they would leave; a match returns null so Android keeps the
 * input, and a miss returns empty text.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.RFC
{
    public class EstIncomeCostInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Signed amount: optional minus, up to 9 whole digits and 2 decimals, so "-1234.56"
            // passes and "1.234" fails.
            Regex regex = new Regex("^-?([0-9]\\d{0,8})?([\\.]\\d{0,2})?$");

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
