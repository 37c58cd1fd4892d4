/*
 * Shows one group's clocked-in members, read from the Group JSON extra, in a RecyclerView and lets
 * each one be clocked out or switched. Clock out opens ClockOutDialogFragment, copies its
 * description and quantity onto the member's time card and sends that single card to the time card
 * service. Switch opens SwitchDialogFragment, remembers the member in _switchingMember and starts
 * AddClockInTimeCardActivity for a result. Both paths reach RemoveMember on success, which
 * refreshes the adapter, sets Result.Ok and closes the screen once no member is left.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// Lists the clocked-in members of one group, so each can be clocked out or switched on
    /// their own; returns Ok when any member changed, so the clock-in list reloads.
    /// </summary>
    [Activity(Label = "Group")]
    public class ViewClockInOutGroupActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private RecyclerView _recyclerView;
        private ViewClockInOutGroupAdapter _adapter;
        /// <summary>
        /// Never null after LoadExtras, and its GroupMembers list is never null. RemoveMember edits
        /// that list in place, and the adapter is built from this same group.
        /// </summary>
        private Group _group;
        private CompanySetting _companySetting;
        /// <summary>
        /// Member whose switch is in progress. It is set when the switch dialog confirms and
        /// cleared on every activity result.
        /// </summary>
        private GroupMember _switchingMember;

        [ServiceDependency]
        private ITimeCardService _timeCardService;

        [ServiceDependency]
        private ISettingsService _settingsService;

        #endregion

        #region Public Override Methods

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // Everything before the await runs synchronously, so the group and views are ready
            // first. A row tapped before the settings arrive passes null for both required flags.
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityViewClockInOutGroup);
            LoadExtras();
            SetViews();
            // Falls back to the activity label when the group or its name is null.
            SetToolbar(_toolbar, _group?.GroupName ?? Title);

            // The dialogs read whether description and quantity are required.
            _companySetting = await _settingsService.GetCompanySettingsAsync();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a confirmed switch removes the member. A canceled AddClockInTimeCardActivity
            // leaves the list as it was.
            if (resultCode == Result.Ok && requestCode == (int)RequestCode.Switch && _switchingMember != null)
            {
                // The switched member now works on another job, so it leaves this group's list.
                RemoveMember(_switchingMember);
            }

            // Cleared for any result, so a later result can't remove a member from an earlier
            // switch.
            _switchingMember = null;
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            var group = Intent.GetStringExtra(IntentExtra.Group.ToString());
            // A missing or empty extra gives an empty group, and with it an empty list.
            _group = string.IsNullOrEmpty(group) ? new Group() : JsonConvert.DeserializeObject<Group>(group);
            // The JSON may omit the member list. An empty list keeps Remove and Count from
            // failing.
            _group.GroupMembers = _group.GroupMembers ?? new List<GroupMember>();
        }

        private void SetViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewGroupMembers);

            _adapter = new ViewClockInOutGroupAdapter(_group);
            _adapter.OnClockOutClick += Adapter_OnClockOutClick;
            _adapter.OnSwitchClick += Adapter_OnSwitchClick;

            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);
        }

        private void Adapter_OnClockOutClick(object sender, int position)
        {
            // The adapter position indexes GroupMembers directly, so the list and the adapter must
            // change together, as RemoveMember does.
            var groupMember = _group.GroupMembers[position];
            // The null-conditional passes null flags while the settings are not loaded, or when
            // they came back null.
            var dialog = ClockOutDialogFragment.NewInstance(groupMember.EmployeeTimecard.ToClockedInTimeCard(), _companySetting?.IsDescriptionReq, _companySetting?.IsQuantityReq);

            dialog.OnClockOutClick += async (s, args) =>
            {
                // Written onto the card before the service call, so the edits stay on the object
                // even if the clock-out fails.
                groupMember.EmployeeTimecard.TCDescription = args.Description;
                groupMember.EmployeeTimecard.JCQuantity = args.Quantity;

                await ClockOutMemberAsync(groupMember, args.ClockOutTime);
            };

            dialog.Show(SupportFragmentManager, GetString(Resource.String.dialog_clock_out_tag));
        }

        private void Adapter_OnSwitchClick(object sender, int position)
        {
            var groupMember = _group.GroupMembers[position];
            var dialog = SwitchDialogFragment.NewInstance(groupMember.EmployeeTimecard.ToClockedInTimeCard(), _companySetting?.IsDescriptionReq, _companySetting?.IsQuantityReq);

            dialog.OnSwitchClick += (s, args) =>
            {
                groupMember.EmployeeTimecard.TCDescription = args.Description;
                groupMember.EmployeeTimecard.JCQuantity = args.Quantity;
                // Remembered so OnActivityResult knows whom to remove. The card serialized below
                // already carries the dialog's description and quantity.
                _switchingMember = groupMember;

                var intent = new Intent(this, typeof(AddClockInTimeCardActivity));
                intent.PutExtra(AddClockInTimeCardActivity.IntentExtra.SwitchTimeCard.ToString(), JsonConvert.SerializeObject(groupMember.EmployeeTimecard));

                StartActivityForResult(intent, (int)RequestCode.Switch);
                // Called after StartActivityForResult so the new screen slides in from the bottom.
                StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
            };

            dialog.Show(SupportFragmentManager, GetString(Resource.String.dialog_switch_tag));
        }

        private async Task ClockOutMemberAsync(GroupMember groupMember, DateTime clockOutTime)
        {
            // Sends a one-card list and gets back the service's success flag.
            var success = await _timeCardService.ClockOutTimeCardsAsync(new List<Timecard> { groupMember.EmployeeTimecard }, clockOutTime);

            if (success)
            {
                Toast.MakeText(Application.Context, Resource.String.toast_clock_out_success, ToastLength.Long).Show();
                // Only a successful clock-out removes the row. On failure it stays, so the user
                // can try again.
                RemoveMember(groupMember);
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.toast_clock_out_fail, ToastLength.Long).Show();
            }
        }

        private void RemoveMember(GroupMember groupMember)
        {
            _group.GroupMembers.Remove(groupMember);
            _adapter.NotifyDataSetChanged();
            // Once any member has changed, the result stays Ok even if later actions fail.
            SetResult(Result.Ok);

            // With nobody left clocked in, the group has nothing more to show.
            if (_group.GroupMembers.Count == 0)
            {
                // Closing with no members left still returns the Ok result set above.
                Finish();
            }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Cast to int as the request code, so Switch is 0.
        /// </summary>
        private enum RequestCode
        {
            Switch
        }

        public enum IntentExtra
        {
            Group
        }

        #endregion
    }
}
