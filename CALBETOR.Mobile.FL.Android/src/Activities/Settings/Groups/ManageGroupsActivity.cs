/*
 * Lists the groups of one type in a fragment and hands group membership to
 * SelectGroupMembersActivity. Adding a group goes through a name step in AddGroupFragment; adding
 * and editing then both build the candidate list, tick the present members and send the group as
 * JSON under a request code. OnActivityResult reads the returned group, keeps only the ticked
 * members and asks the list fragment to create or update the group according to that code.
 * GroupType is set by LoadExtras before the fragment is made, and a subclass can set it in its own
 * LoadExtras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Settings.Groups
{
    /// <summary>
    /// Lists the groups of one type; adds a group (name, then members) or changes a group's
    /// members, choosing from every employee or every piece of equipment.
    /// </summary>
    [Activity(Label = "Manage Groups")]
    public class ManageGroupsActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        /// <summary>
        /// Also the target of OnActivityResult, which ignores any result that arrives while this
        /// field is null.
        /// </summary>
        private ManageGroupsFragment _fragment;

        // Protected, so that the injector, which reads the fields the runtime type sees, also sets
        // it for GroupSettingsActivity.
        [ServiceDependency]
        protected IMaintenanceService _maintenanceService;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Read when the list fragment is created and again when candidates are gathered.
        /// </summary>
        protected GroupType GroupType { get; set; }

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title);
            ShowManageGroupsFragment();
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Canceled results, and results that arrive before the fragment exists, change
            // nothing.
            if (resultCode == Result.Ok && _fragment != null)
            {
                // The group is the one that was sent out, with each candidate's IsSelected as the
                // user left it.
                var group = JsonConvert.DeserializeObject<Group>(data.GetStringExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString()));
                // Only the ticked candidates are members of the saved group.
                group.GroupMembers = group.GroupMembers?.Where(x => x.IsSelected).ToList() ?? new List<GroupMember>();

                // Any request code other than these two does nothing.
                switch ((RequestCode)requestCode)
                {
                    case RequestCode.AddGroup:
                        await _fragment.CreateGroupAsync(group);
                        break;
                    case RequestCode.EditGroup:
                        await _fragment.UpdateGroupAsync(group);
                        break;
                }
            }
        }

        #endregion

        #region Protected Methods

        protected virtual void LoadExtras()
        {
            // The group type travels as its name; an unknown name leaves Default, which lists none.
            if (Enum.TryParse(Intent.GetStringExtra(IntentExtra.GroupType.ToString()), out GroupType groupType))
            {
                GroupType = groupType;
            }
        }

        #endregion

        #region Private Methods

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowManageGroupsFragment()
        {
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ManageGroupsFragment)) as ManageGroupsFragment;

            // The add and group-click handlers are wired only when the fragment is created here.
            if (_fragment == null)
            {
                _fragment = ManageGroupsFragment.NewInstance(GroupType);
                _fragment.OnAddClick += ManageGroupsFragment_OnAddClick;
                _fragment.OnGroupClick += ManageGroupsFragment_OnGroupClick;
            }

            // Replace runs each time, so this call also brings the list back after the add-name
            // step.
            SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ManageGroupsFragment)).Commit();
        }

        private void ManageGroupsFragment_OnAddClick(object sender, EventArgs e)
        {
            var addGroupFragment = AddGroupFragment.NewInstance();

            addGroupFragment.OnCancelClick += (s, args) => ShowManageGroupsFragment();
            addGroupFragment.OnNextClick += async (s, group) =>
            {
                // The list is put back before the members screen starts, so it is showing when the
                // result arrives.
                ShowManageGroupsFragment();
                await StartSelectGroupMembersAsync(group, RequestCode.AddGroup);
            };

            SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, addGroupFragment, nameof(AddGroupFragment)).Commit();
        }

        private async void ManageGroupsFragment_OnGroupClick(object sender, Group group)
        {
            await StartSelectGroupMembersAsync(group, RequestCode.EditGroup);
        }

        private async Task StartSelectGroupMembersAsync(Group group, RequestCode requestCode)
        {
            // A group with no member list counts as having no members.
            var members = group.GroupMembers ?? new List<GroupMember>();

            // Every candidate is offered; the group's present members start ticked.
            var candidates = await GetCandidateMembersAsync();
            // Case is ignored in the match, so a present member "e12" ticks a candidate "E12".
            candidates.ForEach(x => x.IsSelected = members.Any(m => string.Equals(m.MemberNo, x.MemberNo, StringComparison.OrdinalIgnoreCase)));
            // The group now carries every candidate, ticked or not; OnActivityResult later drops
            // the unticked ones.
            group.GroupMembers = candidates;

            var intent = new Intent(this, typeof(SelectGroupMembersActivity));
            intent.PutExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString(), JsonConvert.SerializeObject(group));

            StartActivityForResult(intent, (int)requestCode);
        }

        private async Task<List<GroupMember>> GetCandidateMembersAsync()
        {
            var candidates = new List<GroupMember>();

            // Any other type, such as Default, gives no candidates.
            switch (GroupType)
            {
                case GroupType.Employees:
                    // Named "Last Suffix, First", as the groups read back from the business layer are.
                    candidates.AddRange((await _maintenanceService.GetEmployeesAsync())
                        .Select(x => new GroupMember(x.employee_no, x.last_name + (!string.IsNullOrWhiteSpace(x.suffix) ? " " + x.suffix : string.Empty) + ", " + x.first_name)));
                    break;
                case GroupType.Equipment:
                    candidates.AddRange((await _maintenanceService.GetEquipmentAsync())
                        .Select(x => new GroupMember(x.equipment_no, x.description)));
                    break;
            }

            // Candidates are sorted by display name, not by number.
            return candidates.OrderBy(x => x.FullName).ToList();
        }

        #endregion

        #region Enums

        /// <summary>
        /// The values 0 and 1 are the request codes passed to StartActivityForResult and cast back
        /// in OnActivityResult.
        /// </summary>
        private enum RequestCode
        {
            AddGroup,
            EditGroup
        }

        /// <summary>
        /// The extra carries the GroupType member name as a string, which LoadExtras parses.
        /// </summary>
        public enum IntentExtra
        {
            GroupType
        }

        #endregion
    }
}
