/*
 * Shows an alert dialog where the user types a rejection note and raises OnPositiveButtonClick
 * with the text when Save is pressed. The title comes from the factory method and is kept in
 * instance fields rather than in the arguments bundle. RetainInstance lets those fields survive a
 * configuration change.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Views.Common;
using Object = Java.Lang.Object;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class RejectionNoteDialogLayout : AbstractFragments.BaseDialogFragment
    {
        public event EventHandler<string> OnPositiveButtonClick;
        private string _titleText;
        private string _messageText;

        /// <summary>
        /// The bundle stays empty because title and message are held in fields; the dialog relies
        /// on the retained instance rather than on restored arguments.
        /// </summary>
        public static RejectionNoteDialogLayout NewInstance(string title, string message)
        {
            var timeCardNoteLayoutDialog = new RejectionNoteDialogLayout()
            {
                RetainInstance = true,
                _titleText = title,
                _messageText = message
            };

            var args = new Bundle();

            timeCardNoteLayoutDialog.Arguments = args;
            return timeCardNoteLayoutDialog;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            using (var view = LayoutInflater.From(Context).Inflate(Resource.Layout.RejectionNoteDialogLayout, null))
            {
                var rejectionNoteFormField = view.FindViewById<FormFieldEditText>(Resource.Id.RejectionNote);
                // Text input with sentence capitalisation and multiple lines, so a longer note can
                // wrap.
                rejectionNoteFormField.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences | InputTypes.TextFlagMultiLine;

                var builder = new global::Android.Support.V7.App.AlertDialog.Builder(this.Context)
                    .SetTitle(_titleText)
                    .SetMessage(Resource.String.rejection_note_dialog_title)
                    .SetView(view)
                    .SetPositiveButton(Resource.String.save, (sender, args) =>
                    {
                        // Blank or whitespace-only input is reported as null; any other text is
                        // passed on as typed, without trimming.
                        var value = string.IsNullOrWhiteSpace(rejectionNoteFormField.Text) ? null : rejectionNoteFormField.Text;
                        OnPositiveButtonClick?.Invoke(this, value);
                    })
                    .SetNegativeButton(Resource.String.cancel, (sender, args) => { });

                var dialog = builder.Create();
                return dialog;
            }
        }
    }
}
