/*
 * Runs a form screen for adding or editing one quantity-complete record (job, date, phase, cost
 * code, quantity, unit of measure and note). On first creation it loads company settings, which
 * decide whether the phase field shows, and then fills the fields from the user's saved defaults.
 * Picker fields open an item-list activity under a request code, and OnActivityResult writes the
 * chosen item's description into Text and its number into Value. Saving builds a record from the
 * field Values, saves it through the quantity-complete service, raises the fragment's events and
 * resets the form. SetEditedQuantityCompleteAsync switches to edit mode by storing the fetched
 * record in _editQuantityComplete, and the next save writes the fields onto that same object.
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
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.QuantityComplete;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.QuantityComplete
{
    using QuantityComplete = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete;

    public class AddQuantityCompleteFragment : BaseFragment
    {

        /// <summary>
        /// Raised only from the Review action of the snackbar shown after a successful save; it has
        /// no default handler, so it is invoked with a null check.
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;
        /// <summary>
        /// Starts with an empty handler, so the direct invocation after a save cannot hit a null
        /// delegate even when nobody has subscribed.
        /// </summary>
        public event EventHandler NotifySaveButtonClicked = (a, s) => { };
        private FormFieldClickableEditText _jobFormField;
        private FormFieldClickableEditText _dateFormField;
        private FormFieldClickableEditText _phaseFormField;
        private FormFieldClickableEditText _costCodeFormField;
        private FormFieldClickableEditText _unitOfMeasureFormField;
        private FormFieldEditText _quantityCompleteFormField;
        private FormFieldEditText _noteFormField;
        private Button _saveQuantityCompleteButton;
        private Button _cancelQuantityCompleteButton;
        private View _options;
        [ServiceDependency]
        private ISettingsService _companySettingsService;
        [ServiceDependency]
        private IQuantityCompleteService _quantityCompleteService;
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;
        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;
        /// <summary>
        /// Non-null only in edit mode. CreateQuantityCompleteFromFields writes onto this instance
        /// instead of a new one, so a save updates the fetched record. OnCreate and
        /// ResetEditedQuantityComplete set it back to null.
        /// </summary>
        private QuantityComplete _editQuantityComplete;
        /// <summary>
        /// Replaced by whatever the settings service returns in ReloadCompanySettingsAsync, so
        /// after a reload it may be null.
        /// </summary>
        private CrossPlatform.Library.DomainModel.CloudStorage.Settings.CompanySetting _companySetting = new CrossPlatform.Library.DomainModel.CloudStorage.Settings.CompanySetting();
        /// <summary>
        /// User defaults are saved and deleted under this key, which keeps them apart from other
        /// screens' defaults.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.QuantityComplete;
        /// <summary>
        /// When a job's cost_code_method equals this string, picking a cost code also fills the
        /// unit of measure from that cost code.
        /// </summary>
        private const string JOB_BUDGETED_COST_CODE_METHOD = "2";

        public new static AddQuantityCompleteFragment NewInstance()
        {
            // With RetainInstance set, Android keeps this instance across activity re-creation, so
            // OnCreate runs once and _editQuantityComplete survives while the view is still
            // rebuilt.
            var frag = new AddQuantityCompleteFragment { RetainInstance = true };
            var args = new Bundle();
            frag.Arguments = args;
            return frag;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A new fragment always starts in add mode.
            _editQuantityComplete = null;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.add_quantity_complete, container, false);
            // The inflated layout is handed to the base class's CreateViewSwitcher, and its result
            // becomes the fragment's root view.
            return CreateViewSwitcher(view);
        }
        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Lookups and event wiring run on every view creation, because each rebuilt view has
            // new widgets.
            SetViews(View);
            // Only the first creation loads data: company settings are awaited before user
            // defaults, both inside one LoadAsync call. On re-creation only the save button label
            // comes back from the bundle.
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
                // Restores the label set by edit mode or reset, so an edit in progress still shows
                // its edit caption after re-creation. A missing entry yields an empty label.
                _saveQuantityCompleteButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
            }

        }
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Stores the current label under the enum name, which is the same key that
            // OnViewCreated reads back.
            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), _saveQuantityCompleteButton.Text);
        }

        void SetViews(View view)
        {
            _jobFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.job_form_field);
            _dateFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.date_form_field);
            _phaseFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.phase_form_field);
            _costCodeFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.cost_code_form_field);
            _quantityCompleteFormField = view.FindViewById<FormFieldEditText>(Resource.Id.quantity_complete_form_field);
            _unitOfMeasureFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.unit_of_measure_form_field);
            _noteFormField = view.FindViewById<FormFieldEditText>(Resource.Id.note_form_field);
            _saveQuantityCompleteButton = view.FindViewById<Button>(Resource.Id.save_quantity_complete_button);
            _cancelQuantityCompleteButton = view.FindViewById<Button>(Resource.Id.cancel_quantity_complete_button);
            // Lets the keyboard enter decimals and a minus sign; the QuantityCompleteInputFilter
            // set in InitEvents limits the text further.
            _quantityCompleteFormField.InputType = InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned | InputTypes.ClassNumber;
            _options = view.FindViewById(Resource.Id.add_job_options);

            InitEvents();
        }
        /// <summary>
        /// Receives picks from the item-list activity. Only Result.Ok is handled, so a cancelled
        /// pick leaves the field as it was. Each case deserializes the JSON in the SelectedItem
        /// extra, shows FullDescription as Text and stores No as Value, which is the field that
        /// gets saved. A null description or number becomes an empty string.
        /// </summary>
        public async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.JobField:
                        var jobListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _jobFormField.Text = jobListViewModel.FullDescription ?? "";
                        _jobFormField.Value = jobListViewModel.No ?? "";
                        break;
                    case (int)RequestCode.PhaseField:
                        var phaseListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _phaseFormField.Text = phaseListViewModel.FullDescription ?? "";
                        _phaseFormField.Value = phaseListViewModel.No ?? "";
                        break;
                    case (int)RequestCode.CostCodeField:
                        var costCodeListViewModel = JsonConvert.DeserializeObject<CostCodeItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _costCodeFormField.Text = costCodeListViewModel.FullDescription ?? "";
                        _costCodeFormField.Value = costCodeListViewModel.No ?? "";
                        // The unit is looked up again only when the unit field's Value differs
                        // from its user default or is blank. For example, with a default unit
                        // still selected the lookup is skipped and the default is kept; after the
                        // user picks another unit, a new cost code can replace it.
                        if (_unitOfMeasureFormField.Value != _unitOfMeasureFormField.UserDefault || string.IsNullOrWhiteSpace(_unitOfMeasureFormField.Value))
                        {
                            await LoadAsync(async () =>
                            {
                                var job = await _maintenanceService.GetJobByNoAsync(_jobFormField.Value, true);
                                // The unit is copied from the cost code only if the job is found
                                // and its cost_code_method is non-blank and equals
                                // JOB_BUDGETED_COST_CODE_METHOD. Otherwise the unit field is left
                                // unchanged.
                                if (job != null && !string.IsNullOrWhiteSpace(job.cost_code_method) && job.cost_code_method.Equals(JOB_BUDGETED_COST_CODE_METHOD))
                                {
                                    // Uses the unit number carried by the cost code pick. If no
                                    // unit of measure matches it, nothing is written.
                                    var unitOfMeasure = await _maintenanceService.GetUnitOfMeasureByNoAsync(costCodeListViewModel.JobCostCodeUnitOfMeasureNo);
                                    if (unitOfMeasure != null)
                                    {
                                        _unitOfMeasureFormField.Value = unitOfMeasure?.unit_no;
                                        _unitOfMeasureFormField.Text = unitOfMeasure?.unit_of_measure_full_description;
                                    }
                                }
                            });
                        }
                        break;
                    case (int)RequestCode.UnitOfMeasure:
                        // Unit picks from the list overwrite the field without any job or
                        // cost-code check.
                        var unitOfMeasureModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _unitOfMeasureFormField.Value = unitOfMeasureModel.No ?? "";
                        _unitOfMeasureFormField.Text = unitOfMeasureModel.FullDescription ?? "";
                        break;
                }
            }
        }

        /// <summary>
        /// Wires every handler onto the widgets found in SetViews. Because SetViews runs on each
        /// view creation, the handlers attach to the new widgets each time.
        /// </summary>
        void InitEvents()
        {
            _jobFormField.Click += OpenSelectJob;
            _jobFormField.OnClearClick += JobFormField_OnClearClick;
            _jobFormField.OnValueChanged += JobFormField_OnValueChanged;

            _phaseFormField.Click += TextViewPhase_Click;
            _phaseFormField.OnClearClick += PhaseFormField_OnClearClick;
            _phaseFormField.OnValueChanged += PhaseFormField_OnValueChanged;

            // The cost code field has no clear or value-changed handlers of its own. Its enabled
            // state is driven entirely by the job and phase handlers below.
            _costCodeFormField.Click += CostCode_Click;

            // Typed fields copy their text into Value on every change, because saving and
            // user-default saving read Value, not Text.
            _quantityCompleteFormField.TextChanged += FormFieldEditText_TextChanged;
            _quantityCompleteFormField.SetInputFilter(new QuantityCompleteInputFilter());

            _unitOfMeasureFormField.Click += UnitOfMeasureClick;

            _noteFormField.TextChanged += FormFieldEditText_TextChanged;
            _noteFormField.InputType = InputTypes.ClassText;
            _noteFormField.ScrollHorizontally = false;
            // Together with ScrollHorizontally off, this lets the note wrap over as many as 100
            // lines.
            _noteFormField.MaxLines = 100;


            _options.Click += Options_Click;
            _saveQuantityCompleteButton.Click += SaveButton_Click;
            _cancelQuantityCompleteButton.Click += Cancel_Click;

            _dateFormField.Click += DateFormField_Click;
        }

        /// <summary>
        /// Attached only to the quantity and note fields, so the cast to FormFieldEditText matches
        /// every sender it gets.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var formFieldEditText = sender as FormFieldEditText;
            formFieldEditText.Value = e.Text.ToString();
        }

        /// <summary>
        /// An async void click handler: the validation and save run inside LoadAsync.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ValidateAndSaveQuantityCompleteEntry();
            });
        }

        /// <summary>
        /// The whole view tree is checked first, and invalid input only shows a toast. A valid form
        /// becomes a one-item list passed to the service. On success, if the view still exists, a
        /// snackbar offers Review, subscribers are notified, and the form resets to defaults. If
        /// the view is gone, only a toast appears and no reset happens. A failed save shows
        /// save_fail and keeps the entered values.
        /// </summary>
        private async Task ValidateAndSaveQuantityCompleteEntry()
        {
            if (!HasInvalidFields(View as ViewGroup))
            {
                List<QuantityComplete> qtysToAdd = new List<QuantityComplete>();
                qtysToAdd.Add(CreateQuantityCompleteFromFields());

                if (qtysToAdd != null && qtysToAdd.Count > 0)
                {
                    if (await _quantityCompleteService.SaveQuantityCompleteAsync(qtysToAdd, true))
                    {
                        if (View != null)
                        {
                            // A snackbar needs a view to anchor to, which is why it sits inside
                            // the View null check. The Review action forwards to
                            // OnReviewAndSubmitClick.
                            Snackbar.Make(View, Resource.String.save_before_review_toast, Snackbar.LengthLong)
                                .SetAction(
                                Resource.String.review_action,
                                 (args) =>
                                 {
                                     OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty);
                                 }).Show();
                            NotifySaveButtonClicked(this, EventArgs.Empty);

                            // The reset comes after the notification, so subscribers run while the
                            // fragment is still in edit mode, if it was.
                            await ResetFormAsync();
                        }
                        else
                        {
                            // The application context is used because there is no view left to
                            // anchor a snackbar.
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.save_before_review_toast, ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.save_fail, ToastLength.Long).Show();
                    }
                }
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.invalid_fields, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// In edit mode the fetched record is mutated in place, so fields this form does not set,
        /// such as ID, keep their values. Text that does not parse falls back: a bad or empty date
        /// becomes null, and a bad quantity becomes zero. For example, "12.5" gives 12.5 and ""
        /// gives 0. Dates are stored as ToShortDateString text and parsed back with the same
        /// current culture.
        /// </summary>
        private QuantityComplete CreateQuantityCompleteFromFields()
        {
            var quantityCompleteToSave = _editQuantityComplete ?? new QuantityComplete();
            quantityCompleteToSave.JobNo = _jobFormField.Value;
            quantityCompleteToSave.QuantityDate = (DateTime.TryParse(_dateFormField.Value, out DateTime quantityDate)) ? quantityDate : (DateTime?)null;
            quantityCompleteToSave.PhaseNo = _phaseFormField.Value;
            quantityCompleteToSave.CostCodeNo = _costCodeFormField.Value;
            quantityCompleteToSave.Quantity = decimal.TryParse(_quantityCompleteFormField.Value, out decimal quantity) ? quantity : decimal.Zero;
            quantityCompleteToSave.UnitNo = _unitOfMeasureFormField.Value;
            quantityCompleteToSave.Note = _noteFormField.Value;
            return quantityCompleteToSave;
        }

        /// <summary>
        /// Clearing the job disables and clears the next field down the chain: phase when it is
        /// visible, otherwise cost code.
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
        /// A new job enables the next dependent field and clears it, so a phase or cost code picked
        /// for an earlier job is not kept.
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
        /// A new phase enables cost code and clears it, since cost codes are picked per phase.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            _costCodeFormField.IsEnabled = true;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// Without a phase, cost code cannot be picked, so it is disabled and emptied.
        /// </summary>
        private void PhaseFormField_OnClearClick(object sender, EventArgs e)
        {
            _costCodeFormField.IsEnabled = false;
            _costCodeFormField.Clear();
        }

        /// <summary>
        /// The cost code list is filtered by the job and, only when the phase field is visible, by
        /// the phase. A hidden phase passes null.
        /// </summary>
        private void CostCode_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.CostCodeField, MaintenanceItemType.CostCode, _jobFormField.Value, _phaseFormField.IsVisible ? _phaseFormField.Value : null);
        }

        /// <summary>
        /// The phase list is filtered by the current job number.
        /// </summary>
        private void TextViewPhase_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PhaseField, MaintenanceItemType.Phase, _jobFormField.Value);
        }

        /// <summary>
        /// Job, phase and cost code defaults are applied only when a default job exists, because
        /// the other two depend on it. Each field gets the description as Text and the number as
        /// UserDefault. Quantity is applied only when HasDefaultQuantity is set, so an unset
        /// default does not show up as a zero. A null note becomes an empty string.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            var quantityComplete = await _userDefaultsService.GetInitialQuantityCompleteWithUserDefaults();
            if (quantityComplete != null)
            {
                _dateFormField.Text = quantityComplete.QuantityDate?.ToShortDateString();
                _dateFormField.UserDefault = quantityComplete.QuantityDate?.ToShortDateString();
                if (!string.IsNullOrWhiteSpace(quantityComplete.JobNo))
                {
                    _jobFormField.Text = quantityComplete.job_full_description;
                    _jobFormField.UserDefault = quantityComplete.JobNo;

                    _phaseFormField.Text = quantityComplete.phase_full_description;
                    _phaseFormField.UserDefault = quantityComplete.PhaseNo;

                    _costCodeFormField.Text = quantityComplete.cost_code_full_description;
                    _costCodeFormField.UserDefault = quantityComplete.CostCodeNo;
                }
                if (quantityComplete.HasDefaultQuantity)
                {
                    _quantityCompleteFormField.Text = quantityComplete.Quantity.ToString() ?? "";
                    _quantityCompleteFormField.UserDefault = quantityComplete.Quantity.ToString() ?? "";
                }
                _unitOfMeasureFormField.Text = quantityComplete.unit_of_measure_full_description;
                _unitOfMeasureFormField.UserDefault = quantityComplete.UnitNo;
                _noteFormField.Text = quantityComplete.Note ?? "";
                _noteFormField.UserDefault = quantityComplete.Note ?? "";
            }
        }

        /// <summary>
        /// The phase field is shown only when IsPhaseEnabled equals true. If the service returns
        /// null, visibility stays as it was, but _companySetting becomes null.
        /// </summary>
        private async Task ReloadCompanySettingsAsync()
        {
            _companySetting = await _companySettingsService.GetCompanySettingsAsync();
            if (_companySetting != null)
            {
                _phaseFormField.IsVisible = _companySetting.IsPhaseEnabled == true;
            }
        }

        /// <summary>
        /// A new popup menu is built and wired on every click, anchored to the options view.
        /// </summary>
        private void Options_Click(object sender, EventArgs e)
        {
            var view = sender as View;
            var menu = new PopupMenu(Activity, view);
            var inflater = menu.MenuInflater;
            inflater.Inflate(Resource.Menu.add_quantity_complete_popup_menu, menu.Menu);
            menu.MenuItemClick += OptionsPopupMenu_MenuItemClickAsync;
            menu.Show();
        }

        /// <summary>
        /// Menu IDs other than the two handled here are ignored.
        /// </summary>
        private async void OptionsPopupMenu_MenuItemClickAsync(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.delete_user_defaults:
                    await DeleteUserDefaultsAsync();
                    break;
                case Resource.Id.save_user_defaults:
                    await SaveUserDefaultsAsync();
                    break;
            }
        }

        /// <summary>
        /// Walks every form field under the root view and saves one default per field that is
        /// visible and has a non-empty Value, keyed by its FieldTag. For example, a hidden phase or
        /// an empty note is not saved.
        /// </summary>
        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var newUserDefaults = new List<UserDefault>();
                LoopFields(View as ViewGroup, (formField) =>
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value))
                    {
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, formField.Value));
                    }
                });
                if (await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults))
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.quantity_complete_user_defaults_saved, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.quantity_complete_user_defaults_save_fail, ToastLength.Long).Show();
                }
            });
        }
        /// <summary>
        /// Removes all defaults stored under this screen's UI function. The current field contents
        /// are not cleared or reloaded here.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                if (await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL))
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.quantity_complete_user_defaults_deleted, ToastLength.Short).Show();
                    
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.quantity_complete_user_defaults_delete_fail, ToastLength.Long).Show();
                }
            });
        }

        private void OpenSelectJob(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        /// <summary>
        /// The picker opens at the field's current Value. A chosen date sets both Text and Value to
        /// the short date string, which CreateQuantityCompleteFromFields parses on save.
        /// </summary>
        private void DateFormField_Click(object sender, EventArgs e)
        {
            var dialogFragment = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            dialogFragment.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToShortDateString();
                _dateFormField.Value = args.ToShortDateString();
            };
            dialogFragment.Show(ChildFragmentManager, DatePickerDialogFragment.TAG);
        }

        /// <summary>
        /// The unit list is opened without any job or cost-code filter.
        /// </summary>
        private void UnitOfMeasureClick(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.UnitOfMeasure, MaintenanceItemType.UnitOfMeasure);
        }

        /// <summary>
        /// Clears the form, then re-fetches the record by the given item's ID; no other member of
        /// the argument is used. If the record is found, each field gets its Text and Value
        /// directly (not a UserDefault), and the button switches to the edit caption. If it is not
        /// found, the fields stay cleared and the next save creates a new record.
        /// </summary>
        public async Task SetEditedQuantityCompleteAsync(QuantityComplete quantityComplete)
        {
            ClearFields(View as ViewGroup);
            _editQuantityComplete = await _quantityCompleteService.GetQuantityCompleteByIdAsync(quantityComplete.ID);
            if (_editQuantityComplete != null)
            {
                _jobFormField.Text = _editQuantityComplete.job_full_description;
                _jobFormField.Value = _editQuantityComplete.JobNo;
                // The date is filled only when the record has one, so a null date leaves the field
                // empty after ClearFields.
                if (_editQuantityComplete.QuantityDate != null)
                {
                    _dateFormField.Text = _editQuantityComplete.QuantityDate?.ToShortDateString();
                    _dateFormField.Value = _editQuantityComplete.QuantityDate?.ToShortDateString();
                }
                _phaseFormField.Text = _editQuantityComplete.phase_full_description;
                _phaseFormField.Value = _editQuantityComplete.PhaseNo;
                _costCodeFormField.Text = _editQuantityComplete.cost_code_full_description;
                _costCodeFormField.Value = _editQuantityComplete.CostCodeNo;
                _quantityCompleteFormField.Text = _editQuantityComplete.Quantity.ToString();
                _quantityCompleteFormField.Value = _editQuantityComplete.Quantity.ToString();
                _unitOfMeasureFormField.Text = _editQuantityComplete.unit_of_measure_full_description;
                _unitOfMeasureFormField.Value = _editQuantityComplete.UnitNo;
                _noteFormField.Text = _editQuantityComplete.Note;
                _noteFormField.Value = _editQuantityComplete.Note;

                _saveQuantityCompleteButton.SetText(Resource.String.edit_quantity_complete_add_quantity_complete);
            }
        }
        /// <summary>
        /// Returns to add mode, so the next save creates a new record, and restores the add
        /// caption.
        /// </summary>
        private void ResetEditedQuantityComplete()
        {
            _editQuantityComplete = null;
            _saveQuantityCompleteButton.SetText(Resource.String.add_quantity_complete_add_quantity_complete);

        }

        /// <summary>
        /// Cancel discards the entered values and any edit in progress.
        /// </summary>
        private async void Cancel_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ResetFormAsync();
            });
        }

        /// <summary>
        /// Edit mode is dropped before the fields are cleared, and defaults are reloaded last, so
        /// the form ends up in add mode showing the user's defaults.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ResetEditedQuantityComplete();
            ClearFields(View as ViewGroup);
            await ReloadUserDefaultsAsync();
        }

        /// <summary>
        /// Cast to int as activity request codes (0 through 3) and matched again in
        /// OnActivityResult.
        /// </summary>
        private enum RequestCode
        {
            JobField,
            PhaseField,
            CostCodeField,
            UnitOfMeasure
        }
        /// <summary>
        /// Its name, via ToString, is the bundle key for the save button label.
        /// </summary>
        private enum SavedInstanceState
        {
            SaveButtonText
        }
    }
}
