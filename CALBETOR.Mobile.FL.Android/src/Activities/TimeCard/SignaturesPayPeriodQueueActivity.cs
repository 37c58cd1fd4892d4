/*
 * Shows one employee's queue entry, which arrives as JSON, through a fragment that also holds a
 * week count. The count comes in through the Weeks extra, defaulting to 2. On back press it goes
 * out again under the same key with Ok, read from the fragment when there is one. No fragment
 * events are handled here.
 */
using Android.App;
using Android.Content;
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
    /// Lists one employee's pay periods waiting for a signature; hands the week count chosen
    /// here back to the employee queue.
    /// </summary>
    [Activity(Label = "Pay Periods")]
    public class SignaturesPayPeriodQueueActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private SignaturesPayPeriodQueueFragment _fragment;
        /// <summary>
        /// Null when the SelectedEmployee extra is missing or empty.
        /// </summary>
        private EmployeeQueue _employeeQueue;
        /// <summary>
        /// The weeks the caller sent, used on return only if there is no fragment to ask.
        /// </summary>
        private int _weeks;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title);
            ShowFragment();
        }

        public override void OnBackPressed()
        {
            var intent = new Intent();
            // For example, opened with 2 and changed to 4 in the fragment, the caller gets 4. With
            // no fragment it gets back the 2 it sent.
            intent.PutExtra(IntentExtra.Weeks.ToString(), _fragment?.GetWeekCount() ?? _weeks);
            SetResult(Result.Ok, intent);

            base.OnBackPressed();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            var selectedEmployee = Intent.GetStringExtra(IntentExtra.SelectedEmployee.ToString());

            if (!string.IsNullOrEmpty(selectedEmployee))
            {
                _employeeQueue = JsonConvert.DeserializeObject<EmployeeQueue>(selectedEmployee);
            }

            // 2 when the caller sends no Weeks extra.
            _weeks = Intent.GetIntExtra(IntentExtra.Weeks.ToString(), 2);
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // A fragment restored under this tag is reused, so GetWeekCount reads the one holding
            // the user's choice.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(SignaturesPayPeriodQueueFragment)) as SignaturesPayPeriodQueueFragment;

            if (_fragment == null)
            {
                _fragment = SignaturesPayPeriodQueueFragment.NewInstance(_employeeQueue, _weeks);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(SignaturesPayPeriodQueueFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            SelectedEmployee,
            Weeks
        }

        #endregion
    }
}
