/*
 * Builds new time cards from a clock-in form where the user picks one employee or an employee
 * group, plus job, phase, cost code, shift, equipment, trade and earn code, and then saves them
 * through the time card service. A switch time card or switch group, passed in as JSON arguments,
 * prefills the form and locks the employee or group. In that case the Switch button clocks those
 * cards out before saving new ones. A fresh start loads company settings, user defaults, role
 * filter and switch fields in that order, so later steps overwrite earlier ones. Picker activities
 * return their choices through OnActivityResult, keyed by RequestCode.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.EmployeeGroups;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Cas = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Android.Support.Design.Widget;
using Android.Provider;
using Newtonsoft.Json;
using Android.Graphics;
using Android.App;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// Raises OnClockInClick after a successful save and OnCancelClick from the Cancel button, so
    /// the hosting screen decides what happens next in both cases.
    /// </summary>
    public class AddClockInTimeCardFragment : BaseFragment
    {
        #region Private Properties

        /// <summary>
        /// Spinner labels read from the time_card_title_list array in OnCreate.
        /// TimeCardTypeSpinner_ItemSelected treats position 0 as a single employee and position 1
        /// as a group, so the array order must match that.
        /// </summary>
        private List<string> _timeCardTypes;

        #endregion Private Properties

        #region Private Views

        /// <summary>
        /// Lookup fields whose Text holds the shown description and whose Value holds the record
        /// number that ends up on the saved time card.
        /// </summary>
        private Views.Common.FormFieldEditText _groupFormField;
        private Views.Common.FormFieldEditText _employeeFormField;
        private Views.Common.FormFieldEditText _jobFormField;
        private Views.Common.FormFieldEditText _costCodeFormField;
        private Views.Common.FormFieldEditText _phaseFormField;
        private Views.Common.FormFieldEditText _shiftFormField;
        private Views.Common.FormFieldEditText _equipmentFormField;
        private Views.Common.FormFieldEditText _tradeFormField;
        private Views.Common.FormFieldEditText _earnCodeFormField;

        /// <summary>
        /// Clock In and Switch are alternatives. ReloadSwitchFieldsAsync hides Clock In and shows
        /// Switch when a switch card or group is present, and both visibilities survive recreation
        /// through OnSaveInstanceState.
        /// </summary>
        private Button _clockInButton;
        private Button _switchButton;
        private Button _cancelButton;
        private TextView _timeCardOptionsTextView;
        private Spinner _timeCardTypeSpinner;

        /// <summary>
        /// Accessory placed inside the group field and hidden until a group ID is set. Tapping it
        /// opens member selection, and the text view shows how many members are selected.
        /// </summary>
        private LinearLayout _editGroupAccessoryLayout;
        private TextView _editGroupSelectedMembersTextView;

        #endregion Private Views

        #region Private Fields

        /// <summary>
        /// Loaded in ReloadCompanySettingsAsync; its flags decide which optional fields are visible
        /// and which are required.
        /// </summary>
        private CompanySetting _companySetting;
        /// <summary>
        /// Full group for the chosen group ID, with an IsSelected flag per member.
        /// SaveTimeCardsAsync makes one card for each selected member, so null here means no cards
        /// in group mode.
        /// </summary>
        private Group _employeeGroup;

        /// <summary>
        /// Set only from the fragment arguments, and a non-null value puts the form in switch mode.
        /// When both are set, ClockOutTimeCardsAsync closes the group's cards, while
        /// ReloadSwitchFieldsAsync prefills from the single card.
        /// </summary>
        private Group _switchGroup;
        private Timecard _switchTimeCard;

        #endregion Private Fields

        #region Services

        /// <summary>
        /// Marked with ServiceDependency and never assigned in this class, so they must be supplied
        /// from outside before the lifecycle methods that use them run.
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

        [ServiceDependency]
        private IPermissionService _permissionService;

        #endregion Services

        #region Enums

        /// <summary>
        /// Bundle keys are built with ToString(), so renaming a member changes the stored key.
        /// </summary>
        private enum ArgumentKeys
        {
            SwitchTimeCard,
            SwitchGroup,
        }

        /// <summary>
        /// Keys for UI state that field values alone do not restore: the spinner lock and the
        /// visibility of the group accessory and of both action buttons.
        /// </summary>
        private enum SavedInstanceState
        {
            TimeCardTypeSpinnerEnabled,
            EditGroupAccessoryLayoutVisible,
            ClockInButtonVisible,
            SwitchButtonVisible,
        }

        /// <summary>
        /// Passed to picker activities as int values (JobField is 0, EditGroupMembers is 9).
        /// OnActivityResult casts the returned code back, so member order decides which field a
        /// result lands in.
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
            EditGroupMembers,
        }

        #endregion Enums

        #region Events

        public event EventHandler OnClockInClick;
        public event EventHandler OnCancelClick;

        #endregion Events

        #region Constants

        /// <summary>
        /// The UI function under which this form's user defaults are saved, loaded and deleted.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.CICO;

        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Either argument may be null. JsonConvert serializes null as the text "null", which is
        /// not empty, so OnCreate still deserializes it and gets null back. RetainInstance keeps
        /// this object, and its fields, across configuration changes.
        /// </summary>
        public static AddClockInTimeCardFragment NewInstance(Group switchGroup, Timecard switchTimeCard)
        {
            AddClockInTimeCardFragment fragment = new AddClockInTimeCardFragment()
            {
                RetainInstance = true
            };
            Bundle args = new Bundle();
            args.PutString(ArgumentKeys.SwitchGroup.ToString(), JsonConvert.SerializeObject(switchGroup));
            args.PutString(ArgumentKeys.SwitchTimeCard.ToString(), JsonConvert.SerializeObject(switchTimeCard));
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // GetString returns null when a key is absent, so the empty check lets the fragment
            // work without these arguments.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.SwitchGroup.ToString())))
            {
                _switchGroup = JsonConvert.DeserializeObject<Group>(Arguments.GetString(ArgumentKeys.SwitchGroup.ToString()));
            }
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.SwitchTimeCard.ToString())))
            {
                _switchTimeCard = JsonConvert.DeserializeObject<Timecard>(Arguments.GetString(ArgumentKeys.SwitchTimeCard.ToString()));
            }

            // Read here because SetViews builds the spinner adapter from this list, and OnCreate
            // runs before OnCreateView.
            _timeCardTypes = Resources.GetStringArray(Resource.Array.time_card_title_list)?.ToList();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_add_clock_in_timecard, container, false);

            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// The override must return void, so Android does not wait for the load below to finish
        /// before continuing the lifecycle.
        /// </summary>
        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Fresh start: the four reloads run in sequence and each may overwrite what an earlier
            // one set. For example, user defaults may select the group type, the role filter can
            // then force position 0, and switch fields finally set position 0 or 1 and lock the
            // spinner.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadCompanySettingsAsync();
                    await ReloadUserDefaultsAsync();
                    await ReloadRoleFilterAsync();
                    await ReloadSwitchFieldsAsync();
                });
            }
            else
            {
                // On recreation the field contents are not reloaded. Only the spinner flag and the
                // three visibilities are restored, and the member count is redrawn from
                // _employeeGroup, which survives because the instance is retained.
                _timeCardTypeSpinner.Enabled = savedInstanceState.GetBoolean(SavedInstanceState.TimeCardTypeSpinnerEnabled.ToString());
                _editGroupAccessoryLayout.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.EditGroupAccessoryLayoutVisible.ToString());
                _clockInButton.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.ClockInButtonVisible.ToString());
                _switchButton.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.SwitchButtonVisible.ToString());

                UpdateSelectedGroupMembersCount();
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Visibility is stored as its int value and cast back to ViewStates on restore.
            outState.PutBoolean(SavedInstanceState.TimeCardTypeSpinnerEnabled.ToString(), _timeCardTypeSpinner.Enabled);
            outState.PutInt(SavedInstanceState.EditGroupAccessoryLayoutVisible.ToString(), (int)_editGroupAccessoryLayout.Visibility);
            outState.PutInt(SavedInstanceState.ClockInButtonVisible.ToString(), (int)_clockInButton.Visibility);
            outState.PutInt(SavedInstanceState.SwitchButtonVisible.ToString(), (int)_switchButton.Visibility);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled picker leaves its field untouched.
            if (resultCode == (int)Result.Ok)
            {
                // Each picker returns the chosen item as JSON. Text gets its full description and
                // Value gets its number.
                switch ((RequestCode)requestCode)
                {
                    case RequestCode.GroupField:
                        {
                            // Only the group picker's result is read under the
                            // GroupItemListActivity extra key. Every other lookup field uses the
                            // MaintenanceItemListActivity key.
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(GroupItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _groupFormField.Text = item.FullDescription;
                            _groupFormField.Value = item.No;
                            break;
                        }

                    case RequestCode.EquipmentField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _equipmentFormField.Text = item.FullDescription;
                            _equipmentFormField.Value = item.No;
                            break;
                        }

                    case RequestCode.TradeField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _tradeFormField.Text = item.FullDescription;
                            _tradeFormField.Value = item.No;
                            break;
                        }

                    case RequestCode.ShiftField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _shiftFormField.Text = item.FullDescription;
                            _shiftFormField.Value = item.No;
                            break;
                        }

                    case RequestCode.CostCodeField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _costCodeFormField.Text = item.FullDescription;
                            _costCodeFormField.Value = item.No;
                            break;
                        }
                    case RequestCode.PhaseField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _phaseFormField.Text = item.FullDescription;
                            _phaseFormField.Value = item.No;
                            break;
                        }

                    case RequestCode.JobField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _jobFormField.Text = item.FullDescription;
                            _jobFormField.Value = item.No;
                            break;
                        }

                    case RequestCode.EmployeeField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _employeeFormField.Text = item.FullDescription;
                            _employeeFormField.Value = item.No;
                            break;
                        }

                    case RequestCode.EarnCodeField:
                        {
                            var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _earnCodeFormField.Text = item.FullDescription;
                            _earnCodeFormField.Value = item.No;
                            break;
                        }

                    // The member picker returns the whole group with updated IsSelected flags. It
                    // replaces _employeeGroup, so the next save uses that selection.
                    case RequestCode.EditGroupMembers:
                        {
                            _employeeGroup = JsonConvert.DeserializeObject<Group>(data.GetStringExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString()));

                            UpdateSelectedGroupMembersCount();
                            break;
                        }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Runs last in the fresh-start load, so switch values override user defaults. A single
        /// switch card is checked before a switch group.
        /// </summary>
        private async Task ReloadSwitchFieldsAsync()
        {
            if (_switchTimeCard != null)
            {
                // Fetches the stored copy by ID for current field values, and falls back to the
                // card that was passed in when the service returns null.
                Timecard timeCard = (await _timeCardService.GetTimeCardByIdAsync(_switchTimeCard.ID)) ?? _switchTimeCard;
                ReloadFieldsFromTimeCard(timeCard);

                // Position 0 is the single-employee type. The employee is taken from the passed-in
                // card rather than the fetched copy, and it is locked.
                _timeCardTypeSpinner.SetSelection(0);
                _timeCardTypeSpinner.Enabled = false;

                _employeeFormField.Text = _switchTimeCard.employee_full_description;
                _employeeFormField.Value = _switchTimeCard.EmployeeNo;
                _employeeFormField.IsEnabled = false;
            }
            else if (_switchGroup != null)
            {
                _groupFormField.Text = _switchGroup.GroupName;
                _groupFormField.Value = _switchGroup.GroupID;
                _groupFormField.IsEnabled = false;

                // Fields are copied from the first member's time card, preferring the stored copy.
                // If both are null, ReloadFieldsFromTimeCard leaves the fields as they are.
                var timeCard = await _timeCardService.GetTimeCardByIdAsync(_switchGroup.GroupMembers.FirstOrDefault()?.EmployeeTimecard?.ID);
                var sourceTimeCard = timeCard ?? _switchGroup.GroupMembers.FirstOrDefault()?.EmployeeTimecard;

                ReloadFieldsFromTimeCard(sourceTimeCard);

                // Position 1 is the group type. It is locked along with the group field.
                _timeCardTypeSpinner.SetSelection(1);
                _timeCardTypeSpinner.Enabled = false;
            }

            // Switch mode swaps the Clock In button for Switch, whose handler clocks out before
            // saving.
            if (_switchTimeCard != null || _switchGroup != null)
            {
                _clockInButton.Visibility = ViewStates.Gone;
                _switchButton.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Copies description into Text and number into Value for every lookup field except
        /// employee and group. A null card is ignored.
        /// </summary>
        private void ReloadFieldsFromTimeCard(Timecard timecard)
        {
            if (timecard != null)
            {
                _jobFormField.Text = timecard.job_full_description;
                _jobFormField.Value = timecard.JobNo;
                _phaseFormField.Text = timecard.phase_full_description;
                _phaseFormField.Value = timecard.PhaseNo;
                _costCodeFormField.Text = timecard.cost_code_full_description;
                _costCodeFormField.Value = timecard.CostCodeNo;
                _shiftFormField.Text = timecard.shift_full_description;
                _shiftFormField.Value = timecard.ShiftNo;
                _equipmentFormField.Text = timecard.equipment_full_description;
                _equipmentFormField.Value = timecard.EquipmentNo;
                _tradeFormField.Text = timecard.trade_full_description;
                _tradeFormField.Value = timecard.TradeNo;
                _earnCodeFormField.Text = timecard.earn_code_full_description;
                _earnCodeFormField.Value = timecard.EarnTypeNo;
            }
        }

        /// <summary>
        /// Runs on every view creation. Because the instance is retained, each call re-points the
        /// view fields and handlers to the newly inflated views.
        /// </summary>
        private void SetViews(View view)
        {
            _groupFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.groupFormField);
            _employeeFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.employeeFormField);
            _jobFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.jobFormField);
            _costCodeFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.costCodeFormField);
            _phaseFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.phaseFormField);
            _shiftFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.shiftFormField);
            _equipmentFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.equipmentFormField);
            _tradeFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.tradeFormField);
            _earnCodeFormField = view.FindViewById<Views.Common.FormFieldEditText>(Resource.Id.earnCodeFormField);

            _clockInButton = view.FindViewById<Button>(Resource.Id.clockInButton);
            _switchButton = view.FindViewById<Button>(Resource.Id.switchButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            _timeCardOptionsTextView = view.FindViewById<TextView>(Resource.Id.timeCardOptionsTextView);
            _timeCardTypeSpinner = view.FindViewById<Spinner>(Resource.Id.timeCardTypeSpinner);

            _timeCardOptionsTextView.Click += TimeCardOptionsTextView_Click;
            _clockInButton.Click += ClockInButton_Click;
            _switchButton.Click += SwitchButton_Click;
            _cancelButton.Click += CancelButton_Click;

            // Group, employee, job and phase react to value changes. Earn code, cost code, shift,
            // trade and equipment only open pickers.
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
            _costCodeFormField.Click += CostCodeFormField_Click;
            _shiftFormField.Click += ShiftFormField_Click;
            _tradeFormField.Click += TradeFormField_Click;
            _equipmentFormField.Click += EquipmentFormField_Click;

            ArrayAdapter<string> timeCardTypeAdapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _timeCardTypes);
            timeCardTypeAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            _timeCardTypeSpinner.ItemSelected += TimeCardTypeSpinner_ItemSelected;
            _timeCardTypeSpinner.Adapter = timeCardTypeAdapter;

            // The accessory is inflated into the group field and starts hidden.
            // GroupFormField_OnValueChanged shows it once a group ID is set.
            _editGroupAccessoryLayout = _groupFormField.SetAccessoryView<LinearLayout>(Resource.Layout.accessory_edit_employee_group);

            _editGroupSelectedMembersTextView = _editGroupAccessoryLayout.FindViewById<TextView>(Resource.Id.selectedMembers);
            _editGroupAccessoryLayout.Click += EditGroupAccessoryLayout_Click;
            _editGroupAccessoryLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Validation runs first. When it passes, the old cards are clocked out, and new cards are
        /// saved only when that clock-out succeeded. An invalid form only shows a toast.
        /// </summary>
        private async void SwitchButton_Click(object sender, EventArgs e)
        {
            if (!HasInvalidFields(View as ViewGroup))
            {
                await LoadAsync(async () =>
                {
                    bool areClockedOut = await ClockOutTimeCardsAsync();

                    if (areClockedOut)
                    {
                        await SaveTimeCardsAsync();
                    }
                });
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.validation_toast, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Same validation as Switch, but saves without clocking anything out.
        /// </summary>
        private async void ClockInButton_Click(object sender, EventArgs e)
        {
            if (!HasInvalidFields(View as ViewGroup))
            {
                await LoadAsync(async () =>
                {
                    await SaveTimeCardsAsync();
                });
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.validation_toast, ToastLength.Long).Show();
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Group mode is detected by the group field's visibility, which the spinner sets. Visible
        /// means one card per selected member, each tagged with the group ID; hidden means one card
        /// for the employee field's value. Example: a group of five with three members selected
        /// yields three cards sharing the same job and cost code.
        /// </summary>
        private async Task SaveTimeCardsAsync()
        {
            List<Timecard> timeCards = new List<Timecard>();

            if (_groupFormField.IsVisible)
            {
                var selectedMembers = _employeeGroup?.GroupMembers?.Where(x => x.IsSelected) ?? Enumerable.Empty<GroupMember>();
                foreach (GroupMember groupMember in selectedMembers)
                {
                    timeCards.Add(CreateTimeCardFromFields(groupMember.MemberNo, _employeeGroup?.GroupID));
                }
            }
            else
            {
                timeCards.Add(CreateTimeCardFromFields(_employeeFormField.Value));
            }

            bool isSuccessful = await _timeCardService.SaveTimeCardsAsync(timeCards, true, true);

            // On success the host is notified, a toast is shown, and the form is cleared for the
            // next entry. On failure the fields stay filled.
            if (isSuccessful)
            {
                OnClockInClick?.Invoke(this, EventArgs.Empty);

                Toast.MakeText(global::Android.App.Application.Context, Resource.String.saved_time_card_successfully, ToastLength.Long).Show();

                ClearFields(View as ViewGroup);
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_saving_timecard, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Collects every member's card from the switch group, or else the single switch card, and
        /// closes them all with one end time taken before the call. It uses the cards as they came
        /// in the arguments, not reloaded copies.
        /// </summary>
        private async Task<bool> ClockOutTimeCardsAsync()
        {
            List<Timecard> timeCards = new List<Timecard>();
            DateTime endTime = DateTime.Now;
            bool isSuccessful = false;

            if (_switchGroup != null)
            {
                foreach (GroupMember groupMember in this._switchGroup.GroupMembers)
                {
                    timeCards.Add(groupMember.EmployeeTimecard);
                }
            }
            else if (_switchTimeCard != null)
            {
                timeCards.Add(_switchTimeCard);
            }

            bool isClockOutSuccessful = await _timeCardService.ClockOutTimeCardsAsync(timeCards, endTime);

            if (isClockOutSuccessful)
            {
                isSuccessful = true;
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.saved_clock_out_time_card_successfully, ToastLength.Long).Show();
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_saving_a_clock_out_timecard, ToastLength.Long).Show();
            }

            return isSuccessful;
        }

        /// <summary>
        /// Hidden or empty lookup fields become null rather than empty strings, so a field turned
        /// off in company settings adds no value. Example: with shift hidden and a job chosen,
        /// ShiftNo is null and JobNo holds the job number. Date and start time both come from the
        /// current local clock.
        /// </summary>
        private Timecard CreateTimeCardFromFields(string employeeNo, string groupID = null)
        {
            return new Timecard()
            {
                EmployeeNo = employeeNo,
                GroupID = groupID,
                TimecardType = (byte)TimecardType.Timecard,
                CostCodeNo = _costCodeFormField.IsVisible && !string.IsNullOrEmpty(_costCodeFormField.Value) ? _costCodeFormField.Value : null,
                EarnTypeNo = _earnCodeFormField.IsVisible && !string.IsNullOrEmpty(_earnCodeFormField.Value) ? _earnCodeFormField.Value : null,
                EquipmentNo = _equipmentFormField.IsVisible && !string.IsNullOrEmpty(_equipmentFormField.Value) ? _equipmentFormField.Value : null,
                JobNo = _jobFormField.IsVisible && !string.IsNullOrEmpty(_jobFormField.Value) ? _jobFormField.Value : null,
                PhaseNo = _phaseFormField.IsVisible && !string.IsNullOrEmpty(_phaseFormField.Value) ? _phaseFormField.Value : null,
                ShiftNo = _shiftFormField.IsVisible && !string.IsNullOrEmpty(_shiftFormField.Value) ? _shiftFormField.Value : null,
                TradeNo = _tradeFormField.IsVisible && !string.IsNullOrEmpty(_tradeFormField.Value) ? _tradeFormField.Value : null,
                TimecardDate = DateTime.Now.Date,
                StartTime = DateTime.Now
            };
        }

        /// <summary>
        /// Counts members with IsSelected set; for example, 3 of 5 selected shows "3 Selected".
        /// </summary>
        private void UpdateSelectedGroupMembersCount()
        {
            _editGroupSelectedMembersTextView.Text = $"{this._employeeGroup?.GroupMembers.Count(x => x.IsSelected)} Selected";
        }

        /// <summary>
        /// Sends the current group as JSON with DisableClockedInMembers set to true. The edited
        /// group comes back under RequestCode.EditGroupMembers.
        /// </summary>
        private void EditGroupAccessoryLayout_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Context, typeof(SelectGroupMembersActivity));
            intent.PutExtra(SelectGroupMembersActivity.IntentExtra.Group.ToString(), JsonConvert.SerializeObject(_employeeGroup));
            intent.PutExtra(SelectGroupMembersActivity.IntentExtra.DisableClockedInMembers.ToString(), true);
            StartActivityForResult(intent, (int)RequestCode.EditGroupMembers);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Opens the picker for employee groups. Its result arrives under RequestCode.GroupField.
        /// </summary>
        private void GroupFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.GroupField, GroupType.Employees, true);
        }

        /// <summary>
        /// Loads the full group for the new ID and sets its initial selection. In switch mode,
        /// exactly the members also found in the switch group are selected, matched by member
        /// number ignoring case, and their EmployeeClockedInJobNo is cleared on this copy.
        /// Otherwise members without a clocked-in job are selected: members A, B and C with B
        /// clocked in give A and C selected, a count of 2.
        /// </summary>
        private async void GroupFormField_OnValueChanged(object sender, string e)
        {
            await LoadAsync(async () =>
            {
                _employeeGroup = await _employeeGroupsService.GetEmployeeGroupByIDAsync(e);

                if (this._switchGroup != null)
                {
                    foreach (var groupMember in _employeeGroup.GroupMembers)
                    {
                        if (this._switchGroup.GroupMembers.Any(x => x.MemberNo.Equals(groupMember.MemberNo, StringComparison.OrdinalIgnoreCase)))
                        {
                            groupMember.IsSelected = true;
                            groupMember.EmployeeClockedInJobNo = null;
                        }
                        else
                        {
                            groupMember.IsSelected = false;
                        }
                    }
                }
                else
                {
                    _employeeGroup?.GroupMembers.ForEach(x => x.IsSelected = string.IsNullOrEmpty(x.EmployeeClockedInJobNo));
                }

                // An empty ID hides the accessory; any other ID shows it.
                _editGroupAccessoryLayout.Visibility = string.IsNullOrEmpty(e) ? ViewStates.Gone : ViewStates.Visible;
                UpdateSelectedGroupMembersCount();
            });
        }

        /// <summary>
        /// Clearing drops the loaded group, so a save in group mode produces no cards until another
        /// group is chosen.
        /// </summary>
        private void GroupFormField_OnClearClick(object sender, EventArgs e)
        {
            _editGroupAccessoryLayout.Visibility = ViewStates.Gone;
            _employeeGroup = null;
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

        /// <summary>
        /// Cost codes are filtered by the chosen job and, when phases are enabled, by the chosen
        /// phase.
        /// </summary>
        private void CostCodeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value, _phaseFormField.IsVisible ? _phaseFormField.Value : null);
        }

        /// <summary>
        /// Phases are filtered by the chosen job.
        /// </summary>
        private void PhaseFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }

        /// <summary>
        /// A new phase clears the cost code and unlocks it for a fresh choice.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// Without a phase, the cost code is cleared and locked.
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
        /// Job sits at the top of the cascade. With phases visible the phase is cleared and
        /// unlocked; without phases the cost code is.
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
        /// Mirrors the value-change handler but locks the dependent field, because nothing can be
        /// picked for it without a job.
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
        /// Fills trade, shift, earn code, equipment and cost code from the chosen employee's
        /// record. Each is filled only when its field is visible and the lookup returns both a
        /// description and a number, so a missing record keeps the current value. The handler is
        /// skipped for a single switch card, where the employee is locked, and when the employee
        /// field reports IsUserDefault.
        /// </summary>
        private async void EmployeeFormField_OnValueChanged(object sender, string e)
        {
            if (_switchTimeCard == null && !_employeeFormField.IsUserDefault())
            {
                await LoadAsync(async () =>
                {
                    Cas.Employees employee = await _maintenanceService.GetEmployeeByNoAsync(e);

                    if (_tradeFormField.IsVisible)
                    {
                        var trade = await _maintenanceService.GetTradeByNoAsync(employee.trade_no);

                        if (!string.IsNullOrWhiteSpace(trade?.trade_full_description) && !string.IsNullOrWhiteSpace(trade?.trade_no))
                        {
                            _tradeFormField.Text = trade?.trade_full_description;
                            _tradeFormField.Value = trade?.trade_no;
                        }
                    }

                    if (_shiftFormField.IsVisible)
                    {
                        var shift = await _maintenanceService.GetShiftByNoAsync(employee.default_shift);

                        if (!string.IsNullOrWhiteSpace(shift?.shift_full_description) && !string.IsNullOrWhiteSpace(shift?.shift_no))
                        {
                            _shiftFormField.Text = shift?.shift_full_description;
                            _shiftFormField.Value = shift?.shift_no;
                        }
                    }

                    if (_earnCodeFormField.IsVisible)
                    {
                        var earnCode = await _maintenanceService.GetEarnCodeByNoAsync(employee.earn_type_no, true, true);

                        if (!string.IsNullOrWhiteSpace(earnCode?.earn_code_full_description) && !string.IsNullOrWhiteSpace(earnCode?.earn_type_no))
                        {
                            _earnCodeFormField.Text = earnCode?.earn_code_full_description;
                            _earnCodeFormField.Value = earnCode?.earn_type_no;
                        }
                    }

                    if (_equipmentFormField.IsVisible)
                    {
                        var equipment = await _maintenanceService.GetEquipmentByNoAsync(employee.equipment_no);

                        if (!string.IsNullOrWhiteSpace(equipment?.equipment_full_description) && !string.IsNullOrWhiteSpace(equipment?.equipment_no))
                        {
                            _equipmentFormField.Text = equipment?.equipment_full_description;
                            _equipmentFormField.Value = equipment?.equipment_no;
                        }
                    }

                    // The cost code lookup is scoped to the current job and, with phases on, the
                    // current phase. The result therefore depends on those fields being set before
                    // the employee is chosen.
                    if (_costCodeFormField.IsVisible)
                    {
                        var jobNo = _jobFormField.Value;
                        var phaseNo = _phaseFormField.IsVisible ? _phaseFormField.Value : null;
                        var costCode = await _maintenanceService.GetCostCodeByNoAsync(jobNo, phaseNo, employee.cost_code_no, true);

                        if (!string.IsNullOrWhiteSpace(costCode?.cost_code_full_description)
                            && !string.IsNullOrWhiteSpace(costCode?.cost_code_no))
                        {
                            // Enables and clears the field before writing, so it is unlocked even
                            // if no job change has unlocked it yet.
                            _costCodeFormField.Enabled = true;
                            _costCodeFormField.Clear();
                            _costCodeFormField.Text = costCode?.cost_code_full_description;
                            _costCodeFormField.Value = costCode?.cost_code_no;
                        }
                    }
                });
            }
        }

        private void EmployeeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EmployeeField, MaintenanceItemType.Employee);
        }

        /// <summary>
        /// Acts only while the spinner is visible. Position 0 shows the employee field and position
        /// 1 the group field, and SaveTimeCardsAsync reads that visibility to choose between one
        /// card and one card per member.
        /// </summary>
        private void TimeCardTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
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

        /// <summary>
        /// Offers deleting or saving this form's user defaults. Each menu action runs in its own
        /// LoadAsync.
        /// </summary>
        private void TimeCardOptionsTextView_Click(object sender, EventArgs e)
        {
            var popup = new PopupMenu(this.Context, sender as View);
            popup.MenuInflater.Inflate(Resource.Menu.accessory_time_card_options, popup.Menu);
            popup.MenuItemClick += async (s, args) =>
            {
                switch (args.Item.ItemId)
                {
                    case Resource.Id.menu_item_delete_user_default:
                        await DeleteUserDefaultsAsync();
                        break;

                    case Resource.Id.menu_item_save_user_default:
                        await SaveUserDefaultsAsync();
                        break;
                }
            };
            popup.Show();
        }

        /// <summary>
        /// Removes the defaults stored under UI_FUNCTION_LOCAL. Values already on screen stay.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var isSuccessful = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);

                if (isSuccessful)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.deleted_user_defaults, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_deleting_user_defaults, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Applies company flags for equipment, shift, trade and phase visibility, and for which of
        /// the first three are required. With no settings, the layout's own visibility and
        /// requirements stay.
        /// </summary>
        private async Task ReloadCompanySettingsAsync()
        {
            _companySetting = await _settingsService.GetCompanySettingsAsync();

            if (_companySetting != null)
            {
                _equipmentFormField.IsVisible = _companySetting.ShowEquipment;
                _shiftFormField.IsVisible = _companySetting.ShowShift;
                _tradeFormField.IsVisible = _companySetting.ShowTrade;
                _equipmentFormField.IsRequired = _companySetting.IsEquipmentReq;
                _shiftFormField.IsRequired = _companySetting.IsShiftReq;
                _tradeFormField.IsRequired = _companySetting.IsTradeReq;
                _phaseFormField.IsVisible = _companySetting.IsPhaseEnabled;
            }
        }

        /// <summary>
        /// Sets Text and UserDefault rather than Value. Job, phase and cost code are applied
        /// together, and only when a job number exists. Employee and group each choose a spinner
        /// position; when both exist the group wins because it is applied last.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            Timecard timeCard = await _userDefaultsService.GetInitialClockInTimecardWithUserDefaults();

            if (timeCard != null)
            {
                _equipmentFormField.Text = timeCard.equipment_full_description;
                _equipmentFormField.UserDefault = timeCard.EquipmentNo;
                _tradeFormField.Text = timeCard.trade_full_description;
                _tradeFormField.UserDefault = timeCard.TradeNo;
                _shiftFormField.Text = timeCard.shift_full_description;
                _shiftFormField.UserDefault = timeCard.ShiftNo;

                if (!string.IsNullOrWhiteSpace(timeCard.JobNo))
                {
                    _jobFormField.Text = timeCard.job_full_description;
                    _jobFormField.UserDefault = timeCard.JobNo;
                    _phaseFormField.Text = timeCard.phase_full_description;
                    _phaseFormField.UserDefault = timeCard.PhaseNo;
                    _costCodeFormField.Text = timeCard.cost_code_full_description;
                    _costCodeFormField.UserDefault = timeCard.CostCodeNo;
                }

                _earnCodeFormField.Text = timeCard.earn_code_full_description;
                _earnCodeFormField.UserDefault = timeCard.EarnTypeNo;

                if (!string.IsNullOrWhiteSpace(timeCard.EmployeeNo))
                {
                    _employeeFormField.Text = timeCard.employee_full_description;
                    _employeeFormField.UserDefault = timeCard.EmployeeNo;
                    _timeCardTypeSpinner.SetSelection(0);
                }

                if (!string.IsNullOrWhiteSpace(timeCard.TimecardGroup?.GroupID))
                {
                    _groupFormField.Text = timeCard.TimecardGroup?.GroupName;
                    _groupFormField.UserDefault = timeCard.TimecardGroup?.GroupID;
                    _timeCardTypeSpinner.SetSelection(1);
                }
            }
        }

        /// <summary>
        /// Users limited to self entry get the single-employee type, locked. This runs after user
        /// defaults, so it overrides a group default.
        /// </summary>
        private async Task ReloadRoleFilterAsync()
        {
            RoleFilter roleFilter = await _settingsService.GetRoleFiltersAsync();

            if (roleFilter != null)
            {
                if (_settingsService.IsEmployeeFilterSelfEntryOnly(roleFilter))
                {
                    _timeCardTypeSpinner.SetSelection(0);
                    _timeCardTypeSpinner.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Builds one default for each form field that LoopFields visits and that is visible with a
        /// value, keyed by the field's FieldTag, and saves them as one batch. Hidden or empty
        /// fields are left out.
        /// </summary>
        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                List<UserDefault> newUserDefaults = new List<UserDefault>();

                LoopFields(View as ViewGroup, formField => 
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value))
                    {
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, formField.Value));
                    }
                });
                
                bool isSuccessful = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                if (isSuccessful)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.updated_user_defaults, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_updating_user_defaults, ToastLength.Long).Show();
                }
            });
        }

        #endregion Private Methods
    }
}
