/*
 * Edits one time-in/time-out pair and shows the hours worked between them. The model travels as
 * JSON in the fragment arguments and is read back in OnCreate. ReloadTimeInOut fills the fields
 * from it only on first creation. Each time picker writes display text and a sortable "s" value
 * into its field and then recalculates hours. Save parses those values into a new
 * TimeInOutViewModel and raises OnSaveClick, and Cancel forwards to OnCancelClick.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.Android.Views.Common;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class TimeCardHoursDialogFragment : AbstractFragments.BaseDialogFragment
    {
        private enum ArgumentKey
        {
            TimeInOutViewModel,
        }

        private FormFieldEditText _timeInFormField;
        private FormFieldEditText _timeOutFormField;
        private FormFieldEditText _hoursFormField;
        private Button _saveButton;
        private Button _cancelButton;
        private TimeInOutViewModel _timeInOutViewModel;

        public event EventHandler<TimeInOutViewModel> OnSaveClick;
        public event EventHandler OnCancelClick;

        public static TimeCardHoursDialogFragment NewInstance(TimeInOutViewModel timeInOutViewModel)
        {
            // Serializes the model and delegates to the string overload, so both entry points
            // store the same JSON argument.
            return TimeCardHoursDialogFragment.NewInstance(JsonConvert.SerializeObject(timeInOutViewModel));
        }

        public static TimeCardHoursDialogFragment NewInstance(string timeInOutViewModelSerialized)
        {
            var timeCardHoursDialogFragment = new TimeCardHoursDialogFragment
            {
                RetainInstance = true
            };
            var args = new Bundle();
            // The key is the enum member's name, and OnCreate reads it back with the same name.
            args.PutString(ArgumentKey.TimeInOutViewModel.ToString(), timeInOutViewModelSerialized);
            timeCardHoursDialogFragment.Arguments = args;
            return timeCardHoursDialogFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing argument falls back to an empty string; ReloadTimeInOut checks for a null
            // model before using it.
            _timeInOutViewModel = JsonConvert.DeserializeObject<TimeInOutViewModel>(this.Arguments.GetString(ArgumentKey.TimeInOutViewModel.ToString(), string.Empty));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.TimeCardHoursDialogLayout, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // Fields are filled from the model only on first creation, so a recreated dialog does
            // not overwrite what the user had entered.
            if (savedInstanceState == null)
            {
                ReloadTimeInOut();
            }
        }

        private void ReloadTimeInOut()
        {
            if (_timeInOutViewModel != null)
            {
                // Only a model with both times fills the form; if either is missing, all three
                // fields stay empty.
                if (_timeInOutViewModel.StartTime.HasValue && _timeInOutViewModel.StopTime.HasValue)
                {
                    _timeInFormField.Text = _timeInOutViewModel.StartTime.Value.ToShortTimeString();
                    // Value keeps the full date and time in the sortable pattern, for example
                    // 2023-05-01T08:00:00, so later parsing keeps the date that Text drops.
                    _timeInFormField.Value = _timeInOutViewModel.StartTime.Value.ToString("s");

                    _timeOutFormField.Text = _timeInOutViewModel.StopTime.Value.ToShortTimeString();
                    _timeOutFormField.Value = _timeInOutViewModel.StopTime.Value.ToString("s");

                    RecalculateTimeInOutHours();
                }
            }
            View?.RequestFocusFromTouch();
        }

        private void SetViews(View view)
        {
            _timeInFormField = view.FindViewById<FormFieldEditText>(Resource.Id.TimeIn);
            _timeOutFormField = view.FindViewById<FormFieldEditText>(Resource.Id.TimeOut);
            _hoursFormField = view.FindViewById<FormFieldEditText>(Resource.Id.Hours);
            _saveButton = view.FindViewById<Button>(Resource.Id.save_button);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_button);

            _saveButton.Click += SaveButton_Click;
            _cancelButton.Click += CancelButton_Click;

            _timeInFormField.Click += TimeInFormField_Click;
            _timeOutFormField.Click += TimeOutFormField_Click;

            // Clearing either time makes the hours invalid, so they are blanked and any error is
            // hidden.
            _timeInFormField.OnClearClick += delegate
            {
                _hoursFormField.Clear();
                _hoursFormField.HideError();
            };

            _timeOutFormField.OnClearClick += delegate
            {
                _hoursFormField.Clear();
                _hoursFormField.HideError();
            };
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(sender, e);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Nothing is built or raised unless the base class reports no invalid fields in this
            // fragment's view.
            if (!HasInvalidFields((ViewGroup)View))
            {
                DateTime? startTime = null;
                DateTime? stopTime = null;
                // An empty or unparseable hours field saves as 0, and unparseable times save as
                // null.
                var hours = 0M;

                if (DateTime.TryParse(_timeInFormField.Value, out DateTime timeInResult))
                {
                    startTime = timeInResult;
                }

                if (DateTime.TryParse(_timeOutFormField.Value, out DateTime timeOutResult))
                {
                    stopTime = timeOutResult;
                }

                if (decimal.TryParse(_hoursFormField.Value, out decimal hourResult))
                {
                    hours = hourResult;
                }

                var timeInOutViewModel = new TimeInOutViewModel
                {
                    Hours = hours,
                    StartTime = startTime,
                    StopTime = stopTime
                };

                OnSaveClick?.Invoke(this, timeInOutViewModel);
            }
        }

        private void TimeOutFormField_Click(object sender, EventArgs e)
        {
            var currentDateTime = DateTime.Now;

            // The picker starts at the stored time out. Otherwise it uses the time in's date with
            // the current time of day, and otherwise the current moment.
            if (DateTime.TryParse(_timeOutFormField.Value, out DateTime result))
            {
                currentDateTime = result;
            }
            else if (DateTime.TryParse(_timeInFormField.Value, out DateTime timeIn))
            {
                // A cleared field takes the date of the other time, so the card's date is kept.
                currentDateTime = timeIn.Date + currentDateTime.TimeOfDay;
            }

            var timePickerDialog = new TimePickerDialog(this.Context, (s, args) =>
                {
                    // The chosen hour and minute replace the time but keep the starting date, with
                    // seconds set to zero. For example, a time in of 2023-05-01T08:00 and a pick
                    // of 17:30 give 2023-05-01T17:30:00.
                    var selectedDateTime = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, args.HourOfDay, args.Minute, 0);
                    _timeOutFormField.Text = selectedDateTime.ToShortTimeString();
                    _timeOutFormField.Value = selectedDateTime.ToString("s");

                    RecalculateTimeInOutHours();
                }, currentDateTime.Hour, currentDateTime.Minute, false);
            timePickerDialog.SetTitle(GetString(Resource.String.select_time_out));
            timePickerDialog.Show();
        }

        private void TimeInFormField_Click(object sender, EventArgs e)
        {
            var currentDateTime = DateTime.Now;

            if (DateTime.TryParse(_timeInFormField.Value, out DateTime result))
            {
                currentDateTime = result;
            }
            else if (DateTime.TryParse(_timeOutFormField.Value, out DateTime timeOut))
            {
                // Same fallback as the time-out picker, with the roles of the two fields swapped.
                currentDateTime = timeOut.Date + currentDateTime.TimeOfDay;
            }

            var timePickerDialog = new TimePickerDialog(this.Context, (s, args) =>
            {
                // As for time out, the date stays fixed while hour and minute come from the
                // picker, so a change of time never moves the shift to another day.
                var selectedDateTime = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, args.HourOfDay, args.Minute, 0);
                _timeInFormField.Text = selectedDateTime.ToShortTimeString();
                _timeInFormField.Value = selectedDateTime.ToString("s");

                RecalculateTimeInOutHours();
            }, currentDateTime.Hour, currentDateTime.Minute, false);
            timePickerDialog.SetTitle(GetString(Resource.String.select_time_in));
            timePickerDialog.Show();
        }

        private void RecalculateTimeInOutHours()
        {
            // If either value fails to parse, the hours field is left as it is.
            if (DateTime.TryParse(_timeInFormField.Value, out DateTime timeIn) &&
                DateTime.TryParse(_timeOutFormField.Value, out DateTime timeOut))
            {
                // The values keep their dates, so a loaded shift that ends the next day counts
                // its hours past midnight. Times picked on the same day, such as 22:00 to 06:00,
                // come out negative and are flagged as an error.
                var difference = timeOut - timeIn;

                // A zero-length span counts as an error, just as a negative one does.
                if (difference.TotalHours <= 0)
                {
                    _hoursFormField.Clear();
                    _hoursFormField.ShowError();
                }
                else
                {
                    // 08:00 to 16:30 gives 8.5 hours, shown as "8.50 hrs" with Value "8.50". Value
                    // is what Save later parses as the decimal hours.
                    _hoursFormField.Text = $"{difference.TotalHours:F2} hrs";
                    _hoursFormField.Value = $"{difference.TotalHours:F2}";
                    _hoursFormField.HideError();
                }
            }
        }
    }
}
