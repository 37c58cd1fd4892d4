/*
 * Collects a geotagging report filter (job, employees, start and end dates and two switches) and
 * opens the report screen with it. On first creation it loads role settings, jobs, employees and
 * saved user defaults in that order, then sets up the job-location controls; after a configuration
 * change the retained instance keeps its fields and only the location controls are refreshed.
 * Picks come back through OnActivityResult. A job number goes into SelectedJobNo,
 * SetJobFromJobNoAsync turns it into SelectedJob with its fetched location, and SetLocationState
 * then shows or hides the location button and the no-location text. The options popup saves or
 * deletes the user defaults for the Geotagging UI function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.Geotagging;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services;
using CALBETOR.Mobile.FL.Android.Services.Geotagging;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Geotagging
{
    /// <summary>
    /// Holds the current selection in public fields and in the form field views, and gives both to
    /// the report and set-location activities as JSON intent extras.
    /// </summary>
    public class GeotaggingCriteriaFragment : BaseFragment
    {
        /// <summary>
        /// Chooses which title and message pair ShowLocationSettingsFragment puts in its dialog.
        /// </summary>
        private enum LocationMode
        {
            Off,
            LowAccuracy
        }
        /// <summary>
        /// Cast to int and used as request codes for StartActivityForResult. The values run from 0
        /// in declaration order. OnActivityResult acts only on JobField, EmployeeField and
        /// JobLocation, and ignores any other code.
        /// </summary>
        public enum RequestCode
        {
            JobField,
            EmployeeField,
            StartDateField,
            EndDateField,
            JobLocation,
            LocationSettings
        }
        /// <summary>
        /// Key under which this screen's user defaults are created in SaveUserDefaultAsync and
        /// deleted in DeleteUserDefaultsAsync.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.Geotagging;

        // When it comes down to saving some of this stuff in the Activity.Intent, it's too costly for real time
        // databse cost thrashing.  So we're going to keep it in the fragment.
        public Jobs SelectedJob;
        /// <summary>
        /// Job number of the current pick, or null when no job is chosen. SetJobFromJobNoAsync
        /// resolves it into SelectedJob.
        /// </summary>
        public string SelectedJobNo;
        /// <summary>
        /// Employee numbers sent as EmployeeNos in the report filter. A new pick or a reload
        /// replaces the whole list.
        /// </summary>
        public List<string> SelectedEmployeeNoList;

        /// <summary>
        /// Set in OnCreate from the same resource strings that SaveUserDefaultAsync uses as tags
        /// for the two switch defaults.
        /// </summary>
        public string ShowInsideSwitchFieldTag;
        public string ShowNoLocationSwitchFieldTag;

        /// <summary>
        /// None of these service fields is assigned anywhere in this class; they are marked for
        /// ServiceDependency.
        /// </summary>
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;
        [ServiceDependency]
        private IGeotaggingService _geotaggingService;
        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;
        [ServiceDependency]
        private ISettingsService _companySettingsService;
        [ServiceDependency]
        private INetworkService _networkService;
        [ServiceDependency]
        private IPermissionService _permissionService;

        private FormFieldEditText _jobFormField;
        private FormFieldEditText _employeeFormField;
        private FormFieldEditText _startDateFormField;
        private FormFieldEditText _endDateFormField;
        private Button _setLocationButton;
        private Button _openReportButton;
        private Button _cancelReportButton;
        private TextView _noLocationTextView;
        private Switch _showJobsInAreaSwitch;
        private Switch _showJobsWithNoLocationSwitch;
        private TextView _optionsTextView;
        /// <summary>
        /// Job cache used by SetJobFromJobNoAsync. A job number not found here leaves SelectedJob
        /// null even when a number is selected.
        /// </summary>
        private List<Jobs> _allJobs;
        /// <summary>
        /// Read only by SetEmployeeTextField, to find the description of a single selected
        /// employee.
        /// </summary>
        private List<Employees> completeEmployeeList;
        /// <summary>
        /// Loaded only on the first-creation path of OnViewCreated. SetLocationState and
        /// OpenReportButton_Click read it without a null check.
        /// </summary>
        private RoleSetting _userRoleSettings;

        /// <summary>
        /// RetainInstance keeps this object and its fields through configuration changes.
        /// OnViewCreated relies on that when savedInstanceState is not null. The arguments bundle
        /// is empty.
        /// </summary>
        public static GeotaggingCriteriaFragment NewInstance()
        {
            GeotaggingCriteriaFragment fragment = new GeotaggingCriteriaFragment { RetainInstance = true };

            Bundle args = new Bundle();
            fragment.Arguments = args;

            return fragment;
        }

        /// <summary>
        /// Creates the lists here so later code can call Clear, ToArray or replace them without
        /// null checks.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            SelectedEmployeeNoList = new List<string>();
            completeEmployeeList = new List<Employees>();
            ShowInsideSwitchFieldTag = GetString(Resource.String.ShowJobsInsideArea);
            ShowNoLocationSwitchFieldTag = GetString(Resource.String.ShowJobsWithNoLocation);
            _allJobs = new List<Jobs>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.activity_geotagging_criteria, container, false));
        }

        /// <summary>
        /// The load order matters. ReloadUserDefaultsAsync can call JobLocationMangerAsync, which
        /// needs _allJobs to find the job and _userRoleSettings in SetLocationState.
        /// SetEmployeeTextField needs the employee list to name a single saved employee.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetView(view);

            // A null bundle marks the first creation, so data and defaults are loaded from the
            // services.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await GetUserRoleSettingAsync();
                    await GetAllJobsAsync();
                    await GetEmployeeListAsync();
                    await ReloadUserDefaultsAsync();

                    await SetLocationState();
                });
            }
            else
            {
                //Simulate reselecting the values for the filter after configuration change
                await LoadAsync(async () =>
                {
                    await SetLocationState();
                });
            }
        }

        private async Task GetEmployeeListAsync()
        {
            completeEmployeeList = await _maintenanceService.GetEmployeesAsync();
        }

        /// <summary>
        /// Only Result.Ok is handled. A cancelled picker leaves every selection as it was.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == (int) Result.Ok)
            {
                await LoadAsync(async () =>
                {
                    switch (requestCode)
                    {
                        case (int) RequestCode.JobField:
                            {
                                // The picked item arrives as JSON. Its No becomes both the field
                                // Value and SelectedJobNo, and JobLocationMangerAsync then
                                // resolves the job and fetches its location.
                                var selectedItem =
                                    JsonConvert.DeserializeObject<ItemListViewModel>(
                                        data.GetStringExtra(
                                            MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                                _jobFormField.Text = selectedItem.FullDescription;
                                _jobFormField.Value = selectedItem.No;
                                SelectedJobNo = selectedItem.No;

                                await JobLocationMangerAsync();
                                break;
                            }
                        case (int)RequestCode.EmployeeField:
                            {
                                // A missing or empty SelectedItems extra keeps the previous
                                // employee selection.
                                if (!string.IsNullOrEmpty(
                                    data.GetStringExtra(MultiSelectActivity.IntentExtra.SelectedItems.ToString())))
                                {
                                    var selectedItems =
                                        JsonConvert.DeserializeObject<List<ItemListViewModel>>(
                                            data.GetStringExtra(MultiSelectActivity.IntentExtra.SelectedItems
                                                .ToString()));

                                    // These Employees objects are used only to serialize their
                                    // numbers. For picks with numbers 10 and 20 the field Value
                                    // becomes ["10","20"], which EmployeeFormField_Click later
                                    // reads back to preselect them.
                                    var selectedList = new List<Employees>();
                                    foreach (var viewSelectedItem in selectedItems)
                                    {
                                        selectedList.Add(new Employees()
                                        {
                                            employee_full_description = viewSelectedItem.FullDescription,
                                            employee_no = viewSelectedItem.No,
                                            employee_id = viewSelectedItem.Id,
                                            IsSelected = true
                                        });
                                    }

                                    _employeeFormField.Value =
                                        JsonConvert.SerializeObject(selectedList.Select(x => x.employee_no));

                                    SelectedEmployeeNoList.Clear();
                                    // SetEmployeeTextField then shows a count, one name or
                                    // nothing, depending on how many were picked.
                                    SelectedEmployeeNoList = selectedItems.Select(x => x.No).ToList();
                                    SetEmployeeTextField(SelectedEmployeeNoList);
                                }

                                break;
                            }
                        case (int) RequestCode.JobLocation:
                        {
                            // The set-location activity returns the job number. Jobs are reloaded
                            // before JobLocationMangerAsync fetches the location again, so a newly
                            // saved location turns the button text to edit.
                            SelectedJobNo = data.GetStringExtra(GeotaggingSetJobLocationActivity.IntentExtra.SelectedJobNo.ToString());
                            await GetAllJobsAsync();
                            await JobLocationMangerAsync();
                            break;
                        }
                    }
                });
            }
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Runs on every OnViewCreated, so the handlers are attached to the newly inflated views.
        /// The form fields are made clickable because a click opens a picker instead of typing.
        /// </summary>
        private void SetView(View view)
        {
            _optionsTextView = view.FindViewById<TextView>(Resource.Id.geotaggingCriteria_optionsTextView);

            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.geotaggingCriteria_fieldJob);
            _startDateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.geotaggingCriteria_fieldStartDate);
            _endDateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.geotaggingCriteria_fieldEndDate);
            _employeeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.geotaggingCriteria_fieldEmployee);
            _setLocationButton = view.FindViewById<Button>(Resource.Id.geotaggingCriteria_setLocationButton);
            _openReportButton = view.FindViewById<Button>(Resource.Id.geotaggingCriteria_OpenReportButton);
            _showJobsInAreaSwitch = view.FindViewById<Switch>(Resource.Id.geotaggingCriteria_ShowJobsInAreaSwitch);
            _showJobsWithNoLocationSwitch = view.FindViewById<Switch>(Resource.Id.geotaggingCriteria_ShowJobsWithNoLocationSwitch);
            _cancelReportButton = view.FindViewById<Button>(Resource.Id.geotaggingCriteria_cancelButton);
            _noLocationTextView = view.FindViewById<TextView>(Resource.Id.geotaggingCriteria_noLocationTextView);

            _optionsTextView.Clickable = true;
            _jobFormField.Clickable = true;
            _startDateFormField.Clickable = true;
            _endDateFormField.Clickable = true;
            _employeeFormField.Clickable = true;

            _optionsTextView.Click += OptionsTextView_Click;
            _jobFormField.Click += JobFormField_Click;
            _jobFormField.OnClearClick += JobFormField_OnClearClickAsync;
            _startDateFormField.Click += StartDateFormField_Click;
            _endDateFormField.Click += EndDateFormField_Click;
            _employeeFormField.Click += EmployeeFormField_Click;
            _setLocationButton.Click += SetLocationButton_ClickAsync;
            _openReportButton.Click += OpenReportButton_Click;
            _cancelReportButton.Click += CancelReportButton_Click;

            // Initial text only. SetLocationState swaps it for the edit text once the selected job
            // has a location.
            _setLocationButton.SetText(Resource.String.geotaggingCriteria_setJobLocationButtonText);

            _showJobsInAreaSwitch = view.FindViewById<Switch>(Resource.Id.geotaggingCriteria_ShowJobsInAreaSwitch);
        }

        /// <summary>
        /// Applies each saved default only when it is present: the job when JobNo is not blank,
        /// each date when it is not DateTime.MinValue, and employees when there is at least one.
        /// The two switches are always set when a filter comes back.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            var defaultsGeoFilter = await _userDefaultsService.GetInitialGeolocationFilterWithUserDefaults();

            if (defaultsGeoFilter != null)
            {
                if (!string.IsNullOrWhiteSpace(defaultsGeoFilter.JobNo))
                {
                    _jobFormField.Text = defaultsGeoFilter.job_full_description;
                    _jobFormField.UserDefault = defaultsGeoFilter.JobNo;
                    SelectedJobNo = defaultsGeoFilter.JobNo;

                    // Resolves the default job and its location right away so the location
                    // controls match it.
                    await JobLocationMangerAsync();
                }

                if (defaultsGeoFilter.StartDate != DateTime.MinValue)
                {
                    _startDateFormField.Text = defaultsGeoFilter.StartDate.ToShortDateString();
                    _startDateFormField.UserDefault = defaultsGeoFilter.StartDate.ToShortDateString();
                }

                if (defaultsGeoFilter.EndDate != DateTime.MinValue)
                {
                    _endDateFormField.Text = defaultsGeoFilter.EndDate.ToShortDateString();
                    _endDateFormField.UserDefault = defaultsGeoFilter.EndDate.ToShortDateString();
                }

                // With EmployeeNos null, the ?. chain yields a null count and null > 0 is false,
                // so this block is skipped.
                if (defaultsGeoFilter.EmployeeNos?.ToList()?.Count > 0)
                {
                    SelectedEmployeeNoList = defaultsGeoFilter.EmployeeNos.ToList();
                    SetEmployeeTextField(SelectedEmployeeNoList);
                    _employeeFormField.UserDefault = JsonConvert.SerializeObject(SelectedEmployeeNoList);
                }

                _showJobsInAreaSwitch.Checked = defaultsGeoFilter.ShowPinsInsideJobArea;
                _showJobsWithNoLocationSwitch.Checked = defaultsGeoFilter.ShowPinsWithNoLocation;
            }
        }

        /// <summary>
        /// Replaces the cache with a fresh list from the maintenance service.
        /// </summary>
        private async Task GetAllJobsAsync()
        {
            _allJobs.Clear();
            _allJobs = await _maintenanceService.GetJobsAsync();
        }

        private async Task GetUserRoleSettingAsync()
        {
            _userRoleSettings = await _companySettingsService.GetRoleSettingsAsync();
        }

        /// <summary>
        /// Cancel resets the form to the saved defaults rather than to empty. It clears the fields
        /// and the job and employee picks, updates the location controls for no job, and then
        /// reapplies the defaults.
        /// </summary>
        private async void CancelReportButton_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                ClearFields((ViewGroup)View);
                ClearJobSelections();
                SelectedEmployeeNoList = new List<string>();
                await JobLocationMangerAsync();
                await ReloadUserDefaultsAsync();
            });
        }

        /// <summary>
        /// The popup is anchored to the tapped view. Its items are handled by
        /// OptionsPopupMenu_MenuItemClickAsync.
        /// </summary>
        private void OptionsTextView_Click(object sender, EventArgs e)
        {
            var button = sender as View;

            var popup = new PopupMenu(Activity, button);
            popup.MenuInflater.Inflate(Resource.Menu.popup_geotagging_criteria, popup.Menu);
            popup.MenuItemClick += OptionsPopupMenu_MenuItemClickAsync;
            popup.Show();
        }

        /// <summary>
        /// Reset deletes the saved defaults and Set saves the current form. Any other item id does
        /// nothing.
        /// </summary>
        private async void OptionsPopupMenu_MenuItemClickAsync(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.geotaggingCriteria_popup_menu_reset:
                    await DeleteUserDefaultsAsync();
                    break;
                case Resource.Id.geotaggingCriteria_popup_menu_set:
                    await LoadAsync(async () =>
                    {
                        await SaveUserDefaultAsync();
                    });
                    break;
            }
        }

        /// <summary>
        /// LoopFields visits the form fields under the root view. Each field with a non-empty Value
        /// is stored under its FieldTag. The switches are always stored, as lowercase "true" or
        /// "false", so a checked switch saves "true". A toast then reports whether the save worked.
        /// </summary>
        private async Task SaveUserDefaultAsync()
        {
            await LoadAsync(async () =>
            {
                var newUserDefaults = new List<UserDefault>();

                LoopFields((ViewGroup)View, (formField =>
                {
                    if (!string.IsNullOrEmpty(formField.Value))
                    {
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL,
                            formField.FieldTag, formField.Value));
                    }
                }));

                newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, GetString(Resource.String.ShowJobsInsideArea), _showJobsInAreaSwitch.Checked.ToString().ToLower()));
                newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, GetString(Resource.String.ShowJobsWithNoLocation), _showJobsWithNoLocationSwitch.Checked.ToString().ToLower()));

                var success = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);
                if (success)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_createdReportSettings, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_createdReportSettingsFailed, ToastLength.Long).Show();

                }
            });
        }

        /// <summary>
        /// Deletes every default stored for this UI function. The values already on screen stay as
        /// they are.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var success = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);
                if (success)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_deletedReportSettings, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_deletedReportSettingsFailed, ToastLength.Long).Show();

                }
            });
        }

        /// <summary>
        /// Checks run in order: network, field validation, then job location. The ?. makes "no job
        /// selected" follow the no-location path too. Its toast depends on whether the role may set
        /// job locations. Only then are the filter and the job sent to the report as JSON.
        /// </summary>
        private void OpenReportButton_Click(object sender, EventArgs e)
        {

            if (_networkService.IsConnected())
            {
                if (ValidateFields())
                {
                    if (SelectedJob?.jobLocation == null)
                    {
                        if (_userRoleSettings.IsSetJobLocationEnabled)
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_mustSetTheJobLocationInTheMapScreen, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_noJobLocationMessage, ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        var geotaggingReportIntent = new Intent(Context, typeof(GeotaggingReportActivity));
                        geotaggingReportIntent.PutExtra(GeotaggingReportActivity.IntentExtra.ReportFilter.ToString(), JsonConvert.SerializeObject(CreateReportFilters()));
                        geotaggingReportIntent.PutExtra(GeotaggingReportActivity.IntentExtra.SelectedJob.ToString(),
                            JsonConvert.SerializeObject(SelectedJob));

                        StartActivity(geotaggingReportIntent);
                    }
                }
            }
            else
            {
                Toast.MakeText(Context, Resource.String.toast_networkRequired, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Both buttons get resource texts. The positive button opens the system location settings
        /// with the LocationSettings request code. The dialog uses the child fragment manager.
        /// </summary>
        private void ShowLocationSettingsFragment(LocationMode locationMode)
        {
            string title = "";
            string message = "";
            switch (locationMode)
            {
                case LocationMode.Off:
                    title = Activity.Resources.GetString(Resource.String.applicationSetting_locationSettingTitleOff);
                    message = Activity.Resources.GetString(Resource.String.applicationSetting_locationSettingMessageOff);
                    break;
                case LocationMode.LowAccuracy:
                    title = Activity.Resources.GetString(Resource.String.applicationSetting_locationSettingTitleLowAccuracy);
                    message = Activity.Resources.GetString(Resource.String.applicationSetting_locationSettingMessageLowAccuracy);
                    break;
            }
            var fragment = GenericDialogFragment.NewInstance(title, message, Activity.Resources.GetString(Resource.String.openSettingsButton),
                Activity.Resources.GetString(Resource.String.okButton));
            fragment.OnPositiveButtonClick += ((object sender, EventArgs args) => {
                StartActivityForResult(new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings), (int)RequestCode.LocationSettings);
            });
            fragment.Show(ChildFragmentManager, GetString(Resource.String.dialogTag_generic));
        }

        /// <summary>
        /// Forwards permission results to the permission service as well as the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Shows the permission settings dialog for the location request code.
        /// </summary>
        private void CheckForLocationPermission()
        {
            var dialog = PermissionSettingsDialogFragment.NewInstance(
                PermissionRequestCode.Location);
            dialog.Show(FragmentManager, GetString(Resource.String.dialogTag_permissionsRequest));
        }

        /// <summary>
        /// Returns true only when HasInvalidFields finds no invalid field under the root view.
        /// </summary>
        private bool ValidateFields()
        {
            bool errorFound = HasInvalidFields((ViewGroup)View);

            if (!errorFound) return true;

            return false;
        }

        /// <summary>
        /// Start and end Value hold the short date strings written by the date pickers, and
        /// Convert.ToDateTime parses them back. A null Value becomes DateTime.MinValue. The
        /// employee numbers are copied into an array.
        /// </summary>
        private GeolocationFilter CreateReportFilters()
        {
            return new GeolocationFilter
            {
                JobNo = _jobFormField.Value,
                EmployeeNos = SelectedEmployeeNoList.ToArray(),
                StartDate = Convert.ToDateTime(_startDateFormField.Value),
                EndDate = Convert.ToDateTime(_endDateFormField.Value),
                ShowPinsInsideJobArea = _showJobsInAreaSwitch.Checked,
                ShowPinsWithNoLocation = _showJobsWithNoLocationSwitch.Checked
            };
        }

        /// <summary>
        /// Clearing the job field drops the selection. JobLocationMangerAsync then resets the
        /// location controls for no job.
        /// </summary>
        private async void JobFormField_OnClearClickAsync(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                ClearJobSelections();
                await JobLocationMangerAsync();
            });
        }

        private void ClearJobSelections()
        {
            SelectedJob = null;
            SelectedJobNo = null;
        }

        /// <summary>
        /// The order is required: SetLocationState reads SelectedJob and its jobLocation, which
        /// SetJobFromJobNoAsync has just set.
        /// </summary>
        private async Task JobLocationMangerAsync()
        {
            await SetJobFromJobNoAsync();
            await SetLocationState();
        }

        /// <summary>
        /// There are two cases. If the role may set locations, the button shows and reads edit when
        /// the selected job has a location, and set otherwise. If not, the button is hidden and the
        /// no-location text appears only when a job is selected and has no location.
        /// </summary>
        private async Task SetLocationState()
        {
            await LoadAsync(async () =>
            {
                if (_userRoleSettings.IsSetJobLocationEnabled)
                {
                    _setLocationButton.Visibility = ViewStates.Visible;
                    _noLocationTextView.Visibility = ViewStates.Gone;

                    // Since the logic for checking job location off of view vs data is getting confusing I think it's appropriate as a check here.
                    if (SelectedJob != null && SelectedJob.jobLocation != null)
                    {
                        _setLocationButton.Text = GetString(Resource.String.geotaggingCriteria_editJobLocationButtonText);
                    }
                    else
                    {
                        _setLocationButton.Text = GetString(Resource.String.geotaggingCriteria_setJobLocationButtonText);
                    }
                }
                else
                {
                    _setLocationButton.Visibility = ViewStates.Gone;

                    if (SelectedJob != null && SelectedJob.jobLocation == null)
                    {
                        _noLocationTextView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _noLocationTextView.Visibility = ViewStates.Gone;
                    }
                }
            });
        }

        /// <summary>
        /// More than one number shows a count, so three numbers give "3 Employees Selected".
        /// Exactly one shows that employee's description from completeEmployeeList, or null if it
        /// is not found. A null or empty list clears the text, because a null Count fails both
        /// checks.
        /// </summary>
        private void SetEmployeeTextField(List<string> employeeList)
        {
            if (employeeList?.Count > 1)
            {
                _employeeFormField.Text = $"{employeeList.Count} Employees Selected";

                return;
            }

            if (employeeList?.Count == 1)
            {
                _employeeFormField.Text = completeEmployeeList.FirstOrDefault(e => e.employee_no == employeeList[0])?.employee_full_description;

                return;
            }

            _employeeFormField.Text = null;
        }

        /// <summary>
        /// Opens the job item list. The pick returns through OnActivityResult under JobField.
        /// </summary>
        private void JobFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        /// <summary>
        /// The picker opens at the current Value. A chosen date is written as the same short date
        /// string to both Text and Value, and CreateReportFilters later parses Value.
        /// </summary>
        private void StartDateFormField_Click(object sender, EventArgs e)
        {
            var datePickerFragment = DatePickerDialogFragment.NewInstance(_startDateFormField.Value);

            datePickerFragment.OnDateSelected += (s, args) =>
            {
                _startDateFormField.Text = args.ToShortDateString();
                _startDateFormField.Value = args.ToShortDateString();
            };

            datePickerFragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        private void EndDateFormField_Click(object sender, EventArgs e)
        {
            var datePickerFragment = DatePickerDialogFragment.NewInstance(_endDateFormField.Value);

            datePickerFragment.OnDateSelected += (s, args) =>
            {
                _endDateFormField.Text = args.ToShortDateString();
                _endDateFormField.Value = args.ToShortDateString();
            };

            datePickerFragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        /// <summary>
        /// The field Value holds the employee numbers as a JSON string array. If it is null or not
        /// that format, the catch keeps the empty list and the multi-select opens with nothing
        /// preselected. Results return under EmployeeField.
        /// </summary>
        private void EmployeeFormField_Click(object sender, EventArgs e)
        {
            List<ItemListViewModel> preselectedItems = new List<ItemListViewModel>();

            var selectedEmployeeNos = new List<string>();

            try
            {
                selectedEmployeeNos = JsonConvert.DeserializeObject<List<string>>(_employeeFormField?.Value);
            }
            catch
            {
                // ignored
            }

            if (selectedEmployeeNos != null && selectedEmployeeNos.Any())
            {
                preselectedItems = selectedEmployeeNos.ToItemList();
            }

            StartMultiItemListActivity((int)RequestCode.EmployeeField, MaintenanceItemType.Employee, preselectedItems);
        }

        /// <summary>
        /// Requires a network connection, then location permission. If the check is not Granted it
        /// asks once, and a refusal shows the location settings dialog with the Off text. A job
        /// must show in the field before the set-location activity starts with the serialized
        /// SelectedJob. Its result comes back under JobLocation.
        /// </summary>
        private async void SetLocationButton_ClickAsync(object sender, EventArgs e)
        {
            if (_networkService.IsConnected())
            {
                var checkStatus = await _permissionService.CheckPermissionStatusAsync(this, global::Android.Manifest.Permission.AccessFineLocation);

                var hasPermission = checkStatus == PermissionStatus.Granted;

                if (hasPermission == false)
                {
                    var requestStatus = await _permissionService.RequestPermissionAsync(this, global::Android.Manifest.Permission.AccessFineLocation, PermissionRequestCode.Location);
                    hasPermission = requestStatus == PermissionStatus.Granted;
                }

                if (hasPermission == true)
                {
                    if (string.IsNullOrEmpty(_jobFormField.Text))
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_mustSelectAJob, ToastLength.Short).Show();
                    }
                    else
                    {
                        var setLocationIntent = new Intent(Context, typeof(GeotaggingSetJobLocationActivity));
                        setLocationIntent.PutExtra(GeotaggingSetJobLocationActivity.IntentExtra.SelectedJob.ToString(), JsonConvert.SerializeObject(SelectedJob));
                        StartActivityForResult(setLocationIntent, (int)RequestCode.JobLocation);
                    }
                }
                else
                {
                    ShowLocationSettingsFragment(LocationMode.Off);
                }
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_networkRequired, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Looks up the job in the cached list and attaches the location fetched for its number to
        /// that cached object. A number not in the list, or a null number, leaves SelectedJob null.
        /// </summary>
        private async Task SetJobFromJobNoAsync()
        {
            if (SelectedJobNo != null)
            {
                SelectedJob = _allJobs.FirstOrDefault(x => x.job_no == SelectedJobNo);

                if (SelectedJob != null)
                {
                    SelectedJob.jobLocation = await _geotaggingService.GetJobLocationByJobNoAsync(SelectedJob.job_no);
                }
            }
            else
            {
                SelectedJob = null;
            }
        }
    }
}
