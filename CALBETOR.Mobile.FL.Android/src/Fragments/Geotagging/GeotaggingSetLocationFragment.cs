/*
 * Lets the user set a job's geotag location and radius on a Google map and saves them through the
 * geotagging service. The job arrives as JSON in the fragment arguments. OnViewCreated attaches a
 * map fragment and loads the device and job locations into shared fields. It then requests the
 * map, and OnMapReady uses those fields to place the camera, marker and circle. Three layouts take
 * turns: lock (pick the camera target as the location), edit, and radius (a seek bar and a text
 * field drive the circle). Radii are kept in feet in _mapRadius and in meters on the drawn circle.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Geotagging;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Shared;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using JobLocation = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.JobLocation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.Services.Locations;
using Newtonsoft.Json;
using System.Windows.Input;
using Android.Locations;
using CALBETOR.Mobile.FL.Android.Services.Geotagging;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace CALBETOR.Mobile.FL.Android.Fragments.Geotagging
{
    public class GeotaggingSetLocationFragment : BaseFragment, IOnMapReadyCallback
    {
        [ServiceDependency] private Services.Network.INetworkService _networkService;
        [ServiceDependency] private ILocationService _locationService;
        [ServiceDependency] private IGeotaggingService _geotaggingService;
        [ServiceDependency] private Services.Permissions.IPermissionService _permissionService;

        /// <summary>
        /// Feet-to-meters factor used in both directions; for example 100 ft becomes 30.48 m on the
        /// circle, and 30.48 m divided by it gives 100 ft back.
        /// </summary>
        const double _metersPerFoot = 0.3048;

        private CircleOptions _circleOptions = new CircleOptions();

        /// <summary>
        /// Last loaded or saved radius in feet, taken from the job's JobRadius or recomputed in
        /// SaveJobLocation; 0 until one exists.
        /// </summary>
        private double _mapRadius;
        /// <summary>
        /// Current seek bar progress, in feet.
        /// </summary>
        private int _tempRadius;

        /// <summary>
        /// Backing list shared with the suggestions adapter; Adapter_OnResultsPublished refills it
        /// in place so the adapter sees the new items.
        /// </summary>
        List<string> _locationResultList = null;
        private Button _locationLockButton;
        private Button _locationEditButton;
        private Button _locationCancelButton;
        private Button _setRadiusButton;
        private Button _saveRadiusButton;
        private Button _radiusCancelButton;

        private SearchView _locationSearch;

        private FormFieldEditText _radiusCountEditText;

        private SupportMapFragment _mapFragment;
        private SeekBar _seekBar;
        private GoogleMap _map;

        /// <summary>
        /// Circle for the job radius, in meters, recreated by AddRadius each time a marker is
        /// dropped. The radius handlers set its Radius directly, so it must exist before the radius
        /// controls are used.
        /// </summary>
        private Circle _drawnCircle;
        /// <summary>
        /// Last known device location; stays null when offline, without permission, or when the
        /// location service returns none.
        /// </summary>
        private Location _currentLocation;
        /// <summary>
        /// Camera target used by OnMapReady and after discarding radius changes. LoadMap sets it
        /// first from the device and then from the job; SaveJobLocation moves it to the saved
        /// location.
        /// </summary>
        private LatLng _mapCenter;
        /// <summary>
        /// Null means the job has no location yet, which selects the lock layout over the edit
        /// layout.
        /// </summary>
        private LatLng _jobLocationLatLng;
        private Marker _jobMarker;

        private LinearLayout _lockLocationLayout;
        private LinearLayout _editLocationLayout;
        private LinearLayout _radiusLayout;

        private JobLocation _jobLocation;
        private Jobs _selectedJob;

        private SearchView.SearchAutoComplete _autoComplete;
        private SuggestionsAdapter _adapter;
        private ImageView _locationTarget;
        private ImageView _recenterImage;

        /// <summary>
        /// Bundle keys under which the visibility of the four sections is saved and restored.
        /// </summary>
        private enum SavedInstanceState
        {
            LockLocation,
            EditLocation,
            RadiusSection,
            TargetSection
        }

        private enum ArgumentKey
        {
            SelectedJob
        }

        /// <summary>
        /// Picks the title and text of the location settings dialog.
        /// </summary>
        private enum LocationMode
        {
            Off,
            LowAccuracy
        }

        /// <summary>
        /// Request code passed to StartActivityForResult when opening the system location settings.
        /// </summary>
        private enum RequestCode
        {
            LocationSettings
        }

        /// <summary>
        /// Serializes the job to JSON in the arguments so OnCreate can rebuild it. RetainInstance
        /// keeps this instance and its fields across configuration changes.
        /// </summary>
        public static GeotaggingSetLocationFragment NewInstance(Jobs job)
        {
            GeotaggingSetLocationFragment geoTagSetLocationFragment = new GeotaggingSetLocationFragment { RetainInstance = true };
            Bundle args = new Bundle();
            args.PutString(ArgumentKey.SelectedJob.ToString(), JsonConvert.SerializeObject(job));
            geoTagSetLocationFragment.Arguments = args;

            return geoTagSetLocationFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The job is only deserialized when the argument is present and non-empty.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.SelectedJob.ToString())))
            {
                _selectedJob = JsonConvert.DeserializeObject<Jobs>(Arguments.GetString(ArgumentKey.SelectedJob.ToString()));
            }

            // Created once per retained instance, so the list and adapter survive view recreation.
            _locationResultList = new List<string>();
            _adapter = new SuggestionsAdapter(_locationResultList);
            _adapter.OnResultsPublished += Adapter_OnResultsPublished;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_geotagging_set_location, container, false);

            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Reuses a map fragment found by tag after recreation so a second map is not added.
            // Otherwise it creates a retained one and places it in the container.
            _mapFragment = ChildFragmentManager.FindFragmentByTag(GetString(Resource.String.mapFragment)) as SupportMapFragment;

            if (_mapFragment == null)
            {
                _mapFragment = SupportMapFragment.NewInstance();
                _mapFragment.RetainInstance = true;
                ChildFragmentManager.BeginTransaction().Replace(Resource.Id.map_container, _mapFragment, GetString(Resource.String.mapFragment)).Commit();
            }

            SetView(view);

            // A fresh start loads locations; a restore only brings back section visibility, since
            // the retained fields still hold the loaded data.
            if (savedInstanceState == null)
            {
                // In sensor-only mode the user is first asked to raise location accuracy.
                if (_locationService.IsSensorOnlyEnabled(Context))
                {
                    ShowLocationSettingsFragment(LocationMode.LowAccuracy);
                }

                // LoadMap is awaited before GetMapAsync so that _mapCenter and _jobLocationLatLng
                // are already filled when OnMapReady runs.
                await LoadAsync(async () =>
                {
                    await LoadMap();
                    _mapFragment.GetMapAsync(this);
                });

                // Runs after loading, so _jobLocationLatLng reflects whether the job already had a
                // location.
                SetLocationButtonLayoutState();
            }
            else
            {
                // Each saved value is the ViewStates name. Only "Visible" shows a section; any
                // other value, or a missing key, hides it.
                if (savedInstanceState.GetString(SavedInstanceState.LockLocation.ToString()) == ViewStates.Visible.ToString())
                {
                    _lockLocationLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lockLocationLayout.Visibility = ViewStates.Gone;
                }

                if (savedInstanceState.GetString(SavedInstanceState.EditLocation.ToString()) == ViewStates.Visible.ToString())
                {
                    _editLocationLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    _editLocationLayout.Visibility = ViewStates.Gone;
                }

                if (savedInstanceState.GetString(SavedInstanceState.RadiusSection.ToString()) == ViewStates.Visible.ToString())
                {
                    _radiusLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    _radiusLayout.Visibility = ViewStates.Gone;
                }

                if (savedInstanceState.GetString(SavedInstanceState.TargetSection.ToString()) == ViewStates.Visible.ToString())
                {
                    _locationTarget.Visibility = ViewStates.Visible;
                }
                else
                {
                    _locationTarget.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Gets the device location first, then lets the job location override _mapCenter, so the
        /// camera opens on the job when it has one.
        /// </summary>
        private async Task LoadMap()
        {
            await GetCurrentLocationAsync();

            if (_selectedJob.jobLocation != null)
            {
                LoadJobLocationData();
            }
        }

        private void LoadJobLocationData()
        {
            // Coordinates are stored as strings and parsed with the invariant culture, so "51.5"
            // reads as 51.5 in any locale.
            _mapCenter = new LatLng(Convert.ToDouble(_selectedJob.jobLocation.JobLatitude, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(_selectedJob.jobLocation.JobLongitude, System.Globalization.CultureInfo.InvariantCulture));
            _jobLocationLatLng = _mapCenter;
            // JobRadius is a decimal in feet; AddRadius converts it to meters when drawing.
            _mapRadius = (double)_selectedJob.jobLocation.JobRadius;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Stores each section's visibility as its enum name, which OnViewCreated compares
            // against when restoring.
            outState.PutString(SavedInstanceState.LockLocation.ToString(), _lockLocationLayout.Visibility.ToString());
            outState.PutString(SavedInstanceState.EditLocation.ToString(), _editLocationLayout.Visibility.ToString());
            outState.PutString(SavedInstanceState.RadiusSection.ToString(), _radiusLayout.Visibility.ToString());
            outState.PutString(SavedInstanceState.TargetSection.ToString(), _locationTarget.Visibility.ToString());
        }

        /// <summary>
        /// Needs a network connection, otherwise it only shows a toast. It checks fine location
        /// permission and asks for it if not yet granted. If permission is still denied nothing
        /// changes. A granted request with no last known location opens the dialog asking to enable
        /// GPS.
        /// </summary>
        private async Task GetCurrentLocationAsync()
        {
            if (_networkService.IsConnected())
            {
                var status = await _permissionService.CheckPermissionStatusAsync(this, Manifest.Permission.AccessFineLocation);

                if (status == PermissionStatus.Granted ||
                    await _permissionService.RequestPermissionAsync(this, Manifest.Permission.AccessFineLocation, PermissionRequestCode.Location) == PermissionStatus.Granted)
                {
                    _currentLocation = await _locationService.GetLastKnownLocationAsync(Context);

                    if (_currentLocation != null)
                    {
                        _mapCenter = new LatLng(_currentLocation.Latitude, _currentLocation.Longitude);
                    }
                    else
                    {
                        ShowLocationSettingsFragment(LocationMode.Off);
                    }
                }
            }
            else
            {
                Toast.MakeText(Context, GetString(Resource.String.no_internet), ToastLength.Short).Show();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Passes the result on to the permission service so it can handle the outcome of
            // requests it issued.
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// "Yes" opens the system location settings. "No" in low-accuracy mode retries loading the
        /// location with the current settings, and "No" in off mode only closes the dialog.
        /// </summary>
        private void ShowLocationSettingsFragment(LocationMode locationMode)
        {
            var message = "";
            var title = "";

            switch (locationMode)
            {
                case LocationMode.Off:
                    {
                        message = Resources.GetString(Resource.String.enable_gps_desc);
                        title = Resources.GetString(Resource.String.enable_gps);
                        break;
                    }
                case LocationMode.LowAccuracy:
                    {
                        message = Resources.GetString(Resource.String.set_gps_accuracy_desc);
                        title = Resources.GetString(Resource.String.set_gps_accuracy_title);
                        break;
                    }
            }

            GenericDialogFragment genericDialogFragment = GenericDialogFragment.NewInstance(title, message,
                Resources.GetString(Resource.String.yes), Resources.GetString(Resource.String.no));

            genericDialogFragment.OnPositiveButtonClick += (sender, args) =>
            {
                StartActivityForResult(new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings), (int)RequestCode.LocationSettings);
            };

            genericDialogFragment.OnNegativeButtonClick += async (sender, args) =>
            {
                if (locationMode == LocationMode.LowAccuracy)
                {
                    await LoadAsync(async () => await GetCurrentLocationAsync());
                }
            };

            genericDialogFragment.Show(ChildFragmentManager, GetString(Resource.String.dialogFragment));
        }

        /// <summary>
        /// Binds the views and wires their handlers. It runs every time the view is created, so
        /// handlers attach to the new views.
        /// </summary>
        public void SetView(View view)
        {
            _locationLockButton = view.FindViewById<Button>(Resource.Id.locationLockButton);
            _setRadiusButton = view.FindViewById<Button>(Resource.Id.locationSetRadiusButton);
            _locationEditButton = view.FindViewById<Button>(Resource.Id.locationEditButton);
            _locationCancelButton = view.FindViewById<Button>(Resource.Id.locationCancelButton);
            _saveRadiusButton = view.FindViewById<Button>(Resource.Id.locationRadiusSaveButton);
            _radiusCancelButton = view.FindViewById<Button>(Resource.Id.locationRadiusCancelButton);
            _locationSearch = view.FindViewById<SearchView>(Resource.Id.locationSearch);
            _lockLocationLayout = view.FindViewById<LinearLayout>(Resource.Id.lockLocationLayout);
            _editLocationLayout = view.FindViewById<LinearLayout>(Resource.Id.editLocationLayout);
            _recenterImage = view.FindViewById<ImageView>(Resource.Id.mapPin);
            _radiusLayout = view.FindViewById<LinearLayout>(Resource.Id.locationRadiusLayout);
            _radiusCountEditText = view.FindViewById<FormFieldEditText>(Resource.Id.locationRadiusCountEditText);
            _seekBar = view.FindViewById<SeekBar>(Resource.Id.locationRadiusSeekBar);
            _locationTarget = view.FindViewById<ImageView>(Resource.Id.locationTarget);

            _recenterImage.Clickable = true;
            _radiusLayout.Clickable = true;

            // Number-only input means the text is digits or empty, so parsing in
            // RadiusCountEditText_TextChanged fails only on empty text or overflow.
            _radiusCountEditText.InputType = InputTypes.ClassNumber;
            _radiusCountEditText.TextChanged += RadiusCountEditText_TextChanged;
            _radiusCountEditText.OnClearClick += RadiusCountEditText_OnClearClick;

            // Progress is in feet, so the maximum of 2600 ft equals 792.48 m.
            _seekBar.Max = 2600;

            _locationLockButton.Click += LocationLockButton_Click;
            _locationEditButton.Click += LocationEditLayout_Click;
            _locationCancelButton.Click += LocationCancelButton_Click;
            _setRadiusButton.Click += SetRadiusButton_Click;
            _saveRadiusButton.Click += SaveRadiusButton_Click;
            _radiusCancelButton.Click += RadiusCancelButton_Click;

            _seekBar.ProgressChanged += SeekBar_ProgressChanged;

            _recenterImage.Click += RecenterImage_Click;

            // The SearchView's inner text field shows suggestions from _adapter once at least 3
            // characters are typed.
            _autoComplete = _locationSearch.FindViewById<SearchView.SearchAutoComplete>(Resource.Id.search_src_text);
            _autoComplete.Threshold = 3;
            _autoComplete.Adapter = _adapter;
            _autoComplete.ItemClick += AutoComplete_ItemClick;
        }

        /// <summary>
        /// Shows a no-signal toast instead of moving when no device location is known.
        /// </summary>
        private void RecenterImage_Click(object sender, EventArgs e)
        {
            if (_currentLocation != null)
            {
                CenterMapOnUserLocation();
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.no_gps_signal), ToastLength.Short).Show();
            }
        }

        private void CenterMapOnUserLocation()
        {
            if(_currentLocation != null)
            {
                LatLng latLng = new LatLng(_currentLocation.Latitude, _currentLocation.Longitude);
                // Zoom 15 with no tilt or bearing, the same camera used throughout this fragment.
                var cameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(latLng, 15, 0, 0));
                _map.AnimateCamera(cameraUpdate);
            }
        }

        private void CenterMapOnJobLocation()
        {
            if (_jobLocationLatLng != null)
            {
                var cameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(_jobLocationLatLng, 15, 0, 0));
                _map.AnimateCamera(cameraUpdate);
            }
        }

        /// <summary>
        /// Puts the chosen suggestion in the search box without submitting it, geocodes it through
        /// the service and moves the camera there. The job location is only set when the user then
        /// presses lock.
        /// </summary>
        private async void AutoComplete_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var key = Resources.GetString(Shared.Resource.String.GoogleApiKey);
            var locationString = _locationResultList[e.Position];

            _locationSearch.SetQuery(locationString, false);

            await LoadAsync(async () =>
            {
                var latLng = await GetLatLngFromPLacesLocation(key, locationString);
                CenterMapOnSelectedLocation(latLng);
            });
        }

        private async Task<LatLng> GetLatLngFromPLacesLocation(string key, string locationString)
        {
            var place = await _geotaggingService.GetLatLngFromAddressAsync(key, locationString);
            // The place coordinates come back as strings and are parsed with the invariant
            // culture.
            return new LatLng(Convert.ToDouble(place.Lat, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(place.Lng, System.Globalization.CultureInfo.InvariantCulture));
        }

        private void CenterMapOnSelectedLocation(LatLng location)
        {
            _map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(location, 15, 0, 0)));
        }

        /// <summary>
        /// With no saved location, cancelling closes the activity; otherwise it returns to the edit
        /// layout and recenters on the job.
        /// </summary>
        private void LocationCancelButton_Click(object sender, EventArgs e)
        {
            if (_jobLocationLatLng == null)
            {
                Activity.Finish();
            }
            else
            {
                ShowEditLocationLayout();
                CenterMapOnJobLocation();
            }
        }

        /// <summary>
        /// Edit switches to the lock layout so a new location can be picked from the camera target.
        /// </summary>
        private void LocationEditLayout_Click(object sender, EventArgs e)
        {
            ShowLockLocationLayout();
        }

        /// <summary>
        /// When the adapter publishes, it fetches suggestions for the current query, passing the
        /// camera target as coordinates. It then replaces the list contents and notifies the
        /// adapter.
        /// </summary>
        private async void Adapter_OnResultsPublished(object sender, EventArgs e)
        {
            var locationString = _locationSearch.Query;
            var key = Resources.GetString(Shared.Resource.String.GoogleApiKey);

            var locationList = await _geotaggingService.GetLocationResultsAsync(key, locationString,
                _map.CameraPosition.Target.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), _map.CameraPosition.Target.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));

            _locationResultList.Clear();
            _locationResultList.AddRange(locationList);
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Clearing leaves empty text, which fails parsing in RadiusCountEditText_TextChanged, so
        /// the circle is shrunk to 0 here instead.
        /// </summary>
        private void RadiusCountEditText_OnClearClick(object sender, EventArgs e)
        {
            _drawnCircle.Radius = 0;
        }

        /// <summary>
        /// Converts typed feet to meters, for example "250" gives 76.2 m. Typing 3000 first draws
        /// 914.4 m; the seek bar then clamps to 2600, and SeekBar_ProgressChanged rewrites the text
        /// and circle to 2600 ft (792.48 m).
        /// </summary>
        private void RadiusCountEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (int.TryParse(e.Text.ToString(), out int result))
            {
                _drawnCircle.Radius = result * _metersPerFoot;

                // The seek bar is only written when it differs, which stops the two handlers from
                // triggering each other endlessly.
                if (_seekBar.Progress != result)
                {
                    _seekBar.Progress = result;
                }
            }
        }

        /// <summary>
        /// Mirrors progress into the circle and the text field. Progress 0 shows empty text rather
        /// than "0", and the comparison prevents rewriting text that already matches.
        /// </summary>
        private void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            _tempRadius = e.Progress;
            _drawnCircle.Radius = _tempRadius * _metersPerFoot;

            if (_tempRadius.ToString() != _radiusCountEditText?.Text)
            {
                if (e.Progress == 0)
                {
                    _radiusCountEditText.Text = "";
                }
                else
                {
                    _radiusCountEditText.Text = e.Progress.ToString();
                }
            }
        }

        private void RadiusCancelButton_Click(object sender, EventArgs e)
        {
            CancelConformationDialog();
        }

        /// <summary>
        /// Asks the user to confirm before discarding radius changes; only the positive button has
        /// a handler.
        /// </summary>
        private void CancelConformationDialog()
        {
            GenericDialogFragment cancelDialogFragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.discardChanges),
                Resources.GetString(Resource.String.geotaggingRadiusChangesNotSaved),
                 Resources.GetString(Resource.String.yes), Resources.GetString(Resource.String.no));

            cancelDialogFragment.OnPositiveButtonClick += CancelDialogFragment_OnPositiveButtonClick;
            cancelDialogFragment.Show(Activity.SupportFragmentManager, GetString(Resource.String.cancelDialog));
        }

        /// <summary>
        /// Returns to the layout that fits whether a location exists, restores the saved radius,
        /// and moves the camera back to the last loaded or saved center.
        /// </summary>
        private void CancelDialogFragment_OnPositiveButtonClick(object sender, EventArgs e)
        {
            if (_jobLocationLatLng == null)
            {
                ShowLockLocationLayout();
            }
            else
            {
                ShowEditLocationLayout();
            }

            ResetRadius();

            if (_mapCenter != null)
            {
                _map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(_mapCenter, 15, 0, 0)));
            }
        }

        /// <summary>
        /// Restores the circle and text to the last saved radius; setting the text fires
        /// TextChanged, which also syncs the seek bar. For example, 150 ft shows "150" and draws
        /// 45.72 m.
        /// </summary>
        private void ResetRadius()
        {
            if (_drawnCircle != null)
            {
                _drawnCircle.Radius = _mapRadius * _metersPerFoot;
                _radiusCountEditText.Text = _mapRadius.ToString();
            }
        }

        /// <summary>
        /// SaveJobLocation reads the radius from the drawn circle, so the value shown by the seek
        /// bar or text is what gets saved.
        /// </summary>
        private async void SaveRadiusButton_Click(object sender, EventArgs e)
        {
            var successful = await SaveJobLocation();
            if (successful)
            {
                Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.radius_saved), ToastLength.Short).Show();
                ShowEditLocationLayout();
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.radius_save_error), ToastLength.Short).Show();
            }
        }

        private void SetRadiusButton_Click(object sender, EventArgs e)
        {
            ShowRadiusButtons();
        }

        /// <summary>
        /// The camera target, which the centered crosshair marks, becomes the job location.
        /// DropJobMarker redraws the marker and circle at _mapRadius before the location is saved.
        /// </summary>
        private async void LocationLockButton_Click(object sender, EventArgs e)
        {
            _jobLocationLatLng = new LatLng(_map.CameraPosition.Target.Latitude, _map.CameraPosition.Target.Longitude);

            if (_jobLocationLatLng != null)
            {
                DropJobMarker(_jobLocationLatLng);
            }

            if (_mapRadius > 0)
            {
                _drawnCircle.Center = _jobLocationLatLng;
            }

            var successful = await SaveJobLocation();
            if (successful)
            {
                Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.locked), ToastLength.Short).Show();
                ShowEditLocationLayout();
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.radius_save_error), ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Chooses the starting layout from whether the job already has a location.
        /// </summary>
        private void SetLocationButtonLayoutState()
        {
            if (_jobLocationLatLng == null)
            {
                ShowLockLocationLayout();
            }
            else
            {
                ShowEditLocationLayout();
            }
        }

        /// <summary>
        /// The three Show methods set four sections exclusively. The crosshair is visible only in
        /// lock mode, because locking uses the camera target.
        /// </summary>
        private void ShowEditLocationLayout()
        {
            _lockLocationLayout.Visibility = ViewStates.Gone;
            _editLocationLayout.Visibility = ViewStates.Visible;
            _radiusLayout.Visibility = ViewStates.Gone;
            _locationTarget.Visibility = ViewStates.Gone;
        }

        private void ShowLockLocationLayout()
        {
            _lockLocationLayout.Visibility = ViewStates.Visible;
            _editLocationLayout.Visibility = ViewStates.Gone;
            _radiusLayout.Visibility = ViewStates.Gone;
            _locationTarget.Visibility = ViewStates.Visible;
        }

        private void ShowRadiusButtons()
        {
            _lockLocationLayout.Visibility = ViewStates.Gone;
            _editLocationLayout.Visibility = ViewStates.Gone;
            _radiusLayout.Visibility = ViewStates.Visible;
            _locationTarget.Visibility = ViewStates.Gone;

            // A radius of 0 shows empty text, matching SeekBar_ProgressChanged. Convert.ToInt32
            // rounds a fractional feet value, such as one recomputed from meters, to the nearest
            // integer for the seek bar.
            _radiusCountEditText.Text = _mapRadius == 0 ? "" : _mapRadius.ToString();
            _seekBar.Progress = Convert.ToInt32(_mapRadius);
        }

        /// <returns>True if successful, false if unsuccessful.</returns>
        private async Task<bool> SaveJobLocation()
        {
            // Converts the circle back to feet, for example 76.2 m gives 250 ft. This updates
            // _mapRadius and _mapCenter before the service replies, so they hold the new values
            // even if the save fails.
            _mapRadius = _drawnCircle.Radius / _metersPerFoot;
            _jobLocation = new JobLocation { JobNo = _selectedJob.job_no, JobLatitude = _jobLocationLatLng.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                JobLongitude = _jobLocationLatLng.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), JobRadius = (decimal)_mapRadius };

            _mapCenter = _jobLocationLatLng;

            // The returned flag decides which toast the lock and save handlers show.
            return await _geotaggingService.UpdateJobLocation(_jobLocation);
        }

        /// <summary>
        /// Moves the camera without animation to the prepared center and draws the job marker when
        /// the job already has a location.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            _map = googleMap;
            _map.MyLocationEnabled = true;

            _map.UiSettings.ZoomControlsEnabled = false;
            _map.UiSettings.MyLocationButtonEnabled = true;

            if (_mapCenter != null)
            {
                _map.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(_mapCenter, 15f, 0, 0)));
            }

            if (_jobLocationLatLng != null)
            {
                DropJobMarker(_jobLocationLatLng);
            }
        }

        /// <summary>
        /// Removes any previous marker so only one job pin exists, then redraws the radius circle
        /// around the new position.
        /// </summary>
        private void DropJobMarker(LatLng jobLatLng)
        {
            var pinIcon = VectorToBitmapUtil.BitmapDescriptorFromVector(global::Android.App.Application.Context, Resource.Drawable.ic_marker_map_pin_with_shadow);

            _jobMarker?.Remove();

            var markerOptions = new MarkerOptions().SetPosition(jobLatLng).SetIcon(pinIcon);

            _jobMarker = _map.AddMarker(markerOptions);

            AddRadius(_mapRadius, jobLatLng);
        }

        /// <summary>
        /// Replaces any existing circle with one centered on the job, converting feet to meters,
        /// with a translucent fill and a stroke width of 1.
        /// </summary>
        private void AddRadius(double radius, LatLng jobLocation)
        {
            _drawnCircle?.Remove();

            var circleOptions = new CircleOptions()
               .InvokeCenter(jobLocation)
               .InvokeRadius(radius * _metersPerFoot)
               .InvokeFillColor(ContextCompat.GetColor(Application.Context, Resource.Color.orange_alpha20))
               .InvokeStrokeWidth(1);

            _drawnCircle = _map.AddCircle(circleOptions);
        }
    }
}
