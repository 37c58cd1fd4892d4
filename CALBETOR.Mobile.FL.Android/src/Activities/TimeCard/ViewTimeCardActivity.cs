/*
 * Hosts ViewTimeCardFragment in the shared fragment-container layout and passes it the IsEditing
 * intent flag, which is false when the extra is absent. The fragment is created and added under
 * its type name only when the fragment manager holds none with that tag, so a recreated activity
 * keeps the restored one.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// Lists the saved time cards, in review and submit mode when asked.
    /// </summary>
    [Activity(Label = "Time Cards")]
    public class ViewTimeCardActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ViewTimeCardFragment _fragment;
        private bool _isEditing;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            // Read before ShowFragment because NewInstance takes the flag.
            _isEditing = Intent.GetBooleanExtra(IntentExtra.IsEditing.ToString(), false);
            SetViews();
            SetToolbar(_toolbar, Title);
            ShowFragment();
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
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ViewTimeCardFragment)) as ViewTimeCardFragment;

            if (_fragment == null)
            {
                _fragment = ViewTimeCardFragment.NewInstance(_isEditing);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ViewTimeCardFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            /// <summary>
            /// Used as the extra key through ToString.
            /// </summary>
            IsEditing
        }

        #endregion
    }
}
