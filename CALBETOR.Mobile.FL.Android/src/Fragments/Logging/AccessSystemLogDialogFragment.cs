/*
 * Asks for an access PIN in an alert dialog and raises OnPositiveButtonClick only when the entered
 * text matches the PIN read from string resources. OnCreateDialog inflates a single form field,
 * sets it to hidden numeric input and builds the dialog with empty button handlers. It then
 * registers this fragment as the dialog's show listener. OnShow attaches the real button logic
 * once the buttons exist. A wrong PIN clears the field, shows an error and leaves the dialog open,
 * while cancel raises OnNegativeButtonClick and dismisses.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Views.Common;
using System;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace CALBETOR.Mobile.FL.Android.Fragments.Logging
{
    public class AccessSystemLogDialogFragment : BaseDialogFragment, IDialogInterfaceOnShowListener
    {
        private FormFieldEditText _pinFormField;
        private string _accessPin;

        public event EventHandler OnPositiveButtonClick;
        public event EventHandler OnNegativeButtonClick;

        public static AccessSystemLogDialogFragment NewInstance()
        {
            var fragment = new AccessSystemLogDialogFragment { RetainInstance = true };

            var bundle = new Bundle();

            fragment.Arguments = bundle;

            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            using (var view = global::Android.Views.LayoutInflater.From(Context).Inflate(Resource.Layout.dialog_fragment_form_field, null))
            {
                _pinFormField = view.FindViewById<FormFieldEditText>(Resource.Id.dialog_frag_ff_et);
                _pinFormField.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberVariationPassword;
                // The expected PIN is captured here, once per dialog creation, and read later by
                // the positive-button handler in OnShow.
                _accessPin = Resources.GetString(Resource.String.system_log_access_pin);

                // The builder handlers are left empty because a button set through the builder
                // closes the dialog after its handler runs; the checking logic is attached in
                // OnShow so that a wrong PIN can keep the dialog open.
                var alertDialog = new AlertDialog.Builder(Context).SetTitle(Resource.String.system_log_access_dialog_title).SetMessage(Resource.String.system_log_access_dialog_message)
                    .SetView(view).SetNegativeButton(Resource.String.cancel, (sender, args) =>
                    {
                        // Do absolutely nothing
                    }).SetPositiveButton(Resource.String.ok, (sender, args) =>
                    {
                        // Do absolutely nothing
                    }).Create();

                // GetButton only returns the buttons after the dialog is shown, so the click
                // handlers are attached in the show callback.
                alertDialog.SetOnShowListener(this);

                return alertDialog;
            }
        }

        public void OnShow(IDialogInterface dialog)
        {
            var positiveButton = (dialog as AlertDialog).GetButton((int)DialogButtonType.Positive);
            var negativeButton = (dialog as AlertDialog).GetButton((int)DialogButtonType.Negative);
            positiveButton.Click += (sender, args) =>
            {
                // Ordinal, case-insensitive comparison; subscribers are notified before the dialog
                // is dismissed.
                if (_pinFormField.Text.Equals(_accessPin, StringComparison.OrdinalIgnoreCase))
                {
                    OnPositiveButtonClick?.Invoke(sender, args);

                    dialog.Dismiss();
                }
                else
                {
                    // On a mismatch the entry is wiped and an error is shown, and the dialog stays
                    // up for another attempt.
                    _pinFormField.Clear();
                    _pinFormField.ShowError();
                }
            };
            negativeButton.Click += (sender, args) =>
            {
                OnNegativeButtonClick?.Invoke(sender, args);

                dialog.Dismiss();
            };
        }
    }
}
