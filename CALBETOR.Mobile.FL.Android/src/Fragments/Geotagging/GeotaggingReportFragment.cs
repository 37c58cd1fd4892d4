/*
 * Shows a geotagging report on a Google map. The clock-in and clock-out locations of the timecards
 * that match a filter are drawn as clustered pins around a job location and its radius circle,
 * with a search box for picking an employee and a panel that describes the selected pin or
 * employee. The filter and job arrive as JSON in the fragment arguments. OnViewCreated loads the
 * job label, the report timecards and the employee list, then requests the map, whose OnMapReady
 * draws the job pin, the radius and the report pins. Selection state is shared through
 * _previouslySelectedClusterItem, _selectedPinEmployee and _selectedBarEmployee, and pin icons
 * switch between normal and active forms as these change. Tapping the panel opens the detail
 * report, and OnActivityResult finds and selects the timecard it returns; retained fields carry
 * the data across recreation, while the bundle keeps only two label texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Geotagging;
using CALBETOR.Mobile.FL.Android.Adapters.Geotagging;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Models.Geotagging;
using CALBETOR.Mobile.FL.Android.Services.Geotagging;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using Newtonsoft.Json;
using GoogleMap = Android.Gms.Maps.GoogleMap;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace CALBETOR.Mobile.FL.Android.Fragments.Geotagging
{
    /// <summary>
    /// Used to display geotagging report
    /// </summary>
    public class GeotaggingReportFragment : BaseFragment, IOnMapReadyCallback, Com.Google.Maps.Android.Clustering.ClusterManager.IOnClusterItemClickListener
    {
        /// <summary>
        /// Not assigned in this class; GetReportDataAsync on it supplies the timecards that every
        /// pin, list and panel here is derived from.
        /// </summary>
        [ServiceDependency]
        private IGeotaggingService _geotaggingService;
        /// <summary>
        /// Supplies the job description for the label and the full employee list in which the
        /// report's employee numbers are looked up.
        /// </summary>
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        /// <summary>
        /// Its only member, with value 0, is the request code for the detail report started from
        /// the info panel and checked again in OnActivityResult.
        /// </summary>
        public enum RequestCode
        {
            SelectedTimecard
        }

        /// <summary>
        /// Bundle keys, through ToString, for the two label texts kept across recreation; other
        /// state survives because the instance is retained.
        /// </summary>
        private enum SavedInstanceState
        {
            JobInfoText,
            ReportDateText
        }

        /// <summary>
        /// Converts the job radius from feet to the meters the map circle expects, e.g. a 500 ft
        /// radius becomes 152.4 m.
        /// </summary>
        private const double _metersPerFoot = 0.3048;
        private SupportMapFragment _mapFragment;
        private GoogleMap _map;
        private LatLng _jobLocation;
        private SearchView _employeeSearchView;
        private Com.Google.Maps.Android.Clustering.ClusterManager _clusterManager;
        private RelativeLayout _markerInfoPane;
        private TextView _jobInfoTextview, _reportDateTextview, _employeeNameTextview, _timecardInfoTextView, _noLocationCountText, _distanceText, _inOutTextView;
        private ImageView _recenterImage;
        private SearchView.SearchAutoComplete _autoComplete;
        private GeotaggingEmployeeSearchAdapter _adapter;
        /// <summary>
        /// Area covering the job location and every drawn pin, built in AddClusterItems and reused
        /// by the recenter button.
        /// </summary>
        private LatLngBounds _bounds;
        private CustomClusterRenderer _customClusterRenderer;
        private BitmapDescriptor _clockInIcon, _clockOutIcon, _clockInActiveIcon, _clockOutActiveIcon;
        /// <summary>
        /// _reportEmployeeList holds the employees found for the report's employee numbers;
        /// _filteredEmployeeList holds the adapter's latest published results, whose positions
        /// match the dropdown rows.
        /// </summary>
        private List<Employees> _reportEmployeeList, _filteredEmployeeList;
        /// <summary>
        /// _selectedPinEmployee comes from a tapped pin and _selectedBarEmployee from the search
        /// dropdown; choosing one clears the other, and the detail report prefers the bar employee.
        /// </summary>
        private Employees _selectedPinEmployee, _selectedBarEmployee;
        private List<GeolocationTimecard> _reportData;
        private Jobs _job;
        private GeolocationFilter _reportFilter;
        /// <summary>
        /// Timecard behind the pin whose panel was last filled; the panel code reads it right after
        /// the lookup.
        /// </summary>
        private GeolocationTimecard _selectedTimecard;
        /// <summary>
        /// Counts missing or flagged locations, one per clock-in and one per clock-out, so a single
        /// timecard can add two.
        /// </summary>
        private int _noLocationCount;
        /// <summary>
        /// The pin currently shown as selected; tapping it again deselects it, and
        /// ResetPreviouslySelectedPin gives it back its normal icon.
        /// </summary>
        private ClusterItem _previouslySelectedClusterItem;
        /// <summary>
        /// Every pin item handed to the cluster manager, with clock-ins before clock-outs;
        /// selection code searches it by employee number and timestamp.
        /// </summary>
        private List<ClusterItem> _fullClusterList;
        private CircleOptions _circleOptions = new CircleOptions();
        public GeolocationFilter ReportFilter { get; set; }

        /// <summary>
        /// Used to return a new instance of the fragment with passed along data arguments
        /// </summary>
        /// <param name="reportFilter">Geolocation filter</param>
        /// <param name="job">Job</param>
        /// <returns></returns>
        public static GeotaggingReportFragment NewInstance(GeolocationFilter reportFilter, Jobs job)
        {
            // RetainInstance keeps this object, and with it the report data and selection fields,
            // across configuration changes, which lets OnViewCreated skip reloading.
            var retval = new GeotaggingReportFragment { RetainInstance = true };
            var args = new Bundle();
            // Bundles hold strings, so the filter and job travel as JSON and are deserialized in
            // OnCreate under the same keys.
            args.PutString(GeotaggingReportActivity.IntentExtra.ReportFilter.ToString(), JsonConvert.SerializeObject(reportFilter));
            args.PutString(GeotaggingReportActivity.IntentExtra.SelectedJob.ToString(), JsonConvert.SerializeObject(job));
            retval.Arguments = args;
            return retval;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // An absent or empty argument leaves the field null and skips deserializing.
            if (!string.IsNullOrEmpty(Arguments.GetString(GeotaggingReportActivity.IntentExtra.ReportFilter.ToString())))
            {
                _reportFilter = JsonConvert.DeserializeObject<GeolocationFilter>(Arguments.GetString(GeotaggingReportActivity.IntentExtra.ReportFilter.ToString()));
            }
            if (!string.IsNullOrEmpty(Arguments.GetString(GeotaggingReportActivity.IntentExtra.SelectedJob.ToString())))
            {
                _job = JsonConvert.DeserializeObject<Jobs>(Arguments.GetString(GeotaggingReportActivity.IntentExtra.SelectedJob.ToString()));
                if (_job.jobLocation != null)
                {
                    // Coordinates are stored as strings and parsed with the invariant culture, so
                    // "40.5" reads as 40.5 even under a locale that uses a decimal comma. Without
                    // a job location _jobLocation stays null, which later suppresses the job pin
                    // and all clustering.
                    _jobLocation = new LatLng(Convert.ToDouble(_job.jobLocation.JobLatitude, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(_job.jobLocation.JobLongitude, System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            // These lists are created once and afterwards only cleared and refilled, so the
            // references given to the adapter here stay the same objects.
            _reportEmployeeList = new List<Employees>();
            _filteredEmployeeList = new List<Employees>();
            _fullClusterList = new List<ClusterItem>();
            _adapter = new GeotaggingEmployeeSearchAdapter(_filteredEmployeeList, _reportEmployeeList);
            // Each time the adapter publishes filter results they are moved into
            // _filteredEmployeeList, keeping ItemClick positions in step with the rows shown.
            _adapter.OnResultsPublished += Adapter_OnResultsPublished;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated layout goes through CreateViewSwitcher before it is returned as the
            // fragment's view.
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fsiandroidlib_content_geotaggingmap, container, false));
        }

        /// <summary>
        /// Runs on every view creation, including after a configuration change, where the retained
        /// fields decide whether a reload is needed.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The map child fragment is looked up by tag first, so a retained one is reused and a
            // second one is not added on recreation.
            _mapFragment = ChildFragmentManager.FindFragmentByTag(GetString(Resource.String.geotagging_fragment_tag_map)) as SupportMapFragment;
            if (_mapFragment == null)
            {
                _mapFragment = SupportMapFragment.NewInstance();
                _mapFragment.RetainInstance = true;
                ChildFragmentManager.BeginTransaction().Replace(Resource.Id.fsiandroidlib_geotagging_map_fragment, _mapFragment, GetString(Resource.String.geotagging_fragment_tag_map)).Commit();
            }
            // Must run before loading, because SetReportInfoAsync writes into the label views that
            // this method finds.
            SetView(view);

            // A null savedInstanceState, or report data lost with the process, means a load: fetch
            // the data, then request the map. On recreation the retained fields already hold the
            // data, and only the text labels come back from the bundle.
            if (savedInstanceState == null || _reportData == null)
            {
                // Order matters: _reportData must be filled before GetMapAsync, because OnMapReady
                // builds the pins from it, and SetEmployeeListAsync needs it for the employee
                // numbers.
                await LoadAsync(async () =>
                {
                    await SetReportInfoAsync();
                    await BuildReportAsync();
                    await SetEmployeeListAsync();
                    // Icons are built during the load so both normal and active icons exist before
                    // any pin can be selected.
                    BuildIcons();
                });
                // The map is delivered to OnMapReady on this fragment, which then draws the job
                // pin, the radius and the report pins.
                _mapFragment.GetMapAsync(this);
            }
            else
            {
                // Restores the panel for the selection that survived with the retained instance; a
                // search bar selection takes precedence over a tapped pin.
                if (_selectedBarEmployee != null)
                {
                    ActivateBarEmployee();
                }
                else if (_selectedPinEmployee != null)
                {
                    ActivatePin(_previouslySelectedClusterItem);
                }
                // The labels come back from the saved bundle instead of from a new service call.
                _jobInfoTextview.Text = savedInstanceState.GetString(SavedInstanceState.JobInfoText.ToString());
                _reportDateTextview.Text = savedInstanceState.GetString(SavedInstanceState.ReportDateText.ToString());
            }
        }

        /// <summary>
        /// Query service for report data
        /// </summary>
        /// <returns></returns>
        private async Task BuildReportAsync()
        {
            // Stored as a list so the filtering, lookups and serialization below all work on the
            // same fixed set of timecards.
            _reportData = (await _geotaggingService.GetReportDataAsync(_reportFilter)).ToList();
        }

        /// <summary>
        /// Obtain view references from layout
        /// </summary>
        /// <param name="view"></param>
        private void SetView(View view)
        {
            _employeeSearchView = view.FindViewById<SearchView>(Resource.Id.fsiandroidlib_geotaggingmap_employeesearchview);
            _markerInfoPane = view.FindViewById<RelativeLayout>(Resource.Id.fsiandroidlib_geotagging_map_marker_info_panel);
            _jobInfoTextview = view.FindViewById<TextView>(Resource.Id.fsiandroidlib_geotaggingmap_joblabel);
            _reportDateTextview = view.FindViewById<TextView>(Resource.Id.fsiandroidlib_geotagging_map_datelabel);
            _employeeNameTextview = view.FindViewById<TextView>(Resource.Id.fsiandroidlib_geotaggingmap_employeenamelabel);
            _timecardInfoTextView = view.FindViewById<TextView>(Resource.Id.fsiandroidlib_geotaggingmap_timecardinfolabel);
            _noLocationCountText = view.FindViewById<TextView>(Resource.Id.fsiandroidlib_geotaggingmap_nolocationcount);
            _recenterImage = view.FindViewById<ImageView>(Resource.Id.geotagging_report_map_recenter_button);
            _distanceText = view.FindViewById<TextView>(Resource.Id.fsiandroidlib_geotaggingmap_distancelabel);
            _inOutTextView = view.FindViewById<TextView>(Resource.Id.fsiandroidlib_geotaggingmap_inoutlabel);

            // Both views are made clickable so their Click handlers fire.
            _markerInfoPane.Clickable = true;
            _recenterImage.Clickable = true;
            _markerInfoPane.Click += MarkerInfoPane_Click;
            _recenterImage.Click += RecenterImage_Click;
            // The close button and text field are inner views of the support SearchView, found by
            // its own ids.
            var closeButton = _employeeSearchView.FindViewById(Resource.Id.search_close_btn);
            closeButton.Click += CloseButton_Click;
            _autoComplete = _employeeSearchView.FindViewById<SearchView.SearchAutoComplete>(Resource.Id.search_src_text);
            _autoComplete.Threshold = 0;
            // The dropdown is fed by the shared adapter, and choosing a row runs
            // AutoComplete_ItemClick.
            _autoComplete.Adapter = _adapter;
            _autoComplete.ItemClick += AutoComplete_ItemClick;
        }

        /// <summary>
        /// Closes search box 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            // The bar employee's pins go back to normal icons before the query is emptied; false
            // keeps the empty query from being submitted.
            ClearSelectedSearchBarEmployeeActivePins();
            _employeeSearchView.SetQuery("", false);
        }

        /// <summary>
        /// Called when search box text is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EmployeeSearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewText))
            {
                ClearSelectedSearchBarEmployeeActivePins();
                _selectedBarEmployee = null;
            }
        }

        /// <summary>
        /// Called when employee is clicked in the search list box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoComplete_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // With no published results there is nothing at e.Position to read, so only the
            // keyboard is hidden.
            if (_filteredEmployeeList.Any())
            {
                _employeeSearchView.SetQuery(_filteredEmployeeList[e.Position].employee_full_description, false);
                // The previous bar employee's pins and any tapped pin are cleared first, so only
                // the new employee's pins end up active. For example, tapping row 1 of filtered
                // results [A, B] selects B, looked up by employee number in _reportEmployeeList.
                ClearSelectedSearchBarEmployeeActivePins();
                ClearSelectedPinEmployee();
                _selectedBarEmployee = _reportEmployeeList.FirstOrDefault(x => x.employee_no == _filteredEmployeeList[e.Position].employee_no);
                SetEmployeePinsToActive();
                ActivateBarEmployee();
                // The panel now shows an employee and the report range, so the pin-only in/out and
                // distance labels are hidden.
                _inOutTextView.Visibility = ViewStates.Gone;
                _distanceText.Visibility = ViewStates.Gone;
            }
            // Hides the soft keyboard whether or not a row was used.
            InputMethodManager inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager.HideSoftInputFromWindow(View.WindowToken, 0);
        }

        /// <summary>
        /// Reset selected pin employee info
        /// </summary>
        private void ClearSelectedPinEmployee()
        {
            // Restores the tapped pin's icon, forgets its employee and hides the panel;
            // _previouslySelectedClusterItem itself is left unchanged.
            ResetPreviouslySelectedPin();
            _selectedPinEmployee = null;
            _markerInfoPane.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Clear selected search bar employee info
        /// </summary>
        private void ClearSeachBarSelectedEmployee()
        {
            // Pins are restored before _selectedBarEmployee is cleared, because
            // ClearSelectedSearchBarEmployeeActivePins finds them through that field.
            _employeeSearchView.SetQuery("", false);
            _employeeSearchView.ClearFocus();
            ClearSelectedSearchBarEmployeeActivePins();
            _selectedBarEmployee = null;
            _markerInfoPane.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Set active pin on map
        /// </summary>
        private void SetEmployeePinsToActive()
        {
            // Flags every item of the bar employee as active and gives the active icon to each one
            // currently drawn as its own marker; an item shown inside a cluster has no marker and
            // keeps only the flag.
            var clusterPins = _fullClusterList.Where(x => x.EmployeeNo == _selectedBarEmployee.employee_no).ToList();
            foreach (var cluster in clusterPins)
            {
                cluster.IsActive = true;
                var marker = _customClusterRenderer.GetMarker(cluster);
                if (marker != null)
                {
                    if (cluster.IsClockIn)
                    {
                        marker.SetIcon(_clockInActiveIcon);
                    }
                    else
                    {
                        marker.SetIcon(_clockOutActiveIcon);
                    }
                }
            }
        }

        /// <summary>
        /// Clear active adtive pins on map
        /// </summary>
        private void ClearSelectedSearchBarEmployeeActivePins()
        {
            // Does nothing without a bar employee; otherwise it reverses SetEmployeePinsToActive,
            // clearing the flags and returning drawn markers to their normal icons.
            if (_selectedBarEmployee != null)
            {
                var clusterPins = _fullClusterList.Where(x => x.EmployeeNo == _selectedBarEmployee.employee_no)?.ToList();
                foreach (var cluster in clusterPins)
                {
                    cluster.IsActive = false;
                    var marker = _customClusterRenderer.GetMarker(cluster);
                    if (marker != null)
                    {
                        if (cluster.IsClockIn)
                        {
                            marker.SetIcon(_clockInIcon);
                        }
                        else
                        {
                            marker.SetIcon(_clockOutIcon);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Build pin icons
        /// </summary>
        private void BuildIcons()
        {
            // Vector drawables are converted to bitmap descriptors for use as marker icons;
            // OnActivityResult calls this again before restoring a selection.
            _clockInIcon = VectorToBitmapUtil.BitmapDescriptorFromVector(global::Android.App.Application.Context, Resource.Drawable.fsiandroidlib_geotagging_map_pin_clockin);
            _clockOutIcon = VectorToBitmapUtil.BitmapDescriptorFromVector(global::Android.App.Application.Context, Resource.Drawable.fsiandroidlib_geotagging_map_pin_clockout);
            _clockInActiveIcon = VectorToBitmapUtil.BitmapDescriptorFromVector(global::Android.App.Application.Context, Resource.Drawable.fsiandroidlib_geotagging_map_pin_clockin_active);
            _clockOutActiveIcon = VectorToBitmapUtil.BitmapDescriptorFromVector(global::Android.App.Application.Context, Resource.Drawable.fsiandroidlib_geotagging_map_pin_clockout_active);
        }

        /// <summary>
        /// Re-center map
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecenterImage_Click(object sender, EventArgs e)
        {
            // Animates back to the bounds from AddClusterItems with 100 px padding, the same
            // framing as the first camera move.
            _map.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(_bounds, 100));
        }

        /// <summary>
        /// Open detail report dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarkerInfoPane_Click(object sender, EventArgs e)
        {
            // A pin whose employee is missing from the employee list has no details to open.
            if (_selectedBarEmployee == null && _selectedPinEmployee == null)
            {
                return;
            }
            // The detail screen receives the filter, the whole report data, the job and the
            // selected employee, preferring the bar employee; it is started for a result under
            // SelectedTimecard so OnActivityResult can focus the chosen timecard.
            Intent intent = new Intent(Context, typeof(GeotaggingDetailReportActivity));
            intent.PutExtra(GeotaggingReportActivity.IntentExtra.ReportFilter.ToString(), JsonConvert.SerializeObject(_reportFilter));
            intent.PutExtra(GeotaggingReportActivity.IntentExtra.ReportData.ToString(), JsonConvert.SerializeObject(_reportData));
            intent.PutExtra(GeotaggingReportActivity.IntentExtra.SelectedJob.ToString(), JsonConvert.SerializeObject(_job));
            intent.PutExtra(GeotaggingReportActivity.IntentExtra.SelectedEmployee.ToString(), JsonConvert.SerializeObject(_selectedBarEmployee ?? _selectedPinEmployee));
            StartActivityForResult(intent, (int)RequestCode.SelectedTimecard);
            // Applies the slide-in animation to the activity just started.
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Set report info
        /// </summary>
        /// <returns></returns>
        private async Task SetReportInfoAsync()
        {
            // The job label uses the description fetched by the filter's job number.
            _jobInfoTextview.Text = (await _maintenanceService.GetJobByNoAsync(_reportFilter.JobNo, true)).job_full_description;
            // Shows start and end in the current culture's short date format, separated by a dash.
            _reportDateTextview.Text = _reportFilter.StartDate.ToShortDateString() + " - " + _reportFilter?.EndDate.ToShortDateString();
        }

        /// <summary>
        /// Sets master employee list with associated employees from report data
        /// </summary>
        private async Task SetEmployeeListAsync()
        {
            // One entry is added per distinct employee number in the report, in first-seen order.
            // An employee number missing from the full employee list adds no entry.
            _reportEmployeeList.Clear();
            var results = new List<Employees>();
            List<Employees> allEmployees;
            allEmployees = await _maintenanceService.GetEmployeesAsync();
            var distinctEmployeeNumber = _reportData.Select(x => x.EmployeeNo).Distinct().ToList();
            foreach (var employeeNo in distinctEmployeeNumber)
            {
                // Each lookup scans the full list, so an employee number that appears twice in
                // allEmployees resolves to its first entry.
                var employee = allEmployees.FirstOrDefault(x => x.employee_no == employeeNo);
                if (employee != null)
                {
                    results.Add(employee);
                }
            }
            _reportEmployeeList.AddRange(results);
            // The adapter is notified after the in-place refill so its dropdown reflects the new
            // employees.
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Called when search results are published to the search view list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="employeeList"></param>
        private void Adapter_OnResultsPublished(object sender, List<Employees> employeeList)
        {
            // Refilled in place so AutoComplete_ItemClick indexes the same rows the dropdown
            // shows.
            _filteredEmployeeList.Clear();
            _filteredEmployeeList.AddRange(employeeList);
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Called when activity returns results. Used to re-center map and toggle to pin id
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Icons are rebuilt first, because the returned pin is restyled with them below.
            BuildIcons();

            // Only an Ok result changes the map; any other result keeps the current selection.
            if (resultCode == (int)global::Android.App.Result.Ok)
            {
                await LoadAsync(async () =>
                {
                    if (requestCode == (int)RequestCode.SelectedTimecard)
                    {
                        // All earlier selections are dropped so the returned timecard becomes the
                        // only selected pin.
                        ResetPreviouslySelectedPin();
                        ClearSelectedSearchBarEmployeeActivePins();
                        ClearSeachBarSelectedEmployee();
                        ClusterItem selectedPin = null;
                        // The clock-in extra is handled first and the clock-out extra second, so
                        // when both are present the clock-out pin and its camera position win.
                        if (!string.IsNullOrEmpty(data.GetStringExtra(GeotaggingReportActivity.IntentExtra.SelectedClockInTimecard.ToString())))
                        {
                            var selectedTimecard = JsonConvert.DeserializeObject<GeolocationTimecard>(data.GetStringExtra(GeotaggingReportActivity.IntentExtra.SelectedClockInTimecard.ToString()));
                            // Pins carry their timecard's StartTime or StopTime as TimeStamp, so
                            // employee number plus that time finds the pin built for this
                            // timecard; if there is none, selectedPin stays null.
                            selectedPin = _fullClusterList.FirstOrDefault(x => x.EmployeeNo == selectedTimecard.EmployeeNo && x.TimeStamp == selectedTimecard.StartTime);
                            // Only a clock-in with a usable location moves the camera; these are
                            // the same flags that make AddClusterItems count a location as
                            // missing.
                            if (selectedTimecard.ClockInFlag != null && selectedTimecard.ClockInFlag != TimecardLocationFlag.Flagged && selectedTimecard.ClockInFlag != TimecardLocationFlag.NoLocation)
                            {
                                if (selectedTimecard.ClockInFlag != null && double.TryParse(selectedTimecard.ClockInLatitude, out double latitude) && double.TryParse(selectedTimecard.ClockInLongitude, out double longitude))
                                {
                                    var position = new LatLng(latitude, longitude);
                                    // Centers on the location at zoom 18 with no tilt or bearing,
                                    // which is a street-level view.
                                    _map.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(position, 18, 0, 0)));
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(data.GetStringExtra(GeotaggingReportActivity.IntentExtra.SelectedClockOutTimecard.ToString())))
                        {
                            var selectedTimecard = JsonConvert.DeserializeObject<GeolocationTimecard>(data.GetStringExtra(GeotaggingReportActivity.IntentExtra.SelectedClockOutTimecard.ToString()));
                            selectedPin = _fullClusterList.FirstOrDefault(x => x.EmployeeNo == selectedTimecard.EmployeeNo && x.TimeStamp == selectedTimecard.StopTime);
                            // Same checks and zoom as the clock-in case, applied to the clock-out
                            // fields.
                            if (selectedTimecard.ClockOutFlag != null && selectedTimecard.ClockOutFlag != TimecardLocationFlag.Flagged && selectedTimecard.ClockOutFlag != TimecardLocationFlag.NoLocation)
                            {
                                if (selectedTimecard.ClockOutFlag != null && double.TryParse(selectedTimecard.ClockOutLatitude, out double latitude) && double.TryParse(selectedTimecard.ClockOutLongitude, out double longitude))
                                {
                                    var position = new LatLng(latitude, longitude);
                                    _map.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(position, 18, 0, 0)));
                                }
                            }
                        }

                        if (selectedPin != null)
                        {
                            // A pin drawn inside a cluster has no marker, so it is only flagged
                            // active and its panel filled. ActivatePin, used otherwise, also
                            // records it as _previouslySelectedClusterItem and swaps its icon.
                            if (_customClusterRenderer.GetMarker(selectedPin) == null)
                            {
                                selectedPin.IsActive = true;
                                if (selectedPin.IsClockIn)
                                {
                                    SetClockInInfoPanel(selectedPin);
                                }
                                else
                                {
                                    SetClockOutInfoPanel(selectedPin);
                                }
                                SetPinInfoVisibility();
                            }
                            else
                            {
                                ActivatePin(selectedPin);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Set visibility of selected employee info box
        /// </summary>
        private void SetPinInfoVisibility()
        {
            // Shows the panel together with the in/out and distance labels that a search bar
            // selection hides.
            _markerInfoPane.Visibility = ViewStates.Visible;
            _inOutTextView.Visibility = ViewStates.Visible;
            _distanceText.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Filters report data by employee
        /// </summary>
        /// <param name="employeeNumber"></param>
        private void FilterReportDataByEmployee(string employeeNumber)
        {
            var retval = _reportData.Where(x => x.UserNo == employeeNumber)?.ToList();
        }

        /// <summary>
        /// Set up map with clustering
        /// </summary>
        public void SetupMapClustering()
        {
            // Needs both the map and a job location; without a job location no radius, pins or
            // bounds are drawn.
            if (_map == null || _job.jobLocation == null)
            {
                return;
            }
            // The cluster manager receives marker clicks and camera idle events, so it can route
            // taps to OnClusterItemClick and recluster as the zoom changes.
            _clusterManager = new Com.Google.Maps.Android.Clustering.ClusterManager(global::Android.App.Application.Context, _map);
            _clusterManager.SetOnClusterItemClickListener(this);
            _map.SetOnMarkerClickListener(_clusterManager);
            _map.SetOnCameraIdleListener(_clusterManager);
            // The renderer is kept in a field because the selection code asks it for the marker
            // drawn for an item.
            _customClusterRenderer = new CustomClusterRenderer(global::Android.App.Application.Context, _map, _clusterManager);
            _clusterManager.Renderer = _customClusterRenderer;
            // The radius circle is drawn before the pins are added.
            AddJobRadius();
            AddClusterItems(_reportData);
        }

        /// <summary>
        /// Add cluster items using report data list. Skips clock in and out if no location or flagged location shown
        /// </summary>
        /// <param name="reportData"></param>
        private void AddClusterItems(List<GeolocationTimecard> reportData)
        {
            // Separate clock-in and clock-out lists make all clock-ins precede all clock-outs in
            // _fullClusterList, and the bounds start from the job location so it is always inside
            // the framing.
            _noLocationCount = 0;
            var clockInClusterList = new List<ClusterItem>();
            var clockOutClusterList = new List<ClusterItem>();
            var latLngBoundsBuilder = new LatLngBounds.Builder();
            latLngBoundsBuilder.Include(_jobLocation);
            foreach (var item in reportData)
            {
                // A null, Flagged or NoLocation clock-in adds to the no-location count and gets no
                // pin, but the clock-out below is still checked.
                if (item.ClockInFlag == null || item.ClockInFlag == TimecardLocationFlag.Flagged || item.ClockInFlag == TimecardLocationFlag.NoLocation)
                {
                    _noLocationCount++;
                }
                else if (_reportFilter.ShowPinsInsideJobArea || (!_reportFilter.ShowPinsInsideJobArea && item.IsClockInOutsideRadius))
                {
                    // Reached when the filter shows pins inside the job area or the clock-in lies
                    // outside the radius; with that option off, a clock-in inside the radius gets
                    // no pin and is not counted as missing.
                    var position = new LatLng(Convert.ToDouble(item.ClockInLatitude, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(item.ClockInLongitude, System.Globalization.CultureInfo.InvariantCulture));
                    // The item starts active when it belongs to the employee chosen in the search
                    // bar, if there is one.
                    var clockInItem = new ClusterItem
                    {
                        IsClockIn = true,
                        IsActive = item.EmployeeNo == _selectedBarEmployee?.employee_no,
                        TimeStamp = item.StartTime,
                        Position = position,
                        EmployeeNo = item.EmployeeNo
                    };
                    latLngBoundsBuilder.Include(position);
                    clockInClusterList.Add(clockInItem);
                }

                // A missing clock-out adds one more to the count, so a timecard missing both
                // locations adds two.
                if (item.ClockOutFlag == null || item.ClockOutFlag == TimecardLocationFlag.Flagged || item.ClockOutFlag == TimecardLocationFlag.NoLocation)
                {
                    _noLocationCount++;
                    continue;
                }
                // Same inclusion rule as for clock-ins, applied to the clock-out's own
                // outside-radius flag.
                if (_reportFilter.ShowPinsInsideJobArea || (!_reportFilter.ShowPinsInsideJobArea && item.IsClockOutOutsideRadius))
                {
                    var position = new LatLng(Convert.ToDouble(item.ClockOutLatitude, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(item.ClockOutLongitude, System.Globalization.CultureInfo.InvariantCulture));
                    var clockOutItem = new ClusterItem
                    {
                        IsClockIn = false,
                        IsActive = item.EmployeeNo == _selectedBarEmployee?.employee_no,
                        TimeStamp = item.StopTime,
                        Position = position,
                        EmployeeNo = item.EmployeeNo
                    };
                    latLngBoundsBuilder.Include(position);
                    clockOutClusterList.Add(clockOutItem);
                }
            }

            try
            {
                // Every pin position was included, so this first camera move frames the job and
                // all pins with 100 px padding.
                _bounds = latLngBoundsBuilder.Build();
                _map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(_bounds, 100));
                _fullClusterList.AddRange(clockInClusterList);
                _fullClusterList.AddRange(clockOutClusterList);
                // Pins reach the cluster manager only here, once both lists are complete.
                _clusterManager.AddItems(_fullClusterList);
                // The count badge is hidden when nothing is missing or the filter does not ask to
                // show missing locations; its text is set either way.
                if (_noLocationCount == 0 || !_reportFilter.ShowPinsWithNoLocation)
                {
                    _noLocationCountText.Visibility = ViewStates.Gone;
                }
                _noLocationCountText.Text = _noLocationCount.ToString();
            }
            catch
            { }

        }

        /// <summary>
        /// Draws job area circle
        /// </summary>
        private void AddJobRadius()
        {
            // Circle centered on the job with the radius converted from feet (JobRadius 1000
            // becomes 304.8 m), the resource fill color and a 1 px outline.
            var circleOptions = new CircleOptions();
            circleOptions.InvokeCenter(_jobLocation);
            circleOptions.InvokeRadius((double)_job.jobLocation.JobRadius * _metersPerFoot);
            circleOptions.InvokeFillColor(ContextCompat.GetColor(global::Android.App.Application.Context, Resource.Color.fsiandroidlib_geotagging_map_job_radius_fill));
            circleOptions.InvokeStrokeWidth(1);
            _map.AddCircle(circleOptions);
        }

        /// <summary>
        /// Drops job location pin
        /// </summary>
        private void DropJobLocationPin()
        {
            // Added directly to the map and not through the cluster manager, so the job pin is
            // never merged into a cluster or handled as a report pin.
            var bitmap = VectorToBitmapUtil.BitmapDescriptorFromVector(Context, Resource.Drawable.fsiandroidlib_geotagging_map_pin_job_location);
            var markerOptions = new MarkerOptions().SetPosition(_jobLocation).SetIcon(bitmap);
            _map.AddMarker(markerOptions);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Only the two label texts are saved; the report data and selections stay in the
            // retained fields, and OnViewCreated reads these keys back.
            base.OnSaveInstanceState(outState);
            outState.PutString(SavedInstanceState.JobInfoText.ToString(), _jobInfoTextview.Text);
            outState.PutString(SavedInstanceState.ReportDateText.ToString(), _reportDateTextview.Text);
        }

        /// <summary>
        /// Called when map is ready to be used
        /// </summary>
        /// <param name="googleMap"></param>
        public void OnMapReady(GoogleMap googleMap)
        {
            // Stored first because the pin, radius and clustering methods below all draw on _map.
            _map = googleMap;
            string style_json;

            // The style JSON is read from an app asset whose file name comes from a string
            // resource.
            using (var reader = new StreamReader(global::Android.App.Application.Context.Assets.Open(GetString(Resource.String.geotagging_map_style_json))))
            {
                style_json = reader.ReadToEnd();
            }
            _map.SetMapStyle(new MapStyleOptions(style_json));
            // Without a job location neither the job pin nor, through the check in
            // SetupMapClustering, the report pins are drawn.
            if (_jobLocation != null)
            {
                DropJobLocationPin();
            }
            SetupMapClustering();
        }

        /// <summary>
        /// Called when pin is clicked on the map
        /// </summary>
        /// <param name="clusterItem"></param>
        /// <returns></returns>
        public bool OnClusterItemClick(Java.Lang.Object clusterItem)
        {
            // A tap on the pin that is already selected turns it off; a tap on any other pin
            // clears both kinds of selection and makes that pin the new one.
            if ((ClusterItem)clusterItem == _previouslySelectedClusterItem)
            {
                ClearSelectedPinEmployee();
                _previouslySelectedClusterItem = null;
            }
            else
            {
                ClearSeachBarSelectedEmployee();
                ResetPreviouslySelectedPin();
                var clusterPin = (ClusterItem)clusterItem;
                ActivatePin(clusterPin);
            }
            // Returning true marks the click as handled by this listener.
            return true;
        }

        /// <summary>
        /// Show employee info panel
        /// </summary>
        private void ActivateBarEmployee()
        {
            // A search bar selection shows the employee with the whole report range instead of the
            // time of one timecard.
            _employeeNameTextview.Text = _selectedBarEmployee.employee_full_description;
            _timecardInfoTextView.Text = _reportFilter.StartDate.ToShortDateString() + " - " + _reportFilter.EndDate.ToShortDateString();
            _markerInfoPane.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Sets the current pin icon to active, shows employee info panel depending on clock in or out pin
        /// </summary>
        /// <param name="clusterPin"></param>
        private void ActivatePin(ClusterItem clusterPin)
        {
            // The item keeps the active flag even when no marker exists for it.
            clusterPin.IsActive = true;
            // GetMarker can return null for an item drawn inside a cluster, so the icon is only
            // set when a marker exists.
            var marker = _customClusterRenderer.GetMarker(clusterPin);
            // Recorded so that a later tap or reset can find this pin.
            _previouslySelectedClusterItem = clusterPin;
            if (clusterPin.IsClockIn)
            {
                SetClockInInfoPanel(clusterPin);
                marker?.SetIcon(_clockInActiveIcon);
            }
            else
            {
                SetClockOutInfoPanel(clusterPin);
                marker?.SetIcon(_clockOutActiveIcon);
            }

            SetPinInfoVisibility();
        }

        /// <summary>
        /// Toggles clock out info visibility
        /// </summary>
        /// <param name="clusterPin"></param>
        private void SetClockOutInfoPanel(ClusterItem clusterPin)
        {
            // The timecard is found by employee number and stop time, the values this clock-out
            // pin was built from; the employee is found by number in the report employee list, and
            // the name stays empty if it is not there.
            _selectedTimecard = null;
            _selectedTimecard = _reportData.FirstOrDefault(x => x.EmployeeNo == clusterPin.EmployeeNo && x.StopTime == clusterPin.TimeStamp);
            _selectedPinEmployee = _reportEmployeeList.FirstOrDefault(x => x.employee_no == clusterPin.EmployeeNo);

            _employeeNameTextview.Text = _selectedPinEmployee?.employee_full_description;
            // Red marks a clock-out outside the job radius, black one inside it.
            if (_selectedTimecard.IsClockOutOutsideRadius)
            {
                _distanceText.SetTextColor(global::Android.Graphics.Color.Red);
            }
            else
            {
                _distanceText.SetTextColor(global::Android.Graphics.Color.Black);
            }
            _inOutTextView.SetText(Resource.String.geotagging_report_clockout_label);
            // Shows the clock-out's date and time, each in the current culture's short format.
            _timecardInfoTextView.Text = _selectedTimecard.StopTime.Value.ToShortDateString() + " - " + _selectedTimecard.StopTime.Value.ToShortTimeString();
            // Distance is shown in miles as the detail list shows it, with the raw ToString format of ClockOutDistanceFromJob.
            _distanceText.Text = GetString(Resource.String.miles_from_job, _selectedTimecard.ClockOutDistanceFromJob?.ToString() ?? "--");

        }

        /// <summary>
        /// Toggles clock in info visibility
        /// </summary>
        /// <param name="clusterPin"></param>
        private void SetClockInInfoPanel(ClusterItem clusterPin)
        {
            // Same as SetClockOutInfoPanel, but matched on StartTime and using the clock-in flag,
            // label and distance; a missing distance shows as "--".
            _selectedTimecard = null;
            _selectedTimecard = _reportData.FirstOrDefault(x => x.EmployeeNo == clusterPin.EmployeeNo && x.StartTime == clusterPin.TimeStamp);
            _selectedPinEmployee = _reportEmployeeList.FirstOrDefault(x => x.employee_no == clusterPin.EmployeeNo);

            _employeeNameTextview.Text = _selectedPinEmployee?.employee_full_description;
            if (_selectedTimecard.IsClockInOutsideRadius)
            {
                _distanceText.SetTextColor(global::Android.Graphics.Color.Red);
            }
            else
            {
                _distanceText.SetTextColor(global::Android.Graphics.Color.Black);
            }
            _inOutTextView.SetText(Resource.String.geotagging_report_clockin_label);
            _timecardInfoTextView.Text = _selectedTimecard.StartTime.Value.ToShortDateString() + " - " + _selectedTimecard.StartTime.Value.ToShortTimeString();
            _distanceText.Text = GetString(Resource.String.miles_from_job, _selectedTimecard.ClockInDistanceFromJob?.ToString() ?? "--");
        }

        /// <summary>
        /// Resets the current pin to its default non-active state
        /// </summary>
        private void ResetPreviouslySelectedPin()
        {
            // The null-conditional call gives null before any renderer exists, and only a pin that
            // has a drawn marker is changed.
            var previousMarker = _customClusterRenderer?.GetMarker(_previouslySelectedClusterItem);
            if (_previouslySelectedClusterItem != null && previousMarker != null)
            {
                // The active flag is cleared first, so the icon applied below is the normal
                // clock-in or clock-out icon.
                _previouslySelectedClusterItem.IsActive = false;
                if (_previouslySelectedClusterItem.IsClockIn)
                {
                    if (_previouslySelectedClusterItem.IsActive)
                    {
                        previousMarker.SetIcon(_clockInActiveIcon);
                    }
                    else
                    {
                        previousMarker.SetIcon(_clockInIcon);
                    }
                }
                else
                {
                    if (_previouslySelectedClusterItem.IsActive)
                    {
                        previousMarker.SetIcon(_clockOutActiveIcon);
                    }
                    else
                    {
                        previousMarker.SetIcon(_clockOutIcon);
                    }
                }
            }
        }
    }
}
