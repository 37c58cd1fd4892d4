/*
 * Shows a three-day weather forecast for the device's last known location in a RecyclerView.
 * OnCreate builds one list and one adapter, and OnViewCreated binds them to the recycler. Only on
 * a fresh start does it then either warn about location mode or load the forecast.
 * ReloadWeatherForecastAsync checks the network, then fine-location permission, then the location,
 * before refilling the shared list and notifying the adapter. The location dialogs can open system
 * settings, and the return from that screen comes back through OnActivityResult to trigger another
 * reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Weather;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Locations;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Weather;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Shared;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Fragments.Weather
{
    public class WeatherForecastFragment : BaseFragment
    {
        #region Variables

        /// <summary>
        /// Created once in OnCreate and passed to the adapter; reloads clear and refill this same
        /// instance instead of assigning a new list.
        /// </summary>
        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> _weatherForecast;

        private RecyclerView _recyclerView;

        private WeatherForecastAdapter _adapter;

        /// <summary>
        /// Read from string resources in OnCreate and passed as the first argument of every
        /// forecast request.
        /// </summary>
        private string _googleMapsKey;

        [ServiceDependency]
        private IWeatherService _weatherService;

        [ServiceDependency]
        private INetworkService _networkService;

        [ServiceDependency]
        private IPermissionService _permissionService;

        [ServiceDependency]
        private ILocationService _locationService;

        #endregion

        #region Static Methods

        /// <summary>
        /// RetainInstance keeps this fragment, with its list and adapter, alive across
        /// configuration changes, so OnCreate is not rerun when the activity is recreated.
        /// </summary>
        public static WeatherForecastFragment NewInstance()
        {
            var weatherForecastFragment = new WeatherForecastFragment
            {
                RetainInstance = true
            };

            return weatherForecastFragment;
        }

        #endregion

        #region Override Methods

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _googleMapsKey = Resources.GetString(Resource.String.GoogleApiKey);

            _weatherForecast = new List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather>();
            _adapter = new WeatherForecastAdapter(Context.ApplicationContext, _weatherForecast);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_weather, container, false);
            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InitViews(view);

            // A non-null bundle means the view is being recreated; the retained list still holds
            // the earlier forecast, so no location check or reload is done.
            if (savedInstanceState == null)
            {
                // When the location service reports sensor-only mode, the user is asked about
                // settings first and loading waits for their answer in
                // ShowLocationSettingsFragment.
                if (_locationService.IsSensorOnlyEnabled(Context))
                {
                    ShowLocationSettingsFragment(LocationMode.LowAccuracy);
                }
                else
                {
                    // ReloadWeatherForecastAsync runs its own LoadAsync as well, so this call
                    // nests one LoadAsync inside another.
                    await LoadAsync(async () =>
                    {
                        await ReloadWeatherForecastAsync();
                    });
                }
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only the location-settings request is handled, and resultCode is not checked: any
            // return from the settings screen starts a reload.
            switch (requestCode)
            {
                // Location settings
                case (int)RequestCode.LocationSettings:
                    {
                        await ReloadWeatherForecastAsync();
                        break;
                    }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Forwarded so _permissionService sees the outcome of the permission request it
            // started in ReloadWeatherForecastAsync.
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks run in a fixed order: connectivity, then permission, then location, then the
        /// forecast fetch. The first failing check shows its own message and stops the reload,
        /// leaving the list unchanged.
        /// </summary>
        private async Task ReloadWeatherForecastAsync()
        {
            await LoadAsync(async () =>
            {
                if (_networkService.IsConnected())
                {
                    var permissionStatus = await _permissionService.CheckPermissionStatusAsync(this, global::Android.Manifest.Permission.AccessFineLocation);
                    var isPermissionGranted = permissionStatus == PermissionStatus.Granted;
                    // Permission is requested only when it is not already granted, and the result
                    // of that request replaces the first status.
                    if (!isPermissionGranted)
                    {
                        var requestedStatus = await _permissionService.RequestPermissionAsync(this, global::Android.Manifest.Permission.AccessFineLocation, PermissionRequestCode.Location);
                        isPermissionGranted = requestedStatus == PermissionStatus.Granted;
                    }

                    if (isPermissionGranted)
                    {
                        var currentLocation = await _locationService.GetLastKnownLocationAsync(Context);
                        // A null last-known location is treated as location being off and leads to
                        // the settings dialog instead of a fetch.
                        if (currentLocation != null)
                        {
                            var forecast = await _weatherService.GetThreeDayForecastAsync(_googleMapsKey, currentLocation, true, null);
                            // Clearing and refilling in place, then calling NotifyDataSetChanged,
                            // makes the adapter redraw from the same list object.
                            _weatherForecast.Clear();
                            _weatherForecast.AddRange(forecast);
                            _adapter.NotifyDataSetChanged();
                        }
                        else
                        {
                            ShowLocationSettingsFragment(LocationMode.Off);
                        }
                    }
                    else
                    {
                        // Shown when permission is still not granted after asking. This dialog
                        // uses FragmentManager, while the location dialog uses
                        // ChildFragmentManager.
                        PermissionSettingsDialogFragment.NewInstance(PermissionRequestCode.Location).Show(FragmentManager, GetString(Resource.String.dialog_fragment_tag_permission_settings));
                    }
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.toast_notification_warning_no_connectivity, ToastLength.Short).Show();
                }
            });
        }

        /// <summary>
        /// Picks the title and message for the mode. For a value outside the switch, both stay
        /// empty strings.
        /// </summary>
        private void ShowLocationSettingsFragment(LocationMode locationMode)
        {
            var title = "";
            var message = "";

            switch (locationMode)
            {
                case LocationMode.Off:
                    {
                        title = Resources.GetString(Resource.String.dialog_gps_location_off_title);
                        message = Resources.GetString(Resource.String.dialog_gps_location_off_message);
                        break;
                    }
                case LocationMode.LowAccuracy:
                    {
                        title = Resources.GetString(Resource.String.dialog_gps_location_low_accuracy_title);
                        message = Resources.GetString(Resource.String.dialog_gps_location_off_low_accuracy_message);
                        break;
                    }
            }

            var fragment = GenericDialogFragment.NewInstance(title, message, Resources.GetString(Resource.String.dialog_positive_button), Resources.GetString(Resource.String.dialog_negative_button), null);
            // Opens the system location settings with RequestCode.LocationSettings (value 0), so
            // OnActivityResult reloads when the user comes back.
            fragment.OnPositiveButtonClick += (sender, args) =>
            {
                StartActivityForResult(new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings), (int)RequestCode.LocationSettings);
            };

            // Declining in low-accuracy mode still loads the forecast with the current settings.
            // Declining when location is off does nothing, because a reload would find no location
            // again.
            fragment.OnNegativeButtonClick += async (sender, args) =>
            {
                if (locationMode == LocationMode.LowAccuracy)
                {
                    await LoadAsync(async () =>
                    {
                        await ReloadWeatherForecastAsync();
                    });
                }
            };

            fragment.Show(ChildFragmentManager, GetString(Resource.String.dialog_fragment_tag_location));
        }

        private void InitViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.fragment_weather_recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);
        }

        #endregion

        #region Enums

        /// <summary>
        /// LocationSettings is the first member, so it has value 0 and is passed as the request
        /// code when the settings screen is started.
        /// </summary>
        private enum RequestCode
        {
            LocationSettings
        }

        private enum ArgumentKeys
        {
            WeatherForecast
        }

        /// <summary>
        /// Off covers the case where no last-known location was found; LowAccuracy covers the case
        /// where the sensor-only check in OnViewCreated is true.
        /// </summary>
        private enum LocationMode
        {
            Off,
            LowAccuracy
        }

        #endregion
    }
}
