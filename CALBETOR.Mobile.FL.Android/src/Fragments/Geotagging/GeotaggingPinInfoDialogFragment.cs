/*
 * Builds a modal dialog that describes where and when one timecard was clocked in or clocked out.
 * NewInstance stores the employee, timecard and job as JSON and the clock-in flag as a boolean in
 * the arguments bundle. OnCreateDialog reads them back, inflates the pin info layout and fills it.
 * The flag decides which timestamp, location flag, radius check and distance are read. Each
 * TimecardLocationFlag case then sets the result message and the colour, text or visibility of the
 * distance line. The resulting AlertDialog has a single OK button.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Java.Lang;
using Newtonsoft.Json;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Exception = System.Exception;

namespace CALBETOR.Mobile.FL.Android.Fragments.Geotagging
{
    public class GeotaggingPinInfoDialogFragment : BaseDialogFragment
    {
        /// <summary>
        /// Member names become bundle keys through ToString(), and NewInstance and OnCreateDialog
        /// must use the same members.
        /// </summary>
        enum ArgumentKey
        {
            SelectedEmployee,
            SelectedTimecard,
            SelectedJob,
            IsClockIn
        }

        private TextView _employeeDescription;
        private TextView _type;
        private TextView _timestamp;
        private TextView _author;
        private TextView _distance;
        private TextView _message;

        /// <summary>
        /// These fields are all set from the arguments at the start of OnCreateDialog and are not
        /// read before then.
        /// </summary>
        private GeolocationTimecard _selectedTimecard;
        private Employees _selectedEmployee;
        private bool _isClockIn;
        private Jobs _selectedJob;

        public static GeotaggingPinInfoDialogFragment NewInstance(Employees selectedEmployee, GeolocationTimecard timecard, Jobs selectedJob, bool isClockIn)
        {
            var fragment = new GeotaggingPinInfoDialogFragment { RetainInstance = true };

            Bundle bundle = new Bundle();

            bundle.PutString(ArgumentKey.SelectedEmployee.ToString(), JsonConvert.SerializeObject(selectedEmployee));
            bundle.PutString(ArgumentKey.SelectedTimecard.ToString(), JsonConvert.SerializeObject(timecard));
            bundle.PutString(ArgumentKey.SelectedJob.ToString(), JsonConvert.SerializeObject(selectedJob));
            // Stored as a plain boolean rather than JSON; GetBoolean returns false if the key is
            // missing, which selects the clock-out branch.
            bundle.PutBoolean(ArgumentKey.IsClockIn.ToString(), isClockIn);

            fragment.Arguments = bundle;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The arguments are read again every time the dialog is built, so a rebuilt dialog
            // shows the same timecard. The timecard and employee must come back non-null, because
            // their members are read below without checks.
            _selectedTimecard = JsonConvert.DeserializeObject<GeolocationTimecard>(Arguments.GetString(ArgumentKey.SelectedTimecard.ToString()));
            _selectedEmployee = JsonConvert.DeserializeObject<Employees>(Arguments.GetString(ArgumentKey.SelectedEmployee.ToString()));
            _isClockIn = Arguments.GetBoolean(ArgumentKey.IsClockIn.ToString());
            _selectedJob = JsonConvert.DeserializeObject<Jobs>(Arguments.GetString(ArgumentKey.SelectedJob.ToString()));

            // The root is inflated with no parent because the AlertDialog builder places it
            // through SetView.
            var view = LayoutInflater.From(Context).Inflate(Resource.Layout.view_geolocation_pin_info, null);

            _employeeDescription = view.FindViewById<TextView>(Resource.Id.view_geolocation_pin_info_employee);
            _type = view.FindViewById<TextView>(Resource.Id.view_geolocation_pin_info_type);
            _timestamp = view.FindViewById<TextView>(Resource.Id.view_geolocation_pin_info_timestamp);
            _author = view.FindViewById<TextView>(Resource.Id.view_geolocation_pin_info_author);
            _distance = view.FindViewById<TextView>(Resource.Id.view_geolocation_pin_info_distance);
            _message = view.FindViewById<TextView>(Resource.Id.view_geolocation_pin_info_message);

            _employeeDescription.Text = _selectedEmployee.employee_full_description;
            // UserNo is the format argument of the view_geotagging_author string resource.
            _author.Text = Context.Resources.GetString(Resource.String.view_geotagging_author, _selectedTimecard.UserNo);

            if (_isClockIn)
            {
                _type.Text = GetString(Resource.String.geotagging_clockin);

                // TimecardDate and StartTime are nullable and .Value is taken directly, so both
                // must have values or an InvalidOperationException is thrown.
                _timestamp.Text = _selectedTimecard.TimecardDate.Value.ToShortDateString() + " - " + _selectedTimecard.StartTime.Value.ToShortTimeString();

                // The flag picks the result message, and IsClockInOutsideRadius picks red or black
                // for the distance. A flag value with no case here leaves the message and distance
                // as the layout defines them.
                switch (_selectedTimecard.ClockInFlag)
                {
                    case Domain.Library.CloudStorage.TimecardLocationFlag.NotTagged:
                        {
                            // For NotTagged the distance line stays visible and is recoloured, but
                            // its text is not set here.
                            _distance.SetTextColor(_selectedTimecard.IsClockInOutsideRadius ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
                            _message.SetText(Resource.String.geotagging_result_missing);
                            break;
                        }
                    case Domain.Library.CloudStorage.TimecardLocationFlag.ManuallyRecorded:
                        {
                            _distance.SetTextColor(_selectedTimecard.IsClockInOutsideRadius ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
                            _message.SetText(Resource.String.geotagging_result_manual);
                            break;
                        }
                    case Domain.Library.CloudStorage.TimecardLocationFlag.Calculated:
                        {
                            _distance.SetTextColor(_selectedTimecard.IsClockInOutsideRadius ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
                            _message.SetText(Resource.String.geotagging_result_success);
                            // When ClockInDistanceFromJob is null, the ?. operator passes null as
                            // the format argument; a value such as 120.5 is inserted as its
                            // ToString() text, "120.5" under an invariant-style culture.
                            _distance.Text = Context.Resources.GetString(Resource.String.view_geotagging_clockin_distance, _selectedTimecard.ClockInDistanceFromJob?.ToString());
                            break;
                        }
                    case Domain.Library.CloudStorage.TimecardLocationFlag.NotCalculated:
                        {
                            // NotCalculated hides the message entirely and shows only the coloured
                            // distance.
                            _message.Visibility = global::Android.Views.ViewStates.Gone;
                            _distance.SetTextColor(_selectedTimecard.IsClockInOutsideRadius ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
                            _distance.Text = Context.Resources.GetString(Resource.String.view_geotagging_clockin_distance, _selectedTimecard.ClockInDistanceFromJob?.ToString());
                            break;
                        }
                }
            }
            else
            {
                _type.Text = GetString(Resource.String.geotagging_clockout);

                // The clock-out branch mirrors the clock-in one but reads StopTime, ClockOutFlag,
                // IsClockOutOutsideRadius and ClockOutDistanceFromJob.
                _timestamp.Text = _selectedTimecard.TimecardDate.Value.ToShortDateString() + " - " + _selectedTimecard.StopTime.Value.ToShortTimeString();

                switch (_selectedTimecard.ClockOutFlag)
                {
                    case Domain.Library.CloudStorage.TimecardLocationFlag.NotTagged:
                        {
                            // Unlike the clock-in NotTagged case, this hides the distance line
                            // instead of recolouring it.
                            _distance.Visibility = global::Android.Views.ViewStates.Gone;
                            _message.SetText(Resource.String.geotagging_result_missing);
                            break;
                        }
                    case Domain.Library.CloudStorage.TimecardLocationFlag.ManuallyRecorded:
                        {
                            _distance.SetTextColor(_selectedTimecard.IsClockOutOutsideRadius ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
                            _message.SetText(Resource.String.geotagging_result_manual);
                            break;
                        }
                    case Domain.Library.CloudStorage.TimecardLocationFlag.Calculated:
                        {
                            _distance.SetTextColor(_selectedTimecard.IsClockOutOutsideRadius ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
                            _message.SetText(Resource.String.geotagging_result_success);
                            // The clock-out distance is written with the same
                            // view_geotagging_clockin_distance format resource, filled with
                            // ClockOutDistanceFromJob.
                            _distance.Text = Context.Resources.GetString(Resource.String.view_geotagging_clockin_distance, _selectedTimecard.ClockOutDistanceFromJob?.ToString());
                            break;
                        }
                    case Domain.Library.CloudStorage.TimecardLocationFlag.NotCalculated:
                        {
                            _message.Visibility = global::Android.Views.ViewStates.Gone;
                            _distance.SetTextColor(_selectedTimecard.IsClockOutOutsideRadius ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
                            _distance.Text = Context.Resources.GetString(Resource.String.view_geotagging_clockin_distance, _selectedTimecard.ClockOutDistanceFromJob?.ToString());
                            break;
                        }
                }
            }

            // The OK handler is empty, so pressing it simply closes the dialog, which is the
            // AlertDialog button's default behaviour.
            return new AlertDialog.Builder(Context)
                                        .SetView(view)
                                        .SetPositiveButton(Resource.String.ok_action, (sender, args) => { })
                                        .SetCancelable(false)
                                        .Create();
        }
    }
}
