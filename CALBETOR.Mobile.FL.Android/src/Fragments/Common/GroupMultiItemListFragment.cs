/*
 * Shows every employee or every piece of equipment in a searchable expandable list for picking
 * several items, pre-selects the members of an optional existing group, and exposes the picks
 * through SelectedItems. NewInstance stores the group as JSON in the argument Bundle, and OnCreate
 * turns it back into an object. OnCreate also builds the adapter over two lists that the fragment
 * owns. OnViewCreated wires the views and, only on a fresh creation, fills those lists.
 * SelectedItems returns the same list instance the adapter was given.
 */
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.EmployeeGroups;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common
{
    internal class GroupMultiItemListFragment : BaseFragment
    {
        #region Private Fields

        private SearchView _searchView;

        private ExpandableProgressableListView _expandableListView;
        private MultiItemListExpandableAdapter _expandableListAdapter;

        /// <summary>
        /// The group is null when none was passed. It is used only to decide which items start out
        /// selected.
        /// </summary>
        private Group _group;

        private List<ItemListViewModel> _allItems;
        private List<ItemListViewModel> _selectedItems;
        private GroupType _groupType;
        #endregion

        #region Service Dependencies

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        #endregion

        #region Public Properties

        /// <summary>
        /// This is the live list, not a copy. Each reload clears it and refills it.
        /// </summary>
        public List<ItemListViewModel> SelectedItems => _selectedItems;

        #endregion

        #region Public Methods

        /// <summary>
        /// A null group is serialized as the JSON text null. That text passes the empty check in
        /// OnCreate and deserializes back to null.
        /// </summary>
        public static GroupMultiItemListFragment NewInstance(GroupType groupType = GroupType.Default, Group group = null)
        {
            GroupMultiItemListFragment groupMultiItemListFragment = new GroupMultiItemListFragment
            {
                RetainInstance = true
            };

            Bundle arguments = new Bundle();
            arguments.PutString(ArgumentKey.GroupType.ToString(), groupType.ToString());
            arguments.PutString(ArgumentKey.Group.ToString(), JsonConvert.SerializeObject(group));
            groupMultiItemListFragment.Arguments = arguments;

            return groupMultiItemListFragment;
        }

        #endregion

        #region Private Types

        private enum ArgumentKey
        {
            GroupType,
            Group
        }

        #endregion

        #region Event Handlers

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing or unrecognised name falls back to Default. ReloadItemsAsync does not load
            // anything for Default, so the list stays empty.
            if (GroupType.TryParse(Arguments.GetString(ArgumentKey.GroupType.ToString()), out GroupType groupType))
            {
                _groupType = groupType;
            }
            else
            {
                _groupType = GroupType.Default;
            }

            // When the key is absent or empty, _group stays null and nothing is pre-selected.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.Group.ToString())))
            {
                _group = JsonConvert.DeserializeObject<Group>(Arguments.GetString(ArgumentKey.Group.ToString()));
            }

            _allItems = new List<ItemListViewModel>();
            _selectedItems = new List<ItemListViewModel>();

            // The adapter shares both lists with this fragment, so the reload fills them in place
            // instead of creating new ones.
            _expandableListAdapter = new MultiItemListExpandableAdapter(Context.ApplicationContext, _allItems, _selectedItems);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.FragmentMultiItemList, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // On recreation with saved state the retained lists are kept and no reload happens.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () => { await ReloadItemsAsync(); });
            }
        }

        #endregion

        #region Private Methods

        private void SetViews(View view)
        {
            _searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expandableListView);

            _searchView.QueryTextChange += SearchView_QueryTextChange;
            _searchView.QueryTextSubmit += SearchView_QueryTextSubmit;
            _expandableListView.SetAdapter(_expandableListAdapter);
            // The adapter handles child clicks itself. No click event is raised from this class.
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
        }

        private async Task ReloadItemsAsync()
        {
            // Both lists are cleared so a second reload does not add the same members twice.
            _allItems.Clear();
            _selectedItems.Clear();

            // Only Employees and Equipment load data. Default leaves _allItems empty, so no
            // members can match.
            switch (_groupType)
            {
                case GroupType.Employees:
                    var employees = await _maintenanceService.GetEmployeesAsync();
                    // Unlike the group list, ToItemList is called here without a flag.
                    foreach (ItemListViewModel itemListViewModel in employees.ToItemList())
                    {
                        _allItems.Add(itemListViewModel);
                    }

                    break;

                case GroupType.Equipment:
                    var equipment = await _maintenanceService.GetEquipmentAsync();
                    foreach (ItemListViewModel itemListViewModel in equipment.ToItemList())
                    {
                        _allItems.Add(itemListViewModel);
                    }
                    break;
            }


            // Pre-selection has to run after _allItems is filled, because each member is looked up
            // there.
            if (_group != null)
            {
                foreach (GroupMember groupMember in _group.GroupMembers)
                {
                    // Items are matched on No against MemberNo, ignoring case, so "e01" matches
                    // "E01". Only the first match counts. A member with no matching item is
                    // skipped, and a member listed twice adds the same item twice.
                    ItemListViewModel item = _allItems.FirstOrDefault(x => x.No.Equals(groupMember.MemberNo,
                        StringComparison.OrdinalIgnoreCase));
                    if (item != null)
                    {
                        // The view model is marked as selected and is also added to the shared
                        // selected list.
                        item.IsSelected = true;
                        _selectedItems.Add(item);
                    }
                }
            }

            // The adapter is notified once, after the items and the selections are in place.
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // Submitting runs the same filter as typing, so it only repeats the current query.
            _expandableListAdapter.Filter.InvokeFilter(e.Query);
        }

        private void SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            _expandableListAdapter.Filter.InvokeFilter(e.NewText);
        }

        #endregion
    }
}
