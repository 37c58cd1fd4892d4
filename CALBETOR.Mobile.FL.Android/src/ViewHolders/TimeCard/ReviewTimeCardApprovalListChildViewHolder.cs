/*
 * Wraps a child row of an expandable approval list, finding its checkbox, text views and phase
 * layout by id. Checkbox changes are reported as a stored group/child pair, so binding code must
 * call UpdatePosition on each bind. Reporting passes through an enable gate that starts closed and
 * is set by UpdateCheckedChange.
 */
using System;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;
using Android.Support.V4.Content;
using Android.Content;
using Android.Graphics.Drawables;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ReviewTimeCardApprovalListChildViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Written by UpdatePosition; both fields stay 0 until it is first called.
        /// </summary>
        private int _childPosition;
        private int _groupPosition;
        /// <summary>
        /// Starts false, so check changes are ignored until UpdateCheckedChange(true) is called.
        /// </summary>
        private bool _isCheckedChangedEnabled;

        public CheckBox ChildCheckbox { get; set; }

        public TextView HoursTextView { get; set; }

        public TextView SubmittedByTextView { get; set; }

        public TextView EmployeeTextView { get; set; }

        public TextView JobTextView { get; set; }

        public TextView PhaseTextView { get; set; }

        public TextView CostCodeTextView { get; set; }

        public TextView EarnCodeTextView { get; set; }

        public LinearLayout PhaseLinearLayout { get; set; }

        public TextView ApprovalCountTextView { get; set; }

        public ReviewTimeCardApprovalListChildViewHolder(View itemView, Action<int, int, bool> checkedChangeListener)
            : base(itemView)
        {
            ChildCheckbox = itemView.FindViewById<CheckBox>(Resource.Id.checkBox);
            HoursTextView = itemView.FindViewById<TextView>(Resource.Id.hoursTextView);
            SubmittedByTextView = itemView.FindViewById<TextView>(Resource.Id.submittedByTextView);
            EmployeeTextView = itemView.FindViewById<TextView>(Resource.Id.employeeTextView);
            JobTextView = itemView.FindViewById<TextView>(Resource.Id.jobTextView);
            PhaseTextView = itemView.FindViewById<TextView>(Resource.Id.phaseTextView);
            CostCodeTextView = itemView.FindViewById<TextView>(Resource.Id.costCodeTextView);
            EarnCodeTextView = itemView.FindViewById<TextView>(Resource.Id.earnCodeTextView);
            PhaseLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.phaseLinearLayout);
            ApprovalCountTextView = itemView.FindViewById<TextView>(Resource.Id.approvalCountTextView);

            // The fields are read when the box changes. For example, after UpdatePosition(2, 5) a
            // tap that checks the box calls the listener with (2, 5, true).
            ChildCheckbox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { if (_isCheckedChangedEnabled) { checkedChangeListener(_groupPosition, _childPosition, args.IsChecked); } };
        }

        /// <summary>
        /// A flat adapter position cannot identify a child inside a group, so the pair is stored
        /// here for the handler to use.
        /// </summary>
        public void UpdatePosition(int groupPosition, int childPosition)
        {
            _groupPosition = groupPosition;
            _childPosition = childPosition;
        }

        /// <summary>
        /// CheckedChange also fires when code sets Checked. Passing false before setting the box
        /// during binding keeps that change from reaching the listener, and passing true afterwards
        /// restores reporting.
        /// </summary>
        public void UpdateCheckedChange(bool isEnabled)
        {
            _isCheckedChangedEnabled = isEnabled;
        }
    }
}
