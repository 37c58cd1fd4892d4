/*
 * Hosts one TimeCardHoursDialogFragment in a modal screen and hands the user's choice back to the
 * caller. OnCreate reads the optional view model JSON from the intent, finds the container and
 * toolbar, and then adds the fragment, so LoadExtras and SetViews must run before ShowFragment.
 * The fragment's save event returns the chosen TimeInOutViewModel as JSON with Result.Ok, and
 * cancel returns Result.Canceled with no data. Both paths then close the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// Modal picker for a start and stop time; returns the chosen times and hours as JSON.
    /// </summary>
    [Activity(Label = "Time In / Out")]
    public class TimeCardHoursActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private TimeCardHoursDialogFragment _fragment;
        /// <summary>
        /// Raw JSON passed straight through to NewInstance without being parsed here; null when the
        /// caller sent no extra.
        /// </summary>
        private string _timeInOutViewModel;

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
        /// Save and cancel both end here, so both close with the slide-out-bottom animation
        /// requested after base.Finish.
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
            // Absent on a new card; the fragment then opens with empty times.
            _timeInOutViewModel = Intent.GetStringExtra(IntentExtra.TimeInOutViewModel.ToString());
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // The framework restores a fragment under this tag after recreation, so a new one is
            // built only when the lookup finds none, which avoids stacking a second copy.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(TimeCardHoursDialogFragment)) as TimeCardHoursDialogFragment;

            if (_fragment == null)
            {
                _fragment = TimeCardHoursDialogFragment.NewInstance(_timeInOutViewModel);

                _fragment.OnSaveClick += delegate (object sender, TimeInOutViewModel args)
                {
                    Intent intent = new Intent();

                    // The whole view model goes back under the SelectedTimeInOut key as a JSON
                    // string.
                    intent.PutExtra(IntentExtra.SelectedTimeInOut.ToString(), JsonConvert.SerializeObject(args));
                    // SetResult comes before Finish because the result is delivered when the
                    // activity finishes.
                    SetResult(Result.Ok, intent);
                    Finish();
                };

                _fragment.OnCancelClick += delegate (object sender, EventArgs args)
                {
                    SetResult(Result.Canceled);
                    Finish();
                };

                // Added under its type name so the lookup above finds it on the next OnCreate.
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(TimeCardHoursDialogFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Members become intent keys through ToString, so renaming one changes the key the caller
        /// and this screen must agree on.
        /// </summary>
        public enum IntentExtra
        {
            TimeInOutViewModel,
            SelectedTimeInOut
        }

        #endregion
    }
}
