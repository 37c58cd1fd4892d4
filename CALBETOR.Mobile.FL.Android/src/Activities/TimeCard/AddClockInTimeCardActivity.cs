/*
 * Hosts the clock-in fragment on a modal-style screen, either for a fresh clock-in or for
 * switching an existing card or group that arrives as JSON. OnCreate reads the extras, finds the
 * views, sets the modal toolbar and shows the fragment. The fragment's clock-in and cancel events
 * become Ok and Canceled results. Finish is overridden so that both of those closes play the
 * slide-out-bottom animation.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// Clocks in a new card or group, or switches a clocked-in card or group to a new job;
    /// returns Ok once clocked in.
    /// </summary>
    [Activity(Label = "Clock In")]
    public class AddClockInTimeCardActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private AddClockInTimeCardFragment _fragment;
        /// <summary>
        /// Null unless the SwitchGroup extra holds JSON.
        /// </summary>
        private Group _switchGroup;
        /// <summary>
        /// Null unless the SwitchTimeCard extra holds JSON.
        /// </summary>
        private Timecard _switchTimeCard;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            // The modal presentation pairs with the slide-out-bottom close in Finish.
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            ShowFragment();
        }

        public override void Finish()
        {
            base.Finish();
            // Runs after base.Finish, on every path that calls Finish, including both fragment
            // events below.
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // Both are absent for a new clock-in; one of them is set for a switch.
            var switchGroup = Intent.GetStringExtra(IntentExtra.SwitchGroup.ToString());
            var switchTimeCard = Intent.GetStringExtra(IntentExtra.SwitchTimeCard.ToString());

            // If both extras are sent, both are deserialized and both go to NewInstance.
            if (!string.IsNullOrEmpty(switchGroup))
            {
                _switchGroup = JsonConvert.DeserializeObject<Group>(switchGroup);
            }

            if (!string.IsNullOrEmpty(switchTimeCard))
            {
                _switchTimeCard = JsonConvert.DeserializeObject<Timecard>(switchTimeCard);
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // A fragment restored under this tag is reused as it is. Only a newly created one gets
            // the handlers below.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(AddClockInTimeCardFragment)) as AddClockInTimeCardFragment;

            if (_fragment == null)
            {
                _fragment = AddClockInTimeCardFragment.NewInstance(_switchGroup, _switchTimeCard);

                _fragment.OnClockInClick += delegate (object sender, EventArgs args)
                {
                    // No data is returned, only the fact that the clock-in happened.
                    SetResult(Result.Ok);
                    Finish();
                };

                _fragment.OnCancelClick += delegate (object sender, EventArgs args)
                {
                    SetResult(Result.Canceled);
                    Finish();
                };

                // The handlers are attached before the commit, so they are in place before the
                // fragment is shown.
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(AddClockInTimeCardFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            SwitchTimeCard,
            SwitchGroup
        }

        #endregion
    }
}
