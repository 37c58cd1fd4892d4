using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// Reviews the pending approved and rejected votes before they are submitted; hands the sort
    /// it ended on back to the approvals list, which reloads on return.
    /// </summary>
    [Activity(Label = "Review Approvals")]
    public class ReviewTimeCardApprovalsActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ReviewTimeCardApprovalsFragment _fragment;
        private int _sortType;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            _sortType = Intent.GetIntExtra(IntentExtra.SortType.ToString(), 0);
            SetViews();
            SetToolbar(_toolbar, Title);
            ShowFragment();
        }

        public override void OnBackPressed()
        {
            SetSortResult();
            base.OnBackPressed();
        }

        #endregion

        #region Private Methods

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ReviewTimeCardApprovalsFragment)) as ReviewTimeCardApprovalsFragment;

            if (_fragment == null)
            {
                _fragment = ReviewTimeCardApprovalsFragment.NewInstance(_sortType);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ReviewTimeCardApprovalsFragment)).Commit();
            }

            _fragment.OnCancelClick += delegate (object sender, EventArgs args)
            {
                SetSortResult();
                Finish();
            };
        }

        /// <summary>
        /// Votes may have been submitted here, so every way out returns Ok and the list reloads.
        /// </summary>
        private void SetSortResult()
        {
            var intent = new Intent();
            intent.PutExtra(IntentExtra.SortType.ToString(), _fragment?.SortType ?? _sortType);
            SetResult(Result.Ok, intent);
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            SortType
        }

        /// <summary>
        /// In the order of the approvals list's sort spinner entries.
        /// </summary>
        public enum SortType
        {
            ByDateThenName,
            ByNameThenDate
        }

        #endregion
    }
}
