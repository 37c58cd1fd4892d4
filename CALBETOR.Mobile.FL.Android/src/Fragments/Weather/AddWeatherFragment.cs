/*
 * Shows a form for recording a weather entry against a job, either a new entry or an edit of an
 * existing record, and saves it through the weather service. On a fresh view the form is prefilled
 * from the user's saved defaults for the weather screen, and the options menu either saves the
 * visible filled fields as new defaults or deletes them. Picker dialogs and a list activity fill
 * the job, date, time and wind direction fields, and every text change re-checks whether the
 * current-weather button may be used. That button combines device location, the job's zip code and
 * the geolocation setting into one lookup and writes the result into the fields. _editWeather is
 * the shared state: while it is set, saving reuses that object and the save button shows the
 * update label, and ResetFormAsync clears it.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Weather;
using CALBETOR.Mobile.FL.Android.Services.Locations;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Services.Weather;
using CALBETOR.Mobile.FL.Android.Shared;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Weather;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Fragments.Weather
{
    using Weather = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather;

    public class AddWeatherFragment : BaseFragment
    {
        #region "Private Constants"

        /// <summary>
        /// Scope under which this form's user defaults are created and deleted, so saving or
        /// clearing defaults here touches only the weather screen's entries.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.Weather;

        #endregion

        #region "Private Enumerations"

        /// <summary>
        /// Its member name, through ToString, is the bundle key for the save button label, so the
        /// save or update caption survives view recreation.
        /// </summary>
        enum SavedInstanceState
        {
            SaveButtonText
        }

        /// <summary>
        /// Request codes passed to StartItemListActivity and matched again in OnActivityResult;
        /// their numeric values are 0, 1 and 2 in declaration order.
        /// </summary>
        enum RequestCode
        {
            JobField,
            Time,
            Direction
        }

        #endregion

        #region "Private Fields"

        /// <summary>
        /// Each form field keeps a displayed Text and a separate Value string; Value is what
        /// CreateWeatherFromFields and the defaults logic read.
        /// </summary>
        private FormFieldClickableEditText _jobFormField;
        private FormFieldClickableEditText _dateFormField;
        private FormFieldClickableEditText _timeFormField;
        private FormFieldClickableEditText _directionFormField;
        private FormFieldEditText _conditionsFormField;
        private FormFieldEditText _temperatureFormField;
        private FormFieldEditText _humidityFormField;
        private FormFieldEditText _windSpeedFormField;
        private FormFieldEditText _noteFormField;
        private Button _getCurrentWeatherAccessoryButton;
        private Button _saveWeatherButton;
        private Button _cancelWeatherButton;
        private View _options;

        [ServiceDependency]
        private IWeatherService _weatherService;
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;
        [ServiceDependency]
        private INetworkService _networkService;
        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;
        [ServiceDependency]
        private IPermissionService _permissionService;
        [ServiceDependency]
        private ILocationService _locationService;
        [ServiceDependency]
        private ISettingsService _settingsService;
        /// <summary>
        /// Record being edited, loaded by SetEditedWeatherAsync; null means the form creates a new
        /// entry. Because the fragment is retained, this survives configuration changes along with
        /// the label restored from the bundle.
        /// </summary>
        private Weather _editWeather;
        /// <summary>
        /// Key string read from resources once in OnCreate and passed to every current-weather
        /// lookup.
        /// </summary>
        private string _googleMapsKey;

        #endregion

        #region "Public Static Functions"

        /// <summary>
        /// RetainInstance keeps this same object across activity recreation, so state held in
        /// fields such as _editWeather is kept; Arguments starts as an empty bundle.
        /// </summary>
        public static AddWeatherFragment NewInstance()
        {
            return new AddWeatherFragment
            {
                RetainInstance = true,
                Arguments = new Bundle()
            };
        }

        #endregion

        #region "Public Events"
        /// <summary>
        /// Raised only from the Snackbar action shown after a successful save, and null-checked
        /// there because nothing gives it a default handler.
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;

        #endregion

        #region "Public Events

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check; it fires after
        /// each successful save while the view exists.
        /// </summary>
        public event EventHandler NotifySaveButtonClicked = (o, a) => { };

        #endregion

        #region "Public Fragment Lifecycle Functions"

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            /* Initialize Fields */
            _editWeather = null;
            // With RetainInstance set, Android does not call OnCreate again on a configuration
            // change, so this key read and the reset of _editWeather run once per fragment
            // instance.
            _googleMapsKey = Resources.GetString(Resource.String.GoogleApiKey);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The inflated layout is wrapped by CreateViewSwitcher, and that wrapper becomes the
            // fragment's View, which SetViews and the field helpers search.
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_add_weather, container, false));
        }

        /// <summary>
        /// async void because it overrides a lifecycle callback, so Android does not wait for the
        /// defaults load to finish.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            /* Setup View Controls */
            SetViews(View);

            // Only a fresh creation loads defaults; on restore, only the button label is taken
            // from the bundle and the defaults are not reapplied over the fields.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () => await this.ReloadUserDefaultsAsync());
            }
            else
            {
                // An empty string is the fallback if the key is missing.
                _saveWeatherButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
            }
        }
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Saves whichever label is showing, so an edit in progress keeps its update caption
            // after recreation.
            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), _saveWeatherButton.Text);
        }
        #endregion

        #region "Private Functions"

        private void SetViews(View view)
        {
            _jobFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.weatherJobFormField);
            _dateFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.WeatherDateFormField);
            _timeFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.WeatherTimeFormField);
            // The accessory button is created inside the time field and starts disabled;
            // UpdateCurrentButton enables it once a job is entered and the reading fields are
            // empty.
            _getCurrentWeatherAccessoryButton = _timeFormField.SetAccessoryView<Button>(Resource.Layout.form_item_field_accessory_button);
            _getCurrentWeatherAccessoryButton.Text = GetString(Resource.String.weatherGetCurrentButtonLabel);
            _getCurrentWeatherAccessoryButton.Enabled = false;

            _conditionsFormField = view.FindViewById<FormFieldEditText>(Resource.Id.WeatherConditionsFormField);
            _temperatureFormField = view.FindViewById<FormFieldEditText>(Resource.Id.WeatherTemperatureFormField);
            _humidityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.WeatherHumidityFormField);
            _windSpeedFormField = view.FindViewById<FormFieldEditText>(Resource.Id.WeatherWindSpeedFormField);
            _directionFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.WeatherDirectionFormField);
            _noteFormField = view.FindViewById<FormFieldEditText>(Resource.Id.WeatherNoteFormField);
            _saveWeatherButton = view.FindViewById<Button>(Resource.Id.weatherSaveButton);
            _cancelWeatherButton = view.FindViewById<Button>(Resource.Id.weatherCancelButton);
            _options = view.FindViewById(Resource.Id.weatherOptionsButtonView);

            // Temperature accepts a leading minus sign, while humidity and wind speed accept only
            // unsigned digits, matching the int.TryParse calls in CreateWeatherFromFields.
            _temperatureFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned;
            _humidityFormField.InputType = InputTypes.ClassNumber;
            _windSpeedFormField.InputType = InputTypes.ClassNumber;
            // Must run after every lookup above, because it subscribes to all of these views.
            InitEvents();
        }
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelled or failed selections leave the fields unchanged.
            if (resultCode != (int)global::Android.App.Result.Ok) return;

            switch (requestCode)
            {
                case (int)RequestCode.JobField:
                    // The picked item arrives as JSON of an ItemListViewModel under the
                    // SelectedItem extra key; for the job, the description is shown and the job
                    // number becomes the Value saved as JobNo. Null properties become empty
                    // strings.
                    var selectedJob = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _jobFormField.Text = selectedJob.FullDescription ?? "";
                    _jobFormField.Value = selectedJob.No ?? "";

                    break;
                case (int)RequestCode.Time:
                    var selectedTime = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _timeFormField.Text = selectedTime.FullDescription ?? "";
                    _timeFormField.Value = selectedTime.No ?? "";

                    break;
                case (int)RequestCode.Direction:
                    var selectedDirection = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _directionFormField.Text = selectedDirection.FullDescription ?? "";
                    // For direction, the description itself is both the displayed text and the
                    // stored value.
                    _directionFormField.Value = selectedDirection.FullDescription ?? "";

                    break;
            }
        }
        /// <summary>
        /// Every field's TextChanged goes to one handler, which copies the text into Value and
        /// re-checks the current-weather button.
        /// </summary>
        private void InitEvents()
        {
            _jobFormField.Click += OpenSelectJob;
            _jobFormField.TextChanged += FormFieldEditText_TextChanged;

            _dateFormField.Click += DateFormField_Click;
            _dateFormField.TextChanged += FormFieldEditText_TextChanged;

            _timeFormField.Click += WeatherTime_Click;
            _timeFormField.TextChanged += FormFieldEditText_TextChanged;

            _getCurrentWeatherAccessoryButton.Click += GetCurrentWeather_Click;

            _conditionsFormField.TextChanged += FormFieldEditText_TextChanged;
            // Conditions and note are plain text that wraps onto up to 100 lines instead of
            // scrolling sideways.
            _conditionsFormField.InputType = InputTypes.ClassText;
            _conditionsFormField.ScrollHorizontally = false;
            _conditionsFormField.MaxLines = 100;

            _temperatureFormField.TextChanged += FormFieldEditText_TextChanged;
            // The three numeric fields also get input filters that restrict what can be typed.
            _temperatureFormField.SetInputFilter(new TemperatureInputFilter());

            _humidityFormField.TextChanged += FormFieldEditText_TextChanged;
            _humidityFormField.SetInputFilter(new HumidityInputFilter());

            _windSpeedFormField.TextChanged += FormFieldEditText_TextChanged;
            _windSpeedFormField.SetInputFilter(new WindSpeedInputFilter());

            _directionFormField.Click += WindDirectionClick;
            _directionFormField.TextChanged += FormFieldEditText_TextChanged;

            _noteFormField.TextChanged += FormFieldEditText_TextChanged;
            _noteFormField.InputType = InputTypes.ClassText;
            _noteFormField.ScrollHorizontally = false;
            _noteFormField.MaxLines = 100;

            /* Action Button Events */
            _options.Click += Options_Click;
            _saveWeatherButton.Click += SaveButton_Click;
            _cancelWeatherButton.Click += Cancel_Click;
        }

        /// <summary>
        /// Keeps Value in step with the text that was typed or set, since saving and defaults read
        /// Value. The cast throws if a sender that is not a FormFieldEditText is subscribed.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            ((FormFieldEditText)sender).Value = e.Text.ToString();
            UpdateCurrentButton();
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // LoadAsync wraps the whole validate-and-save so it runs as one loading operation.
            await LoadAsync(async () => await ValidateAndSaveWeatherEntryAsync());
        }
        private async Task ValidateAndSaveWeatherEntryAsync()
        {
            // Validation covers the whole view through HasInvalidFields; a record is built and
            // saved only when it reports nothing invalid.
            if (!HasInvalidFields((ViewGroup)View))
            {
                // The service takes a list, so the single record is wrapped in one.
                var weather = new List<Weather>();
                weather.Add(CreateWeatherFromFields());
                if (weather != null && weather.Count > 0)
                {
                    if (await _weatherService.SaveWeatherAsync(weather, true))
                    {
                        // The await can finish after the view is gone. A Snackbar needs a view, so
                        // without one only a toast confirms the save and the form is not reset.
                        if (View != null)
                        {
                            // The Snackbar action raises OnReviewAndSubmitClick when tapped.
                            // Listeners are then notified, and the form is reset to a new entry
                            // prefilled with defaults.
                            Snackbar.Make(View, Resource.String.weatherSaveSuccessLabel, Snackbar.LengthLong).SetAction(Resource.String.reviewAndSubmitActionLabel, args => OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty)).Show();
                            NotifySaveButtonClicked(this, EventArgs.Empty);
                            await this.ResetFormAsync();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.weatherSaveSuccessLabel, ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        // Toasts use the application context, so they do not depend on the
                        // fragment still having an activity.
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.weatherSaveFailedLabel, ToastLength.Long).Show();
                    }
                }
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.addWeatherInvalidFieldsMessage, ToastLength.Long).Show();
            }
        }

        private Weather CreateWeatherFromFields()
        {
            // While editing, the loaded record is updated in place, so properties the form does
            // not show, such as its ID, go back to the service with it.
            var weather = _editWeather != null ? _editWeather : new Weather();
            weather.JobNo = _jobFormField.Value;
            // Dates are parsed with DateTime.TryParse under the current culture, the same culture
            // whose short date format the picker writes; unparsable or empty text stores null.
            weather.WeatherDate = DateTime.TryParse(_dateFormField.Value, out DateTime date) ? date : (DateTime?)null;
            // Only the hour, minute and second of the parsed time are kept, and they are placed
            // onto the year, month and day from date; for example, a time of "9:05 PM" gives
            // 21:05:00 on the entry's date.
            weather.WeatherTime = DateTime.TryParse(_timeFormField.Value, out DateTime time) ? new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second) : (DateTime?)null;
            weather.GeneralConditions = _conditionsFormField.Value;
            // Numeric readings parse as whole numbers: "-5" becomes -5, while "" or "12.5" become
            // null.
            weather.Temperature = int.TryParse(_temperatureFormField.Value, out int temperature) ? temperature : (int?)null;
            weather.Humidity = int.TryParse(_humidityFormField.Value, out int humidity) ? humidity : (int?)null;
            weather.WindSpeed = int.TryParse(_windSpeedFormField.Value, out int windSpeed) ? windSpeed : (int?)null;
            weather.WindDirection = _directionFormField.Value;
            weather.WeatherNote = _noteFormField.Value;

            return weather;
        }

        /// <summary>
        /// Defaults are applied as both the displayed Text and UserDefault. Value is not assigned
        /// directly here, unlike in SetEditedWeatherAsync.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            var weather = await _userDefaultsService.GetInitialWeatherWithUserDefaults();

            // With no defaults object, the fields are left as they are.
            if (weather != null)
            {
                _jobFormField.Text = weather.job_full_description;
                _jobFormField.UserDefault = weather.JobNo;

                _dateFormField.Text = weather.WeatherDate?.ToShortDateString();
                _dateFormField.UserDefault = weather.WeatherDate?.ToShortDateString();

                // Times use the "h:mm tt" pattern, so 21:05 shows as "9:05 PM"; a missing time
                // becomes "".
                _timeFormField.Text = weather.WeatherTime?.ToString("h:mm tt") ?? "";
                _timeFormField.UserDefault = weather.WeatherTime?.ToString("h:mm tt") ?? "";

                _conditionsFormField.Text = weather.GeneralConditions ?? "";
                _conditionsFormField.UserDefault = weather.GeneralConditions ?? "";

                // A null nullable int formats as an empty string, so absent readings show as blank
                // fields.
                _temperatureFormField.Text = weather.Temperature.ToString() ?? "";
                _temperatureFormField.UserDefault = weather.Temperature.ToString() ?? "";

                _humidityFormField.Text = weather.Humidity.ToString() ?? "";
                _humidityFormField.UserDefault = weather.Humidity.ToString() ?? "";

                _windSpeedFormField.Text = weather.WindSpeed.ToString() ?? "";
                _windSpeedFormField.UserDefault = weather.WindSpeed.ToString() ?? "";

                _directionFormField.Text = weather.WindDirection ?? "";
                _directionFormField.UserDefault = weather.WindDirection ?? "";

                _noteFormField.Text = weather.WeatherNote ?? "";
                _noteFormField.UserDefault = weather.WeatherNote ?? "";
            }
        }

        /// <summary>
        /// A new popup menu is built and anchored to the tapped options view on every click, and
        /// the handler is attached to that menu only.
        /// </summary>
        private void Options_Click(object sender, EventArgs e)
        {
            var v = (sender as View);
            var menu = new PopupMenu(this.Activity, v);
            menu.MenuInflater.Inflate(Resource.Menu.add_form_options_menu, menu.Menu);
            menu.MenuItemClick += OptionsPopupMenu_MenuItemClickAsync;
            menu.Show();
        }

        /// <summary>
        /// async void because it is an event handler; menu items other than the two default actions
        /// are ignored.
        /// </summary>
        private async void OptionsPopupMenu_MenuItemClickAsync(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.addWeatherOptionsClearDefaultsMenuItem:
                    await this.DeleteUserDefaultsAsync();

                    break;
                case Resource.Id.addWeatherOptionsSaveDefaultsMenuItem:
                    await this.SaveUserDefaultsAsync();

                    break;
            }
        }

        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var newUserDefaults = new List<UserDefault>();

                // LoopFields walks the form fields in the view. Hidden fields and empty values are
                // skipped, so only filled visible fields become defaults, each keyed by its
                // FieldTag under the weather scope.
                LoopFields((ViewGroup)View, (formField) =>
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value))
                    {
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, formField.Value));
                    }
                });

                // The list may be empty if nothing is filled in; it is still passed to the
                // service.
                var result = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);
                if (result)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.weatherSaveUserDefaultsSuccessLabel, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.weatherSaveUserDefaultsFailedLabel, ToastLength.Long).Show();
                }
            });
        }

        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                // Removes every default stored for the weather scope. The form itself is not
                // cleared or reloaded, so the current values stay until the next reset.
                var result = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);
                if (result)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.weatherDeleteUserDefaultsSuccessLabel, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.weatherDeleteUserDefaultsFailedLabel, ToastLength.Long).Show();
                }
            });
        }
        #region OnClickListeners
        /// <summary>
        /// Opens the job list; the pick returns through OnActivityResult with RequestCode.JobField.
        /// </summary>
        private void OpenSelectJob(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        private void DateFormField_Click(object sender, EventArgs e)
        {
            // The picker opens on the field's current Value. The chosen date is written as a short
            // date string to both Text and Value, the format CreateWeatherFromFields parses back.
            var datePickerFragment = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            datePickerFragment.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToShortDateString();
                _dateFormField.Value = args.ToShortDateString();
            };

            datePickerFragment.Show(this.ChildFragmentManager, DatePickerDialogFragment.TAG);
        }

        private void WeatherTime_Click(object sender, EventArgs e)
        {
            // Time follows the same pattern: the current Value seeds the picker, and the short
            // time string of the pick fills Text and Value.
            var timePicker = TimePickerFragment.NewInstance(_timeFormField.Value);
            timePicker.OnTimeSelected += (s, args) =>
            {
                _timeFormField.Text = args.ToShortTimeString();
                _timeFormField.Value = args.ToShortTimeString();
            };
            timePicker.Show(this.ChildFragmentManager, TimePickerFragment.TAG);
        }

        private void WindDirectionClick(object sender, EventArgs e)
        {
            // Opens the wind direction list; the pick comes back through OnActivityResult with
            // RequestCode.Direction.
            StartItemListActivity((int)RequestCode.Direction, MaintenanceItemType.WindDirection);
        }

        /// <summary>
        /// Public entry point for editing. The fields are cleared first, then the record is
        /// reloaded from the service by the given record's ID, so only ID is read from the
        /// argument. If nothing is found, _editWeather stays null, the form stays empty and the
        /// button keeps its label.
        /// </summary>
        public async Task SetEditedWeatherAsync(Weather weather)
        {
            ClearFields((ViewGroup)View);

            _editWeather = await _weatherService.GetWeatherByIdAsync(weather.ID);
            if (_editWeather != null)
            {
                _jobFormField.Text = _editWeather.job_full_description;
                _jobFormField.Value = _editWeather.JobNo;

                // Date and time are written only when present, so a missing one leaves its field
                // blank from the clear above.
                if (_editWeather.WeatherDate.HasValue)
                {
                    _dateFormField.Text = _editWeather.WeatherDate?.ToShortDateString();
                    _dateFormField.Value = _editWeather.WeatherDate?.ToShortDateString();
                }

                if (_editWeather.WeatherTime.HasValue)
                {
                    _timeFormField.Text = _editWeather.WeatherTime?.ToShortTimeString();
                    _timeFormField.Value = _editWeather.WeatherTime?.ToShortTimeString();
                }

                _conditionsFormField.Text = _editWeather.GeneralConditions;
                _conditionsFormField.Value = _editWeather.GeneralConditions;

                _temperatureFormField.Text = _editWeather.Temperature?.ToString();
                _temperatureFormField.Value = _editWeather.Temperature?.ToString();

                _humidityFormField.Text = _editWeather.Humidity?.ToString();
                _humidityFormField.Value = _editWeather.Humidity?.ToString();

                _windSpeedFormField.Text = _editWeather.WindSpeed?.ToString();
                _windSpeedFormField.Value = _editWeather.WindSpeed?.ToString();

                _directionFormField.Text = _editWeather.WindDirection;
                _directionFormField.Value = _editWeather.WindDirection;

                _noteFormField.Text = _editWeather.WeatherNote;
                _noteFormField.Value = _editWeather.WeatherNote;

                // The update label marks edit mode; ResetEditedWeather puts the save label back.
                _saveWeatherButton.SetText(Resource.String.updateWeatherSaveButtonLabel);
            }
        }

        /// <summary>
        /// Leaves edit mode, so the next save creates a new record.
        /// </summary>
        private void ResetEditedWeather()
        {
            _editWeather = null;
            _saveWeatherButton.SetText(Resource.String.weatherSaveButtonLabel);
        }

        private async void Cancel_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () => await ResetFormAsync());
        }

        /// <summary>
        /// The order matters: edit mode is dropped first, then the fields are cleared, then
        /// defaults are reloaded into the empty form. This gives the same state as a fresh view.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ResetEditedWeather();
            ClearFields((ViewGroup)View);
            await ReloadUserDefaultsAsync();
        }
        #endregion

        /// <summary>
        /// The button is enabled only when a job is entered and date, time, conditions,
        /// temperature, humidity, wind speed and direction are all blank; the note is ignored. For
        /// example, choosing a job on an empty form enables it, and typing "5" into temperature
        /// disables it again.
        /// </summary>
        private void UpdateCurrentButton() => _getCurrentWeatherAccessoryButton.Enabled = !string.IsNullOrWhiteSpace(_jobFormField.Text) &&
            string.IsNullOrWhiteSpace(_dateFormField.Text) &&
            string.IsNullOrWhiteSpace(_timeFormField.Text) &&
            string.IsNullOrWhiteSpace(_conditionsFormField.Text) &&
            string.IsNullOrWhiteSpace(_temperatureFormField.Text) &&
            string.IsNullOrWhiteSpace(_humidityFormField.Text) &&
            string.IsNullOrWhiteSpace(_windSpeedFormField.Text) &&
            string.IsNullOrWhiteSpace(_directionFormField.Text);

        /// <summary>
        /// Without a network connection, only a toast is shown and no lookup starts.
        /// </summary>
        private async void GetCurrentWeather_Click(object sender, EventArgs e)
        {
            if (_networkService.IsConnected())
            {
                await LoadAsync(async () =>
                {
                    // The lookup inputs are gathered in sequence: the location, which may prompt
                    // for permission, then the zip of the selected job, then the user's
                    // geolocation setting. Location or zip may be null.
                    var location = await this.GetLastKnownLocationIfPermittedAsync();
                    var jobZip = await this.GetZipFromJobAsync(_jobFormField?.Value);
                    var useGeolocationFirst = await this.GetGeoLocationSettingsAsync();
                    var currentWeather = await this.GetJobLocationWeather(location, useGeolocationFirst, jobZip);
                    // A null result from GetJobLocationWeather covers both a failed call and an
                    // empty response. It is reported as a connection failure and the fields are
                    // left untouched.
                    if (currentWeather == null)
                    {
                        Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.failedToConnectLabel), ToastLength.Short).Show();
                        return;
                    }

                    SetWeatherDataToView(currentWeather);
                });
            }
            else {

                Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.noNetworkConnectionLabel), ToastLength.Short).Show();

            }
        }

        private async Task<Weather> GetJobLocationWeather(global::Android.Locations.Location location, bool useGeolocationFirst, string jobZip = null)
        {
            var currentWeather = await _weatherService.GetCurrentWeatherWithLocation(_googleMapsKey, location, useGeolocationFirst, jobZip);
            // A result counts as no data when it is null or when both GeneralConditions and
            // Direction are null.
            if (currentWeather?.GeneralConditions == null && currentWeather?.Direction == null)
            {
                return null;
            }

            return currentWeather;
        }

        private async Task<global::Android.Locations.Location> GetLastKnownLocationIfPermittedAsync()
        {
            global::Android.Locations.Location location = null;
            // The || short-circuits, so permission is requested only when it is not already
            // granted; the request awaits the result forwarded in OnRequestPermissionsResult.
            if (await _permissionService.CheckPermissionStatusAsync(this, global::Android.Manifest.Permission.AccessFineLocation) == Enumerations.PermissionStatus.Granted ||
                await _permissionService.RequestPermissionAsync(this, global::Android.Manifest.Permission.AccessFineLocation, PermissionRequestCode.Location) == Enumerations.PermissionStatus.Granted)
            {
                location = await _locationService.GetLastKnownLocationAsync(Context);
            }
            else
            {
                // When permission is refused, a dialog pointing to permission settings is shown
                // and null is returned, so the lookup proceeds without a device location.
                Fragments.Common.PermissionSettingsDialogFragment.NewInstance(PermissionRequestCode.Location).Show(this.FragmentManager, GetString(Resource.String.locationPermissionTitle));
            }

            return location;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Forwarded so that the awaited RequestPermissionAsync call in
            // GetLastKnownLocationIfPermittedAsync can complete.
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void SetWeatherDataToView(Weather currentWeather)
        {
            // The date and time fields get the device's current time rather than a time from the
            // weather result. They use the same short date and "h:mm tt" formats as elsewhere.
            var dateTimeNow = DateTime.Now;
            _dateFormField.Text = dateTimeNow.ToShortDateString();
            _dateFormField.Value = dateTimeNow.ToShortDateString();

            _timeFormField.Text = dateTimeNow.ToString("h:mm tt");
            _timeFormField.Value = dateTimeNow.ToString("h:mm tt");

            _conditionsFormField.Text = Convert.ToString(currentWeather?.GeneralConditions);
            _conditionsFormField.Value = Convert.ToString(currentWeather?.GeneralConditions);

            // Convert.ToString of a null nullable int gives an empty string, so missing readings
            // clear their fields.
            _temperatureFormField.Text = Convert.ToString(currentWeather?.Temperature);
            _temperatureFormField.Value = Convert.ToString(currentWeather?.Temperature);

            _humidityFormField.Text = Convert.ToString(currentWeather?.Humidity);
            _humidityFormField.Value = Convert.ToString(currentWeather?.Humidity);

            _windSpeedFormField.Text = Convert.ToString(currentWeather?.WindSpeed);
            _windSpeedFormField.Value = Convert.ToString(currentWeather?.WindSpeed);

            _directionFormField.Text = Convert.ToString(currentWeather?.WindDirection);
            _directionFormField.Value = Convert.ToString(currentWeather?.WindDirection);
        }

        public async Task<string> GetZipFromJobAsync(string jobNo)
        {
            // An unknown job gives null, which leaves the lookup without a zip code.
            var jobDetails = await _maintenanceService.GetJobByNoAsync(jobNo, true);

            return jobDetails?.zip_code;
        }

        /// <summary>
        /// Builds selectable items from the wind_directions string array. Each call makes fresh
        /// GUID ids, so the ids differ between calls.
        /// </summary>
        public List<WindDirection> GetWindDirections()
        {
            var windDirections = new List<WindDirection>();
            var directionNames = new List<string>();

            directionNames = Resources.GetStringArray(Resource.Array.wind_directions)?.ToList();

            foreach (var item in directionNames)
            {
                windDirections.Add(new WindDirection
                {
                    Id = Guid.NewGuid().ToString(),
                    Description = item

                });
            }

            return windDirections;
        }

        public async Task<bool> GetGeoLocationSettingsAsync()
        {
            var settings = await _settingsService.GetUserSettingsAsync();

            // Returned as the useGeolocationFirst flag for the current-weather lookup.
            return settings.UseGeolocation;
        }
        #endregion
    }
}
