/*
 * Opens a member-selection screen for one group, which arrives as a JSON extra, and returns the
 * edited group as JSON. OnCreate reads the extras, finds the views, titles the toolbar with the
 * group name and then shows the fragment that does the selecting. The activity itself only turns
 * the fragment's save and cancel events into an activity result and closes.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.Settings.Groups;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Settings.Groups
{
    /// <summary>
    /// Ticks which members of a group take part; returns the group with its members' selection.
    /// </summary>
    [Activity(Label = "Select Members")]
    public class SelectGroupMembersActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private SelectGroupMembersFragment _fragment;
        /// <summary>
        /// Null when the Group extra is missing or empty, and then passed to the fragment as null.
        /// </summary>
        private Group _group;
        private bool _disableClockedInMembers;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            // Must run before SetToolbar and ShowFragment, which read _group and
            // _disableClockedInMembers.
            LoadExtras();
            // Must run before ShowFragment, whose transaction uses _frameLayout's id as the
            // container.
            SetViews();
            // Uses the activity label when no group was passed.
            SetToolbar(_toolbar, _group?.GroupName ?? Title);
            ShowFragment();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // Keys are the IntentExtra member names as strings, so renaming a member changes the
            // key that callers must use.
            var group = Intent.GetStringExtra(IntentExtra.Group.ToString());

            if (!string.IsNullOrEmpty(group))
            {
                _group = JsonConvert.DeserializeObject<Group>(group);
            }

            // Only the clock-in screen asks for members already clocked in elsewhere to be locked.
            _disableClockedInMembers = Intent.GetBooleanExtra(IntentExtra.DisableClockedInMembers.ToString(), false);
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // After recreation the fragment manager restores the fragment under this tag, so it is
            // reused and a second one is not added.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(SelectGroupMembersFragment)) as SelectGroupMembersFragment;

            if (_fragment == null)
            {
                _fragment = SelectGroupMembersFragment.NewInstance(_group, _disableClockedInMembers);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(SelectGroupMembersFragment)).Commit();
            }

            // Attached outside the null check so that a restored fragment also reports to this
            // activity instance.
            _fragment.OnSaveClick += delegate (object sender, Group group)
            {
                var intent = new Intent();
                // The group goes back as JSON under the same Group key it came in on.
                intent.PutExtra(IntentExtra.Group.ToString(), JsonConvert.SerializeObject(group));
                SetResult(Result.Ok, intent);
                Finish();
            };

            _fragment.OnCancelClick += delegate (object sender, EventArgs args)
            {
                // No intent is attached on cancel.
                SetResult(Result.Canceled);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            Group,
            DisableClockedInMembers
        }

        #endregion
    }
}
