/*
 * Shows a list of forgot-login choices and reports the display string that matches the tapped
 * entry through OnOptionClick. The Cancel button only closes the dialog.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using System;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Fragments.Login
{
    public class ForgotLoginDialogFragment : BaseDialogFragment
    {
        #region Public Events
        public event EventHandler<string> OnOptionClick;
        #endregion

        #region Public Methods
        public static ForgotLoginDialogFragment NewInstance()
        {
            return new ForgotLoginDialogFragment { RetainInstance = true,
                Arguments = new Bundle()
            };
        }
        #endregion

        #region Public Implemented Methods
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new global::Android.Support.V7.App.AlertDialog.Builder(Context)
                .SetTitle(Resource.String.forgot_login_dialog_title)
                .SetNegativeButton(Resource.String.cancel_button_text, (senderAlert, args) => { })
                .SetItems(Resource.Array.forgot_login_dialog_options, (sender, args) =>
                {
                    // The tapped position in forgot_login_dialog_options is looked up in
                    // forgot_login_dialog_display_options, so both arrays must keep the same
                    // order. ElementAtOrDefault yields null when the display array is shorter,
                    // instead of throwing.
                    string[] forgotLoginOptions = Resources.GetStringArray(Resource.Array.forgot_login_dialog_display_options);

                    OnOptionClick?.Invoke(sender, forgotLoginOptions.ElementAtOrDefault(args.Which));
                })
                .Create();
        }
        #endregion
    }
}
