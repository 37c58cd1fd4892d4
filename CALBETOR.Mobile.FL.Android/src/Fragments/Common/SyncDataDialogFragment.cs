/*
 * Shows a dialog with a fixed title and a message passed to NewInstance, which the user cannot
 * dismiss, and raises OnDialogCreated when it is first built. It is non-cancelable both on the
 * fragment and in the builder, so the back button and touches outside do not close it. Nothing in
 * this class dismisses it, so closing it is left to other code, such as a handler of
 * OnDialogCreated.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common
{
    public class SyncDataDialogFragment : BaseDialogFragment
    {
        #region Public Events

        public event EventHandler OnDialogCreated;

        #endregion

        #region Public Methods

        /// <summary>
        /// Cancelable = false on the fragment blocks the back button even when it is shown through
        /// the fragment manager.
        /// </summary>
        public static SyncDataDialogFragment NewInstance(string message)
        {
            SyncDataDialogFragment syncDataDialogFragment = new SyncDataDialogFragment
            {
                RetainInstance = true,
                Cancelable = false
            };

            Bundle arguments = new Bundle();
            arguments.PutString(ArgumentKey.Message.ToString(), message);
            syncDataDialogFragment.Arguments = arguments;

            return syncDataDialogFragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The view is inflated without a parent, because the dialog provides its own container
            // when SetView is called.
            using (View view = LayoutInflater.From(Context).Inflate(Resource.Layout.FragmentSyncData, null))
            {
                TextView messageTextView = view.FindViewById<TextView>(Resource.Id.messageTextView);
                // A missing message reads as null, which leaves the text view empty.
                messageTextView.Text = Arguments.GetString(ArgumentKey.Message.ToString(), null);

                AlertDialog alertDialog = new AlertDialog.Builder(Context)
                    .SetTitle(Resource.String.DialogTitleActionRequired)
                    .SetView(view)
                    .SetCancelable(false)
                    .Create();

                // The event fires only on a first build. A dialog rebuilt from saved state does
                // not start the work again. It fires before the dialog is returned, so handlers
                // run before it appears.
                if (savedInstanceState == null)
                {
                    OnDialogCreated?.Invoke(this, EventArgs.Empty);
                }

                return alertDialog;
            }
        }

        #endregion

        #region Private Types

        private enum ArgumentKey
        {
            Message
        }

        #endregion
    }
}
