/*
 * Drives the Android form for creating or editing a purchase order: pickers and a date dialog fill
 * each field's displayed Text and hidden Value, and SavePO reads those Values, builds a header
 * through the view model and saves it. A purchase order number comes from the view model's
 * GetPONumber, either on request or just before a save, and from then on the job and the fetch
 * button stay locked until ResetFormAsync unlocks them. Settings held by the view model decide
 * whether the basic/detailed switch shows and how the item and amount fields behave. Saved user
 * defaults prefill the form on first load and after each reset, and can be saved or deleted from
 * an options menu. SetEditPurchaseOrder puts the form into update mode, which lasts until
 * ClearEditedPOHeader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Shared;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Java.Lang;
using Newtonsoft.Json;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using Math = System.Math;
using PointF = Android.Graphics.PointF;
using RectF = Android.Graphics.RectF;

namespace CALBETOR.Mobile.FL.Android.Fragments.PurchaseOrders
{ 
    /// <summary>
    /// Retained fragment whose fields hold both the views and the in-progress order; _editPOHeader
    /// and _purchaseOrderNumber together tell new, fetched-but-unsaved and edit modes apart.
    /// </summary>
    public class AddPurchaseOrderFragment : BaseFragment
    {
        #region enums
        /// <summary>
        /// Passed as request codes to StartActivityForResult and cast back in OnActivityResult, so
        /// JobField is 0 and ItemField is 3; members only need distinct values. DateField is never
        /// started as an activity.
        /// </summary>
        private enum RequestCode
        {
            JobField,
            DateField,
            VendorField,
            ItemField,
        }

        /// <summary>
        /// Member names, through ToString, are the Bundle keys written in OnSaveInstanceState and
        /// read in OnViewCreated, so renaming a member changes the key on both sides together.
        /// </summary>
        private enum SavedInstanceState
        {
            SaveButtonText,
            FormatSwitchVisibilityState,
            FormatSwitchIsChecked,
            GetPOButtonEnabled
        }
        #endregion

        #region services
        /// <summary>
        /// OnCreate hands the purchase order, settings and maintenance services to the view model
        /// factory; the network and user defaults services are called directly here, and
        /// SetEditPurchaseOrder also calls the purchase order service itself.
        /// </summary>
        [ServiceDependency]
        private IPurchaseOrderService _purchaseOrderService;

        [ServiceDependency]
        private ISettingsService _settingsService;

        [ServiceDependency]
        private INetworkService _networkService;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;
        #endregion

        #region dialog state
        /// <summary>
        /// Passed to every user defaults save and delete call in this fragment.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.PurchaseOrder;
        #endregion

        #region views
        private TextView _optionsTextView;

        #region form fields
        /// <summary>
        /// Each FormFieldEditText has a displayed Text and a separate Value; SavePO reads Value for
        /// job number, date, vendor and items, and Text for job description, amount and
        /// description.
        /// </summary>
        private FormFieldEditText _jobFormField;
        /// <summary>
        /// Read-only display of the fetched number: Text shows FinalNextPurchaseOrderNumber and
        /// Value keeps PurchaseOrderNumberChanged.
        /// </summary>
        private FormFieldEditText _poNumberEditText;
        private FormFieldEditText _dateFormField;
        private FormFieldEditText _vendorFormField;
        /// <summary>
        /// Value holds a JSON array of PurchaseOrderItem, written by OnActivityResult,
        /// LoadDefaultsAsync and SetEditPurchaseOrder and read back by SavePO, ItemFormField_Click
        /// and SaveUserDefaultsAsync.
        /// </summary>
        private FormFieldEditText _itemFormField;
        private FormFieldEditText _amountFormField;
        private FormFieldEditText _descriptionFormField;
        #endregion

        /// <summary>
        /// Disabled once a number is held, by GetAndSetPONumber or SetEditPurchaseOrder, and
        /// enabled again by ResetFormAsync.
        /// </summary>
        private TextView _getPOButton;

        private Switch _detailedPOSwitch;

        private Button _savePOButton;

        private Button _cancelPOButton;
        #endregion

        #region variables
        /// <summary>
        /// Both are raised from SavePO after a successful save: OnSaveClick at once,
        /// OnReviewAndSubmitClick only when the snackbar's review action is tapped.
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;
        public event EventHandler OnSaveClick;
        /// <summary>
        /// This tag is used to get the settings value that determines if the detailed/basic switch is even displayed
        /// Hold on to the tag value to avoid rapid calls to settings service
        /// </summary>
        public string FormatSwitchFieldTag { get; set; }

        /// <summary>
        /// Created in OnCreate; supplies the format switch, detailed-only, amount and unit cost
        /// settings that the form state methods read.
        /// </summary>
        private AddPurchaseOrderViewModel _viewModel;

        /// <summary>
        /// Set by GetAndSetPONumber or rebuilt from the header in SetEditPurchaseOrder; SavePO
        /// passes its FinalNextPurchaseOrderNumber and ResetFormAsync sets it back to null.
        /// </summary>
        private PurchaseOrderNumber _purchaseOrderNumber;

        // this will not be null when editing a purchase order
        private PurchaseOrderHeader _editPOHeader;

        /// <summary>
        /// Purchase rder number not null indicates that a purchase order number was obtained then the
        /// user exited without saving
        /// </summary>
        private bool _hasUnsavedPurchaseOrderNumber
        {
            get
            {
                // Example: after fetching a number for a new order this is true, so Cancel asks
                // for confirmation; while editing, _editPOHeader is set, so it stays false even
                // though SetEditPurchaseOrder fills _purchaseOrderNumber.
                return (_editPOHeader == null) && (_purchaseOrderNumber != null);
            }
        }
        #endregion

        #region methods
        public static AddPurchaseOrderFragment NewInstance()
        {
            // RetainInstance keeps this fragment object, and so its fields, across activity
            // recreation such as rotation; only the views are rebuilt through OnCreateView and
            // OnViewCreated.
            AddPurchaseOrderFragment fragment = new AddPurchaseOrderFragment { RetainInstance = true };
            Bundle args = new Bundle();
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The factory passes the three services into the view model, which is then fetched by
            // its Java class.
            _viewModel = ViewModelProviders.Of(this, new AddPurchaseOrderViewModelFactory(_purchaseOrderService, _settingsService, _maintenanceService)).Get(Class.FromType(typeof(AddPurchaseOrderViewModel))) as AddPurchaseOrderViewModel;
            FormatSwitchFieldTag = GetString(Resource.String.pref_format);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The wrapper returned by CreateViewSwitcher, not the inflated layout itself, becomes
            // the fragment's view.
            ViewGroup parentView = (ViewGroup)inflater.Inflate(Resource.Layout.layout_fragment_add_purchase_order, container, false);

            var v = CreateViewSwitcher(parentView);

            return v;
        }

        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Views are found and handlers attached before either branch, so restoring Checked to
            // true below already fires DetailedPOSwitch_CheckedChange and applies the detailed
            // layout.
            SetViews(view);

            if (savedInstanceState == null)
            {
                // Load async enables the loading bar until the code executing asynchronously inside runs
                // without this it would load the data immediately (not what we want)
                await LoadAsync(async () =>
                {
                    // Order matters: settings must be loaded before the switch and form state read
                    // them, and defaults come last so a remembered format can still flip the
                    // switch.
                    await _viewModel.InitializeDataAsync();
                    SetSwitchState();
                    SetBasicOrDetailedFormState();
                    await LoadDefaultsAsync();
                });
            }
            // Saves the state of the view when screen rotation is detected then restores the state back to original
            // on the new blank view
            else
            {
                // Switch visibility comes from the saved setting flag rather than from
                // SetSwitchState, since InitializeDataAsync is not run on this path.
                _savePOButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString());
                _detailedPOSwitch.Visibility =
                    savedInstanceState.GetBoolean(SavedInstanceState.FormatSwitchVisibilityState.ToString()) ? ViewStates.Visible : ViewStates.Gone;
                _detailedPOSwitch.Checked =
                    savedInstanceState.GetBoolean(SavedInstanceState.FormatSwitchIsChecked.ToString());
                _getPOButton.Enabled =
                    savedInstanceState.GetBoolean(SavedInstanceState.GetPOButtonEnabled.ToString());
            }
        }

        /// <summary>
        /// Every handler attached here refers to the views found in this same call.
        /// </summary>
        public void SetViews(View view)
        {
            // get views
            _optionsTextView = view.FindViewById<TextView>(Resource.Id.options_textview);
            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.job_formfield);
            _dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.date_formfield);
            _vendorFormField = view.FindViewById<FormFieldEditText>(Resource.Id.vendor_formfield);
            _amountFormField = view.FindViewById<FormFieldEditText>(Resource.Id.amount_formfield);
            _descriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.description_formfield);
            _itemFormField = view.FindViewById<FormFieldEditText>(Resource.Id.item_formfield);
            _poNumberEditText = view.FindViewById<FormFieldEditText>(Resource.Id.number_formfield);
            _getPOButton = view.FindViewById<TextView>(Resource.Id.get_po_textview);
            _detailedPOSwitch = view.FindViewById<Switch>(Resource.Id.pod_detailed_switch);
            _savePOButton = view.FindViewById<Button>(Resource.Id.button_save);
            _cancelPOButton = view.FindViewById<Button>(Resource.Id.button_cancel);

            // set views
            _optionsTextView.Clickable = true;
            _jobFormField.Clickable = true;
            _dateFormField.Clickable = true;
            _vendorFormField.Clickable = true;
            _itemFormField.Clickable = true;
            _getPOButton.Clickable = true;
            // The number field only displays a fetched number and is never typed into.
            _poNumberEditText.IsEnabled = false;
            // Amount and description are typed, so TextChanged mirrors their Text into Value; the
            // other clickable fields get their Value from pickers or the date dialog.
            _amountFormField.TextChanged += FormFieldEditText_TextChanged;
            _amountFormField.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

            _amountFormField.ScrollHorizontally = false;
            // The input filter limits what may be typed, on top of the decimal keyboard set above.
            _amountFormField.SetInputFilter(new PurchaseOrderQuantityInputFilter());

            _descriptionFormField.TextChanged += FormFieldEditText_TextChanged;
            _descriptionFormField.InputType = InputTypes.ClassText;
            _descriptionFormField.ScrollHorizontally = false;

            // attach events
            _optionsTextView.Click += OptionsTextView_Click;
            _jobFormField.Click += JobFormField_Click;
            _dateFormField.Click += DateFormField_Click;
            _vendorFormField.Click += VendorFormField_Click;
            _itemFormField.Click += ItemFormField_Click;
            _getPOButton.Click += GetPOButton_Click;
            _detailedPOSwitch.CheckedChange += DetailedPOSwitch_CheckedChange;
            _savePOButton.Click += SaveButton_Click;
            _cancelPOButton.Click += CancelPOButtonAsync_Click;
            // Clearing the job also empties the item field.
            _jobFormField.OnClearClick += JobFormField_onClearClick;
        }

        /// <summary>
        /// Saves the state of the parent view so the screens doesn't revert back to original when screen orientation is
        /// changed
        /// </summary>
        /// <param name="outState"></param>
        public override void OnSaveInstanceState(Bundle outState)
        {
            // Visibility is saved from the view model setting, not read from the switch view.
            base.OnSaveInstanceState(outState);

            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), _savePOButton.Text);
            outState.PutBoolean(SavedInstanceState.FormatSwitchVisibilityState.ToString(),
                _viewModel.IsFormatSwitchEnabled);
            outState.PutBoolean(SavedInstanceState.FormatSwitchIsChecked.ToString(), _detailedPOSwitch.Checked);
            outState.PutBoolean(SavedInstanceState.GetPOButtonEnabled.ToString(), _getPOButton.Enabled);
        }

        /// <summary>
        /// Two paths: with a fetched but unsaved number the user is asked first; otherwise the form
        /// resets at once and edit mode ends.
        /// </summary>
        private async void CancelPOButtonAsync_Click(object sender, EventArgs e)
        {
            // check if there is an unsaved purchase number (i.e we went to CAS server for PO number), display confirmation dialog letting the user
            //  know the purchase number will be lost
            if (_hasUnsavedPurchaseOrderNumber)
            {
                ShowCancelConfirmationDialog();
            }
            // all other scenarios just reset the form
            else
            {
                await LoadAsync(async () =>
                {
                    await ResetFormAsync();
                    ClearEditedPOHeader();                   
                });
            }            
        }

        /// <summary>
        /// Returns the form to a fresh new order: clears the number, unlocks the job and fetch
        /// button, empties fields and reapplies user defaults. It does not end edit mode; callers
        /// follow it with ClearEditedPOHeader.
        /// </summary>
        public async Task ResetFormAsync()
        {
            await LoadAsync(async () =>
            {
                _purchaseOrderNumber = null;
                _getPOButton.Enabled = true;
                _jobFormField.IsEnabled = true;

                // Empties the form fields under the root view through the base class helper.
                ClearFields((ViewGroup)View);

                if (_viewModel.IsFormatSwitchEnabled)
                {
                    // Unchecking fires DetailedPOSwitch_CheckedChange when the switch was on,
                    // which applies the basic layout and clears items; LoadDefaultsAsync may check
                    // it again just after.
                    _detailedPOSwitch.Checked = false;
                }

                await LoadDefaultsAsync();
            });
        }

        private void ClearEditedPOHeader()
        {
            // Ends edit mode: SavePO then passes a null ID, and the button label returns to Save.
            _editPOHeader = null;

            _savePOButton.SetText(Resource.String.button_text_save);
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Validation runs before any loading or number fetch, so an invalid form is neither
            // numbered nor saved.
            if (ValidateFields())
            {
                await LoadAsync
                (   // save write functions, make sure we have a purchase order number
                    // if it is empty and there is text in the job field, go get a purchase order number
                    async () =>
                    {
                        // if they are both empty then tell them the end result of not having a job
                        if (string.IsNullOrWhiteSpace(_poNumberEditText.Text) &&
                            string.IsNullOrWhiteSpace(_jobFormField.Text))
                        {
                            // Only opens a dialog; whether anything is saved is decided later by
                            // its button handlers.
                            JobSelectionCheck();
                        }
                        // if job field has a value then grab it from CAS then call save function
                        else if (string.IsNullOrWhiteSpace(_poNumberEditText.Text) &&
                                 !string.IsNullOrWhiteSpace(_jobFormField.Text))
                        {
                            // A number must exist before saving, so one is fetched for the chosen
                            // job first.
                            await GetAndSetPONumber();
                            await SavePO();
                        }
                        else
                        {
                            // A number is already held, either fetched earlier or loaded for
                            // editing.
                            await SavePO();
                        }
                    });
            }
        }

        private bool ValidateFields()
        {
            var valid = true;
            // Both checks must pass: the base helper's field check, then the date Value must parse
            // as a DateTime, so an empty date blocks the save.
            if (HasInvalidFields((ViewGroup)View))
            {
                valid = false;
            }
            else if (!DateTime.TryParse(_dateFormField?.Value, out _))
            {
                valid = false;
            }
            return valid;
        }

        private async Task SavePO()
        {
            // A blank job Value becomes null so the order is saved with no job number, while
            // jobDesc keeps whatever Text is shown.
            var jobNo = string.IsNullOrWhiteSpace(_jobFormField?.Value) ? null : _jobFormField?.Value;
            var jobDesc = _jobFormField.Text;
            // Null when no number was fetched or loaded.
            var purchaseOrderNumber = _purchaseOrderNumber?.FinalNextPurchaseOrderNumber;
            var purchaseOrderNumberChanged = _poNumberEditText.Value;
            // The JSON here was written by the item picker result, the defaults or the edit load.
            var purchaseOrderItems = JsonConvert.DeserializeObject<List<PurchaseOrderItem>>(_itemFormField?.Value);
            decimal amount;
            _ = decimal.TryParse(_amountFormField?.Text, out decimal parsedAmount);
            // decimal.TryParse leaves parsedAmount at zero on failure, so a blank or unparseable
            // amount is saved as zero rather than stopping the save.
            amount = parsedAmount == default ? decimal.Zero : parsedAmount;
            var description = string.IsNullOrWhiteSpace(_descriptionFormField?.Text) ? null : _descriptionFormField?.Text;
            // Example: a detailed-only setting gives D even while the switch is hidden and
            // unchecked; with the switch off and no detailed-only setting the order is B.
            var format = _detailedPOSwitch.Checked || _viewModel.IsDetailedOnly ? "D" : "B";

            // Parsed again because ValidateFields discards its parsed date; didParse then gates
            // the save below.
            var didParse = DateTime.TryParse(_dateFormField?.Value, out DateTime date);

            // The last argument is the edited header's ID, or null when not editing.
            var poHeader = _viewModel.CreatePOHeader(
                jobNo,
                jobDesc,
                date,
                _vendorFormField?.Value,
                purchaseOrderNumber,
                purchaseOrderNumberChanged,
                purchaseOrderItems,
                amount,
                description,
                format,
                _editPOHeader?.ID);

            // With && the save is not attempted when the date fails to parse, and that case and a
            // failed save both show the failure toast.
            if (didParse && await _viewModel.SavePOAsync(poHeader))
            {
                OnSaveClick?.Invoke(this, EventArgs.Empty);

                // Without a view the snackbar and the reset are skipped and a toast is shown
                // instead, so the fields keep their values.
                if (View != null)
                {
                    Snackbar.Make(View, Resource.String.snackbar_text_purchase_order_pending_sync, Snackbar.LengthLong)
                        .SetAction(Resource.String.button_text_Review, delegate (View args)
                        {
                            OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty);
                        })
                        .Show();

                    // After a successful save the form returns to defaults and edit mode ends, so
                    // the next save passes no ID.
                    await LoadAsync(async () =>
                    {
                        await ResetFormAsync();
                        ClearEditedPOHeader();
                    });
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.snackbar_text_purchase_order_pending_sync, ToastLength.Long).Show();
                }
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.snackbar_text_purchase_order_save_failure, ToastLength.Long).Show();
            }

            // Runs on every path, success or failure.
            _savePOButton.SetText(Resource.String.button_text_save);
        }

        private void DetailedPOSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Checking shows and requires the item field; unchecking hides it and also empties it,
            // so no items are saved with a basic order.
            if (e.IsChecked)
            {
                ToggleDetailedFormState();
                return;
            }
            ToggleBasicFormState();
            _itemFormField.Clear();
        }

        /// <summary>
        /// Loads the default and/or remembered values
        /// </summary>
        private async Task LoadDefaultsAsync()
        {
            // The pattern match skips all prefilling when the service returns null or anything
            // other than a header.
            if (await _userDefaultsService.GetInitialPurchaseOrderWithUserDefaults() is PurchaseOrderHeader defaultPO)
            {
                _jobFormField.Text = defaultPO.job_full_description;
                _jobFormField.Value = defaultPO.JobNo;

                // A MinValue date means no remembered date, so the date field is left as it is.
                if (defaultPO.PurchaseOrderDate != DateTime.MinValue)
                {
                    // Text gets the long form for display and Value the short form, which
                    // ValidateFields and SavePO parse.
                    _dateFormField.Text = defaultPO.PurchaseOrderDate.ToLongDateString();
                    _dateFormField.Value = defaultPO.PurchaseOrderDate.ToShortDateString();
                }

                _vendorFormField.Text = defaultPO.vendor_full_description;
                _vendorFormField.Value = defaultPO.VendorNo;

                // The amount is filled only when the default header says it has one.
                if (defaultPO.HasDefaultAmount)
                {
                    _amountFormField.Text = defaultPO.Amount.ToString();
                    _amountFormField.Value = defaultPO.Amount.ToString();
                }

                _descriptionFormField.Text = defaultPO.Description;
                _descriptionFormField.Value = defaultPO.Description;

                if (defaultPO.PurchaseOrderItems?.Count > 0)
                {
                    // Items go into Value as JSON in the same shape the picker result produces, so
                    // SavePO and ItemFormField_Click read them alike.
                    SetItemFormFieldText(defaultPO.PurchaseOrderItems);
                    _itemFormField.Value = JsonConvert.SerializeObject(defaultPO.PurchaseOrderItems);
                }

                if (!string.IsNullOrWhiteSpace(defaultPO.Format))
                {
                    // Format here is boolean text, matching the Checked.ToString() value
                    // SaveUserDefaultsAsync stores, not the D or B codes of saved orders;
                    // Convert.ToBoolean accepts only true or false and throws FormatException
                    // otherwise. The switch is set even when hidden, and a change fires its
                    // handler.
                    _detailedPOSwitch.Checked = Convert.ToBoolean(defaultPO.Format.ToLower());
                }
            }
        }

        private void SetSwitchState()
        {
            // Gone rather than invisible, so a hidden switch takes no space.
            _detailedPOSwitch.Visibility = _viewModel.IsFormatSwitchEnabled ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetBasicOrDetailedFormState()
        {
            // the switch displays and is checked or is always detailed
            if ((_viewModel.IsFormatSwitchEnabled && _detailedPOSwitch.Checked) || _viewModel.IsDetailedOnly)
            {
                ToggleDetailedFormState();
                return;
            }
            ToggleBasicFormState();
        }

        /// <summary>
        /// Basic layout: items hidden and not required; the amount is shown and editable when the
        /// amount setting is on.
        /// </summary>
        private void ToggleBasicFormState()
        {
            _itemFormField.IsVisible = false;
            _itemFormField.IsRequired = false;

            // Visibility set here may be overridden by the status call that follows.
            SetAmountInputVisibility();
            SetBasicFormAmountInputStatus();
        }

        /// <summary>
        /// Detailed layout: items shown and required; the amount setting sets visibility first,
        /// then the unit cost setting overrides it.
        /// </summary>
        private void ToggleDetailedFormState()
        {
            _itemFormField.IsVisible = true;
            _itemFormField.IsRequired = true;

            SetAmountInputVisibility();
            SetDetailedFormAmountInputStatus();
        }

        private void SetBasicFormAmountInputStatus()
        {
            _amountFormField.IsEnabled = true;
            if (_viewModel.IsPOAmountEnabled)
            {
                _amountFormField.IsVisible = true;
                return;
            }
            _amountFormField.IsVisible = false;
        }

        /// <summary>
        /// Example: with unit cost enabled the amount shows but cannot be edited; otherwise it is
        /// hidden whatever SetAmountInputVisibility chose, and left enabled.
        /// </summary>
        private void SetDetailedFormAmountInputStatus()
        {
            _amountFormField.IsEnabled = false;

            if (_viewModel.IsPOUnitCostEnabled)
            {
                _amountFormField.IsVisible = true;
                _amountFormField.IsEnabled = false;
                return;
            }
            _amountFormField.IsVisible = false;
            _amountFormField.IsEnabled = true;
        }

        /// <summary>
        /// Shared first step of both layouts, based only on the amount setting.
        /// </summary>
        private void SetAmountInputVisibility()
        {
            if (_viewModel.IsPOAmountEnabled)
            {
                _amountFormField.IsVisible = true;
                return;
            }
            _amountFormField.IsVisible = false;
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // result code not -1
            if (resultCode != (int)Result.Ok)
            {
                // A cancelled picker leaves every field as it was.
                return;
            }

            // Request codes are the RequestCode values the pickers were started with.
            switch ((RequestCode)requestCode)
            {
                case RequestCode.JobField:
                {
                    // Job and vendor pickers return the chosen entry as JSON under the same extra;
                    // Text takes the full description and Value the number.
                    var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _jobFormField.Text = item.FullDescription;
                    _jobFormField.Value = item.No;
                    break;
                }
                case RequestCode.VendorField:
                {
                    var item = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                    _vendorFormField.Text = item.FullDescription;
                    _vendorFormField.Value = item.No;
                    break;
                }
                case RequestCode.ItemField:
                {
                    // The item picker returns its whole selection as JSON, mapped to
                    // PurchaseOrderItem with IsSelected set and a missing unit cost taken as zero.
                    List<PurchaseOrderItemListModel> purchaseOrderItems =
                        JsonConvert
                            .DeserializeObject<List<PurchaseOrderItemListModel>>(data.GetStringExtra(
                                PurchaseOrderItemSelectionActivity.IntentExtra.SelectedItems.ToString()));

                    var selectedOrderItems = new List<PurchaseOrderItem>();

                    foreach (var item in purchaseOrderItems)
                    {
                        selectedOrderItems.Add(new PurchaseOrderItem
                        {
                            ID = item.Id,
                            item_full_description = item.FullDescription,
                            ItemDescription = item.Description,
                            ItemNo = item.No,
                            UnitNo = item.UnitNo,
                            unit_of_measure_full_description = item.UnitOfMeasureFullDescription,
                            UnitCost = item.UnitCost.GetValueOrDefault(),
                            Quantity = item.Quantity,
                            IsSelected = true
                        });
                    }

                    // Value is replaced, not merged, because the picker was given the previous
                    // selection in ItemFormField_Click and returns the full list.
                    _itemFormField.Value = JsonConvert.SerializeObject(selectedOrderItems);

                    SetItemFormFieldText(selectedOrderItems);

                    if (_viewModel.IsPOAmountEnabled)
                    {
                        // The subtotal is written with two decimals, so 25.5 displays as 25.50.
                        _amountFormField.Text = $"{_viewModel.GetSubTotalAmount(selectedOrderItems):0.00}";
                    }

                    break;
                }
                // Dates come from DatePickerDialogFragment, not an activity, so nothing arrives
                // under this code.
                case RequestCode.DateField:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Ensures that even if only 1 item is selected, the item field still states there is 1 item selected, more readable that way
        /// </summary>
        /// <param name="poItems"></param>
        private void SetItemFormFieldText(List<PurchaseOrderItem> poItems)
        {
            // Example: three items show 3 Items Selected, one item shows its full description, and
            // an empty list leaves the previous text in place.
            if (poItems.Count > 1)
            {
                _itemFormField.Text = poItems.Count.ToString() + " Items Selected";
            }
            else if (poItems.Count == 1)
            {
                _itemFormField.Text = poItems[0].item_full_description;
            }
        }

        private void OptionsTextView_Click(object sender, EventArgs e)
        {
            // create the view hang the popup menu off of
            View anchorView = sender as View;
            // The menu is anchored to the tapped options text.
            PopupMenu popupMenu = new PopupMenu(Activity, anchorView);

            // inflate an XML resource to the popup menu
            MenuInflater menuInflater = popupMenu.MenuInflater;
            // add the XML
            menuInflater.Inflate(Resource.Menu.menu_defaults, popupMenu.Menu);

            popupMenu.MenuItemClick += OptionsPopupMenu_MenuItemClickAsync;

            popupMenu.Show();
        }

        private async void OptionsPopupMenu_MenuItemClickAsync(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Menu ids choose between deleting and saving defaults; any other id does nothing.
            switch (e.Item.ItemId)
            {
                case Resource.Id.option_delete:
                    await DeleteUserDefaultsAsync();
                    break;
                case Resource.Id.option_save:
                    await SaveUserDefaultsAsync();
                    break;
                default:
                    break;
            }
        }

        private void JobFormField_Click(object sender, EventArgs e)
        {
            // The chosen job comes back through OnActivityResult under JobField.
            StartItemListActivity((int)RequestCode.JobField,
                MaintenanceItemType.Job);
        }

        private void JobFormField_onClearClick(object sender, EventArgs e)
        {
            _itemFormField.Clear();
        }

        private void DateFormField_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current date Value; a chosen date sets the long display Text
            // and a Value from the date's ToString form, which ValidateFields can parse.
            var datePickerDialog = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            datePickerDialog.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToLongDateString();
                _dateFormField.Value = args.ToString();
            };
            datePickerDialog.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        private void VendorFormField_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.VendorField,
                MaintenanceItemType.Vendor);
        }

        private void ItemFormField_Click(object sender, EventArgs e)
        {
            List<PurchaseOrderItemListModel> poItems = new List<PurchaseOrderItemListModel>();

            // The current selection is sent along so the picker opens with it; an empty list sends
            // an empty one.
            var savedItems = JsonConvert.DeserializeObject<List<PurchaseOrderItem>>(_itemFormField.Value);

            if (savedItems != null && savedItems.Any())
            {
                poItems = savedItems.ToItemList();
            }

            var intent = new Intent(Context, typeof(PurchaseOrderItemSelectionActivity));

            intent.PutExtra(PurchaseOrderItemSelectionActivity.IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(poItems));
            // The selected job number travels with the selection.
            intent.PutExtra(PurchaseOrderItemSelectionActivity.IntentExtra.JobNo.ToString(), _jobFormField.Value);

            // The result returns under ItemField; the transition call comes after the start.
            StartActivityForResult(intent, (int)RequestCode.ItemField);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        // allows user to bring up the window to select the job for retrieving a purchase order number
        // if they don't have a select and they press the 'get purchase order' button
        private async void GetPOButton_Click(object sender, EventArgs e)
        {
            // Fetching a number needs a connection; offline only a message is shown.
            if (_networkService.IsConnected())
            {
                // Without a job the user chooses between picking one and fetching a number with no
                // job.
                if (string.IsNullOrWhiteSpace(_jobFormField.Text))
                {
                    NoSelectedJobForPOPrompt();
                }
                else
                {
                    await LoadAsync(async () =>
                    {
                        await GetAndSetPONumber();
                    });
                }
            }
            else
            {
                OfflinePOMessage();
            }
        }

        //This function is used when users does not have a job selected in details but has one item in the item field and presses save prmpting
        //them to stop and enter a job
        private void JobSelectionCheck()
        {
            // Yes opens the job picker and No fetches a number without a job and then saves; after
            // picking a job the user must tap Save again, since the picker result only fills the
            // job field.
            var dialogBox = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.alert_msg_job_selection_check), //title
                                                              Resources.GetString(Resource.String.message_po_get_with_no_job_selected_confirm),//prompt
                                                              Resources.GetString(Resource.String.button_text_yes),//positive button
                                                              Resources.GetString(Resource.String.button_text_no),//negative button
                                                              null);

            dialogBox.OnPositiveButtonClick += NoJobDialogFragment_OnPositiveButtonClick;
            dialogBox.OnNegativeButtonClick += NoJobDialogFragment_OnNegativeButtonClick;
            dialogBox.Show(FragmentManager, GetString(Resource.String.dialog_fragment_po_no_job_selection_tag));
        }

        private async void NoJobDialogFragment_OnNegativeButtonClick(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                // Same steps as the save path with a job, but the job Value is blank here.
                await GetAndSetPONumber();
                await SavePO();
            });
        }

        private void NoJobDialogFragment_OnPositiveButtonClick(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField,
                MaintenanceItemType.Job);
        }

        private void OfflinePOMessage()
        {
            // A single OK button with no handler attached.
            GenericDialogFragment dialogBox
                = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.dialog_message_po_offline),
                Resources.GetString(Resource.String.dialog_message_po_cant_get_po),
                Resources.GetString(Resource.String.button_text_ok),
                null,
                null);
            dialogBox.Show(FragmentManager, GetString(Resource.String.dialog_fragment_po_get_po_offline_tag));
        }

        private async Task GetAndSetPONumber()
        {
            // The number and its changed form are copied into the read-only field; both use null
            // propagation, so a null result leaves the field blank.
            _purchaseOrderNumber = await _viewModel.GetPONumber(_jobFormField?.Value);
            _poNumberEditText.Text = _purchaseOrderNumber?.FinalNextPurchaseOrderNumber;
            _poNumberEditText.Value = _purchaseOrderNumber?.PurchaseOrderNumberChanged;
            // Job and fetch button stay locked until ResetFormAsync, keeping the number with the
            // job it was fetched for.
            _getPOButton.Enabled = false;
            _jobFormField.IsEnabled = false;
        }

        /// <summary>
        /// Prompt for no selected job before attempting to get a purchase number from CAS
        /// </summary>
        private void NoSelectedJobForPOPrompt()
        {
            GenericDialogFragment dialogBox
                = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.dialog_title_select_job),
                Resources.GetString(Resource.String.message_po_get_with_no_job_selected),
                Resources.GetString(Resource.String.dialog_select_get_job_text),
                Resources.GetString(Resource.String.dialog_select_get_po_text),
                null);
            // Positive picks a job first; negative fetches a number with no job.
            dialogBox.OnPositiveButtonClick += GetJobForPO;
            dialogBox.OnNegativeButtonClick += GetPoWithNoJobSelected;
            dialogBox.Show(FragmentManager, GetString(Resource.String.dialog_fragment_po_no_job_selection_tag));
        }

        private void ShowCancelConfirmationDialog()
        {
            GenericDialogFragment dialogBox
                = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.dialog_title_po_cancel_job),
                    Resources.GetString(Resource.String.dialog_message_po_cancel_job),
                    Resources.GetString(Resource.String.button_text_yes),
                    Resources.GetString(Resource.String.button_text_no),
                    null);

            // Only Yes resets; No has no handler here, so the fetched number and the form are
            // kept.
            dialogBox.OnPositiveButtonClick += async (sender, args) =>
            {
                await LoadAsync(async () =>
                {
                    await ResetFormAsync();
                    ClearEditedPOHeader();
                });
            };

            dialogBox.Show(FragmentManager, GetString(Resource.String.dialog_fragment_cancel_po_tag));
        }

        private async void GetPoWithNoJobSelected(object sender, EventArgs e)
        {
            // Fetches with whatever job Value is present, possibly none.
            await LoadAsync(async () =>
            {
                await GetAndSetPONumber();
            });
        }

        private void GetJobForPO(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField,
                MaintenanceItemType.Job);
        }

        /// <summary>
        /// We need a behind the scenes value for comparison and/or validation, 
        /// This is where we store that value as 'Value' on our 'FormFieldEditText' 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((FormFieldEditText)sender).Value = e.Text.ToString();
        }

        #region public methods
        /// <summary>
        /// Takes the given purchase order object and allows the user to edit the existing data
        /// </summary>
        /// <param name="poHeader"></param>
        /// <returns></returns>
        public async Task SetEditPurchaseOrder(PurchaseOrderHeader poHeader)
        {
            // The header is reloaded by ID through the service, so the form shows stored data
            // rather than the passed object; edit mode is on once this is set.
            _editPOHeader = await _purchaseOrderService.GetPurchaseOrderHeaderByIdAsync(poHeader.ID);
            // The switch changes only when visible; any format other than B counts as detailed.
            if (_detailedPOSwitch.Visibility == ViewStates.Visible)
            {
                _detailedPOSwitch.Checked = _editPOHeader.Format == "B" ? false : true;
            }
            _jobFormField.Text = _editPOHeader?.job_full_description;
            _jobFormField.Value = _editPOHeader?.JobNo;
            // The job is locked because the order already has its number.
            _jobFormField.IsEnabled = false;

            // A number object is rebuilt from the header so SavePO sends the same number back.
            _purchaseOrderNumber = new PurchaseOrderNumber();
            _purchaseOrderNumber.FinalNextPurchaseOrderNumber = _editPOHeader.PurchaseOrderNumber;
            _purchaseOrderNumber.PurchaseOrderNumberChanged = _editPOHeader.PurchaseOrderNumberChanged;
            _poNumberEditText.Text = _purchaseOrderNumber.FinalNextPurchaseOrderNumber;
            _poNumberEditText.Value = _purchaseOrderNumber.PurchaseOrderNumberChanged;
            _getPOButton.Enabled = false;
            _dateFormField.Text = _editPOHeader.PurchaseOrderDate.ToLongDateString();
            _dateFormField.Value = _editPOHeader.PurchaseOrderDate.ToShortDateString();
            _vendorFormField.Text = _editPOHeader.vendor_full_description;
            _vendorFormField.Value = _editPOHeader.VendorNo;
            // Only detailed orders fill the item field; a basic order leaves it untouched.
            if (_editPOHeader.Format == "D")
            {
                FixEditItems(_editPOHeader.PurchaseOrderItems);
                _itemFormField.Value = JsonConvert.SerializeObject(_editPOHeader.PurchaseOrderItems);
                SetItemFormFieldText(_editPOHeader.PurchaseOrderItems);
            }
            // Example: an amount of 12.5 shows as 12.50, while Value keeps the decimal's own
            // ToString.
            _amountFormField.Text = $"{_editPOHeader.Amount:0.00}";
            _amountFormField.Value = _editPOHeader.Amount.ToString();
            _descriptionFormField.Text = _editPOHeader.Description;
            _descriptionFormField.Value = _editPOHeader.Description;

            // The label stays Update until ClearEditedPOHeader or the end of SavePO sets it back.
            _savePOButton.SetText(Resource.String.button_text_update);
        }

        private void FixEditItems(List<PurchaseOrderItem> purchaseOrderItems)
        {
            // Changes the header's list in place before it is serialized, so every item reaches
            // the picker as selected and has a label for SetItemFormFieldText.
            foreach(var item in purchaseOrderItems)
            {
                item.IsSelected = true;
                // entered ones do not have this, comes from CAS so this is needed here as it is not set
                if(string.IsNullOrEmpty(item.item_full_description))
                {
                    item.item_full_description = item.ItemDescription;
                }
            }
        }
        #endregion

        private async Task DeleteUserDefaultsAsync()
        {
            // The result picks the toast: short on success, long on failure.
            await LoadAsync(async () =>
            {
                bool result = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);

                if (result)
                {
                    Toast.MakeText(Application.Context, Resource.String.snackbar_text_user_defaults_purchase_orders_delete_success, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.snackbar_text_user_defaults_purchase_orders_delete_failure, ToastLength.Long).Show();
                }
            });
        }

        private async Task SaveUserDefaultsAsync()
        {
            var newUserDefaults = new List<UserDefault>();
            // Tag of the item field, whose Value must be converted before storing.
            var itemFieldTag = Resources.GetString(Resource.String.pref_po_items);

            await LoadAsync(async () =>
            {
                // create our user defaults list
                await LoopFields((ViewGroup)View, async (formField) =>
                {
                    var tempValue = string.Empty;

                    // custom added values requiring extra work to store correctly, if more of these come up then think about extracting and abstracting 
                    // this into a UserDefaults view model or extension function

                    // Purchase Order Items
                    if (formField.FieldTag == itemFieldTag)
                    {
                        tempValue = await CreatePOItemsUserDefaultValue(formField.Value);
                    }
                    else
                    {
                        tempValue = formField.Value;
                    }

                    // Hidden fields and empty values are skipped, so only visible, filled fields
                    // become defaults.
                    if (formField.IsVisible && !string.IsNullOrEmpty(tempValue))
                    {
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, tempValue));
                    }
                });

                // store format value separately since we can't have it in the field list when we loop over it since visibility can change
                if(_detailedPOSwitch.Visibility == ViewStates.Visible)
                {
                    // Stored as the switch state's ToString text, True or False, the boolean text
                    // that LoadDefaultsAsync converts back.
                    newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, GetString(Resource.String.pref_format), _detailedPOSwitch.Checked.ToString()));
                }
                
                // The whole list is saved in one call.
                var result = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                if (result)
                {
                    Toast.MakeText(Application.Context, Resource.String.snackbar_text_user_defaults_purchase_orders_save_success, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.snackbar_text_user_defaults_purchase_orders_save_failure, ToastLength.Long).Show();
                }
            });
        }

        private async Task<string> CreatePOItemsUserDefaultValue(string value)
        {
            // Item JSON is deserialized and passed, together with the current job number, to the
            // service, which builds the stored string.
            var itemList = JsonConvert.DeserializeObject<List<PurchaseOrderItem>>(value);
            return await _userDefaultsService.ConvertPOItemsToUserDefaultSerializedString(itemList, _jobFormField.Value);
        }
        #endregion
    }
}
