/*
 * Plain holder for one purchase-order child row's checkbox, title, two details, amount and item
 * labels and delete button, all assigned by its creator.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.PurchaseOrders
{
    public class ViewPurchaseOrderListChildViewHolder : Object
    {
        public CheckBox ChildCheckbox { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView DetailOneTextView { get; set; }
        public TextView DetailTwoTextView { get; set; }
        public TextView AmountTextView { get; set; }
        public TextView ItemTextView { get; set; }
        public ImageButton DeleteImageButton { get; set; }
    }
}
