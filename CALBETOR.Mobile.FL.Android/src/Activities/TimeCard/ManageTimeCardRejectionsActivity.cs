/*
 * Pages through a group's rejected time cards, which arrive as a JSON list, starting at a given
 * index, using a hosted fragment. As the fragment reports each selected card, the toolbar title
 * changes to that card's employee description. Both the back button and the fragment's finished
 * event return Ok without data.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// Pages through a group's rejected time cards, opening at the tapped one; returns Ok so the
    /// rejections list reloads.
    /// </summary>
    [Activity(Label = "Rejections")]
    public class ManageTimeCardRejectionsActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ManageTimeCardRejectionsFragment _fragment;
        /// <summary>
        /// Never null after LoadExtras when the extra is missing or empty, since that case is given
        /// an empty list.
        /// </summary>
        private List<Timecard> _rejections;
        /// <summary>
        /// Index into _rejections, 0 by default, and passed on without a range check.
        /// </summary>
        private int _startPosition;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            // Shows the activity label until the first selection event.
            SetToolbar(_toolbar, Title);
            ShowFragment();
        }

        public override void OnBackPressed()
        {
            // Cards may have been resubmitted on any page, so leaving always asks the list to reload.
            SetResult(Result.Ok);
            base.OnBackPressed();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            var rejections = Intent.GetStringExtra(IntentExtra.Rejections.ToString());
            // For example, no Rejections extra gives an empty list, and NewInstance then gets zero
            // cards.
            _rejections = string.IsNullOrEmpty(rejections) ? new List<Timecard>() : JsonConvert.DeserializeObject<List<Timecard>>(rejections);
            _startPosition = Intent.GetIntExtra(IntentExtra.StartPosition.ToString(), 0);
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // A fragment the manager restored under this tag is taken over, so only one ever sits
            // in the container.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ManageTimeCardRejectionsFragment)) as ManageTimeCardRejectionsFragment;

            if (_fragment == null)
            {
                _fragment = ManageTimeCardRejectionsFragment.NewInstance(_rejections, _startPosition);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ManageTimeCardRejectionsFragment)).Commit();
            }

            // Wired on every OnCreate, whether the fragment is new or restored.
            _fragment.OnRejectionSelected += delegate (object sender, Timecard rejection)
            {
                // A null card leaves the title null.
                SupportActionBar.Title = rejection?.employee_full_description;
            };

            _fragment.OnFinished += delegate (object sender, EventArgs args)
            {
                // Matches the back-press result, so both exits trigger a reload.
                SetResult(Result.Ok);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            Rejections,
            StartPosition
        }

        #endregion
    }
}
