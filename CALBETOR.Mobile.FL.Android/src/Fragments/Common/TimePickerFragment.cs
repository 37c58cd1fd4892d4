/*
 * Shows a time picker dialog that starts from an optional date-time string argument, or from the
 * current time, and follows the device's 12 or 24 hour setting. It then raises OnTimeSelected with
 * the chosen hour and minute on the current day.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Text.Format;
using System;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common {
    public class TimePickerFragment : BaseDialogFragment, TimePickerDialog.IOnTimeSetListener {

        public static readonly string TAG = "TimePickerFragment";
        private enum ArgumentKey {
            SelectedDateTime
        }
        public event EventHandler<DateTime> OnTimeSelected;

        public static TimePickerFragment NewInstance(string selectedDateTime = null) {
            var fragment = new TimePickerFragment { RetainInstance = true };
            var bundle = new Bundle();
            bundle.PutString(ArgumentKey.SelectedDateTime.ToString(), selectedDateTime);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState) {
            var currentDateTime = DateTime.Now;
            // A missing or unparseable argument leaves the current time in place, and only the
            // hour and minute of the value are used.
            if(DateTime.TryParse(Arguments.GetString(ArgumentKey.SelectedDateTime.ToString(), string.Empty), out DateTime selectedDateTime)) {
                currentDateTime = selectedDateTime;
            }

            var is24Hours = DateFormat.Is24HourFormat(Context);
            return new TimePickerDialog(Context, this, currentDateTime.Hour, currentDateTime.Minute, is24Hours);
        }

        public void OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute) {
            var now = DateTime.Now;
            // The date comes from the moment of selection, not from the argument, so a preset
            // taken from another day still yields today's date; seconds are always zero.
            OnTimeSelected?.Invoke(this, new DateTime(now.Year, now.Month, now.Day, hourOfDay, minute, 0));
        }
    }
}
