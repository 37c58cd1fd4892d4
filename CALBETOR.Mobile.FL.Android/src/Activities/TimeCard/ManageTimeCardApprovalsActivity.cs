/*
 * Pages through a list of approval votes that arrives as JSON, starting at a given index, using a
 * fragment hosted here. The toolbar title follows whichever vote the fragment reports as selected
 * and shows that employee's description. Leaving by back press or by the fragment's finished event
 * returns Ok with no data.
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
    /// Pages through one group's approval votes, opening at the tapped one; returns Ok so the
    /// approvals list reloads.
    /// </summary>
    [Activity(Label = "Approvals")]
    public class ManageTimeCardApprovalsActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ManageTimeCardApprovalsFragment _fragment;
        /// <summary>
        /// An empty list, not null, when the Approvals extra is missing or empty.
        /// </summary>
        private List<ApprovalGroupApprovalVote> _approvals;
        /// <summary>
        /// Defaults to 0, the first vote, and is not checked against the list length here.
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
            // Starts as the activity label and is replaced once the fragment reports a selection.
            SetToolbar(_toolbar, Title);
            ShowFragment();
        }

        public override void OnBackPressed()
        {
            // Votes may have changed on any page, so leaving always asks the list to reload.
            SetResult(Result.Ok);
            base.OnBackPressed();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            var approvals = Intent.GetStringExtra(IntentExtra.Approvals.ToString());
            // A missing or empty extra becomes an empty list instead of null.
            _approvals = string.IsNullOrEmpty(approvals) ? new List<ApprovalGroupApprovalVote>() : JsonConvert.DeserializeObject<List<ApprovalGroupApprovalVote>>(approvals);
            _startPosition = Intent.GetIntExtra(IntentExtra.StartPosition.ToString(), 0);
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // Reuses a fragment restored under this tag after recreation instead of adding
            // another.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ManageTimeCardApprovalsFragment)) as ManageTimeCardApprovalsFragment;

            if (_fragment == null)
            {
                _fragment = ManageTimeCardApprovalsFragment.NewInstance(_approvals, _startPosition);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ManageTimeCardApprovalsFragment)).Commit();
            }

            // Attached outside the null check, so a restored fragment also drives this activity's
            // title.
            _fragment.OnApprovalSelected += delegate (object sender, ApprovalGroupApprovalVote approval)
            {
                // A null vote clears the title, because the null-conditional yields null.
                SupportActionBar.Title = approval?.employee_full_description;
            };

            _fragment.OnFinished += delegate (object sender, EventArgs args)
            {
                // The same Ok that a back press returns, so the list reloads either way.
                SetResult(Result.Ok);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            Approvals,
            StartPosition
        }

        #endregion
    }
}
