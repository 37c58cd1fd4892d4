/*
 * Shows a dialog for begin and end odometer readings, optionally filled in from the arguments.
 * Each field's text is copied into its Value on every change, and a text of "0" is cleared
 * instead. The Save and Cancel handlers are attached in OnShow, once the AlertDialog has created
 * its buttons. Save raises OnSaveMileageClick only when both fields are valid and the end reading
 * is greater than the begin reading. MileageDialogEventArgs turns the two strings into decimals
 * and computes the distance.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ExpenseMilesDialogFragment : BaseDialogFragment, IDialogInterfaceOnShowListener
    {
        private FormFieldEditText _beginOdometerFormField;

        private FormFieldEditText _endOdometerFormField;

        private Button _positiveButton;

        private Button _negativeButton;

        public event EventHandler OnNegativeButtonClick;

        /// <summary>
        /// Raised only after validation has passed, and the dialog is dismissed right after it.
        /// </summary>
        public event EventHandler<MileageDialogEventArgs> OnSaveMileageClick;

        private enum ArgumentKey
        {
            BeginOdometerValue,
            EndOdometerValue,
        }

        /// <summary>
        /// Either reading may be null, and a null reading leaves its field empty when it is applied
        /// in SetViews.
        /// </summary>
        public static ExpenseMilesDialogFragment NewInstance(string beginOdometerValue = null, string endOdometerValue = null)
        {
            var fragment = new ExpenseMilesDialogFragment { RetainInstance = true };

            // Bundle for if we need to pass additional information into the fragment
            var bundle = new Bundle();
            bundle.PutString(ArgumentKey.BeginOdometerValue.ToString(), beginOdometerValue);
            bundle.PutString(ArgumentKey.EndOdometerValue.ToString(), endOdometerValue);

            fragment.Arguments = bundle;

            return fragment;
        }


        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var view = LayoutInflater.From(Context).Inflate(Resource.Layout.ExpenseMilesDialog, null);

            SetViews(view);

            var alertDialog = new AlertDialog.Builder(Context)
                .SetTitle(CALBETOR.Mobile.FL.Resx.AppResources.ExpenseMileageDialogLayout_Title)
                .SetView(view)
                .SetPositiveButton(CALBETOR.Mobile.FL.Resx.AppResources.CommonResources_SaveButton, (EventHandler<DialogClickEventArgs>)null)
                .SetNegativeButton(CALBETOR.Mobile.FL.Resx.AppResources.CommonResources_CancelButton, (EventHandler<DialogClickEventArgs>)null)
                .SetCancelable(false)
                .Create();

            alertDialog.SetOnShowListener(this);

            return alertDialog;
        }

        public void OnShow(IDialogInterface dialog)
        {
            // GetButton returns the buttons only once the dialog is shown, so this wiring happens
            // here and not in OnCreateDialog.
            _positiveButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Positive);
            _negativeButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Negative);

            _positiveButton.Click += (sender, args) =>
            {
                bool clickPositive = false;

                // If either field is invalid, nothing happens at all: no toast is shown and the
                // dialog stays open.
                if (!_beginOdometerFormField.IsInvalid() && !_endOdometerFormField.IsInvalid())
                {
                    // For example, begin 100.5 and end 100.5 are not strictly increasing, so the
                    // warning toast is shown and the dialog stays open.
                    if (IsEndGreaterThanBeginOdometer())
                    {
                        clickPositive = true;
                    }
                    else
                    {
                        var toast = Toast.MakeText(global::Android.App.Application.Context, Resource.String.ExpenseMilesDialogLayout_Warning, ToastLength.Short);
                        toast.SetGravity(GravityFlags.CenterVertical, 0, 0);
                        toast.Show();
                    }
                }

                if (clickPositive)
                {
                    // The raw Value strings are passed on, and MileageDialogEventArgs parses them.
                    OnSaveMileageClick?.Invoke(sender, new MileageDialogEventArgs(_beginOdometerFormField.Value, _endOdometerFormField.Value));
                    dialog.Dismiss();
                }
            };

            _negativeButton.Click += (sender, args) =>
            {
                OnNegativeButtonClick?.Invoke(sender, args);
                dialog.Dismiss();
            };

        }

        private void SetViews(View view)
        {
            _beginOdometerFormField = view.FindViewById<FormFieldEditText>(Resource.Id.MilesDialogLayout_BeginOdometerFormField);
            _endOdometerFormField = view.FindViewById<FormFieldEditText>(Resource.Id.MilesDialogLayout_EndTimeFormField);

            _beginOdometerFormField.IsRequired = true;
            _endOdometerFormField.IsRequired = true;

            _beginOdometerFormField.InputType = global::Android.Text.InputTypes.NumberFlagDecimal | global::Android.Text.InputTypes.ClassNumber;
            _endOdometerFormField.InputType = global::Android.Text.InputTypes.NumberFlagDecimal | global::Android.Text.InputTypes.ClassNumber;

            // The handlers are attached before the initial text is set, so prefilled values also
            // pass through TextChanged into Value.
            _beginOdometerFormField.TextChanged += FormFieldEditText_TextChanged;
            _endOdometerFormField.TextChanged += FormFieldEditText_TextChanged;

            _beginOdometerFormField.Text = Arguments.GetString(ArgumentKey.BeginOdometerValue.ToString());
            _endOdometerFormField.Text = Arguments.GetString(ArgumentKey.EndOdometerValue.ToString());

            this._beginOdometerFormField.SetInputFilter(new DecimalFilter(10, 1));
            this._endOdometerFormField.SetInputFilter(new DecimalFilter(10, 1));
        }

        private void FormFieldEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // A field holding exactly "0" is cleared. The empty text then raises TextChanged again
            // and takes the else branch, which sets Value to "". Text such as "0.5" or "05" is
            // kept as it is.
            if (e.Text.ToString() == "0")
            {
                ((FormFieldEditText)sender).Text = "";
            }
            else
            {
                ((FormFieldEditText)sender).Value = e.Text.ToString();
            }
        }

        private bool IsEndGreaterThanBeginOdometer()
        {
            bool retVal = false;

            // If either reading does not parse as a decimal, the result is false, just as when end
            // is not greater than begin.
            if(decimal.TryParse(_endOdometerFormField.Value, out var endOdo) && decimal.TryParse(_beginOdometerFormField.Value, out var beginOdo))
            {
                if(endOdo > beginOdo)
                {
                    retVal = true;
                }
            }

            return retVal;
        }
    }

    public class MileageDialogEventArgs : EventArgs
    {
        public MileageDialogEventArgs(string beginOdometer = null, string endOdometer = null)
        {
            // A null or unparsable string becomes 0 rather than raising an error.
            BeginOdometer = Decimal.TryParse(beginOdometer, out var beginValue) ? beginValue : 0;
            EndOdometer = Decimal.TryParse(endOdometer, out var endValue) ? endValue : 0;
        }

        public decimal BeginOdometer { get; set; }

        public decimal EndOdometer { get; set; }

        public decimal GetTotalMiles()
        {
            decimal totalMiles = 0;

            // The result is 0 unless end exceeds begin. For example, begin 1200.5 and end 1250.0
            // give 49.5, while end 1000 with begin 1200 gives 0.
            if(BeginOdometer < EndOdometer)
            {
                totalMiles = EndOdometer - BeginOdometer;
            }

            return totalMiles;
        }
    }
}
