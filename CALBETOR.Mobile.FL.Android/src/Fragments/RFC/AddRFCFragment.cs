/*
 * Shows a form for entering a new RFC record or editing an existing one, saves it through the RFC
 * service, and lets the user store or clear per-screen user defaults for the form. OnViewCreated
 * finds and wires the controls, then, on a fresh creation, fills the form from the user defaults.
 * Typed text is mirrored into each field's Value, and the job and date fields get their Value from
 * a picker activity or dialog; CreateRFCFromFields reads only these Values when saving.
 * SetEditedRFCAsync loads a stored record into _editRFC so the next save updates it, and
 * ResetFormAsync drops that edit state and restores the defaults.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.RFCService;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.RFC;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static CALBETOR.Mobile.FL.Android.Activities.Common.MaintenanceItemListActivity;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Fragments.RFC
{
    public class AddRFCFragment : BaseFragment
    {
        #region Enums

        /// <summary>
        /// Its ordinal (0) is the request code passed to the job picker and matched again in
        /// OnActivityResult.
        /// </summary>
        private enum RequestCode
        {
            JobField
        }

        /// <summary>
        /// The member name, via ToString, is the bundle key for the save button label.
        /// </summary>
        private enum SavedInstanceState
        {
            SaveButtonText
        }

        #endregion Enums

        #region Controls

        /// <summary>
        /// All controls are assigned in SetViews; the clickable fields get their values from a
        /// picker activity or dialog opened by their Click handlers.
        /// </summary>
        private FormFieldClickableEditText _jobFormField;
        private FormFieldClickableEditText _RFCDateFormField;
        private FormFieldClickableEditText _respondByDateFormField;
        private FormFieldEditText _estimatedIncomeFormField;
        private FormFieldEditText _estimatedCostFormField;
        private FormFieldEditText _quantityFormField;
        private FormFieldEditText _unitsFormField;
        private FormFieldEditText _descriptionFormField;
        private Button _saveRFCButton;
        private Button _cancelRFCButton;
        private View _options;

        #endregion Controls

        #region fields

        /// <summary>
        /// Not assigned anywhere in this class; it is populated through the ServiceDependency
        /// attribute, as are the two services below.
        /// </summary>
        [ServiceDependency]
        private IRFCService _rfcService;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;

        /// <summary>
        /// Record being edited; null means the next save builds a new Rfc. Set by SetEditedRFCAsync
        /// and cleared by OnCreate and ResetEditedRFC.
        /// </summary>
        private Rfc _editRFC;
        /// <summary>
        /// Key under which this screen's user defaults are saved and deleted.
        /// </summary>
        private const Domain.Library.Enums.UIFunction UI_FUNCTION_LOCAL = Domain.Library.Enums.UIFunction.RFC;

        #endregion fields

        #region Events

        /// <summary>
        /// Raised only from the snackbar action after a successful save, so listeners may be absent
        /// (hence the null-conditional invoke).
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event EventHandler NotifySaveButtonClicked = (o, e) => { };

        #endregion Events

        #region Constructor

        /// <summary>
        /// RetainInstance keeps this fragment object across configuration changes, so fields such
        /// as _editRFC survive a rotation; the arguments bundle is empty.
        /// </summary>
        public static AddRFCFragment NewInstance()
        {
            var frag = new AddRFCFragment { RetainInstance = true };
            var bundle = new Bundle();
            frag.Arguments = bundle;
            return frag;
        }

        #endregion Constructor

        #region Lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Every new instance starts in create mode.
            _editRFC = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The inflated layout goes through the base class CreateViewSwitcher, and its return
            // value becomes the fragment's root view.
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.AddRFCFragment, container, false));
        }

        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Uses the View property (the root returned by OnCreateView) rather than the view
            // parameter.
            SetViews(View);

            // User defaults are loaded only on a fresh creation; on a restore, just the save
            // button label is put back so an edit-mode label is not lost.
            if (savedInstanceState == null)
            {
                await LoadAsync(() => ReloadUserDefaultsAsync());
            }
            else
            {
                _saveRFCButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Pairs with the restore in OnViewCreated; the label is the only state written here.
            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), _saveRFCButton.Text);
        }

        #endregion Lifecycle

        #region Setup

        private void SetViews(View view)
        {
            _jobFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.RFC_job);
            _RFCDateFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.RFC_RFCDate);
            _respondByDateFormField = view.FindViewById<FormFieldClickableEditText>(Resource.Id.RFC_respondByDate);
            _estimatedIncomeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.RFC_estimatedIncome);
            _estimatedCostFormField = view.FindViewById<FormFieldEditText>(Resource.Id.RFC_estimatedCost);
            _quantityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.RFC_quantity);
            _unitsFormField = view.FindViewById<FormFieldEditText>(Resource.Id.RFC_units);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.RFC_description);
            _saveRFCButton = view.FindViewById<Button>(Resource.Id.RFC_saveButton);
            _cancelRFCButton = view.FindViewById<Button>(Resource.Id.RFC_cancelButton);
            // Decimal numeric keyboards for the four numeric fields, whose Values are later parsed
            // with decimal.TryParse.
            _estimatedIncomeFormField.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
            _estimatedCostFormField.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
            _quantityFormField.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
            _unitsFormField.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
            _descriptionFormField.InputType = global::Android.Text.InputTypes.ClassText;
            _options = view.FindViewById(Resource.Id.toolbar_action_options);
            // Runs last because the handlers it attaches need every control field already
            // assigned.
            InitEvents();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a successful result from the job picker is handled; cancellation or other codes
            // leave the job field unchanged.
            if (resultCode == (int)Result.Ok && requestCode == (int)RequestCode.JobField)
            {
                // The selected item comes back as JSON of an ItemListViewModel; Text shows its
                // description while Value keeps its number, which is what gets saved, with nulls
                // turned into empty strings.
                var result = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(IntentExtra.SelectedItem.ToString()));
                _jobFormField.Text = result.FullDescription ?? "";
                _jobFormField.Value = result.No ?? "";
            }
        }

        private void InitEvents()
        {
            _jobFormField.Click += new EventHandler(OpenSelectJob);

            _estimatedIncomeFormField.TextChanged += FormFieldEditText_TextChanged;
            // Both estimate fields share one filter type and quantity and units another, each
            // constraining what can be entered.
            _estimatedIncomeFormField.SetInputFilter(new EstIncomeCostInputFilter());

            _estimatedCostFormField.TextChanged += FormFieldEditText_TextChanged;
            _estimatedCostFormField.SetInputFilter(new EstIncomeCostInputFilter());

            _quantityFormField.TextChanged += FormFieldEditText_TextChanged;
            _quantityFormField.SetInputFilter(new QuantityUnitsInputFilter());

            _unitsFormField.TextChanged += FormFieldEditText_TextChanged;
            _unitsFormField.SetInputFilter(new QuantityUnitsInputFilter());

            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            // Lets the description wrap over up to 100 lines instead of scrolling sideways.
            _descriptionFormField.ScrollHorizontally = false;
            _descriptionFormField.MaxLines = 100;

            _options.Click += new EventHandler(Options_Click);
            _saveRFCButton.Click += new EventHandler(SaveButton_Click);
            _cancelRFCButton.Click += new EventHandler(Cancel_Click);
            _RFCDateFormField.Click += DateFormField_Click;
            _respondByDateFormField.Click += RespondByDateFormField_Click;
        }

        /// <summary>
        /// Keeps Value equal to the displayed text on every change, since CreateRFCFromFields reads
        /// Value; attached only to FormFieldEditText fields, which the cast relies on.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            (sender as FormFieldEditText).Value = e.Text.ToString();
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // The whole validate-and-save sequence runs through the base class LoadAsync.
            await LoadAsync(() => ValidateAndSaveRFCEntry());
        }

        /// <summary>
        /// If HasInvalidFields reports a problem in the view tree, only the required-fields toast
        /// is shown and nothing is saved. Otherwise one Rfc is built from the fields and sent as a
        /// single-item list. On failure an error toast appears and the form keeps its contents, so
        /// the user can retry.
        /// </summary>
        private async Task ValidateAndSaveRFCEntry()
        {
            // Validate required fields
            if (!HasInvalidFields(View as ViewGroup))
            {
                List<Rfc> newRFC = new List<Rfc>();
                newRFC.Add(CreateRFCFromFields());

                if (newRFC != null && newRFC.Count > 0)
                {
                    var rfcWasSaved = await _rfcService.SaveRFCAsync(newRFC, true);

                    if (rfcWasSaved)
                    {
                        // View can be null if the fragment lost its view during the await; then
                        // only a toast is shown and the form is not reset.
                        if (View != null)
                        {
                            // The snackbar's preview action raises OnReviewAndSubmitClick;
                            // NotifySaveButtonClicked fires before the reset, and the reset puts
                            // the form back in create mode.
                            Snackbar.Make(View, Resource.String.rfc_saveSuccessMessage, Snackbar.LengthLong)
                            .SetAction(Resource.String.general_button_preview, args => OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty)).Show();
                            NotifySaveButtonClicked(this, EventArgs.Empty);
                            await ResetFormAsync();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.rfc_saveSuccessMessage, ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.rfc_saveErrorMessage, ToastLength.Long).Show();
                    }
                }
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.maintenance_requiredMessage, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// In edit mode the loaded _editRFC object itself is overwritten, so the save carries its
        /// identity. Text that is empty or does not parse becomes null: "12.5" gives 12.5m and ""
        /// gives null. TryParse uses the current culture, as does the ToShortDateString formatting
        /// that fills the date fields.
        /// </summary>
        private Rfc CreateRFCFromFields()
        {
            // Create new Rfc or use _editRFC
            Rfc newRFC = (_editRFC == null) ? new Rfc() : _editRFC;

            // Get values from fields
            newRFC.JobNo = _jobFormField.Value;
            newRFC.RFCDate = DateTime.TryParse(_RFCDateFormField.Value, out DateTime rfcDate) ? rfcDate : (DateTime?)null;
            newRFC.RespondByDate = DateTime.TryParse(_respondByDateFormField.Value, out DateTime respondByDate) ? respondByDate : (DateTime?)null;
            newRFC.EstimatedIncome = decimal.TryParse(_estimatedIncomeFormField.Value, out decimal income) ? income : (decimal?)null;
            newRFC.EstimatedCost = decimal.TryParse(_estimatedCostFormField.Value, out decimal cost) ? cost : (decimal?)null;
            newRFC.Quantity = decimal.TryParse(_quantityFormField.Value, out decimal qty) ? qty : (decimal?)null;
            newRFC.Units = decimal.TryParse(_unitsFormField.Value, out decimal units) ? units : (decimal?)null;
            newRFC.Description = _descriptionFormField.Value;

            return newRFC;
        }

        #endregion Setup

        #region User Defaults

        /// <summary>
        /// Sets each field's Text and UserDefault from the service's initial record; a null result
        /// leaves the form as it is. Missing dates become null text and missing numbers "".
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            var initialRFCWithInitialUserDefaults = await _userDefaultsService.GetInitialRFCWithUserDefaults();

            if (initialRFCWithInitialUserDefaults != null)
            {
                // The job field shows the description but stores the job number as its user
                // default.
                _jobFormField.Text = initialRFCWithInitialUserDefaults.job_full_description;
                _jobFormField.UserDefault = initialRFCWithInitialUserDefaults?.JobNo;

                _RFCDateFormField.Text = initialRFCWithInitialUserDefaults.RFCDate?.ToShortDateString();
                _RFCDateFormField.UserDefault = initialRFCWithInitialUserDefaults.RFCDate?.ToShortDateString();

                _respondByDateFormField.Text = initialRFCWithInitialUserDefaults.RespondByDate?.ToShortDateString();
                _respondByDateFormField.UserDefault = initialRFCWithInitialUserDefaults.RespondByDate?.ToShortDateString();

                _estimatedIncomeFormField.Text = initialRFCWithInitialUserDefaults.EstimatedIncome?.ToString() ?? "";
                _estimatedIncomeFormField.UserDefault = initialRFCWithInitialUserDefaults.EstimatedIncome?.ToString() ?? "";

                _estimatedCostFormField.Text = initialRFCWithInitialUserDefaults.EstimatedCost?.ToString() ?? "";
                _estimatedCostFormField.UserDefault = initialRFCWithInitialUserDefaults.EstimatedCost?.ToString() ?? "";

                _quantityFormField.Text = initialRFCWithInitialUserDefaults.Quantity?.ToString() ?? "";
                _quantityFormField.UserDefault = initialRFCWithInitialUserDefaults.Quantity?.ToString() ?? "";

                _unitsFormField.Text = initialRFCWithInitialUserDefaults.Units?.ToString() ?? "";
                _unitsFormField.UserDefault = initialRFCWithInitialUserDefaults.Units?.ToString() ?? "";

                _descriptionFormField.Text = initialRFCWithInitialUserDefaults.Description ?? "";
                _descriptionFormField.UserDefault = initialRFCWithInitialUserDefaults.Description ?? "";
            }
        }

        #endregion User Defaults

        #region Events

        /// <summary>
        /// A new popup menu, with its own click handler, is built on each tap of the options view.
        /// </summary>
        private void Options_Click(object sender, EventArgs e)
        {
            var optionsView = (sender as View);

            PopupMenu optionsMenu = new PopupMenu(Activity, optionsView);

            optionsMenu.MenuInflater.Inflate(Resource.Menu.popup_menu_screen_user_defaults, optionsMenu.Menu);
            optionsMenu.MenuItemClick += OptionsPopupMenu_MenuItemClickAsync;
            optionsMenu.Show();
        }

        private async void OptionsPopupMenu_MenuItemClickAsync(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Menu items other than the two default actions are ignored.
            switch (e.Item.ItemId)
            {
                case Resource.Id.popup_menu_delete_settings_to_default:
                    {
                        await DeleteUserDefaultsAsync();
                        break;
                    }
                case Resource.Id.popup_menu_save_settings_as_default:
                    {
                        await SaveUserDefaultsAsync();
                        break;
                    }
            }
        }

        /// <summary>
        /// LoopFields walks the form's IFormField controls, and only visible fields with a
        /// non-empty Value become defaults keyed by FieldTag. Example: a visible quantity of "3"
        /// and an empty description give one entry for quantity only. The list is saved even if it
        /// ends up empty.
        /// </summary>
        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                List<CrossPlatform.Library.DomainModel.CloudStorage.Settings.UserDefault> newUserDefaults = new List<CrossPlatform.Library.DomainModel.CloudStorage.Settings.UserDefault>();

                // Loop and collect all the User Defaults for visible UserDefault-able fields with a value entered
                LoopFields(View as ViewGroup, (IFormField formField) =>
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value))
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, formField.Value));
                });

                var userDefaultsWereSaved = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                if (userDefaultsWereSaved)
                {
                    Toast.MakeText(Application.Context, Resource.String.general_defaultsSaved, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.general_defaultsSaveError, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Removes every stored default for this screen's UI function; the values already shown in
        /// the form are left untouched.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var userDefaultsWereDeleted = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);
                if (userDefaultsWereDeleted)
                {
                    Toast.MakeText(Application.Context, Resource.String.general_defaultsCleared, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.general_defaultsClearError, ToastLength.Long).Show();
                }
            });
        }

        private void OpenSelectJob(object sender, EventArgs e)
        {
            // The chosen job returns through OnActivityResult with the JobField request code.
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        /// <summary>
        /// The dialog opens on the field's current Value; a selection writes the short date into
        /// both Text and Value, since this field has no TextChanged mirroring. Each tap creates a
        /// fresh dialog and handler.
        /// </summary>
        private void DateFormField_Click(object sender, EventArgs e)
        {
            var datePickerDialogFragment = DatePickerDialogFragment.NewInstance(_RFCDateFormField.Value);
            datePickerDialogFragment.OnDateSelected += (s, args) =>
            {
                _RFCDateFormField.Text = args.ToShortDateString();
                _RFCDateFormField.Value = args.ToShortDateString();
            };
            datePickerDialogFragment.Show(ChildFragmentManager, DatePickerDialogFragment.TAG);
        }

        private void RespondByDateFormField_Click(object sender, EventArgs e)
        {
            var datePickerDialogFragment = DatePickerDialogFragment.NewInstance(_respondByDateFormField.Value);
            datePickerDialogFragment.OnDateSelected += (s, args) =>
            {
                _respondByDateFormField.Text = args.ToShortDateString();
                _respondByDateFormField.Value = args.ToShortDateString();
            };
            datePickerDialogFragment.Show(ChildFragmentManager, DatePickerDialogFragment.TAG);
        }

        /// <summary>
        /// Called from outside the fragment. It clears the form first, then loads the record again
        /// by ID through the service rather than using the passed object. Fields are filled only
        /// for values that are present, so the rest stay cleared. If no record is found, _editRFC
        /// stays null and the form stays empty in create mode.
        /// </summary>
        public async Task SetEditedRFCAsync(Rfc rfc)
        {

            ClearFields(View as ViewGroup);
            _editRFC = await _rfcService.GetRFCByIdAsync(rfc.ID);

            if (_editRFC != null)
            {
                // Set fields from values
                _jobFormField.Text = _editRFC.job_full_description;
                // Text and Value are both set because the clickable job and date fields have no
                // TextChanged handler to copy one into the other.
                _jobFormField.Value = _editRFC.JobNo;

                if (_editRFC.RFCDate.HasValue)
                {
                    _RFCDateFormField.Text = _editRFC.RFCDate?.ToShortDateString();
                    _RFCDateFormField.Value = _editRFC.RFCDate?.ToShortDateString();
                }

                if (_editRFC.RespondByDate.HasValue)
                {
                    _respondByDateFormField.Text = _editRFC.RespondByDate?.ToShortDateString();
                    _respondByDateFormField.Value = _editRFC.RespondByDate?.ToShortDateString();
                }

                if (_editRFC.EstimatedIncome.HasValue)
                {
                    _estimatedIncomeFormField.Text = _editRFC.EstimatedIncome.Value.ToString();
                    _estimatedIncomeFormField.Value = _editRFC.EstimatedIncome.Value.ToString();
                }

                if (_editRFC.EstimatedCost.HasValue)
                {
                    _estimatedCostFormField.Text = _editRFC.EstimatedCost.Value.ToString();
                    _estimatedCostFormField.Value = _editRFC.EstimatedCost.Value.ToString();
                }

                if (_editRFC.Quantity.HasValue)
                {
                    _quantityFormField.Text = _editRFC.Quantity.ToString();
                    _quantityFormField.Value = _editRFC.Quantity.ToString();
                }

                if (_editRFC.Units.HasValue)
                {
                    _unitsFormField.Text = _editRFC.Units.ToString();
                    _unitsFormField.Value = _editRFC.Units.ToString();
                }

                _descriptionFormField.Text = _editRFC.Description;
                _descriptionFormField.Value = _editRFC.Description;

                // The edit label signals that saving will update the record; OnSaveInstanceState
                // keeps it across recreation.
                _saveRFCButton.SetText(Resource.String.rfc_editRFCButton);
            }
        }

        /// <summary>
        /// Returns to create mode, so the next save builds a new Rfc.
        /// </summary>
        private void ResetEditedRFC()
        {
            _editRFC = null;

            _saveRFCButton.SetText(Resource.String.rfc_saveRFCButton);
        }

        private async void Cancel_Click(object sender, EventArgs e)
        {
            // Cancel discards any edit in progress and brings back the user defaults.
            await LoadAsync(() => ResetFormAsync());
        }

        /// <summary>
        /// The edit state is dropped before the fields are cleared and the defaults reloaded, so
        /// the defaults repopulate an empty form that will save as a new record.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ResetEditedRFC();
            ClearFields(View as ViewGroup);
            await ReloadUserDefaultsAsync();
        }

        #endregion Events
    }
}
