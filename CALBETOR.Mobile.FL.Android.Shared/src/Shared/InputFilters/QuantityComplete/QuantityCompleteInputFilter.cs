/*
 * Lets an edit through only if the resulting text matches the pattern; the source is inserted at
 * dstart after the range dstart to dend is removed.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.QuantityComplete
{
    public class QuantityCompleteInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Optional leading minus, up to 9 whole digits and 3 decimals; "-" and "-.125" on
            // their own pass.
            Regex regex = new Regex("^-?([0-9]\\d{0,8})?([\\.]\\d{0,3})?$");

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
