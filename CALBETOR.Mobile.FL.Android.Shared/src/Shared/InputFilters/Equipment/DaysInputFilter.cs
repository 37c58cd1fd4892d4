/*
 * Android filter that splices the typed text into the current text and keeps the edit (null) only
 * if the result matches; otherwise it returns empty text.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.Equipment
{
    public class DaysInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Up to 10 whole digits and 2 decimals, with no sign; "12." and ".5" pass.
            Regex regex = new Regex("^([0-9]\\d{0,9})?([\\.]\\d{0,2})?$");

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
