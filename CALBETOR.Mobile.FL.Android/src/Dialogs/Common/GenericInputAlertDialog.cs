/*
 * Dialog fragment that asks for one line of text. NewInstance stores the title, the button labels
 * and an optional maximum length in the fragment arguments, which Android keeps when it recreates
 * the fragment. OnCreateDialog reads them back, builds an AlertDialog around the input field and
 * adds only the buttons whose labels are non-empty. The positive button is disabled when the
 * dialog is shown and stays enabled only while the text has a non-whitespace character; its click
 * raises OnPositiveBtnClick with the field's text.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using Android.Support.V7.App;
using CALBETOR.Mobile.FL.Android.Views.Common;
using Android.Text;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace CALBETOR.Mobile.FL.Android.Dialogs.Common
{
    public class GenericInputAlertDialog : BaseDialogFragment, IDialogInterfaceOnShowListener
    {
        #region Events
        public event EventHandler<string> OnPositiveBtnClick;
        public event EventHandler OnNegativeBtnClick;
        #endregion

        #region Variables  
        private FormFieldEditText _customItemName;

        private AlertDialog _alertDialog;

        /// <summary>
        /// The enum member names, obtained through ToString, serve as bundle keys; for example,
        /// Title becomes the key "Title".
        /// </summary>
        private enum ArgumentKey
        {
            Title,
            PositiveButtonText,
            NegativeButtonText,
            MaxLength
        };

        #endregion

        #region Factory Methods
        public static GenericInputAlertDialog NewInstance(string titleText, string positiveButtonText, string negativeButtonText, int maxLength = 0)
        {
            // RetainInstance keeps this fragment object across configuration changes, so handlers
            // subscribed to its events are not lost.
            GenericInputAlertDialog fragment = new GenericInputAlertDialog() { RetainInstance = true };
            Bundle arguments = new Bundle();

            arguments.PutString(ArgumentKey.Title.ToString(), titleText);
            arguments.PutString(ArgumentKey.PositiveButtonText.ToString(), positiveButtonText);
            arguments.PutString(ArgumentKey.NegativeButtonText.ToString(), negativeButtonText);
            arguments.PutInt(ArgumentKey.MaxLength.ToString(), maxLength);

            fragment.Arguments = arguments;

            return fragment;
        }
        #endregion

        #region Lifecycle Methods
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            string titleText = Arguments.GetString(ArgumentKey.Title.ToString(), null);
            string positiveButtonText = Arguments.GetString(ArgumentKey.PositiveButtonText.ToString(), null);
            string negativeButtonText = Arguments.GetString(ArgumentKey.NegativeButtonText.ToString(), null);
            // A default of 0 means no length limit, which matches NewInstance's default.
            int maxLength = Arguments.GetInt(ArgumentKey.MaxLength.ToString(), 0);

            var builder = new AlertDialog.Builder(Context);
            View view = LayoutInflater.From(Context).Inflate(Resource.Layout.dialog_generic_input, null);

            _customItemName = view.FindViewById<FormFieldEditText>(Resource.Id.input_customItemName);
            _customItemName.TextChanged += CustomItemName_TextChanged;

            if (maxLength > 0)
            {
                // For example, a maxLength of 20 stops input at 20 characters.
                _customItemName.SetInputFilter(new InputFilterLengthFilter(maxLength));
            }

            builder.SetView(view);

            if (!string.IsNullOrEmpty(titleText))
            {
                builder.SetTitle(titleText);
            }

            if (!string.IsNullOrEmpty(positiveButtonText))
            {
                builder.SetPositiveButton(positiveButtonText, delegate (object sender, DialogClickEventArgs args)
                {
                    // The text is passed exactly as typed, with no trimming.
                    OnPositiveBtnClick?.Invoke(sender, _customItemName.Text);
                });
            }

            if (!string.IsNullOrEmpty(negativeButtonText))
            {
                builder.SetNegativeButton(negativeButtonText, delegate (object sender, DialogClickEventArgs args)
                {
                    OnNegativeBtnClick?.Invoke(sender, args);
                });
            }

            _alertDialog = builder.Create();
            _alertDialog.SetOnShowListener(this);

            return _alertDialog;
        }

        /// <summary>
        /// Tracks the text: "a" or " a " enables the positive button, while "" or "   " disables
        /// it.
        /// </summary>
        private void CustomItemName_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Text.ToString()))
            {
                _alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = true;
            }
            else
            {
                _alertDialog.GetButton((int)DialogButtonType.Positive).Enabled = false;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// AlertDialog buttons exist only once the dialog is shown, so this is the earliest point
        /// where the positive button can be disabled for the empty field.
        /// </summary>
        public void OnShow(IDialogInterface dialog)
        {
            var positiveButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Positive);
            positiveButton.Enabled = false;
        }
        #endregion
    }
}
