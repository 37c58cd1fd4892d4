/*
 * Checks the text an edit would produce against a unit cost pattern and blocks the edit with empty
 * text when it does not match.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.PurchaseOrders
{
    public class PurchaseOrderUnitCostInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // No sign, up to 9 whole digits and 6 decimals; a tenth whole digit or a seventh
            // decimal is refused.
            Regex regex = new Regex("^([0-9]\\d{0,8})?([\\.]\\d{0,6})?$");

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
