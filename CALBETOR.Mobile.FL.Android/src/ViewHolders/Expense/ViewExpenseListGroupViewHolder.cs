/*
 * Caches a group row's checkbox, title, expand toggle and subtotal views in a Java object.
 */
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Expense
{
    internal class ViewExpenseListGroupViewHolder : Java.Lang.Object
    {
        public CheckBox GroupCheckBox { get; set; }
        public TextView TitleTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
        public TextView AmountSubTotalTextView { get; set; }
    }
}
