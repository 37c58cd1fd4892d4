/*
 * Android filter that rebuilds the text an edit would leave and rejects the edit with empty text
 * unless it matches the amount pattern.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards
{
    public class AmountInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // The whole part needs a digit 1 to 9 somewhere ahead and allows up to 5 digits, with
            // 2 decimals, so "0" and "00.00" fail but ".0" passes.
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
