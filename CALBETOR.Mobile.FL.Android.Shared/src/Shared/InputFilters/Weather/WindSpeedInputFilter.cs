/*
 * Allows an edit only if the text after it is a whole number from 0 to 99; anything else gets
 * empty text back, which cancels it.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.Weather
{
    public class WindSpeedInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Empty text does not match, so an edit that would clear the field is dropped; "05"
            // also fails.
            Regex regex = new Regex("^([1-9]?[0-9])$");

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
