/*
 * Shows one expense approval vote as an editable form and writes the edits back to the approval
 * object held by the view model. NewInstance puts the approval into the arguments bundle as JSON.
 * OnViewCreated binds the views, has the view model load page data from that approval, and fills
 * the form in ReloadApprovalFieldsAsync. Picker activities return through OnActivityResult. The
 * chosen category's type decides which of the mileage, fixed-rate or variable parts
 * SetFormForCategoryType shows, and value-change handlers clear dependent fields down the job,
 * phase and cost code chain. A caller calls UpdateApprovalFromFields and then reads the result
 * through GetActiveApproval.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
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
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using CALBETOR.Mobile.FL.Domain.Library;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library;
using Newtonsoft.Json;
using System.Drawing;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using ApprovalStatus = CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord;
using ExpenseCategoryTypeEnum = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.ExpenseCategoryType.Value;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    /// <summary>
    /// The edited values reach the approval object only when UpdateApprovalFromFields is called.
    /// Until then they live in the form fields' Text and Value.
    /// </summary>
    public class EditExpenseApprovalFragment : BaseFragment
    {
        /// <summary>
        /// Each member is passed as the request code when a picker starts, and OnActivityResult
        /// casts the returned int back to choose the field that receives the selection. Values
        /// follow declaration order from zero.
        /// </summary>
        private enum RequestCode
        {
            EmployeeField,
            ExpenseCategory,
            JobField,
            PhaseField,
            PaymentType,
            CostCodeField,
            EarnCodeField
        }

        /// <summary>
        /// The member name, through ToString, is the bundle key, so NewInstance and OnViewCreated
        /// agree on it only as long as both use this enum.
        /// </summary>
        private enum ArgumentKeys
        {
            ExpenseApproval
        }

        #region Views
        /// <summary>
        /// Each field has a display Text and a stored Value. Pickers put a description in Text and
        /// a number or code in Value, and UpdateApprovalFromFields reads only Value.
        /// </summary>
        private FormFieldEditText _dateFormField,
            _employeeFormField,
            _expenseCategoryFormField,
            _jobFormField,
            _phaseFormField,
            _costCodeFormField,
            _earnCodeFormField,
            _milesFormField,
            _fixedRateQuantityFormField,
            _amountFormField,
            _descriptionFormField,
            _paymentTypeFormField;

        /// <summary>
        /// Opens the approval's attachment list. It works only with a network connection.
        /// </summary>
        private FloatingActionButton _attachmentsButton;
        /// <summary>
        /// Opens the odometer dialog. ShowDisplayForMileage shows it only when the odometer is
        /// enabled.
        /// </summary>
        private Button _milesEditButton;
        /// <summary>
        /// Containers for the fixed-rate and mileage parts. Their visibility is switched by
        /// category type.
        /// </summary>
        private LinearLayout _fixedRateLayout,
            _milesLayout;
        private TextView _milesRateDetailsTextView,
            _fixedRateAmountTextView,
            _attachmentCountTextView,
            _statusTextView,
            _voteCountTextView,
            _submittedByTextView,
            _rejectionNoteTextView;
        /// <summary>
        /// Its background colour comes from GetBackgroundColorByStatus.
        /// </summary>
        private RelativeLayout _voteDetailsRelativeLayout;

        /// <summary>
        /// Flag badges attached to each field in SetViews. ReloadApprovalFieldsAsync sets them from
        /// the view model's flags, and UpdateApprovalFromFields copies them into the approval's
        /// flag properties. The miles and fixed-rate badges share the single RateQuantityFlag.
        /// </summary>
        private FlagCheckBox _dateAccessoryCheckBox,
            _employeeAccessoryCheckBox,
            _expenseCategoryAccessoryCheckBox,
            _jobFormAccessoryCheckBox,
            _phaseAccessoryCheckBox,
            _costCodeAccessoryCheckBox,
            _earnCodeAccessoryCheckBox,
            _milesAccessoryCheckBox,
            _fixedRateQuantityAccessoryCheckBox,
            _amountAccessoryCheckBox,
            _descriptionAccessoryCheckBox,
            _paymentTypeAccessoryCheckBox;

        #endregion


        /// <summary>
        /// Holds the approval and all lookup state. It comes from the lifecycle provider in
        /// OnCreate, so it must exist before OnViewCreated reads it.
        /// </summary>
        private EditExpenseApprovalViewModel _viewModel;
        /// <summary>
        /// True only while ReloadApprovalFieldsAsync applies the approval's own category. It tells
        /// ExpenseCategoryFormField_OnValueChanged not to start its own load of category defaults,
        /// because the fill path awaits that load itself.
        /// </summary>
        private bool _isFillingFromApproval;
        /// <summary>
        /// An instance field that survives configuration changes because of RetainInstance. A
        /// restored view with this already true is refilled from the view model without loading
        /// again.
        /// </summary>
        private bool _isPageDataLoaded;

        /// <summary>
        /// The injected services are read in OnCreate and handed to the view model factory, so they
        /// need to be assigned by then.
        /// </summary>
        [ServiceDependency]
        private IApprovalsService _approvalsService;

        [ServiceDependency]
        private IExpenseService _expenseService;

        [ServiceDependency]
        private ISettingsService _settingsService;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        /// <summary>
        /// Used only to check connectivity before opening attachments.
        /// </summary>
        [ServiceDependency]
        private INetworkService _networkService;
        #region Fragment Lifecycle
        /// <summary>
        /// RetainInstance keeps this fragment object, and with it _isPageDataLoaded, across
        /// configuration changes. Only the views are rebuilt.
        /// </summary>
        public static EditExpenseApprovalFragment NewInstance(ApprovalVoteExpenseModel approval)
        {
            // The approval travels as JSON in the arguments bundle, so ApprovalVoteExpenseModel
            // must round-trip through Newtonsoft.Json.
            var fragment = new EditExpenseApprovalFragment {RetainInstance = true};
            var args = new Bundle();
            args.PutString(ArgumentKeys.ExpenseApproval.ToString(), JsonConvert.SerializeObject(approval));
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The factory hands the injected services to the view model; the provider returns the
            // same instance while this fragment's lifecycle owner lives.
            _viewModel = global::Android.Arch.Lifecycle.ViewModelProviders.Of(this, new EditExpenseApprovalViewModelFactory(
                _expenseService, 
                _approvalsService,
                _maintenanceService, 
                _settingsService)).Get(Java.Lang.Class.FromType(typeof(EditExpenseApprovalViewModel))) as EditExpenseApprovalViewModel;
        }

        /// <summary>
        /// The layout is wrapped by CreateViewSwitcher, and the returned view is what OnViewCreated
        /// receives.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_expense_approval_info_switcher, container, false);
            // SetViews later searches this wrapped view for the form fields by id.
            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// Because this is async void, the framework does not wait for it. The form fills in once
        /// the awaited view model calls complete.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Views and handlers must be bound before either branch below writes into the fields.
            SetViews(view);

            // Data is loaded on a fresh start, and also on restore when this fragment instance has
            // not loaded it yet, as after the process was recreated. Otherwise RetainInstance and
            // the lifecycle provider kept the view model, and the recreated views are refilled
            // from it.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                // The flag is raised before the load is awaited. A restore that arrives while
                // loading is still running takes the refill branch instead of starting a second
                // load.
                _isPageDataLoaded = true;
                await LoadAsync(async () =>
                {
                    // A missing or empty argument leaves the form unpopulated rather than failing.
                    if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.ExpenseApproval.ToString())))
                    {
                        var activeExpenseApproval = JsonConvert.DeserializeObject<ApprovalVoteExpenseModel>(Arguments.GetString(ArgumentKeys.ExpenseApproval.ToString()));
                        // InitializePageData must finish first, because ReloadApprovalFieldsAsync
                        // only reads view model properties.
                        await _viewModel.InitializePageData(activeExpenseApproval);
                        await ReloadApprovalFieldsAsync();
                    }
                });
            }
            else
            {
                // Refills the recreated views from the view model kept across the configuration
                // change.
                await ReloadApprovalFieldsAsync();
            }
        }

        /// <summary>
        /// With an Ok result, each picker's data intent is expected to carry the SelectedItem extra
        /// as JSON.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            
            // Results from cancelled pickers are ignored, so a field keeps its previous text and
            // value when the user backs out of a list.
            if (resultCode != (int) Result.Ok) return;
            // Declared outside the switch so that it can serve as the out target of the category
            // parse.
            int expenseCategoryId;
            // A request code that matches no case is ignored.
            switch ((RequestCode) requestCode)
            {
                // Each picker case shows FullDescription and keeps No as the value the approval
                // will store.
                case RequestCode.CostCodeField:
                    var costCode = JsonConvert.DeserializeObject<ItemListViewModel>(
                        data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _costCodeFormField.Text = costCode.FullDescription;
                    _costCodeFormField.Value = costCode.No;
                    break;
                case RequestCode.PhaseField:
                    var phase = JsonConvert.DeserializeObject<ItemListViewModel>(
                        data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _phaseFormField.Text = phase.FullDescription;
                    _phaseFormField.Value = phase.No;
                    break;
                // If assigning Value raises OnValueChanged, JobFormField_OnValueChanged then
                // clears the phase, or the cost code when phases are hidden.
                case RequestCode.JobField:
                    var job = JsonConvert.DeserializeObject<ItemListViewModel>(
                        data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _jobFormField.Text = job.FullDescription;
                    _jobFormField.Value = job.No;
                    break;
                case RequestCode.EmployeeField:
                    var employee = JsonConvert.DeserializeObject<ItemListViewModel>(
                        data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _employeeFormField.Text = employee.FullDescription;
                    _employeeFormField.Value = employee.No;
                    break;
                case RequestCode.EarnCodeField:
                    var earnCode = JsonConvert.DeserializeObject<ItemListViewModel>(
                        data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _earnCodeFormField.Text = earnCode.FullDescription;
                    _earnCodeFormField.Value = earnCode.No;
                    break;
                case RequestCode.ExpenseCategory:
                {
                    var expCat = JsonConvert.DeserializeObject<ItemListViewModel>(
                        data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    
                    // The category list returns its number as text; a value that does not parse as
                    // an int leaves the category and the form layout unchanged.
                    if (int.TryParse(expCat.No, out expenseCategoryId))
                    {
                        // Resets the category-dependent form, clearing job, earn code and
                        // description, and shows the parts for the new category's type.
                        SetExpenseCategory(expenseCategoryId);
                        // Text and value are read back from the view model after
                        // SetExpenseCategory, so they reflect the category the view model accepted
                        // rather than the raw list item.
                        _expenseCategoryFormField.Text = _viewModel.ExpenseCategoryStatusDescription;
                        _expenseCategoryFormField.Value = _viewModel.ExpenseCategoryID.ToString();
                    }
                    
                    break;
                }
                // Text is set before Value because TextChanged copies Text into Value. The later
                // Value assignment leaves the number, which UpdateApprovalFromFields parses as a
                // byte, instead of the description.
                case RequestCode.PaymentType:
                {
                    var paymentType = JsonConvert.DeserializeObject<ItemListViewModel>(
                        data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _paymentTypeFormField.Text = paymentType.FullDescription;
                    _paymentTypeFormField.Value = paymentType.No;
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// The view model is updated first so that SetFormForCategoryType reads the new category's
        /// type, unit label and odometer settings.
        /// </summary>
        private void SetExpenseCategory(int expCatNo)
        {
            _viewModel.SetExpenseCategory(expCatNo);
            SetFormForCategoryType();
        }
        
        /// <summary>
        /// Finds every view, then wires the click, clear, value-change and text-change handlers,
        /// then sets input types and filters, and last attaches the flag badges.
        /// </summary>
        private void SetViews(View view)
        {
            _dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.date);
            _employeeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.employee);
            _expenseCategoryFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseCategory);
            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.job);
            _costCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.costCode);
            _phaseFormField = view.FindViewById<FormFieldEditText>(Resource.Id.phase);
            _earnCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.earnCode);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.description);
            _amountFormField = view.FindViewById<FormFieldEditText>(Resource.Id.amount);
            _milesFormField = view.FindViewById<FormFieldEditText>(Resource.Id.miles);
            _milesEditButton = view.FindViewById<Button>(Resource.Id.milesEdit);
            _milesRateDetailsTextView = view.FindViewById<TextView>(Resource.Id.milesRateDetailsTextView);
            _fixedRateLayout = view.FindViewById<LinearLayout>(Resource.Id.fixedRateLayout);
            _milesLayout = view.FindViewById<LinearLayout>(Resource.Id.milesLayout);
            _fixedRateQuantityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.fixedRateQuantity);
            _fixedRateAmountTextView = view.FindViewById<TextView>(Resource.Id.fixedRateAmountDetailsTextView);
            _paymentTypeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.paymentType);
            _attachmentCountTextView = view.FindViewById<TextView>(Resource.Id.attachmentCountTextView);
            _statusTextView = view.FindViewById<TextView>(Resource.Id.approvalStatusText);
            _voteCountTextView = view.FindViewById<TextView>(Resource.Id.voteCountTextView);
            _submittedByTextView = view.FindViewById<TextView>(Resource.Id.submittedByTextView);
            _rejectionNoteTextView = view.FindViewById<TextView>(Resource.Id.rejectionNoteTextView);
            _voteDetailsRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.voteDetailsRelativeLayout);
            _attachmentsButton = view.FindViewById<FloatingActionButton>(Resource.Id.attachmentsButton);

            // The picker fields open a list on click. OnValueChanged handlers keep dependent
            // fields consistent, and OnClearClick handlers disable them.
            _dateFormField.Click += DateFormField_Click;
            _employeeFormField.Click += EmployeeFormField_Click;
            _expenseCategoryFormField.Click += ExpenseCategoryFormField_Click;
            _expenseCategoryFormField.OnClearClick += ExpenseCategoryFormField_OnClearClick;
            _jobFormField.Click += JobFormField_Click;
            _jobFormField.OnClearClick += JobFormField_OnClearClick;
            _phaseFormField.Click += PhaseFormField_Click;
            _phaseFormField.OnClearClick += PhaseFormField_OnClearClick;
            _earnCodeFormField.Click += EarnCodeFormField_Click;
            _costCodeFormField.Click += CostCodeFormField_Click;
            _paymentTypeFormField.Click += PaymentTypeFormField_Click;
            _attachmentsButton.Click += AttachmentButton_Click;
            _milesFormField.OnClearClick += MilesFormField_OnClearClicked;
            // Category, job and phase changes ripple down the chain: category to its defaults, job
            // to phase or cost code, and phase to cost code.
            _expenseCategoryFormField.OnValueChanged += ExpenseCategoryFormField_OnValueChanged;
            _jobFormField.OnValueChanged += JobFormField_OnValueChanged;
            _phaseFormField.OnValueChanged += PhaseFormField_OnValueChanged;
            // Miles and fixed-rate quantity both recompute the amount through the same handler.
            _milesFormField.OnValueChanged += CalculateAmount_OnValueChanged;
            _fixedRateQuantityFormField.OnValueChanged += CalculateAmount_OnValueChanged;

            // These fields take typed text. Because TextChanged mirrors Text into Value, any code
            // that sets only Text on them, such as SetMiles or CalculateAmount_OnValueChanged,
            // also updates what is saved.
            _amountFormField.TextChanged += FormFieldEditText_TextChanged;
            _fixedRateQuantityFormField.TextChanged += FormFieldEditText_TextChanged;
            _milesFormField.TextChanged += FormFieldEditText_TextChanged;
            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            _paymentTypeFormField.TextChanged += FormFieldEditText_TextChanged;

            // Numeric fields accept decimals. The description capitalises sentences and wraps
            // instead of scrolling sideways.
            _milesFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _amountFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            _fixedRateQuantityFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.ScrollHorizontally = false;

            // Miles and fixed-rate quantity share the same DecimalFilter settings, and the amount
            // uses its own filter.
            _amountFormField.SetInputFilter(new AmountInputFilter());
            _milesFormField.SetInputFilter(new DecimalFilter(10, 1));
            _fixedRateQuantityFormField.SetInputFilter(new DecimalFilter(10, 1));

            _milesEditButton.Click += MilesAccessoryButton_Click;

            // SetAccessoryView returns the inflated badge so that its Checked state can be read
            // and written later.
            _dateAccessoryCheckBox = _dateFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _employeeAccessoryCheckBox = _employeeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _expenseCategoryAccessoryCheckBox = _expenseCategoryFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _jobFormAccessoryCheckBox = _jobFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _phaseAccessoryCheckBox = _phaseFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _costCodeAccessoryCheckBox = _costCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _earnCodeAccessoryCheckBox = _earnCodeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _milesAccessoryCheckBox = _milesFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _fixedRateQuantityAccessoryCheckBox = _fixedRateQuantityFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _amountAccessoryCheckBox = _amountFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _descriptionAccessoryCheckBox = _descriptionFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
            _paymentTypeAccessoryCheckBox = _paymentTypeFormField.SetAccessoryView<FlagCheckBox>(Resource.Layout.layout_flag_badge);
        }

        /// <summary>
        /// Typed text is copied into Value, because UpdateApprovalFromFields reads Value, not Text,
        /// for these fields.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((FormFieldEditText)sender).Value = e.Text.ToString();
        }

        private void DateFormField_Click(object sender, EventArgs e)
        {
            // The dialog starts from the field's current Value.
            var dateDialog = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            // Each click creates a new dialog with its own handler, so earlier dialogs do not
            // write into the field.
            dateDialog.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToLongDateString();
                // Text holds the long display form; Value holds the short form that
                // UpdateApprovalFromFields later parses with DateTime.TryParse.
                _dateFormField.Value = args.ToShortDateString();
            };
            // Shown through FragmentManager under the picker's TAG.
            dateDialog.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }
        
        private void EmployeeFormField_Click(object sender, EventArgs e)
        {
            // Employee, category, job, earn code and payment type lists are opened without
            // filters.
            StartItemListActivity((int) RequestCode.EmployeeField, MaintenanceItemType.Employee);
        }

        private void ExpenseCategoryFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.ExpenseCategory, MaintenanceItemType.ExpenseCategory);
        }

        /// <summary>
        /// Any category change re-enables job and earn code, then replaces job, phase, cost code
        /// and earn code with the category defaults, except while the form is filled from the
        /// approval.
        /// </summary>
        private async void ExpenseCategoryFormField_OnValueChanged(object sender, string e)
        {
            _jobFormField.IsEnabled = true;
            _earnCodeFormField.IsEnabled = true;

            if (_isFillingFromApproval)
                return;

            // The defaults arrive after this async void handler returns. Job, phase, cost code and
            // earn code are each cleared and then refilled with whatever defaults exist.
            await ReloadCategoryDefaultsAsync();
        }
        private void SetFormForCategoryType()
        {
            // Every field is reset first, then only the parts for the current type are shown. A
            // type other than 1, 2 or 3 leaves everything hidden and the amount disabled.
            ResetDisplaysForCategoryType();
            switch(_viewModel.ExpenseCategoryTypeID)
            {
                case (int)ExpenseCategoryTypeEnum.Mileage:
                    ClearandHideFixedRate();
                    ClearAndHideVariable();
                    // Runs after the reset and hides, so only the mileage controls end up visible.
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
        /// Drops the start and end odometer readings held in the view model. The category clear,
        /// the miles clear and ClearAndHideMiles all call it.
        /// </summary>
        private void ClearMiles()
        {
            _viewModel.ClearStartEndMiles();
        }
        /// <summary>
        /// For mileage and fixed-rate categories the amount is not typed.
        /// CalculateAmount_OnValueChanged fills it instead.
        /// </summary>
        private void ClearAndHideVariable() {
            _amountFormField.IsEnabled = false;
            _amountFormField.Clear();
            _paymentTypeFormField.IsVisible = false;
            _paymentTypeFormField.Clear();
        }
        /// <summary>
        /// Hides the fixed-rate block and stops requiring the quantity, so a hidden empty field
        /// does not count as missing.
        /// </summary>
        private void ClearandHideFixedRate() {
            _fixedRateLayout.ClearFields();
            _fixedRateLayout.Visibility = ViewStates.Gone;
            _fixedRateQuantityFormField.IsVisible = false;
            _fixedRateQuantityFormField.IsRequired = false;
        }
        /// <summary>
        /// Clearing miles also drops the start and end odometer values in the view model, so stale
        /// readings are not saved with another category.
        /// </summary>
        private void ClearAndHideMiles() {
            _milesFormField.Clear();
            _milesLayout.Visibility = ViewStates.Gone;
            _milesFormField.Visibility = ViewStates.Gone;
            _milesRateDetailsTextView.Visibility = ViewStates.Gone;
            _milesFormField.IsVisible = false;
            _milesFormField.IsRequired = false;

            ClearMiles();

        }
        /// <summary>
        /// Makes miles visible, required and editable, then narrows editing according to the view
        /// model's odometer settings.
        /// </summary>
        private void ShowDisplayForMileage()
        {
            _milesLayout.Visibility = ViewStates.Visible;
            _milesFormField.IsVisible = true;
            _milesFormField.IsRequired = true;
            _milesFormField.IsEnabled = true;
            // The rate caption is formatted with the view model's UnitLabel.
            _milesRateDetailsTextView.Text = Context.Resources.GetString(Resource.String.unit_rate_label_format, _viewModel.UnitLabel);
            _milesRateDetailsTextView.Visibility = ViewStates.Visible;
            
            // With the odometer required, miles can only be entered through the odometer dialog,
            // so direct typing is disabled.
            if (_viewModel.IsOdometerEnabled)
            {
                _milesEditButton.Visibility = ViewStates.Visible;

                if (_viewModel.IsOdometerRequired)
                {
                    _milesFormField.IsEnabled = false;
                }
            } else
            {
                _milesEditButton.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// The quantity hint and the rate caption both come from the view model for the current
        /// category.
        /// </summary>
        private void ShowDisplayForFixedRate()
        {
            _fixedRateQuantityFormField.IsVisible = true;
            _fixedRateQuantityFormField.IsRequired = true;
            _fixedRateQuantityFormField.Hint = _viewModel.RateQuantityLabel;
            _fixedRateAmountTextView.Text = global::Android.App.Application.Context.Resources.GetString(Resource.String.unit_rate_label_format, _viewModel.UnitLabel);
            _fixedRateLayout.Visibility = ViewStates.Visible;
        }

        private void ShowDisplayForVariable()
        {
            // Only variable-amount categories let the user type the amount and choose a payment
            // type.
            _amountFormField.IsEnabled = true;
            _paymentTypeFormField.IsVisible = true;
        }
        /// <summary>
        /// Clearing the category resets the whole category-dependent form, including job, earn code
        /// and description.
        /// </summary>
        private void ExpenseCategoryFormField_OnClearClick(object sender, EventArgs e)
        {
            // The odometer readings are dropped before the form is reset, so they are not saved
            // with a later category.
            ClearMiles();
            ResetDisplaysForCategoryType();
        }

        private void EarnCodeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EarnCodeField, MaintenanceItemType.EarnCode);
        }

        private void CostCodeFormField_Click(object sender, EventArgs e)
        {
            // Cost codes are filtered by job, and by phase only when the phase field is shown.
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value,
                _phaseFormField.IsVisible ? _phaseFormField.Value : null);
        }

        private void PhaseFormField_Click(object sender, EventArgs e)
        {
            // Phases are listed for the job currently stored in the job field's Value.
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }
        /// <summary>
        /// A new phase invalidates the chosen cost code.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// Without a phase no cost code can be chosen, so the cost code is emptied and locked until
        /// a phase is picked again.
        /// </summary>
        private void PhaseFormField_OnClearClick(object sender, EventArgs e)
        {
            _costCodeFormField.IsEnabled = false;
            _costCodeFormField.Clear();
        }

        private void JobFormField_Click(object sender, EventArgs e)
        {
            // The job's OnValueChanged and OnClearClick handlers decide what happens to phase and
            // cost code after a pick or a clear.
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }
        /// <summary>
        /// A new job invalidates the dependent choice: the phase when phases are shown, otherwise
        /// the cost code.
        /// </summary>
        private void JobFormField_OnValueChanged(object sender, string e)
        {
            if(_phaseFormField.IsVisible) {
                _phaseFormField.IsEnabled = true;
                _phaseFormField.Clear();
            } else {
                _costCodeFormField.IsEnabled = true;
                _costCodeFormField.Clear();
            }
        }

        /// <summary>
        /// Mirrors JobFormField_OnValueChanged but disables the dependent field, because nothing
        /// can be picked for it without a job.
        /// </summary>
        private void JobFormField_OnClearClick(object sender, EventArgs e)
        {
            if(_phaseFormField.IsVisible) {
                _phaseFormField.IsEnabled = false;
                _phaseFormField.Clear();
            } else {
                _costCodeFormField.IsEnabled = false;
                _costCodeFormField.Clear();
            }
        }

        private async void AttachmentButton_Click(object sender, EventArgs e)
        {
            // Attachments are viewed online, so without a connection only a toast is shown.
            if (_networkService.IsConnected())
            {
                var intent =
                    new Intent(Context, typeof(ExpenseApprovalImageListActivity));

                // With no attachments the image list extra is left out.
                if (_viewModel.GetAttachmentCount != 0)
                {
                    // The list goes under ExpenseImagesActivity's TimecardImageList key, so the
                    // opened activity has to read that same key.
                    var imageListJson = JsonConvert.SerializeObject(_viewModel.GetImageList);
                    intent.PutExtra(ExpenseImagesActivity.IntentExtra.TimecardImageList.ToString(), imageListJson);
                }

                StartActivity(intent);
                // The slide-in animation is requested right after the activity starts.
                StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
            }
            else
            {
                Toast.MakeText(Context, Resource.String.service_unavailable, ToastLength.Short).Show();
            }

        }

        private void PaymentTypeFormField_Click(object sender, EventArgs e)
        {
            // The chosen payment type's No becomes the field's Value, which
            // UpdateApprovalFromFields stores when it parses as a byte.
            StartItemListActivity((int)RequestCode.PaymentType, MaintenanceItemType.PaymentType);
        }

        /// <summary>
        /// Shared by the miles and fixed-rate quantity fields: a non-empty value recomputes the
        /// amount through the view model, and an empty value clears it.
        /// </summary>
        private void CalculateAmount_OnValueChanged(object sender, string e)
        {
            if (!string.IsNullOrEmpty(e))
            {
                // The view model turns the new quantity text into the amount text. Setting Text
                // then reaches the amount's Value through TextChanged.
                _amountFormField.Text = _viewModel.CalculateAmount(e);
            }
            else
            {
                _amountFormField.Clear();
            }
        }

        private void MilesFormField_OnClearClicked(object sender, EventArgs e)
        {
            // Only the view model's odometer readings are dropped here. The field clear itself
            // empties the miles.
            ClearMiles();
        }

        private void MilesAccessoryButton_Click(object sender, EventArgs e)
        {
            // A null odometer value becomes an empty string through the nullable ToString, so the
            // dialog opens blank after the readings are cleared.
            var expenseMilesDialogFragment = ExpenseMilesDialogFragment.NewInstance(
                                            _viewModel.StartOdometerValue.ToString(),
                                            _viewModel.EndOdometerValue.ToString()
                                        );

            // The dialog reports the entered begin and end readings, and SetMiles decides whether
            // to keep them.
            expenseMilesDialogFragment.OnSaveMileageClick += (s, args) => {
                SetMiles(args);
            };

            // The dialog is shown under a fixed tag through FragmentManager.
            expenseMilesDialogFragment.Show(FragmentManager, "ExpenseMilesDialogFragment");
        }

        private void SetMiles(MileageDialogEventArgs args)
        {
            // A dialog total of zero or less clears miles and leaves the stored odometer values
            // untouched.
            if (args.GetTotalMiles() > 0)
            {
                // Readings are stored before miles are shown, so a later save reads the same
                // readings that produced the total.
                _viewModel.UpdateOdometerValues(args.BeginOdometer, args.EndOdometer);
                // Only Text is set here. TextChanged copies it into Value, and the miles
                // value-change handler then recalculates the amount.
                _milesFormField.Text = args.GetTotalMiles().ToString();
            } else
            {
                _milesFormField.Clear();
            }
        }

        /// <summary>
        /// Clears and hides the mileage, fixed-rate and variable parts, and clears job, earn code
        /// and description, leaving job and earn code disabled until a category is chosen.
        /// </summary>
        private void ResetDisplaysForCategoryType()
        {
            // Mileage part: cleared, hidden and no longer required.
            _milesFormField.Clear();
            _milesLayout.Visibility = ViewStates.Gone;
            _milesFormField.Visibility = ViewStates.Gone;
            _milesRateDetailsTextView.Visibility = ViewStates.Gone;
            _milesFormField.IsVisible = false;
            _milesFormField.IsRequired = false;

            // Fixed-rate part: cleared, hidden and no longer required.
            _fixedRateLayout.ClearFields();
            _fixedRateLayout.Visibility = ViewStates.Gone;
            _fixedRateQuantityFormField.IsVisible = false;
            _fixedRateQuantityFormField.IsRequired = false;

            // Variable part: the amount is locked and emptied, and the payment type is hidden and
            // emptied.
            _amountFormField.IsEnabled = false;
            _amountFormField.Clear();
            _paymentTypeFormField.IsVisible = false;
            _paymentTypeFormField.Clear();

            // Phase and cost code are not cleared here. ReloadCategoryDefaultsAsync and the job
            // handlers clear them.
            _jobFormField.Clear();
            _earnCodeFormField.Clear();
            _descriptionFormField.Clear();
            
            _jobFormField.IsEnabled = false;
            _earnCodeFormField.IsEnabled = false;
        }
        /// <summary>
        /// Each field is cleared before its default is looked up, so a category without a default
        /// leaves that field empty. A default is editable only when it is not protected.
        /// </summary>
        private async Task ReloadCategoryDefaultsAsync()
        {
            _jobFormField.Clear();
            // The pattern match skips the default when the view model returns null or another
            // type. A protected default is shown but locked.
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryJobAsync() is Jobs job)
            {
                _jobFormField.Text = job.job_full_description;
                _jobFormField.Value = job.job_no;
                _jobFormField.IsEnabled = !_viewModel.IsJobProtected;
            }

            // Job, phase and cost code are filled in that order. A cascade from the job's value
            // change, which clears the phase, therefore happens before the phase default is
            // written.
            _phaseFormField.Clear();
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryPhaseAsync() is Phases phase)
            {
                _phaseFormField.Text = phase.phase_full_description;
                _phaseFormField.Value = phase.phase_no;
                _phaseFormField.IsEnabled = !_viewModel.IsPhaseProtected;
            }

            _costCodeFormField.Clear();
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryCostCodeAsync() is CostCodes costCode)
            {
                _costCodeFormField.Text = costCode.cost_code_full_description;
                _costCodeFormField.Value = costCode.cost_code_no;
                _costCodeFormField.IsEnabled = !_viewModel.IsCostCodeProtected;
            }

            _earnCodeFormField.Clear();
            if (await _viewModel.GetExpenseApprovalCategoryExpenseCategoryEarnCodeAsync() is EarnCodes earnCode)
            {
                _earnCodeFormField.Text = earnCode.earn_code_full_description;
                // The earn code's Value is the earn type number, which UpdateApprovalFromFields
                // stores as EarnTypeNo.
                _earnCodeFormField.Value = earnCode.earn_type_no;
                _earnCodeFormField.IsEnabled = !_viewModel.IsEarnCodeProtected;
            }
        }

        private async Task ReloadApprovalFieldsAsync()
        {
            // Phase visibility is set first because later steps and UpdateApprovalFromFields
            // depend on IsVisible.
            _phaseFormField.IsVisible = _viewModel.IsPhaseEnabled;
            // The attachment count is shown as the view model's text.
            _attachmentCountTextView.Text = _viewModel.AttachmentCount;

            // Both Text and Value take the view model's date string, which
            // UpdateApprovalFromFields later parses with DateTime.TryParse.
            _dateFormField.Text = _viewModel.TimecardDate;
            _dateFormField.Value = _viewModel.TimecardDate;

            _employeeFormField.Text = _viewModel.EmployeeDescription;
            _employeeFormField.Value = _viewModel.EmployeeNumber;

            // A category number of 0 is treated as no category, so no category layout is applied.
            if(_viewModel.ExpenseCategoryID != 0)
            {
                // SetExpenseCategory resets the form, which clears job, earn code and description.
                // It must run before those fields are filled below.
                _isFillingFromApproval = true;
                SetExpenseCategory(_viewModel.ExpenseCategoryID);
                // The category text and number are written after SetExpenseCategory, so its reset
                // does not wipe them.
                _expenseCategoryFormField.Text = _viewModel.ExpenseCategoryStatusDescription;
                _expenseCategoryFormField.Value = _viewModel.ExpenseCategoryID.ToString();
                _isFillingFromApproval = false;
                // The category defaults are awaited here, so protected fields get them before the
                // approval's own values are filled into the others below.
                await ReloadCategoryDefaultsAsync();

                switch (_viewModel.ExpenseCategoryTypeID) 
			    {
				    case (byte)ExpenseCategoryTypeEnum.Mileage:
						// Mileage and fixed-rate both use the single RateQuantityFlag for their
						// badge.
						_milesAccessoryCheckBox.Checked = _viewModel.RateQuantityFlag;
						if(_viewModel.StartOdometerValue != null && _viewModel.EndOdometerValue != null) {
						    // When both odometer readings exist, miles shown are their difference,
						    // e.g. start 1200 and end 1245 gives 45, rather than the stored rate
						    // quantity.
						    _milesFormField.Text = $"{_viewModel.EndOdometerValue - _viewModel.StartOdometerValue}";
						} else {
						    _milesFormField.Text = _viewModel.RateQuantity;
						}
						break;
				    case (byte)ExpenseCategoryTypeEnum.FixedRate:
						_fixedRateQuantityAccessoryCheckBox.Checked = _viewModel.RateQuantityFlag;
						// The quantity's Value also comes from TextChanged, which lets
						// UpdateApprovalFromFields parse it.
						_fixedRateQuantityFormField.Text = _viewModel.RateQuantity;
						break;
				    case (byte)ExpenseCategoryTypeEnum.VariableAmount:
						// Text comes before Value so that TextChanged does not leave the
						// description as the stored ID.
						_paymentTypeFormField.Text = _viewModel.PaymentTypeDescription;
				        _paymentTypeFormField.Value = _viewModel.PaymentTypeID;
						break;
			    }
            }

            // Protected values are not written here. The phase is filled only when a job is
            // filled, and the cost code only when a phase is filled or phases are disabled,
            // following the job, phase and cost code chain.
            if (!string.IsNullOrWhiteSpace(_viewModel.JobNumber) && !_viewModel.IsJobProtected)
            {
                // If the job's Value assignment raises OnValueChanged, the job handler clears the
                // phase or cost code before they are refilled just below, so this order matters.
                _jobFormField.Text = _viewModel.FullJobDescription;
                _jobFormField.Value = _viewModel.JobNumber;

                if (!string.IsNullOrWhiteSpace(_viewModel.PhaseNumber) && !_viewModel.IsPhaseProtected && _viewModel.IsPhaseEnabled)
                {                   
                    _phaseFormField.Text = _viewModel.FullPhaseDescription;
                    _phaseFormField.Value = _viewModel.PhaseNumber;

                    if (!_viewModel.IsCostCodeProtected)
                    {
                        _costCodeFormField.Text = _viewModel.FullCostCodeDescription;
                        _costCodeFormField.Value = _viewModel.CostCodeNumber;
                    }
                }
                else if (!_viewModel.IsPhaseEnabled && !_viewModel.IsCostCodeProtected)
                {
                    // With phases disabled, the cost code follows the job directly.
                    _costCodeFormField.Text = _viewModel.FullCostCodeDescription;
                    _costCodeFormField.Value = _viewModel.CostCodeNumber;
                }
            }

            // A protected earn code keeps the category default loaded above.
            if (!_viewModel.IsEarnCodeProtected)
            {
                _earnCodeFormField.Text = _viewModel.FullEarnCodeDescription;
                _earnCodeFormField.Value = _viewModel.EarnCodeNumber;
            }

            // The stored amount is written after the miles and quantity fields. It therefore
            // replaces any amount recalculated when those fields changed.
            _amountFormField.Text = _viewModel.ExpenseAmount;
            _amountFormField.Value = _viewModel.ExpenseAmount;

            // Filled after the category reset, which had emptied it.
            _descriptionFormField.Text = _viewModel.ExpenseDescription;
            _descriptionFormField.Value = _viewModel.ExpenseDescription;
            _statusTextView.Text = _viewModel.GetStatusDescription(Context);
            // The background resource is chosen by GetBackgroundColorByStatus from the approval
            // status.
            _voteDetailsRelativeLayout.SetBackgroundResource(GetBackgroundColorByStatus());

            // The vote count line is shown only when the view model says so, and hidden otherwise.
            if (_viewModel.ShowVoteCount())
            {
                _voteCountTextView.Visibility = ViewStates.Visible;
                _voteCountTextView.Text = _viewModel.GetVoteCount();
            }
            else
            {
                _voteCountTextView.Visibility = ViewStates.Gone;
            }

            _submittedByTextView.Text = _viewModel.SubmittedBy;
            _rejectionNoteTextView.Text = _viewModel.GetRejectionNoteText();
            
            bool isFieldEnabled = _viewModel.GetStatusEnabled();

            // A status that does not allow editing disables every form field, including ones
            // enabled above.
            if (!isFieldEnabled)
                LoopFields(View as ViewGroup, formfield => { formfield.IsEnabled = isFieldEnabled; });

            // The flag badges are set last from the view model. The status-based disabling above
            // is applied to the form fields by LoopFields.
            _dateAccessoryCheckBox.Checked = _viewModel.DateFlag;
            _employeeAccessoryCheckBox.Checked = _viewModel.EmployeeFlag ;
            _expenseCategoryAccessoryCheckBox.Checked = _viewModel.ExpenseCategoryFlag;
            _jobFormAccessoryCheckBox.Checked = _viewModel.JobFlag;
            _phaseAccessoryCheckBox.Checked = _viewModel.PhaseFlag;
            _costCodeAccessoryCheckBox.Checked = _viewModel.CostCodeFlag;
            _earnCodeAccessoryCheckBox.Checked = _viewModel.EarnCodeFlag;
            _amountAccessoryCheckBox.Checked = _viewModel.AmountFlag;
            _descriptionAccessoryCheckBox.Checked = _viewModel.DescriptionFlag;
            _paymentTypeAccessoryCheckBox.Checked = _viewModel.PaymentTypeFlag;
        }

        /// <summary>
        /// Statuses other than approved, rejected or awaiting approver keep a transparent
        /// background.
        /// </summary>
        public int GetBackgroundColorByStatus()
        {
            var backgroundId = global::Android.Resource.Color.Transparent;
            switch (_viewModel.Status)
            {
                case (int)ApprovalStatus.PendingApproval:
                    backgroundId = Resource.Color.approved;
                    break;
                case (int)ApprovalStatus.PendingRejected:
                    backgroundId = Resource.Color.denied;
                    break;
                case (int)ApprovalStatus.Unreviewed:
                    backgroundId = Resource.Color.pending;
                    break;
            }

            return backgroundId;
        }

        /// <summary>
        /// Returns whatever the view model holds as the active approval. Call
        /// UpdateApprovalFromFields first so that it includes the form's edits.
        /// </summary>
        public ApprovalVoteExpenseModel GetActiveApproval()
        {
            return _viewModel.GetActiveExpenseApproval;
        }

        /// <summary>
        /// Writes the form back into the active approval object held by the view model; it does not
        /// save it.
        /// </summary>
        public void UpdateApprovalFromFields()
        {
            // Every assignment below goes to this object's ApprovalVote.
            var currentExpenseApproval = _viewModel.GetActiveExpenseApproval;

            // The date and time are both set from the parsed value; an unparseable date keeps the
            // previous ones.
            if (DateTime.TryParse(_dateFormField.Value, out DateTime tcDateTime))
            {
                // When Value came from the date picker's short date string, the parsed time is
                // midnight, so TimecardTime then carries no time of day.
                currentExpenseApproval.ApprovalVote.TimecardDate = tcDateTime.Date;
                currentExpenseApproval.ApprovalVote.TimecardTime = tcDateTime;
            }

            // A category value that does not parse as an int leaves the previous category ID.
            if (int.TryParse(_expenseCategoryFormField.Value, out int expCatID))
            {
                currentExpenseApproval.ApprovalVote.ExpenseCategoryID = expCatID;  
            }

            // The employee number is stored as it stands, even when empty.
            currentExpenseApproval.ApprovalVote.EmployeeNo = _employeeFormField.Value;
            // Empty values are stored as null. Cost code, earn code, phase and description are
            // also null when their field is hidden.
            currentExpenseApproval.ApprovalVote.JobNo = !string.IsNullOrEmpty(_jobFormField.Value) ? _jobFormField.Value : null;
            // For example, a visible cost code with Value "" stores null, and a hidden phase
            // stores null even if its Value still holds a number.
            currentExpenseApproval.ApprovalVote.CostCodeNo = (_costCodeFormField.IsVisible && !string.IsNullOrEmpty(_costCodeFormField.Value)) ? _costCodeFormField.Value : null;
            currentExpenseApproval.ApprovalVote.EarnTypeNo = (_earnCodeFormField.IsVisible && !string.IsNullOrEmpty(_earnCodeFormField.Value)) ? _earnCodeFormField.Value : null;
            currentExpenseApproval.ApprovalVote.PhaseNo = _phaseFormField.IsVisible && !string.IsNullOrEmpty(_phaseFormField.Value) ? _phaseFormField.Value : null;
            currentExpenseApproval.ApprovalVote.TCDescription = _descriptionFormField.IsVisible && !string.IsNullOrEmpty(_descriptionFormField.Value) ? _descriptionFormField.Value : null;

            
            // An amount that does not parse is stored as 0.
            if(decimal.TryParse(_amountFormField.Value, out decimal amount))
            {
                currentExpenseApproval.ApprovalVote.Amount = amount;
            } else
            {
                currentExpenseApproval.ApprovalVote.Amount = 0;
            }

            // Quantity and odometer readings are written only for mileage and fixed-rate types.
            // For other types the previous rate quantity stays.
            if(_viewModel.ExpenseCategoryTypeID == (int)ExpenseCategoryTypeEnum.Mileage)
            {
                currentExpenseApproval.ApprovalVote.RateQuantityFlag = _milesAccessoryCheckBox.Checked;
                // Mileage uses decimal.Parse, not TryParse, so an empty or non-numeric miles value
                // throws here; the fixed-rate branch below instead skips the update when parsing
                // fails.
                currentExpenseApproval.ApprovalVote.RateQuantity = decimal.Parse(_milesFormField.Value);

                // Odometer readings are kept only when the odometer is enabled and either readings
                // exist or they are required; otherwise they are set to null.
                if (_viewModel.IsOdometerEnabled && (_viewModel.HasOdometerValues || _viewModel.IsOdometerRequired))
                {
                    currentExpenseApproval.ApprovalVote.StartOdometer = _viewModel.StartOdometerValue;
                    currentExpenseApproval.ApprovalVote.EndOdometer = _viewModel.EndOdometerValue;
                }
                else
                {
                    currentExpenseApproval.ApprovalVote.StartOdometer = null;
                    currentExpenseApproval.ApprovalVote.EndOdometer = null;
                }
            } else if(_viewModel.ExpenseCategoryTypeID == (int)ExpenseCategoryTypeEnum.FixedRate && decimal.TryParse(_fixedRateQuantityFormField.Value, out decimal fixedRate))
            {
                // The fixed-rate quantity and its flag are written together, and only when the
                // quantity parses.
                currentExpenseApproval.ApprovalVote.RateQuantity = fixedRate;
                currentExpenseApproval.ApprovalVote.RateQuantityFlag = _fixedRateQuantityAccessoryCheckBox.Checked;
            }

            // Payment type is written only when it parses as a byte; otherwise the previous ID
            // stays.
            if(!string.IsNullOrEmpty(_paymentTypeFormField.Value) && byte.TryParse(_paymentTypeFormField.Value, out byte paymentTypeID))
            {
                currentExpenseApproval.ApprovalVote.ExpensePaymentTypeID = paymentTypeID;
            }

            // The flag badges are copied whether or not their field is visible.
            currentExpenseApproval.ApprovalVote.TimecardDateFlag = _dateAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.EmployeeFlag = _employeeAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.ExpenseCategoryFlag = _expenseCategoryAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.JobFlag = _jobFormAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.PhaseFlag = _phaseAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.CostCodeFlag = _costCodeAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.EarnTypeFlag = _earnCodeAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.AmountFlag = _amountAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.TCDescriptionFlag = _descriptionAccessoryCheckBox.Checked;
            currentExpenseApproval.ApprovalVote.ExpensePaymentTypeFlag = _paymentTypeAccessoryCheckBox.Checked;
        }
    }
}
