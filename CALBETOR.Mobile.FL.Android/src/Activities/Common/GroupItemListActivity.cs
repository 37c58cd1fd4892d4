/*
 * Modal picker that lists the items of one group type and returns the user's choice to the caller.
 * OnCreate reads the intent extras first, because the fragment is built from them, and finds the
 * views before SetToolbar uses the toolbar. Clicking an item returns it as JSON under SelectedItem
 * with Ok, and cancelling returns Canceled with no data. Both paths end in Finish, which adds the
 * slide-out animation.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using Newtonsoft.Json;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Common
{
    [Activity(Label = "Select Item")]
    public class GroupItemListActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private GroupItemListFragment _fragment;
        private GroupType _groupType;
        private bool _isClockIn;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            ShowFragment();
        }

        /// <summary>
        /// The animation call comes after base.Finish, as OverridePendingTransition requires.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // A null or unrecognised name fails TryParse and falls back to Default. For example,
            // "Employees" gives GroupType.Employees.
            if (Enum.TryParse(this.Intent.GetStringExtra(IntentExtra.GroupType.ToString()), out GroupType groupType))
            {
                _groupType = groupType;
            }
            else
            {
                _groupType = GroupType.Default;
            }

            // An absent flag reads as false.
            _isClockIn = Intent.GetBooleanExtra(IntentExtra.IsClockIn.ToString(), false);
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // After a configuration change the fragment manager restores the tagged fragment, so a
            // new one is created only on first launch; the handlers are attached to either.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(GroupItemListFragment)) as GroupItemListFragment;

            if (_fragment == null)
            {
                _fragment = GroupItemListFragment.NewInstance(_groupType, _isClockIn);

                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(GroupItemListFragment)).Commit();
            }

            _fragment.OnItemClicked += delegate (object sender, ItemListViewModel args)
            {
                Intent intent = new Intent();
                // The caller must deserialize this JSON back into ItemListViewModel, reading it
                // under the same key.
                intent.PutExtra(IntentExtra.SelectedItem.ToString(), JsonConvert.SerializeObject(args));
                SetResult(Result.Ok, intent);
                Finish();
            };

            _fragment.OnCancelClick += delegate (object sender, EventArgs args)
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Extra keys are these members' ToString names, so callers and this activity must use the
        /// same enum.
        /// </summary>
        public enum IntentExtra
        {
            GroupType,
            IsClockIn,
            SelectedItem
        }

        #endregion
    }
}
