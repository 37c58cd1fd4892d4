/*
 * Backs a filterable list of employee names. EmployeeFilter searches the full list, and the
 * results it publishes are passed on to this adapter's subscribers. The rows themselves are drawn
 * from the separate filtered list the caller passed in. Both lists are kept by reference and read
 * on each Count and GetView call, so a caller that updates the filtered list and notifies the
 * adapter changes what is shown.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Filters.Geotagging;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.Geotagging
{
    class GeotaggingEmployeeSearchAdapter : BaseAdapter, IFilterable
    {
        List<Employees> _filteredItems;
        List<Employees> _allItems;
        EmployeeFilter _filter;

        public event EventHandler<List<Employees>> OnResultsPublished;

        public GeotaggingEmployeeSearchAdapter(List<Employees> filteredItems, List<Employees> allItems)
        {
            _filteredItems = filteredItems;
            _allItems = allItems;
            _filter = new EmployeeFilter(_allItems);
            _filter.OnResultsPublished += _filter_OnResultsPublished;
        }

        /// <summary>
        /// Raises the filter's results again with the adapter as sender.
        /// </summary>
        private void _filter_OnResultsPublished(object sender, List<Employees> employeeList)
        {
            OnResultsPublished?.Invoke(this, employeeList);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, not an employee.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row replaces this new holder with the one stored in its Tag.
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
                viewHolder = convertView.Tag as ItemListChildViewHolder;
            }

            // With no employees at all, the single row shows the empty-data message; with
            // employees but no matches, it shows no text.
            if (_allItems.Count == 0)
            {
                viewHolder.TitleTextView.SetText(Resource.String.org_level_wheel_mobile_device_timecard_data_empty);
            }
            else
            {
                viewHolder.TitleTextView.Text = _filteredItems.Any() ? _filteredItems[position].employee_full_description : null;
            }

            return convertView;
        }

        public override int Count
        {
            get
            {
                // An empty filtered list still reports one row, so that message or blank row
                // appears.
                if (!_filteredItems.Any()) { return 1; }
                return _filteredItems.Count();
            }
        }

        public Filter Filter
        {
            get
            {
                return _filter;
            }
        }
    }
}
