/*
 * Fills a ListView with one row per statement, each showing the statement text and a yes and a no
 * checkbox. GetView reuses a recycled row when one is given, sets its text, and tags both
 * checkboxes with the row position so the shared handlers can tell which statement changed. It
 * then sets their checked state from the matching flag on the signed timecard. The caller's
 * handlers are detached while that state is set and attached again afterwards, so filling a row
 * does not fire them.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Java.Lang;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard.Signatures
{
    class SignaturesStatementsAdapter : BaseAdapter
    {
        private Context context;
        private List<Statement> StatementsData { get; set; }
        private SignedTimecard SignedTimecardObject { get; set; }
        private EventHandler<CompoundButton.CheckedChangeEventArgs> YesCheckedChange { get; set; }
        private EventHandler<CompoundButton.CheckedChangeEventArgs> NoCheckedChange { get; set; }

        public SignaturesStatementsAdapter(Context context, List<Statement> statements, EventHandler<CompoundButton.CheckedChangeEventArgs> yesCheckedChange, EventHandler<CompoundButton.CheckedChangeEventArgs> noCheckedChange, SignedTimecard signedTimecard)
        {
            this.context = context;
            StatementsData = statements;
            YesCheckedChange = yesCheckedChange;
            NoCheckedChange = noCheckedChange;
            SignedTimecardObject = signedTimecard;
        }

        /// <summary>
        /// Returns the position boxed as a Java object rather than the statement itself, and
        /// GetItemId also returns the position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                LayoutInflater inflater = LayoutInflater.From(context);
                convertView = inflater.Inflate(Resource.Layout.SignaturesStatementCheckBoxLayout, parent,
                    false);
            }

            // The three views are looked up again on every call, because the same views are found
            // afresh on a recycled row.
            TextView statementTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_StatementScrollView_TextView);
            CheckBox yesCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.Signatures_StatementCheckbox_Yes);
            CheckBox noCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.Signatures_StatementCheckbox_No);

            //Set the statement verbiage
            statementTextview.Text = StatementsData[position].Verbiage;
            //Set the tag on each checkbox to it's position in the statements list
            yesCheckbox.SetTag(Resource.Id.Tag_Position, position);
            noCheckbox.SetTag(Resource.Id.Tag_Position, position);

            //Set the checked state of the checkboxes
            var value = string.Empty;
            // Only the first three rows map to a flag on the signed timecard. Rows past index 2
            // keep the empty value, so both of their checkboxes show unchecked.
            switch (position) {
                case 0:
                    value = SignedTimecardObject.StatementFlag1;
                    break;
                case 1:
                    value = SignedTimecardObject.StatementFlag2;
                    break;
                case 2:
                    value = SignedTimecardObject.StatementFlag3;
                    break;
            }

            // The handler is removed before Checked is set, so the change made here, including one
            // that differs from a recycled row's old state, does not reach the caller. It is added
            // back right after so that user taps still do. Removing a handler that was never
            // attached does nothing, so this also works on a freshly inflated row.
            yesCheckbox.CheckedChange -= YesCheckedChange;
            // A flag of "Y" checks only yes and "N" checks only no. Any other value, such as an
            // empty one, leaves both boxes unchecked.
            yesCheckbox.Checked = value == "Y";
            yesCheckbox.CheckedChange += YesCheckedChange;

            noCheckbox.CheckedChange -= NoCheckedChange;
            noCheckbox.Checked = value == "N";
            noCheckbox.CheckedChange += NoCheckedChange;
            
            return convertView;
        }

        public override int Count => StatementsData.Count;
    }
}
