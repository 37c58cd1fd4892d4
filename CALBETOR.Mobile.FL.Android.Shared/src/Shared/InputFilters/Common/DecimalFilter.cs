using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.Common
{
    /// <summary>
    /// Builds its pattern from the constructor arguments. The initial value is always replaced
    /// before any filtering happens.
    /// </summary>
    public class DecimalFilter : Java.Lang.Object, IInputFilter
    {
        private string regex = "^\\d{0,6}(\\.\\d{0,2})?$";

        /// <summary>
        /// For (5, 2) the pattern becomes "^\d{0,5}(\.\d{0,2})?$". A null digitsAfterDecimal
        /// concatenates as empty text, which gives "\d{0,}" and no limit on decimals.
        /// </summary>
        public DecimalFilter(int digitsBeforeDecimal, int? digitsAfterDecimal)
        {
            regex = "^\\d{0,"
                + digitsBeforeDecimal
                + "}(\\.\\d{0,"
                + digitsAfterDecimal
                + "})?$";
        }
        
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // This checks the text as it would read after the edit replaces dstart..dend. Null keeps the edit;
            // an empty string drops it.
            if (Regex.IsMatch(dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString().Substring(start, end - start)), this.regex))
            {
                return null;
            }
            else
            {
                return new Java.Lang.String(string.Empty);
            }
        }
    }
}
