/*
 * Shows one row per date key of the timecard dictionary. Each row has a header with the weekday,
 * the date and the summed hours, plus a nested ListView that lists that date's timecards while the
 * row is expanded. Expansion flags and child adapters are kept per date key and created the first
 * time a row is drawn, so they survive row recycling. Tapping a row flips its flag, redraws the
 * list and reports through the callback whether any row is open; ToggleExpansion sets all flags at
 * once. NotifyDataSetChanged is overridden to resize the outer list after every redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard.Signatures
{
    class SignaturesTimecardReviewListAdapter:BaseAdapter
    {
        Context context;
        /// <summary>
        /// Holds the expansion flag for each date key. Entries are added only in GetView, so a date
        /// that has not yet been drawn has no entry.
        /// </summary>
        Dictionary<string, bool> expanded;
        /// <summary>
        /// Holds one child adapter per date key, built once and reused every time the row is
        /// expanded again.
        /// </summary>
        Dictionary<string, SignaturesTimecardReviewListChildAdapter> adapterStore;
        Dictionary<string,List<UnsignedTimecard>> CurrentPayPeriodDictionarySortedByTimecardDate { get; set; }
        CompanySetting CompanySettings { get; set; }
        ListView currentListView;
        bool IsDaily { get; set; }
        Action<bool> OnExpandedChange { get; set; }
        public SignaturesTimecardReviewListAdapter(Context context, ListView currentListView, Dictionary<string, List<UnsignedTimecard>> sortedUnsignedTimecardsDictionary,
                                                   bool daily, CompanySetting companySettings, Action<bool> onExpandedChange)
        {
            this.context = context;
            CurrentPayPeriodDictionarySortedByTimecardDate = sortedUnsignedTimecardsDictionary;
            this.currentListView = currentListView;
            this.CompanySettings = companySettings;
            expanded = new Dictionary<string, bool>();
            adapterStore = new Dictionary<string, SignaturesTimecardReviewListChildAdapter>();
            this.OnExpandedChange = onExpandedChange;
            this.IsDaily = daily;
            // Every row starts collapsed, so the caller is told right away that nothing is
            // expanded.
            this.OnExpandedChange(false);
        }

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
                convertView = inflater.Inflate(Resource.Layout.Signatures_TimecardReview_ListViewItemLayout, parent,
                    false);
            }

            TextView dateTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_TextView);
            TextView totalLabelTextView = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_TotalTxtTextView);
            TextView totalHoursTextview = convertView.FindViewById<TextView>(Resource.Id.Signatures_TimecardReview_ListViewItem_DateHeader_TotalHoursTxtView);
            ListView childListView = convertView.FindViewById<ListView>(Resource.Id.Signatures_TimecardReview_ChildListView);
            childListView.SetFooterDividersEnabled(false);
            childListView.SetHeaderDividersEnabled(false);
            childListView.Divider = null;
            childListView.DividerHeight = 0;
            // A position is turned into a key by its place in the dictionary's key order, so rows
            // appear in that order, and ExpandItem uses the same lookup. Convert.ToDateTime parses
            // the key, so each key must be a date string it can read, or this throws.
            var dateKey = CurrentPayPeriodDictionarySortedByTimecardDate.Keys.ElementAt(position);
            var dayOfWeekText = Convert.ToDateTime(dateKey).DayOfWeek.ToString();
            dateTextview.Text = dayOfWeekText + " " + dateKey;
            // The date's hours are summed and shown to two decimals; for example, timecards of 8
            // and 0.5 hours give "8.50 hrs".
            totalHoursTextview.Text = string.Format("{0:0.00}", CurrentPayPeriodDictionarySortedByTimecardDate[dateKey].Sum(x => x.Hours)) + " hrs";
            //check if is daily based on daily flag
            if(this.IsDaily){
                totalLabelTextView.Text = "Daily Total";
            } else{
                totalLabelTextView.Text = "Weekly Total";
            }


            //Add the key to the isExpanded dictionary to save spot for this date
            if (!expanded.ContainsKey(dateKey))
            {
                // Adding the flag here guarantees that a key exists before the row can be clicked,
                // which ExpandItem relies on when it reads the flag.
                expanded.Add(dateKey, false);
            }
            //create the adapter and add to dictionary
            if (!adapterStore.ContainsKey(dateKey))
            {
                var childTimecards = CurrentPayPeriodDictionarySortedByTimecardDate[dateKey];
                adapterStore[dateKey] = new SignaturesTimecardReviewListChildAdapter(context, childTimecards, CompanySettings, this);
            }

            //Check to see if the date is currently expanded
            if (expanded[dateKey])
            {
                // The child adapter is attached only while the row is expanded. A collapsed row
                // clears it and hides the list, so a recycled view does not keep another date's
                // children. The height is set from the children by hand, because this ListView
                // sits inside another list.
                childListView.Adapter = adapterStore[dateKey];
                childListView.Visibility = ViewStates.Visible;
                ListUtils.setListViewHeightBasedOnChildren(childListView);
            }
            else
            {
                childListView.Adapter = null;
                childListView.Visibility = ViewStates.Gone;
            }


            // The tag carries the row's current position, and the click handler reads it back from
            // the view. A recycled view takes on a new position, so a position captured when the
            // handler was added would go stale.
            convertView.SetTag(Resource.Id.Tag_Position, position);

            // This check stops the same handler from being added again each time the view is
            // recycled, which would make one tap toggle the row more than once.
            if (!convertView.HasOnClickListeners)
            {
            convertView.Click+= ConvertView_Click;
            }

            return convertView;
        }

        public override int Count => CurrentPayPeriodDictionarySortedByTimecardDate.Keys.Count;

        void ExpandItem(int position)
        {
            var key = CurrentPayPeriodDictionarySortedByTimecardDate.Keys.ElementAt(position);
            expanded[key] = !expanded[key];
            NotifyDataSetChanged();
            // Passes true while at least one date is open; for example, collapsing the last open
            // date passes false.
            OnExpandedChange(expanded.Values.Any(v => v));
        }

        void ConvertView_Click(object sender, EventArgs e)
        {
            var position = (int)((View)sender).GetTag(Resource.Id.Tag_Position);
            ExpandItem(position);
        }

        public void ToggleExpansion(bool isExpanded)
        {
            // The keys are copied into a list first, so the dictionary is not written to while its
            // Keys collection is being enumerated.
            var keys = new List<string>();
            foreach (string k in expanded.Keys)
            {
                keys.Add(k);
            }
            foreach (var key in keys)
            {
                // Only dates that have already been drawn have entries. A row drawn for the first
                // time later still starts collapsed, whatever value was passed here.
                expanded[key] = isExpanded;
            }

            NotifyDataSetChanged();
            OnExpandedChange(isExpanded);
        }

        /// <summary>
        /// The base call redraws the rows, and the outer list is then resized to fit them, because
        /// expanding or collapsing a row changes its height.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
            if (currentListView != null)
            {
                ListUtils.setListViewHeightBasedOnChildren(currentListView);
            }
        }
    }
}
