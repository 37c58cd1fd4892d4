/*
 * Lists the stored log entries from the injected log service. The user can pull down to reload,
 * tap an entry to open it in ViewSystemLogDetailActivity, or delete every entry after confirming.
 * OnCreate creates one list and one adapter bound to it for the life of the retained instance.
 * Every reload goes through ReloadLogDataAsync, which refills that list in place. The first load
 * and the deletion run inside the base class's LoadAsync, while the pull-to-refresh reload calls
 * ReloadLogDataAsync directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Activities.Logging;
using CALBETOR.Mobile.FL.Android.Adapters.Logging;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Logging
{
	public class ViewSystemLogFragment : BaseFragment
    {
        private FloatingActionButton _deleteButton;
        private RecyclerView _recyclerView;
        private SwipeRefreshLayout _swipeRefreshLayout;

        private ViewSystemLogAdapter _adapter;
        /// <summary>
        /// This is the adapter's backing list, and item positions from the adapter index straight
        /// into it.
        /// </summary>
        private List<LogData> _logData;

        /// <summary>
        /// Nothing in this class assigns it, so it has to be set before the first load, the refresh
        /// and delete handlers, or the item click run.
        /// </summary>
        [ServiceDependency]
        private ILogService _logService;

        public static ViewSystemLogFragment NewInstance()
        {
            var fragment = new ViewSystemLogFragment { RetainInstance = true };

            // The bundle is empty because this fragment needs no arguments.
            Bundle bundle = new Bundle();

            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _logData = new List<LogData>();
            _adapter = new ViewSystemLogAdapter(_logData);
            _adapter.OnItemClick += Adapter_OnItemClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.view_system_log_layout, container, false));
        }

        /// <summary>
        /// async void is used because this lifecycle override cannot return a Task.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // A load starts here only on first creation. When there is saved state, the view shows
            // whatever _logData already holds until the user pulls to refresh.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadLogDataAsync();
                });
            }
        }

        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.view_system_log_recyclerview);
            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefreshlayout);
            _deleteButton = view.FindViewById<FloatingActionButton>(Resource.Id.view_system_log_delete);
            _deleteButton.Click += DeleteButton_Click;

            // Refreshing is set to false only after the reload completes, which keeps the spinner
            // visible while the reload runs.
            _swipeRefreshLayout.Refresh += async (sender, args) =>
            {
                await ReloadLogDataAsync();

                _swipeRefreshLayout.Refreshing = false;
            };

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.view_system_log_delete_title),
                                                           Resources.GetString(Resource.String.view_system_log_delete_message),
                                                           Resources.GetString(Resource.String.yes_action),
                                                           Resources.GetString(Resource.String.no_action),
                                                           null);
            // Deletion happens only on the positive answer. The list is reloaded straight
            // afterwards so the removed entries disappear before the toast appears.
            dialog.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    await _logService.DeleteLogDataAsync();
                    await ReloadLogDataAsync();

                    // The toast is built from the application context.
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.view_system_log_delete_success, ToastLength.Long).Show();
                });
            };

            dialog.Show(FragmentManager, GetString(Resource.String.generic_warning_label));
        }

        private void Adapter_OnItemClick(object sender, int position)
        {
            // The entry at the clicked position is serialized to JSON and passed as an intent
            // extra under the detail activity's LogData key.
            StartActivity(new Intent(Context, typeof(ViewSystemLogDetailActivity))
                                .PutExtra(ViewSystemLogDetailActivity.IntentExtra.LogData.ToString(), JsonConvert.SerializeObject(_logData[position])));
        }

        private async Task ReloadLogDataAsync()
        {
            // Clearing and refilling the shared list keeps the adapter bound to the same instance;
            // it is done after the await, so the list shown during a pull to refresh keeps its rows,
            // and NotifyDataSetChanged must follow or the list view shows stale rows.
            var logData = await _logService.GetLogDataAsync();
            _logData.Clear();
            _logData.AddRange(logData);

            _adapter.NotifyDataSetChanged();
        }
    }
}
