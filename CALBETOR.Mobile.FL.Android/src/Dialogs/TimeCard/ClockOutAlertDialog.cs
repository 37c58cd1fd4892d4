/*
 * Builds a clock-out confirmation dialog for a clocked-in time card, showing its description, the
 * start time, the clock-out time and either the member count for a group or the hours worked. The
 * clock-out time is captured once, when the dialog object is created, and is used both for display
 * and in the result. The buttons are registered with null handlers in the constructor and get
 * their Click handlers in OnShow, because a handler passed through SetButton would close the
 * dialog on every click. This lets the positive button keep the dialog open while a required field
 * is invalid. On success it raises OnPositiveButtonClick with the trimmed texts and the clock-out
 * time, then dismisses; the negative button raises its event and dismisses.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Views.Common;
using Android.Text;
using CALBETOR.Mobile.FL.Android.Dialogs.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using Java.Lang;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using Android.Support.V7.App;

/// <summary>
/// This class generates a clock out AlertDialog based on the input texts and configuration
/// </summary>
namespace CALBETOR.Mobile.FL.Android.Dialogs.TimeCard
{
    public class ClockOutAlertDialog : global::Android.Support.V7.App.AlertDialog, IDialogInterfaceOnShowListener
    {
        #region Variables
        private FormFieldEditText _descriptionFormField;
        private FormFieldEditText _quantityFormField;

        private TextView _titleTextView;
        private TextView _detailTextView;
        private TextView _startTimeTextView;
        private TextView _stopTimeTextView;

        private Button _positiveButton;
        private Button _negativeButton;

        /// <summary>
        /// A field initializer runs at construction; a dialog created at 17:05 and confirmed at
        /// 17:07 reports 17:05.
        /// </summary>
        private DateTime _clockOutTime = DateTime.Now;

        #endregion

        #region Events
        public event EventHandler OnNegativeButtonClick;
        public event EventHandler<ClockOutDialogEventArgs> OnPositiveButtonClick;
        #endregion

        #region Constructors
        public ClockOutAlertDialog(Context context, string title, string positiveButtonText, string negativeButtonText,
            bool isDescriptionRequired, bool isQuantityRequired, ClockedInTimeCardViewModel clockedInTimeCard) : base(context)
        {
            // Get the layout for the dialog content
            using (View view = LayoutInflater.From(Context).Inflate(Resource.Layout.view_time_card_clock_out, null))
            {
                //Assign the layouts to the views
                _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.edittext_clockOutDescription);
                _quantityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.edittext_clockOutQuantity);

                _titleTextView = view.FindViewById<TextView>(Resource.Id.text_clockOutTitle);
                _detailTextView = view.FindViewById<TextView>(Resource.Id.text_clockOutDetail);
                _startTimeTextView = view.FindViewById<TextView>(Resource.Id.text_clockOutStartTime);
                _stopTimeTextView = view.FindViewById<TextView>(Resource.Id.text_clockOutStopTime);

                // Set input options for form fields
                _quantityFormField.SetInputFilter(new QuantityInputFilter());
                // Requests a numeric keyboard that allows a decimal point and a minus sign.
                _quantityFormField.InputType = InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned | InputTypes.ClassNumber;
                _quantityFormField.IsRequired = isQuantityRequired;

                _descriptionFormField.InputType = InputTypes.TextFlagCapSentences | InputTypes.ClassText;
                _descriptionFormField.IsRequired = isDescriptionRequired;
                _descriptionFormField.ScrollHorizontally = false;
                _descriptionFormField.MaxLines = 100; // arbitrary value

                // Set form field values
                _titleTextView.Text = clockedInTimeCard.FullDescription;

                // Stays zero when StartTime is null, so a single card then shows "0.00" hours and
                // the start and stop lines keep their layout text.
                TimeSpan timeSpan = new TimeSpan();

                if (clockedInTimeCard.StartTime != null)
                {
                    _startTimeTextView.Text = Context.Resources.GetString(Resource.String.time_card_start_format, clockedInTimeCard.StartTime.Value.ToString("MM/dd/yyyy"), clockedInTimeCard.StartTime.Value.ToShortTimeString());
                    _stopTimeTextView.Text = Context.Resources.GetString(Resource.String.time_card_stop_format, _clockOutTime.ToString("MM/dd/yyyy"), _clockOutTime.ToShortTimeString());

                    // For example, a start of 08:00 and a clock-out of 16:30 give 8.5 hours, shown
                    // as "8.50" through the F2 format.
                    timeSpan = _clockOutTime - clockedInTimeCard.StartTime.Value; 
                }

                // Group cards show the member count instead of the elapsed hours.
                if (clockedInTimeCard.IsGroup)
                {
                    _detailTextView.Text = Context.Resources.GetString(Resource.String.count_members, clockedInTimeCard.MemberCount.ToString());
                }
                else
                {
                    _detailTextView.Text = Context.Resources.GetString(Resource.String.count_hours, timeSpan.TotalHours.ToString("F2"));
                }

                //Sets the different components of the dialog content
                SetView(view);
                SetTitle(title);
                // Null handlers still make the dialog create the buttons, which OnShow then
                // fetches and wires.
                SetButton((int)DialogButtonType.Positive, positiveButtonText, (EventHandler<DialogClickEventArgs>)null);
                SetButton((int)DialogButtonType.Negative, negativeButtonText, (EventHandler<DialogClickEventArgs>)null);
                SetOnShowListener(this);
            }
        }
        #endregion

        #region Functions
        public void OnShow(IDialogInterface dialog)
        {
            // These lookups happen in OnShow because the buttons exist only once the dialog is
            // shown.
            _positiveButton = ((global::Android.Support.V7.App.AlertDialog)dialog).GetButton((int)DialogButtonType.Positive);
            _negativeButton = ((global::Android.Support.V7.App.AlertDialog)dialog).GetButton((int)DialogButtonType.Negative);

            //Handles the click event for the positive button
            _positiveButton.Click += (sender, args) => {

                bool areConditionsMet = true;
                // Only required fields can block confirmation; an optional field is never checked.
                if (_descriptionFormField.IsRequired && _descriptionFormField.IsInvalid())
                {
                    areConditionsMet = false;
                }

                if (_quantityFormField.IsRequired && _quantityFormField.IsInvalid())
                {
                    areConditionsMet = false;
                }

                //If all required fields are met, then call OnPositiveButtonClick
                if (areConditionsMet)
                {
                    // Quantity is passed as text and parsed by ClockOutDialogEventArgs after
                    // surrounding whitespace has been trimmed.
                    OnPositiveButtonClick?.Invoke(sender, new ClockOutDialogEventArgs(_descriptionFormField.Text.Trim(), _quantityFormField.Text.Trim(), _clockOutTime));
                    // Reached only when the checks pass, so a failed check leaves the dialog open
                    // for correction.
                    dialog.Dismiss();
                }
            };

            //Handles the click event for the negative button
            _negativeButton.Click += (sender, args) => {
                OnNegativeButtonClick?.Invoke(sender, args);

                //Close the dialog
                dialog.Dismiss();
            };
        }
        #endregion
    }
}
