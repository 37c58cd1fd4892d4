/*
 * Shows a list of suggestion strings, one per row, and exposes a SuggestionFilter for filtering.
 * The filter is created without the item list. Its signal that results were published is passed on
 * as OnResultsPublished, with the adapter as sender. Rows are drawn straight from the list given
 * to the constructor, which is kept by reference.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Filters.Geotagging;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Adapters.Geotagging
{
    class SuggestionsAdapter : BaseAdapter, IFilterable
    {
        List<string> _items;
        SuggestionFilter _filter;

        public event EventHandler OnResultsPublished;

        public SuggestionsAdapter(List<string> items)
        {
            _items = items;
            _filter = new SuggestionFilter();
            _filter.OnResultsPublished += _filter_OnResultsPublished;
        }

        private void _filter_OnResultsPublished(object sender, EventArgs e)
        {
            // The sender becomes the adapter, and the filter's event args are replaced by
            // EventArgs.Empty.
            OnResultsPublished?.Invoke(this, EventArgs.Empty);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position as a Java object, not the string.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ItemListChildViewHolder viewHolder = new ItemListChildViewHolder();

            if (convertView == null)
            {
                LayoutInflater inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.item_list_child_item, parent, false);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.itemListChildTitleTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                // A recycled row brings its holder in Tag, so the holder created above goes
                // unused.
                viewHolder = convertView.Tag as ItemListChildViewHolder;
            }

            viewHolder.TitleTextView.Text = _items[position];

            return convertView;
        }

        /// <summary>
        /// No placeholder: an empty list gives zero rows.
        /// </summary>
        public override int Count => _items.Count;

        public Filter Filter
        {
            get
            {
                return _filter;
            }
        }
    }
}
