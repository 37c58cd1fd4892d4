/*
 * Shows a non-cancelable sign-out confirmation dialog that, on confirm, stays open and switches to
 * a loading layout instead of closing. OnCreateDialog inflates a layout holding a RelativeLayout
 * and registers the fragment as the show listener. OnShow fetches the real buttons, re-applies the
 * current _isLoading state through UpdateViewVisibility and attaches the click behavior. A
 * positive press sets _isLoading, hides both buttons, shows the layout and then raises
 * OnPositiveButtonClick. A negative press raises OnNegativeButtonClick and dismisses the dialog
 * itself.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Content;

using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using System;

using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace CALBETOR.Mobile.FL.Android.Fragments.Navigation
{
    public class SignOutDialogFragment : BaseDialogFragment, IDialogInterfaceOnShowListener
    {
        /// <summary>
        /// Looked up in OnShow, so they are null until the dialog is shown; UpdateViewVisibility
        /// dereferences them and must only run after that.
        /// </summary>
        Button _positiveButton, _negativeButton;

        RelativeLayout _relativeLayout;

        /// <summary>
        /// Once set by the positive button it is not cleared in this class; because the instance is
        /// retained, OnShow re-applies it when the dialog is rebuilt.
        /// </summary>
        bool _isLoading;

        public event EventHandler OnPositiveButtonClick;
        public event EventHandler OnNegativeButtonClick;

        public static SignOutDialogFragment NewInstance()
        {
            // Cancelable false blocks back and outside taps; RetainInstance keeps the instance,
            // its _isLoading flag and its event subscribers across configuration changes.
            var dialog = new SignOutDialogFragment { Cancelable = false, RetainInstance = true };
            var args = new Bundle();
            dialog.Arguments = args;
            return dialog;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            View dialogView = LayoutInflater.From(Context).Inflate(Resource.Layout.dialog_loading, null);

            _relativeLayout = dialogView.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);

            // The builder only supplies titles, message and button labels; its empty button
            // handlers do nothing, and the real behavior is attached in OnShow.
            var dialog = new AlertDialog.Builder(Context)
            .SetTitle(Resource.String.title_alert_log_out)
            .SetMessage(Resource.String.content_sign_out)
            .SetView(dialogView)
            .SetNegativeButton(Resource.String.label_button_cancel, (sender, args) =>
            {
                
            })
            .SetPositiveButton(Resource.String.label_button_ok, (sender, args) =>
            {
                
            }).SetCancelable(false).Create();
            // AlertDialog.GetButton returns the buttons only once the dialog is shown, so wiring
            // has to wait for this callback.
            dialog.SetOnShowListener(this);
            return dialog;
        }

        public void OnShow(IDialogInterface dialog)
        {
            _positiveButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Positive);
            _negativeButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Negative);

            UpdateViewVisibility();

            // Assigning Click replaces the dialog's default listener, which would close the
            // dialog, so pressing OK keeps it open while loading.
            _positiveButton.Click += (sender, args) =>
            {
                _isLoading = true;
                UpdateViewVisibility();
                // The loading state is shown before subscribers run, so the progress layout
                // appears before any sign-out work starts.
                OnPositiveButtonClick?.Invoke(sender, args);
            };

            _negativeButton.Click += (sender, args) =>
            {
                OnNegativeButtonClick?.Invoke(sender, args);
                // Dismissed explicitly because the replaced listener no longer closes the dialog.
                dialog.Dismiss();
            };
        }

        void UpdateViewVisibility()
        {
            // Loading clears the message text so only the progress layout remains between the
            // title and the hidden buttons.
            if(_isLoading)
            {
                ((AlertDialog)Dialog).SetMessage(string.Empty);
                _positiveButton.Visibility = ViewStates.Invisible;
                _negativeButton.Visibility = ViewStates.Invisible;
                _relativeLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                _positiveButton.Visibility = ViewStates.Visible;
                _negativeButton.Visibility = ViewStates.Visible;
                _relativeLayout.Visibility = ViewStates.Gone;
            }
        }
    }
}
