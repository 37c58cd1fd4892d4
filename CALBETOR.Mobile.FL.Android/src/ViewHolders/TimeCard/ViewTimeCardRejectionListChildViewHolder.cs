/*
 * Wraps a child row of an expandable rejection list and finds its checkbox, text views and phase
 * layout by id. Checkbox changes are reported as a stored group/child pair, so binding code must
 * call UpdatePosition on each bind. A gate that starts closed, set through UpdateCheckedChange,
 * decides whether changes are reported.
 */
using System;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewTimeCardRejectionListChildViewHolder : RecyclerView.ViewHolder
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

        public TextView RejectedByTextView { get; set; }

        public TextView EmployeeTextView { get; set; }

        public TextView JobTextView { get; set; }

        public TextView PhaseTextView { get; set; }

        public TextView CostCodeTextView { get; set; }

        public TextView EarnCodeTextView { get; set; }

        public LinearLayout PhaseLinearLayout { get; set; }

        public ViewTimeCardRejectionListChildViewHolder(View itemView, Action<int, int, bool> checkedChangeListener)
            : base(itemView)
        {
            ChildCheckbox = itemView.FindViewById<CheckBox>(Resource.Id.checkBox);
            HoursTextView = itemView.FindViewById<TextView>(Resource.Id.hoursTextView);
            RejectedByTextView = itemView.FindViewById<TextView>(Resource.Id.rejectedByTextView);
            EmployeeTextView = itemView.FindViewById<TextView>(Resource.Id.employeeTextView);
            JobTextView = itemView.FindViewById<TextView>(Resource.Id.jobTextView);
            PhaseTextView = itemView.FindViewById<TextView>(Resource.Id.phaseTextView);
            CostCodeTextView = itemView.FindViewById<TextView>(Resource.Id.costCodeTextView);
            EarnCodeTextView = itemView.FindViewById<TextView>(Resource.Id.earnCodeTextView);
            PhaseLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.phaseLinearLayout);

            // The fields are read at change time. After UpdatePosition(3, 1), with the gate open,
            // checking the box calls the listener with (3, 1, true).
            ChildCheckbox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { if (_isCheckedChangedEnabled) { checkedChangeListener(_groupPosition, _childPosition, args.IsChecked); } };
        }

        public void UpdatePosition(int groupPosition, int childPosition)
        {
            _groupPosition = groupPosition;
            _childPosition = childPosition;
        }

        /// <summary>
        /// CheckedChange also fires when code sets Checked. Passing false before setting the box
        /// during binding keeps that change from reaching the listener.
        /// </summary>
        public void UpdateCheckedChange(bool isEnabled)
        {
            _isCheckedChangedEnabled = isEnabled;
        }
    }
}
