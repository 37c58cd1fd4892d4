using System;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.Weather
{
    /// <summary>
    /// Accepts an edit only when the resulting text parses as a whole number from 0 to 100.
    /// </summary>
    public class HumidityInputFilter : Java.Lang.Object, IInputFilter
    {
        private const int MinValue = 0;
        private const int MaxValue = 100;

        /// <summary>
        /// Builds the proposed text by putting the typed text in place of the replaced range of the
        /// current text. Returning null keeps the edit; returning an empty string drops it.
        /// </summary>
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            string input = dest
                .ToString()
                .Remove(dstart, dend - dstart)
                .Insert(dstart, source.ToString());

            if (Validate(input))
                return null;

            return new Java.Lang.String("");
        }

        private bool Validate(string input)
        {
            // Anything that does not parse, such as "-", "5.5" or "", is rejected. Typing "5"
            // after "10" gives "105", which is out of range.
            if (Int32.TryParse(input, out int result))
                if (result >= MinValue && result <= MaxValue)
                    return true;

            return false;
        }
    }
}
