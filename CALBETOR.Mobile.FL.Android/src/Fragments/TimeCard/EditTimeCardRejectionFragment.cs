/*
 * Shows a rejected timecard as an editable form and writes the user's edits back into that same
 * timecard object. NewInstance stores the timecard as JSON in the fragment arguments, and OnCreate
 * turns it back into `_rejection`. OnViewCreated binds every view through SetViews. On a fresh
 * view it loads the company settings first, which decide field visibility and required state, and
 * then fills the fields from `_rejection`; on a restored view it reads back only the flag
 * checkboxes, one button's visibility and the two rejection labels. Lookup fields open list or
 * hours activities, and OnActivityResult copies each returned selection into the field's Text and
 * Value. A caller later runs UpdateApprovalFromFields and reads the result from Rejection.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// Each lookup field has two parts: Text is what the user sees, and Value holds the item
    /// number, a date string, typed text or time JSON. Only Value, together with the field's
    /// visibility, is read when the fields are copied back into the timecard.
    /// </summary>
    public class EditTimeCardRejectionFragment : BaseFragment
    {
        /// <summary>
        /// The ordinal of each member is used as the activity request code, from JobField = 0 to
        /// TimeInOutField = 7, and OnActivityResult matches results against the same casts.
        /// Reordering the members changes the codes, but both ends stay consistent because both use
        /// the enum.
        /// </summary>
        private enum RequestCode
        {
            JobField,
            EarnCodeField,
            PhaseField,
            CostCodeField,
            ShiftField,
            TradeField,
            EquipmentField,
            TimeInOutField
        }

        /// <summary>
        /// Each form field keeps display text apart from its stored Value. The cascade handlers and
        /// UpdateApprovalFromFields also use its IsVisible, IsEnabled and IsRequired state.
        /// </summary>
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
        private FormFieldEditText _hoursFormField;
        private FormFieldEditText _timeInOutFormField;
        private FormFieldEditText _descriptionFormField;

        /// <summary>
        /// One flag checkbox per field. Each starts from `_rejection.IsFieldFlagged` for that
        /// field's FieldTag and is written back to the matching *Flag property. The hours and time
        /// in/out boxes both feed the single HoursFlag.
        /// </summary>
        private FlagCheckBox _jobAccessoryCheckBox;
        private FlagCheckBox _costCodeAccessoryCheckBox;
        private FlagCheckBox _phaseAccessoryCheckBox;
        private FlagCheckBox _shiftAccessoryCheckBox;
        private FlagCheckBox _equipmentAccessoryCheckBox;
        private FlagCheckBox _tradeAccessoryCheckBox;
        private FlagCheckBox _earnCodeAccessoryCheckBox;
        private FlagCheckBox _dateAccessoryCheckBox;
        private FlagCheckBox _quantityAccessoryCheckBox;
        private FlagCheckBox _amountAccessoryCheckBox;
        private FlagCheckBox _hoursAccessoryCheckBox;
        private FlagCheckBox _timeInOutAccessoryCheckBox;
        private FlagCheckBox _descriptionAccessoryCheckBox;

        /// <summary>
        /// These buttons sit in the two-icon accessory next to the hours and time in/out fields.
        /// Each one swaps which of those two fields is shown.
        /// </summary>
        private Button _hoursAccessoryButton;
        private Button _timeInOutAccessoryButton;

        /// <summary>
        /// Read-only labels that show who rejected the timecard and the rejection note. They are
        /// filled from `_rejection` and also saved to and restored from the instance state bundle.
        /// </summary>
        private TextView _rejectedByTextView;
        private TextView _rejectionNoteTextView;

        /// <summary>
        /// The member name, "Rejection", is the bundle key under which NewInstance stores the
        /// timecard JSON and OnCreate reads it back.
        /// </summary>
        private enum ArgumentKeys
        {
            Rejection
        }

        /// <summary>
        /// `_rejection` is the working timecard, and UpdateApprovalFromFields changes it in place.
        /// `_companySetting` stays null until ReloadCompanySettingsAsync assigns it, and that call
        /// runs only when the view is created without saved state, so every later use checks it for
        /// null.
        /// </summary>
        private Timecard _rejection;
        private CompanySetting _companySetting;

        /// <summary>
        /// Returns the live working object rather than a copy. Edits made in the form appear here
        /// only after UpdateApprovalFromFields has run.
        /// </summary>
        public Timecard Rejection { get { return _rejection; } }

        /// <summary>
        /// Supplies the company settings that decide field visibility, required fields and how
        /// hours are entered.
        /// </summary>
        [ServiceDependency]
        private ISettingsService _settingsService;

        /// <summary>
        /// Used to look up the chosen earn code and classify its earn type as hours or amount.
        /// </summary>
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        /// <summary>
        /// Each member name is a key in the instance state bundle. OnSaveInstanceState writes every
        /// key and the restored-view branch of OnViewCreated reads every key, so a new entry has to
        /// be added in both places.
        /// </summary>
        private enum SavedInstanceState
        {
            TimeInOutAccessoryButtonVisible,
            JobAccessoryCheckBoxChecked,
            CostCodeAccessoryCheckBoxChecked,
            PhaseAccessoryCheckBoxChecked,
            ShiftAccessoryCheckBoxChecked,
            EquipmentAccessoryCheckBoxChecked,
            TradeAccessoryCheckBoxChecked,
            EarnCodeAccessoryCheckBoxChecked,
            DateAccessoryCheckBoxChecked,
            QuantityAccessoryCheckBoxChecked,
            AmountAccessoryCheckBoxChecked,
            HoursAccessoryCheckBoxChecked,
            TimeInOutAccessoryCheckBoxChecked,
            DescriptionAccessoryCheckBoxChecked,
            RejectionNoteTextViewText,
            RejectedByTextViewText
        }

        /// <summary>
        /// The timecard crosses into the fragment as a JSON string, so the fragment edits its own
        /// deserialized copy and never the caller's object. RetainInstance keeps this fragment
        /// object, and therefore `_rejection` and `_companySetting`, alive across configuration
        /// changes.
        /// </summary>
        public static EditTimeCardRejectionFragment NewInstance(Timecard rejection)
        {
            var fragment = new EditTimeCardRejectionFragment { RetainInstance = true };

            var arguments = new Bundle();
            arguments.PutString(ArgumentKeys.Rejection.ToString(), JsonConvert.SerializeObject(rejection));

            fragment.Arguments = arguments;

            return fragment;
        }

        /// <summary>
        /// Needs Arguments to be set, as NewInstance does. A missing or empty JSON string gives a
        /// blank Timecard, so the form then opens with empty values.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.Rejection.ToString())))
            {
                _rejection = JsonConvert.DeserializeObject<Timecard>(Arguments.GetString(ArgumentKeys.Rejection.ToString()));
            }
            else
            {
                _rejection = new Timecard();
            }
        }

        /// <summary>
        /// Inflates the approval edit layout, which also holds the rejection labels looked up in
        /// SetViews. The view is passed through CreateViewSwitcher and that result is returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.edit_time_card_approval_fragment, container, false);
            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// SetViews has to run first, because both branches below use the view fields it assigns.
        /// On a fresh view, company settings load before the timecard values are filled in.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // No saved state means a fresh view, so the fields are filled from the settings
            // service and from `_rejection` inside LoadAsync.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadCompanySettingsAsync();
                    await ReloadApprovalFieldsAsync();
                });
            }
            else
            {
                // Defaults to Visible when the key is missing. The earn code handler hides this
                // button when time in/out is required, and this restore keeps the user from
                // switching back to hours after a rotation.
                _timeInOutAccessoryButton.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.TimeInOutAccessoryButtonVisible.ToString(), (int)ViewStates.Visible);

                // Each checkbox falls back to its current checked state when its key is missing,
                // so a bundle without these keys changes nothing.
                _jobAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.JobAccessoryCheckBoxChecked.ToString(), _jobAccessoryCheckBox.Checked);
                _costCodeAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.CostCodeAccessoryCheckBoxChecked.ToString(), _costCodeAccessoryCheckBox.Checked);
                _phaseAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.PhaseAccessoryCheckBoxChecked.ToString(), _phaseAccessoryCheckBox.Checked);
                _shiftAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.ShiftAccessoryCheckBoxChecked.ToString(), _shiftAccessoryCheckBox.Checked);
                _equipmentAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.EquipmentAccessoryCheckBoxChecked.ToString(), _equipmentAccessoryCheckBox.Checked);
                _tradeAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.TradeAccessoryCheckBoxChecked.ToString(), _tradeAccessoryCheckBox.Checked);
                _earnCodeAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.EarnCodeAccessoryCheckBoxChecked.ToString(), _earnCodeAccessoryCheckBox.Checked);
                _dateAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.DateAccessoryCheckBoxChecked.ToString(), _dateAccessoryCheckBox.Checked);
                _descriptionAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.DescriptionAccessoryCheckBoxChecked.ToString(), _descriptionAccessoryCheckBox.Checked);

                _amountAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.AmountAccessoryCheckBoxChecked.ToString(), _amountAccessoryCheckBox.Checked);
                _hoursAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.HoursAccessoryCheckBoxChecked.ToString(), _hoursAccessoryCheckBox.Checked);
                _timeInOutAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.TimeInOutAccessoryCheckBoxChecked.ToString(), _timeInOutAccessoryCheckBox.Checked);
                _quantityAccessoryCheckBox.Checked = savedInstanceState.GetBoolean(SavedInstanceState.QuantityAccessoryCheckBoxChecked.ToString(), _quantityAccessoryCheckBox.Checked);

                // Missing label text falls back to an empty string. The restored text already
                // carries its "Rejected By:" or "Note:" prefix, so it is set as it is.
                _rejectedByTextView.Text = savedInstanceState.GetString(SavedInstanceState.RejectedByTextViewText.ToString(), string.Empty);
                _rejectionNoteTextView.Text = savedInstanceState.GetString(SavedInstanceState.RejectionNoteTextViewText.ToString(), string.Empty);
            }
        }

        /// <summary>
        /// Writes exactly the keys that the restored-view branch of OnViewCreated reads. The
        /// visibility is stored as the integer value of ViewStates.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutInt(SavedInstanceState.TimeInOutAccessoryButtonVisible.ToString(), (int)_timeInOutAccessoryButton.Visibility);

            outState.PutBoolean(SavedInstanceState.JobAccessoryCheckBoxChecked.ToString(), _jobAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.CostCodeAccessoryCheckBoxChecked.ToString(), _costCodeAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.PhaseAccessoryCheckBoxChecked.ToString(), _phaseAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.ShiftAccessoryCheckBoxChecked.ToString(), _shiftAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.EquipmentAccessoryCheckBoxChecked.ToString(), _equipmentAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.TradeAccessoryCheckBoxChecked.ToString(), _tradeAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.EarnCodeAccessoryCheckBoxChecked.ToString(), _earnCodeAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.DateAccessoryCheckBoxChecked.ToString(), _dateAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.DescriptionAccessoryCheckBoxChecked.ToString(), _descriptionAccessoryCheckBox.Checked);

            outState.PutBoolean(SavedInstanceState.AmountAccessoryCheckBoxChecked.ToString(), _amountAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.HoursAccessoryCheckBoxChecked.ToString(), _hoursAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.TimeInOutAccessoryCheckBoxChecked.ToString(), _timeInOutAccessoryCheckBox.Checked);
            outState.PutBoolean(SavedInstanceState.QuantityAccessoryCheckBoxChecked.ToString(), _quantityAccessoryCheckBox.Checked);

            outState.PutString(SavedInstanceState.RejectedByTextViewText.ToString(), _rejectedByTextView.Text);
            outState.PutString(SavedInstanceState.RejectionNoteTextViewText.ToString(), _rejectionNoteTextView.Text);
        }

        /// <summary>
        /// Handles only Result.Ok. A cancelled picker returns early and leaves the field as it was.
        /// For Ok results, `data` is expected to carry the matching extra.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode != (int)Result.Ok)
            {
                return;
            }

            switch (requestCode)
            {
                // The hours activity returns TimeInOutViewModel JSON. StartTime and StopTime must
                // both have values here, because `.Value` is read on each.
                case (int)RequestCode.TimeInOutField:
                    {
                        var json = data.GetStringExtra(TimeCardHoursActivity.IntentExtra.SelectedTimeInOut.ToString());

                        var timeInOutViewModel = JsonConvert.DeserializeObject<TimeInOutViewModel>(json);

                        // Hours use fixed two-decimal formatting. For example, 08:00 to 16:30 with
                        // Hours 8.5 shows the two short times followed by "(8.50 hrs)". The time
                        // format follows the current culture.
                        _timeInOutFormField.Text = $"{timeInOutViewModel.StartTime.Value.ToShortTimeString()} - {timeInOutViewModel.StopTime.Value.ToShortTimeString()} ({timeInOutViewModel.Hours.ToString("F2")} hrs)";

                        // The JSON itself is kept as Value. TimeInOutFormField_Click sends it back
                        // to the picker, and UpdateApprovalFromFields deserializes it.
                        _timeInOutFormField.Value = json;
                        break;
                    }
                // Every item list picker returns an ItemListViewModel under the same SelectedItem
                // extra. In each of these cases FullDescription becomes the visible Text and No
                // becomes the stored Value.
                case (int)RequestCode.EquipmentField:
                    {
                        var selectedEquipment = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        _equipmentFormField.Text = selectedEquipment.FullDescription;
                        _equipmentFormField.Value = selectedEquipment.No;
                        break;
                    }
                case (int)RequestCode.TradeField:
                    {
                        var selectedTrade = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        _tradeFormField.Text = selectedTrade.FullDescription;
                        _tradeFormField.Value = selectedTrade.No;
                        break;
                    }
                case (int)RequestCode.ShiftField:
                    {
                        var selectedShift = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        _shiftFormField.Text = selectedShift.FullDescription;
                        _shiftFormField.Value = selectedShift.No;
                        break;
                    }
                case (int)RequestCode.CostCodeField:
                    {
                        var selectedCostCode = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        _costCodeFormField.Text = selectedCostCode.FullDescription;
                        _costCodeFormField.Value = selectedCostCode.No;
                        break;
                    }
                case (int)RequestCode.PhaseField:
                    {
                        var selectedPhase = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        _phaseFormField.Text = selectedPhase.FullDescription;
                        _phaseFormField.Value = selectedPhase.No;
                        break;
                    }
                // The job, phase and earn code fields also have OnValueChanged handlers, set up in
                // SetViews. Those handlers reset dependent fields or change which fields are
                // visible.
                case (int)RequestCode.JobField:
                    {
                        var selectedJob = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        _jobFormField.Text = selectedJob.FullDescription;
                        _jobFormField.Value = selectedJob.No;
                        break;
                    }
                case (int)RequestCode.EarnCodeField:
                    {
                        var selectedEarnCode = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        _earnCodeFormField.Text = selectedEarnCode.FullDescription;
                        _earnCodeFormField.Value = selectedEarnCode.No;
                        break;
                    }
            }
        }

        /// <summary>
        /// Finds every field and label, wires click, clear and value-change handlers, sets keyboard
        /// types and input filters, and attaches the flag accessories. Only job, phase and earn
        /// code get clear and value-changed handlers; the other lookups only open their pickers.
        /// </summary>
        private void SetViews(View view)
        {
            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditJob);
            _costCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditCostCode);
            _phaseFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditPhase);
            _shiftFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditShift);
            _equipmentFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditEquipment);
            _tradeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditTrade);
            _earnCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditEarnCode);
            _dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditDate);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditDescription);
            _amountFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditAmount);
            _hoursFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditHours);
            _timeInOutFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditTimeInOut);
            _quantityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.etTimeCardApprovalEditQuantity);

            _rejectionNoteTextView = view.FindViewById<TextView>(Resource.Id.tvTimeCardRejectionEditRejectionNote);
            _rejectedByTextView = view.FindViewById<TextView>(Resource.Id.tvTimeCardRejectionEditRejectedBy);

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

            // These fields are typed rather than picked, so each text change is copied into Value,
            // which is where UpdateApprovalFromFields reads them.
            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            _amountFormField.TextChanged += FormFieldEditText_TextChanged;
            _hoursFormField.TextChanged += FormFieldEditText_TextChanged;
            _quantityFormField.TextChanged += FormFieldEditText_TextChanged;

            // Quantity accepts signed decimals, so negatives are allowed. Hours and amount accept
            // unsigned decimals only. The filters below add further limits on each field.
            _quantityFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned;
            _hoursFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _amountFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.InputType = InputTypes.TextFlagCapSentences | InputTypes.ClassText | InputTypes.TextFlagMultiLine;

            _quantityFormField.SetInputFilter(new QuantityInputFilter());
            _hoursFormField.SetInputFilter(new HoursInputFilter());
            _amountFormField.SetInputFilter(new AmountInputFilter());

            // Each call puts the flag checkbox layout in the field's accessory slot and returns
            // the created checkbox. The handle is kept so it can be loaded, saved and copied back
            // later.
            _jobAccessoryCheckBox = _jobFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _costCodeAccessoryCheckBox = _costCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _phaseAccessoryCheckBox = _phaseFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _shiftAccessoryCheckBox = _shiftFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _equipmentAccessoryCheckBox = _equipmentFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _tradeAccessoryCheckBox = _tradeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _earnCodeAccessoryCheckBox = _earnCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _dateAccessoryCheckBox = _dateFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _descriptionAccessoryCheckBox = _descriptionFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);

            _amountAccessoryCheckBox = _amountFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);
            _quantityAccessoryCheckBox = _quantityFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_check_box_accessory);

            // Hours and time in/out each get a two-icon accessory holding a flag and a swap
            // button. The hours field's button is labeled with the time in/out text and switches
            // to time in/out; the time in/out field's button does the opposite.
            var hoursAccessoryView = _hoursFormField.SetAccessoryView<LinearLayout>(Resource.Layout.two_icon_accessory_layout);
            _hoursAccessoryCheckBox = hoursAccessoryView.FindViewById<FlagCheckBox>(Resource.Id.cbTwoButtonAccessoryLayoutFlag);
            // Both flag checkboxes share one handler so that the hours flag and the time in/out
            // flag change together.
            _hoursAccessoryCheckBox.OnCheckChanged += TimeAndHoursAccessoryCheckBox_OnCheckChanged;
            _hoursAccessoryButton = hoursAccessoryView.FindViewById<Button>(Resource.Id.bTwoButtonAccessoryLayoutButton);
            _hoursAccessoryButton.Text = GetString(Resource.String.form_field_time_in_out_accesory_button_text);
            _hoursAccessoryButton.Click += HoursAccessoryButton_Click;

            var timeInOutAccessoryView = _timeInOutFormField.SetAccessoryView<LinearLayout>(Resource.Layout.two_icon_accessory_layout);
            _timeInOutAccessoryCheckBox = timeInOutAccessoryView.FindViewById<FlagCheckBox>(Resource.Id.cbTwoButtonAccessoryLayoutFlag);
            _timeInOutAccessoryCheckBox.OnCheckChanged += TimeAndHoursAccessoryCheckBox_OnCheckChanged;
            _timeInOutAccessoryButton = timeInOutAccessoryView.FindViewById<Button>(Resource.Id.bTwoButtonAccessoryLayoutButton);
            _timeInOutAccessoryButton.Text = GetString(Resource.String.form_field_hours_accesory_button_text);
            _timeInOutAccessoryButton.Click += TimeInOutAccessoryButton_Click;
        }

        /// <summary>
        /// Sets both checkboxes to the new state, so flagging either view of the hours flags both.
        /// UpdateApprovalFromFields also ORs the two into HoursFlag.
        /// </summary>
        private void TimeAndHoursAccessoryCheckBox_OnCheckChanged(object sender, bool isChecked)
        {
            _timeInOutAccessoryCheckBox.Checked = isChecked;
            _hoursAccessoryCheckBox.Checked = isChecked;
        }

        /// <summary>
        /// Switches to typed hours. The hidden time in/out Value is kept, but
        /// UpdateApprovalFromFields checks the visible hours field first.
        /// </summary>
        private void TimeInOutAccessoryButton_Click(object sender, EventArgs e)
        {
            _timeInOutFormField.IsVisible = false;
            _hoursFormField.IsVisible = true;
        }

        /// <summary>
        /// Switches to time in/out. The hours field is then hidden, so its typed value is ignored
        /// when the timecard is rebuilt.
        /// </summary>
        private void HoursAccessoryButton_Click(object sender, EventArgs e)
        {
            _timeInOutFormField.IsVisible = true;
            _hoursFormField.IsVisible = false;
        }

        /// <summary>
        /// Keeps Value equal to the typed text on every change. Without this, the hours, amount,
        /// quantity and description edits would not reach the timecard.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var formFieldEditText = (FormFieldEditText)sender;

            formFieldEditText.Value = e.Text.ToString();
        }

        /// <summary>
        /// Sends the current time JSON, when there is any, so the hours activity opens on the
        /// existing start and stop. Its result comes back as RequestCode.TimeInOutField.
        /// </summary>
        private void TimeInOutFormField_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Context, typeof(TimeCardHoursActivity));
            if (!string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                intent.PutExtra(TimeCardHoursActivity.IntentExtra.TimeInOutViewModel.ToString(), _timeInOutFormField.Value);
            }

            StartActivityForResult(intent, (int)RequestCode.TimeInOutField);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Clearing the earn code also clears and hides amount, hours and time in/out, because
        /// which of them applies depends on the earn type. Quantity goes back to the company
        /// setting, or keeps its visibility when settings are missing.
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
        /// `e` is the new earn code number. A null lookup result, or an earn type that is neither
        /// hours nor amount, leaves every field as it is.
        /// </summary>
        private async void EarnCodeFormField_OnValueChanged(object sender, string e)
        {
            await LoadAsync(async () =>
            {
                EarnCodes earnCode = await _maintenanceService.GetEarnCodeByNoAsync(e, false, true);

                if (earnCode != null)
                {
                    // For an hours-type code with settings loaded: if time in/out is required,
                    // only time in/out is shown and its swap button is removed. Otherwise existing
                    // time in/out text keeps that field, and with no text the hours field is
                    // shown.
                    if (_maintenanceService.IsEarnTypeHours(earnCode.earn_type_flag))
                    {
                        // When settings are missing, hours and time in/out keep their current
                        // visibility.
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

                        _amountFormField.IsVisible = false;
                        // Without company settings, quantity keeps its current visibility.
                        _quantityFormField.IsVisible = _companySetting?.ShowQuantity ?? _quantityFormField.IsVisible;
                    }
                    else if (_maintenanceService.IsEarnTypeAmount(earnCode.earn_type_flag))
                    {
                        _amountFormField.IsVisible = true;

                        _hoursFormField.IsVisible = false;
                        _timeInOutFormField.IsVisible = false;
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

        /// <summary>
        /// The cost code list is narrowed by the selected job and, only while the phase field is
        /// shown, by the selected phase.
        /// </summary>
        private void CostCodeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value, _phaseFormField.IsVisible == true ? _phaseFormField.Value : null);
        }

        /// <summary>
        /// The phase list is narrowed by the selected job's Value.
        /// </summary>
        private void PhaseFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }

        /// <summary>
        /// A new phase makes any chosen cost code stale, so cost code is cleared and enabled for a
        /// fresh pick.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// Without a phase the cost code cannot be chosen, so it is cleared and disabled.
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
        /// A new job resets the next field down the chain: phase when phases are shown, otherwise
        /// cost code. The value-change path enables that field; the clear path below disables it.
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
        /// The picker is seeded with the stored short date string. A chosen date is shown in long
        /// form but stored in short form, and UpdateApprovalFromFields parses that short form back
        /// with DateTime.TryParse in the same culture.
        /// </summary>
        private void DateFormField_Click(object sender, EventArgs e)
        {
            var fragment = DatePickerDialogFragment.NewInstance(_dateFormField.Value);

            fragment.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToLongDateString();
                _dateFormField.Value = args.ToShortDateString();
            };

            fragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        /// <summary>
        /// Fills each field's Text for display and its UserDefault with the stored number or value,
        /// then sets its flag from IsFieldFlagged on the field's FieldTag. This method has no real
        /// asynchronous work; the final await completes at once.
        /// </summary>
        private async Task ReloadApprovalFieldsAsync()
        {
            _jobFormField.Text = _rejection.job_full_description;
            _jobFormField.UserDefault = _rejection.JobNo;
            _jobAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_jobFormField.FieldTag);

            _phaseFormField.Text = _rejection.phase_full_description;
            _phaseFormField.UserDefault = _rejection.PhaseNo;
            _phaseAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_phaseFormField.FieldTag);

            _costCodeFormField.Text = _rejection.cost_code_full_description;
            _costCodeFormField.UserDefault = _rejection.CostCodeNo;
            _costCodeAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_costCodeFormField.FieldTag);

            _shiftFormField.Text = _rejection.shift_full_description;
            _shiftFormField.UserDefault = _rejection.ShiftNo;
            _shiftAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_shiftFormField.FieldTag);

            _equipmentFormField.Text = _rejection.equipment_full_description;
            _equipmentFormField.UserDefault = _rejection.EquipmentNo;
            _equipmentAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_equipmentFormField.FieldTag);

            _tradeFormField.Text = _rejection.trade_full_description;
            _tradeFormField.UserDefault = _rejection.TradeNo;
            _tradeAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_tradeFormField.FieldTag);

            _earnCodeFormField.Text = _rejection.earn_code_full_description;
            _earnCodeFormField.UserDefault = _rejection.EarnTypeNo;
            _earnCodeAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_earnCodeFormField.FieldTag);

            // The date and quantity fields are filled only when the timecard has a value for them,
            // while their flags are set either way.
            var date = _rejection.TimecardTime;
            if (date.HasValue)
            {
                _dateFormField.Text = date.Value.ToLongDateString();
                _dateFormField.UserDefault = date.Value.ToShortDateString();
            }

            _dateAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_dateFormField.FieldTag);

            if (_rejection.JCQuantity.HasValue)
            {
                _quantityFormField.Text = _rejection.JCQuantity.Value.ToString();
                _quantityFormField.UserDefault = _rejection.JCQuantity.Value.ToString();
            }

            _quantityAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_quantityFormField.FieldTag);

            // Amount is not nullable here, so a timecard with no amount shows its default value,
            // 0.
            _amountFormField.Text = _rejection.Amount.ToString();
            _amountFormField.UserDefault = _rejection.Amount.ToString();
            _amountAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_amountFormField.FieldTag);

            _descriptionFormField.Text = _rejection.TCDescription;
            _descriptionFormField.UserDefault = _rejection.TCDescription;
            _descriptionAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_descriptionFormField.FieldTag);

            // With both times present, hours are derived from their difference. For example, 07:30
            // to 15:45 is 8.25 hours and shows "(8.25 hrs)"; time in/out is then shown instead of
            // hours.
            if (_rejection.StartTime != null && _rejection.StopTime != null)
            {
                var viewModel = new TimeInOutViewModel
                {
                    StartTime = _rejection.StartTime.Value,
                    StopTime = _rejection.StopTime.Value,
                    Hours = (decimal)(_rejection.StopTime.Value - _rejection.StartTime.Value).TotalHours
                };

                _timeInOutFormField.Text = $"{viewModel.StartTime.Value.ToShortTimeString()} - {viewModel.StopTime.Value.ToShortTimeString()} ({viewModel.Hours.ToString("F2")} hrs)";
                // The derived view model is serialized as the field's UserDefault, the same JSON
                // shape that the hours activity returns.
                _timeInOutFormField.UserDefault = JsonConvert.SerializeObject(viewModel);

                // Only the checkbox for the field that is shown gets loaded here. The other
                // checkbox stays as it was.
                _timeInOutAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_timeInOutFormField.FieldTag);

                _hoursFormField.IsVisible = false;
                _timeInOutFormField.IsVisible = true;
            }
            else
            {
                _hoursFormField.Text = _rejection.Hours.ToString();
                _hoursFormField.UserDefault = _rejection.Hours.ToString();

                _hoursAccessoryCheckBox.Checked = _rejection.IsFieldFlagged(_hoursFormField.FieldTag);

                _hoursFormField.IsVisible = true;
                _timeInOutFormField.IsVisible = false;
            }

            // Each label is given a fixed English prefix, and this prefixed text is what gets
            // saved and restored with the instance state.
            _rejectedByTextView.Text = $"Rejected By: {_rejection.RejectedByUser}";
            _rejectionNoteTextView.Text = $"Note: {_rejection.EditNote}";

            await Task.FromResult(true);
        }

        /// <summary>
        /// Stores the settings for the earn code handlers and applies visibility and required
        /// flags. When the service returns null, every field keeps its layout default and
        /// `_companySetting` stays null.
        /// </summary>
        private async Task ReloadCompanySettingsAsync()
        {
            _companySetting = await _settingsService.GetCompanySettingsAsync();

            if (_companySetting != null)
            {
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

                // Phase visibility also controls the job cascade and whether the phase filters the
                // cost code list.
                _phaseFormField.IsVisible = _companySetting.IsPhaseEnabled;
            }
        }

        /// <summary>
        /// Copies the form back into `_rejection`. A lookup or description field counts only when
        /// it is visible and its Value is non-empty; otherwise the property becomes null, so hiding
        /// a field discards its value.
        /// </summary>
        public void UpdateApprovalFromFields()
        {
            _rejection.CostCodeNo = _costCodeFormField.IsVisible == true && !string.IsNullOrEmpty(_costCodeFormField.Value) ? _costCodeFormField.Value : null;
            _rejection.EarnTypeNo = _earnCodeFormField.IsVisible == true && !string.IsNullOrEmpty(_earnCodeFormField.Value) ? _earnCodeFormField.Value : null;
            _rejection.EquipmentNo = _equipmentFormField.IsVisible == true && !string.IsNullOrEmpty(_equipmentFormField.Value) ? _equipmentFormField.Value : null;
            _rejection.JobNo = _jobFormField.IsVisible == true && !string.IsNullOrEmpty(_jobFormField.Value) ? _jobFormField.Value : null;
            _rejection.PhaseNo = _phaseFormField.IsVisible == true && !string.IsNullOrEmpty(_phaseFormField.Value) ? _phaseFormField.Value : null;
            _rejection.ShiftNo = _shiftFormField.IsVisible == true && !string.IsNullOrEmpty(_shiftFormField.Value) ? _shiftFormField.Value : null;
            _rejection.TCDescription = _descriptionFormField.IsVisible == true && !string.IsNullOrEmpty(_descriptionFormField.Value) ? _descriptionFormField.Value : null;
            _rejection.TradeNo = _tradeFormField.IsVisible == true && !string.IsNullOrEmpty(_tradeFormField.Value) ? _tradeFormField.Value : null;

            // A hidden amount field, or text that fails to parse in the current culture, stores 0.
            // For example, "12.50" stores 12.50.
            if (_amountFormField.IsVisible == true && decimal.TryParse(_amountFormField.Value, out var amount))
            {
                _rejection.Amount = amount;
            }
            else
            {
                _rejection.Amount = 0;
            }

            // Quantity becomes null rather than 0 when it is hidden or does not parse.
            if (_quantityFormField.IsVisible == true && decimal.TryParse(_quantityFormField.Value, out var quantity))
            {
                _rejection.JCQuantity = quantity;
            }
            else
            {
                _rejection.JCQuantity = null;
            }

            // The date changes only when parsing succeeds; otherwise the earlier TimecardTime and
            // TimecardDate stay. TimecardDate keeps only the date part, set to midnight.
            if (DateTime.TryParse(_dateFormField.Value, out var dateValue))
            {
                _rejection.TimecardTime = dateValue;
                _rejection.TimecardDate = dateValue.Date;
            }

            // Typed hours take priority and clear both times; for example, "7.5" gives Hours 7.5
            // with no start or stop. Visible but unparseable hours fall through to the checks
            // below.
            if (_hoursFormField.IsVisible == true && decimal.TryParse(_hoursFormField.Value, out var hoursValue))
            {
                _rejection.Hours = hoursValue;
                _rejection.StartTime = null;
                _rejection.StopTime = null;
            }
            else if (_timeInOutFormField.IsVisible == true && !string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                var timeInOut = JsonConvert.DeserializeObject<TimeInOutViewModel>(_timeInOutFormField.Value);

                if (timeInOut != null)
                {
                    _rejection.Hours = timeInOut.Hours;

                    if (timeInOut.IsClockedInAndOut())
                    {
                        _rejection.StartTime = timeInOut.StartTime;
                        _rejection.StopTime = timeInOut.StopTime;
                    }
                }
            }
            else
            {
                _rejection.Hours = 0;
                _rejection.StartTime = null;
                _rejection.StopTime = null;
            }

            _rejection.JobFlag = _jobAccessoryCheckBox.Checked;
            _rejection.CostCodeFlag = _costCodeAccessoryCheckBox.Checked;
            _rejection.PhaseFlag = _phaseAccessoryCheckBox.Checked;
            _rejection.ShiftFlag = _shiftAccessoryCheckBox.Checked;
            _rejection.EquipmentFlag = _equipmentAccessoryCheckBox.Checked;
            _rejection.TradeFlag = _tradeAccessoryCheckBox.Checked;
            _rejection.EarnTypeFlag = _earnCodeAccessoryCheckBox.Checked;
            _rejection.TimecardDateFlag = _dateAccessoryCheckBox.Checked;
            _rejection.JCQuantityFlag = _quantityAccessoryCheckBox.Checked;
            _rejection.AmountFlag = _amountAccessoryCheckBox.Checked;
            // Hours and time in/out share one flag, so flagging either checkbox sets HoursFlag.
            _rejection.HoursFlag = _hoursAccessoryCheckBox.Checked || _timeInOutAccessoryCheckBox.Checked ? true : false;
            _rejection.TCDescriptionFlag = _descriptionAccessoryCheckBox.Checked;
        }
    }
}
