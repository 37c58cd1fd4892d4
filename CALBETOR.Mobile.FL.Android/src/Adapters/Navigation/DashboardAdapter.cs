/*
 * Fills the dashboard grid with one tile per DashboardSetting, or, when there are no settings,
 * with a single "customize" tile. ItemCount and GetItemViewType both branch on whether the
 * settings list is empty, so the count and the view type always describe the same layout. Badge
 * counts set by UpdateBadges are read only while binding, so they show up once tiles are bound
 * again; UpdateBadges itself does not notify the RecyclerView. Taps reach the adapter through
 * callbacks passed to each view holder and leave it as OnItemClick, which carries the tapped
 * setting, or as OnCustomizeClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.ViewHolders.Navigation;
using CALBETOR.Mobile.FL.Android.ViewModels.Navigation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Adapters.Navigation
{
    public class DashboardAdapter : RecyclerView.Adapter
    {
        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.DashboardSetting> _dashboardSettings;
        private int _approvalsCount;
        private int _rejectionsCount;
        private int _cicoCount;

        public event EventHandler<DashboardSetting> OnItemClick;
        public event EventHandler OnCustomizeClick;

        /// <summary>
        /// View type of the lone tile shown when there are no settings.
        /// </summary>
        private const int VIEW_TYPE_CUSTOMIZE = 0;
        private const int VIEW_TYPE_ITEM = 1;
        /// <summary>
        /// Row count used for that lone customize tile.
        /// </summary>
        private const int ITEM_COUNT_CUSTOMIZE = 1;

        public DashboardAdapter(List<DashboardSetting> dashboardSettings)
        {
            _dashboardSettings = dashboardSettings;
        }

        /// <summary>
        /// Stores the counts only; the caller has to rebind the tiles to show them.
        /// </summary>
        public void UpdateBadges(int approvalsCount, int rejectionsCount, int cicoCount)
        {
            _approvalsCount = approvalsCount;
            _rejectionsCount = rejectionsCount;
            _cicoCount = cicoCount;
        }

        /// <summary>
        /// Three settings give 3 rows; an empty list gives 1 row for the customize tile.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (_dashboardSettings.Any())
                {
                    return _dashboardSettings.Count;
                }

                return ITEM_COUNT_CUSTOMIZE;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Only setting tiles are bound; the customize tile has no data to fill in.
            switch (holder.ItemViewType)
            {
                case VIEW_TYPE_ITEM:
                    var setting = _dashboardSettings[position];
                    var dashboardItem = setting.ToDashboardItem();
                    var itemHolder = holder as DashboardItemViewHolder;

                    itemHolder.TitleTextView.SetText(dashboardItem.TitleResourceID);
                    itemHolder.BackgroundCardView.SetCardBackgroundColor(ContextCompat.GetColor(holder.ItemView.Context, dashboardItem.ColorResourceID));
                    itemHolder.IconImageView.SetImageResource(dashboardItem.IconResourceID);

                    // TileName picks which count a tile shows; a zero count makes the badge
                    // Invisible, which keeps its layout space.
                    switch (setting.TileName)
                    {
                        case "TimecardApprovals":
                            itemHolder.BadgeTextView.Visibility = _approvalsCount > 0 ? ViewStates.Visible : ViewStates.Invisible;
                            itemHolder.BadgeTextView.Text = _approvalsCount.ToString();
                            break;
                        case "TimecardRejected":
                            itemHolder.BadgeTextView.Visibility = _rejectionsCount > 0 ? ViewStates.Visible : ViewStates.Invisible;
                            itemHolder.BadgeTextView.Text = _rejectionsCount.ToString();
                            break;
                        case "TimecardClock":
                            itemHolder.BadgeTextView.Visibility = _cicoCount > 0 ? ViewStates.Visible : ViewStates.Invisible;
                            itemHolder.BadgeTextView.Text = _cicoCount.ToString();
                            break;
                        // Other tiles hide the badge, because a recycled holder may still show one
                        // from an earlier tile.
                        default:
                            itemHolder.BadgeTextView.Visibility = ViewStates.Invisible;
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Each view type gets its own layout and click callback: the customize holder takes a
        /// parameterless callback, the item holder one that takes a position.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;

            switch (viewType)
            {
                case VIEW_TYPE_CUSTOMIZE:
                    viewHolder = new DashboardCustomizeViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.DashboardCustomizeItemView, parent, false), CustomizeClick);
                    break;

                case VIEW_TYPE_ITEM:
                    viewHolder = new DashboardItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.DashboardItemView, parent, false), ItemClick);
                    break;
            }

            return viewHolder;
        }

        /// <summary>
        /// Mirrors ItemCount: any setting means every position is a setting tile, otherwise
        /// position 0 is the customize tile.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (_dashboardSettings.Any())
            {
                return VIEW_TYPE_ITEM;
            }

            return VIEW_TYPE_CUSTOMIZE;
        }

        private void CustomizeClick()
        {
            this.OnCustomizeClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Maps the tapped position back to its setting so subscribers receive the setting itself.
        /// </summary>
        private void ItemClick(int position)
        {
            var item = _dashboardSettings[position];

            this.OnItemClick?.Invoke(this, item);
        }
    }
}
