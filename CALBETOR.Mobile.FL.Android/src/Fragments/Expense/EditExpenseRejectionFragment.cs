/*
 * Lets the user edit an expense entry that came back rejected, showing its values, its per-field
 * flags and its rejection note. NewInstance stores the expense as JSON in the fragment arguments.
 * OnViewCreated hands it to a retained view model and then calls ReloadApprovalFieldsAsync, which
 * copies the view model's data into the form fields and flag checkboxes. Picker fields open list
 * activities and take the choice back in OnActivityResult. Value-changed handlers clear and enable
 * fields down the job, phase and cost code chain, and switch the visible controls by expense
 * category type. Field edits reach the record only when UpdateApprovalFromFields copies them onto
 * the view model's active rejection.
 */
using Android.App;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Common;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ExpenseCategoryTypeEnum = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.ExpenseCategoryType.Value;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class EditExpenseRejectionFragment : BaseFragment
    {
        #region -- FormFields --
        /// <summary>
        /// Each FormFieldEditText shows a readable Text and carries a separate Value;
        /// UpdateApprovalFromFields reads only Value, so a picker or handler that sets Text alone
        /// changes nothing in the saved record.
        /// </summary>
        private FormFieldEditText _dateFormField;
        private FormFieldEditText _employeeFormField;
        private FormFieldEditText _expenseCategoryFormField;
        private FormFieldEditText _jobFormField;
        private FormFieldEditText _phaseFormField;
        private FormFieldEditText _costCodeFormField;
        private FormFieldEditText _earnCodeFormField;
        private FormFieldEditText _milesFormField;
        private FormFieldEditText _fixedRateQuantityFormField;
        private FormFieldEditText _amountFormField;
        private FormFieldEditText _descriptionFormField;
        private FormFieldEditText _paymentTypeFormField;
        #endregion -- FormFields --

        #region -- Additional Views --
        /// <summary>
        /// Shows the view model's AttachmentCount string; it is refreshed on load and after the
        /// images activity returns.
        /// </summary>
        private TextView _attachmentCountTextView;
        private Button _milesEditButton;
        /// <summary>
        /// The fixed-rate and miles layouts are shown or hidden as whole groups by the
        /// category-type methods, in addition to the visibility of the fields inside them.
        /// </summary>
        private LinearLayout _fixedRateLayout;
        private LinearLayout _milesLayout;
        private TextView _milesRateDetailsTextView;
        private TextView _fixedRateAmountTextView;
        private FloatingActionButton _attachmentsButton;
        #endregion -- Additional Views --

        #region -- Approval Views --
        private TextView _statusTextView;
        private TextView _voteCountTextView;
        private TextView _submittedByTextView;
        private TextView _rejectionNoteTextView;
        RelativeLayout _voteDetailsRelativeLayout;
        #endregion -- Approval Views --

        #region -- Accessory CheckBoxes --
        /// <summary>
        /// One flag checkbox per form field, inflated into that field's accessory slot in SetViews.
        /// ReloadApprovalFieldsAsync loads them from the view model's flags and
        /// UpdateApprovalFromFields writes them back onto the record.
        /// </summary>
        private FlagCheckBox _dateAccessoryCheckBox;
        private FlagCheckBox _employeeAccessoryCheckBox;
        private FlagCheckBox _expenseCategoryAccessoryCheckBox;
        private FlagCheckBox _jobFormAccessoryCheckBox;
        private FlagCheckBox _phaseAccessoryCheckBox;
        private FlagCheckBox _costCodeAccessoryCheckBox;
        private FlagCheckBox _earnCodeAccessoryCheckBox;
        private FlagCheckBox _milesAccessoryCheckBox;
        private FlagCheckBox _fixedRateQuantityAccessoryCheckBox;
        private FlagCheckBox _amountAccessoryCheckBox;
        private FlagCheckBox _descriptionAccessoryCheckBox;
        private FlagCheckBox _paymentTypeAccessoryCheckBox;
        #endregion -- Accessory CheckBoxes --

        #region -- ViewModel --
        /// <summary>
        /// Obtained through ViewModelProviders in OnCreate, so it outlives the views and holds the
        /// loaded rejection when the views are rebuilt.
        /// </summary>
        EditExpenseRejectionsViewModel _viewModel;
        /// <summary>
        /// While true, the category value-changed handler skips its reload of defaults and
        /// ClearMiles keeps the odometer readings. It is set only around the category setup in
        /// ReloadApprovalFieldsAsync, so the stored rejection data is not lost while its category
        /// is applied.
        /// </summary>
        private bool _isFillingFromRejection;
        /// <summary>
        /// Marks that this fragment instance has started loading the page data. Because the
        /// fragment retains its instance, the flag survives view recreation and stops a second
        /// load.
        /// </summary>
        private bool _isPageDataLoaded;
        #endregion -- ViewModel --

        #region -- Services --
        [ServiceDependency] private IApprovalsService _approvalsService;
        /// <summary>
        /// The expense, maintenance and settings services are passed to the view-model factory in
        /// OnCreate, so they must be set by the time OnCreate runs.
        /// </summary>
        [ServiceDependency] private IExpenseService _expenseService;
        [ServiceDependency] private ISettingsService _settingsService;
        [ServiceDependency] private IMaintenanceService _maintenanceService;
        /// <summary>
        /// Checked before opening the attachments screen; offline, only a toast is shown.
        /// </summary>
        [ServiceDependency] private INetworkService _networkService;
        #endregion -- Services --

        /// <summary>
        /// Members are cast to int and passed as activity request codes, and OnActivityResult casts
        /// the code back. Their implicit values (EmployeeField 0 through Image 7) therefore follow
        /// declaration order, and reordering them changes the codes.
        /// </summary>
        private enum RequestCode
        {
            EmployeeField,
            ExpenseCategory,
            JobField,
            PhaseField,
            PaymentType,
            CostCodeField,
            EarnCodeField,
            Image,
        }

        /// <summary>
        /// The member's ToString text ("ActiveRejection") is the bundle key, used both when writing
        /// and when reading the argument.
        /// </summary>
        private enum ArgumentKeys
        {
            ActiveRejection,
        }

        /// <summary>
        /// Creates the fragment for one rejected expense. The whole Timecard travels as a JSON
        /// string, so OnViewCreated works on a deserialized copy rather than on the caller's
        /// object.
        /// </summary>
        public static EditExpenseRejectionFragment NewInstance(Timecard expenseModel)
        {
            // RetainInstance keeps this fragment object, and with it fields such as
            // _isPageDataLoaded, across configuration changes. On such changes the views are
            // rebuilt, but OnCreate and OnDestroy are not called again.
            var editExpenseFragment = new EditExpenseRejectionFragment { RetainInstance = true };

            var bundle = new Bundle();
            bundle.PutString(ArgumentKeys.ActiveRejection.ToString(), JsonConvert.SerializeObject(expenseModel));
            editExpenseFragment.Arguments = bundle;

            return editExpenseFragment;
        }

        #region -- Fragment Events --
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The factory passes the three services into the view model. ViewModelProviders
            // returns the same view model for this fragment while its store lives, so loaded data
            // survives view recreation.
            _viewModel = ViewModelProviders.Of(this, new EditExpenseRejectionsViewModelFactory(_expenseService, _maintenanceService, _settingsService))
                .Get(Java.Lang.Class.FromType(typeof(EditExpenseRejectionsViewModel))) as EditExpenseRejectionsViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_edit_expense_rejection, container, false);
            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// async void because it overrides a framework callback. Work after the awaits runs later,
        /// so the views must already be bound by SetViews before any field is touched.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Must run first; every later step writes to the fields found and wired here.
            SetViews(view);

            // The view model is loaded on a fresh start, and also on restore when this fragment
            // instance has not loaded it yet, as after the process was recreated. Otherwise the
            // retained view model already holds the data and the new views are refilled from it.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                // Set before the load is awaited, so a view recreation during the load takes the
                // else branch instead of starting a second load.
                _isPageDataLoaded = true;
                await LoadAsync(async () =>
                {
                    // With no argument nothing is loaded, and the form stays as inflated and
                    // bound.
                    if (Arguments.GetString(ArgumentKeys.ActiveRejection.ToString()) != null)
                    {
                        await _viewModel.InitializePageData(JsonConvert.DeserializeObject<Timecard>(Arguments.GetString(ArgumentKeys.ActiveRejection.ToString())));
                        // Runs only after InitializePageData completes, because every field value
                        // is read from the view model.
                        await ReloadApprovalFieldsAsync();
                    }
                }
                );
            }
            else
            {
                // The retained view model already holds the rejection, so only the new views need
                // filling.
                await ReloadApprovalFieldsAsync();
            }
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelled or failed results are ignored, so the field keeps its previous Text and
            // Value.
            if (resultCode == (int)Result.Ok)
            {
                // Each picker result arrives as ItemListViewModel JSON under the SelectedItem
                // extra. FullDescription becomes the visible Text and No becomes the stored Value.
                switch ((RequestCode)requestCode)
                {
                    case RequestCode.CostCodeField:
                        {
                            var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _costCodeFormField.Text = itemListViewModel.FullDescription;
                            _costCodeFormField.Value = itemListViewModel.No;
                        }
                        break;
                    case RequestCode.PhaseField:
                        {
                            var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _phaseFormField.Text = itemListViewModel.FullDescription;
                            _phaseFormField.Value = itemListViewModel.No;
                        }
                        break;
                    case RequestCode.JobField:
                        {
                            var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _jobFormField.Text = itemListViewModel.FullDescription;
                            _jobFormField.Value = itemListViewModel.No;
                        }
                        break;
                    case RequestCode.EmployeeField:
                        {
                            var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _employeeFormField.Text = itemListViewModel.FullDescription;
                            _employeeFormField.Value = itemListViewModel.No;
                        }
                        break;
                    case RequestCode.EarnCodeField:
                        {
                            var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _earnCodeFormField.Text = itemListViewModel.FullDescription;
                            _earnCodeFormField.Value = itemListViewModel.No;
                        }
                        break;
                    case RequestCode.ExpenseCategory:
                        {
                            var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                            // Category numbers must parse as int; a non-numeric No leaves the
                            // category unchanged. The form is reconfigured for the new category
                            // before the field is filled, because that reset clears several
                            // fields.
                            if (int.TryParse(itemListViewModel.No, out int expenseCategory))
                            {
                                SetExpenseCategory(expenseCategory);
                                // Text and Value come from the view model after SetExpenseCategory
                                // rather than from the picker row, so the field matches the
                                // category the view model actually holds.
                                _expenseCategoryFormField.Text = _viewModel.ExpenseCategoryStatusDescription;
                                _expenseCategoryFormField.Value = _viewModel.ExpenseCategoryID.ToString();
                            }
                        }
                        break;
                    case RequestCode.PaymentType:
                        {
                            var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                            _paymentTypeFormField.Text = itemListViewModel.FullDescription;
                            _paymentTypeFormField.Value = itemListViewModel.No;
                        }
                        break;
                    case RequestCode.Image:
                        {
                            // The returned list replaces the view model's image list entirely, and
                            // the count label is refreshed from it.
                            var imageList = JsonConvert.DeserializeObject<List<TimecardImage>>(data.GetStringExtra(AddImagesActivity.IntentExtra.TimecardImageList.ToString()));
                            _viewModel.ResetTimecardImageList(imageList);
                            _attachmentCountTextView.Text = _viewModel.AttachmentCount;
                        }
                        break;
                }
            }
        }
        #endregion -- Fragment Events --

        #region -- Form Methods --
        /// <summary>
        /// Binds every view, subscribes handlers, sets input types and filters, and attaches a flag
        /// checkbox to each form field. Handlers are added to newly inflated views, so each view
        /// creation gets one subscription per view.
        /// </summary>
        private void SetViews(View view)
        {
            _dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_Date);
            _employeeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_Employee);
            _expenseCategoryFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_ExpenseCategory);
            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_Job);
            _costCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_CostCode);
            _phaseFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_Phase);
            _earnCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_EarnCode);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_Description);
            _amountFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_Amount);
            _milesFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_Miles);
            _milesEditButton = view.FindViewById<Button>(Resource.Id.MilesEditButton);
            _milesRateDetailsTextView = view.FindViewById<TextView>(Resource.Id.MilesRateDetailsTextView);
            _fixedRateLayout = view.FindViewById<LinearLayout>(Resource.Id.expense_approval_rejection_fixedRateLayout);
            _milesLayout = view.FindViewById<LinearLayout>(Resource.Id.expense_approval_rejection_milesLayout);
            _fixedRateQuantityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_FixedRateQuantity);
            _fixedRateAmountTextView = view.FindViewById<TextView>(Resource.Id.FixedRateAmountTextView);
            _paymentTypeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.FormField_PaymentType);
            _attachmentCountTextView = view.FindViewById<TextView>(Resource.Id.AttachmentCountTextView);
            _statusTextView = view.FindViewById<TextView>(Resource.Id.expense_approval_rejection_status_textView);
            _voteCountTextView = view.FindViewById<TextView>(Resource.Id.expense_approval_rejection_voteCountTextView);
            _submittedByTextView = view.FindViewById<TextView>(Resource.Id.expense_approval_rejection_submittedByTextView);
            _rejectionNoteTextView = view.FindViewById<TextView>(Resource.Id.expense_approval_rejection_notes_textView);
            _voteDetailsRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.expense_approval_rejection_note_relativeLayout);
            _attachmentsButton = view.FindViewById<FloatingActionButton>(Resource.Id.AttachmentsButton);

            // Date and employee have click handlers but no clear or value-changed handlers, so
            // changing them does not cascade to other fields.
            _dateFormField.Click += DateFormField_Click;
            _employeeFormField.Click += EmployeeFormField_Click;

            // Expense Category Field
            _expenseCategoryFormField.Click += ExpenseCategoryFormField_Click;
            _expenseCategoryFormField.OnClearClick += ExpenseCategoryFormField_OnClearClick;

            // Job Field
            _jobFormField.Click += JobFormField_Click;
            // Job, phase and category each have a clear handler; it disables and clears whatever
            // depends on that field.
            _jobFormField.OnClearClick += JobFormField_OnClearClick;

            // Phase Field
            _phaseFormField.Click += PhaseFormField_Click;
            _phaseFormField.OnClearClick += PhaseFormField_OnClearClick;

            // Earn Code Field
            _earnCodeFormField.Click += EarnCodeFormField_Click;

            // Cost Code Field
            _costCodeFormField.Click += CostCodeFormField_Click;

            // Payment Type Field
            _paymentTypeFormField.Click += PaymentTypeFormField_Click;

            // ImageButton
            _attachmentsButton.Click += AttachmentButton_Click;

            // Miles Field
            _milesFormField.OnClearClick += MilesFormField_OnClearClicked;

            #region -- OnValueChanged --
            // Expense Category Field
            _expenseCategoryFormField.OnValueChanged += ExpenseCategoryFormField_OnValueChanged;

            // Job Field
            _jobFormField.OnValueChanged += JobFormField_OnValueChanged;

            // Phase Field
            _phaseFormField.OnValueChanged += PhaseFormField_OnValueChanged;

            // Calculation Trigger Fields
            _milesFormField.OnValueChanged += CalculateAmount_OnValueChanged;
            // Miles and fixed-rate quantity share one handler, so whichever quantity changed last
            // sets the amount.
            _fixedRateQuantityFormField.OnValueChanged += CalculateAmount_OnValueChanged;
            #endregion -- OnValueChanged --

            #region -- FormFieldEditText TextChanged --
            // Mirrors typed text into Value for these five fields. The picker-driven fields get
            // their Value only from OnActivityResult or the load code.
            _amountFormField.TextChanged += FormFieldEditText_TextChanged;
            _fixedRateQuantityFormField.TextChanged += FormFieldEditText_TextChanged;
            _milesFormField.TextChanged += FormFieldEditText_TextChanged;
            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            _paymentTypeFormField.TextChanged += FormFieldEditText_TextChanged;
            #endregion -- FormFieldEditText TextChanged --

            // Set Field Input Types
            _milesFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            // Miles, amount and fixed-rate quantity accept decimal numbers only; description
            // capitalizes sentences.
            _amountFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            _fixedRateQuantityFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

            _descriptionFormField.ScrollHorizontally = false;

            // Set Input Filters
            _amountFormField.SetInputFilter(new AmountInputFilter());
            // Miles and fixed-rate quantity use the same DecimalFilter settings; amount uses its
            // own AmountInputFilter.
            _milesFormField.SetInputFilter(new DecimalFilter(10, 1));
            _fixedRateQuantityFormField.SetInputFilter(new DecimalFilter(10, 1));

            // The miles edit button opens the odometer dialog, whose result reaches the form
            // through SetMiles.
            _milesEditButton.Click += MilesAccessoryButton_Click;

            // Set AccessoryView
            _dateAccessoryCheckBox = _dateFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _employeeAccessoryCheckBox = _employeeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _expenseCategoryAccessoryCheckBox = _expenseCategoryFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _jobFormAccessoryCheckBox = _jobFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _phaseAccessoryCheckBox = _phaseFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _costCodeAccessoryCheckBox = _costCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _earnCodeAccessoryCheckBox = _earnCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _milesAccessoryCheckBox = _milesFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _fixedRateQuantityAccessoryCheckBox = _fixedRateQuantityFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _amountAccessoryCheckBox = _amountFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _descriptionAccessoryCheckBox = _descriptionFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
            _paymentTypeAccessoryCheckBox = _paymentTypeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.flag_checkbox);
        }

        /// <summary>
        /// Fills the form from the view model in a fixed order: basic fields, then category setup,
        /// which clears job, earn code, description and the quantity groups, then category
        /// defaults, then the rejection's own values and flags. Reordering would let the category
        /// reset wipe values already written.
        /// </summary>
        private async Task ReloadApprovalFieldsAsync()
        {
            // Set default values
            _phaseFormField.IsVisible = _viewModel.IsPhaseEnabled;
            _attachmentCountTextView.Text = _viewModel.AttachmentCount;
            _dateFormField.Text = _viewModel.TimecardDate;
            _dateFormField.Value = _viewModel.TimecardDate;
            _employeeFormField.Text = _viewModel.EmployeeDescription;
            _employeeFormField.Value = _viewModel.EmployeeNumber;

            // A category ID of 0 means no category, so the category setup, the defaults and the
            // quantity fields are skipped.
            if (_viewModel.ExpenseCategoryID != 0)
            {
                // Set before SetExpenseCategory so that ClearAndHideMiles keeps the odometer
                // readings and the category value-changed handler skips its reload. It is reset
                // once the category field holds its value.
                _isFillingFromRejection = true;
                SetExpenseCategory(_viewModel.ExpenseCategoryID);
                _expenseCategoryFormField.Text = _viewModel.ExpenseCategoryStatusDescription;
                _expenseCategoryFormField.Value = _viewModel.ExpenseCategoryID.ToString();
                _isFillingFromRejection = false;
                // The category defaults are awaited here, so protected fields get them before the
                // rejection's own values are filled into the others below.
                await ReloadCategoryDefaultsAsync();

                switch (_viewModel.ExpenseCategoryTypeID)
                {
                    case (int)ExpenseCategoryTypeEnum.Mileage:
                        // The miles and fixed-rate flags are set here because only the active
                        // category type's quantity field is shown; the shared flag list below
                        // omits them.
                        _milesAccessoryCheckBox.Checked = _viewModel.RateQuantityFlag;
                        if (_viewModel.StartOdometerValue.HasValue && _viewModel.EndOdometerValue.HasValue)
                        {
                            // Miles are derived from the odometer readings when both exist; for
                            // example, start 1200 and end 1245 show 45. Otherwise the stored rate
                            // quantity is shown.
                            _milesFormField.Text = string.Format("{0}", _viewModel.EndOdometerValue - _viewModel.StartOdometerValue);
                        }
                        else
                        {
                            _milesFormField.Text = _viewModel.RateQuantity;
                        }
                        break;

                    case (int)ExpenseCategoryTypeEnum.FixedRate:
                        _fixedRateQuantityAccessoryCheckBox.Checked = _viewModel.RateQuantityFlag;
                        _fixedRateQuantityFormField.Text = _viewModel.RateQuantity;
                        break;

                    case (int)ExpenseCategoryTypeEnum.VariableAmount:
                        // Payment type is filled only for variable-amount categories; for the
                        // other types ClearAndHideVariable has already hidden and cleared it.
                        _paymentTypeFormField.Text = _viewModel.PaymentTypeDescription;
                        _paymentTypeFormField.Value = _viewModel.PaymentTypeID;
                        break;
                }
            }

            // Updated job
            if (!string.IsNullOrWhiteSpace(_viewModel.JobNumber) && !_viewModel.IsJobProtected)
            {
                _jobFormField.Text = _viewModel.FullJobDescription;
                _jobFormField.Value = _viewModel.JobNumber;

                // Phase must also be enabled, so a hidden phase field never gets a value; with
                // phases disabled the cost code follows the job directly.
                if (!string.IsNullOrWhiteSpace(_viewModel.PhaseNumber) && !_viewModel.IsPhaseProtected && _viewModel.IsPhaseEnabled)
                {
                    _phaseFormField.Text = _viewModel.FullPhaseDescription;
                    _phaseFormField.Value = _viewModel.PhaseNumber;

                    // The cost code follows the rejection only when its phase was applied and the
                    // cost code is not protected.
                    if (!_viewModel.IsCostCodeProtected)
                    {
                        _costCodeFormField.Text = _viewModel.FullCostCodeDescription;
                        _costCodeFormField.Value = _viewModel.CostCodeNumber;
                    }
                }
                else if (!_viewModel.IsPhaseEnabled && !_viewModel.IsCostCodeProtected)
                {
                    _costCodeFormField.Text = _viewModel.FullCostCodeDescription;
                    _costCodeFormField.Value = _viewModel.CostCodeNumber;
                }
            }

            // An unprotected earn code always takes the rejection's value, even a blank one,
            // replacing any category default.
            if (!_viewModel.IsEarnCodeProtected)
            {
                _earnCodeFormField.Text = _viewModel.FullEarnCodeDescription;
                _earnCodeFormField.Value = _viewModel.EarnCodeNumber;
            }

            // Set default values
            _amountFormField.Text = _viewModel.ExpenseAmount;
            _amountFormField.Value = _viewModel.ExpenseAmount;
            _descriptionFormField.Text = _viewModel.ExpenseDescription;
            _descriptionFormField.Value = _viewModel.ExpenseDescription;

            // Set Approval Status values
            _statusTextView.Text = GetString(Resource.String.rejected);
            _voteDetailsRelativeLayout.SetBackgroundResource(Resource.Drawable.apporovals_rounded_element_background_delete);
            // The rejection note text comes straight from the view model and is not edited on this
            // form.
            _rejectionNoteTextView.Text = _viewModel.GetRejectionNoteText;

            _dateAccessoryCheckBox.Checked = _viewModel.DateFlag;
            _employeeAccessoryCheckBox.Checked = _viewModel.EmployeeFlag;
            _expenseCategoryAccessoryCheckBox.Checked = _viewModel.ExpenseCategoryFlag;
            _jobFormAccessoryCheckBox.Checked = _viewModel.JobFlag;
            _phaseAccessoryCheckBox.Checked = _viewModel.PhaseFlag;
            _costCodeAccessoryCheckBox.Checked = _viewModel.CostCodeFlag;
            _earnCodeAccessoryCheckBox.Checked = _viewModel.EarnCodeFlag;
            _amountAccessoryCheckBox.Checked = _viewModel.AmountFlag;
            _descriptionAccessoryCheckBox.Checked = _viewModel.DescriptionFlag;
            _paymentTypeAccessoryCheckBox.Checked = _viewModel.PaymentTypeFlag;
        }

        #region -- Category Logic --
        /// <summary>
        /// The view model must switch category first, because SetFormForCategoryType reads the
        /// resulting ExpenseCategoryTypeID.
        /// </summary>
        private void SetExpenseCategory(int expCatNo)
        {
            _viewModel.SetExpenseCategory(expCatNo);
            SetFormForCategoryType();
        }

        /// <summary>
        /// Starts by clearing and hiding every type-specific group, then shows only the one for the
        /// current type. For an unrecognized type every group stays hidden.
        /// </summary>
        private void SetFormForCategoryType()
        {
            ResetDisplaysForCategoryType();
            switch (_viewModel.ExpenseCategoryTypeID)
            {
                case (int)ExpenseCategoryTypeEnum.Mileage:
                    ClearandHideFixedRate();
                    ClearAndHideVariable();
                    ShowDisplayForMileage();
                    break;

                case (int)ExpenseCategoryTypeEnum.FixedRate:
                    ClearAndHideMiles();
                    ClearAndHideVariable();
                    ShowDisplayForFixedRate();
                    break;

                case (int)ExpenseCategoryTypeEnum.VariableAmount:
                    ClearAndHideMiles();
                    ClearandHideFixedRate();
                    ShowDisplayForVariable();
                    break;
            }
        }

        /// <summary>
        /// Clears the view model's start and end odometer readings, except while the form is filled
        /// from the rejection.
        /// </summary>
        private void ClearMiles()
        {
            if (!_isFillingFromRejection)
                _viewModel.ClearStartEndMiles();
        }

        /// <summary>
        /// Shows and requires the miles field and formats the rate label with the view model's unit
        /// label.
        /// </summary>
        private void ShowDisplayForMileage()
        {
            _milesLayout.Visibility = ViewStates.Visible;
            _milesFormField.IsVisible = true;
            _milesFormField.IsRequired = true;
            _milesFormField.IsEnabled = true;

            _milesRateDetailsTextView.Text = Context.Resources.GetString(Resource.String.expense_summary_miles_rates_label_text, _viewModel.UnitLabel);
            _milesRateDetailsTextView.Visibility = ViewStates.Visible;

            // With odometers enabled the edit button is shown. When they are also required the
            // miles field is disabled, so miles can only be entered through the odometer dialog
            // and SetMiles.
            if (_viewModel.IsOdometerEnabled)
            {
                _milesEditButton.Visibility = ViewStates.Visible;

                if (_viewModel.IsOdometerRequired)
                {
                    _milesFormField.IsEnabled = false;
                }
            }
            else
            {
                _milesEditButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Requires the fixed-rate quantity, takes its hint from the view model's rate quantity
        /// label, and shows the rate text with the unit label.
        /// </summary>
        private void ShowDisplayForFixedRate()
        {
            _fixedRateQuantityFormField.IsVisible = true;
            _fixedRateQuantityFormField.IsRequired = true;
            _fixedRateQuantityFormField.Hint = _viewModel.RateQuantityLabel;

            _fixedRateAmountTextView.Text = Application.Context.Resources.GetString(Resource.String.expense_summary_miles_rates_label_text, _viewModel.UnitLabel);
            _fixedRateLayout.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Only variable-amount categories allow typing the amount; the other types get it from
        /// CalculateAmount.
        /// </summary>
        private void ShowDisplayForVariable()
        {
            _amountFormField.IsEnabled = true;
            _paymentTypeFormField.IsVisible = true;
        }

        /// <summary>
        /// Disables and clears the amount and hides and clears payment type, so a quantity-based
        /// category starts with no typed amount.
        /// </summary>
        private void ClearAndHideVariable()
        {
            _amountFormField.IsEnabled = false;
            _amountFormField.Clear();
            _paymentTypeFormField.IsVisible = false;
            _paymentTypeFormField.Clear();
        }

        /// <summary>
        /// Clears the contents of the fixed-rate layout, hides it, and makes its quantity field
        /// neither visible nor required, so it is not treated as a missing required entry.
        /// </summary>
        private void ClearandHideFixedRate()
        {
            _fixedRateLayout.ClearFields();
            _fixedRateLayout.Visibility = ViewStates.Gone;
            _fixedRateQuantityFormField.IsVisible = false;
            _fixedRateQuantityFormField.IsRequired = false;
        }

        /// <summary>
        /// Hides and clears the miles group, including the rate text, and drops the required mark.
        /// </summary>
        private void ClearAndHideMiles()
        {
            _milesFormField.Clear();
            _milesLayout.Visibility = ViewStates.Gone;
            _milesFormField.Visibility = ViewStates.Gone;
            _milesRateDetailsTextView.Visibility = ViewStates.Gone;
            _milesFormField.IsVisible = false;
            _milesFormField.IsRequired = false;
            // Start and end odometer readings are cleared with the miles so a later mileage entry
            // does not reuse them, except while the form is filled from the rejection.
            ClearMiles();
        }
        #endregion -- Category Logic --
        #endregion -- Form Methods --

        #region -- Public Methods --
        /// <summary>
        /// Returns the view model's active rejection; form edits appear in it only after
        /// UpdateApprovalFromFields has run.
        /// </summary>
        public Timecard GetActiveRejection()
        {
            return _viewModel.GetActiveExpenseRejection;
        }

        /// <summary>
        /// Delegates to the view model, building the image models for the expense that is passed in
        /// rather than the fragment's own record.
        /// </summary>
        public List<AzureTimecardImageModel> GetAzureImageList(Context context, Timecard expense)
        {
            return _viewModel.BuildAzureImageModels(context, expense);
        }
        #endregion -- Public Methods --

        #region -- Private Methods --
        //Controller logic
        private void ResetDisplaysForCategoryType()
        {
            ClearAndHideMiles();
            ClearandHideFixedRate();
            ClearAndHideVariable();

            _jobFormField.Clear();
            _earnCodeFormField.Clear();
            _descriptionFormField.Clear();

            _jobFormField.IsEnabled = false;
            _earnCodeFormField.IsEnabled = false;
            _descriptionFormField.IsEnabled = false;
        }
        #endregion -- Private Methods --

        #region -- FormField Events --
        /// <summary>
        /// Clearing the category only resets the form; the category the view model holds stays as
        /// it was.
        /// </summary>
        private void ExpenseCategoryFormField_OnClearClick(object sender, System.EventArgs e)
        {
            ResetDisplaysForCategoryType();
        }

        private void EarnCodeFormField_Click(object sender, System.EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EarnCodeField, MaintenanceItemType.EarnCode);
        }

        /// <summary>
        /// The cost-code list is filtered by the job and, when the phase field is visible, also by
        /// the phase; with phases hidden only the job filter applies.
        /// </summary>
        private void CostCodeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value, _phaseFormField.IsVisible ? _phaseFormField.Value : null);
        }

        /// <summary>
        /// The phase list is filtered by the job currently in the job field.
        /// </summary>
        private void PhaseFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }

        /// <summary>
        /// A new phase invalidates the old cost code, so cost code is enabled and cleared for a
        /// fresh pick.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// With no phase there is nothing to pick cost codes under, so cost code is disabled and
        /// cleared.
        /// </summary>
        private void PhaseFormField_OnClearClick(object sender, System.EventArgs e)
        {
            _costCodeFormField.IsEnabled = false;
            _costCodeFormField.Clear();
        }

        private void JobFormField_Click(object sender, System.EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        /// <summary>
        /// The next link after job is phase when phases are shown and cost code otherwise. That
        /// link is enabled and cleared, because its old value belonged to the previous job.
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
        /// Mirrors the value-changed handler but disables the next link as well as clearing it.
        /// </summary>
        private void JobFormField_OnClearClick(object sender, System.EventArgs e)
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
        /// The images screen needs a connection. Existing images are passed as JSON only when the
        /// count is non-zero, and the chosen list comes back under RequestCode.Image in
        /// OnActivityResult.
        /// </summary>
        private void AttachmentButton_Click(object sender, EventArgs e)
        {
            if(_networkService.IsConnected())
            {
                var intent = new Intent(Context, typeof(ExpenseImagesActivity));
                if (_viewModel.GetAttachmentCount != 0)
                {
                    var imageListJson = JsonConvert.SerializeObject(_viewModel.GetImageList);
                    intent.PutExtra(ExpenseImagesActivity.IntentExtra.TimecardImageList.ToString(), imageListJson);
                }

                StartActivityForResult(intent, (int)RequestCode.Image);
                // Runs after StartActivityForResult so the slide-in transition applies to the
                // activity just started.
                StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
            }
            else
            {
                Toast.MakeText(Context, Resource.String.label_must_be_online_exception_text, ToastLength.Short).Show();
            }
        }

        private void PaymentTypeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PaymentType, MaintenanceItemType.PaymentType);
        }

        /// <summary>
        /// e is the quantity's new value. An empty value clears the amount; otherwise the view
        /// model computes the amount from the quantity and the category's rate.
        /// </summary>
        private void CalculateAmount_OnValueChanged(object sender, string e)
        {
            if (!string.IsNullOrEmpty(e))
                _amountFormField.Text = _viewModel.CalculateAmount(e);
            else
                _amountFormField.Clear();
        }
        #endregion -- FormField Events --

        #region -- Accessory View Events --
        /// <summary>
        /// Clearing the miles text also drops the odometer readings, so a later save does not keep
        /// readings that no longer match the miles.
        /// </summary>
        private void MilesFormField_OnClearClicked(object sender, EventArgs e)
        {
            ClearMiles();
        }

        private void MilesAccessoryButton_Click(object sender, System.EventArgs e)
        {
            // The dialog is seeded with the current readings; an unset nullable reading becomes an
            // empty string through ToString.
            var dialogFragment = ExpenseMilesDialogFragment.NewInstance(_viewModel.StartOdometerValue.ToString(), _viewModel.EndOdometerValue.ToString());
            dialogFragment.OnSaveMileageClick += (s, args) => SetMiles(args);
            dialogFragment.Show(FragmentManager, nameof(ExpenseMilesDialogFragment));
        }
        #endregion -- Accessory View Events --

        #region -- Set Form Properties Methods --
        /// <summary>
        /// Only a positive total is accepted. For example, begin 1000 and end 1030 store both
        /// readings and show 30. A total of zero or less clears the miles text and leaves the view
        /// model's readings as they were.
        /// </summary>
        private void SetMiles(MileageDialogEventArgs args)
        {
            if (args.GetTotalMiles() > 0)
            {
                _viewModel.UpdateOdometerValues(args.BeginOdometer, args.EndOdometer);
                _milesFormField.Text = args.GetTotalMiles().ToString();
            }
            else
            {
                _milesFormField.Clear();
            }
        }

        /// <summary>
        /// Each of job, phase, cost code and earn code is cleared and then filled from the category
        /// default when the view model returns one. The pattern match fails on null, so a missing
        /// default leaves the field empty and its enabled state unchanged. A field with a default
        /// is enabled unless it is protected.
        /// </summary>
        private async Task ReloadCategoryDefaultsAsync()
        {
            // Default Job
            _jobFormField.Clear();
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryJobAsync() is Domain.Library.Cas.Jobs job)
            {
                _jobFormField.Text = job.job_full_description;
                _jobFormField.Value = job.job_no;
                _jobFormField.IsEnabled = !_viewModel.IsJobProtected;
            }

            // Default Phase
            _phaseFormField.Clear();
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryPhaseAsync() is Domain.Library.Cas.Phases phase)
            {
                _phaseFormField.Text = phase.phase_full_description;
                _phaseFormField.Value = phase.phase_no;
                _phaseFormField.IsEnabled = !_viewModel.IsPhaseProtected;
            }

            // Default CostCode
            _costCodeFormField.Clear();
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryCostCodeAsync() is Domain.Library.Cas.CostCodes costCode)
            {
                _costCodeFormField.Text = costCode.cost_code_full_description;
                _costCodeFormField.Value = costCode.cost_code_no;
                _costCodeFormField.IsEnabled = !_viewModel.IsCostCodeProtected;
            }

            // Default EarnCode
            _earnCodeFormField.Clear();
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryEarnCodeAsync() is Domain.Library.Cas.EarnCodes earnCode)
            {
                _earnCodeFormField.Text = earnCode.earn_code_full_description;
                // The earn code field's Value is the earn type number, which
                // UpdateApprovalFromFields writes to EarnTypeNo.
                _earnCodeFormField.Value = earnCode.earn_type_no;
                _earnCodeFormField.IsEnabled = !_viewModel.IsEarnCodeProtected;
            }
        }

        /// <summary>
        /// Keeps Value in step with what the user types; the cast assumes this handler is attached
        /// only to FormFieldEditText instances.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((FormFieldEditText)sender).Value = e.Text.ToString();
        }

        private void DateFormField_Click(object sender, System.EventArgs e)
        {
            // The picker opens on the field's current Value. The selection shows as a long date
            // and is stored as a short date, which UpdateApprovalFromFields later parses with
            // DateTime.TryParse.
            var datePickerDialogFragment = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            datePickerDialogFragment.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToLongDateString();
                _dateFormField.Value = args.ToShortDateString();
            };

            datePickerDialogFragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        private void EmployeeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EmployeeField, MaintenanceItemType.Employee);
        }

        private void ExpenseCategoryFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.ExpenseCategory, MaintenanceItemType.ExpenseCategory);
        }
        /// <summary>
        /// async void event handler. The dependent fields are enabled before the filling check, so
        /// they stay usable after a filled-in load, while the reload of defaults is left to
        /// ReloadApprovalFieldsAsync, which awaits it itself.
        /// </summary>
        private async void ExpenseCategoryFormField_OnValueChanged(object sender, string e)
        {
            _jobFormField.IsEnabled = true;
            _earnCodeFormField.IsEnabled = true;
            _descriptionFormField.IsEnabled = true;

            if (_isFillingFromRejection)
                return;

            await ReloadCategoryDefaultsAsync();
        }
        #endregion -- Set Form Properties Methods --

        /// <summary>
        /// Copies the form back onto the view model's active rejection. Values that fail to parse
        /// mostly leave the record's old value in place, but a blank or invalid amount becomes 0.
        /// Cost code, earn code, phase and description are written as null when their field is
        /// hidden or empty.
        /// </summary>
        public void UpdateApprovalFromFields()
        {
            var activeExpenseRejection= _viewModel.GetActiveExpenseRejection;

            if (DateTime.TryParse(_dateFormField.Value, out DateTime resultDateTime))
            {
                activeExpenseRejection.TimecardDate = resultDateTime.Date;
                // TimecardDate keeps only the date, while TimecardTime keeps the full parsed
                // value; a short-date Value from the picker parses with a time of midnight.
                activeExpenseRejection.TimecardTime = resultDateTime;
            }

            if (int.TryParse(_expenseCategoryFormField.Value, out int result))
            {
                activeExpenseRejection.ExpenseCategoryID = result;
            }
            activeExpenseRejection.EmployeeNo = _employeeFormField.Value;
            activeExpenseRejection.JobNo = !string.IsNullOrEmpty(_jobFormField.Value) ? _jobFormField.Value : null;
            activeExpenseRejection.CostCodeNo = (_costCodeFormField.IsVisible && !string.IsNullOrEmpty(_costCodeFormField.Value)) ? _costCodeFormField.Value : null;
            activeExpenseRejection.EarnTypeNo = (_earnCodeFormField.IsVisible && !string.IsNullOrEmpty(_earnCodeFormField.Value)) ? _earnCodeFormField.Value : null;
            activeExpenseRejection.PhaseNo = (_phaseFormField.IsVisible && !string.IsNullOrEmpty(_phaseFormField.Value)) ? _phaseFormField.Value : null;
            activeExpenseRejection.TCDescription = (_descriptionFormField.IsVisible && !string.IsNullOrEmpty(_descriptionFormField.Value)) ? _descriptionFormField.Value : null;

            if (decimal.TryParse(_amountFormField.Value, out decimal amountResult))
            {
                activeExpenseRejection.Amount = amountResult;
            }
            else
            {
                activeExpenseRejection.Amount = 0;
            }

            // Quantity and its flag are written only for mileage and fixed-rate categories; a
            // variable-amount category leaves the record's rate quantity as it was.
            if (_viewModel.ExpenseCategoryTypeID == (int)ExpenseCategoryTypeEnum.Mileage)
            {
                activeExpenseRejection.RateQuantity = decimal.Parse(_milesFormField.Value);
                activeExpenseRejection.RateQuantityFlag = _milesAccessoryCheckBox.Checked;

                // Odometer readings are saved only when odometers are enabled and either readings
                // exist or they are required; otherwise both are nulled, so miles typed by hand
                // carry no stale readings.
                if (_viewModel.IsOdometerEnabled && (_viewModel.HasOdometerValues || _viewModel.IsOdometerRequired))
                {
                    activeExpenseRejection.StartOdometer = _viewModel.StartOdometerValue;
                    activeExpenseRejection.EndOdometer = _viewModel.EndOdometerValue;
                }
                else
                {
                    activeExpenseRejection.StartOdometer = null;
                    activeExpenseRejection.EndOdometer = null;
                }
            }
            else if (_viewModel.ExpenseCategoryTypeID == (int)ExpenseCategoryTypeEnum.FixedRate)
            {
                // The fixed-rate flag is written only together with a quantity that parses, so an
                // unparsable quantity leaves both quantity and flag unchanged.
                if (decimal.TryParse(_fixedRateQuantityFormField.Value, out decimal fixedRateResult))
                {
                    activeExpenseRejection.RateQuantity = fixedRateResult;
                    activeExpenseRejection.RateQuantityFlag = _fixedRateQuantityAccessoryCheckBox.Checked;
                }
            }

            // Payment type IDs must fit a byte (0 to 255); a blank or out-of-range Value leaves
            // the record's payment type unchanged.
            if (!string.IsNullOrEmpty(_paymentTypeFormField.Value) && byte.TryParse(_paymentTypeFormField.Value, out byte paymentTypeResult))
            {
                activeExpenseRejection.ExpensePaymentTypeID = paymentTypeResult;
            }

            // Every flag shown on the form is written back, whatever the category type.
            activeExpenseRejection.TimecardDateFlag = _dateAccessoryCheckBox.Checked;
            activeExpenseRejection.EmployeeFlag = _employeeAccessoryCheckBox.Checked;
            activeExpenseRejection.ExpenseCategoryFlag = _expenseCategoryAccessoryCheckBox.Checked;
            activeExpenseRejection.JobFlag = _jobFormAccessoryCheckBox.Checked;
            activeExpenseRejection.PhaseFlag = _phaseAccessoryCheckBox.Checked;
            activeExpenseRejection.CostCodeFlag = _costCodeAccessoryCheckBox.Checked;
            activeExpenseRejection.EarnTypeFlag = _earnCodeAccessoryCheckBox.Checked;
            activeExpenseRejection.AmountFlag = _amountAccessoryCheckBox.Checked;
            activeExpenseRejection.TCDescriptionFlag = _descriptionAccessoryCheckBox.Checked;
            activeExpenseRejection.ExpensePaymentTypeFlag = _paymentTypeAccessoryCheckBox.Checked;
        }

        /// <summary>
        /// With RetainInstance set this runs only when the fragment is really destroyed, not on a
        /// configuration change, so temporary images survive rotation and are deleted here at the
        /// end.
        /// </summary>
        public override void OnDestroy()
        {
            ClearLocalImages();
            base.OnDestroy();
        }

        /// <summary>
        /// Public so the temporary images can also be deleted through the view model before the
        /// fragment is destroyed.
        /// </summary>
        public void ClearLocalImages()
        {
            _viewModel.DeleteTempImages();
        }
    }
}
