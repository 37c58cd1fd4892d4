/*
 * Drives a screen for entering a new expense, or changing an existing one, as a Timecard record.
 * OnCreate gets an AddExpenseViewModel that holds the chosen category, odometer readings,
 * attachments and field-protection flags. OnViewCreated binds the views and, on a first start,
 * loads the view model and the user's saved defaults. Picker fields open list activities whose
 * answers return through OnActivityResult, matched by RequestCode, and a chosen category reshapes
 * the form into a mileage, fixed-rate or variable-amount layout. Saving builds a Timecard from the
 * field Values, stores it, uploads its images and resets the form, while SetEditedExpenseAsync
 * fills the form from an existing record and sets _loadingEditExpense so category defaults don't
 * overwrite it.
 */
using System;
using System.Threading.Tasks;
using BaseFragment = CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments.BaseFragment;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Common;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using Android.Content;
using Android.Support.V4.App;
using Android.Arch.Lifecycle;
using Android.Text;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using Java.Lang;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using Newtonsoft.Json;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using ExpenseCategoryTypeEnum = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.ExpenseCategoryType.Value;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    /// <summary>
    /// Fragment behind the expense screen. Each picker-style field shows a readable description in
    /// Text and keeps the code or ID in Value, and CreateExpenseFromFields reads only the Values
    /// when it builds the record.
    /// </summary>
    public class AddExpenseTrackingFragment : BaseFragment
    {
        #region Static members

        /// <summary>
        /// Creates the fragment with RetainInstance set, so Android keeps this same object across
        /// activity recreation, along with fields such as _editedExpense. The fragment takes no
        /// parameters, so its arguments bundle stays empty.
        /// </summary>
        public static AddExpenseTrackingFragment NewInstance()
        {
            AddExpenseTrackingFragment fragment = new AddExpenseTrackingFragment
            {
                RetainInstance = true
            };

            Bundle arguments = new Bundle();
            fragment.Arguments = arguments;

            return fragment;
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Date Value holds a short date string that CreateExpenseFromFields parses, while Text
        /// holds the long form for display.
        /// </summary>
        FormFieldEditText _dateFormField;
        FormFieldEditText _employeeFormField;
        FormFieldEditText _expenseCategoryFormField;
        FormFieldEditText _jobFormField;
        FormFieldEditText _phaseFormField;
        FormFieldEditText _costCodeFormField;
        FormFieldEditText _earnCodeFormField;
        FormFieldEditText _milesFormField;
        FormFieldEditText _fixedRateQuantityFormField;
        FormFieldEditText _amountFormField;
        FormFieldEditText _descriptionFormField;
        FormFieldEditText _paymentTypeFormField;
        FloatingActionButton _attachmentButton;
        /// <summary>
        /// Not found by id; SetViews creates it as the miles field's accessory view, and
        /// ShowDisplayForMileage shows or hides it.
        /// </summary>
        Button _milesAccessoryButton;
        LinearLayout _fixedRateLayout;
        TextView _expenseOptionsTextView;
        TextView _milesRateDetailsTextView;
        TextView _fixedRateAmountTextView;
        TextView _attachmentCountTextView;
        Button _saveButton;
        Button _cancelButton;
        /// <summary>
        /// Null while entering a new expense. SetEditedExpenseAsync sets it, and
        /// CreateExpenseFromFields then changes that same object and keeps its RecordID, so saving
        /// updates the record instead of adding one. ClearEditedExpense sets it back to null.
        /// </summary>
        Timecard _editedExpense;
        /// <summary>
        /// Shared by nearly every method here: it holds the chosen category and its type ID, the
        /// odometer values, the attachment list and the job, phase, cost code and earn code
        /// protection flags.
        /// </summary>
        AddExpenseViewModel _expenseViewModel;
        /// <summary>
        /// True only while SetEditedExpenseAsync is filling the form.
        /// ExpenseCategoryFormField_OnValueChanged checks it so that category defaults don't
        /// replace the job, phase, cost code and earn code loaded from the stored record.
        /// </summary>
        bool _loadingEditExpense;
        /// <summary>
        /// Key under which this screen's user defaults are saved and deleted through the user
        /// defaults service.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.ExpenseTracking;        

        #endregion

        #region Events
        /// <summary>
        /// Raised from the "submit now" action on the snackbar shown after a successful save.
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;
        /// <summary>
        /// Raised only after the expense is saved and its images are uploaded, before the form is
        /// reset.
        /// </summary>
        public event EventHandler OnSaveClick;
        #endregion

        #region Services
        /// <summary>
        /// Injected services. OnCreate hands the expense, maintenance and settings services to the
        /// view model factory, so they are read there as well as in the handlers.
        /// </summary>
        [ServiceDependency]
        IExpenseService _expenseService;
        [ServiceDependency]
        ISettingsService _settingsService;
        [ServiceDependency]
        IUserDefaultsService _userDefaultsService;
        [ServiceDependency]
        IMaintenanceService _maintenanceService;
        [ServiceDependency]
        INetworkService _networkService;
        #endregion

        #region RequestCodes
        /// <summary>
        /// Request codes for the activities this fragment starts for a result. OnActivityResult
        /// uses them to decide which field an answer belongs to, so each value must stay distinct.
        /// </summary>
        private enum RequestCode
        {
            EmployeeField = 0,
            ExpenseCategory = 1,
            JobField = 2,
            PhaseField = 3,
            PaymentType = 4,
            CostCodeField = 5,
            EarnCodeField = 6,
            Attachment = 7,
        }

        /// <summary>
        /// Names used as Bundle keys through ToString(). Only SaveButtonText is written and read in
        /// this fragment.
        /// </summary>
        enum SavedInstanceState
        {
            AttachmentCount,
            MilesAccessoryButtonVisible,
            SaveButtonText
        }
        #endregion


        /// <summary>
        /// Clears any edited record and gets the view model from ViewModelProviders, scoped to this
        /// fragment, so the same instance comes back while the fragment's ViewModelStore lives. The
        /// factory is needed because the view model takes three services.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _editedExpense = null;
            // Get expects a Java class object, hence Class.FromType, and the result is cast back
            // to the managed type.
            _expenseViewModel = ViewModelProviders.Of(this, new AddExpenseViewModelFactory(_expenseService, _maintenanceService, _settingsService)).Get(Java.Lang.Class.FromType(typeof(AddExpenseViewModel))) as AddExpenseViewModel;
        }

        /// <summary>
        /// Inflates the expense layout and returns the view that CreateViewSwitcher builds around
        /// it, not the raw layout.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.ExpenseTrackingFragment, container, false);

            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// async void lifecycle override, so loading continues after the method returns. Views are
        /// bound first because ReloadScreenData and every handler write to the bound fields. A
        /// fresh start loads the view model and user defaults. A restore from saved state only puts
        /// back the save button label, so an edit in progress keeps its update caption.
        /// </summary>
        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadScreenData();
                });
            }
            else
            {
                // Falls back to an empty string when the key is missing from the bundle.
                _saveButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
            }
        }

        /// <summary>
        /// The view model loads first because ReloadUserDefaultsAsync then reads categories and
        /// protection flags from it. Phase visibility is set last, from the view model's
        /// IsPhaseEnabled, and the job and cost code handlers branch on that visibility.
        /// </summary>
        private async Task ReloadScreenData()
        {
            await _expenseViewModel.LoadScreenData();
            await ReloadUserDefaultsAsync();
            _phaseFormField.IsVisible = _expenseViewModel.IsPhaseEnabled;
        }

        /// <summary>
        /// Stores the save button text so an "update expense" caption survives recreation;
        /// OnViewCreated reads it back.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), _saveButton.Text);
        }

        /// <summary>
        /// Returns the screen to new-expense mode. With _editedExpense null, the next save gets a
        /// fresh Guid as RecordID, and the button goes back to its plain save caption.
        /// </summary>
        private void ClearEditedExpense()
        {
            _editedExpense = null;
            _saveButton.SetText(Resource.String.buttons_save);
        }

        /// <summary>
        /// async void override. Cancelled or failed results are ignored, so backing out of a picker
        /// leaves its field as it was. Each picker answer is an ItemListViewModel serialized as
        /// JSON under the SelectedItem extra; FullDescription becomes the field's Text and No
        /// becomes its Value.
        /// </summary>
        public async override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == (int)global::Android.App.Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.CostCodeField:
                        ItemListViewModel costCodeFormValues = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _costCodeFormField.Text = costCodeFormValues.FullDescription;
                        _costCodeFormField.Value = costCodeFormValues.No;
                        break;
                    case (int)RequestCode.PhaseField:
                        ItemListViewModel phaseFormValues = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _phaseFormField.Text = phaseFormValues.FullDescription;
                        _phaseFormField.Value = phaseFormValues.No;
                        break;
                    case (int)RequestCode.JobField:
                        ItemListViewModel jobFormValues = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _jobFormField.Text = jobFormValues.FullDescription;
                        _jobFormField.Value = jobFormValues.No;
                        break;
                    case (int)RequestCode.EmployeeField:
                        ItemListViewModel employeeFormValues = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _employeeFormField.Text = employeeFormValues.FullDescription;
                        _employeeFormField.Value = employeeFormValues.No;
                        break;
                    case (int)RequestCode.EarnCodeField:
                        ItemListViewModel earnCodeFormValues = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _earnCodeFormField.Text = earnCodeFormValues.FullDescription;
                        _earnCodeFormField.Value = earnCodeFormValues.No;
                        break;
                    // SetExpenseCategory updates the view model and reshapes the form for the
                    // category type before the field's Text and Value are written.
                    case (int)RequestCode.ExpenseCategory:
                        ItemListViewModel expenseCategoryFormValues = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        SetExpenseCategory(expenseCategoryFormValues.No);
                        _expenseCategoryFormField.Text = expenseCategoryFormValues.FullDescription;
                        _expenseCategoryFormField.Value = expenseCategoryFormValues.No;
                        break;
                    case (int)RequestCode.PaymentType:
                        ItemListViewModel paymentTypeFormValues = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _paymentTypeFormField.Text = paymentTypeFormValues.FullDescription;
                        _paymentTypeFormField.Value = paymentTypeFormValues.No;
                        break;
                    // The images screen returns the whole image list as JSON. It replaces the view
                    // model's list, and the count label is rebuilt from the new count.
                    case (int)RequestCode.Attachment:
                        List<TimecardImage> timecardImageList = JsonConvert.DeserializeObject<List<TimecardImage>>(data.GetStringExtra(AddImagesActivity.IntentExtra.TimecardImageList.ToString()));
                        _expenseViewModel.SetTimecardImageList(timecardImageList);
                        BuildAttachmentCountText();
                        break;
                }
            }
        }

        /// <summary>
        /// Binds every view, wires the event handlers, sets keyboards and input filters, adds the
        /// odometer accessory button and shows the starting attachment count. It runs once for each
        /// view created in OnViewCreated.
        /// </summary>
        private void SetViews(View view)
        {
            _dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_date_formFieldEditText);
            _employeeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_employee_formFieldEditText);
            _expenseCategoryFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_expenseCategory_formFieldEditText);
            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_job_formFieldEditText);
            _costCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_costCode_formFieldEditText);
            _phaseFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_phase_formFieldEditText);
            _earnCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_earnCode_formFieldEditText);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_description_formFieldEditText);
            _amountFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_amount_formFieldEditText);
            _milesFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_miles_formFieldEditText);
            _milesRateDetailsTextView = view.FindViewById<TextView>(Resource.Id.expenseTrackingFragment_milesRateDetails_textView);
            _fixedRateLayout = view.FindViewById<LinearLayout>(Resource.Id.expenseTrackingFragment_fixedRate_linearLayout);
            _fixedRateQuantityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_fixedRate_formFieldEditText);
            _fixedRateAmountTextView = view.FindViewById<TextView>(Resource.Id.expenseTrackingFragment_rateRateDetails_textView);
            _attachmentButton = view.FindViewById<FloatingActionButton>(Resource.Id.expenseTrackingFragment_attachment_floatingActionButton);
            _expenseOptionsTextView = view.FindViewById<TextView>(Resource.Id.expenseTrackingFragment_expenseOptions_textView);
            _paymentTypeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.expenseTrackingFragment_paymentType_formFieldEditText);
            _saveButton = view.FindViewById<Button>(Resource.Id.expenseTrackingFragment_save_button);
            _cancelButton = view.FindViewById<Button>(Resource.Id.expenseTrackingFragment_cancel_button);

            // Click handlers open pickers. OnClearClick handlers clear or disable dependent
            // fields. OnValueChanged handlers cascade: category reloads its defaults, job resets
            // phase or cost code, phase resets cost code, and miles or fixed-rate quantity
            // recompute the amount.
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
            _attachmentButton.Click += AttachmentButton_Click;
            _expenseOptionsTextView.Click += ExpenseOptionsTextView_Click;
            _saveButton.Click += SaveButton_Click;
            _cancelButton.Click += CancelButton_Click;
            _milesFormField.OnClearClick += MilesFormField_OnClearClicked;
            _expenseCategoryFormField.OnValueChanged += ExpenseCategoryFormField_OnValueChanged;
            _jobFormField.OnValueChanged += JobFormField_OnValueChanged;
            _phaseFormField.OnValueChanged += PhaseFormField_OnValueChanged;
            _milesFormField.OnValueChanged += CalculateAmount_OnValueChanged;
            _fixedRateQuantityFormField.OnValueChanged += CalculateAmount_OnValueChanged;
            // These fields are typed rather than picked, so their text is copied into Value on
            // every change, and saving reads Value.
            _amountFormField.TextChanged += FormFieldEditText_TextChanged;
            _fixedRateQuantityFormField.TextChanged += FormFieldEditText_TextChanged;
            _milesFormField.TextChanged += FormFieldEditText_TextChanged;
            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            _paymentTypeFormField.TextChanged += FormFieldEditText_TextChanged;

            // Numeric fields get a decimal number keyboard; the description gets a text keyboard
            // that capitalises sentences and wraps instead of scrolling sideways.
            _milesFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _amountFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            _fixedRateQuantityFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _descriptionFormField.ScrollHorizontally = false;

            // Amount has its own filter, while miles and fixed-rate quantity share the same
            // DecimalFilter settings.
            _amountFormField.SetInputFilter(new AmountInputFilter());
            _milesFormField.SetInputFilter(new DecimalFilter(10, 1));
            _fixedRateQuantityFormField.SetInputFilter(new DecimalFilter(10, 1));

            // Button placed inside the miles field that opens the odometer dialog. Its label comes
            // from the navigation_odometer string.
            _milesAccessoryButton = _milesFormField.SetAccessoryView<Button>(Resource.Layout.AccessoryView);
            _milesAccessoryButton.Text = Resources.GetString(Resource.String.navigation_odometer);
            _milesAccessoryButton.Click += MilesAccessoryButton_Click;

            // Bound last and filled at once, so the label shows the view model's current
            // attachment count, for example "0 Attachment(s)" on an empty list.
            _attachmentCountTextView = view.FindViewById<TextView>(Resource.Id.expenseTrackingFragment_attachmentCount_textView);
            BuildAttachmentCountText();
        }

        /// <summary>
        /// Shared TextChanged handler: casts the sender back to its form field and stores the typed
        /// text as that field's Value.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            (sender as FormFieldEditText).Value = e.Text.ToString();
        }

        /// <summary>
        /// Opens the date picker seeded with the current short-date Value. On selection, Text gets
        /// the long date for display and Value the short date, which CreateExpenseFromFields reads
        /// with DateTime.TryParse.
        /// </summary>
        private void DateFormField_Click(object sender, EventArgs e)
        {
            DatePickerDialogFragment dialogFragment = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            dialogFragment.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToLongDateString();
                _dateFormField.Value = args.ToShortDateString();
            };
            dialogFragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        /// <summary>
        /// Label from the view model's TimecardImageCount; a count of 3 gives "3 Attachment(s)".
        /// </summary>
        private void BuildAttachmentCountText()
        {
            _attachmentCountTextView.Text = $"{_expenseViewModel.TimecardImageCount} Attachment(s)";
        }

        /// <summary>
        /// Pickers pass StartItemListActivity a request code and a maintenance item type; the
        /// choice comes back through OnActivityResult.
        /// </summary>
        private void EmployeeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EmployeeField, MaintenanceItemType.Employee);
        }

        private void ExpenseCategoryFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.ExpenseCategory, MaintenanceItemType.ExpenseCategory);
        }

        /// <summary>
        /// async void handler. Outside an edit load, a category change re-enables job, earn code
        /// and description, which ResetDisplaysForCategoryType may have disabled, and then fills
        /// them from the category's defaults.
        /// </summary>
        private async void ExpenseCategoryFormField_OnValueChanged(object sender, string e)
        {
            if (!_loadingEditExpense)
            {
                _jobFormField.IsEnabled = true;
                _earnCodeFormField.IsEnabled = true;
                _descriptionFormField.IsEnabled = true;
                await ReloadCategoryDefaultsAsync();
            }
        }

        /// <summary>
        /// The view model must learn the category first, because SetFormForCategoryType reads
        /// GetCategoryTypeID from it.
        /// </summary>
        private void SetExpenseCategory(string categoryID)
        {
            _expenseViewModel.SetExpenseCategoryByID(categoryID);
            SetFormForCategoryType();
        }

        /// <summary>
        /// Resets every category-specific section, then shows the one that matches the type and
        /// clears and hides the other two. If the type ID matches none of the three cases, the form
        /// is left in its reset state with no section shown.
        /// </summary>
        private void SetFormForCategoryType()
        {
            ResetDisplaysForCategoryType();

            switch (_expenseViewModel.GetCategoryTypeID)
            {
                case (int)ExpenseCategoryTypeEnum.Mileage:
                    ShowDisplayForMileage();
                    ClearandHideFixedRate();
                    ClearAndHideVariable();
                    break;
                case (int)ExpenseCategoryTypeEnum.FixedRate:
                    ShowDisplayForFixedRate();
                    ClearAndHideMiles();
                    ClearAndHideVariable();
                    break;
                case (int)ExpenseCategoryTypeEnum.VariableAmount:
                    ShowDisplayForVariable();
                    ClearAndHideMiles();
                    ClearandHideFixedRate();
                    break;
            }
        }

        /// <summary>
        /// Amount is disabled here, so in the other layouts it is filled only by CalculateAmount.
        /// Payment type is hidden and emptied.
        /// </summary>
        private void ClearAndHideVariable()
        {
            _amountFormField.IsEnabled = false;
            _amountFormField.Clear();

            _paymentTypeFormField.IsVisible = false;
            _paymentTypeFormField.Clear();
        }

        /// <summary>
        /// Clears the fixed-rate layout and marks the quantity as not required, so a hidden
        /// quantity no longer counts as a needed field.
        /// </summary>
        private void ClearandHideFixedRate()
        {
            _fixedRateLayout.ClearFields();
            _fixedRateLayout.Visibility = ViewStates.Gone;
            _fixedRateQuantityFormField.IsVisible = false;
            _fixedRateQuantityFormField.IsRequired = false;
        }

        /// <summary>
        /// Besides hiding the miles field, ResetMileage clears the view model's odometer readings
        /// so they don't carry into a category that isn't mileage.
        /// </summary>
        private void ClearAndHideMiles()
        {
            _milesFormField.Clear();
            _milesFormField.Visibility = ViewStates.Gone;
            _milesRateDetailsTextView.Visibility = ViewStates.Gone;
            _milesFormField.IsVisible = false;
            _milesFormField.IsRequired = false;
            _expenseViewModel.ResetMileage();
        }

        /// <summary>
        /// Clearing the category resets all category sections and disables job and earn code until
        /// a category is picked again.
        /// </summary>
        private void ExpenseCategoryFormField_OnClearClick(object sender, EventArgs e)
        {
            ResetDisplaysForCategoryType();
        }

        private void EarnCodeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.EarnCodeField, MaintenanceItemType.EarnCode);
        }

        /// <summary>
        /// Cost codes are filtered by the job Value, and by the phase Value only while the phase
        /// field is shown; otherwise null is passed for phase.
        /// </summary>
        private void CostCodeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value, _phaseFormField.IsVisible ? _phaseFormField.Value : null);
        }

        /// <summary>
        /// Phases are listed for the currently selected job Value.
        /// </summary>
        private void PhaseFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }

        /// <summary>
        /// A new phase makes any chosen cost code stale, so the cost code is emptied and enabled
        /// for a new pick.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// With no phase, cost code is emptied and disabled.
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
        /// The job's next dependent field is phase when phases are shown and cost code otherwise;
        /// that field is emptied and enabled.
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
        /// Mirrors JobFormField_OnValueChanged: the job's dependent field is emptied and disabled.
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
        /// async void handler that needs a network connection. When images already exist, only
        /// those not marked deleted are sent as JSON; with none, the images screen starts without a
        /// list. Its answer returns under RequestCode.Attachment.
        /// </summary>
        private async void AttachmentButton_Click(object sender, EventArgs e)
        {
            if (_networkService.IsConnected())
            {
                Intent intent = new Intent(Context, typeof(ExpenseImagesActivity));
                if (_expenseViewModel.TimecardImageCount != 0)
                {
                    string timecardImageListJson = JsonConvert.SerializeObject(_expenseViewModel.GetNotDeletedTimecardImageList());
                    intent.PutExtra(ExpenseImagesActivity.IntentExtra.TimecardImageList.ToString(), timecardImageListJson);
                }
                StartActivityForResult(intent, (int)RequestCode.Attachment);
                StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
            }
            else
            {
                // Offline: only a short toast is shown and no activity starts.
                global::Android.Widget.Toast.MakeText(Context, Resource.String.activity_common_noconnection, ToastLength.Short).Show();
            }
        }

        private void PaymentTypeFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PaymentType, MaintenanceItemType.PaymentType);
        }

        /// <summary>
        /// Order matters. Edit mode is dropped, all fields and category sections are cleared,
        /// images and temp files are removed, and only then are the view model and user defaults
        /// reloaded, so the form ends as on a fresh start. Used after a successful save and by the
        /// cancel button.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ClearEditedExpense();
            ClearFields((ViewGroup)View);
            ResetDisplaysForCategoryType();
            ClearImageList();
            await ReloadScreenData();
        }

        /// <summary>
        /// Empties the view model's image list, removes its temporary image files and sets the
        /// label back to the new count.
        /// </summary>
        private void ClearImageList()
        {
            _expenseViewModel.ClearTimecardImageList();
            _expenseViewModel.DeleteTempImages();
            BuildAttachmentCountText();
        }

        /// <summary>
        /// Fills the form from the expense built with the user's saved defaults; a null result
        /// leaves it untouched. Date and employee apply on their own. Everything else applies only
        /// when the defaults name a category. Job, phase and cost code nest: phase needs a job
        /// default, cost code needs a phase default, and each is skipped when the view model marks
        /// it protected.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            Timecard defaultExpense = await _userDefaultsService.GetInitialExpenseWithUserDefaults();

            if (defaultExpense != null)
            {
                // Both parts become null when the default has no date.
                _dateFormField.Text = defaultExpense.TimecardDate != null ? defaultExpense.TimecardDate.Value.ToLongDateString() : null;
                _dateFormField.Value = defaultExpense.TimecardDate != null ? defaultExpense.TimecardDate.Value.ToShortDateString() : null;

                // Employee is written to UserDefault, not Value, and only when the default has an
                // employee number.
                if (!string.IsNullOrWhiteSpace(defaultExpense.EmployeeNo))
                {
                    _employeeFormField.Text = defaultExpense?.employee_full_description;
                    _employeeFormField.UserDefault = defaultExpense?.EmployeeNo;
                }

                if (defaultExpense.ExpenseCategoryID != null)
                {
                    // Looks up the stored category by its numeric ID and applies it like a picked
                    // one, reshaping the form first.
                    ExpenseCategory category = _expenseViewModel.GetExpenseCatagoryByID((int)defaultExpense.ExpenseCategoryID);
                    
                    SetExpenseCategory(category.ExpenseCategoryID.ToString());
                    _expenseCategoryFormField.Text = category.Name;
                    _expenseCategoryFormField.Value = category.ExpenseCategoryID.ToString();

                    // Only the variable-amount type has extra defaults: its payment type, looked
                    // up by ID. A null lookup leaves the field empty.
                    switch (category.ExpenseCategoryTypeID)
                    {
                        case (int)ExpenseCategoryTypeEnum.VariableAmount:
                            ExpensePaymentType paymentType = await _expenseService.GetExpensePaymentTypeByIDAsync(defaultExpense.ExpensePaymentTypeID?.ToString());
                            if (paymentType != null)
                            {
                                _paymentTypeFormField.Text = paymentType.Description;
                                _paymentTypeFormField.Value = paymentType.ID;
                            }
                            break;
                    }

                    if (!string.IsNullOrWhiteSpace(defaultExpense.JobNo) && !_expenseViewModel.IsJobProtected)
                    {
                        _jobFormField.Text = defaultExpense.job_full_description;
                        _jobFormField.UserDefault = defaultExpense.JobNo;

                        if (!string.IsNullOrWhiteSpace(defaultExpense.PhaseNo) && !_expenseViewModel.IsPhaseProtected)
                        {
                            _phaseFormField.Text = defaultExpense.phase_full_description;
                            _phaseFormField.UserDefault = defaultExpense.PhaseNo;

                            // Cost code is only reached inside the phase branch, so with no phase
                            // default the cost code stays empty.
                            if (!_expenseViewModel.IsCostCodeProtected)
                            {
                                _costCodeFormField.Text = defaultExpense.cost_code_full_description;
                                _costCodeFormField.UserDefault = defaultExpense.CostCodeNo;                                
                            }
                        }
                    }

                    if (!_expenseViewModel.IsEarnCodeProtected)
                    {
                        _earnCodeFormField.Text = defaultExpense.earn_code_full_description;
                        _earnCodeFormField.UserDefault = defaultExpense.EarnTypeNo;
                    }

                    // Description fills both Text and Value, since it is typed rather than picked.
                    _descriptionFormField.Text = defaultExpense.TCDescription;
                    _descriptionFormField.Value = defaultExpense.TCDescription;
                }
            }
        }

        /// <summary>
        /// async void handler. It checks the network, then field validity, and only then saves
        /// inside LoadAsync. The expense is saved before its images upload, so an upload failure
        /// shows its own toast after the record is stored and the form is not reset. Toasts use the
        /// application context, which stays available even if the fragment was detached during the
        /// awaits.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            if (_networkService.IsConnected())
            {
                if (!HasInvalidFields((ViewGroup)View))
                {
                    await LoadAsync(async () =>
                    {
                        // Image models are built from the same Timecard that is saved, so both
                        // carry the same record.
                        Timecard timecard = CreateExpenseFromFields();
                        List<AzureTimecardImageModel> imageList = _expenseViewModel.BuildAzureImageModels(Context, timecard);

                        bool saveSuccessful = await _expenseViewModel.SaveExpensesAsync(timecard, imageList);

                        if (saveSuccessful)
                        {
                            bool uploadSucceeded = await _expenseViewModel.UploadImagesToAzureAsync(imageList);
                            if (uploadSucceeded)
                            {
                                OnSaveClick?.Invoke(this, EventArgs.Empty);
                                // If the view is gone, only a toast confirms the save; there is no
                                // snackbar and no reset.
                                if (View != null)
                                {
                                    Snackbar.Make(View, Resource.String.activity_expense_save_success, (int)ToastLength.Short)
                                        .SetAction(Resource.String.buttons_submitnow, (args) =>
                                        {
                                            OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty);
                                        })
                                        .Show();
                                    // Reset runs after the snackbar shows, returning the form to
                                    // new-expense mode with fresh defaults.
                                    await ResetFormAsync();
                                }
                                else
                                {
                                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.activity_expense_save_success, ToastLength.Long).Show();
                                }
                            }
                            else
                            {
                                Toast.MakeText(global::Android.App.Application.Context, Resource.String.activity_expense_image_upload_failed, ToastLength.Long).Show();
                            }
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.activity_expense_save_failed, ToastLength.Long).Show();
                        }
                    });
                }
                else
                {
                    // A field failed validation; nothing is saved.
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.activity_common_publish_error, ToastLength.Long).Show();
                }
            }
            else
            {
                global::Android.Widget.Toast.MakeText(Context, Resource.String.activity_common_noconnection_saveformerror, ToastLength.Short).Show();
            }

        }

        /// <summary>
        /// Builds the record from field Values. An edited record is changed in place; otherwise a
        /// new Timecard is made. Optional codes become null when their field is hidden or empty,
        /// though job is checked only for emptiness. For mileage, RateQuantity comes from miles and
        /// odometer readings are kept only when the odometer is enabled and has values or is
        /// required. For fixed rate, the quantity is used only if it parses.
        /// </summary>
        private Timecard CreateExpenseFromFields()
        {
            Timecard expense = _editedExpense ?? new Timecard();
            expense.TimecardType = (int)TimecardType.Expense;

            if (DateTime.TryParse(_dateFormField.Value, out DateTime parsedDate))
            {
                expense.TimecardDate = parsedDate;
            }

            // RecordID stays the edited record's ID unless that ID is empty; otherwise a new Guid
            // is made. ID always holds its string form.
            expense.RecordID = _editedExpense == null || _editedExpense.RecordID.IsNullOrEmpty() ? Guid.NewGuid() : _editedExpense.RecordID;
            expense.ID = expense.RecordID.ToString();
            expense.EmployeeNo = _employeeFormField.Value;
            expense.ExpenseCategoryID = _expenseViewModel.GetExpenseCategoryID;
            expense.JobNo = !string.IsNullOrEmpty(_jobFormField.Value) ? _jobFormField.Value : null;
            expense.CostCodeNo = _costCodeFormField.IsVisible && !string.IsNullOrEmpty(_costCodeFormField.Value) ? _costCodeFormField.Value : null;
            expense.EarnTypeNo = _earnCodeFormField.IsVisible && !string.IsNullOrEmpty(_earnCodeFormField.Value) ? _earnCodeFormField.Value : null;
            expense.PhaseNo = _phaseFormField.IsVisible && !string.IsNullOrEmpty(_phaseFormField.Value) ? _phaseFormField.Value : null;
            expense.TCDescription = _descriptionFormField.IsVisible && !string.IsNullOrEmpty(_descriptionFormField.Value) ? _descriptionFormField.Value : null;

            // Unparseable or empty amount text gives 0; "42.50" gives 42.50.
            if (decimal.TryParse(_amountFormField.Value, out decimal amount))
            {
                expense.Amount = amount;
            }
            else
            {
                expense.Amount = 0;
            }

            if (_expenseViewModel.GetCategoryTypeID == (int)ExpenseCategoryTypeEnum.Mileage)
            {
                expense.RateQuantity = decimal.Parse(_milesFormField.Value);
                
                if (_expenseViewModel.IsOdometerEnabled && (_expenseViewModel.HasOdometerValues || _expenseViewModel.IsOdometerRequired))
                {
                    expense.StartOdometer = _expenseViewModel.BeginOdometerValue;
                    expense.EndOdometer = _expenseViewModel.EndOdometerValue;
                }
                else
                {
                    expense.StartOdometer = null;
                    expense.EndOdometer = null;
                }
            }
            else if (_expenseViewModel.GetCategoryTypeID == (int)ExpenseCategoryTypeEnum.FixedRate && decimal.TryParse(_fixedRateQuantityFormField.Value, out decimal rateQuantity))
            {
                expense.RateQuantity = rateQuantity;
            }

            // Payment type must parse as a byte: "12" sets 12, while "300" or non-numeric text
            // leaves the ID unchanged.
            if (!string.IsNullOrEmpty(_paymentTypeFormField.Value) && byte.TryParse(_paymentTypeFormField.Value, out byte paymentTypeID))
            {
                expense.ExpensePaymentTypeID = paymentTypeID;
            }

            return expense;
        }

        /// <summary>
        /// async void handler: resets the whole form inside LoadAsync, which also drops edit mode
        /// and attachments.
        /// </summary>
        private async void CancelButton_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ResetFormAsync();
            });
        }

        /// <summary>
        /// Hides the miles and fixed-rate sections, disables amount and hides payment type, then
        /// clears job, earn code and description and disables job and earn code. Phase and cost
        /// code are not touched here.
        /// </summary>
        private void ResetDisplaysForCategoryType()
        {
            _milesFormField.Clear();
            _milesFormField.Visibility = ViewStates.Gone;
            _milesRateDetailsTextView.Visibility = ViewStates.Gone;
            _milesFormField.IsVisible = false;
            _milesFormField.IsRequired = false;

            _fixedRateLayout.ClearFields();
            _fixedRateLayout.Visibility = ViewStates.Gone;
            _fixedRateQuantityFormField.IsVisible = false;
            _fixedRateQuantityFormField.IsRequired = false;

            _amountFormField.IsEnabled = false;
            _amountFormField.Clear();
            _paymentTypeFormField.IsVisible = false;
            _paymentTypeFormField.Clear();

            _jobFormField.Clear();
            _earnCodeFormField.Clear();
            _descriptionFormField.Clear();

            _jobFormField.IsEnabled = false;
            _earnCodeFormField.IsEnabled = false;            
        }

        /// <summary>
        /// Miles becomes required and editable, with a unit caption from the view model's
        /// UnitLabel. With the odometer enabled, the accessory button shows; if the odometer is
        /// also required, the miles field is disabled so the total can only come from the odometer
        /// dialog.
        /// </summary>
        private void ShowDisplayForMileage()
        {
            _milesFormField.IsVisible = true;
            _milesFormField.IsRequired = true;
            _milesFormField.IsEnabled = true;
            _milesRateDetailsTextView.Text = global::Android.App.Application.Context.Resources.GetString(Resource.String.activity_maintenanceitemlist_unit, _expenseViewModel.UnitLabel);
            _milesRateDetailsTextView.Visibility = ViewStates.Visible;

            if (_expenseViewModel.IsOdometerEnabled)
            {
                _milesAccessoryButton.Visibility = ViewStates.Visible;
                if (_expenseViewModel.IsOdometerRequired)
                {
                    _milesFormField.IsEnabled = false;
                }
            }
            else
            {
                _milesAccessoryButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Quantity becomes required, with its hint taken from the view model's rate label and the
        /// unit caption shown beside it.
        /// </summary>
        private void ShowDisplayForFixedRate()
        {
            _fixedRateQuantityFormField.IsVisible = true;
            _fixedRateQuantityFormField.IsRequired = true;
            _fixedRateQuantityFormField.Hint = _expenseViewModel.GetRateQuantityLabel;            
            _fixedRateAmountTextView.Text = global::Android.App.Application.Context.Resources.GetString(Resource.String.activity_maintenanceitemlist_unit, _expenseViewModel.UnitLabel);
            _fixedRateLayout.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Variable amounts are typed by the user, so amount is enabled and payment type shown.
        /// </summary>
        private void ShowDisplayForVariable()
        {
            _amountFormField.IsEnabled = true;
            _paymentTypeFormField.IsVisible = true;
        }

        /// <summary>
        /// Shared by miles and fixed-rate quantity. A non-empty value goes to the view model's
        /// CalculateAmount and the result becomes the amount text. An empty value clears the
        /// amount.
        /// </summary>
        private void CalculateAmount_OnValueChanged(object sender, string e)
        {
            if (!string.IsNullOrEmpty(e))
            {
                _amountFormField.Text = _expenseViewModel.CalculateAmount(e);
            }
            else
            {
                _amountFormField.Clear();
            }
        }

        /// <summary>
        /// Clearing miles also drops the view model's odometer readings, so they are not saved with
        /// a later value.
        /// </summary>
        private void MilesFormField_OnClearClicked(object sender, EventArgs e)
        {
            _expenseViewModel.ResetMileage();
        }

        /// <summary>
        /// Opens the odometer dialog seeded with the current begin and end readings as strings; its
        /// save event passes the entered readings to SetMiles.
        /// </summary>
        private void MilesAccessoryButton_Click(object sender, EventArgs e)
        {
            ExpenseMilesDialogFragment dialogFragment = ExpenseMilesDialogFragment.NewInstance(_expenseViewModel.BeginOdometerValue.ToString(), _expenseViewModel.EndOdometerValue.ToString());
            dialogFragment.OnSaveMileageClick += (s, args) =>
            {
                SetMiles(args);
            };
            dialogFragment.Show(FragmentManager, "ExpenseMilesDialogFragment");
        }

        /// <summary>
        /// Only a positive total is accepted: the readings are stored in the view model and the
        /// total fills miles. A zero or negative total clears miles and leaves the stored readings
        /// unchanged.
        /// </summary>
        private void SetMiles(MileageDialogEventArgs args)
        {
            if (args.GetTotalMiles() > 0)
            {
                _expenseViewModel.UpdateOdometerValues(args.BeginOdometer, args.EndOdometer);
                _milesFormField.Text = args.GetTotalMiles().ToString();
            }
            else
            {
                _milesFormField.Clear();
            }
        }

        /// <summary>
        /// For job, phase, cost code and earn code in turn: clear the field, await the category's
        /// default from the view model, and if one exists fill Text and Value and enable the field
        /// unless it is protected. With no default, the field stays empty and keeps its enabled
        /// state.
        /// </summary>
        private async Task ReloadCategoryDefaultsAsync()
        {
            _jobFormField.Clear(); 
            Jobs defaultBillableExpenseCategoryJob = await _expenseViewModel.GetDefaultExpenseCategoryJobAsync();

            if (defaultBillableExpenseCategoryJob != null)
            {
                _jobFormField.Text = defaultBillableExpenseCategoryJob.job_full_description;
                _jobFormField.Value = defaultBillableExpenseCategoryJob.job_no;
                _jobFormField.IsEnabled = !_expenseViewModel.IsJobProtected;
            }

            _phaseFormField.Clear();
            Phases defaultBillableExpenseCategoryPhase = await _expenseViewModel.GetDefaultExpenseCategoryPhaseAsync();

            if (defaultBillableExpenseCategoryPhase != null)
            {
                _phaseFormField.Text = defaultBillableExpenseCategoryPhase.phase_full_description;
                _phaseFormField.Value = defaultBillableExpenseCategoryPhase.phase_no;
                _phaseFormField.IsEnabled = !_expenseViewModel.IsPhaseProtected;
            }

            _costCodeFormField.Clear();
            CostCodes defaultBillableExpenseCategoryCostCode = await _expenseViewModel.GetDefaultExpenseCategoryCostCodeAsync();

            if (defaultBillableExpenseCategoryCostCode != null)
            {
                _costCodeFormField.Text = defaultBillableExpenseCategoryCostCode.cost_code_full_description;
                _costCodeFormField.Value = defaultBillableExpenseCategoryCostCode.cost_code_no;
                _costCodeFormField.IsEnabled = !_expenseViewModel.IsCostCodeProtected;
            }

            _earnCodeFormField.Clear(); 
            EarnCodes defaultBillableExpenseCategoryEarnCode = await _expenseViewModel.GetDefaultExpenseCategoryEarnCodeAsync();

            if (defaultBillableExpenseCategoryEarnCode != null)
            {
                _earnCodeFormField.Text = defaultBillableExpenseCategoryEarnCode.earn_code_full_description;
                _earnCodeFormField.Value = defaultBillableExpenseCategoryEarnCode.earn_type_no;
                _earnCodeFormField.IsEnabled = !_expenseViewModel.IsEarnCodeProtected;
            }
        }

        /// <summary>
        /// Public entry for loading an existing expense. Fields are cleared first; a null argument
        /// stops there and leaves new-expense mode. Otherwise the view model is put in editing
        /// mode, _loadingEditExpense blocks the category-defaults reload, and the category is
        /// applied before any values so they land in visible sections. The flag is cleared only
        /// after images are loaded.
        /// </summary>
        public async Task SetEditedExpenseAsync(Timecard expenseTimecard)
        {
            ClearFields((ViewGroup)View);
            _editedExpense = expenseTimecard;

            if (_editedExpense != null)
            {
                _expenseViewModel.SetViewModelIsEditing();
                _loadingEditExpense = true;
                _saveButton.SetText(Resource.String.buttons_updateexpense);
                SetExpenseCategory(_editedExpense.ExpenseCategoryID?.ToString());

                if (_editedExpense.TimecardDate != null)
                {
                    _dateFormField.Text = _editedExpense.TimecardDate.Value.ToLongDateString();
                    _dateFormField.Value = _editedExpense.TimecardDate.Value.ToShortDateString();
                }
                _employeeFormField.Text = _editedExpense.employee_full_description;
                _employeeFormField.Value = _editedExpense.EmployeeNo;
                if (_editedExpense.ExpenseCategoryID != 0)
                {
                    _expenseCategoryFormField.Value = _editedExpense.ExpenseCategoryID?.ToString();
                    _expenseCategoryFormField.Text = _expenseViewModel.GetExpenseCategoryDescription;
                    // Type-specific values: mileage prefers the odometer readings, fixed rate uses
                    // RateQuantity, and variable amount looks up the payment type description.
                    switch (_expenseViewModel.GetCategoryTypeID)
                    {
                        case (int)ExpenseCategoryTypeEnum.Mileage:
                            if (_editedExpense.StartOdometer != null && _editedExpense.EndOdometer != null)
                            {
                                _expenseViewModel.UpdateOdometerValues((decimal)_editedExpense.StartOdometer, (decimal)_editedExpense.EndOdometer);
                                // Miles are computed from the stored readings: a start of 1200 and
                                // an end of 1250 show "50".
                                _milesFormField.Text = $"{_expenseViewModel.EndOdometerValue - _expenseViewModel.BeginOdometerValue}";
                            }
                            else
                            {
                                // Without both odometer readings, the stored RateQuantity is shown
                                // instead.
                                _milesFormField.Text = _editedExpense.RateQuantity?.ToString();
                            }
                            break;
                        case (int)ExpenseCategoryTypeEnum.FixedRate:
                            _fixedRateQuantityFormField.Text = _editedExpense.RateQuantity?.ToString();
                            break;
                        case (int)ExpenseCategoryTypeEnum.VariableAmount:
                            if (_editedExpense.ExpensePaymentTypeID != null)
                            {
                                _paymentTypeFormField.Text = await _expenseViewModel.GetPaymentTypeByIDAsync(_editedExpense.ExpensePaymentTypeID?.ToString());
                            }
                            break;
                    }
                }

                _jobFormField.Text = _editedExpense.job_full_description;
                _jobFormField.Value = _editedExpense.JobNo;

                // Phase is filled only when the view model has phases enabled.
                if (_expenseViewModel.IsPhaseEnabled)
                {
                    _phaseFormField.Text = _editedExpense.phase_full_description;
                    _phaseFormField.Value = _editedExpense.PhaseNo;
                }

                _costCodeFormField.Text = _editedExpense.cost_code_full_description;
                _costCodeFormField.Value = _editedExpense.CostCodeNo;
                _earnCodeFormField.Text = _editedExpense.earn_code_full_description;
                _earnCodeFormField.Value = _editedExpense.EarnTypeNo;
                _amountFormField.Text = _editedExpense.Amount.ToString();
                _descriptionFormField.Text = _editedExpense.TCDescription;
                // Attachments are loaded for this record's RecordID before the count label is
                // rebuilt.
                await _expenseViewModel.BuildTimecardImageList(_editedExpense.RecordID);
                BuildAttachmentCountText();
                _loadingEditExpense = false;
            }
        }

        /// <summary>
        /// Shows the options popup; its two items either delete or save this screen's user
        /// defaults.
        /// </summary>
        private void ExpenseOptionsTextView_Click(object sender, EventArgs e)
        {
            var popup = new PopupMenu(Context, sender as View);
            popup.MenuInflater.Inflate(Resource.Menu.userdefault_popup_menu, popup.Menu);
            popup.MenuItemClick += async (s, args) =>
            {
                switch (args.Item.ItemId)
                {
                    case (Resource.Id.deleteUserDefaults):
                        await DeleteUserDefaultsAsync();
                        break;
                    case (Resource.Id.saveUserDefaults):
                        await SaveUserDefaultsAsync();
                        break;
                }
            };
            popup.Show();
        }

        /// <summary>
        /// Walks every form field and saves each shown, non-empty Value under its FieldTag. Miles,
        /// fixed-rate quantity and amount are excluded by tag, so only descriptive and code fields
        /// become defaults. A toast reports whether the service saved them.
        /// </summary>
        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                List<UserDefault> newUserDefaults = new List<UserDefault>();
                string mileageTag = Context.Resources.GetString(Resource.String.tag_expensetracking_miles);
                string fixedRateTag = Context.Resources.GetString(Resource.String.tag_expensetracking_fixedrate);
                string amountTag = Context.Resources.GetString(Resource.String.tag_expensetracking_amount);

                LoopFields((ViewGroup)View, (formField) =>
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value) && formField.FieldTag != mileageTag && formField.FieldTag != fixedRateTag && formField.FieldTag != amountTag)
                    {
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, formField.Value));
                    }
                });

                bool result = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                if (result)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.mainactivity_userdefault_save_success, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.mainactivity_userdefault_save_failed, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Deletes all saved defaults for this screen's UI function and reports the result. The
        /// fields on the form are left as they are.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                bool result = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);

                if (result)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.mainactivity_userdefault_delete_success, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.mainactivity_userdefault_delete_failed, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Removes the view model's temporary image files before the base teardown runs.
        /// </summary>
        public override void OnDestroy()
        {
            _expenseViewModel.DeleteTempImages();
            base.OnDestroy();
        }
    }
}
