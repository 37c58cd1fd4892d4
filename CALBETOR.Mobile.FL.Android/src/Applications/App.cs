/*
 * Application class that starts AppCenter analytics and crash reporting, sets up the IoC container
 * and fills the service-dependency fields, then reacts to three signals. The lifecycle tracker,
 * created in the constructor and registered in OnCreate, raises WillEnterForeground, which runs
 * the update check; a connectivity change to connected runs the same check. A sync token expiry,
 * when the refresh token has also expired, stops sync, deletes the stored auth model and restarts
 * the app at the login screen. The update check does nothing while UpdateRequiredActivity is
 * already current, and otherwise asks the platform service only while online.
 */
using System;

using Android.App;
using CALBETOR.Mobile.FL.Android.Services.AppPlatform;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Utils;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Activities.Login;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Content;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Applications
{
    [Application]
    public class App : Application
    {
        #region Service Dependencies

        /// <summary>
        /// These fields stay null until the injection step in OnCreate; the handlers below
        /// dereference them.
        /// </summary>
        [ServiceDependency] private IAppPlatformService _appPlatformService;
        [ServiceDependency] private IPreferenceService _preferenceService;
        [ServiceDependency] private ISyncService _syncService;
        [ServiceDependency] private INetworkService _networkService;

        #endregion

        AppLifecycleTracker _appLifecycleTracker;

        #region Contructors
        public App(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            // Its events are wired here so that they are already connected when OnCreate registers
            // the tracker for activity callbacks.
            _appLifecycleTracker = new AppLifecycleTracker();
            _appLifecycleTracker.WillEnterForeground += WillEnterForeground;
            _appLifecycleTracker.DidEnterBackground += DidEnterBackground;
        }

        #endregion

        #region Active Events
        public override void OnCreate()
        {
            base.OnCreate();

            AppCenter.Start(Resources.GetString(Resource.String.app_center_app_secret), typeof(Analytics), typeof(Crashes));

            // From here on, activity starts and stops feed the tracker; the first activity start
            // raises WillEnterForeground.
            RegisterActivityLifecycleCallbacks(_appLifecycleTracker);

            // Initialize Inversion of Control (IoC) container and inject service dependencies
            IoCContainerUtils.InitializeContainer();
            // This must run before the subscriptions below, because they dereference the injected
            // sync and network services.
            IoCContainerUtils.InjectServiceDependencies(this);


            Java.Lang.Thread.DefaultUncaughtExceptionHandler = new UncaughtExceptionHandler();

            _syncService.OnTokenExpired += OnTokenExpired;

            _networkService.OnConnectivityChanged += OnConnectivityChanged;
        }
        #endregion

        #region Lifecycle Methods

        private void DidEnterBackground(object sender, EventArgs e)
        {
            return;
        }

        private async void WillEnterForeground(object sender, EventArgs e)
        {
            await CheckForUpdateRequiredAsync();
        }

        private async void OnConnectivityChanged(object sender, bool isConnected)
        {
            if (isConnected)
            {
                await CheckForUpdateRequiredAsync();
            }
        }

        private void OnTokenExpired(object sender, EventArgs e)
        {
            // Logs out only when the refresh token has also expired; a token expiry alone leaves
            // the session in place.
            if (_syncService != null && _preferenceService != null && _preferenceService.IsRefreshTokenExpired())
            {
                _syncService.Terminate();
                _preferenceService.DeleteAuthModel();

                var loginIntent = new Intent(Context, typeof(LoginActivity));
                // NewTask is required when starting an activity from the application context, and
                // ClearTask removes the existing activities so the user cannot navigate back into
                // them.
                loginIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                Context.StartActivity(loginIntent);
            }
        }

        private async Task CheckForUpdateRequiredAsync()
        {
            // Avoids relaunching the update screen over itself; with no current activity the
            // comparison is against null, so the check proceeds.
            if (_appLifecycleTracker?.CurrentActivity?.GetType() != typeof(UpdateRequiredActivity))
            {
                // Connectivity is tested first, and && short-circuits, so no update request is
                // made while offline.
                var isNetworkConnected = _networkService.IsConnected();

                if (isNetworkConnected && await _appPlatformService.IsUpdateRequiredAsync())
                {
                    var mainIntent = new Intent(Context, typeof(UpdateRequiredActivity));
                    mainIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                    StartActivity(mainIntent);
                }
            }
        }

        #endregion
    }
}
