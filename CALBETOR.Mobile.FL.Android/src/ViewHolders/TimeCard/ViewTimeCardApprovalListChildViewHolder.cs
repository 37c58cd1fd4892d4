/*
 * Wraps a child row of an expandable approval list and finds its checkbox, text views, phase and
 * approval-count layouts and delete button by id. Checkbox changes are reported as a stored
 * group/child pair, so UpdatePosition must run on each bind. A gate that starts closed, set
 * through UpdateCheckedChange, decides whether changes reach the listener.
 */
using System;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewTimeCardApprovalListChildViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Written by UpdatePosition; both fields stay 0 until it is first called.
        /// </summary>
        private int _childPosition;
        private int _groupPosition;
        /// <summary>
        /// Starts false, so no check change is reported until UpdateCheckedChange(true) is called.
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

        public LinearLayout ApprovalCountLinearLayout { get; set; }

        public ImageButton DeleteButton { get; set; }

        public ViewTimeCardApprovalListChildViewHolder(View itemView, Action<int, int, bool> checkedChangeListener)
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
            ApprovalCountLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.approvalCountLinearLayout);
            // The delete button is found under the leftButton id, and no handler is attached to it
            // in this class.
            DeleteButton = itemView.FindViewById<ImageButton>(Resource.Id.leftButton);

            // The fields are read at change time. After UpdatePosition(0, 2), with the gate open,
            // checking the box calls the listener with (0, 2, true).
            ChildCheckbox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { if (_isCheckedChangedEnabled) { checkedChangeListener(_groupPosition, _childPosition, args.IsChecked); } };
        }

        /// <summary>
        /// A flat adapter position cannot name a child within a group, so the pair is kept here for
        /// the handler.
        /// </summary>
        public void UpdatePosition(int groupPosition, int childPosition)
        {
            _groupPosition = groupPosition;
            _childPosition = childPosition;
        }

        /// <summary>
        /// CheckedChange also fires when code sets Checked. Closing the gate while binding sets the
        /// box, then reopening it, keeps those changes from reaching the listener.
        /// </summary>
        public void UpdateCheckedChange(bool isEnabled)
        {
            _isCheckedChangedEnabled = isEnabled;
        }
    }
}
