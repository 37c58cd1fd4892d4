/*
 * Lets the user tick the members of a group, with a switch that selects or clears them all, and
 * returns the edited group through OnSaveClick. The group arrives as JSON in the arguments and is
 * deserialized in OnCreate, so the fragment edits its own copy. The switch sets IsSelected on
 * those member objects in place, and the adapter's OnCheckedChanged makes the switch re-read them.
 * When the disable flag is set, members with a clocked-in job number are left out of both
 * select-all and the all-selected check. Cancel only raises OnCancelClick.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;
using Group = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group;

namespace CALBETOR.Mobile.FL.Android.Fragments.Settings.Groups
{
    public class SelectGroupMembersFragment : BaseFragment
    {
        private enum ArgumentKeys
        {
            Group,
            DisableClockedInMembers
        }

        private Switch _selectAllSwitch;
        private RecyclerView _recyclerView;

        private SelectGroupMembersAdapter _adapter;

        private Button _saveButton;
        private Button _cancelButton;

        private Group _group;
        private bool _disableClockedInMembers;

        public event EventHandler OnCancelClick;
        public event EventHandler<Group> OnSaveClick;

        public static SelectGroupMembersFragment NewInstance(Group group, bool disableClockedInMembers)
        {
            var fragment = new SelectGroupMembersFragment { RetainInstance = true, Arguments = new Bundle() };

            // Serialized to JSON, so the Group later saved is a copy and not the caller's
            // instance.
            fragment.Arguments.PutString(ArgumentKeys.Group.ToString(), JsonConvert.SerializeObject(group));
            fragment.Arguments.PutBoolean(ArgumentKeys.DisableClockedInMembers.ToString(), disableClockedInMembers);

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing or empty argument gives a new group with an empty member list.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.Group.ToString())))
            {
                _group = JsonConvert.DeserializeObject<Group>(Arguments.GetString(ArgumentKeys.Group.ToString()));
            }
            else
            {
                _group = new Group
                {
                    GroupMembers = new System.Collections.Generic.List<GroupMember>(),
                };
            }

            // Defaults to false when the key is absent.
            _disableClockedInMembers = Arguments.GetBoolean(ArgumentKeys.DisableClockedInMembers.ToString(), false);
            // The adapter gets the same member list, so the switch and the rows show the same
            // IsSelected values.
            _adapter = new SelectGroupMembersAdapter(_group.GroupMembers, _disableClockedInMembers);
            _adapter.OnCheckedChanged += Adapter_OnCheckedChanged;
        }

        private void Adapter_OnCheckedChanged(object sender, EventArgs e)
        {
            // The handler is detached while Checked is set in code. Otherwise that change would
            // run SelectAllSwitch_CheckedChange and overwrite every member. For example, unticking
            // one of three members turns the switch off, which would then clear the other two.
            _selectAllSwitch.CheckedChange -= SelectAllSwitch_CheckedChange;

            if (_disableClockedInMembers)
            {
                // All is true on an empty sequence, so the switch turns on when no member is
                // eligible.
                _selectAllSwitch.Checked = _group.GroupMembers.Where(x => string.IsNullOrEmpty(x.EmployeeClockedInJobNo)).All(x => x.IsSelected);
            }
            else
            {
                _selectAllSwitch.Checked = _group.GroupMembers.All(x => x.IsSelected);
            }

            _selectAllSwitch.CheckedChange += SelectAllSwitch_CheckedChange;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_select_group_members, container, false));

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);
        }

        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _selectAllSwitch = view.FindViewById<Switch>(Resource.Id.selectAllSwitch);
            _saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            _selectAllSwitch.CheckedChange += SelectAllSwitch_CheckedChange;

            _cancelButton.Click += (sender, args) =>
            {
                OnCancelClick?.Invoke(this, EventArgs.Empty);
            };

            _saveButton.Click += (sender, args) =>
            {
                // The sender is the fragment, and the group holds the current IsSelected flags.
                OnSaveClick?.Invoke(this, _group);
            };

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);
        }

        private void SelectAllSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            foreach (var groupMember in _group.GroupMembers)
            {
                // With the flag off, every member is set. With it on, only members with an empty
                // EmployeeClockedInJobNo are set, and clocked-in members keep their previous
                // selection.
                if (!_disableClockedInMembers || (_disableClockedInMembers && string.IsNullOrEmpty(groupMember.EmployeeClockedInJobNo)))
                {
                    groupMember.IsSelected = e.IsChecked;
                }
            }

            // A full refresh, because any number of rows may have changed.
            _adapter.NotifyDataSetChanged();
        }
    }
}
