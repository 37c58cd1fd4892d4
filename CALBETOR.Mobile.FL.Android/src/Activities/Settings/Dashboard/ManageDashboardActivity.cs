/*
 * Loads the dashboard settings once into _dashboardSettings, builds area rows over those same
 * objects and shows them. Tapping an area swaps in a per-area adapter and sets _openedItem, which
 * Back uses to return to the area list. Each toggle, on either level, saves the whole settings
 * list at once. The result is set to Ok at the start, so the caller receives Ok however the screen
 * is left.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Adapters.Settings.Dashboard;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Services.Dashboard;
using CALBETOR.Mobile.FL.Android.ViewModels.Settings.Dashboard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Settings.Dashboard
{
    /// <summary>
    /// Turns dashboard tiles on and off: one row per area, an area with several tiles opens its
    /// own list. Every change is saved at once; the dashboard reloads on return.
    /// </summary>
    [Activity(Label = "Manage Dashboard")]
    public class ManageDashboardActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private RecyclerView _recyclerView;
        private ManageDashboardAdapter _adapter;
        /// <summary>
        /// The list that is saved; both adapters change its objects in place.
        /// </summary>
        private List<DashboardSetting> _dashboardSettings;
        private List<ManageDashboardViewModel> _dashboardItems;
        /// <summary>
        /// Non-null while one area's tile list is showing.
        /// </summary>
        private ManageDashboardViewModel _openedItem;

        [ServiceDependency]
        private IDashboardService _dashboardService;

        #endregion

        #region Public Override Methods

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityManageDashboard);
            SetViews();
            SetToolbar(_toolbar, Title);
            // Set before the load, so leaving even while the settings are still loading reports
            // Ok.
            SetResult(Result.Ok);

            await ReloadDashboardSettingsAsync();
        }

        public override void OnBackPressed()
        {
            // Back from an area's tile list returns to the areas.
            if (_openedItem != null)
            {
                _openedItem = null;
                SupportActionBar.Title = Title;
                // The area adapter is put back and redrawn, so changes made in the tile list show
                // in the area rows.
                _recyclerView.SetAdapter(_adapter);
                _adapter.NotifyDataSetChanged();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        #endregion

        #region Private Methods

        private void SetViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewManageDashboard);

            // Both lists are created before the adapter, which keeps this same list object;
            // ReloadDashboardSettingsAsync fills it in place rather than replacing it.
            _dashboardSettings = new List<DashboardSetting>();
            _dashboardItems = new List<ManageDashboardViewModel>();

            _adapter = new ManageDashboardAdapter(_dashboardItems);
            _adapter.OnItemClick += Adapter_OnItemClick;
            _adapter.OnItemChecked += async (sender, item) =>
            {
                // A tap on the row changes the setting without touching its switch, so the row is
                // drawn again.
                _adapter.NotifyDataSetChanged();
                await SaveDashboardSettingsAsync();
            };

            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(this, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);
        }

        private async Task ReloadDashboardSettingsAsync()
        {
            _dashboardSettings.Clear();
            _dashboardSettings.AddRange(await _dashboardService.GetDashboardSettingsAsync());

            // The areas hold the same setting objects, so a toggle changes the list that is saved.
            _dashboardItems.Clear();
            _dashboardItems.AddRange(_dashboardSettings.ToManageDashboardItemList());

            _adapter.NotifyDataSetChanged();
        }

        private void Adapter_OnItemClick(object sender, ManageDashboardViewModel item)
        {
            _openedItem = item;
            SupportActionBar.Title = GetString(item.TitleResourceID);

            // A new adapter is built on each tap, over the tapped area's view model.
            var itemAdapter = new ManageDashboardItemAdapter(item);
            itemAdapter.OnItemChecked += async (s, setting) =>
            {
                itemAdapter.NotifyDataSetChanged();
                await SaveDashboardSettingsAsync();
            };
            _recyclerView.SetAdapter(itemAdapter);
        }

        private async Task SaveDashboardSettingsAsync()
        {
            // The whole list is saved on every toggle, not only the setting that changed.
            await _dashboardService.SaveDashboardSettingsAsync(_dashboardSettings);
        }

        #endregion
    }
}
