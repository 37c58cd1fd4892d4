/*
 * Caches an expense child row's views in a Java object: selection checkbox, detail texts and
 * labels, amount, delete button and attachment image.
 */
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Expense
{
    internal class ViewExpenseListChildViewHolder : Java.Lang.Object
    {
        public CheckBox ChildCheckbox { get; set; }
        public TextView SubHeading { get; set; }
        public TextView DetailOneText { get; set; }
        public TextView DetailTwoText { get; set; }
        public TextView DetailOneTextLabel { get; set; }
        public TextView DetailTwoTextLabel { get; set; }
        public TextView Amount { get; set; }
        public ImageButton DeleteImageButton { get; set; }
        public ImageView AttachmentImage { get; set; }
    }
}
