/*
 * Collects one equipment usage record, or one record per selected member of an equipment group,
 * and saves them through the equipment service. On a fresh start it loads company settings, which
 * decide whether the phase field shows, and then the user's stored defaults into the fields. After
 * a configuration change it reads back only a few visibility states and the save button caption
 * from the bundle. Pickers for job, phase, cost code, unit type, equipment and group run as
 * separate activities, and OnActivityResult routes each JSON result to its field by RequestCode.
 * SetEditedEquipmentAsync puts the form into update mode by keeping the loaded record in
 * _editEquipment until ResetFormAsync runs.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.CloudEquipment;
using CALBETOR.Mobile.FL.Android.Services.EquipmentGroups;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Equipment;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Constants;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnitType = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.UnitType;

namespace CALBETOR.Mobile.FL.Android.Fragments.Equipment
{
    using Equipment = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment;

    public class AddEquipmentFragment : BaseFragment
    {
        /// <summary>
        /// Raised only when the user taps the review-and-submit action on the snackbar shown after
        /// a successful save; invoked with a null check because it may have no subscribers.
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;
        /// <summary>
        /// Starts with an empty handler so the save path can invoke it directly, with null sender
        /// and args, without checking for subscribers.
        /// </summary>
        public event EventHandler NotifySaveButtonClicked = (s, e) => { };

        #region View fields
        /// <summary>
        /// Each form field keeps a displayed Text and a separate Value; pickers put a description
        /// in Text and an item number, date string or JSON in Value, and the save and defaults
        /// paths read Value.
        /// </summary>
        private FormFieldClickableEditText _dateFormField;
        private FormFieldClickableEditText _equipmentFormField;
        private FormFieldClickableEditText _groupEquipmentFormField;
        private FormFieldClickableEditText _unitTypeFormField;
        private FormFieldClickableEditText _jobFormField;
        private FormFieldClickableEditText _costCodeFormField;
        private FormFieldClickableEditText _phaseFormField;
        private FormFieldEditText _unitsFormField;
        private FormFieldEditText _hoursFormField;
        private FormFieldEditText _timeInOutFormField;
        /// <summary>
        /// Position 0 shows the single equipment field and position 1 the equipment group field,
        /// see EquipmentTypeSpinner_ItemSelected.
        /// </summary>
        private Spinner _equipmentSpinner;
        private Button _saveEquipmentButton;
        private Button _cancelEquipmentButton;
        /// <summary>
        /// Accessory inside the hours field; clicking it switches the form to time-in/out mode. Its
        /// visibility is saved under the TimeInOutAccessoryButtonVisible key.
        /// </summary>
        private Button _hoursAccessoryButton;
        /// <summary>
        /// Accessory inside the time-in/out field; clicking it switches back to the hours field.
        /// </summary>
        private Button _timeInOutAccessoryButton;
        private View _options;
        /// <summary>
        /// Accessory inside the group field that opens member selection; kept hidden until a group
        /// value is set.
        /// </summary>
        private LinearLayout _editGroupAccessoryLayout;
        private TextView _editGroupSelectedMembersTextView;
        #endregion
        /// <summary>
        /// None of these services is assigned in this class; they carry ServiceDependency and are
        /// used from OnViewCreated onward.
        /// </summary>
        [ServiceDependency]
        private ISettingsService _companySettingsService;
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;
        [ServiceDependency]
        private IEquipmentGroupsService _equipmentGroupsService;
        [ServiceDependency]
        private IEquipmentService equipmentService;
        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;
        #region Fields
        /// <summary>
        /// Read from the equipment_types resource array in OnCreate; its order defines the spinner
        /// positions 0 and 1 that EquipmentTypeSpinner_ItemSelected switches on.
        /// </summary>
        private List<string> _equipmentTypesList;
        /// <summary>
        /// The time-in/out field holds start and stop in one JSON value, so SaveUserDefaultsAsync
        /// stores them as two separate defaults under these two tags.
        /// </summary>
        private string _timeInFormFieldTag;
        private string _timeOutFormFieldTag;
        /// <summary>
        /// Null means add mode. When set, CreateEquipmentFromFields writes the form values onto
        /// this same instance instead of a new Equipment.
        /// </summary>
        private Equipment _editEquipment;
        /// <summary>
        /// Loaded when the group field's value changes and replaced by the edited copy returned
        /// from SelectGroupMembersActivity; its selected members decide which records a group save
        /// creates.
        /// </summary>
        private CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group _equipmentGroup;
        /// <summary>
        /// Replaced by ReloadCompanySettingsAsync with whatever the service returns, which is
        /// null-checked there.
        /// </summary>
        private CompanySetting _companySetting = new CompanySetting();
        /// <summary>
        /// UI function under which every user default created here is stored.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.Equipment;

        #endregion

        #region RequestCode
        /// <summary>
        /// Cast to int for StartActivityForResult and StartItemListActivity and cast back in
        /// OnActivityResult, so each request is identified by its position in this enum.
        /// </summary>
        enum RequestCode
        {
            EquipmentField,
            GroupEquipment,
            JobField,
            PhaseField,
            CostCodeField,
            UnitTypeField,
            TimeInOutField,
            EditGroupMembers
        }
        #endregion

        #region SavedInstanceState
        /// <summary>
        /// Bundle keys, used by name through ToString when saving and restoring state.
        /// </summary>
        enum SavedInstanceState
        {
            EquipmentTypeSpinnerVisible,
            TimeInOutAccessoryButtonVisible,
            EditGroupAccessoryLayoutVisible,
            SaveButtonText
        }
        #endregion

        #region Constructors
        /// <summary>
        /// RetainInstance keeps the fragment object across configuration changes; the arguments
        /// bundle is empty.
        /// </summary>
        public static AddEquipmentFragment NewInstance()
        {
            var fragment = new AddEquipmentFragment { RetainInstance = true };

            var args = new Bundle();
            fragment.Arguments = args;

            return fragment;
        }

        #endregion
        #region Activity events
        /// <summary>
        /// Clears _editEquipment so each created fragment starts in add mode.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _equipmentTypesList = Resources.GetStringArray(Resource.Array.equipment_types)?.ToList();
            _timeInFormFieldTag = UserDefaultConstants.EQUIPMENT_TIMEIN_UIFIELDTAG;
            _timeOutFormFieldTag = UserDefaultConstants.EQUIPMENT_TIMEOUT_UIFIELDTAG;
            _editEquipment = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_equipment_add, container, false);

            return CreateViewSwitcher(view);
        }


        /// <summary>
        /// Lifecycle override, hence async void. Company settings are awaited before user defaults,
        /// so phase visibility is set before defaults fill the fields.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(View);

            // A fresh start loads from the services; the restore path only reads back the four
            // values OnSaveInstanceState wrote and reloads nothing.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadCompanySettingsAsync();
                    await ReloadUserDefaultsAsync();
                });
            }
            else
            {
                _equipmentSpinner.Visibility = (ViewStates) savedInstanceState.GetInt(
                    SavedInstanceState.EquipmentTypeSpinnerVisible.ToString());
                _hoursAccessoryButton.Visibility = (ViewStates) savedInstanceState.GetInt(
                    SavedInstanceState.TimeInOutAccessoryButtonVisible.ToString());
                _editGroupAccessoryLayout.Visibility = (ViewStates) savedInstanceState.GetInt(
                    SavedInstanceState.EditGroupAccessoryLayoutVisible.ToString());
                // Falls back to an empty caption if the key is absent.
                _saveEquipmentButton.Text =
                    savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
            }
        }

        /// <summary>
        /// Writes the same four keys OnViewCreated reads; the ViewStates enum values are stored as
        /// ints.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt(SavedInstanceState.EquipmentTypeSpinnerVisible.ToString(), (int) _equipmentSpinner.Visibility);
            outState.PutInt(SavedInstanceState.TimeInOutAccessoryButtonVisible.ToString(), (int)_hoursAccessoryButton.Visibility);
            outState.PutInt(SavedInstanceState.EditGroupAccessoryLayoutVisible.ToString(), (int)_editGroupAccessoryLayout.Visibility);
            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), _saveEquipmentButton.Text);
        }
        #endregion

        #region Init views
        /// <summary>
        /// Looks up every view, builds the spinner adapter from the list loaded in OnCreate and
        /// creates the accessory views, then calls InitEvents, so all handlers are attached once
        /// per view creation.
        /// </summary>
        private void SetViews(View view)
        {
            _dateFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.dateField);
            _jobFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.jobField);
            _equipmentFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.equipmentField);
            _groupEquipmentFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.groupEquipmentField);
            _costCodeFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.costCodeField);
            _unitTypeFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.unitTypeField);

            _equipmentSpinner = view.FindViewById<Spinner>(Resource.Id.equipmentTypeSpinner);
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _equipmentTypesList);
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            _equipmentSpinner.ItemSelected += EquipmentTypeSpinner_ItemSelected;
            _equipmentSpinner.Adapter = adapter;

            _phaseFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.phaseField);

            _saveEquipmentButton = view.FindViewById<Button>(Resource.Id.ok_button);
            _cancelEquipmentButton = view.FindViewById<Button>(Resource.Id.cancel_button);

            _unitsFormField = view.FindViewById<FormFieldEditText>(Resource.Id.unitField);
            // Decimal numeric keyboard; InitEvents also attaches DaysInputFilter to this field.
            _unitsFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

            _hoursFormField = view.FindViewById<FormFieldEditText>(Resource.Id.hoursField);
            _hoursFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

            _timeInOutFormField = view.FindViewById<FormFieldEditText>(Resource.Id.timeInOutField);
            // SetAccessoryView inflates the layout inside the form field and returns the new view
            // so its caption and click handler can be set here.
            _hoursAccessoryButton = _hoursFormField.SetAccessoryView<Button>(Resource.Layout.accessory_button);
            _hoursAccessoryButton.Text = "Select Time";
            _hoursAccessoryButton.Click += HoursAccessoryButton_Click;

            _timeInOutAccessoryButton = _timeInOutFormField.SetAccessoryView<Button>(Resource.Layout.accessory_button);
            _timeInOutAccessoryButton.Text = "Select Hours";
            _timeInOutAccessoryButton.Click += TimeInOutAccessoryButton_Click;

            _editGroupAccessoryLayout = _groupEquipmentFormField.SetAccessoryView<LinearLayout>(Resource.Layout.accessory_equipment_group_layout);
            _editGroupSelectedMembersTextView = _editGroupAccessoryLayout.FindViewById<TextView>(Resource.Id.editGroupMembersCountTextView);
            _editGroupAccessoryLayout.Click += EditGroupAccessoryLayout_Click;
            // Hidden at start; GroupFormField_OnValueChanged shows it once a group id is present.
            _editGroupAccessoryLayout.Visibility = ViewStates.Gone;

            _options = view.FindViewById(Resource.Id.optionsImageView);

            InitEvents();
        }
        #endregion

        #region Activity result
        /// <summary>
        /// Non-OK results, such as a cancelled picker, return before data is touched and leave
        /// every field as it was.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode != (int)Result.Ok)
            {
                return;
            }

            // Every picker returns JSON in a string extra. List pickers share ApplySelectedItem,
            // while the time and group-member results are handled on their own.
            switch ((RequestCode)requestCode)
            {
                case RequestCode.EquipmentField:
                    ApplySelectedItem(_equipmentFormField, data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    break;
                case RequestCode.GroupEquipment:
                    // The group picker uses its own extra key but returns the same
                    // ItemListViewModel shape as the list pickers.
                    ApplySelectedItem(_groupEquipmentFormField, data.GetStringExtra(GroupItemListActivity.IntentExtra.SelectedItem.ToString()));
                    break;
                case RequestCode.JobField:
                    ApplySelectedItem(_jobFormField, data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    break;
                case RequestCode.PhaseField:
                    ApplySelectedItem(_phaseFormField, data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    break;
                case RequestCode.CostCodeField:
                    ApplySelectedItem(_costCodeFormField, data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    break;
                case RequestCode.UnitTypeField:
                    ApplySelectedItem(_unitTypeFormField, data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    break;
                case RequestCode.TimeInOutField:
                    // The field shows a summary such as "8:00 AM - 4:30 PM (8.50 hrs)", while the
                    // raw JSON is kept in Value for saving and for reopening the picker with the
                    // same times.
                    var timeInOutJson = data.GetStringExtra(CALBETOR.Mobile.FL.Android.Activities.TimeCard.TimeCardHoursActivity.IntentExtra.SelectedTimeInOut.ToString());
                    var timeInOut = JsonConvert.DeserializeObject<TimeInOutViewModel>(timeInOutJson);
                    // StartTime and StopTime are read with .Value, so this branch expects the
                    // result to carry both times.
                    _timeInOutFormField.Text = timeInOut.StartTime.Value.ToShortTimeString() + " - " +
                                               timeInOut.StopTime.Value.ToShortTimeString() + " (" +
                                               timeInOut.Hours.ToString("F2") + " hrs)";
                    _timeInOutFormField.Value = timeInOutJson;
                    break;
                case RequestCode.EditGroupMembers:
                    // Replaces the whole group with the copy holding the user's member selection;
                    // nothing is saved until Save is tapped.
                    _equipmentGroup = JsonConvert.DeserializeObject<CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>(
                        data.GetStringExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString()));
                    UpdateSelectedGroupMembersCount();
                    break;
            }
        }

        /// <summary>
        /// The description goes to Text for display and the number to Value for saving; null parts
        /// become empty strings, so Value is never null here.
        /// </summary>
        private void ApplySelectedItem(FormFieldClickableEditText formField, string selectedItemJson)
        {
            var selectedItem = JsonConvert.DeserializeObject<ItemListViewModel>(selectedItemJson);
            formField.Text = selectedItem.FullDescription ?? "";
            formField.Value = selectedItem.No ?? "";
        }
        #endregion

        #region Events

        #region User Defaults
        /// <summary>
        /// Click handlers open pickers, and the value-changed handlers cascade job to phase to cost
        /// code, since each list depends on the one before.
        /// </summary>
        private void InitEvents()
        {
            _jobFormField.Click += OpenSelectJob;
            _jobFormField.OnClearClick += JobFormField_OnClearClick;
            _jobFormField.OnValueChanged += JobFormField_OnValueChanged;

            _equipmentFormField.Click += Equipment_Click;

            _groupEquipmentFormField.Click += GroupEquipment_Click;
            _groupEquipmentFormField.OnValueChanged += GroupFormField_OnValueChanged;
            _groupEquipmentFormField.OnClearClick += GroupFormField_OnClearClick;

            _costCodeFormField.Click += CostCode_Click;

            _unitTypeFormField.Click += Unittype_Click;
            _unitTypeFormField.OnValueChanged += UnitTypeFormField_OnValueChanged;

            // Both numeric fields copy typed text into Value, because CreateEquipmentFromFields
            // and SaveUserDefaultsAsync read Value, not Text.
            _hoursFormField.TextChanged += FormFieldEditText_TextChanged;

            _timeInOutFormField.Click += TimeInOutFormField_Click;

            _unitsFormField.TextChanged += FormFieldEditText_TextChanged;

            _unitsFormField.SetInputFilter(new DaysInputFilter());
            _hoursFormField.SetInputFilter(new HoursInputFilter());

            _options.Click += Options_Click;

            _phaseFormField.Click += TextViewPhase_Click;
            _phaseFormField.OnClearClick += PhaseFormField_OnClearClick;
            _phaseFormField.OnValueChanged += PhaseFormField_OnValueChanged;

            _saveEquipmentButton.Click += SaveButton_Click;
            _cancelEquipmentButton.Click += Cancel_Click;
            _dateFormField.Click += DateFormField_Click;
        }

        /// <summary>
        /// Unit types "H", "I" and "X" show the hours field and any other value shows the units
        /// field. For example "H" shows hours, while an unlisted value shows units and also clears
        /// any time-in/out value. The time-in/out field is hidden in both cases and is reached only
        /// through the hours accessory button.
        /// </summary>
        private void UnitTypeFormField_OnValueChanged(object sender, string e)
        {
            if (_unitTypeFormField.Value == "H" || _unitTypeFormField.Value == "I" || _unitTypeFormField.Value == "X")
            {
                _timeInOutFormField.IsVisible = false;
                _hoursFormField.IsVisible = true;
                _unitsFormField.IsVisible = false;
            }
            else
            {
                _timeInOutFormField.IsVisible = false;
                _unitsFormField.IsVisible = true;
                _hoursFormField.IsVisible = false;
                _timeInOutFormField.Clear();
            }
        }

        /// <summary>
        /// The cast relies on only FormFieldEditText instances subscribing; InitEvents attaches
        /// this handler to the units and hours fields only.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var formFieldEditText = (FormFieldEditText)sender;
            formFieldEditText.Value = e.Text.ToString();
        }

        /// <summary>
        /// Passes the current time-in/out JSON so the picker opens on the previous selection; an
        /// empty value opens it without one.
        /// </summary>
        private void TimeInOutFormField_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Context, typeof(CALBETOR.Mobile.FL.Android.Activities.TimeCard.TimeCardHoursActivity));

            if (!string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                intent.PutExtra(CALBETOR.Mobile.FL.Android.Activities.TimeCard.TimeCardHoursActivity.IntentExtra.TimeInOutViewModel.ToString(), _timeInOutFormField.Value);
            }

            StartActivityForResult(intent, (int)RequestCode.TimeInOutField);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Event handler, hence async void; the work runs inside LoadAsync like the other service
        /// calls.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ValidateAndSaveEquipmentEntry();
            });
        }

        /// <summary>
        /// Any invalid field aborts with a toast and saves nothing. Group mode builds one record
        /// per selected member and single mode builds one record for the chosen equipment. All
        /// records go to one SaveEquipmentAsync call, and any exception is reported with the
        /// save-failed toast.
        /// </summary>
        private async Task ValidateAndSaveEquipmentEntry()
        {
            try
            {
                if (HasInvalidFields((ViewGroup)View))
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.empty_required_fields_validation, ToastLength.Short).Show();
                    return;
                }

                List<Equipment> equipments = new List<Equipment>();

                // Group mode is decided by the group field's visibility, which the spinner
                // controls.
                if (_groupEquipmentFormField.IsVisible)
                {
                    foreach (var member in _equipmentGroup?.GroupMembers.Where(x => x.IsSelected))
                    {
                        // Every member gets the same job, date, cost code and quantity. For
                        // example, a group with 3 members, 2 of them selected, yields 2 records
                        // that differ only in equipment number.
                        equipments.Add(CreateEquipmentFromFields(member.MemberNo, _equipmentGroup?.GroupID));
                    }
                }
                else
                {
                    equipments.Add(CreateEquipmentFromFields(_equipmentFormField.Value));
                }

                // In group mode with no selected members the list is empty, so nothing is saved
                // and no message is shown.
                if (equipments != null && equipments.Count > 0)
                {
                    bool isSaveSuccess = await equipmentService.SaveEquipmentAsync(equipments, true);

                    if (isSaveSuccess)
                    {
                        // A null View means the fragment is no longer attached, so a toast
                        // replaces the snackbar and the form is not reset.
                        if (View != null)
                        {
                            Snackbar.Make(View, Resource.String.toast_equipment_save, Snackbar.LengthIndefinite)
                                .SetAction(Resource.String.review_and_submit,
                                    args => OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty))
                                .Show();
                            // The host is notified before the reset, and the reset also leaves
                            // edit mode and reloads the defaults.
                            NotifySaveButtonClicked(null, null);
                            await ResetFormAsync();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_equipment_save, ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_save_failed, ToastLength.Long)
                            .Show();
                    }
                }
            }
            catch (Exception)
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_save_failed, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Fills _editEquipment in edit mode or a new record otherwise. The quantity comes from
        /// whichever of the units, hours or time-in/out fields is visible: hours overrides units,
        /// and time-in/out gives Units from its hours and sets times only when both ends are
        /// clocked. For example, unit type "H" with hours "7.5" gives Units 7.5 and null TimeIn and
        /// TimeOut.
        /// </summary>
        private Equipment CreateEquipmentFromFields(string equipmentNo, string groupId = null)
        {
            Equipment equipment = _editEquipment ?? new Equipment();
            equipment.EquipmentNo = equipmentNo;
            equipment.JobNo = _jobFormField?.Value;

            // Parsed in the current culture; the text is written with ToShortDateString, so it
            // comes back in the same format.
            if (!string.IsNullOrEmpty(_dateFormField.Text))
            {
                equipment.EquipmentDate = DateTime.Parse(_dateFormField.Text);
            }

            equipment.CostCodeNo = _costCodeFormField?.Value;
            equipment.PhaseNo = _phaseFormField?.Value;
            equipment.UnitType = _unitTypeFormField?.Value;

            if (_unitsFormField.IsVisible && decimal.TryParse(_unitsFormField.Value, out decimal resultUnits))
            {
                equipment.Units = resultUnits;
                equipment.TimeIn = null;
                equipment.TimeIn = null;
            }

            if (_hoursFormField.IsVisible && decimal.TryParse(_hoursFormField.Value, out decimal resultHours))
            {
                equipment.Units = resultHours;
                equipment.TimeIn = null;
                equipment.TimeOut = null;
            }
            else if (_timeInOutFormField.IsVisible && !string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                // Value holds the JSON from the time picker or from SetEditedEquipmentAsync and
                // ReloadUserDefaultsAsync.
                var timeInOutViewModel = JsonConvert.DeserializeObject<TimeInOutViewModel>(_timeInOutFormField.Value);
                if (timeInOutViewModel != null)
                {
                    equipment.Units = timeInOutViewModel.Hours;
                    if (timeInOutViewModel.IsClockedInAndOut())
                    {
                        equipment.TimeIn = timeInOutViewModel.StartTime;
                        equipment.TimeOut = timeInOutViewModel.StopTime;
                    }
                }
            }
            else
            {
                equipment.TimeIn = null;
                equipment.TimeOut = null;
            }

            return equipment;
        }

        /// <summary>
        /// Clearing the job disables and clears the field that depends on it: phase when phases are
        /// enabled (visible), otherwise cost code directly.
        /// </summary>
        private void JobFormField_OnClearClick(object sender, EventArgs e)
        {
            if (_phaseFormField.IsVisible)
            {
                _phaseFormField.IsEnabled = false;
                _phaseFormField.Clear();
            }
            else
            {
                _costCodeFormField.IsEnabled = false;
                _costCodeFormField.Clear();
            }
        }

        /// <summary>
        /// A new job invalidates the earlier phase or cost code, so the dependent field is
        /// re-enabled and emptied for a fresh pick.
        /// </summary>
        private void JobFormField_OnValueChanged(object sender, string e)
        {
            if (_phaseFormField.IsVisible)
            {
                _phaseFormField.IsEnabled = true;
                _phaseFormField.Clear();
            }
            else
            {
                _costCodeFormField.IsEnabled = true;
                _costCodeFormField.Clear();
            }
        }

        /// <summary>
        /// The cost code list is filtered by phase (see CostCode_Click), so any phase change resets
        /// it.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        private void PhaseFormField_OnClearClick(object sender, EventArgs e)
        {
            _costCodeFormField.IsEnabled = false;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// Gets an Equipment prefilled from stored defaults. Each field's Text shows the
        /// description and UserDefault holds the number. A defaulted group is applied after a
        /// defaulted equipment, so if both exist the spinner ends on position 1.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            var equipment = await _userDefaultsService.GetInitialEquipmentWithUserDefaults();
            if (equipment != null)
            {

                if (!string.IsNullOrWhiteSpace(equipment.EquipmentNo))
                {
                    _equipmentFormField.Text = equipment.equipment_full_description;
                    _equipmentFormField.UserDefault = equipment.EquipmentNo;
                    // Selecting a spinner position drives field visibility through
                    // EquipmentTypeSpinner_ItemSelected.
                    _equipmentSpinner.SetSelection(0);
                }

                if (!string.IsNullOrWhiteSpace(equipment.EquipmentGroup?.GroupID))
                {
                    _groupEquipmentFormField.Text = equipment.EquipmentGroup?.GroupName;
                    _groupEquipmentFormField.UserDefault = equipment.EquipmentGroup?.GroupID;
                    _equipmentSpinner.SetSelection(1);
                }

                // Assigned even when the date is null, which leaves the date text empty.
                _dateFormField.Text = equipment.EquipmentDate?.ToShortDateString();
                _dateFormField.UserDefault = equipment.EquipmentDate?.ToShortDateString();

                // Phase and cost code are applied only with a defaulted job, because both lists
                // depend on the job.
                if (!string.IsNullOrWhiteSpace(equipment.JobNo))
                {
                    _jobFormField.Text = equipment.job_full_description;
                    _jobFormField.UserDefault = equipment.JobNo;

                    _phaseFormField.Text = equipment.phase_full_description;
                    _phaseFormField.UserDefault = equipment.PhaseNo;

                    _costCodeFormField.Text = equipment.cost_code_full_description;
                    _costCodeFormField.UserDefault = equipment.CostCodeNo;
                }

                if (!string.IsNullOrWhiteSpace(equipment.UnitType))
                {
                    // Stored defaults hold only the unit type number, so the description is looked
                    // up from maintenance data.
                    var unitType = await _maintenanceService.GetUnitTypeByNoAsync(equipment?.UnitType);
                    _unitTypeFormField.Text = unitType?.UnitTypeDescription;
                    _unitTypeFormField.UserDefault = unitType?.Value;
                }

                if(equipment.HasDefaultHours)
                {
                    _hoursFormField.Text = equipment.Hours.ToString();
                    _hoursFormField.UserDefault = equipment.Hours.ToString();
                }
                if (equipment.HasDefaultUnits)
                {
                    _unitsFormField.Text = equipment.Units.ToString();
                    _unitsFormField.UserDefault = equipment.Units.ToString();
                }

                // When both times are stored, the form opens in time-in/out mode, with the hours
                // taken from the stored default.
                if (equipment.TimeIn != null && equipment.TimeOut != null)
                {
                    TimeInOutViewModel timeInOutViewModel = new TimeInOutViewModel()
                    {
                        StartTime = equipment.TimeIn,
                        StopTime = equipment.TimeOut,
                        Hours = equipment.Hours
                    };
                    _timeInOutFormField.IsVisible = true;
                    _hoursFormField.IsVisible = false;
                    _timeInOutFormField.Text = timeInOutViewModel.StartTime.Value.ToShortTimeString() + " - " +
                                               timeInOutViewModel.StopTime.Value.ToShortTimeString() + " (" +
                                               timeInOutViewModel.Hours.ToString("F2") + " hrs)";
                    _timeInOutFormField.Value = JsonConvert.SerializeObject(timeInOutViewModel);
                }
            }
        }
        /// <summary>
        /// If the service returns null, phase visibility stays as the layout set it.
        /// </summary>
        private async Task ReloadCompanySettingsAsync()
        {
            _companySetting = await _companySettingsService.GetCompanySettingsAsync();
            if (_companySetting != null)
            {
                _phaseFormField.IsVisible = _companySetting.IsPhaseEnabled;
            }
        }

        /// <summary>
        /// The popup is anchored to the tapped options view, and each popup gets its own click
        /// handler.
        /// </summary>
        private void Options_Click(object sender, EventArgs e)
        {
            var view = sender as View;

            var popupMenu = new PopupMenu(Activity, view);
            popupMenu.MenuInflater.Inflate(Resource.Menu.fragment_user_defaults_popupmenu, popupMenu.Menu);
            popupMenu.MenuItemClick += OptionsPopupMenu_MenuItemClickAsync;
            popupMenu.Show();
        }

        /// <summary>
        /// Manage groups opens without expecting a result; the two defaults items run their async
        /// work inside LoadAsync.
        /// </summary>
        private async void OptionsPopupMenu_MenuItemClickAsync(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.menu_manage_group:
                    Intent intent = new Intent(Activity, typeof(ManageGroupsActivity));
                    intent.PutExtra(ManageGroupsActivity.IntentExtra.GroupType.ToString(), GroupType.Equipment.ToString());
                    StartActivity(intent);
                    break;
                case Resource.Id.menu_save_user_defaults:
                    await SaveUserDefaultsAsync();
                    break;
                case Resource.Id.menu_delete_user_defaults:
                    await DeleteUserDefaultsAsync();
                    break;
            }
        }

        /// <summary>
        /// Walks the view tree and creates a default for every visible field with a non-empty
        /// Value. The time-in/out field is split into a time-in and a time-out default, and only
        /// when both ends are clocked; otherwise it adds nothing. For example, visible job "J1" and
        /// hours "8" give two defaults.
        /// </summary>
        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                List<UserDefault> newUserDefaults = new List<UserDefault>();

                LoopFields((ViewGroup)View, (IFormField formField) =>
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value))
                    {
                        // Field tags are compared ignoring case.
                        if (formField.FieldTag.Equals(_timeInOutFormField.FieldTag, StringComparison.OrdinalIgnoreCase))
                        {
                            TimeInOutViewModel timeInOutViewModel = JsonConvert.DeserializeObject<TimeInOutViewModel>(_timeInOutFormField.Value);
                            if (timeInOutViewModel != null && timeInOutViewModel.IsClockedInAndOut())
                            {
                                newUserDefaults.Add(
                                    _userDefaultsService.CreateUserDefault(
                                        UI_FUNCTION_LOCAL,
                                        _timeInFormFieldTag,
                                        timeInOutViewModel.StartTime.Value.ToShortTimeString()
                                    )
                                );

                                newUserDefaults.Add(
                                    _userDefaultsService.CreateUserDefault(
                                        UI_FUNCTION_LOCAL,
                                        _timeOutFormFieldTag,
                                        timeInOutViewModel.StopTime.Value.ToShortTimeString()
                                    )
                                );
                            }
                        }
                        else
                        {
                            newUserDefaults.Add(
                                _userDefaultsService.CreateUserDefault(
                                    UI_FUNCTION_LOCAL,
                                    formField.FieldTag,
                                    formField.Value
                                )
                            );
                        }
                    }
                });

                var success = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                if (success)
                {
                    Toast.MakeText(Application.Context, Resource.String.user_defaults_save_success,
                        ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.user_defaults_save_error,
                        ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Removes every stored default for the equipment UI function; the fields already on screen
        /// are left as they are.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var success = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UIFunction.Equipment);
                if (success)
                {
                    Toast.MakeText(Application.Context, Resource.String.user_defaults_delete_success,
                        ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.user_defaults_delete_error,
                        ToastLength.Long).Show();
                }
            });
        }

        #endregion

        private void Unittype_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.UnitTypeField, MaintenanceItemType.UnitType);
        }

        private void CostCode_Click(object sender, EventArgs e)
        {
            // Cost codes are filtered by the selected job and, when phases are enabled, by the
            // selected phase; otherwise null is passed for the phase.
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value, _phaseFormField.IsVisible? _phaseFormField.Value : null);
        }

        private void TextViewPhase_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }

        /// <summary>
        /// The dialog opens on the current Value, and the chosen date is written to Text and Value
        /// as the same short date string that CreateEquipmentFromFields later parses.
        /// </summary>
        private void DateFormField_Click(object sender, EventArgs e)
        {
            var dialog = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            dialog.OnDateSelected += (object s, DateTime args) =>
            {
                _dateFormField.Text = args.ToShortDateString();
                _dateFormField.Value = args.ToShortDateString();
            };
            dialog.Show(ChildFragmentManager, DatePickerDialogFragment.TAG);
        }

        private void Equipment_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EquipmentField, MaintenanceItemType.Equipment);
        }

        private void GroupEquipment_Click(object sender, EventArgs e)
        {
            // Opens the group list for equipment groups; unlike the other pickers, it passes a
            // false flag.
            StartItemListActivity((int)RequestCode.GroupEquipment, GroupType.Equipment, false);
        }

        /// <summary>
        /// e is the new group id. The group is fetched even for an empty id, while the edit-members
        /// accessory is shown only for a non-empty id.
        /// </summary>
        private async void GroupFormField_OnValueChanged(object sender, string e)
        {
            await LoadAsync(async () =>
            {
                _equipmentGroup = await _equipmentGroupsService.GetEquipmentGroupByIDAsync(e);

                _editGroupAccessoryLayout.Visibility = string.IsNullOrEmpty(e)
                    ? ViewStates.Gone
                    : ViewStates.Visible;

                UpdateSelectedGroupMembersCount();
            });
        }

        /// <summary>
        /// Counts members with IsSelected, so 5 members with 3 selected shows "3 Selected"; with no
        /// group loaded the count formats as empty text.
        /// </summary>
        private void UpdateSelectedGroupMembersCount()
        {
            _editGroupSelectedMembersTextView.Text = string.Format("{0} Selected",_equipmentGroup?.GroupMembers.Count(x => x.IsSelected));
        }

        /// <summary>
        /// Dropping the loaded group means a later group save finds no members to create records
        /// for.
        /// </summary>
        private void GroupFormField_OnClearClick(object sender, EventArgs e)
        {
            _editGroupAccessoryLayout.Visibility = ViewStates.Gone;
            _equipmentGroup = null;
        }

        /// <summary>
        /// Returns to hours mode; the hidden time-in/out value is kept, but
        /// CreateEquipmentFromFields checks the visible hours field first.
        /// </summary>
        private void TimeInOutAccessoryButton_Click(object sender, EventArgs e)
        {
            _timeInOutFormField.IsVisible = false;
            _hoursFormField.IsVisible = true;
        }

        /// <summary>
        /// Switches to time-in/out mode by hiding both the units and the hours fields.
        /// </summary>
        private void HoursAccessoryButton_Click(object sender, EventArgs e)
        {
            _timeInOutFormField.IsVisible = true;
            _unitsFormField.IsVisible = false;
            _hoursFormField.IsVisible = false;
        }

        private void EditGroupAccessoryLayout_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Context, typeof(SelectGroupMembersActivity));
            intent.PutExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString(), JsonConvert.SerializeObject(_equipmentGroup));
            StartActivityForResult(intent, (int)RequestCode.EditGroupMembers);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Ignored while the spinner is hidden, and positions other than 0 and 1 change nothing.
        /// </summary>
        private void EquipmentTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (_equipmentSpinner.Visibility == ViewStates.Visible)
            {
                switch (e.Position)
                {
                    case 0:
                        _equipmentFormField.IsVisible = true;
                        _groupEquipmentFormField.IsVisible = false;
                        break;
                    case 1:
                        _equipmentFormField.IsVisible = false;
                        _groupEquipmentFormField.IsVisible = true;
                        break;
                }
            }
        }

        private void OpenSelectJob(object sender, EventArgs e)
        {
            StartItemListActivity((int) RequestCode.JobField, MaintenanceItemType.Job);
        }

        /// <summary>
        /// Clears the form and reloads the record by ID rather than using the object passed in. The
        /// quantity mode follows the stored data: time-in/out when both times exist, hours for unit
        /// types "H", "I" and "X", otherwise units. For example, times 8:00 and 16:30 give Hours
        /// 8.5, shown as "8.50 hrs". If no record is found, the form stays cleared in add mode.
        /// </summary>
        public async Task SetEditedEquipmentAsync(Equipment equipment)
        {
            ClearFields((ViewGroup)View);
            _editEquipment = await equipmentService.GetEquipmentByIdAsync(equipment.ID);

            if (_editEquipment != null)
            {
                // An edited record always opens in single equipment mode.
                _equipmentSpinner.SetSelection(0);
                _equipmentFormField.Text = _editEquipment.equipment_full_description;
                _equipmentFormField.Value = _editEquipment.EquipmentNo;

                _jobFormField.Text = _editEquipment.job_full_description;
                _jobFormField.Value = _editEquipment.JobNo;

                if (_editEquipment.EquipmentDate != null)
                {
                    _dateFormField.Text = _editEquipment.EquipmentDate.Value.ToShortDateString();
                    _dateFormField.Value = _editEquipment.EquipmentDate.Value.ToShortDateString();
                }
                
                _phaseFormField.Text = _editEquipment.phase_full_description;
                _phaseFormField.Value = _editEquipment.PhaseNo;

                _costCodeFormField.Text = _editEquipment.cost_code_full_description;
                _costCodeFormField.Value = _editEquipment.CostCodeNo;

                var unitTypes = await _maintenanceService.GetUnitTypesAsync();
                var unitTypeDescription =
                    unitTypes.FirstOrDefault(x => x.Value == _editEquipment.UnitType)?.UnitTypeDescription;

                _unitTypeFormField.Text = unitTypeDescription;
                _unitTypeFormField.Value = _editEquipment.UnitType;

                _unitsFormField.Text = _editEquipment.Units.ToString();
                _unitsFormField.Value = _editEquipment.Units.ToString();


                if (_editEquipment.TimeIn != null && _editEquipment.TimeOut != null)
                {
                    TimeInOutViewModel timeInOutViewModel = new TimeInOutViewModel()
                    {
                        StartTime = _editEquipment.TimeIn.Value,
                        StopTime = _editEquipment.TimeOut.Value,
                        Hours = (decimal)(_editEquipment.TimeOut.Value - _editEquipment.TimeIn.Value).TotalHours
                    };
                    _timeInOutFormField.Text = timeInOutViewModel.StartTime.Value.ToShortTimeString() + " - " +
                                               timeInOutViewModel.StopTime.Value.ToShortTimeString() + " (" +
                                               timeInOutViewModel.Hours.ToString("F2") + " hrs)";
                    _timeInOutFormField.Value = JsonConvert.SerializeObject(timeInOutViewModel);
                    _unitsFormField.IsVisible = false;
                    _hoursFormField.IsVisible = false;
                    _timeInOutFormField.IsVisible = true;
                }
                else if (_unitTypeFormField.Value == "H" || _unitTypeFormField.Value == "I" || _unitTypeFormField.Value == "X")
                {
                    _hoursFormField.Text = _editEquipment.Units.ToString();
                    _hoursFormField.Value = _editEquipment.Units.ToString();

                    _hoursFormField.IsVisible = true;
                    _timeInOutFormField.IsVisible = false;
                }
                else
                {
                    _unitsFormField.Text = _editEquipment.Units.ToString();
                    _unitsFormField.Value = _editEquipment.Units.ToString();

                    _unitsFormField.IsVisible = true;
                    _hoursFormField.IsVisible = false;
                    _timeInOutFormField.IsVisible = false;
                }


                // The caption marks update mode; it is saved in the instance state and reset by
                // ResetEditedEquipment.
                _saveEquipmentButton.SetText(Resource.String.update);
            }
        }

        /// <summary>
        /// Returns to add mode, so the next save creates a new record.
        /// </summary>
        private void ResetEditedEquipment()
        {
            _editEquipment = null;
            _saveEquipmentButton.SetText(Resource.String.save);
        }

        private async void Cancel_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ResetFormAsync();
            });
        }

        /// <summary>
        /// Leaves edit mode, clears every field, returns the spinner to single equipment and
        /// reloads the defaults, so the next entry starts from the user's saved values.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ResetEditedEquipment();
            ClearFields((ViewGroup)View);
            _equipmentSpinner.SetSelection(0);
            await ReloadUserDefaultsAsync();
        }
        #endregion
    }
}
