/*
 * Hosts sign-in and swaps the environment switcher into the same container; a non-null
 * _environmentSwitcherFragment means the switcher is showing. ShowLoginFragment is the way back to
 * sign-in: it clears that field, reuses or creates the login fragment, rewires its four events and
 * replaces the container. A successful sign-in or an update-required signal starts the next screen
 * as a fresh task and finishes this one. A forgot-login choice opens a browser page whose address
 * is built from the current API environment's AuthApi.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.Navigation;
using CALBETOR.Mobile.FL.Android.Fragments.Login;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Uri = Android.Net.Uri;

namespace CALBETOR.Mobile.FL.Android.Activities.Login
{
    /// <summary>
    /// Sign-in. Seven taps on the logo open the environment switcher in its place; the forgot
    /// login choices open their pages on the sign-in server.
    /// </summary>
    [Activity(Label = "@string/app_name")]
    public class LoginActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private LoginFragment _loginFragment;
        private EnvironmentSwitcherFragment _environmentSwitcherFragment;

        /// <summary>
        /// Filled by the service injector through the attribute, since nothing in this class
        /// assigns it; it must be set before a forgot-login click.
        /// </summary>
        [ServiceDependency]
        private IPreferenceService _preferenceService;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            SetViews();
            SetSupportActionBar(_toolbar);
            SupportActionBar.Title = Title;
            ShowLoginFragment();
        }

        public override void OnBackPressed()
        {
            // Back from the environment switcher returns to sign-in without saving.
            if (_environmentSwitcherFragment != null)
            {
                ShowLoginFragment();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        #endregion

        #region Private Methods

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowLoginFragment()
        {
            _environmentSwitcherFragment = null;
            // The field is checked first, so the same fragment object with its handlers survives
            // trips to the switcher; after a restart the tagged fragment from the manager is
            // picked up instead.
            _loginFragment = _loginFragment ?? SupportFragmentManager.FindFragmentByTag(nameof(LoginFragment)) as LoginFragment;

            if (_loginFragment == null)
            {
                _loginFragment = LoginFragment.NewInstance();
            }

            // Handlers are attached once per fragment object.
            _loginFragment.OnLoginSuccess -= LoginFragment_OnLoginSuccess;
            _loginFragment.OnUpdateRequired -= LoginFragment_OnUpdateRequired;
            _loginFragment.OnLogoClick -= LoginFragment_OnLogoClick;
            _loginFragment.OnForgotLoginClick -= LoginFragment_OnForgotLoginClick;
            _loginFragment.OnLoginSuccess += LoginFragment_OnLoginSuccess;
            _loginFragment.OnUpdateRequired += LoginFragment_OnUpdateRequired;
            _loginFragment.OnLogoClick += LoginFragment_OnLogoClick;
            _loginFragment.OnForgotLoginClick += LoginFragment_OnForgotLoginClick;

            // Replace runs even when the fragment is already showing, so a return from the
            // switcher puts the login fragment back in the container.
            SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _loginFragment, nameof(LoginFragment)).Commit();
        }

        private void LoginFragment_OnLoginSuccess(object sender, EventArgs e)
        {
            StartClearingTask(typeof(NavigationActivity));
        }

        private void LoginFragment_OnUpdateRequired(object sender, EventArgs e)
        {
            StartClearingTask(typeof(UpdateRequiredActivity));
        }

        private void LoginFragment_OnLogoClick(object sender, EventArgs e)
        {
            // The switcher can't be opened while a sign-in is running.
            if (_loginFragment.IsLoading)
            {
                return;
            }

            _environmentSwitcherFragment = EnvironmentSwitcherFragment.NewInstance();
            // Both buttons return to sign-in through ShowLoginFragment, which also clears
            // _environmentSwitcherFragment so that Back acts normally again.
            _environmentSwitcherFragment.OnCancelClick += (s, args) => ShowLoginFragment();
            _environmentSwitcherFragment.OnSaveClick += (s, args) => ShowLoginFragment();

            SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _environmentSwitcherFragment, nameof(EnvironmentSwitcherFragment)).Commit();
        }

        private void LoginFragment_OnForgotLoginClick(object sender, string page)
        {
            // The page is on the sign-in server of the current environment.
            if (!string.IsNullOrWhiteSpace(page))
            {
                // TrimEnd keeps a single slash between the parts: an AuthApi of "base/" and a page
                // of "reset" give "base/reset", not "base//reset".
                StartActivity(new Intent(Intent.ActionView, Uri.Parse(_preferenceService.GetApiEnvironment().AuthApi.TrimEnd('/') + "/" + page)));
            }
        }

        private void StartClearingTask(Type activityType)
        {
            var intent = new Intent(this, activityType);
            // NewTask together with ClearTask empties the back stack, so Back from the next screen
            // leaves the app instead of returning here; Finish closes this activity as well.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            StartActivity(intent);
            Finish();
        }

        #endregion
    }
}
