using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Settings.Common;

namespace CALBETOR.Mobile.FL.Android.Adapters.Settings.Common
{
    /// <summary>
    /// Grid of settings entries; each cell shows only its title, taken from a string resource.
    /// </summary>
    public class SettingsAdapter : BaseAdapter
    {
        private List<SettingsViewModel> _items;

        public SettingsAdapter(List<SettingsViewModel> items)
        {
            _items = items;
        }

        /// <summary>
        /// Gets the item id.
        /// </summary>
        /// <returns>The item id.</returns>
        /// <param name="position">Position.</param>
        public override long GetItemId(int position)
        {
            // Position doubles as the id, so ids shift if _items is reordered.
            return position;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public override int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <returns>The view.</returns>
        /// <param name="position">Position.</param>
        /// <param name="convertView">Convert view.</param>
        /// <param name="parent">Parent.</param>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SettingsViewHolder currentHolder = null;
            SettingsViewModel viewModel = _items[position];

            if (convertView == null)
            {
                // inflate our view
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.settings_gridview_item, null);

                // cache the holder
                currentHolder = new SettingsViewHolder(convertView);

                // store our holder as the tag so we may use it later without inflating it again
                convertView.Tag = currentHolder;
            }
            else
            {
                currentHolder = convertView.Tag as SettingsViewHolder;
            }

            // set each item's text
            currentHolder.TitleTextView.SetText(viewModel.TitleResourceID);

            return convertView;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Wraps the view model so it can be returned as a Java object.
            return new JavaObjectWrapper<SettingsViewModel>{Obj = _items[position]};
        }
    }
}
