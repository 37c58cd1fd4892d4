/*
 * RecyclerView holder for one expense-approval child row. It looks up the row's views once and
 * relays checkbox changes to a callback as group position, child position and new checked state.
 * The binder must call UpdatePosition on each bind because the holder is reused for other rows. It
 * can also switch relaying off with UpdateCheckedChange while it sets the checkbox itself.
 */
using System;

using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Expense
{
    class ExpenseApprovalListChildViewHolder : RecyclerView.ViewHolder
    {
        private int _childPosition;
        private int _groupPosition;
        /// <summary>
        /// Starts false, so no change is reported until UpdateCheckedChange(true) is called.
        /// </summary>
        private bool _isCheckedChangedEnabled;
        public CheckBox ChildCheckbox { get; set; }
        public TextView HoursTextView { get; set; }
        public TextView SubmittedByTextView { get; set; }
        public TextView SubmittedByLabelTextView { get; set; }
        public TextView DetailOneTextView { get; set; }
        public TextView DetailTwoTextView { get; set; }
        public TextView DetailOneLabelTextView { get; set; }
        public TextView DetailTwoLabelTextView { get; set; }
        public ImageButton DeleteButton { get; set; }
        public ImageView AttachmentImage { get; set; }
        public LinearLayout SubmittedByLayout { get; set; }

        public ExpenseApprovalListChildViewHolder(View itemView, Action<int, int, bool> checkedChangeListener) : base(itemView)
        {
            ChildCheckbox = itemView.FindViewById<CheckBox>(Resource.Id.chkSelected);
            HoursTextView = itemView.FindViewById<TextView>(Resource.Id.txtQuantity);
            SubmittedByLabelTextView = itemView.FindViewById<TextView>(Resource.Id.txtSubmittedByLabel);
            SubmittedByTextView = itemView.FindViewById<TextView>(Resource.Id.txtSubmittedBy);
            DetailOneTextView = itemView.FindViewById<TextView>(Resource.Id.txtDetailOne);
            DetailTwoTextView = itemView.FindViewById<TextView>(Resource.Id.txtDetailTwo);
            DetailOneLabelTextView = itemView.FindViewById<TextView>(Resource.Id.txtDetailOneLabel);
            DetailTwoLabelTextView = itemView.FindViewById<TextView>(Resource.Id.txtDetailTwoLabel);
            SubmittedByLayout = itemView.FindViewById<LinearLayout>(Resource.Id.llSubmittedBy);
            DeleteButton = itemView.FindViewById<ImageButton>(Resource.Id.btnDelete);
            AttachmentImage = itemView.FindViewById<ImageView>(Resource.Id.imgAttachment);

            // Attached once per holder. The handler reads the position fields when the event
            // fires, so it reports whichever row the holder was last bound to.
            ChildCheckbox.CheckedChange += (sender, args) =>
            {
                if (_isCheckedChangedEnabled)
                {
                    // For example, after UpdatePosition(1, 3) and UpdateCheckedChange(true),
                    // ticking the box calls the callback with (1, 3, true).
                    checkedChangeListener(_groupPosition, _childPosition, args.IsChecked);
                }
            };
        }

        public void UpdatePosition(int groupPosition, int childPosition)
        {
            _groupPosition = groupPosition;
            _childPosition = childPosition;
        }

        public void UpdateCheckedChange(bool isEnabled)
        {
            _isCheckedChangedEnabled = isEnabled;
        }
    }
}
