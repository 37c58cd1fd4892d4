/*
 * Wraps the alert shown when switching time cards and rebuilds it from the arguments bundle each
 * time the dialog is created. NewInstance stores the clocked-in time card as JSON, along with the
 * two requirement flags. OnCreateDialog reads these values back and forwards the alert's button
 * clicks through this fragment's own events, so listeners subscribe to the fragment rather than to
 * the alert.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using CALBETOR.Mobile.FL.Android.Dialogs.TimeCard;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using Newtonsoft.Json;
using CALBETOR.Mobile.FL.Android.Extensions;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class SwitchDialogFragment : BaseDialogFragment
    {
        #region Events

        /// <summary>
        /// Occurs when [on cancel click].
        /// </summary>
        public event EventHandler OnCancelClick;

        /// <summary>
        /// Occurs when the switch button is clicked.
        /// </summary>
        public event EventHandler<ClockOutDialogEventArgs> OnSwitchClick;

        #endregion

        #region Methods

        /// <summary>
        /// A null flag is stored as false, the same default used when reading it back.
        /// </summary>
        public static SwitchDialogFragment NewInstance(ClockedInTimeCardViewModel clockedInTimeCard, bool? isDescriptionRequired, bool? isQuantityRequired)
        {
            return new SwitchDialogFragment()
            {
                RetainInstance = true,
                Arguments = new Bundle()
                    .WithValue(ArgumentKey.ClockedInTimeCard.ToString(), JsonConvert.SerializeObject(clockedInTimeCard))
                    .WithValue(ArgumentKey.IsDescriptionRequired.ToString(), isDescriptionRequired.GetValueOrDefault())
                    .WithValue(ArgumentKey.IsQuantityRequired.ToString(), isQuantityRequired.GetValueOrDefault())
            };
        }

        /// <summary>
        /// Called to create a new dialog when showing.
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        /// <returns>The on create dialog.</returns>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The time card is rebuilt from JSON on each dialog creation, so the alert receives a
            // new object, not the one passed to NewInstance.
            var clockedInTimeCard = JsonConvert.DeserializeObject<ClockedInTimeCardViewModel>(Arguments.GetString(ArgumentKey.ClockedInTimeCard.ToString()));
            var isDescriptionRequired = Arguments.GetBoolean(ArgumentKey.IsDescriptionRequired.ToString(), false);
            var isQuantityRequired = Arguments.GetBoolean(ArgumentKey.IsQuantityRequired.ToString(), false);

            var switchDialog = new ClockOutAlertDialog(Context, Resources.GetString(Resource.String.switch_dialog_title), Resources.GetString(Resource.String.switch_dialog_message),
                Resources.GetString(Resource.String.ok), isDescriptionRequired, isQuantityRequired, clockedInTimeCard);
            // Handlers are attached to each newly created alert, so subscribers to the fragment's
            // events keep receiving clicks after the dialog is recreated.
            switchDialog.OnNegativeButtonClick += (object sender, EventArgs args) => OnCancelClick?.Invoke(sender, args);
            switchDialog.OnPositiveButtonClick += (object sender, ClockOutDialogEventArgs args) => OnSwitchClick?.Invoke(sender, args);

            return switchDialog;
        }

        /// <summary>
        /// Cancelling with the back button or by touching outside also raises OnCancelClick, so
        /// listeners treat it like the negative button. The base call runs after that.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            OnCancelClick?.Invoke(this, EventArgs.Empty);

            base.OnCancel(dialog);
        }

        #endregion

        /// <summary>
        /// The member names serve as the argument bundle keys.
        /// </summary>
        private enum ArgumentKey
        {
            ClockedInTimeCard,
            IsDescriptionRequired,
            IsQuantityRequired
        }
    }
}
