/*
 * Wraps an employee row in the signatures queue. It finds the description text view, the
 * period-count text view and the layout by id, and reports taps on the row with the row's current
 * adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard.Signatures
{
    public class SignaturesEmployeeQueueViewHolder : RecyclerView.ViewHolder
    {
        public TextView EmployeeFullDescriptionTextView { get; set; }

        public TextView PeriodCountTextView { get; set; }

        public RelativeLayout Layout { get; set; }

        public SignaturesEmployeeQueueViewHolder(View itemView, Action<int> clickListener) : base(itemView)
        {
            EmployeeFullDescriptionTextView = itemView.FindViewById<TextView>(Resource.Id.employeeFullDescriptionTextView);
            PeriodCountTextView = itemView.FindViewById<TextView>(Resource.Id.periodCountTextView);
            Layout = itemView.FindViewById<RelativeLayout>(Resource.Id.layout);

            // AdapterPosition is read at tap time, so a recycled holder reports the row it is
            // bound to now.
            itemView.Click += (object sender, EventArgs e) => { clickListener(AdapterPosition); };
        }
    }
}
