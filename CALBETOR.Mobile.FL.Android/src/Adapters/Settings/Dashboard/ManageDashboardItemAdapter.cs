/*
 * Lists every setting of a single dashboard entry as a row with a title and a toggle switch,
 * reusing the entry list's row layout and view holder. Taps and switch changes arrive by position.
 * A tap is turned into a toggle of that setting. OnChecked writes IsToggled on the setting object
 * held in the entry and raises OnItemChecked when the value changes.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Dashboard;
using CALBETOR.Mobile.FL.Android.ViewModels.Settings.Dashboard;
using CALBETOR.Mobile.FL.Android.Extensions;

namespace CALBETOR.Mobile.FL.Android.Adapters.Settings.Dashboard
{
    public class ManageDashboardItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Only its DashboardSettings list is read, and each row maps to one index of it.
        /// </summary>
        ManageDashboardViewModel _dashboardItem;

        public event EventHandler<DashboardSetting> OnItemChecked;

        public ManageDashboardItemAdapter(ManageDashboardViewModel dashboardItem)
        {
            _dashboardItem = dashboardItem;
        }

        public override int ItemCount => _dashboardItem.DashboardSettings.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) 
        {
            var dashboardSetting = _dashboardItem.DashboardSettings[position];
            var viewHolder = holder as ManageDashboardViewHolder;
            viewHolder.TitleTextView.SetText(dashboardSetting.GetSettingsTitleResourceID());
            viewHolder.ToggleSwitch.Checked = dashboardSetting.IsToggled;
            // Every row here is a single setting, so the arrow is always hidden and the switch
            // always shown; setting both also clears visibility left by a recycled holder.
            viewHolder.DisclosureImageView.Visibility = ViewStates.Gone;
            viewHolder.ToggleSwitch.Visibility = ViewStates.Visible;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) 
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_manage_dashboard, parent, false);
            return new ManageDashboardViewHolder(view, OnClick, OnChecked);
        }

        void OnClick(int position)
        {
            var dashboardSetting = _dashboardItem.DashboardSettings[position];
            // Inverts the current value; for example, IsToggled false becomes OnChecked(position,
            // true).
            OnChecked(position, !dashboardSetting.IsToggled);
        }

        void OnChecked(int position, bool isChecked)
        {
            var dashboardSetting = _dashboardItem.DashboardSettings[position];
            // A reported value that already matches IsToggled is ignored, so no event fires for
            // it.
            if (dashboardSetting != null && dashboardSetting.IsToggled != isChecked)
            {
                dashboardSetting.IsToggled = isChecked;
                OnItemChecked?.Invoke(this, dashboardSetting);
            }
        }
    }
}
