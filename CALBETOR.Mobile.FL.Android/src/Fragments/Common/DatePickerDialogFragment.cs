/*
 * Shows a platform date picker dialog that opens on an optional date passed in as text, and
 * reports the date the user sets through OnDateSelected. NewInstance stores the text in the
 * argument Bundle. OnCreateDialog parses it back and falls back to the current date. OnDateSet
 * turns the picker's zero-based month back into a DateTime.
 */
using Android.App;
using Android.OS;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using System;
using Android.Support.V7.App;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common
{
    public class DatePickerDialogFragment : BaseDialogFragment, DatePickerDialog.IOnDateSetListener
    {
        #region Public Fields

        /// <summary>
        /// The tag is "X:" followed by the upper-cased class name, for example
        /// "X:DATEPICKERDIALOGFRAGMENT".
        /// </summary>
        public static readonly string TAG = "X:" + typeof(DatePickerDialogFragment).Name.ToUpper();

        #endregion

        #region Public Events

        public event EventHandler<DateTime> OnDateSelected;

        #endregion

        #region Public Methods

        /// <summary>
        /// The date travels as a string, so a null or unparseable value makes the dialog open on
        /// today. RetainInstance keeps this same object when the activity is recreated, so handlers
        /// attached to OnDateSelected stay attached.
        /// </summary>
        public static DatePickerDialogFragment NewInstance(string selectedDateTime = null)
        {
            DatePickerDialogFragment datePickerDialogFragment = new DatePickerDialogFragment
            {
                RetainInstance = true
            };

            Bundle arguments = new Bundle();
            arguments.PutString(ArgumentKey.SelectedDateTime.ToString(), selectedDateTime);
            datePickerDialogFragment.Arguments = arguments;

            return datePickerDialogFragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime selectedDate = DateTime.Now;
            // A missing key yields an empty string, which fails to parse and leaves DateTime.Now.
            // Parsing follows the current culture.
            if (DateTime.TryParse(Arguments.GetString(ArgumentKey.SelectedDateTime.ToString(), string.Empty), out DateTime result))
            {
                selectedDate = result;
            }

            // Android months run from 0 to 11, so March (Month 3) is passed as 2.
            return new DatePickerDialog(Context, this, selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
        }


        #endregion

        #region Private Types

        private enum ArgumentKey
        {
            SelectedDateTime
        }

        #endregion

        #region Event Handlers

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // The 1 is added back, so monthOfYear 0 becomes January. The result has a midnight
            // time of day. With no subscriber, nothing happens.
            OnDateSelected?.Invoke(this, new DateTime(year, monthOfYear + 1, dayOfMonth));
        }
        #endregion
    }
}
