/*
 * Shows the enabled dashboard tiles in a grid RecyclerView with badge counts, drag-to-reorder and
 * an entry point to a customization screen. One list of settings is created in OnCreate and handed
 * to both the adapter and the span-size lookup. From then on it is only changed in place and never
 * reassigned. ReloadDashboardSettingsAsync refills the list, keeps the toggled tiles, fetches only
 * the badge counts those tiles need and then refreshes the adapter. The touch callback reports
 * drags to OnMoved, which reorders the list item by item, and to OnDropped, which renumbers and
 * saves the order. Returning from the customization activity triggers a reload.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Settings.Dashboard;
using CALBETOR.Mobile.FL.Android.Adapters.Navigation;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners;
using CALBETOR.Mobile.FL.Android.Listeners.Navigation;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Dashboard;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.Navigation
{
    public class DashboardFragment : BaseFragment, IDashboardItemCallbackListener
    {
        private RecyclerView _recyclerView;
        private GridLayoutManager _gridLayoutManager;
        private GridLayoutManager.SpanSizeLookup _spanSizeLookup;
        private DashboardAdapter _adapter;
        /// <summary>
        /// Created once in OnCreate and mutated in place (Clear, AddRange, RemoveAll, RemoveAt,
        /// Insert); it is never replaced.
        /// </summary>
        private System.Collections.Generic.List<DashboardSetting> _dashboardSettings;

        [ServiceDependency]
        private IDashboardService _dashboardService;

        [ServiceDependency]
        private IApprovalsService _approvalsService;

        [ServiceDependency]
        private ITimeCardService _timeCardService;

        public event EventHandler<DashboardSetting> OnItemClick;

        public static DashboardFragment NewInstance()
        {
            var fragment = new DashboardFragment { RetainInstance = true };

            var bundle = new Bundle();

            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With RetainInstance set in NewInstance, this list and the adapter survive
            // configuration changes, which lets OnViewCreated reuse a filled list.
            _dashboardSettings = new System.Collections.Generic.List<DashboardSetting>();

            _adapter = new DashboardAdapter(_dashboardSettings);
            _adapter.OnItemClick += Adapter_OnItemClick;
            _adapter.OnCustomizeClick += Adapter_OnCustomizeClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_dashboard, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // On recreation with saved state a retained, filled list is reused and nothing is
            // fetched again.
            if (savedInstanceState == null || _dashboardSettings.Count == 0)
                await LoadAsync(async () =>
                {
                    // Initial load data
                    await ReloadDashboardSettingsAsync();
                });
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only the request code is checked, not resultCode, so leaving the customization
            // screen without saving still reloads the tiles.
            if (requestCode == (int)RequestCode.CustomizeDashboard)
                await LoadAsync(async () =>
                {
                    // Reload data after managing the dashboard settings
                    await ReloadDashboardSettingsAsync();
                });
        }

        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.frag_dashboard_rv);

            // The column count is computed each time the view is built, so rotating between
            // portrait and landscape switches the grid between 2 and 4 columns.
            _gridLayoutManager = new GridLayoutManager(Context, CalculateSpanCount());
            _spanSizeLookup = new DashboardSpanSizeLookup(Context, _dashboardSettings);
            _gridLayoutManager.SetSpanSizeLookup(_spanSizeLookup);

            _recyclerView.SetLayoutManager(_gridLayoutManager);
            _recyclerView.SetAdapter(_adapter);

            // This fragment is the callback's listener; drag events reach OnMoved and OnDropped
            // below.
            var itemTouchHelper = new ItemTouchHelper(new DashboardItemCallback(this));
            itemTouchHelper.AttachToRecyclerView(_recyclerView);
        }

        /// <summary>
        /// Badge counts stay 0 for tiles that are absent or untoggled, and in that case the
        /// matching service call is skipped. The tile-name checks are exact, case-sensitive
        /// comparisons. The calls run one after another, after the settings have been fetched.
        /// </summary>
        public async Task ReloadDashboardSettingsAsync()
        {
            // Set the default values for the badge counts
            int approvalsCount = 0;
            int rejectionsCount = 0;
            int cicoCount = 0;

            // Load the dashboard settings
            _dashboardSettings.Clear();
            _dashboardSettings.AddRange(await _dashboardService.GetDashboardSettingsAsync());

            // Remove the dashboard settings that shouldn't be visible
            _dashboardSettings.RemoveAll(x => !x.IsToggled);

            // Load the badge counts for the dashboard tiles that will display a badge
            if (_dashboardSettings.Any(x => x.TileName.Equals("TimecardApprovals")))
            {
                approvalsCount = await _approvalsService.GetApprovalsCountAsync();
            }

            if (_dashboardSettings.Any(x => x.TileName.Equals("TimecardRejected")))
            {
                rejectionsCount = await _approvalsService.GetRejectionsCountAsync();
            }

            if (_dashboardSettings.Any(x => x.TileName.Equals("TimecardClock")))
            {
                // The badge is the number of time cards currently clocked in.
                cicoCount = (await _timeCardService.GetClockedInTimeCardsAsync()).Count;
            }

            // Update the adapter with the new data
            _adapter.UpdateBadges(approvalsCount, rejectionsCount, cicoCount);
            // A full refresh is used because the entire list may have changed.
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Reproduces one drag step on the list. Example: with A,B,C,D and a move from 0 to 2,
        /// removing A gives B,C,D, and inserting at 2 gives B,C,A,D, which matches what
        /// NotifyItemMoved(0, 2) shows.
        /// </summary>
        public void OnMoved(RecyclerView.ViewHolder viewHolder, int sourcePosition, int targetPosition)
        {
            var movedSetting = _dashboardSettings[sourcePosition];

            _dashboardSettings.RemoveAt(sourcePosition);
            _dashboardSettings.Insert(targetPosition, movedSetting);

            _adapter.NotifyItemMoved(sourcePosition, targetPosition);
        }

        /// <summary>
        /// Runs when a drag ends. Positions are rewritten as 1-based list order, so B,C,A,D becomes
        /// B=1, C=2, A=3, D=4, and then the whole list is saved. The toast reports the outcome; the
        /// on-screen order is kept either way.
        /// </summary>
        public async void OnDropped(RecyclerView.ViewHolder viewHolder, int sourcePosition, int targetPosition)
        {
            await LoadAsync(async () =>
            {
                // Reset the positions for the dashboard settings before saving
                _dashboardSettings.ForEach(x => x.Position = _dashboardSettings.IndexOf(x) + 1);

                var areDashboardSettingsSaved = await _dashboardService.SaveDashboardSettingsAsync(_dashboardSettings);

                if (areDashboardSettingsSaved)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.dashboard_settings_save_success,
                        ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.dashboard_settings_save_fail, ToastLength.Long).Show();
                }
            });
        }

        private void Adapter_OnItemClick(object sender, DashboardSetting setting)
        {
            OnItemClick?.Invoke(sender, setting);
        }

        private void Adapter_OnCustomizeClick(object sender, EventArgs e)
        {
            StartActivityForResult(new Intent(Context, typeof(ManageDashboardActivity)), (int)RequestCode.CustomizeDashboard);
        }

        /// <summary>
        /// Landscape gives 4 columns and any other orientation gives 2; how many columns each tile
        /// spans is left to DashboardSpanSizeLookup.
        /// </summary>
        private int CalculateSpanCount()
        {
            var spanCount = 0;

            var orientation = Resources.Configuration.Orientation;
            if (orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                spanCount = 4;
            }
            else
            {
                spanCount = 2;
            }

            return spanCount;
        }

        /// <summary>
        /// CustomizeDashboard has the value 0 and is the request code that OnActivityResult checks.
        /// </summary>
        private enum RequestCode
        {
            CustomizeDashboard
        }
    }
}
