/*
 * Accepts or cancels each edit by matching the text it would produce; null accepts the edit and
 * empty text cancels it.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards
{
    public class HoursInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Whole part up to 5 digits and fractional part up to 2; the lookahead blocks "0" and
            // "0.0", while "7.5" passes.
            Regex regex = new Regex("^((?=.*[1-9])\\d{0,5})?([\\.]\\d{0,2})?$");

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
