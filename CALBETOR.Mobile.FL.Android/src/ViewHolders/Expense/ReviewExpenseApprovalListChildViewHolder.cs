/*
 * Child row of an expense approval list with a selection checkbox, hours, submitter, two labelled
 * details and an attachment image. Checkbox changes are reported as (group, child, checked) using
 * positions saved by UpdatePosition, not AdapterPosition. Reporting is gated by a flag, so the
 * adapter can switch it off with UpdateCheckedChange(false) while setting the checkbox in code and
 * switch it back on afterwards.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Expense
{
    public class ReviewExpenseApprovalListChildViewHolder : RecyclerView.ViewHolder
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
        public TextView DetailOneTextView { get; set; }
        public TextView DetailTwoTextView { get; set; }
        public TextView DetailOneLabelTextView { get; set; }
        public TextView DetailTwoLabelTextView { get; set; }
        public ImageView AttachmentImage { get; set; }

        public ReviewExpenseApprovalListChildViewHolder(View itemView, Action<int, int, bool> checkedChangeListener) : base(itemView)
        {
            ChildCheckbox = itemView.FindViewById<CheckBox>(Resource.Id.check_box_selection_child);
            HoursTextView = itemView.FindViewById<TextView>(Resource.Id.text_hours);
            SubmittedByTextView = itemView.FindViewById<TextView>(Resource.Id.text_submitted_by);
            DetailOneTextView = itemView.FindViewById<TextView>(Resource.Id.text_detail_1);
            DetailTwoTextView = itemView.FindViewById<TextView>(Resource.Id.text_detail_2);
            DetailOneLabelTextView = itemView.FindViewById<TextView>(Resource.Id.text_label_detail_1);
            DetailTwoLabelTextView = itemView.FindViewById<TextView>(Resource.Id.text_label_detail_2);
            AttachmentImage = itemView.FindViewById<ImageView>(Resource.Id.image_view_attachment);

            // Setting Checked in code also raises this event; the flag check is what stops such
            // changes from reaching the listener.
            ChildCheckbox.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                if (_isCheckedChangedEnabled)
                {
                    checkedChangeListener(_groupPosition, _childPosition, args.IsChecked);
                }
            };
        }

        /// <summary>
        /// Needs to run on each bind; a reused holder otherwise reports the positions of the row it
        /// showed before.
        /// </summary>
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
