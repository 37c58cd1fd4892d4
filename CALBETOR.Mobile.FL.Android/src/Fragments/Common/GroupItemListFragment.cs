/*
 * Lists employee or equipment groups in a searchable expandable list, with a full list and a
 * recently used list, and raises events when an item is picked or Cancel is pressed. OnCreate
 * reads the group type and clock-in flag and builds the adapter over two lists that the fragment
 * owns. OnViewCreated wires the views and, only on a fresh creation, fills those lists from the
 * services. The adapter holds the same list objects, so the lists are refilled in place and then
 * the adapter is notified.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.EmployeeGroups;
using CALBETOR.Mobile.FL.Android.Services.EquipmentGroups;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.Enumerations;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common
{
    public class GroupItemListFragment : BaseFragment
    {
        #region Service Dependencies

        /// <summary>
        /// These three fields are never assigned in this class. ReloadItemsAsync uses them
        /// directly, so they need values before it runs.
        /// </summary>
        [ServiceDependency]
        private IEmployeeGroupsService _employeeGroupsService;

        [ServiceDependency]
        private IEquipmentGroupsService _equipmentGroupsService;
        
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        #endregion

        #region Private Fields

        private Button _cancelButton;
        private SearchView _searchView;
        private ExpandableProgressableListView _expandableListView;
        private ItemListExpandableAdapter _adapter;
        private GroupType _groupType;
        private bool _isClockIn;
        /// <summary>
        /// These are the same instances handed to the adapter in OnCreate. If they were replaced,
        /// the adapter would keep showing the old lists, so they are only cleared and refilled.
        /// </summary>
        private List<ItemListViewModel> _allItems;
        private List<ItemListViewModel> _recentlyUsedItems;

        #endregion

        #region Public Events

        public event EventHandler<ItemListViewModel> OnItemClicked;

        public event EventHandler OnCancelClick;

        #endregion

        #region Public Methods

        /// <summary>
        /// The enum is stored by name and read back in LoadArguments.
        /// </summary>
        public static GroupItemListFragment NewInstance(GroupType groupType, bool isClockIn)
        {
            GroupItemListFragment groupItemListFragment = new GroupItemListFragment
            {
                RetainInstance = true
            };

            Bundle arguments = new Bundle();
            arguments.PutString(ArgumentKey.GroupType.ToString(), groupType.ToString());
            arguments.PutBoolean(ArgumentKey.IsClockIn.ToString(), isClockIn);
            groupItemListFragment.Arguments = arguments;

            return groupItemListFragment;
        }
        
        #endregion

        #region Private Methods

        private void LoadArguments()
        {
            // A missing or unrecognised name falls back to Default. ReloadItemsAsync has no branch
            // for Default, so the lists stay empty.
            if (GroupType.TryParse(Arguments.GetString(ArgumentKey.GroupType.ToString()), out GroupType groupType))
            {
                _groupType = groupType;
            }
            else
            {
                _groupType = GroupType.Default;
            }

            // A missing key reads as false.
            _isClockIn = Arguments.GetBoolean(ArgumentKey.IsClockIn.ToString(), false);
        }

        private void SetViews(View view)
        {
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            _searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expandableListView);

            // Cancel is forwarded with this fragment as the sender.
            _cancelButton.Click += (sender, args) => OnCancelClick?.Invoke(this, EventArgs.Empty);

            _searchView.QueryTextChange += SearchView_QueryTextChange;
            _searchView.QueryTextSubmit += SearchView_QueryTextSubmit;
            // The adapter also handles child clicks and raises its own OnItemClicked event, which
            // OnCreate forwards to this fragment's subscribers.
            _expandableListView.SetAdapter(_adapter);
            _expandableListView.SetOnChildClickListener(_adapter);
        }

        private async Task ReloadItemsAsync()
        {
            // Clearing first stops a repeated reload from adding entries twice.
            _allItems.Clear();
            _recentlyUsedItems.Clear();

            // Only Employees and Equipment load data. Any other value leaves both lists empty.
            switch (_groupType)
            {
                case GroupType.Employees:
                    var employeeGroups = await _employeeGroupsService.GetEmployeeGroupsAsync();
                    _allItems.AddRange(employeeGroups.ToItemList(_isClockIn));
                    // The recently used entries are chosen by the maintenance service from the
                    // same fetched groups and are converted with the same clock-in flag.
                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(employeeGroups)
                        .ToItemList(_isClockIn));
                    break;

                case GroupType.Equipment:
                    var equipmentGroups = await _equipmentGroupsService.GetEquipmentGroupsAsync();
                    // Equipment always passes false, whatever _isClockIn holds.
                    _allItems.AddRange(equipmentGroups.ToItemList(false));
                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(equipmentGroups).ToItemList(false));
                    break;
            }


            // The adapter is notified once, after both lists are complete.
            _adapter.NotifyDataSetChanged();
        }

        private void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // Submitting runs the same filter as typing, so it only repeats the current query.
            _adapter.Filter.InvokeFilter(e.Query);
        }

        private void SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            _adapter.Filter.InvokeFilter(e.NewText);
        }

        #endregion

        #region Private Types

        private enum ArgumentKey
        {
            GroupType,
            IsClockIn
        }

        #endregion

        #region Event Handlers

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            LoadArguments();

            // The lists must exist before the adapter is constructed, because the adapter is given
            // these instances.
            _allItems = new List<ItemListViewModel>();
            _recentlyUsedItems = new List<ItemListViewModel>();

            _adapter = new ItemListExpandableAdapter(Context.ApplicationContext, _allItems, _recentlyUsedItems);
            _adapter.OnItemClicked += (sender, args) => OnItemClicked?.Invoke(sender, args);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.FragmentGroupItemList, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // When there is saved state, no reload happens. A retained fragment skips OnCreate on
            // recreation, so its filled lists and adapter carry over.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () => { await ReloadItemsAsync(); });
            }
        }

        #endregion
    }
}
