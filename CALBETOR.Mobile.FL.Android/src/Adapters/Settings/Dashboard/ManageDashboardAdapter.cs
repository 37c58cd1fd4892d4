/*
 * Backs a RecyclerView list of dashboard entries. Each row shows a title and, depending on how
 * many settings the entry holds, a disclosure arrow, a toggle switch, or neither. Rows use a
 * shared view holder that reports taps and switch changes back by position to OnClick and
 * OnChecked. Entries with several settings raise OnItemClick when tapped. Entries with exactly one
 * setting flip that setting in place and raise OnItemChecked. The adapter keeps a reference to the
 * list it is given, and OnChecked writes IsToggled directly onto the settings inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Dashboard;
using CALBETOR.Mobile.FL.Android.ViewModels.Settings.Dashboard;

namespace CALBETOR.Mobile.FL.Android.Adapters.Settings.Dashboard
{
    public class ManageDashboardAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Rows map one-to-one to this list's indices, and positions reported by the view holder
        /// index straight into it.
        /// </summary>
        List<ManageDashboardViewModel> _manageDashboardItems;

        /// <summary>
        /// Raised only when a row whose entry has more than one setting is tapped.
        /// </summary>
        public event EventHandler<ManageDashboardViewModel> OnItemClick;
        /// <summary>
        /// Raised only after an entry's first setting actually changes value, whether the change
        /// came from a row tap or from the switch.
        /// </summary>
        public event EventHandler<ManageDashboardViewModel> OnItemChecked;

        public ManageDashboardAdapter(List<ManageDashboardViewModel> dashboardItems)
        {
            _manageDashboardItems = dashboardItems;
        }

        public override int ItemCount => _manageDashboardItems.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) 
        {
            var dashboardItem = _manageDashboardItems[position];
            var viewHolder = holder as ManageDashboardViewHolder;
            viewHolder.TitleTextView.SetText(dashboardItem.TitleResourceID);
            // The settings count picks the row style: above 1 shows the arrow only, exactly 1
            // shows the switch only, and 0 shows neither.
            if (dashboardItem.DashboardSettings.Count > 1)
            {
                viewHolder.DisclosureImageView.Visibility = ViewStates.Visible;
                viewHolder.ToggleSwitch.Visibility = ViewStates.Gone;
            }
            else if (dashboardItem.DashboardSettings.Count == 1)
            {
                viewHolder.DisclosureImageView.Visibility = ViewStates.Gone;
                viewHolder.ToggleSwitch.Visibility = ViewStates.Visible;
                var setting = dashboardItem.DashboardSettings.FirstOrDefault();
                if (setting != null)
                {
                    // Writing the stored value back cannot raise an event here, because OnChecked
                    // ignores any value equal to IsToggled.
                    viewHolder.ToggleSwitch.Checked = setting.IsToggled;
                }
            }
            else
            {
                // Both controls are hidden explicitly so a recycled holder keeps no control
                // visible from the entry it showed before.
                viewHolder.DisclosureImageView.Visibility = ViewStates.Gone;
                viewHolder.ToggleSwitch.Visibility = ViewStates.Gone;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) 
        {
            // attachToRoot is false because RecyclerView attaches row views itself.
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_manage_dashboard, parent, false);
            return new ManageDashboardViewHolder(view, OnClick, OnChecked);
        }

        /// <summary>
        /// A tap on a single-setting row becomes a toggle with the inverse of the current state.
        /// For example, IsToggled true leads to OnChecked(position, false). A tap on a row with
        /// zero settings does nothing.
        /// </summary>
        void OnClick(int position)
        {
            var dashboardItem = _manageDashboardItems[position];
            if (dashboardItem.DashboardSettings.Count > 1)
            {
                OnItemClick?.Invoke(this, dashboardItem);
            }
            else if (dashboardItem.DashboardSettings.Count == 1)
            {
                var setting = dashboardItem.DashboardSettings.FirstOrDefault();
                if (setting != null)
                {
                    OnChecked(position, !setting.IsToggled);
                }
            }
        }

        /// <summary>
        /// Applies the value to the entry's first setting and raises OnItemChecked only when it
        /// differs, so a repeated report of the same state fires nothing.
        /// </summary>
        void OnChecked(int position, bool isChecked)
        {
            var dashboardItem = _manageDashboardItems[position];
            var setting = dashboardItem.DashboardSettings.FirstOrDefault();
            if (setting != null && setting.IsToggled != isChecked)
            {
                setting.IsToggled = isChecked;
                OnItemChecked?.Invoke(this, dashboardItem);
            }
        }
    }
}
