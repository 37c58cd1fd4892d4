/*
 * Hosts the time card review fragment for a list of pay periods and one queue employee, both read
 * from JSON extras. The keys come from SignaturesPayPeriodQueueFragment's IntentExtra rather than
 * from an enum in this class, so renaming those members changes what this screen reads. No
 * fragment events are handled and no result is set here.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// Shows the time cards of the selected pay periods, one period at a time, for the employee
    /// to sign; the fragment finishes the screen after the last period.
    /// </summary>
    [Activity(Label = "Review Time Cards")]
    public class SignaturesTimecardReviewActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private SignaturesTimecardReviewFragment _fragment;
        /// <summary>
        /// An empty list rather than null when the extra is missing or empty.
        /// </summary>
        private List<PayPeriod> _payPeriods;
        /// <summary>
        /// Null when the QueueEmployee extra is missing or empty.
        /// </summary>
        private QueueEmployee _queueEmployee;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            // The title stays the activity label, since nothing here changes it.
            SetToolbar(_toolbar, Title);
            ShowFragment();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // The pay period queue puts these under its own fragment's keys.
            var payPeriods = Intent.GetStringExtra(SignaturesPayPeriodQueueFragment.IntentExtra.SelectedPayPeriods.ToString());
            var queueEmployee = Intent.GetStringExtra(SignaturesPayPeriodQueueFragment.IntentExtra.QueueEmployee.ToString());

            // For example, two periods in the JSON give a two-item list, and no extra gives an
            // empty list for the fragment.
            _payPeriods = string.IsNullOrEmpty(payPeriods) ? new List<PayPeriod>() : JsonConvert.DeserializeObject<List<PayPeriod>>(payPeriods);

            if (!string.IsNullOrEmpty(queueEmployee))
            {
                _queueEmployee = JsonConvert.DeserializeObject<QueueEmployee>(queueEmployee);
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // A fragment restored under this tag is reused instead of being created again.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(SignaturesTimecardReviewFragment)) as SignaturesTimecardReviewFragment;

            if (_fragment == null)
            {
                // Receives the list and employee as read; a null employee is passed through.
                _fragment = SignaturesTimecardReviewFragment.NewInstance(_payPeriods, _queueEmployee);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(SignaturesTimecardReviewFragment)).Commit();
            }
        }

        #endregion
    }
}
