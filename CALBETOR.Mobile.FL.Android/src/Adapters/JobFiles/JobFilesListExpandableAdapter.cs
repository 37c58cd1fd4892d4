/*
 * Feeds an ExpandableListView with two fixed groups of jobs: recently used at position 0 and all
 * at position 1. The adapter is also the list's child click listener. Only the second group is
 * filtered. The Filter property returns a JobFileListFilter built over the full list, and each
 * published result replaces _filteredItems and refreshes the view. Every lookup by group position
 * uses the same two constants, so GetChild, GetChildrenCount, GetChildView, GetGroup and
 * OnChildClick must stay in agreement. Row taps are reported through OnItemClicked with the chosen
 * job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using CALBETOR.Mobile.FL.Android.Filters.JobFiles;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using AndroidColor = Android.Graphics.Color;
using Android.Support.V4.Content;
using AndroidExpandableListView = Android.Widget.ExpandableListView;
using AndroidResource = CALBETOR.Mobile.FL.Android.Resource;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.Android.Adapters.JobFiles
{
    public class JobFilesListExpandableAdapter : BaseExpandableListAdapter, IFilterable, AndroidExpandableListView.IOnChildClickListener
    {
        Context _context;
        JobFileListFilter _filter;

        /// <summary>
        /// The all and recent lists are kept by reference. The all list also seeds the filter and
        /// is shown unfiltered, through _filteredItems, until the first result is published.
        /// </summary>
        List<Jobs> _allItems;
        List<Jobs> _recentlyUsedItems;
        List<Jobs> _filteredItems;

        public EventHandler<Jobs> OnItemClicked;

        private const int POSITION_RECENT_ITEMS = 0;
        private const int POSITION_ALL_ITEMS = 1;

        public JobFilesListExpandableAdapter(Context context, List<Jobs> allItems, List<Jobs> recentlyUsedItems)
        {
            _context = context;
            _allItems = allItems;
            _recentlyUsedItems = recentlyUsedItems;
            _filteredItems = _allItems;
            _filter = new JobFileListFilter(_allItems);

            // Results are copied into a new list, so later changes to the filter's result
            // collection do not alter what is shown. NotifyDataSetChanged then makes the view
            // query counts and rows again.
            _filter.OnResultsPublished += (sender, args) =>
            {
                _filteredItems = new List<Jobs>(args);
                NotifyDataSetChanged();
            };
        }

        public override int GroupCount
        {
            // There will always be two groups - Recently Used and All
            get { return 2; }
        }

        public override bool HasStableIds
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Exposed through IFilterable. Callers run filtering on it, and the subscription made in
        /// the constructor applies the results.
        /// </summary>
        public global::Android.Widget.Filter Filter => _filter;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            Jobs item = null;

            switch (groupPosition)
            {
                case POSITION_RECENT_ITEMS:
                    item = _recentlyUsedItems[childPosition];
                    break;
                case POSITION_ALL_ITEMS:
                    item = _filteredItems[childPosition];
                    break;
            }

            // Jobs is wrapped to fit the Java.Lang.Object return type; an unknown group position
            // yields a wrapper around null.
            return new JavaObjectWrapper<Jobs>
            {
                Obj = item
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // GetCombinedChildId packs the group and child positions into one id. The ids
            // therefore follow positions rather than jobs, which matches HasStableIds returning
            // false.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Unknown group positions report zero children.
            int count = 0;
            switch (groupPosition)
            {
                case POSITION_RECENT_ITEMS:
                    count = _recentlyUsedItems.Count();
                    break;
                case POSITION_ALL_ITEMS:
                    count = _filteredItems.Count();
                    break;
            }

            return count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // A fresh holder is created on every call but is kept only when a new view is
            // inflated; recycled views reuse the holder stored in their Tag.
            var viewHolder = new ItemListChildViewHolder();
            var item = new Jobs();

            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(AndroidResource.Layout.item_view_select_list_child, parent, false);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(AndroidResource.Id.titleTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ItemListChildViewHolder;
            }

            switch (groupPosition)
            {
                case POSITION_RECENT_ITEMS:
                    item = _recentlyUsedItems[childPosition];
                    break;
                case POSITION_ALL_ITEMS:
                    item = _filteredItems[childPosition];
                    break;
            }

            viewHolder.TitleTextView.Text = item.job_full_description;

            // Even child positions get white and odd ones grey_75, giving striped rows. The parity
            // restarts in each group.
            if (childPosition % 2 == 0)
            {
                convertView.SetBackgroundColor(new AndroidColor(ContextCompat.GetColor(_context, AndroidResource.Color.white)));
            }
            else
            {
                convertView.SetBackgroundColor(new AndroidColor(ContextCompat.GetColor(_context, AndroidResource.Color.grey_75)));
            }

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            List<Jobs> list = new List<Jobs>();

            switch (groupPosition)
            {
                case POSITION_RECENT_ITEMS:
                    list = _recentlyUsedItems;
                    break;
                case POSITION_ALL_ITEMS:
                    list = _filteredItems;
                    break;
            }

            return new JavaObjectWrapper<List<Jobs>>()
            {
                Obj = list
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var viewHolder = new ItemListGroupViewHolder();

            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(AndroidResource.Layout.item_view_select_list_group, parent, false);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(AndroidResource.Id.titleTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ItemListGroupViewHolder;
            }

            // The title is a fixed string per group. After the switch the group is expanded every
            // time its header is drawn, so both groups stay open and a collapse is undone on the
            // next redraw. This cast requires the parent to be an ExpandableListView.
            switch (groupPosition)
            {
                case POSITION_RECENT_ITEMS:
                    viewHolder.TitleTextView.Text = "Recently Used";
                    break;
                case POSITION_ALL_ITEMS:
                    viewHolder.TitleTextView.Text = "All";
                    break;
            }

            ((ExpandableListView)parent).ExpandGroup(groupPosition);

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public bool OnChildClick(AndroidExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            Jobs item = null;

            switch (groupPosition)
            {
                case POSITION_RECENT_ITEMS:
                    item = _recentlyUsedItems[childPosition];
                    break;
                case POSITION_ALL_ITEMS:
                    item = _filteredItems[childPosition];
                    break;
            }

            // The job is taken from the same list the row was drawn from, so a tap in a filtered
            // all group maps to the filtered job at that position.
            OnItemClicked?.Invoke(this, item);

            // Returning false leaves the click unconsumed, so the list's default child-click
            // handling still runs.
            return false;
        }
    }
}
