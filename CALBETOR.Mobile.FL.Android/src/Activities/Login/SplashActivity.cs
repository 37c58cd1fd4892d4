using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Activities.Navigation;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Authentication;
using CALBETOR.Mobile.FL.Android.Services.Configuration;
using CALBETOR.Mobile.FL.Android.Services.Navigation;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Services.Sync;

namespace CALBETOR.Mobile.FL.Android.Activities.Login
{
    /// <summary>
    /// The launcher: applies the stored API environment (the default one on first start), then
    /// opens the app when the stored login still holds and syncs, else the login screen.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : BaseActivity
    {
        #region Service Dependencies

        [ServiceDependency]
        private IPreferenceService _preferenceService;

        [ServiceDependency]
        private IConfigurationService _configurationService;

        [ServiceDependency]
        private IAuthenticationService _authenticationService;

        [ServiceDependency]
        private INavigationService _navigationService;

        [ServiceDependency]
        private ISyncService _syncService;

        #endregion

        #region Public Override Methods

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivitySplash);

            ApplyApiEnvironment();

            if (await _authenticationService.ReauthenticateUserAsync())
            {
                // As after a sign-in: the sync opens the user's database for the services, then the
                // navigation menu is built from the synced settings before the drawer reads it; a
                // failed sync shows its message and goes back to the login screen.
                var syncEventArgs = await _syncService.RequestSyncAsync(true, false);
                if (syncEventArgs.IsSuccessfulSync)
                {
                    await _navigationService.InitializeAsync();
                    StartNextActivity(typeof(NavigationActivity));
                }
                else
                {
                    ShowFailedSyncDialog(syncEventArgs.ErrorMessage);
                }
            }
            else
            {
                StartNextActivity(typeof(LoginActivity));
            }
        }

        #endregion

        #region Private Methods

        private void ApplyApiEnvironment()
        {
            var apiEnvironment = _preferenceService.GetApiEnvironment();

            // Nothing stored reads back as an empty model; the first listed environment is the
            // default.
            if (string.IsNullOrEmpty(apiEnvironment?.FieldLogApi))
            {
                apiEnvironment = _configurationService.GetApiEnvironments().FirstOrDefault();
                _preferenceService.SetApiEnvironment(apiEnvironment);
            }

            _configurationService.SetApiEnvironment(apiEnvironment);
        }

        private void ShowFailedSyncDialog(string errorMessage)
        {
            GenericDialogFragment syncFailedDialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.login_failed_dialog_title),
                errorMessage,
                Resources.GetString(Resource.String.ok_button_text));
            syncFailedDialog.Cancelable = false;
            syncFailedDialog.OnPositiveButtonClick += (sender, args) => StartNextActivity(typeof(LoginActivity));

            syncFailedDialog.Show(SupportFragmentManager, GetString(Resource.String.fragment_tag_generic_dialog));
        }

        private void StartNextActivity(System.Type activityType)
        {
            var intent = new Intent(this, activityType);
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            StartActivity(intent);
            Finish();
        }

        #endregion
    }
}
