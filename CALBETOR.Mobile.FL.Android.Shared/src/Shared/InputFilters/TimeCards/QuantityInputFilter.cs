/*
 * Rejects, by returning empty text, any edit whose resulting field text does not match the
 * quantity pattern; matching edits pass with null.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards
{
    public class QuantityInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Minus is allowed only at the start, with up to 9 digits and 4 decimals; leading
            // zeros such as "007" and "-.5" both pass.
            Regex regex = new Regex("^([\\-]?\\d{0,9})?([\\.]\\d{0,4})?$");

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
