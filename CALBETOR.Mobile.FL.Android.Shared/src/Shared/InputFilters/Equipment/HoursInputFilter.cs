/*
 * Android filter that previews the field text after an edit and cancels the edit, by returning
 * empty text, unless the preview matches the hours pattern.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.Equipment
{
    public class HoursInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // The lookahead needs a digit 1 to 9 ahead, so "0" and "0.0" fail while "0.5" and
            // "123456.25" pass; empty text also passes.
            Regex regex = new Regex("^((?=.*[1-9])\\d{0,6})?([\\.]\\d{0,2})?$");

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
