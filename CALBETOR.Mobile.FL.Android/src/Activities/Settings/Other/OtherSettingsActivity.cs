/*
 * Shows a switch for the user's geolocation setting and a button that sends the local database
 * through the sync service. OnCreate loads the user settings asynchronously and only then sets the
 * switch and attaches its handler. Each toggle writes the whole settings object back and reverts
 * the switch if the update reports failure. The two services are not assigned in this class; they
 * carry the ServiceDependency attribute.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Settings.Other
{
    /// <summary>
    /// The user's own settings (whether the app may use the device's location) and sending the
    /// local database to support.
    /// </summary>
    [Activity(Label = "Other Settings")]
    public class OtherSettingsActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private Switch _useGeolocationSwitch;
        private Button _sendDatabaseButton;
        private UserSetting _userSetting;

        /// <summary>
        /// Must be non-null by the time OnCreate awaits the settings load.
        /// </summary>
        [ServiceDependency]
        private ISettingsService _settingsService;

        [ServiceDependency]
        private ISyncService _syncService;

        #endregion

        #region Public Override Methods

        /// <summary>
        /// As async void, OnCreate returns to the framework at the first await, so the switch keeps
        /// its layout state until the settings arrive.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityOtherSettings);
            SetViews();
            SetToolbar(_toolbar, Title);

            // A null result leaves the switch disabled and unchecked, so the user can't toggle it
            // and reach the handler that writes to _userSetting.
            _userSetting = await _settingsService.GetUserSettingsAsync();

            // Set before the handler is attached, so showing the stored value saves nothing.
            _useGeolocationSwitch.Enabled = _userSetting != null;
            _useGeolocationSwitch.Checked = _userSetting?.UseGeolocation ?? false;
            _useGeolocationSwitch.CheckedChange += UseGeolocationSwitch_CheckedChange;
        }

        #endregion

        #region Private Methods

        private void SetViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _useGeolocationSwitch = FindViewById<Switch>(Resource.Id.switchUseGeolocation);
            _sendDatabaseButton = FindViewById<Button>(Resource.Id.buttonSendDatabase);

            // Wired at view setup, so the button works before the settings load finishes.
            _sendDatabaseButton.Click += SendDatabaseButton_Click;
        }

        private async void UseGeolocationSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Set before saving so that the whole object goes out with the new value. For example,
            // turning the switch on sends UseGeolocation as true.
            _userSetting.UseGeolocation = e.IsChecked;

            if (!await _settingsService.UpdateUserSettingsAsync(_userSetting))
            {
                // The switch goes back to the stored value without saving again.
                _userSetting.UseGeolocation = !e.IsChecked;
                _useGeolocationSwitch.CheckedChange -= UseGeolocationSwitch_CheckedChange;
                _useGeolocationSwitch.Checked = !e.IsChecked;
                _useGeolocationSwitch.CheckedChange += UseGeolocationSwitch_CheckedChange;

                Toast.MakeText(Application.Context, Resource.String.other_settings_update_failed, ToastLength.Long).Show();
            }
        }

        private async void SendDatabaseButton_Click(object sender, EventArgs e)
        {
            // One send at a time.
            _sendDatabaseButton.Enabled = false;

            try
            {
                // True means sent. False shows the failure toast instead of the success one.
                var isSent = await _syncService.SendDBToFoundationAsync();

                Toast.MakeText(Application.Context, isSent ? Resource.String.other_settings_send_database_success : Resource.String.other_settings_send_database_failed, ToastLength.Long).Show();
            }
            finally
            {
                // In finally, so the button is enabled again even if the send throws.
                _sendDatabaseButton.Enabled = true;
            }
        }

        #endregion
    }
}
