/*
 * Plain holder for one purchase-order group row's checkbox, title and toggle image.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.PurchaseOrders
{
    public class ViewPurchaseOrderListGroupViewHolder : Object
    {
        public CheckBox GroupCheckBox { get; set; }
        public TextView TitleTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
    }
}
