/*
 * Vets each edit to a purchase order quantity by matching the text the edit would leave; null lets
 * it through and empty text blocks it.
 */
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Shared.InputFilters.PurchaseOrders
{
    public class PurchaseOrderQuantityInputFilter : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Optional minus, up to 9 whole digits not starting with 0, and 4 decimals: "-12.5"
            // passes, while "0.5" and "012" fail.
            Regex regex = new Regex("^(-?)([1-9]\\d{0,8})?([\\.]\\d{0,4})?$");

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
