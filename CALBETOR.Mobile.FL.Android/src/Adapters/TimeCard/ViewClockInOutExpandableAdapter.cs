/*
 * Shows clocked-in time cards in an expandable list, grouped under header rows, and passes row
 * taps, clock-out taps and switch taps on as events that carry the tapped card. The grouped list
 * `_sortedTimeCards` starts empty and is rebuilt only by `PerformSort` inside
 * `NotifyDataSetChanged`. Callers must therefore call `NotifyDataSetChanged` after construction,
 * and again after changing the source list, before rows appear. Every lookup by position (views,
 * clicks, selectability) indexes that grouped list. Child view holders receive `ClockOutClick` and
 * `SwitchClick` as callbacks and report their current group and child positions through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    public class ViewClockInOutExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        //instantiate lists
        private List<ClockedInTimeCardViewModel> _clockedInTimeCards;
        /// <summary>
        /// Grouped view of `_clockedInTimeCards`. It stays empty until the first
        /// `NotifyDataSetChanged`, so `GroupCount` is zero before then.
        /// </summary>
        private List<IGrouping<string, ClockedInTimeCardViewModel>> _sortedTimeCards;

        public event EventHandler<ClockedInTimeCardViewModel> OnItemClick;
        public event EventHandler<ClockedInTimeCardViewModel> OnClockOutClick;
        public event EventHandler<ClockedInTimeCardViewModel> OnSwitchClick;
        public event EventHandler OnDataSetChanged;

        public SortBy SortBy { get; set; } = SortBy.Job;

        public ViewClockInOutExpandableAdapter(List<ClockedInTimeCardViewModel> clockedInTimeCards)
        {
            _sortedTimeCards = new List<IGrouping<string, ClockedInTimeCardViewModel>>();
            // The caller's list is kept by reference, and its changes show only after
            // `NotifyDataSetChanged` regroups it.
            _clockedInTimeCards = clockedInTimeCards;
        }

        /// <summary>
        /// Only `SortBy.Job` is handled. Any other value leaves the previous grouping in place.
        /// </summary>
        private void PerformSort() {
            switch (SortBy)
            {
                case SortBy.Job:
                    // Cards are ordered by `StartTime` first, with cards that have no `StartTime`
                    // first, and `GroupBy` keeps that order inside each group. Groups are then
                    // ordered by key with `DescriptionIdComparer`. For example, cards A (job X,
                    // 9:00), B (job Y, 8:00) and C (job X, 7:00) give group X as [C, A] and group
                    // Y as [B].
                    _sortedTimeCards = _clockedInTimeCards
                        .OrderBy(x => x.StartTime)
                        .GroupBy(x => x.JobFullDescription)
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                        .ToList();
                    break;
            }
        }

        public override int GroupCount => _sortedTimeCards.Count();

        public override bool HasStableIds => false;

        public override void NotifyDataSetChanged()
        {
            // The list is regrouped before `OnDataSetChanged` listeners and the base notification
            // run, so both see the new grouping.
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);

            base.NotifyDataSetChanged();
        }

        /// <summary>
        /// The card is wrapped because the Android API expects a `Java.Lang.Object`. `ToList`
        /// copies the group's cards on every call.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
            => new JavaObjectWrapper<ClockedInTimeCardViewModel>
            {
                Obj = _sortedTimeCards[groupPosition].ToList()[childPosition]
            };

        /// <summary>
        /// Child ids are derived from positions, which agrees with `HasStableIds` being false.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
            => GetCombinedChildId(groupPosition, childPosition);

        public override int GetChildrenCount(int groupPosition)
            => _sortedTimeCards[groupPosition].ToList().Count();

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ViewClockInOutListChildViewHolder holder = null;

            // A view and holder are created only when no recycled view is given, and the holder is
            // kept in `Tag` for reuse.
            if(convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_clock_in_out_list_child, parent, false);
                holder = new ViewClockInOutListChildViewHolder(convertView, ClockOutClick, SwitchClick);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewClockInOutListChildViewHolder;
            }

            // A recycled holder must learn its new positions, so that its buttons report the card
            // now shown rather than the old one.
            holder.UpdatePosition(groupPosition, childPosition);

            var clockedInTimeCard = _sortedTimeCards[groupPosition].ToList()[childPosition];

            holder.TitleTextView.Text = clockedInTimeCard.FullDescription;
            // Shows the short time followed by the abbreviated weekday and month/day/year, or
            // nothing when there is no start time.
            holder.DetailTextView.Text = clockedInTimeCard.StartTime.HasValue ? clockedInTimeCard.StartTime.Value.ToShortTimeString() + ", " + clockedInTimeCard.StartTime.Value.ToString("ddd, MM/dd/yyyy") : string.Empty;

            // Both branches set text and visibility because views are recycled. Otherwise a single
            // card's row could keep a previous group row's member count.
            if(clockedInTimeCard.IsGroup)
            {
                holder.SubDetailTextView.Text = parent.Context.Resources.GetString(Resource.String.status_group_member_count, clockedInTimeCard.MemberCount);
                holder.SubDetailTextView.Visibility = ViewStates.Visible;
                holder.DetailImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.SubDetailTextView.Text = string.Empty;
                holder.SubDetailTextView.Visibility = ViewStates.Gone;
                holder.DetailImageView.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
            => new JavaObjectWrapper<string>
            {
                Obj = _sortedTimeCards[groupPosition].Key
            };

        public override long GetGroupId(int groupPosition) => groupPosition;

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            // This new holder is used only when a view is inflated. A recycled view supplies its
            // own holder from `Tag`.
            ViewClockInOutListGroupViewHolder holder = new ViewClockInOutListGroupViewHolder();

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_clock_in_out_list_group, parent, false);

                holder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.timeCardViewClockInTitle);
                holder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.id_view_clock_in_out_list_group_toggle);

                convertView.Tag = holder;
            }
            else
            {
                holder = (convertView.Tag as ViewClockInOutListGroupViewHolder);
            }

            holder.TitleTextView.Text = _sortedTimeCards[groupPosition].Key;

            // The cast assumes this adapter's parent is an `ExpandableListView`. The icon follows
            // that group's current expansion state.
            if(((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.icon_expand_more);
            }
            else
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.icon_expand_less);
            }

            return convertView;
        }

        /// <summary>
        /// Only cards marked `IsGroup` are selectable.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
            => _sortedTimeCards[groupPosition].ToList()[childPosition].IsGroup;

        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var clockedInTimeCard = _sortedTimeCards[groupPosition].ToList()[childPosition];

            OnItemClick?.Invoke(this, clockedInTimeCard);

            // Returning true marks the click as handled.
            return true;
        }

        //on clock out
        private void ClockOutClick(int groupPosition, int childPosition)
        {
            // Positions come from the holder, as last set by `UpdatePosition`.
            var clockedInTimeCard = _sortedTimeCards[groupPosition].ToList()[childPosition];

            OnClockOutClick?.Invoke(this, clockedInTimeCard);
        }

        private void SwitchClick(int groupPosition, int childPosition)
        {
            var clockedInTimeCard = _sortedTimeCards[groupPosition].ToList()[childPosition];

            OnSwitchClick?.Invoke(this, clockedInTimeCard);
        }
    }
}
