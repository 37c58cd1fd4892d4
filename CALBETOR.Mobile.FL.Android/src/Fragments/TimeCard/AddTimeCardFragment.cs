using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Text;
using Newtonsoft.Json;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.EmployeeGroups;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.Android.Views.Common;
using R = CALBETOR.Mobile.FL.Android.Resource;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// Raises OnSaveClick after a successful save and OnReviewAndSubmitClick when the snackbar
    /// action is tapped. Form state lives in the FormFieldEditText views, each of which carries a
    /// display Text and a separate key Value; saving, editing and user defaults all read or write
    /// Value rather than Text.
    /// </summary>
    public class AddTimeCardFragment : BaseFragment
    {
        #region Private Fields

        /// <summary>
        /// Shown only when the spinner is at position 1. Its Value is a group ID, which
        /// SaveButton_Click expands into one card per selected member of _employeeGroup.
        /// </summary>
        private FormFieldEditText _groupFormField;
        private FormFieldEditText _employeeFormField;
        private FormFieldEditText _jobFormField;
        private FormFieldEditText _costCodeFormField;
        private FormFieldEditText _phaseFormField;
        private FormFieldEditText _shiftFormField;
        private FormFieldEditText _equipmentFormField;
        private FormFieldEditText _tradeFormField;
        private FormFieldEditText _earnCodeFormField;
        private FormFieldEditText _dateFormField;
        private FormFieldEditText _quantityFormField;
        private FormFieldEditText _amountFormField;
        /// <summary>
        /// Hours and time in/out are alternative ways to give the same total. Most handlers show
        /// one and hide the other, and CreateTimeCardFromFields checks hours first.
        /// </summary>
        private FormFieldEditText _hoursFormField;
        /// <summary>
        /// Value holds a JSON-serialized TimeInOutViewModel, not plain text. Text is only a
        /// readable summary, so code that needs the times must deserialize Value.
        /// </summary>
        private FormFieldEditText _timeInOutFormField;
        private FormFieldEditText _descriptionFormField;
        /// <summary>
        /// The hours field's accessory switches the form to time in/out, and the time in/out
        /// field's accessory switches it back to hours. The time in/out accessory is hidden when
        /// the company requires time in/out.
        /// </summary>
        private Button _hoursAccessoryButton;
        private Button _timeInOutAccessoryButton;
        private TextView _timeCardOptionsTextView;
        private Spinner _timeCardTypeSpinner;
        private Button _saveButton;
        private Button _cancelButton;

        /// <summary>
        /// Sits under the group field and shows the selected member count. It is visible only while
        /// the group field holds a value, and tapping it opens member selection for _employeeGroup.
        /// </summary>
        private LinearLayout _editGroupAccessoryLayout;
        private TextView _editGroupSelectedMembersTextView;

        /// <summary>
        /// Entries for the type spinner, taken from the timecard_types string array. Position 0
        /// shows the employee field and position 1 shows the group field.
        /// </summary>
        private List<string> _timeCardTypes;

        /// <summary>
        /// User-default tags for saving time in/out. That field is stored as two separate defaults,
        /// time in and time out, instead of under its own FieldTag.
        /// </summary>
        private string _timeInFormFieldTag;
        private string _timeOutFormFieldTag;

        #endregion

        #region Injected

        /// <summary>
        /// Marked for injection by ServiceDependency, not set in a constructor. OnViewCreated
        /// already calls these services, so they must be assigned before it runs.
        /// </summary>
        [ServiceDependency]
        private ISettingsService _settingsService;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        [ServiceDependency]
        private IEmployeeGroupsService _employeeGroupsService;

        [ServiceDependency]
        private ITimeCardService _timeCardService;

        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;

        #endregion

        #region Events

        /// <summary>
        /// Raised only from the snackbar action shown after a successful save.
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;

        /// <summary>
        /// Raised after SaveTimeCardsAsync reports success, before the snackbar is shown or the
        /// form is reset.
        /// </summary>
        public event EventHandler OnSaveClick;
        #endregion

        #region Properties
        /// <summary>
        /// Null until ReloadCompanySettingsAsync returns a setting. The earn-code handlers then
        /// keep the current visibility of quantity, hours and time in/out instead of applying
        /// company rules.
        /// </summary>
        private CompanySetting _companySetting;

        /// <summary>
        /// The group loaded for the current group value. It is replaced wholesale by the result of
        /// member selection, and its IsSelected flags decide which members get a card on save.
        /// </summary>
        private Group _employeeGroup;

        /// <summary>
        /// Non-null while an existing card is being edited. CreateTimeCardFromFields then writes
        /// into this instance instead of creating a new one, and the employee auto-fill is skipped.
        /// </summary>
        private Timecard _editedTimeCard;

        // This is only being used for User Defaults atm.
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.SingleTimecard;
        #endregion

        #region Lifecycle

        public static AddTimeCardFragment NewInstance()
        {
            // RetainInstance keeps this fragment object across configuration changes. Fields such
            // as _companySetting and _employeeGroup therefore survive while the views are rebuilt;
            // the arguments bundle is empty.
            AddTimeCardFragment fragment = new AddTimeCardFragment { RetainInstance = true };

            Bundle bundle = new Bundle();
            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The null-conditional leaves the list null if the array lookup returns null. SetViews
            // hands this list to the spinner adapter, so OnCreate has to run before it.
            _timeCardTypes = Resources.GetStringArray(R.Array.timecard_types)?.ToList();
            _timeInFormFieldTag = CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Constants.UserDefaultConstants.TIMECARD_TIMEIN_UIFIELDTAG;
            _timeOutFormFieldTag = CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Constants.UserDefaultConstants.TIMECARD_TIMEOUT_UIFIELDTAG;
            // Every new creation starts in add mode; edit mode begins only through
            // SetEditedTimeCardAsync.
            _editedTimeCard = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(R.Layout.fragment_add_time_card, container, false);

            // CreateViewSwitcher wraps the inflated form, and that wrapper is what the framework
            // receives as the fragment's view.
            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Views are rebound and listeners attached on every view creation, including after a
            // restore, before any saved state is applied to them.
            SetViews(view);

            // Only a fresh creation loads settings and defaults. On a restore those loads are
            // skipped, and only the spinner, accessory visibility and save button text are read
            // back from the bundle.
            if (savedInstanceState == null)
            {
                // Company settings load first so visibility flags are in place before any values
                // are filled. User defaults then fill the values and may move the spinner to
                // group. The role filter runs last, so a self-entry-only filter forces the spinner
                // back to Employee and locks it.
                await LoadAsync(async () =>
                {
                    //Reload Setting and Defaults
                    await ReloadCompanySettingsAsync();
                    await ReloadUserDefaultsAsync();
                    await ReloadRoleFilterAsync();
                });
            }
            else
            {
                // If the key is missing the spinner comes back disabled, because the default
                // passed here is false.
                _timeCardTypeSpinner.Enabled = savedInstanceState.GetBoolean(SavedInstanceState.TimeCardTypeSpinnerEnabled.ToString(), false);
                // Visibility is stored as the integer ViewStates value and cast back. A missing
                // key reads as 0, which is ViewStates.Visible.
                _timeInOutAccessoryButton.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.TimeInOutAccessoryButtonVisible.ToString());
                _editGroupAccessoryLayout.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.EditGroupAccessoryLayoutVisible.ToString());

                _saveButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
                // Rebuilds the member count text for the new view from the retained
                // _employeeGroup.
                UpdateSelectedGroupMembersCount();
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Writes exactly the four values that the restore branch in OnViewCreated reads back.
            outState.PutBoolean(SavedInstanceState.TimeCardTypeSpinnerEnabled.ToString(), _timeCardTypeSpinner.Enabled);
            outState.PutInt(SavedInstanceState.TimeInOutAccessoryButtonVisible.ToString(), (int)_timeInOutAccessoryButton.Visibility);
            outState.PutInt(SavedInstanceState.EditGroupAccessoryLayoutVisible.ToString(), (int)_editGroupAccessoryLayout.Visibility);

            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), _saveButton.Text);
        }

        /// <summary>
        /// Member names become bundle keys through ToString, so renaming a member changes the key
        /// and breaks restoring state saved under the old name.
        /// </summary>
        private enum SavedInstanceState
        {
            TimeCardTypeSpinnerEnabled,
            TimeInOutAccessoryButtonVisible,
            EditGroupAccessoryLayoutVisible,

            SaveButtonText
        }

        /// <summary>
        /// Ordinal values are the request codes passed to StartActivityForResult and switched on in
        /// OnActivityResult. For example, JobField is 0 and EditGroupMembers is 10.
        /// </summary>
        private enum RequestCode
        {
            JobField,
            GroupField,
            EarnCodeField,
            EmployeeField,
            PhaseField,
            CostCodeField,
            ShiftField,
            TradeField,
            EquipmentField,
            TimeInOutField,
            EditGroupMembers
        }

        /// <summary>
        /// Only Result.Ok is handled, so a cancelled picker leaves its field unchanged. Each picker
        /// returns JSON in an intent extra; the field's Text becomes the description and its Value
        /// becomes the item number.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == (int)Result.Ok)
            {
                switch ((RequestCode)requestCode)
                {
                    case RequestCode.TimeInOutField:
                        // The hours screen's result is kept as raw JSON in Value and also rendered
                        // as readable text.
                        string selectedTimeInOut = data.GetStringExtra(TimeCardHoursActivity.IntentExtra.SelectedTimeInOut.ToString());

                        TimeInOutViewModel timeInOut = JsonConvert.DeserializeObject<TimeInOutViewModel>(selectedTimeInOut);
                        // Example: a start of 08:00, a stop of 16:30 and Hours of 8.5 display as
                        // "8:00 AM - 4:30 PM (8.50 hrs)" under an en-US culture. StartTime and
                        // StopTime must both have values, because .Value is read on each.
                        _timeInOutFormField.Text = $"{timeInOut.StartTime.Value.ToShortTimeString()} - {timeInOut.StopTime.Value.ToShortTimeString()} ({timeInOut.Hours.ToString("F2")} hrs)"; _timeInOutFormField.Value = selectedTimeInOut;
                        break;
                    case RequestCode.GroupField:
                        // The group picker uses GroupItemListActivity's extra key; all the other
                        // pickers use MaintenanceItemListActivity's.
                        ItemListViewModel groupItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(GroupItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _groupFormField.Text = groupItem.FullDescription; _groupFormField.Value = groupItem.No;
                        break;
                    case RequestCode.EquipmentField:
                        ItemListViewModel equipmentItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _equipmentFormField.Text = equipmentItem.FullDescription; _equipmentFormField.Value = equipmentItem.No;
                        break;
                    case RequestCode.TradeField:
                        ItemListViewModel tradeItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _tradeFormField.Text = tradeItem.FullDescription; _tradeFormField.Value = tradeItem.No;
                        break;
                    case RequestCode.ShiftField:
                        ItemListViewModel shiftItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _shiftFormField.Text = shiftItem.FullDescription; _shiftFormField.Value = shiftItem.No;
                        break;
                    case RequestCode.CostCodeField:
                        ItemListViewModel costCodeItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _costCodeFormField.Text = costCodeItem.FullDescription; _costCodeFormField.Value = costCodeItem.No;
                        break;
                    case RequestCode.PhaseField:
                        ItemListViewModel phaseItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _phaseFormField.Text = phaseItem.FullDescription; _phaseFormField.Value = phaseItem.No;
                        break;
                    case RequestCode.JobField:
                        ItemListViewModel jobItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _jobFormField.Text = jobItem.FullDescription; _jobFormField.Value = jobItem.No;
                        break;
                    case RequestCode.EmployeeField:
                        ItemListViewModel employeeItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _employeeFormField.Text = employeeItem.FullDescription; _employeeFormField.Value = employeeItem.No;
                        break;
                    case RequestCode.EarnCodeField:
                        ItemListViewModel earnCodeItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _earnCodeFormField.Text = earnCodeItem.FullDescription; _earnCodeFormField.Value = earnCodeItem.No;
                        break;
                    // The member-selection screen returns the whole group with updated IsSelected
                    // flags, and that group replaces _employeeGroup.
                    case RequestCode.EditGroupMembers:
                        string selectedGroup = data.GetStringExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString());
                        _employeeGroup = JsonConvert.DeserializeObject<Group>(selectedGroup);

                        UpdateSelectedGroupMembersCount();
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Setup

        /// <summary>
        /// Switches the form into edit mode. It clears every field, refetches the card by ID and,
        /// if the card is found, fills each field from it and relabels the save button. If the
        /// lookup returns null, the form stays cleared and _editedTimeCard stays null, so a later
        /// save creates a new card.
        /// </summary>
        public async Task SetEditedTimeCardAsync(Timecard timeCardModel)
        {
            ClearFields((ViewGroup)View);

            _editedTimeCard = await _timeCardService.GetTimeCardByIdAsync(timeCardModel.ID);

            if (_editedTimeCard != null)
            {
                _saveButton.SetText(R.String.label_update);

                // Editing always uses the single-employee type at position 0, because one edited
                // card belongs to one employee.
                _timeCardTypeSpinner.SetSelection(0);

                _employeeFormField.Text = _editedTimeCard.employee_full_description; _employeeFormField.Value = _editedTimeCard.EmployeeNo;
                _jobFormField.Text = _editedTimeCard.job_full_description; _jobFormField.Value = _editedTimeCard.JobNo;
                _phaseFormField.Text = _editedTimeCard.phase_full_description; _phaseFormField.Value = _editedTimeCard.PhaseNo;
                _costCodeFormField.Text = _editedTimeCard.cost_code_full_description; _costCodeFormField.Value = _editedTimeCard.CostCodeNo;
                _shiftFormField.Text = _editedTimeCard.shift_full_description; _shiftFormField.Value = _editedTimeCard.ShiftNo;
                _equipmentFormField.Text = _editedTimeCard.equipment_full_description; _equipmentFormField.Value = _editedTimeCard.EquipmentNo;
                _tradeFormField.Text = _editedTimeCard.trade_full_description; _tradeFormField.Value = _editedTimeCard.TradeNo;
                _earnCodeFormField.Text = _editedTimeCard.earn_code_full_description; _earnCodeFormField.Value = _editedTimeCard.EarnTypeNo;

                // The date's Text uses the long format for display and its Value the short format.
                // CreateTimeCardFromFields parses the short format back with DateTime.TryParse.
                if (_editedTimeCard.TimecardDate != null)
                {
                    _dateFormField.Text = _editedTimeCard.TimecardDate.Value.ToLongDateString();
                    _dateFormField.Value = _editedTimeCard.TimecardDate.Value.ToShortDateString();
                }

                if (_editedTimeCard.JCQuantity != null)
                {
                    _quantityFormField.Text = _editedTimeCard.JCQuantity.Value.ToString();
                    _quantityFormField.Value = _editedTimeCard.JCQuantity.Value.ToString();
                }

                // Amount is written even when it is zero, unlike quantity, which is filled only
                // when non-null.
                _amountFormField.Text = _editedTimeCard.Amount.ToString();
                _amountFormField.Value = _editedTimeCard.Amount.ToString();

                _descriptionFormField.Text = _editedTimeCard.TCDescription; _descriptionFormField.Value = _editedTimeCard.TCDescription;

                // A card with both a start and a stop rebuilds a TimeInOutViewModel, deriving
                // hours from the span. For example, 07:00 to 15:30 gives 8.5, displayed as 8.50
                // hrs, and hours is hidden in favour of time in/out.
                if (_editedTimeCard.StartTime != null && _editedTimeCard.StopTime != null)
                {
                    TimeInOutViewModel timeInOut = new TimeInOutViewModel
                    {
                        StartTime = _editedTimeCard.StartTime.Value,
                        StopTime = _editedTimeCard.StopTime.Value,
                        Hours = (decimal)(_editedTimeCard.StopTime.Value - _editedTimeCard.StartTime.Value).TotalHours
                    };

                    _timeInOutFormField.Text = $"{timeInOut.StartTime.Value.ToShortTimeString()} - {timeInOut.StopTime.Value.ToShortTimeString()} ({timeInOut.Hours.ToString("F2")} hrs)";
                    _timeInOutFormField.Value = JsonConvert.SerializeObject(timeInOut);

                    _hoursFormField.IsVisible = false;
                    _timeInOutFormField.IsVisible = true;
                }
                else
                {
                    // A card without both times shows its stored Hours in the hours field instead.
                    _hoursFormField.Text = _editedTimeCard.Hours.ToString();
                    _hoursFormField.Value = _editedTimeCard.Hours.ToString();

                    _hoursFormField.IsVisible = true;
                    _timeInOutFormField.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Leaves edit mode so the next save creates a new Timecard, and restores the Save label.
        /// </summary>
        private void ResetEditedTimeCard()
        {
            _editedTimeCard = null;

            _saveButton.SetText(R.String.label_save);
        }

        /// <summary>
        /// Binds every view, attaches the handlers, sets input types and filters, fills the spinner
        /// and builds the accessory views. The handlers and the restore code in OnViewCreated all
        /// assume these fields are already bound.
        /// </summary>
        private void SetViews(View view)
        {
            _groupFormField = view.FindViewById<FormFieldEditText>(R.Id.groupFormField);
            _employeeFormField = view.FindViewById<FormFieldEditText>(R.Id.employeeFormField);
            _jobFormField = view.FindViewById<FormFieldEditText>(R.Id.jobFormField);
            _costCodeFormField = view.FindViewById<FormFieldEditText>(R.Id.costCodeFormField);
            _phaseFormField = view.FindViewById<FormFieldEditText>(R.Id.phaseFormField);
            _shiftFormField = view.FindViewById<FormFieldEditText>(R.Id.shiftFormField);
            _equipmentFormField = view.FindViewById<FormFieldEditText>(R.Id.equipmentFormField);
            _tradeFormField = view.FindViewById<FormFieldEditText>(R.Id.tradeFormField);
            _earnCodeFormField = view.FindViewById<FormFieldEditText>(R.Id.earnCodeFormField);
            _dateFormField = view.FindViewById<FormFieldEditText>(R.Id.dateFormField);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(R.Id.descriptionFormField);
            _amountFormField = view.FindViewById<FormFieldEditText>(R.Id.amountFormField);
            _hoursFormField = view.FindViewById<FormFieldEditText>(R.Id.hoursFormField);
            _timeInOutFormField = view.FindViewById<FormFieldEditText>(R.Id.timeInOutFormField);
            _quantityFormField = view.FindViewById<FormFieldEditText>(R.Id.quantityFormField);
            _saveButton = view.FindViewById<Button>(R.Id.saveButton);
            _cancelButton = view.FindViewById<Button>(R.Id.cancelButton);
            _timeCardOptionsTextView = view.FindViewById<TextView>(R.Id.timecardOptionsTextView);
            _timeCardTypeSpinner = view.FindViewById<Spinner>(R.Id.timeCardTypeSpinner);

            //Assign click listeners
            _timeCardOptionsTextView.Click += TimeCardOptionsTextView_Click;
            _saveButton.Click += SaveButton_Click;
            _cancelButton.Click += CancelButton_Click;

            //Assign formfield listeners
            _groupFormField.Click += GroupFormField_Click;
            _groupFormField.OnValueChanged += GroupFormField_OnValueChanged;
            _groupFormField.OnClearClick += GroupFormField_OnClearClick;
            _employeeFormField.Click += EmployeeFormField_Click;
            _employeeFormField.OnValueChanged += EmployeeFormField_OnValueChanged;
            _jobFormField.Click += JobFormField_Click;
            _jobFormField.OnClearClick += JobFormField_OnClearClick;
            _jobFormField.OnValueChanged += JobFormField_OnValueChanged;
            _phaseFormField.Click += PhaseFormField_Click;
            _phaseFormField.OnClearClick += PhaseFormField_OnClearClick;
            _phaseFormField.OnValueChanged += PhaseFormField_OnValueChanged;
            _earnCodeFormField.Click += EarnCodeFormField_Click;
            _earnCodeFormField.OnValueChanged += EarnCodeFormField_OnValueChanged;
            _earnCodeFormField.OnClearClick += EarnCodeFormField_OnClearClick;
            _costCodeFormField.Click += CostCodeFormField_Click;
            _shiftFormField.Click += ShiftFormField_Click;
            _tradeFormField.Click += TradeFormField_Click;
            _equipmentFormField.Click += EquipmentFormField_Click;
            _dateFormField.Click += DateFormField_Click;
            _timeInOutFormField.Click += TimeInOutFormField_Click;
            
            // The four free-text fields copy typed text into Value on every change, because saving
            // and user defaults read Value rather than Text.
            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            _amountFormField.TextChanged += FormFieldEditText_TextChanged;
            _hoursFormField.TextChanged += FormFieldEditText_TextChanged;
            _quantityFormField.TextChanged += FormFieldEditText_TextChanged;

            //Assign input types
            _quantityFormField.InputType = (InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned);
            _hoursFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _amountFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            _descriptionFormField.ScrollHorizontally = false;
            // Description wraps onto up to 100 lines instead of scrolling sideways.
            _descriptionFormField.MaxLines = 100;

            //Assign input filters
            _quantityFormField.SetInputFilter(new QuantityInputFilter());
            _hoursFormField.SetInputFilter(new HoursInputFilter());
            _amountFormField.SetInputFilter(new AmountInputFilter());

            //Assign spinner adapter
            ArrayAdapter<string> timeCardTypesAdapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _timeCardTypes);
            timeCardTypesAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);

            // The selection handler is attached before the adapter is set, so it is already in
            // place when the spinner reports its initial selection.
            _timeCardTypeSpinner.ItemSelected += TimeCardTypeSpinner_ItemSelected;
            _timeCardTypeSpinner.Adapter = timeCardTypesAdapter;

            //Assign form field accessory buttons
            _hoursAccessoryButton = _hoursFormField.SetAccessoryView<Button>(R.Layout.view_button_accessory);
            _hoursAccessoryButton.Text = GetString(R.String.label_button_accessory_time_in_out);
            _hoursAccessoryButton.Click += HoursAccessoryButton_Click;

            _timeInOutAccessoryButton = _timeInOutFormField.SetAccessoryView<Button>(R.Layout.view_button_accessory);
            _timeInOutAccessoryButton.Text = GetString(R.String.label_button_accessory_hours);
            _timeInOutAccessoryButton.Click += TimeInOutAccessoryButton_Click;

            //Assign Edit Group Accessory here.
            _editGroupAccessoryLayout = _groupFormField.SetAccessoryView<LinearLayout>(R.Layout.view_editgroup_accessory);
            _editGroupSelectedMembersTextView = _editGroupAccessoryLayout.FindViewById<TextView>(R.Id.textViewMessage);
            _editGroupAccessoryLayout.Click += EditGroupAccessoryLayout_Click;
            // Starts hidden and is shown by GroupFormField_OnValueChanged once a group value is
            // set.
            _editGroupAccessoryLayout.Visibility = ViewStates.Gone;
        }

        #endregion

        #region Accessory view displayed beneath the group field. On tap, go to selected group add/edit member screen

        private void UpdateSelectedGroupMembersCount()
        {
            // Counts members whose IsSelected is true; for example, 3 selected out of 5 gives "3
            // Selected". With no group loaded, the null-conditional yields null and string.Format
            // renders it as empty, giving " Selected".
            _editGroupSelectedMembersTextView.Text = string.Format("{0} Selected", _employeeGroup?.GroupMembers.Count(x => x.IsSelected));
        }

        private void EditGroupAccessoryLayout_Click(object sender, EventArgs e)
        {
            // Passes the current group, with its selection flags, as JSON. The edited group comes
            // back in OnActivityResult under EditGroupMembers.
            Intent intent = new Intent(Context, typeof(SelectGroupMembersActivity));
            intent.PutExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString(), JsonConvert.SerializeObject(_employeeGroup));

            StartActivityForResult(intent, (int)RequestCode.EditGroupMembers);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        #endregion
        #region Time In/Time Out accessory button shown/hidden on tapping Time In/Time Out form field

        private void TimeInOutAccessoryButton_Click(object sender, EventArgs e)
        {
            // Only visibility changes here; the hidden field keeps its value, but
            // CreateTimeCardFromFields ignores hidden fields.
            _timeInOutFormField.IsVisible = false;
            _hoursFormField.IsVisible = true;
        }

        private void HoursAccessoryButton_Click(object sender, EventArgs e)
        {
            _timeInOutFormField.IsVisible = true;
            _hoursFormField.IsVisible = false;
        }

        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((FormFieldEditText)sender).Value = e.Text.ToString();
        }

        private void TimeInOutFormField_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Context, typeof(TimeCardHoursActivity));

            // When time in/out already holds JSON, it is passed along so the hours screen opens
            // with the current times; an empty field opens the screen without that extra.
            if (!string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                intent.PutExtra(TimeCardHoursActivity.IntentExtra.TimeInOutViewModel.ToString(), _timeInOutFormField.Value);
            }

            StartActivityForResult(intent, (int)RequestCode.TimeInOutField);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        #endregion

        #region Field value handling: selecting a value for a field should update other fields

        private void GroupFormField_Click(object sender, EventArgs e)
        {
            // Opens the list of employee-type groups.
            StartItemListActivity((int)RequestCode.GroupField, GroupType.Employees, false);
        }

        /// <summary>
        /// Loads the chosen group by ID and shows the member accessory only when the value is
        /// non-empty, then refreshes the count.
        /// </summary>
        private async void GroupFormField_OnValueChanged(object sender, string e)
        {
            await LoadAsync(async () =>
            {
                _employeeGroup = await _employeeGroupsService.GetEmployeeGroupByIDAsync(e);
                _editGroupAccessoryLayout.Visibility = String.IsNullOrEmpty(e) ? ViewStates.Gone : ViewStates.Visible;
                UpdateSelectedGroupMembersCount();
            });
        }

        /// <summary>
        /// Clearing the group drops the loaded group. A save in group mode then iterates no members
        /// and produces an empty list.
        /// </summary>
        private void GroupFormField_OnClearClick(object sender, EventArgs e)
        {
            _editGroupAccessoryLayout.Visibility = ViewStates.Gone;
            _employeeGroup = null;
        }

        /// <summary>
        /// Clearing the earn code clears and hides amount, hours and time in/out. Quantity follows
        /// the company ShowQuantity setting, or keeps its visibility when no setting is loaded.
        /// </summary>
        private void EarnCodeFormField_OnClearClick(object sender, EventArgs e)
        {
            _amountFormField.Clear();
            _hoursFormField.Clear();
            _timeInOutFormField.Clear();

            _amountFormField.IsVisible = false;
            _hoursFormField.IsVisible = false;
            _timeInOutFormField.IsVisible = false;

            _quantityFormField.IsVisible = _companySetting?.ShowQuantity ?? _quantityFormField.IsVisible;
        }

        /// <summary>
        /// Looks up the earn code and shows the fields that match its type. For an hours type with
        /// company settings loaded, a time in/out requirement shows only time in/out and hides its
        /// switch button; otherwise time in/out stays if it already has text, or else hours is
        /// shown. For an amount type, only amount is shown. A null earn code, or one of any other
        /// type, changes nothing.
        /// </summary>
        private async void EarnCodeFormField_OnValueChanged(object sender, string e)
        {
            await LoadAsync(async () =>
            {
                //Earn Code
                Domain.Library.Cas.EarnCodes earnCode = await _maintenanceService.GetEarnCodeByNoAsync(e, false, true);

                if (earnCode != null)
                {
                    if (_maintenanceService.IsEarnTypeHours(earnCode.earn_type_flag))
                    {
                        if (_companySetting != null)
                        {
                            if (_companySetting.IsTimeInOutReq)
                            {
                                _timeInOutFormField.IsVisible = true;
                                _hoursFormField.IsVisible = false;
                                _timeInOutAccessoryButton.Visibility = ViewStates.Gone;
                            }
                            else if (!string.IsNullOrEmpty(_timeInOutFormField.Text))
                            {
                                _hoursFormField.IsVisible = false;
                                _timeInOutFormField.IsVisible = true;
                            }
                            else
                            {
                                _hoursFormField.IsVisible = true;
                                _timeInOutFormField.IsVisible = false;
                            }
                        }

                        // Hours-type codes always hide amount, even without company settings,
                        // whereas the hours and time in/out choice above needs the settings.
                        _amountFormField.IsVisible = false;
                        // Without company settings, quantity keeps its current visibility.
                        _quantityFormField.IsVisible = _companySetting?.ShowQuantity ?? _quantityFormField.IsVisible;
                    }
                    else if (_maintenanceService.IsEarnTypeAmount(earnCode.earn_type_flag))
                    {
                        _amountFormField.IsVisible = true;

                        _hoursFormField.IsVisible = false;
                        _timeInOutFormField.IsVisible = false;

                        // Amount-type codes hide quantity regardless of the company ShowQuantity
                        // setting.
                        _quantityFormField.IsVisible = false;
                    }
                }
            });
        }

        private void EarnCodeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EarnCodeField, MaintenanceItemType.EarnCode);
        }

        private void EquipmentFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EquipmentField, MaintenanceItemType.Equipment);
        }

        private void TradeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.TradeField, MaintenanceItemType.Trade);
        }

        private void ShiftFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.ShiftField, MaintenanceItemType.Shift);
        }

        private void CostCodeFormField_Click(object sender, EventArgs e)
        {
            // Cost codes are filtered by the selected job, and by phase only while the phase field
            // is visible. This matches the cost code lookup in EmployeeFormField_OnValueChanged.
            StartItemListActivity(
                (int)RequestCode.CostCodeField,
                MaintenanceItemType.CostCode,
                jobNo: _jobFormField.Value,
                phaseNo: _phaseFormField.IsVisible ? _phaseFormField.Value : null
            );
        }

        private void PhaseFormField_Click(object sender, EventArgs e)
        {
            // Phases are filtered by the currently selected job.
            StartItemListActivity(
                (int)RequestCode.PhaseField,
                MaintenanceItemType.Phase,
                jobNo: _jobFormField.Value
            );
        }

        /// <summary>
        /// A new phase invalidates the chosen cost code, so cost code is enabled and emptied for a
        /// fresh pick.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// Without a phase, cost code is disabled and emptied until a phase is chosen again.
        /// </summary>
        private void PhaseFormField_OnClearClick(object sender, EventArgs e)
        {
            _costCodeFormField.IsEnabled = false;
            _costCodeFormField.Clear();
        }

        private void JobFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        /// <summary>
        /// A new job resets the next field down: phase when phases are shown, otherwise cost code,
        /// which depends directly on the job.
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
        /// Clearing the job disables and empties the dependent field chosen by the same
        /// phase-visibility rule as above.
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

        private async void EmployeeFormField_OnValueChanged(object sender, string e)
        {
            // Auto-fill runs only in add mode and only when the employee field does not report
            // IsUserDefault. Editing a card therefore never replaces its stored trade, shift or
            // other values.
            if (_editedTimeCard == null && !_employeeFormField.IsUserDefault())
            {
                await LoadAsync(async () =>
                {
                    // An unknown or empty employee number yields no employee, and nothing is
                    // auto-filled.
                    var employee = await _maintenanceService.GetEmployeeByNoAsync(e);
                    if (employee == null) return;

                    // Each lookup runs only for a visible field and writes only when both the
                    // description and the number are non-blank, so a missing record leaves that
                    // field as it was.
                    if (_tradeFormField.IsVisible)
                    {
                        Domain.Library.Cas.Trades trade = await _maintenanceService.GetTradeByNoAsync(employee.trade_no);

                        if (!string.IsNullOrWhiteSpace(trade?.trade_full_description))
                        {
                            if (!string.IsNullOrWhiteSpace(trade?.trade_no))
                            {
                                _tradeFormField.Text = trade.trade_full_description;
                                _tradeFormField.Value = trade.trade_no;
                            }
                        }
                    }

                    if (_shiftFormField.IsVisible)
                    {
                        Domain.Library.Cas.Shifts shift = await _maintenanceService.GetShiftByNoAsync(employee.default_shift);

                        if (!string.IsNullOrWhiteSpace(shift?.shift_full_description))
                        {
                            if (!string.IsNullOrWhiteSpace(shift?.shift_no))
                            {
                                _shiftFormField.Text = shift?.shift_full_description;
                                _shiftFormField.Value = shift?.shift_no;
                            }
                        }
                    }

                    if (_earnCodeFormField.IsVisible)
                    {
                        Domain.Library.Cas.EarnCodes earnCode = await _maintenanceService.GetEarnCodeByNoAsync(employee.earn_type_no, false, true);

                        if (!string.IsNullOrWhiteSpace(earnCode?.earn_code_full_description))
                        {
                            if (!string.IsNullOrWhiteSpace(earnCode?.earn_type_no))
                            {
                                _earnCodeFormField.Text = earnCode?.earn_code_full_description;
                                _earnCodeFormField.Value = earnCode?.earn_type_no;
                            }
                        }
                    }

                    if (_equipmentFormField.IsVisible)
                    {
                        Domain.Library.Cas.CasEquipment equipment = await _maintenanceService.GetEquipmentByNoAsync(employee.equipment_no);

                        if (!string.IsNullOrWhiteSpace(equipment?.equipment_full_description))
                        {
                            if (!string.IsNullOrWhiteSpace(equipment?.equipment_no))
                            {
                                _equipmentFormField.Text = equipment?.equipment_full_description;
                                _equipmentFormField.Value = equipment?.equipment_no;
                            }
                        }
                    }

                    // The cost code lookup is scoped to the current job, and to the phase only if
                    // phases are shown, the same scope CostCodeFormField_Click uses.
                    if (_costCodeFormField.IsVisible)
                    {
                        string jobNo = _jobFormField.Value;
                        string phaseNo = _phaseFormField.IsVisible ? _phaseFormField.Value : null;

                        Domain.Library.Cas.CostCodes costCode = await _maintenanceService.GetCostCodeByNoAsync(jobNo, phaseNo, employee.cost_code_no, true);

                        if (!string.IsNullOrWhiteSpace(costCode?.cost_code_full_description))
                        {
                            if (!string.IsNullOrWhiteSpace(costCode?.cost_code_no))
                            {
                                // The field is enabled and cleared before the new text and value
                                // are set, so no part of an earlier cost code remains.
                                _costCodeFormField.Enabled = true;
                                _costCodeFormField.Clear();

                                _costCodeFormField.Text = costCode?.cost_code_full_description;
                                _costCodeFormField.Value = costCode?.cost_code_no;
                            }
                        }
                    }
                });
            }
        }

        private void EmployeeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EmployeeField, MaintenanceItemType.Employee);
        }

        #endregion

        #region Settings: defaults, user defauls, role filters

        /// <summary>
        /// A self-entry-only role filter forces the spinner to Employee and disables it. A null
        /// filter, or any other filter, leaves the spinner as defaults left it.
        /// </summary>
        private async Task ReloadRoleFilterAsync()
        {
            RoleFilter roleFilter = await _settingsService.GetRoleFiltersAsync();

            if (roleFilter != null)
            {
                if (_settingsService.IsEmployeeFilterSelfEntryOnly(roleFilter))
                {
                    _timeCardTypeSpinner.SetSelection(0); // Select "Employee"
                    _timeCardTypeSpinner.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Copies the company's visibility and required flags onto the optional fields; a null
        /// setting leaves the layout's own values. Phase visibility also decides whether job
        /// changes reset phase or cost code, and whether cost code lookups include a phase.
        /// </summary>
        private async Task ReloadCompanySettingsAsync()
        {
            _companySetting = await _settingsService.GetCompanySettingsAsync();

            if (_companySetting != null)
            {
                //Settings that don't require custom logic
                _equipmentFormField.IsVisible = _companySetting.ShowEquipment;
                _shiftFormField.IsVisible = _companySetting.ShowShift;
                _tradeFormField.IsVisible = _companySetting.ShowTrade;
                _quantityFormField.IsVisible = _companySetting.ShowQuantity;
                _descriptionFormField.IsVisible = _companySetting.ShowDescription;

                _equipmentFormField.IsRequired = _companySetting.IsEquipmentReq;
                _shiftFormField.IsRequired = _companySetting.IsShiftReq;
                _tradeFormField.IsRequired = _companySetting.IsTradeReq;
                _quantityFormField.IsRequired = _companySetting.IsQuantityReq;
                _descriptionFormField.IsRequired = _companySetting.IsDescriptionReq;

                //Settings requiring custom logic
                _phaseFormField.IsVisible = _companySetting.IsPhaseEnabled;
            }
        }
        #region Helpers
        /// <summary>
        /// Fills a Timecard from the visible fields. Key fields that are hidden or empty become
        /// null, so a value left in a hidden field is not saved. In edit mode the edited instance
        /// itself is changed and returned.
        /// </summary>
        private Timecard CreateTimeCardFromFields(string employeeNo, string groupID = null)
        {
            // If we are currently editing a form thats fetch the instance in the DB
            Timecard timeCard = _editedTimeCard != null ? _editedTimeCard : new Timecard();

            timeCard.EmployeeNo = employeeNo;
            timeCard.GroupID = groupID;
            // The type is always plain Timecard whatever the spinner shows; group cards are marked
            // only by GroupID.
            timeCard.TimecardType = (int)TimecardType.Timecard;
            timeCard.CostCodeNo = _costCodeFormField.IsVisible && !string.IsNullOrEmpty(_costCodeFormField.Value) ? _costCodeFormField.Value : null;
            timeCard.EarnTypeNo = _earnCodeFormField.IsVisible && !string.IsNullOrEmpty(_earnCodeFormField.Value) ? _earnCodeFormField.Value : null;
            timeCard.EquipmentNo = _equipmentFormField.IsVisible && !string.IsNullOrEmpty(_equipmentFormField.Value) ? _equipmentFormField.Value : null;
            timeCard.JobNo = _jobFormField.IsVisible && !string.IsNullOrEmpty(_jobFormField.Value) ? _jobFormField.Value : null;
            timeCard.PhaseNo = _phaseFormField.IsVisible && !string.IsNullOrEmpty(_phaseFormField.Value) ? _phaseFormField.Value : null;
            timeCard.ShiftNo = _shiftFormField.IsVisible && !string.IsNullOrEmpty(_shiftFormField.Value) ? _shiftFormField.Value : null;
            timeCard.TCDescription = _descriptionFormField.IsVisible && !string.IsNullOrEmpty(_descriptionFormField.Value) ? _descriptionFormField.Value : null;
            timeCard.TradeNo = _tradeFormField.IsVisible && !string.IsNullOrEmpty(_tradeFormField.Value) ? _tradeFormField.Value : null;

            // Amount falls back to zero when hidden or not a decimal; for example, "12.5" gives
            // 12.5 and an empty value gives 0.
            if (_amountFormField.IsVisible && decimal.TryParse(_amountFormField.Value, out decimal amount))
            {
                timeCard.Amount = amount;
            }
            else
            {
                timeCard.Amount = decimal.Zero;
            }

            // Quantity is nullable, so hidden or unparseable input clears it instead of storing
            // zero.
            if (_quantityFormField.IsVisible && decimal.TryParse(_quantityFormField.Value, out decimal quantity))
            {
                timeCard.JCQuantity = quantity;
            }
            else
            {
                timeCard.JCQuantity = null;
            }

            // The date is set only when parsing succeeds. Otherwise an edited card keeps its
            // existing TimecardDate, and a new card keeps whatever a fresh Timecard starts with.
            if (DateTime.TryParse(_dateFormField.Value, out DateTime date))
            {
                timeCard.TimecardDate = date;
            }

            // Hours take priority when their field is visible and parses, and they clear start and
            // stop. Otherwise a visible time in/out JSON supplies hours, plus start and stop only
            // when IsClockedInAndOut is true. If neither applies, hours are set to 0 with no
            // times.
            if (_hoursFormField.IsVisible && decimal.TryParse(_hoursFormField.Value, out decimal hours))
            {
                timeCard.Hours = hours;
                timeCard.StartTime = null;
                timeCard.StopTime = null;
            }
            else if (_timeInOutFormField.IsVisible && !string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                TimeInOutViewModel timeInOut = JsonConvert.DeserializeObject<TimeInOutViewModel>(_timeInOutFormField.Value);

                if (timeInOut != null)
                {
                    timeCard.Hours = timeInOut.Hours;

                    if (timeInOut.IsClockedInAndOut())
                    {
                        timeCard.StartTime = timeInOut.StartTime;
                        timeCard.StopTime = timeInOut.StopTime;
                    }
                }
            }
            else
            {
                //if none of the file is visable set it to 0.00
                timeCard.Hours = 0;
                timeCard.StartTime = null;
                timeCard.StopTime = null;
            }

            return timeCard;
        }

        #endregion

        /// <summary>
        /// Discards the current input: leaves edit mode, clears the fields and reapplies user
        /// defaults.
        /// </summary>
        private async void CancelButton_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ResetFormAsync();
            });
        }

        private async void SaveButton_Click(object sender, EventArgs args)
        {
            // Only a form with no invalid fields is saved; otherwise a toast reports the missing
            // values.
            if (!HasInvalidFields((ViewGroup)View))
            {
                await LoadAsync(async () =>
                {
                    List<Timecard> timecards = new List<Timecard>();

                    // Group mode builds one card per selected member, while employee mode builds
                    // one card for the employee field's value.
                    if (_groupFormField.IsVisible)
                    {
                        // When the group field is visible, the card is built once per selected
                        // member of the loaded group, and each card carries the group's ID. If no
                        // group has been loaded, _employeeGroup is null, so the null-conditional
                        // yields null and no member is iterated. Selected members are only those whose
                        // IsSelected is true, so a group with none selected produces an empty list
                        // that is still passed to SaveTimeCardsAsync.
                        foreach (GroupMember groupMember in _employeeGroup?.GroupMembers.Where(x => x.IsSelected) ?? Enumerable.Empty<GroupMember>())
                        {
                            timecards.Add(CreateTimeCardFromFields(groupMember.MemberNo, _employeeGroup?.GroupID));
                        }
                    }
                    else
                    {
                        timecards.Add(CreateTimeCardFromFields(_employeeFormField.Value));
                    }

                    bool isSuccess = await _timeCardService.SaveTimeCardsAsync(timecards, true, false);

                    if (isSuccess)
                    {
                        OnSaveClick?.Invoke(this, EventArgs.Empty);

                        // View is null if the fragment's view was torn down while saving. In that
                        // case a toast replaces the snackbar and the form is not reset.
                        if (View != null)
                        {
                            Snackbar.Make(View, R.String.toast_timecards_saved_successfully,
                                    Snackbar.LengthLong)
                                .SetAction(R.String.label_review_and_submit,
                                    (view) =>
                                    {
                                        OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty);
                                    }
                                ).Show();

                            // The reset runs after the snackbar is shown, and the snackbar's
                            // action only raises an event, so clearing the fields does not affect
                            // it.
                            await ResetFormAsync();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, R.String.toast_timecards_saved_successfully, ToastLength.Long)?
                                .Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, R.String.toast_error_time_card_failed_to_save, ToastLength.Long)?.Show();
                    }
                });
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, R.String.required_label_missing_values, ToastLength.Long)?
                    .Show();
            }
        }

        private void DateFormField_Click(object sender, EventArgs e)
        {
            // The picker starts from the current short-date Value. A selection sets the long
            // display text and the short Value, the same pair written everywhere else.
            DatePickerDialogFragment datePickerFragment = DatePickerDialogFragment.NewInstance(_dateFormField.Value);

            datePickerFragment.OnDateSelected += (object s, DateTime args) =>
            {
                _dateFormField.Text = args.ToLongDateString();
                _dateFormField.Value = args.ToShortDateString();
            };

            datePickerFragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        private void TimeCardOptionsTextView_Click(object sender, EventArgs e)
        {
            // Shows a menu for saving the current values as user defaults or deleting them.
            PopupMenu popupMenu = new PopupMenu(Context, sender as View);

            popupMenu.MenuInflater.Inflate(R.Menu.menu_timecard_options, popupMenu.Menu);
            popupMenu.MenuItemClick += async (s, args) =>
            {
                switch (args.Item.ItemId)
                {
                    case R.Id.deleteDefaultsMenuItem:
                        await DeleteUserDefaultsAsync();
                        break;
                    case R.Id.saveDefaultsMenuItem:
                        await SaveUserDefaultsAsync();
                        break;
                }
            };

            popupMenu.Show();
        }

        private void TimeCardTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Acts only while the spinner is visible. Position 0 shows employee and hides group,
            // and position 1 does the reverse; the hidden field keeps its value but is not used on
            // save.
            if (_timeCardTypeSpinner.Visibility == ViewStates.Visible)
            {
                switch (e.Position)
                {
                    case 0:
                        _employeeFormField.IsVisible = true;
                        _groupFormField.IsVisible = false;
                        break;
                    case 1:
                        _employeeFormField.IsVisible = false;
                        _groupFormField.IsVisible = true;
                        break;
                }
            }
        }

        #endregion

        #region Reset form

        /// <summary>
        /// Edit mode is left first, then the fields are cleared, then defaults are reapplied, so
        /// the form ends in the same state as a new card.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ResetEditedTimeCard();
            ClearFields((ViewGroup)View);
            await ReloadUserDefaultsAsync();
        }

        #endregion

        #region User Defaults

        /// <summary>
        /// Fills fields from the saved default card through UserDefault rather than Value. Job,
        /// phase and cost code are filled together only when a default job exists, and hours and
        /// amount only when their flags say a default was saved. If both an employee and a group
        /// default exist, the group is applied last, so the spinner ends on group.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            Timecard savedDefaultTimecard = await _userDefaultsService.GetInitialSingleTimecardWithUserDefaults();
            
            if (savedDefaultTimecard != null)
            {
                _equipmentFormField.Text = savedDefaultTimecard.equipment_full_description; _equipmentFormField.UserDefault = savedDefaultTimecard.EquipmentNo;
                _tradeFormField.Text = savedDefaultTimecard.trade_full_description; _tradeFormField.UserDefault = savedDefaultTimecard.TradeNo;
                _shiftFormField.Text = savedDefaultTimecard.shift_full_description; _shiftFormField.UserDefault = savedDefaultTimecard.ShiftNo;
                if (!string.IsNullOrWhiteSpace(savedDefaultTimecard.JobNo))
                {
                    _jobFormField.Text = savedDefaultTimecard.job_full_description; _jobFormField.UserDefault = savedDefaultTimecard.JobNo;
                    _phaseFormField.Text = savedDefaultTimecard.phase_full_description; _phaseFormField.UserDefault = savedDefaultTimecard.PhaseNo;
                    _costCodeFormField.Text = savedDefaultTimecard.cost_code_full_description; _costCodeFormField.UserDefault = savedDefaultTimecard.CostCodeNo;
                }
                _earnCodeFormField.Text = savedDefaultTimecard.earn_code_full_description; _earnCodeFormField.UserDefault = savedDefaultTimecard.EarnTypeNo;

                _dateFormField.Text = savedDefaultTimecard.TimecardDate?.ToLongDateString();
                _dateFormField.UserDefault = savedDefaultTimecard.TimecardDate?.ToShortDateString();

                _quantityFormField.Text = savedDefaultTimecard.JCQuantity?.ToString();
                _quantityFormField.UserDefault = savedDefaultTimecard.JCQuantity?.ToString();

                if (savedDefaultTimecard.HasDefaultAmount)
                {
                    _amountFormField.Text = savedDefaultTimecard.Amount.ToString();
                    _amountFormField.UserDefault = savedDefaultTimecard.Amount.ToString();
                }

                _descriptionFormField.Text = savedDefaultTimecard.TCDescription; _descriptionFormField.UserDefault = savedDefaultTimecard.TCDescription;

                if (savedDefaultTimecard.HasDefaultHours)
                {
                    _hoursFormField.Text = savedDefaultTimecard.Hours.ToString();
                    _hoursFormField.UserDefault = savedDefaultTimecard.Hours.ToString();
                }

                // Time in/out reuses the saved Hours instead of recomputing it from the start and
                // stop times.
                if (savedDefaultTimecard.StartTime != null && savedDefaultTimecard.StopTime != null)
                {
                    // Create a TimeInOutViewModel from the saved defaults
                    TimeInOutViewModel timeInOut = new TimeInOutViewModel
                    {
                        StartTime = savedDefaultTimecard.StartTime,
                        StopTime = savedDefaultTimecard.StopTime,
                        Hours = savedDefaultTimecard.Hours
                    };

                    _timeInOutFormField.Text = $"{timeInOut.StartTime.Value.ToShortTimeString()} - {timeInOut.StopTime.Value.ToShortTimeString()} ({timeInOut.Hours.ToString("F2")} hrs)";
                    _timeInOutFormField.Value = JsonConvert.SerializeObject(timeInOut);
                }

                if (!string.IsNullOrWhiteSpace(savedDefaultTimecard.EmployeeNo))
                {
                    _employeeFormField.Text = savedDefaultTimecard?.employee_full_description; _employeeFormField.UserDefault = savedDefaultTimecard?.EmployeeNo;
                    _timeCardTypeSpinner.SetSelection(0);
                }

                if (!string.IsNullOrWhiteSpace(savedDefaultTimecard.GroupID))
                {
                    _groupFormField.Text = savedDefaultTimecard.TimecardGroup?.GroupName; _groupFormField.UserDefault = savedDefaultTimecard.TimecardGroup?.GroupID;
                    _timeCardTypeSpinner.SetSelection(1);
                }
            }
        }

        /// <summary>
        /// Walks every form field and stores a default for each visible field with a non-empty
        /// Value, keyed by its FieldTag under this screen's UI function. Time in/out is split into
        /// time-in and time-out defaults that hold short time strings, and is skipped unless both
        /// times are set.
        /// </summary>
        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                List<UserDefault> newUserDefaults = new List<UserDefault>();

                LoopFields((ViewGroup)View, formField =>
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value))
                    {
                        if (formField.FieldTag.Equals(_timeInOutFormField.FieldTag, StringComparison.OrdinalIgnoreCase))
                        {
                            TimeInOutViewModel timeInOut = JsonConvert.DeserializeObject<TimeInOutViewModel>(_timeInOutFormField.Value);

                            if (timeInOut != null && timeInOut.IsClockedInAndOut())
                            {
                                newUserDefaults.Add(_userDefaultsService.CreateUserDefault(
                                    UI_FUNCTION_LOCAL,
                                    _timeInFormFieldTag,
                                    timeInOut.StartTime.Value.ToShortTimeString())
                                );

                                newUserDefaults.Add(_userDefaultsService.CreateUserDefault(
                                    UI_FUNCTION_LOCAL,
                                    _timeOutFormFieldTag,
                                    timeInOut.StopTime.Value.ToShortTimeString())
                                );
                            }
                        }
                        else
                        {
                            newUserDefaults.Add(_userDefaultsService.CreateUserDefault(
                                UI_FUNCTION_LOCAL,
                                formField.FieldTag,
                                formField.Value)
                            );
                        }
                    }
                });

                // The whole list is handed to the service in one call, including an empty list
                // when no field qualifies.
                bool isSuccess = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                if (isSuccess)
                {
                    Toast.MakeText(global::Android.App.Application.Context, R.String.toast_user_defaults_saved_successfully, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, R.String.toast_user_defaults_failed_to_save, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Removes every default stored for this screen's UI function; the values currently on the
        /// form are left untouched.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                bool isSuccess = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);

                if (isSuccess)
                {
                    Toast.MakeText(global::Android.App.Application.Context, R.String.toast_user_defaults_deleted_successfully, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, R.String.toast_error_user_defaults_failed_to_delete, ToastLength.Long).Show();
                }
            });
        }
        #endregion
    }
}
