/*
 * Shows one timecard approval vote as a form of lookup, date, numeric and text fields, each with a
 * flag check box, and writes the edits and flags back into that vote. NewInstance stores the vote
 * as JSON in the fragment arguments, and OnCreate turns it back into _approval. OnViewCreated
 * always runs SetViews first; on a fresh start it then loads company settings and fills the fields
 * from _approval, and on a recreated view it restores check boxes, buttons and labels from the
 * saved bundle. Lookup and time pickers return through OnActivityResult, keyed by RequestCode. The
 * earn code, job and phase handlers show, hide, enable or clear the fields that depend on them. A
 * caller gets the edited vote by calling UpdateApprovalFromFields and then reading Approval.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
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
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using ApprovalVoteMethod = CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.ApprovalVoteMethod;
using TimecardApprovalStatus = CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// Holds the vote in _approval and the edit state in the views. Each lookup field keeps a
    /// display string in Text and a key string in Value, and UpdateApprovalFromFields reads Value,
    /// not Text.
    /// </summary>
    public class EditTimeCardApprovalFragment : BaseFragment
    {
        /// <summary>
        /// Request codes for StartActivityForResult, sent as the member's integer value, so
        /// JobField is 0 and TimeInOutField is 7. Every caller and the switch in OnActivityResult
        /// cast the same enum, so a reorder changes the numbers on both sides together.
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
            TimeInOutField,
        }

        /// <summary>
        /// The argument key is the member name from ToString, "Approval", used both when writing it
        /// in NewInstance and when reading it in OnCreate.
        /// </summary>
        private enum ArgumentKeys
        {
            Approval,
        }

        /// <summary>
        /// Each member name, through ToString, is a bundle key. OnSaveInstanceState writes every
        /// key and OnViewCreated reads them back, so renaming a member changes the key on both
        /// sides at once.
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
            HoursAccessoryButtonEnabled,
            TimeInOutAccessoryButtonEnabled,
            RejectionNoteTextViewText,
            SubmittedByTextViewText,
            ApprovalStatusTextViewText,
            VoteCountTextViewText,
            VoteCountVisibile
        }

        /// <summary>
        /// Form fields filled from _approval in ReloadApprovalFieldsAsync and read back through
        /// their Value in UpdateApprovalFromFields.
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
        /// Flag check boxes placed as accessory views on the fields. UpdateApprovalFromFields
        /// copies each one into the matching flag property of the vote.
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
        /// Buttons inside the hours and time in/out accessory layouts that swap which of those two
        /// fields is visible.
        /// </summary>
        private Button _hoursAccessoryButton;
        private Button _timeInOutAccessoryButton;

        /// <summary>
        /// Labels for status, submitter, rejection note and vote count. Their text is saved and
        /// restored by hand along with the check boxes.
        /// </summary>
        private TextView _statusTextView;
        private TextView _submittedByTextView;
        private TextView _rejectionNoteTextView;
        private TextView _voteCountTextView;
        /// <summary>
        /// Its background is set to the colour that GetStatusColor picks for the vote status.
        /// </summary>
        private RelativeLayout _voteDetailsRelativeLayout;

        /// <summary>
        /// The vote being edited. It is set once in OnCreate, read while the fields are filled, and
        /// overwritten in place by UpdateApprovalFromFields. RetainInstance keeps this object when
        /// the configuration changes.
        /// </summary>
        private ApprovalGroupApprovalVote _approval;
        public ApprovalGroupApprovalVote Approval => _approval;

        /// <summary>
        /// Stays null until ReloadCompanySettingsAsync runs, and also when the service returns no
        /// settings. The restore branch of OnViewCreated does not reload it, so the handlers read
        /// it through null checks.
        /// </summary>
        private CompanySetting _companySetting;

        /// <summary>
        /// Supplies company settings to ReloadCompanySettingsAsync.
        /// </summary>
        [ServiceDependency]
        ISettingsService _settingsService;
        /// <summary>
        /// Looks up earn codes and classifies their earn type in EarnCodeFormField_OnValueChanged.
        /// </summary>
        [ServiceDependency]
        IMaintenanceService _maintenanceService;

        /// <summary>
        /// Stores the vote as a JSON string under the Approval argument key so it survives in the
        /// arguments bundle. RetainInstance is set to true. A null vote is stored as the JSON text
        /// "null", which is not empty, so OnCreate turns it back into null instead of building a
        /// default vote.
        /// </summary>
        public static EditTimeCardApprovalFragment NewInstance(ApprovalGroupApprovalVote approval)
        {
            EditTimeCardApprovalFragment retFragment = new EditTimeCardApprovalFragment {RetainInstance = true};
            Bundle retBundle = new Bundle();
            retBundle.PutString(ArgumentKeys.Approval.ToString(), JsonConvert.SerializeObject(approval));
            retFragment.Arguments = retBundle;
            return retFragment;
        }

        /// <summary>
        /// Rebuilds _approval from the JSON argument. A new default vote is created only when the
        /// argument is missing or empty. Arguments itself is expected to be set, as NewInstance
        /// does.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.Approval.ToString())))
            {
                _approval = JsonConvert.DeserializeObject<ApprovalGroupApprovalVote>(Arguments.GetString(ArgumentKeys.Approval.ToString()));
                return;
            }
            //Create a new approval with default flags
            _approval = new ApprovalGroupApprovalVote();
        }

        /// <summary>
        /// Inflates the edit layout and returns whatever CreateViewSwitcher builds around it as the
        /// fragment's view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_timecard_approval_edit, container, false);

            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// SetViews must run before either branch, because both branches use the view fields it
        /// assigns. The method is async void, so the load runs after this override returns.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // On a fresh start, settings are awaited before the fields are filled. Setting-driven
            // visibility such as the phase field is therefore in place first, and _companySetting
            // is set if the service returned settings.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    //Get company settings
                    await ReloadCompanySettingsAsync();
                    await ReloadApprovalFieldsAsync();
                });
            }
            else
            {
                //Restore the Accessory button state
                _timeInOutAccessoryButton.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.TimeInOutAccessoryButtonVisible.ToString());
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
                _hoursAccessoryButton.Enabled = savedInstanceState.GetBoolean(SavedInstanceState.HoursAccessoryButtonEnabled.ToString(), _hoursAccessoryButton.Enabled);
                _timeInOutAccessoryButton.Enabled = savedInstanceState.GetBoolean(SavedInstanceState.TimeInOutAccessoryButtonEnabled.ToString(), _timeInOutAccessoryButton.Enabled);

                // Missing label keys fall back to an empty string. The form field texts are not
                // set in this branch.
                _statusTextView.Text = savedInstanceState.GetString(SavedInstanceState.ApprovalStatusTextViewText.ToString(), string.Empty);
                _submittedByTextView.Text = savedInstanceState.GetString(SavedInstanceState.SubmittedByTextViewText.ToString(), string.Empty);
                _rejectionNoteTextView.Text = savedInstanceState.GetString(SavedInstanceState.RejectionNoteTextViewText.ToString(), string.Empty);

                _voteCountTextView.Text = savedInstanceState.GetString(SavedInstanceState.VoteCountTextViewText.ToString(), string.Empty);
                _voteCountTextView.Visibility = (ViewStates) savedInstanceState.GetInt(SavedInstanceState.VoteCountVisibile.ToString());
                // On restore the colour comes from CurrentUserStatus of the retained vote, while
                // the fresh path in ReloadApprovalFieldsAsync uses Status.
                _voteDetailsRelativeLayout.SetBackgroundResource(GetStatusColor(_approval.CurrentUserStatus));
            }
        }

        /// <summary>
        /// Writes every key that the restore branch of OnViewCreated reads. Visibility is stored as
        /// the int value of ViewStates, and the labels are stored as strings.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            //Save the state of the Accessory button (visible in this instance)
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
            outState.PutBoolean(SavedInstanceState.HoursAccessoryButtonEnabled.ToString(), _hoursAccessoryButton.Enabled);
            outState.PutBoolean(SavedInstanceState.TimeInOutAccessoryButtonEnabled.ToString(), _timeInOutAccessoryButton.Enabled);

            outState.PutString(SavedInstanceState.ApprovalStatusTextViewText.ToString(), _statusTextView.Text);
            outState.PutString(SavedInstanceState.SubmittedByTextViewText.ToString(), _submittedByTextView.Text);
            outState.PutString(SavedInstanceState.RejectionNoteTextViewText.ToString(), _rejectionNoteTextView.Text);

            outState.PutString(SavedInstanceState.VoteCountTextViewText.ToString(), _voteCountTextView.Text);
            outState.PutInt(SavedInstanceState.VoteCountVisibile.ToString(), (int)_voteCountTextView.Visibility);
        }

        /// <summary>
        /// Only Result.Ok is handled, so a cancelled picker leaves the field as it was. Job, Phase
        /// and Earn Code have OnValueChanged handlers subscribed in SetViews that react to a new
        /// key.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            //Check to see if the requestCode is one that is expected and the resultCode is okay
            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.JobField:
                    {
                        //Deserialize the object from the result and assign it to the correct FormField
                        ItemListViewModel item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _jobFormField.Text = item.FullDescription;
                        _jobFormField.Value = item.No;
                            break;
                    }
                    case (int)RequestCode.PhaseField:
                    {
                        ItemListViewModel item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _phaseFormField.Text = item.FullDescription;
                        _phaseFormField.Value = item.No;
                        break;
                    }
                    case (int)RequestCode.CostCodeField:
                    {
                        ItemListViewModel item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _costCodeFormField.Text = item.FullDescription;
                        _costCodeFormField.Value = item.No;
                        break;
                    }
                    case (int)RequestCode.ShiftField:
                    {
                        ItemListViewModel item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _shiftFormField.Text = item.FullDescription;
                        _shiftFormField.Value = item.No;
                        break;
                    }
                    case (int)RequestCode.TradeField:
                    {
                        ItemListViewModel item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _tradeFormField.Text = item.FullDescription;
                        _tradeFormField.Value = item.No;
                        break;
                    }
                    case (int)RequestCode.EquipmentField:
                    {
                        ItemListViewModel item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _equipmentFormField.Text = item.FullDescription;
                        _equipmentFormField.Value = item.No;
                        break;
                    }
                    // The time in/out picker returns a whole view-model JSON string. It is shown
                    // formatted and also kept verbatim as Value, so TimeInOutFormField_Click can
                    // hand it back and UpdateApprovalFromFields can parse it.
                    case (int)RequestCode.TimeInOutField:
                    {
                        string timeInOutString = data.GetStringExtra(TimeCardHoursActivity.IntentExtra.SelectedTimeInOut.ToString());
                        TimeInOutViewModel item = JsonConvert.DeserializeObject<TimeInOutViewModel>(timeInOutString);
                        // For example, a start of 8:00 AM, a stop of 4:30 PM and 8.5 hours read
                        // "8:00 AM - 4:30 PM (8.50 hrs)". The exact time format follows the
                        // current culture.
                        _timeInOutFormField.Text = item.StartTime.Value.ToShortTimeString() + " - " + item.StopTime.Value.ToShortTimeString() + " (" + item.Hours.ToString("F2") + " hrs)";
                        _timeInOutFormField.Value = timeInOutString;
                        break;
                    }
                    case (int)RequestCode.EarnCodeField:
                    {
                        ItemListViewModel item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _earnCodeFormField.Text = item.FullDescription;
                        _earnCodeFormField.Value = item.No;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Binds every view reference, subscribes the handlers, sets input types and filters, and
        /// builds the accessory views. It runs on each OnViewCreated, so each new view tree gets
        /// its own subscriptions.
        /// </summary>
        private void SetViews(View view)
        {
            //FormFieldEditTexts
            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.jobFormField);
            _costCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.costCodeFormField);
            _phaseFormField = view.FindViewById<FormFieldEditText>(Resource.Id.phaseFormField);
            _shiftFormField = view.FindViewById<FormFieldEditText>(Resource.Id.shiftFormField);
            _equipmentFormField = view.FindViewById<FormFieldEditText>(Resource.Id.equipmentFormField);
            _tradeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.tradeFormField);
            _earnCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.earnCodeFormField);
            _dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.dateFormField);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.descriptionFormField);
            _amountFormField = view.FindViewById<FormFieldEditText>(Resource.Id.amountFormField);
            _hoursFormField = view.FindViewById<FormFieldEditText>(Resource.Id.hoursFormField);
            _timeInOutFormField = view.FindViewById<FormFieldEditText>(Resource.Id.timeInOutFormField);
            _quantityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.quantityFormField);
            _statusTextView = view.FindViewById<TextView>(Resource.Id.approvalStatusTextView);
            _submittedByTextView = view.FindViewById<TextView>(Resource.Id.submittedByTextView);
            _rejectionNoteTextView = view.FindViewById<TextView>(Resource.Id.rejectionNoteTextView);
            _voteCountTextView = view.FindViewById<TextView>(Resource.Id.voteCountTextView);
            _voteDetailsRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.voteDetailsRelativeLayout);

            //Event handlers
            _jobFormField.Click += JobFormField_Click;
            _jobFormField.OnClearClick +=  JobFormField_OnClearClick;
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
            // Only the typed fields copy their text into Value. The lookup fields get Value from
            // OnActivityResult or the date picker instead.
            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            _amountFormField.TextChanged += FormFieldEditText_TextChanged;
            _hoursFormField.TextChanged += FormFieldEditText_TextChanged;
            _quantityFormField.TextChanged += FormFieldEditText_TextChanged;

            //InputTypes
            _quantityFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned;
            _hoursFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _amountFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.InputType = InputTypes.ClassText | InputTypes.TextVariationShortMessage | InputTypes.TextFlagAutoCorrect;

            //Input Filters
            _quantityFormField.SetInputFilter(new QuantityInputFilter());
            _hoursFormField.SetInputFilter(new HoursInputFilter());
            _amountFormField.SetInputFilter(new AmountInputFilter());

            //AccessoryViews
            _jobAccessoryCheckBox = _jobFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _costCodeAccessoryCheckBox = _costCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _phaseAccessoryCheckBox = _phaseFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _shiftAccessoryCheckBox = _shiftFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _equipmentAccessoryCheckBox = _equipmentFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _tradeAccessoryCheckBox = _tradeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _earnCodeAccessoryCheckBox = _earnCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _dateAccessoryCheckBox = _dateFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _descriptionAccessoryCheckBox = _descriptionFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _amountAccessoryCheckBox = _amountFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);
            _quantityAccessoryCheckBox = _quantityFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.accessory_approval_flag_view);

            //Set the parent layout this way so we can access all of its children
            LinearLayout hoursAccessoryView = _hoursFormField.SetAccessoryView<LinearLayout>(Resource.Layout.accessory_approval_flag_and_buttons_view);
            _hoursAccessoryCheckBox = hoursAccessoryView.FindViewById<FlagCheckBox>(Resource.Id.flagCheckBox);
            _hoursAccessoryCheckBox.OnCheckChanged += TimeAndHoursAccessoryCheckBox_OnCheckChanged;
            _hoursAccessoryButton = hoursAccessoryView.FindViewById<Button>(Resource.Id.accessoryButton);
            // Each button is labelled with the field it switches to: the button on the hours field
            // shows time in/out, and the button on the time in/out field shows hours.
            _hoursAccessoryButton.Text = GetString(Resource.String.Timecard_TimeInOut);
            _hoursAccessoryButton.Click += HoursAccessoryButton_Click;

            //Set the parent layout this way so we can access all of its children
            LinearLayout timeInOutAccessoryView = _timeInOutFormField.SetAccessoryView<LinearLayout>(Resource.Layout.accessory_approval_flag_and_buttons_view);
            _timeInOutAccessoryCheckBox = timeInOutAccessoryView.FindViewById<FlagCheckBox>(Resource.Id.flagCheckBox);
            _timeInOutAccessoryCheckBox.OnCheckChanged += TimeAndHoursAccessoryCheckBox_OnCheckChanged;
            _timeInOutAccessoryButton = timeInOutAccessoryView.FindViewById<Button>(Resource.Id.accessoryButton);
            _timeInOutAccessoryButton.Text = GetString(Resource.String.Timecard_Hours);
            _timeInOutAccessoryButton.Click += TimeInOutAccessoryButton_Click;
        }

        /// <summary>
        /// Both boxes always end up with the same value, and UpdateApprovalFromFields sets
        /// HoursFlag if either one is checked.
        /// </summary>
        private void TimeAndHoursAccessoryCheckBox_OnCheckChanged(object sender, bool e)
        {
            //The onCheckChanged for the timeinout and hours accessory checkbox is kinda weird.
            //The flagservice checks a boolean property over on the approval object for the time
            //comming back from the ess service.  eg timein timeout or hours.  For the UI
            //we only offer one control for the checkbox. This one we are doing both.
            //so we can leave the hours and time in flag control settings alone.   We dont
            //tie the checkbox to the edittext show/hide status.  If the edttext is hidden
            //its does not mean that this properties checkbox is not checked. Its only the
            //interface for the user to swap to the other control.
            _timeInOutAccessoryCheckBox.Checked = e;
            _hoursAccessoryCheckBox.Checked = e;
        }

        /// <summary>
        /// Swaps to hours without clearing either field. UpdateApprovalFromFields reads whichever
        /// field is visible, so the value kept in the hidden field is ignored until it is shown
        /// again.
        /// </summary>
        private void TimeInOutAccessoryButton_Click(object sender, EventArgs e)
        {
            _timeInOutFormField.IsVisible = false;
            _hoursFormField.IsVisible = true;
        }

        /// <summary>
        /// Swaps from hours to time in/out. Both values stay in their fields.
        /// </summary>
        private void HoursAccessoryButton_Click(object sender, EventArgs e)
        {
            _timeInOutFormField.IsVisible = true;
            _hoursFormField.IsVisible = false;
        }

        /// <summary>
        /// Value must track the typed text because UpdateApprovalFromFields parses Value. A hidden
        /// field keeps its last Value, so it can be restored when shown again.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Keep track of the last entered information so we can restore it if the fields become visible again
            ((FormFieldEditText)sender).Value = e.Text.ToString();
        }

        private void TimeInOutFormField_Click(object sender, EventArgs e)
        {
            //Start the timeInOutDetailsFragment window so the user can enter what they clocked in and out.
            //if this formFieldEdittext has a value we want to restore it the next time they open the time in and out window
            Intent intent = new Intent(Context, typeof(TimeCardHoursActivity));
            if (!string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                intent.PutExtra(TimeCardHoursActivity.IntentExtra.TimeInOutViewModel.ToString(), _timeInOutFormField.Value);
            }
            // The picker's answer comes back in the TimeInOutField case of OnActivityResult.
            StartActivityForResult(intent, (int)RequestCode.TimeInOutField);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Clearing the earn code clears and hides every measurement field, so
        /// UpdateApprovalFromFields then stores Amount 0 and Hours 0. Quantity follows
        /// ShowQuantity, or keeps its current visibility when no settings are loaded.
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
        /// Looks up the chosen earn code by its number. If no earn code is found, or its type is
        /// neither hours nor amount, no visibility changes. The method is async void, so it runs
        /// after the event returns.
        /// </summary>
        private async void EarnCodeFormField_OnValueChanged(object sender, string e)
        {
            await LoadAsync(async () =>
            {
                //Change the visibility of the fields depending on what EarnType
                //was chosen. The visibility of these fields is only affected by the Earn Code because
                //Time In&Out/Hours = EarnType Hours
                //Amt = EarnType Amount
                EarnCodes earnCode = await _maintenanceService.GetEarnCodeByNoAsync(e, false, true);
                if (earnCode != null)
                {
                    if (_maintenanceService.IsEarnTypeHours(earnCode.earn_type_flag))
                    {
                        //This control shows timein/out or Hours
                        //and also show quantity if company settings allow it
                        if (_companySetting != null)
                        {
                            if (_companySetting.IsTimeInOutReq)
                            {
                                //If Time In and Out is required always show the controls
                                //and force the use of TimeInOut. Hide the switch button
                                _timeInOutFormField.IsVisible = true;
                                _hoursFormField.IsVisible = false;
                                //If Time In and Time Out is required we do not show the button to allow Hours
                                //because this is a different unit of measurement and the labor code gets saved to the database differently
                                _timeInOutAccessoryButton.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                //Adjust the visibility depending on if the Time In and Out field has a value
                                //If the EditText has a value then show it otherwise show the Hours EditText.
                                //NOTE: Text may be empty
                                if (!string.IsNullOrEmpty(_timeInOutFormField.Text))
                                {
                                    _hoursFormField.IsVisible = false;
                                    _timeInOutFormField.IsVisible = true;
                                }
                                else
                                    //Otherwise we want to use hours (this is the default)
                                {
                                    _hoursFormField.IsVisible = true;
                                    _timeInOutFormField.IsVisible = false;
                                }
                            }
                        }

                        // An hours-type earn code never uses amount, so the amount field is hidden
                        // whatever the settings say.
                        _amountFormField.IsVisible = false;
                        _quantityFormField.IsVisible = _companySetting?.ShowQuantity ?? _quantityFormField.IsVisible;
                    }
                    else if (_maintenanceService.IsEarnTypeAmount(earnCode.earn_type_flag))
                    {
                        //This control should only show amount
                        _amountFormField.IsVisible = true;
                        _hoursFormField.IsVisible = false;
                        _timeInOutFormField.IsVisible = false;
                        _quantityFormField.IsVisible = false;
                    }
                }
            });
        }

        /// <summary>
        /// Opens the earn code list. The pick returns through the EarnCodeField case of
        /// OnActivityResult.
        /// </summary>
        private void EarnCodeFormField_Click(object sender, EventArgs e)
        {
            //Call through to start an intent
            StartItemListActivity((int)RequestCode.EarnCodeField, MaintenanceItemType.EarnCode);
        }

        /// <summary>
        /// Opens the equipment list, which returns through the EquipmentField case.
        /// </summary>
        private void EquipmentFormField_Click(object sender, EventArgs e)
        {
            //Call through to start an intent
            StartItemListActivity((int)RequestCode.EquipmentField, MaintenanceItemType.Equipment);
        }

        /// <summary>
        /// Opens the trade list, which returns through the TradeField case.
        /// </summary>
        private void TradeFormField_Click(object sender, EventArgs e)
        {
            //Call through to start an intent
            StartItemListActivity((int)RequestCode.TradeField, MaintenanceItemType.Trade);
        }

        /// <summary>
        /// Opens the shift list, which returns through the ShiftField case.
        /// </summary>
        private void ShiftFormField_Click(object sender, EventArgs e)
        {
            //Call through to start an intent
            StartItemListActivity((int)RequestCode.ShiftField, MaintenanceItemType.Shift);
        }

        /// <summary>
        /// The cost code list is narrowed by the current job key, and by the phase key only while
        /// the phase field is shown. When IsPhaseEnabled hides phase, null is passed so only the
        /// job applies.
        /// </summary>
        private void CostCodeFormField_Click(object sender, EventArgs e)
        {
            //Call through to start an intent
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value, _phaseFormField.IsVisible ? _phaseFormField.Value : null);
        }

        /// <summary>
        /// Phase choices depend on the chosen job, so the job key is passed along.
        /// </summary>
        private void PhaseFormField_Click(object sender, EventArgs e)
        {
            //Call through to start an intent
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }

        /// <summary>
        /// Cost codes are narrowed by phase, so a new phase clears any earlier cost code choice and
        /// unlocks the field.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            //If a phase is selected then enable/clear the cost code
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// With no phase the cost code cannot be chosen, so it is cleared and locked.
        /// </summary>
        private void PhaseFormField_OnClearClick(object sender, EventArgs e)
        {
            _costCodeFormField.IsEnabled = false;
            _costCodeFormField.Clear();
        }

        private void JobFormField_Click(object sender, EventArgs e)
        {
            //Call through to start an intent
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        /// <summary>
        /// The field that depends on the job is phase when phase is shown, otherwise cost code.
        /// When phase is shown, cost code is left alone here and is reset later by the phase
        /// handler.
        /// </summary>
        private void JobFormField_OnValueChanged(object sender, string e)
        {
            //If a job is selected then enable/clear either (cost code or pase)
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
        /// Mirrors JobFormField_OnValueChanged, but locks the dependent field instead of unlocking
        /// it.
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
        /// The picker is seeded with the current Value, a short date string. Both the picker seed
        /// and UpdateApprovalFromFields read this string back.
        /// </summary>
        private void DateFormField_Click(object sender, EventArgs e)
        {
            //Create the date picker
            DatePickerDialogFragment datePickerDialog = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            datePickerDialog.OnDateSelected += (s, args) =>
            {
                //Set the value for both the text and the value so we can get it back later.
                _dateFormField.Text = args.ToLongDateString();
                _dateFormField.Value = args.ToShortDateString();
            };
            datePickerDialog.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        /// <summary>
        /// Fills each field from _approval: the description goes to Text, the key goes to
        /// UserDefault, and the flag box comes from IsFieldFlagged with the field's FieldTag. The
        /// final await is on a completed task, so the whole method runs synchronously.
        /// </summary>
        private async Task ReloadApprovalFieldsAsync()
        {
            //Job
            _jobFormField.Text = _approval.job_full_description;
            _jobFormField.UserDefault = _approval.JobNo;
            _jobAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_jobFormField.FieldTag);

            //Phase
            _phaseFormField.Text = _approval.phase_full_description;
            _phaseFormField.UserDefault = _approval.PhaseNo;
            _phaseAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_phaseFormField.FieldTag);

            //Cost Code
            _costCodeFormField.Text = _approval.cost_code_full_description;
            _costCodeFormField.UserDefault = _approval.CostCodeNo;
            _costCodeAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_costCodeFormField.FieldTag);

            //Shift
            _shiftFormField.Text = _approval.shift_full_description;
            _shiftFormField.UserDefault = _approval.ShiftNo;
            _shiftAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_shiftFormField.FieldTag);

            //Equipment
            _equipmentFormField.Text = _approval.equipment_full_description;
            _equipmentFormField.UserDefault = _approval.EquipmentNo;
            _equipmentAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_equipmentFormField.FieldTag);

            //Trade
            _tradeFormField.Text = _approval.trade_full_description;
            _tradeFormField.UserDefault = _approval.TradeNo;
            _tradeAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_tradeFormField.FieldTag);

            //Earn Code
            _earnCodeFormField.Text = _approval.earn_code_full_description;
            _earnCodeFormField.UserDefault = _approval.EarnTypeNo;
            _earnCodeAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_earnCodeFormField.FieldTag);

            //Date
            if (_approval.TimecardTime.HasValue)
            {
                _dateFormField.Text = _approval.TimecardTime.Value.ToLongDateString();
                _dateFormField.UserDefault = _approval.TimecardTime.Value.ToShortDateString();
            }
            _dateAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_dateFormField.FieldTag);


            //Quantity
            if (_approval.JCQuantity.HasValue)
            {
                _quantityFormField.Text = _approval.JCQuantity.Value.ToString();
                _quantityFormField.UserDefault = _approval.JCQuantity.Value.ToString();
            }
            _quantityAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_quantityFormField.FieldTag);

            //Amount
            _amountFormField.Text = _approval.Amount.ToString();
            _amountFormField.UserDefault = _approval.Amount.ToString();
            _amountAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_amountFormField.FieldTag);

            //Description
            _descriptionFormField.Text = _approval.TCDescription;
            _descriptionFormField.UserDefault = _approval.TCDescription;
            _descriptionAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_descriptionFormField.FieldTag);

            //Definition of has start and has stop which equals that
            //Hours
            //TimeIn
            //TimeOut
            if (_approval.StartTime.HasValue && _approval.StopTime.HasValue)
            {
                TimeInOutViewModel model = new TimeInOutViewModel
                {
                    StartTime = _approval.StartTime.Value,
                    StopTime = _approval.StopTime.Value,
                    Hours = (decimal) ((_approval.StopTime.Value - _approval.StartTime.Value).TotalHours)
                };
                _timeInOutFormField.Text = model.StartTime.Value.ToShortTimeString() + " - " + model.StopTime.Value.ToShortTimeString() + " (" + model.Hours.ToString("F2") + " hrs)";
                _timeInOutFormField.UserDefault = JsonConvert.SerializeObject(model);
                _timeInOutAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_hoursFormField.FieldTag);
                _hoursFormField.IsVisible = false;
                _timeInOutFormField.IsVisible = true;
            }
            else
            {
                //Hours Only
                //Hours
                //Set the hours and the checkbox state
                _hoursFormField.Text = _approval.Hours.ToString();
                _hoursFormField.UserDefault = _approval.Hours.ToString();
                _hoursAccessoryCheckBox.Checked = _approval.IsFieldFlagged(_hoursFormField.FieldTag);
                _hoursFormField.IsVisible = true;
                _timeInOutFormField.IsVisible = false;
            }
            
            //Approval status
            _statusTextView.Text = GetStatusDescription(_approval.Status);
            _voteDetailsRelativeLayout.SetBackgroundResource(GetStatusColor(_approval.Status));

            //Vote count
            if (_approval.ApprovalVoteMethod == (int)ApprovalVoteMethod.AllMustApprove && _approval.TotalRequiredApprovers > 1)
            {
                _voteCountTextView.Visibility = ViewStates.Visible;
                _voteCountTextView.Text = GetVoteCount(_approval);
            }
            else
            {
                _voteCountTextView.Visibility = ViewStates.Gone;
            }

            //Person submitted by
            _submittedByTextView.Text = "Submitted By: " + _approval.CreatedBy;

            //Rejection note
            if (_approval.CurrentUserStatus == (byte) TimecardApprovalStatus.PendingRejected)
                _rejectionNoteTextView.Text = "Note: " + _approval.EditNote;
            else
                _rejectionNoteTextView.Text = string.Empty;

            //Determine if the fields are editable
            bool isFieldEnabled = GetStatusEnabled((byte) _approval.ApprovalVoteMethod, _approval.Status);

            LoopFields((ViewGroup)View, (formfield =>
            {
                formfield.IsEnabled = isFieldEnabled;
            }));
            _hoursAccessoryButton.Enabled = isFieldEnabled;
            _timeInOutAccessoryButton.Enabled = isFieldEnabled;

            await Task.FromResult(true);
        }

        /// <summary>
        /// Formats approvals given over approvals required. For example, 2 given of 3 required
        /// gives "2/3".
        /// </summary>
        string GetVoteCount(ApprovalGroupApprovalVote approval)
        {
            return $"{approval.TotalApprovals}/{approval.TotalRequiredApprovers}";
        }

        /// <summary>
        /// When no settings come back, every field keeps the visibility and required state set by
        /// the layout. IsPhaseEnabled decides whether the job handlers drive phase or cost code.
        /// </summary>
        async Task ReloadCompanySettingsAsync()
        {
            //Get the company settings to paint the form in the correct way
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
                _phaseFormField.IsVisible = _companySetting.IsPhaseEnabled;
            }
        }

        /// <summary>
        /// Copies the visible fields back into _approval. A hidden or empty lookup becomes null, a
        /// hidden or unparsable amount becomes 0, and a hidden or unparsable quantity becomes null.
        /// </summary>
        public void UpdateApprovalFromFields()
        {
            //Set all of the object properties from the UI first

            _approval.CostCodeNo = _costCodeFormField.IsVisible && !string.IsNullOrEmpty(_costCodeFormField.Value) ? _costCodeFormField.Value : null;
            _approval.EarnTypeNo = _earnCodeFormField.IsVisible && !string.IsNullOrEmpty(_earnCodeFormField.Value) ? _earnCodeFormField.Value : null;
            _approval.EquipmentNo = _equipmentFormField.IsVisible && !string.IsNullOrEmpty(_equipmentFormField.Value) ? _equipmentFormField.Value : null;
            _approval.JobNo = _jobFormField.IsVisible && !string.IsNullOrEmpty(_jobFormField.Value) ? _jobFormField.Value : null;
            _approval.PhaseNo = _phaseFormField.IsVisible && !string.IsNullOrEmpty(_phaseFormField.Value) ? _phaseFormField.Value : null;
            _approval.ShiftNo = _shiftFormField.IsVisible && !string.IsNullOrEmpty(_shiftFormField.Value) ? _shiftFormField.Value : null;
            _approval.TCDescription = _descriptionFormField.IsVisible && !string.IsNullOrEmpty(_descriptionFormField.Value) ? _descriptionFormField.Value : null;
            _approval.TradeNo = _tradeFormField.IsVisible && !string.IsNullOrEmpty(_tradeFormField.Value) ? _tradeFormField.Value : null;

            if (_amountFormField.IsVisible && decimal.TryParse(_amountFormField.Value, out decimal validatedAmount))
                _approval.Amount = validatedAmount;
            else
                _approval.Amount = 0;

            if (_quantityFormField.IsVisible && decimal.TryParse(_quantityFormField.Value, out decimal validatedQuantity))
                _approval.JCQuantity = validatedQuantity;
            else
                _approval.JCQuantity = null;

            // A date that does not parse leaves TimecardTime and TimecardDate as they already
            // were. A parsed date writes the full value to TimecardTime and only its date part to
            // TimecardDate.
            DateTime validatedTimeCardTime;
            if (DateTime.TryParse(_dateFormField.Value, out validatedTimeCardTime))
            {
                _approval.TimecardTime = validatedTimeCardTime;
                _approval.TimecardDate = validatedTimeCardTime.Date;
            }

            // Visible hours with a number wins and clears both times. Otherwise visible time
            // in/out takes its hours from the stored JSON. Otherwise Hours becomes 0. For example,
            // a visible hours field with an empty Value falls to the last branch when time in/out
            // is hidden.
            if (_hoursFormField.IsVisible && decimal.TryParse(_hoursFormField.Value, out decimal validatedHours))
            {
                _approval.Hours = validatedHours;
                _approval.StartTime = null;
                _approval.StopTime = null;
            }
            else if (_timeInOutFormField.IsVisible && !string.IsNullOrEmpty(_timeInOutFormField.Value))
            {
                TimeInOutViewModel timeInOutViewModel = JsonConvert.DeserializeObject<TimeInOutViewModel>(_timeInOutFormField.Value);
                if (timeInOutViewModel != null)
                {
                    _approval.Hours = timeInOutViewModel.Hours;
                    // Start and stop are copied only for a full clock-in and clock-out. Otherwise
                    // StartTime and StopTime keep whatever the vote already held.
                    if (timeInOutViewModel.IsClockedInAndOut())
                    {
                        _approval.StartTime = timeInOutViewModel.StartTime.Value;
                        _approval.StopTime = timeInOutViewModel.StopTime.Value;
                    }
                }
            }
            else
            {
                _approval.Hours = 0;
                _approval.StartTime = null;
                _approval.StopTime = null;
            }

            //Set all of the flags from the UI
            _approval.JobFlag = _jobAccessoryCheckBox.Checked;
            _approval.CostCodeFlag = _costCodeAccessoryCheckBox.Checked;
            _approval.PhaseFlag = _phaseAccessoryCheckBox.Checked;
            _approval.ShiftFlag = _shiftAccessoryCheckBox.Checked;
            _approval.EquipmentFlag = _equipmentAccessoryCheckBox.Checked;
            _approval.TradeFlag = _tradeAccessoryCheckBox.Checked;
            _approval.EarnTypeFlag = _earnCodeAccessoryCheckBox.Checked;
            _approval.TimecardDateFlag = _dateAccessoryCheckBox.Checked;
            _approval.JCQuantityFlag = _quantityAccessoryCheckBox.Checked;
            _approval.AmountFlag = _amountAccessoryCheckBox.Checked;
            // Hours and time in/out share one flag on the vote, so either check box sets
            // HoursFlag.
            if (_hoursAccessoryCheckBox.Checked || _timeInOutAccessoryCheckBox.Checked)
            {
                _approval.HoursFlag = true; 
            }
            else
            {
                _approval.HoursFlag = false;
            }
            _approval.TCDescriptionFlag = _descriptionAccessoryCheckBox.Checked;

        }

        /// <summary>
        /// Any vote using AllMustApprove is read-only. Otherwise editing stays open unless the
        /// status is PendingApproval or PendingRejected, so Unreviewed and any other status return
        /// true.
        /// </summary>
        bool GetStatusEnabled(byte approvalVoteMethod, byte status)
        {
            bool returnValue = true;
            //If it is not user based then return false
            if (approvalVoteMethod == (int)ApprovalVoteMethod.AllMustApprove)
            {
                return false;
            }

            if (status == (byte)TimecardApprovalStatus.PendingApproval || status == (byte)TimecardApprovalStatus.PendingRejected)
            {
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Maps the three known statuses to resource strings. Any other value returns an empty
        /// string.
        /// </summary>
        string GetStatusDescription(byte status)
        {
            string returnValue = string.Empty;
            switch (status)
            {
                case (byte)TimecardApprovalStatus.Unreviewed:
                    returnValue = GetString(Resource.String.Approval_StatusPending);
                    break;
                case (byte) TimecardApprovalStatus.PendingRejected:
                    returnValue = GetString(Resource.String.Approval_StatusRejected);
                    break;
                case (byte) TimecardApprovalStatus.PendingApproval:
                    returnValue = GetString(Resource.String.Approval_StatusApproved);
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns a colour resource id for SetBackgroundResource. Unmapped statuses get the
        /// platform's transparent colour, so the layout shows no status colour.
        /// </summary>
        int GetStatusColor(byte status)
        {
            int returnValue;
            switch (status)
            {
                case (byte)TimecardApprovalStatus.Unreviewed:
                    returnValue = Resource.Color.azure_radiance;
                    break;
                case (byte)TimecardApprovalStatus.PendingRejected:
                    returnValue = Resource.Color.pomegranate;
                    break;
                case (byte)TimecardApprovalStatus.PendingApproval:
                    returnValue = Resource.Color.emerald;
                    break;
                default: 
                    returnValue = global::Android.Resource.Color.Transparent;
                    break;
            }
            return returnValue;
        }
    }
}
