/*
 * Lists employee or equipment groups, chosen by the GroupType given to NewInstance, and lets the
 * user refresh, add, open, update and swipe-delete them. The type travels as a string in the
 * arguments bundle and is parsed back in OnCreate. Every service call then switches on it to pick
 * the employee or the equipment service. _groups is one list shared by reference with the adapter,
 * so a reload clears and refills it in place and then notifies the adapter. Adding and opening a
 * group only raise events; the host passes the result back to CreateGroupAsync or
 * UpdateGroupAsync, and both reload the list on success.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners;
using CALBETOR.Mobile.FL.Android.Listeners.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Services.EmployeeGroups;
using CALBETOR.Mobile.FL.Android.Services.EquipmentGroups;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Group = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group;

namespace CALBETOR.Mobile.FL.Android.Fragments.Settings.Groups
{
    public class ManageGroupsFragment : BaseFragment, IRecyclerViewItemCallbackListener
    {
        /// <summary>
        /// Each member's name, through ToString, is the bundle key, so renaming a member changes
        /// the key.
        /// </summary>
        private enum ArgumentKeys
        {
            GroupType
        }

        private SwipeRefreshLayout _swipeRefreshLayout;
        private RecyclerView _recyclerView;
        private FloatingActionButton _addButton;

        private ManageGroupsAdapter _adapter;

        /// <summary>
        /// If the argument fails to parse, this keeps the enum's zero value.
        /// </summary>
        private GroupType _groupType;
        [ServiceDependency] private IEquipmentGroupsService _equipmentGroupsService;
        [ServiceDependency] private IEmployeeGroupsService _employeeGroupsService;
        [ServiceDependency] private IMaintenanceService _maintenanceService;

        /// <summary>
        /// The adapter holds this same instance, so the list must be changed in place and never
        /// replaced.
        /// </summary>
        private List<Group> _groups;

        public event EventHandler OnAddClick;
        public event EventHandler<Group> OnGroupClick;

        public static ManageGroupsFragment NewInstance(GroupType groupType)
        {
            var fragment = new ManageGroupsFragment { RetainInstance = true, Arguments = new Bundle() };

            // For example, GroupType.Equipment is stored as "Equipment" under the key "GroupType".
            fragment.Arguments.PutString(ArgumentKeys.GroupType.ToString(), groupType.ToString());

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // TryParse fails on a null or unknown string and leaves _groupType unchanged.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.GroupType.ToString()), out GroupType groupType))
            {
                _groupType = groupType;
            }

            _groups = new List<Group>();
            _adapter = new ManageGroupsAdapter(_groups);
            // Tapping an item is only passed on; the host decides how to edit the group.
            _adapter.OnItemClick += (sender, args) =>
            {
                OnGroupClick?.Invoke(sender, args);
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_manage_groups, container, false));

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // The list is loaded on a first creation, or when a recreated instance holds no groups.
            // After recreation the retained instance keeps _groups.
            if (savedInstanceState == null || _groups.Count == 0)
            {
                await LoadAsync(async () =>
                {
                    await ReloadGroupsAsync();
                });
            }
        }

        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.layoutSwipeRefresh);
            _addButton = view.FindViewById<FloatingActionButton>(Resource.Id.addButton);

            _addButton.Click += AddButton_Click;

            // The spinner is cleared only after the reload has awaited its data.
            _swipeRefreshLayout.Refresh += async (sender, args) =>
            {
                await ReloadGroupsAsync();
                _swipeRefreshLayout.Refreshing = false;
            };

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);

            // This fragment is the listener, so swipes arrive in OnSwiped with the row's position.
            new ItemTouchHelper(new ManageGroupsItemCallback(this)).AttachToRecyclerView(_recyclerView);
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            OnAddClick?.Invoke(sender, e);
        }

        private async System.Threading.Tasks.Task ReloadGroupsAsync()
        {
            // Data is fetched first and the list is refilled after the await, so the adapter keeps
            // the old list until data arrives. A GroupType with no matching case leaves the list empty.
            var groups = new List<Group>();

            switch (_groupType)
            {
                case GroupType.Employees:
                    groups.AddRange(await _employeeGroupsService.GetEmployeeGroupsAsync());
                    break;
                case GroupType.Equipment:
                    groups.AddRange(await _equipmentGroupsService.GetEquipmentGroupsAsync());
                    break;
            }

            _groups.Clear();
            _groups.AddRange(groups);
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// isSuccessful starts false, so a type that neither case matches counts as a failure and
        /// shows the failure toast without calling any service. The list reloads only on success.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateGroupAsync(Group group)
        {
            var isSuccessful = false;

            await LoadAsync(async () =>
            {
                switch (_groupType)
                {
                    case GroupType.Employees:
                        isSuccessful = await _employeeGroupsService.UpdateEmployeeGroupAsync(group);
                        break;
                    case GroupType.Equipment:
                        isSuccessful = await _equipmentGroupsService.UpdateEquipmentGroupAsync(group);
                        break;
                }

                if (isSuccessful)
                {
                    await ReloadGroupsAsync();
                    // The application context is used, so the toast does not depend on this
                    // fragment staying attached.
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.update_group_successful,
                        ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.update_group_failed,
                        ToastLength.Short).Show();
                }
            });
        }

        /// <summary>
        /// Works like UpdateGroupAsync but calls the create methods and shows the create messages.
        /// </summary>
        public async System.Threading.Tasks.Task CreateGroupAsync(Group group)
        {
            var isSuccessful = false;

            await LoadAsync(async () =>
            {
                switch (_groupType)
                {
                    case GroupType.Employees:
                        isSuccessful = await _employeeGroupsService.CreateEmployeeGroupAsync(group);
                        break;
                    case GroupType.Equipment:
                        isSuccessful = await _equipmentGroupsService.CreateEquipmentGroupAsync(group);
                        break;
                }

                if (isSuccessful)
                {
                    await ReloadGroupsAsync();
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.create_group_successful,
                        ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.create_group_failed,
                        ToastLength.Short).Show();
                }
            });
        }

        /// <summary>
        /// The group is read at the swipe position now and captured by the handlers, so the delete
        /// later acts on this object.
        /// </summary>
        public void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction, int position)
        {
            var group = _groups[position];
            var dialog = DeleteGroupDialogFragment.NewInstance();

            // A cancel rebinds the row at that position, which brings the swiped row back.
            dialog.OnCancelClick += (sender, args) =>
            {
                _adapter.NotifyItemChanged(position);
            };

            // This runs only after the user confirms; a dismissed dialog ends in OnCancelClick
            // instead.
            dialog.OnDeleteClick += async (sender, args) =>
            {
                var isSuccessful = false;

                await LoadAsync(async () =>
                {
                    switch (_groupType)
                    {
                        case GroupType.Employees:
                            isSuccessful = await _employeeGroupsService.DeleteEmployeeGroupAsync(group);
                            break;
                        case GroupType.Equipment:
                            isSuccessful = await _equipmentGroupsService.DeleteEquipmentGroupAsync(group);
                            break;
                    }

                    // The group is removed locally only when the service deleted it. The stored
                    // position is assumed to still match the list.
                    if (isSuccessful)
                    {
                        // Remove matches by reference on the captured object. NotifyItemRemoved
                        // then animates the row at the stored position.
                        _groups.Remove(group);
                        _adapter.NotifyItemRemoved(position);
                    }
                    else
                    {
                        // As on cancel, rebinding the swiped row brings it back into view.
                        _adapter.NotifyItemChanged(position);
                        // Employees gets the employee message; any other type gets the equipment
                        // message.
                        Toast.MakeText(global::Android.App.Application.Context, _groupType == GroupType.Employees ? Resource.String.Employee_Group_Deletion : Resource.String.Equipment_Group_Deletion,
                            ToastLength.Short).Show();
                    }
                });
            };

            // The localized "delete" label is used as the fragment tag.
            dialog.Show(FragmentManager, GetString(Resource.String.label_delete));
        }
    }
}
