/*
 * Builds an alert dialog whose title, message and up to three buttons come from optional strings,
 * sends each button press to its own event, and turns web URLs in the message into links.
 * NewInstance puts the strings in the argument Bundle and OnCreateDialog reads them back, so they
 * survive recreation of the fragment. The dialog registers this fragment as its show listener.
 * Link handling therefore runs in OnShow, once the dialog's views exist, and not while the dialog
 * is being built.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using System;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common
{
    public class GenericDialogFragment : BaseDialogFragment, IDialogInterfaceOnShowListener
    {
        #region Public Events

        public event EventHandler OnPositiveButtonClick;

        public event EventHandler OnNegativeButtonClick;

        public event EventHandler OnNeutralButtonClick;

        #endregion

        #region Public Methods

        /// <summary>
        /// Every part is optional. A null value stored here makes OnCreateDialog leave that part
        /// off the dialog.
        /// </summary>
        public static GenericDialogFragment NewInstance(string title = null, string message = null, string positiveButtonText = null, string negativeButtonText = null, string neutralButtonText = null)
        {
            GenericDialogFragment genericDialogFragment = new GenericDialogFragment
            {
                RetainInstance = true
            };

            Bundle arguments = new Bundle();
            arguments.PutString(ArgumentKey.Title.ToString(), title);
            arguments.PutString(ArgumentKey.Message.ToString(), message);
            arguments.PutString(ArgumentKey.PositiveButtonText.ToString(), positiveButtonText);
            arguments.PutString(ArgumentKey.NegativeButtonText.ToString(), negativeButtonText);
            arguments.PutString(ArgumentKey.NeutralButtonText.ToString(), neutralButtonText);
            genericDialogFragment.Arguments = arguments;

            return genericDialogFragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            string title = Arguments.GetString(ArgumentKey.Title.ToString());
            string message = Arguments.GetString(ArgumentKey.Message.ToString());
            string positiveButtonText = Arguments.GetString(ArgumentKey.PositiveButtonText.ToString());
            string negativeButtonText = Arguments.GetString(ArgumentKey.NegativeButtonText.ToString());
            string neutralButtonText = Arguments.GetString(ArgumentKey.NeutralButtonText.ToString());

            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            // Null and empty strings are treated alike and skip the element. A call with no button
            // texts gives a dialog without buttons.
            if (!string.IsNullOrEmpty(title))
            {
                builder.SetTitle(title);
            }

            if (!string.IsNullOrEmpty(message))
            {
                builder.SetMessage(message);
            }

            if (!string.IsNullOrEmpty(positiveButtonText))
            {
                // The lambda reads the event only when the button is clicked, so handlers
                // subscribed after the dialog is built still run. The sender passed on is the
                // dialog interface, not this fragment.
                builder.SetPositiveButton(positiveButtonText, (sender, args) => OnPositiveButtonClick?.Invoke(sender, args));
            }

            if (!string.IsNullOrEmpty(negativeButtonText))
            {
                builder.SetNegativeButton(negativeButtonText, (sender, args) => OnNegativeButtonClick?.Invoke(sender, args));
            }

            if (!string.IsNullOrEmpty(neutralButtonText))
            {
                builder.SetNeutralButton(neutralButtonText, (sender, args) => OnNeutralButtonClick?.Invoke(sender, args));
            }

            var dialog = builder.Create();
            // Without this registration OnShow never runs and the message gets no links.
            dialog.SetOnShowListener(this);

            return dialog;
        }

        public void OnShow(IDialogInterface dialog)
        {
            // The global:: prefix is needed because, inside this namespace, a plain
            // Android.Resource would resolve against CALBETOR.Mobile.FL.Android. It picks the
            // platform's built-in message view id. The null check covers a dialog without that
            // view.
            View dialogView = ((AlertDialog)dialog).FindViewById(global::Android.Resource.Id.Message);
            if (dialogView != null && dialogView is TextView)
            {
                // Only web URLs become links. Other patterns, such as phone numbers, stay plain
                // text.
                Linkify.AddLinks((TextView)dialogView, MatchOptions.WebUrls);
            }
        }

        #endregion

        #region Private Types

        private enum ArgumentKey
        {
            Title,
            Message,
            PositiveButtonText,
            NegativeButtonText,
            NeutralButtonText
        }

        #endregion
    }
}
