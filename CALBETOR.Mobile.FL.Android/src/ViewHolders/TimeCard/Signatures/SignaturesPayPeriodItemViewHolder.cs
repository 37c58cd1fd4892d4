/*
 * Wraps a pay-period row that has a checkbox, a text view for times and hours, and a layout.
 * Checkbox changes are reported with the row's current adapter position and the new state.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard.Signatures
{
    class SignaturesPayPeriodItemViewHolder : RecyclerView.ViewHolder
    {
        public CheckBox CheckBox { get; set; }

        public TextView PayPeriodTimesAndHours { get; set; }

        public RelativeLayout Layout { get; set; }

        public SignaturesPayPeriodItemViewHolder(View itemView, Action<int> clickListener, Action<int, bool> checkListener) : base(itemView)
        {
            CheckBox = itemView.FindViewById<CheckBox>(Resource.Id.checkBox);
            PayPeriodTimesAndHours = itemView.FindViewById<TextView>(Resource.Id.payPeriodTimesAndHours);
            Layout = itemView.FindViewById<RelativeLayout>(Resource.Id.layout);

            // Setting Checked from code fires this handler as well whenever the state changes, so
            // binding code that sets the box also reaches the listener.
            CheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { checkListener(AdapterPosition, args.IsChecked); };
        }
    }
}
