/*
 * Shows a clock-out confirmation dialog for a clocked-in time card and passes its button clicks on
 * as events. NewInstance stores the time card as JSON, plus two required flags, in the fragment's
 * Arguments. OnCreateDialog reads them back and builds a ClockOutAlertDialog, then forwards that
 * dialog's negative and positive clicks to OnCancelClick and OnClockOutClick. Cancelling the
 * dialog also raises OnCancelClick. Create the fragment through NewInstance so that Arguments is
 * set before OnCreateDialog runs.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using CALBETOR.Mobile.FL.Android.Dialogs.TimeCard;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class ClockOutDialogFragment : BaseDialogFragment
    {
        public event EventHandler OnCancelClick;
        public event EventHandler<ClockOutDialogEventArgs> OnClockOutClick;

        private enum ArgumentKey
        {
            ClockedInTimeCard,
            IsDescriptionRequired,
            IsQuantityRequired
        }

        public static ClockOutDialogFragment NewInstance(
            ClockedInTimeCardViewModel clockedInTimeCard,
            bool? isDescriptionRequired,
            bool? isQuantityRequired)
        {
            // RetainInstance keeps this fragment object across configuration changes, so
            // subscribers to its events stay attached after a rotation.
            var dialogFragment = new ClockOutDialogFragment
            {
                RetainInstance = true
            };

            var bundle = new Bundle();

            bundle.PutString(ArgumentKey.ClockedInTimeCard.ToString(),
                JsonConvert.SerializeObject(clockedInTimeCard));

            // A null flag is stored as false, the same default that OnCreateDialog uses when it
            // reads the flag back.
            bundle.PutBoolean(ArgumentKey.IsDescriptionRequired.ToString(),
                isDescriptionRequired.GetValueOrDefault());

            bundle.PutBoolean(ArgumentKey.IsQuantityRequired.ToString(),
                isQuantityRequired.GetValueOrDefault());

            dialogFragment.Arguments = bundle;

            return dialogFragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Arguments is set only in NewInstance. The time card comes back as a fresh object
            // built from the stored JSON.
            var clockedInTimeCard = JsonConvert.DeserializeObject<ClockedInTimeCardViewModel>(
                Arguments.GetString(ArgumentKey.ClockedInTimeCard.ToString()));

            var isDescriptionRequired = Arguments.GetBoolean(
                ArgumentKey.IsDescriptionRequired.ToString(), false);

            var isQuantityRequired = Arguments.GetBoolean(
                ArgumentKey.IsQuantityRequired.ToString(), false);

            var alertDialog = new ClockOutAlertDialog(Context, 
                Resources.GetString(Resource.String.label_clock_out_dialog_title),
                Resources.GetString(Resource.String.label_clock_out_dialog_positive_btn_text),
                Resources.GetString(Resource.String.label_cancel),
                isDescriptionRequired,
                isQuantityRequired,
                clockedInTimeCard);

            alertDialog.OnNegativeButtonClick += (sender, args) =>
            {
                OnCancelClick?.Invoke(sender, args);
            };

            // The event is raised with the alert dialog as sender. OnCancel, in contrast, passes
            // this fragment.
            alertDialog.OnPositiveButtonClick += (sender, args) =>
            {
                OnClockOutClick?.Invoke(sender, args);
            };

            return alertDialog;
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            // OnCancel runs when the dialog is cancelled rather than closed by a button, for
            // example by the back key, so subscribers get a cancel event either way.
            OnCancelClick?.Invoke(this, EventArgs.Empty);

            base.OnCancel(dialog);
        }
    }
}
