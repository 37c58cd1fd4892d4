/*
 * Lists the timecards of one date inside an expanded row of the review list. Each row uses one of
 * three layouts, chosen by comparing the timecard with the one just above it. A row that starts a
 * new job shows the job line. A row in the same job that changes phase or cost code shows those
 * fields without the job. A row that repeats the previous phase and cost code shows only the clock
 * times and hours. GetView fills whichever fields the chosen layout holds, and it builds the
 * clock-in and clock-out text the same way in every layout.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard.Signatures
{
    class SignaturesTimecardReviewListChildAdapter : BaseAdapter
    {
        readonly Context context;
        readonly SignaturesTimecardReviewListAdapter timecardReviewListAdapter;
        List<UnsignedTimecard> UnsignedTimecardsData { get; set; }
        CompanySetting CompanySettings { get; set; }

        public SignaturesTimecardReviewListChildAdapter(Context context, List<UnsignedTimecard> timecards,
                                                        CompanySetting companySettings, SignaturesTimecardReviewListAdapter adapter)
        {
            this.context = context;
            this.timecardReviewListAdapter = adapter;
            this.CompanySettings = companySettings;
            UnsignedTimecardsData = timecards;
        }

        public override Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // layoutResource is worked out for every row. A recycled convertView is reused only when
            // it was inflated from the same layout; otherwise a new view is inflated.
            int layoutResource = ReturnResourceToUse(position, UnsignedTimecardsData[position]);
            // The tag stores the layout id as a Java Integer, and the pattern checks both its type
            // and its value. A view recycled from a row with another layout fails this test and is
            // replaced, because it may lack the field ids searched for below.
            if (convertView == null || !(convertView.Tag is Integer layoutTag && layoutTag.IntValue() == layoutResource))
            {
                LayoutInflater inflater = LayoutInflater.From(context);
                convertView = inflater.Inflate(layoutResource, parent, false);
                // The layout id is recorded right after inflating so that the next reuse of this
                // view can be compared against it.
                convertView.Tag = new Integer(layoutResource);
            }
            // The CostCodeOnly and WithoutHeader layouts share the phase, cost code, time and
            // hours fields. Only CostCodeOnly also has the job line.
            if (layoutResource == Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_CostCodeOnly ||
                layoutResource == Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_WithoutHeader)
            {
                if (layoutResource == Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_CostCodeOnly)
                {
                    TextView jobDescTextView = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ChildListViewItem_JobDescription_TextView);
                    // The trimmed job number is joined to the description; for example, "1001 "
                    // and "Main St" give "1001 - Main St", while a null number gives " - Main St".
                    jobDescTextView.Text = UnsignedTimecardsData[position].JobNo?.Trim() + " - " + UnsignedTimecardsData[position].JobDescription;
                }
                TextView phaseTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ChildListViewItem_Phase_TextView);
                TextView costCodeTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ChildListViewItem_CostCode_TextView);
                TextView clockInTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_ClockInTextView);
                TextView clockOutTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_ClockOutTextView);
                TextView totalHoursTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_TotalHoursTextView);
                // The phase is shown only when the timecard has a non-blank phase number and the
                // company setting enables phases. Otherwise the view is hidden, which also clears
                // a phase left visible on a recycled view.
                if (!string.IsNullOrWhiteSpace(UnsignedTimecardsData[position].PhaseNo) && CompanySettings.IsPhaseEnabled)
                {
                    phaseTextview.Visibility = ViewStates.Visible;
                    phaseTextview.Text = UnsignedTimecardsData[position].PhaseNo?.Trim() + " - " + this.UnsignedTimecardsData[position].PhaseDescription;
                }
                else
                {
                    phaseTextview.Visibility = ViewStates.Gone;
                }
                costCodeTextview.Text = UnsignedTimecardsData[position].CostCodeNo?.Trim() + " - " + this.UnsignedTimecardsData[position].CostCodeDescription;
                var timeIn = this.UnsignedTimecardsData[position].TimeIn;
                var timeInType = this.UnsignedTimecardsData[position].TimeInType;
                // A type of "M" uses the time's own AM/PM designator. Any other type uses 12-hour
                // digits and adds " PM" for "P" and " AM" for anything else; for example, 13:30
                // with type "P" gives "01:30 PM". A null time shows "--:--".
                clockInTextview.Text = (timeIn != null) ?
                    (timeInType == "M") ? timeIn.Value.ToString("hh:mm tt") : timeIn.Value.ToString("hh:mm") + ((timeInType == "P") ? " PM" : " AM")
                    : "--:--";

                var timeOut = this.UnsignedTimecardsData[position].TimeOut;
                var timeOutType = this.UnsignedTimecardsData[position].TimeOutType;
                clockOutTextview.Text = (timeOut != null) ? (timeOutType == "M") ? timeOut.Value.ToString("hh:mm tt") : timeOut.Value.ToString("hh:mm") + ((timeOutType == "P") ? " PM" : " AM") : "--:--";
                // Hours are shown to two decimals; for example, 7.5 shows as "7.50".
                totalHoursTextview.Text = System.String.Format("{0:0.00}", this.UnsignedTimecardsData[position].Hours);
            }
            else if (layoutResource == Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_MinimumData)
            {
                // The minimum layout holds only the time and hours fields, so no job, phase or
                // cost code text is set here.
                TextView clockInTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_ClockInTextView);
                TextView clockOutTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_ClockOutTextView);
                TextView totalHoursTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_TotalHoursTextView);
                var timeIn = UnsignedTimecardsData[position].TimeIn;
                var timeInType = UnsignedTimecardsData[position].TimeInType;
                clockInTextview.Text = (timeIn != null) ?
                    (timeInType == "M") ? timeIn.Value.ToString("hh:mm tt") : timeIn.Value.ToString("hh:mm") + ((timeInType == "P") ? " PM" : " AM")
                    : "--:--";

                var timeOut = UnsignedTimecardsData[position].TimeOut;
                var timeOutType = UnsignedTimecardsData[position].TimeOutType;
                clockOutTextview.Text = (timeOut != null) ? (timeOutType == "M") ? timeOut.Value.ToString("hh:mm tt") : timeOut.Value.ToString("hh:mm") + ((timeOutType == "P") ? " PM" : " AM") : "--:--";
                totalHoursTextview.Text = System.String.Format("{0:0.00}", UnsignedTimecardsData[position].Hours);
            }
            return convertView;
        }

        /// <summary>
        /// Picks a layout by comparing the job, phase and cost code descriptions with the previous
        /// row. It compares descriptions rather than numbers, so two jobs with the same description
        /// count as the same job. For example, rows (J1,P1,C1), (J1,P1,C1), (J1,P1,C2),
        /// (J2,none,C2) give CostCodeOnly, MinimumData, WithoutHeader and CostCodeOnly.
        /// </summary>
        int ReturnResourceToUse(int position, UnsignedTimecard currentTimecard)
        {
            // An empty timecard fills in for the previous row at position 0. The position checks
            // below keep it from ever being compared.
            var previousTimecard = new UnsignedTimecard();
            if (position != 0)
            {
                previousTimecard = UnsignedTimecardsData[position - 1];
            }
            // The first row, or any row whose job description differs from the previous one, falls
            // to the CostCodeOnly layout, which includes the job line.
            if (position != 0 && previousTimecard.JobDescription == currentTimecard.JobDescription)
            {
                // When the job and a non-null phase both match, only the cost code decides: a
                // match gives MinimumData and a change gives WithoutHeader.
                if (previousTimecard.PhaseDescription == currentTimecard.PhaseDescription && currentTimecard.PhaseDescription != null)
                {
                    if (previousTimecard.CostCodeDescription == currentTimecard.CostCodeDescription)
                    {
                        return Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_MinimumData;
                    }
                    else
                    {
                        return Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_WithoutHeader;
                    }
                }
                else
                {
                    // When the phase has changed and the current phase is non-null, the row always
                    // gets WithoutHeader so that the new phase is shown.
                    if (currentTimecard.PhaseDescription != null)
                    {
                        return Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_WithoutHeader;
                    }
                    else
                    {
                        // With no current phase, the cost code comparison alone decides between
                        // MinimumData and WithoutHeader.
                        if (position != 0 && previousTimecard.CostCodeDescription == currentTimecard.CostCodeDescription)
                        {
                            return Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_MinimumData;
                        }
                        else
                        {
                            return Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_WithoutHeader;
                        }
                    }
                }
            }
            else
            {
                return Resource.Layout.Signatures_TimecardReview_ListViewChildItemLayout_CostCodeOnly;
            }
        }

        public override int Count => UnsignedTimecardsData.Count;
    }
}
