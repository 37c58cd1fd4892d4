/*
 * Drives a form for entering a material record: its date, its source (a vendor or a warehouse),
 * the job, phase and cost code it goes to, and the item list. Picker taps open other activities
 * with a request code, and OnActivityResult routes each result back into the matching field. Each
 * field keeps a display Text and a Value; the source and item fields hold JSON in Value, while the
 * others hold a number. On a fresh start, company settings and then the user's saved defaults fill
 * the form. Saving turns the field Values into a MaterialHeader, reusing the header loaded by
 * SetEditedMaterialAsync when there is one, and then resets the form. Clear and value-change
 * handlers chain job to phase to cost code, and enable items only when both a job and a source are
 * set.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.Material;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Materials;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Materials;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ItemListViewModel = CALBETOR.Mobile.FL.Android.ViewModels.Common.ItemListViewModel;

namespace CALBETOR.Mobile.FL.Android.Fragments.Material
{
    public class AddMaterialFragment : BaseFragment
    {
        /// <summary>
        /// Request codes passed when a picker activity is started; OnActivityResult switches on
        /// them to know which field the returned selection belongs to. Their integer values follow
        /// declaration order, starting at zero.
        /// </summary>
        private enum RequestCode
        {
            FromField,
            JobField,
            PhaseField,
            CostCodeField,
            ItemField,
        }

        /// <summary>
        /// Bundle keys; each member's ToString() name is the key string used in the saved state.
        /// </summary>
        private enum SavedInstanceState
        {
            SaveButtonText,
        }

        /// <summary>
        /// Never assigned in this class; the ServiceDependency attribute marks it for injection,
        /// and every method below expects it to be set before the view is created.
        /// </summary>
        [ServiceDependency]
        private ISettingsService _companySettingsService;

        [ServiceDependency]
        private IMaterialService _materialService;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;

        /// <summary>
        /// Starts as an empty instance so the field is not null before ReloadCompanySettingsAsync
        /// replaces it with the service result, which may itself be null.
        /// </summary>
        private CompanySetting _companySetting = new CompanySetting();

        private RadioGroup radioMaterial;
        private RadioButton radioVendor;
        private RadioButton radioWarehouse;
        private FormFieldEditText dateFormField;
        private FormFieldEditText jobFormField;
        private FormFieldEditText fromFormField;
        private FormFieldEditText costCodeFormField;
        private FormFieldEditText itemsFormField;
        private FormFieldEditText phaseFormField;
        private TextView optionsTextView;
        private Button saveButton, cancelButton;
        /// <summary>
        /// Groups every default this form saves or deletes, so DeleteUserDefaultsByUIFunctionAsync
        /// removes exactly this form's set.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.Materials;
        /// <summary>
        /// The header being edited, or null when entering a new record. SetEditedMaterialAsync sets
        /// it and ResetEditedMaterial clears it; CreateMaterialFromFields writes onto it, so a save
        /// after an edit carries the loaded header's other data along.
        /// </summary>
        private MaterialHeader _editMaterial;
        public event EventHandler OnReviewAndSubmitClick;
        public event EventHandler OnSaveClick;

        /// <summary>
        /// RetainInstance keeps this fragment object, with its fields and _editMaterial, across
        /// configuration changes; the arguments bundle is empty.
        /// </summary>
        public static AddMaterialFragment NewInstance()
        {
            var fragment = new AddMaterialFragment { RetainInstance = true };

            var args = new Bundle();
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// async void, as an Android callback. SetViews must run first because both the defaults
        /// loader and the restore branch write into the views it looks up.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);
            // Defaults are loaded only on a fresh start; on a restore, the retained fields and
            // views already hold the entered data, and only the button label is read back.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    // Settings come first so the phase field's visibility is decided before the
                    // defaults fill it.
                    await ReloadCompanySettingsAsync();
                    await ReloadUserDefaultsAsync();
                });
            }
            else
            {
                // Restores "Update" versus "Save", so an edit in progress still shows the right
                // label after recreation; an empty string is used if the key is missing.
                saveButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Pairs with the restore branch in OnViewCreated; the button label is the only state
            // this fragment writes to the bundle.
            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), saveButton.Text);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.AddMaterialFragment, container, false);
            // The result of CreateViewSwitcher is returned, not the inflated layout itself;
            // SetViews later searches whatever view Android hands to OnViewCreated.
            return CreateViewSwitcher(view);
        }

        private void SetViews(View view)
        {
            radioMaterial = view.FindViewById<RadioGroup>(Resource.Id.radio_material);

            dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.date_field);
            dateFormField.Click += Date_Click;
            jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.job_field);
            jobFormField.Clickable = true;
            jobFormField.Click += Job_Click;
            jobFormField.OnClearClick += JobFormField_OnClearClick;
            jobFormField.OnValueChanged += JobFormField_OnValueChanged;

            fromFormField = view.FindViewById<FormFieldEditText>(Resource.Id.from_field);
            fromFormField.Clickable = true;
            fromFormField.Click += FromText_Click;
            fromFormField.OnClearClick += FromFormField_OnClearClick;
            fromFormField.OnValueChanged += FromFormField_OnValueChanged;
            costCodeFormField = view.FindViewById<FormFieldEditText>(Resource.Id.cost_code_field);
            costCodeFormField.Clickable = true;
            costCodeFormField.Click += CostCode_Click;
            itemsFormField = view.FindViewById<FormFieldEditText>(Resource.Id.items_field);
            itemsFormField.Clickable = true;
            itemsFormField.Click += Items_Click;
            phaseFormField = view.FindViewById<FormFieldEditText>(Resource.Id.phase_field);
            phaseFormField.Click += Phase_Click;
            phaseFormField.OnClearClick += PhaseFormField_OnClearClick;
            phaseFormField.OnValueChanged += PhaseFormField_OnValueChanged;

            radioVendor = view.FindViewById<RadioButton>(Resource.Id.rb_vendor);
            radioWarehouse = view.FindViewById<RadioButton>(Resource.Id.rb_warehouse);
            // Vendor is checked before the warehouse CheckedChange handler is attached, so this
            // initial selection does not clear the source and item fields.
            radioVendor.Checked = true;
            radioWarehouse.CheckedChange += RadioWarehouse_CheckedChange;

            optionsTextView = view.FindViewById<TextView>(Resource.Id.options);
            optionsTextView.Click += Options_Click;

            saveButton = view.FindViewById<Button>(Resource.Id.material_btn_save);
            saveButton.Click += BtnSave_CLick;

            cancelButton = view.FindViewById<Button>(Resource.Id.material_btn_cancel);
            cancelButton.Click += BtnCancel_Click;
        }

        /// <summary>
        /// Fills each field's display Text and its UserDefault value from the stored defaults. The
        /// date shows in long format but is stored in short format, the same pairing Date_Click
        /// uses. A vendor description takes precedence over a warehouse one, and the source
        /// UserDefault is set even when neither description exists. Phase and cost code are filled
        /// only together with a job, since their pickers are filtered by the job number.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            var userDefaults = await _userDefaultsService.GetInitialMaterialWithUserDefaults();
            if (userDefaults != null)
            {
                dateFormField.Text = userDefaults.MaterialDate?.ToLongDateString();
                dateFormField.UserDefault = userDefaults.MaterialDate?.ToShortDateString();

                if (!string.IsNullOrWhiteSpace(userDefaults.vendor_full_description))
                {
                    radioVendor.Checked = true;
                    fromFormField.Text = userDefaults.vendor_full_description;
                }
                else if (!string.IsNullOrWhiteSpace(userDefaults.warehouse_full_description))
                {
                    radioWarehouse.Checked = true;
                    fromFormField.Text = userDefaults.warehouse_full_description;
                }
                fromFormField.UserDefault = userDefaults.VendorOrWarehouseJson;

                if (!string.IsNullOrWhiteSpace(userDefaults.JobNo))
                {
                    jobFormField.Text = userDefaults.job_full_description;
                    jobFormField.UserDefault = userDefaults.JobNo;

                    phaseFormField.Text = userDefaults.phase_full_description;
                    phaseFormField.UserDefault = userDefaults.ToPhaseNo;

                    costCodeFormField.Text = userDefaults.cost_code_full_description;
                    costCodeFormField.UserDefault = userDefaults.ToCostCodeNo;
                }

                if (userDefaults.MaterialItems?.Count > 0)
                {
                    // Serialized to the same JSON list shape that itemsFormField.Value holds after
                    // item selection, so TextItemFill and CreateMaterialFromFields can read it
                    // back.
                    var items = JsonConvert.SerializeObject(userDefaults.MaterialItems);
                    TextItemFill(items);
                    itemsFormField.UserDefault = items;
                }
            }
        }

        /// <summary>
        /// When the service returns null, phase visibility stays as it was, and _companySetting is
        /// left null.
        /// </summary>
        private async Task ReloadCompanySettingsAsync()
        {
            _companySetting = await _companySettingsService.GetCompanySettingsAsync();
            if (_companySetting != null)
            {
                phaseFormField.IsVisible = _companySetting.IsPhaseEnabled;
            }
        }

        /// <summary>
        /// The picker starts from the current short-format Value. Text shows the long date for
        /// reading, while Value keeps the short form that CreateMaterialFromFields parses with
        /// DateTime.TryParse.
        /// </summary>
        private void Date_Click(object sender, EventArgs e)
        {
            var fragment = DatePickerDialogFragment.NewInstance(dateFormField.Value);
            fragment.OnDateSelected += (s, args) =>
            {
                dateFormField.Text = args.ToLongDateString();
                dateFormField.Value = args.ToShortDateString();
            };
            fragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        /// <summary>
        /// A job list is not filtered by any parent value, so both filters are null.
        /// </summary>
        private void Job_Click(object sender, EventArgs e)
        {
            StartItemListActivity(
                (int)RequestCode.JobField,
                MaintenanceItemType.Job,
                null,
                null);
        }

        /// <summary>
        /// Phases are listed only for the selected job, whose number is the job field's Value.
        /// </summary>
        private void Phase_Click(object sender, EventArgs e)
        {
            StartItemListActivity(
                (int)RequestCode.PhaseField,
                MaintenanceItemType.Phase,
                jobFormField.Value);
        }

        /// <summary>
        /// The radio buttons decide which list opens; switching them clears this field, so the list
        /// type and the stored selection stay consistent.
        /// </summary>
        private void FromText_Click(object sender, EventArgs e)
        {
            StartItemListActivity(
                (int)RequestCode.FromField,
                radioVendor.Checked ? MaintenanceItemType.Vendor : MaintenanceItemType.Warehouse, null);
        }

        /// <summary>
        /// The phase filter is dropped when company settings hide phases. For example, with phases
        /// disabled, only the job number narrows the cost code list.
        /// </summary>
        private void CostCode_Click(object sender, EventArgs e)
        {
            StartItemListActivity(
                (int)RequestCode.CostCodeField,
                MaintenanceItemType.CostCode,
                jobFormField.Value,
                phaseFormField.IsVisible ? phaseFormField.Value : null);
        }

        /// <summary>
        /// Sends the current selection to the item picker as list view models, together with the
        /// job number and whether the source is a warehouse. When no items are saved yet, an empty
        /// list is sent.
        /// </summary>
        private void Items_Click(object sender, EventArgs e)
        {
            var items = new List<MaterialItemListViewModel>();
            var savedItems = JsonConvert.DeserializeObject<List<MaterialItem>>(itemsFormField.Value);
            if (savedItems != null && savedItems.Any())
            {
                items = savedItems.ToItemList();
			}


            var intent = new Intent(Context, typeof(MaterialItemSelectionActivity));
            intent.PutExtra(MaterialItemSelectionActivity.IntentExtra.JobNo.ToString(), jobFormField.Value);
            intent.PutExtra(MaterialItemSelectionActivity.IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(items));
            intent.PutExtra(MaterialItemSelectionActivity.IntentExtra.IsWarehouse.ToString(), radioWarehouse.Checked);

            StartActivityForResult(intent, (int)RequestCode.ItemField);
            // Runs after the activity start so the slide-in-from-bottom transition applies to the
            // item picker.
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Only Ok results are handled, so a cancelled picker leaves every field unchanged. The
        /// list pickers return an ItemListViewModel as JSON; Text takes its FullDescription and
        /// Value its No.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.FromField:
                        var from = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));

                        // Unlike the other fields, the source Value stores the whole vendor or
                        // warehouse record as JSON, looked up by number, because
                        // CreateMaterialFromFields deserializes it back into Vendors or Warehouses
                        // to read the number. The radio state is read when the result arrives.
                        if (radioVendor.Checked)
                        {
                            var vendors = await _maintenanceService.GetVendorsAsync();
                            var vendor = vendors.FirstOrDefault(x => x.vendor_no == from.No);
                            fromFormField.Value = JsonConvert.SerializeObject(vendor);
                        }
                        else
                        {
                            var warehouses = await _maintenanceService.GetWarehousesAsync();
                            var warehouse = warehouses.FirstOrDefault(x => x.warehouse_no == from.No);
                            fromFormField.Value = JsonConvert.SerializeObject(warehouse);
                        }

                        fromFormField.Text = from.FullDescription;
                        break;
                    case (int)RequestCode.JobField:
                        var job = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        jobFormField.Text = job.FullDescription;
                        jobFormField.Value = job.No;
                        break;
                    case (int)RequestCode.PhaseField:
                        var phase = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        phaseFormField.Text = phase.FullDescription;
                        phaseFormField.Value = phase.No;
                        break;
                    case (int)RequestCode.CostCodeField:
                        var costCode = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        costCodeFormField.Text = costCode.FullDescription;
                        costCodeFormField.Value = costCode.No;
                        break;
                    // Each returned row becomes a MaterialItem marked selected. The list is stored
                    // as JSON in Value, and TextItemFill turns that same JSON into the summary
                    // text.
                    case (int)RequestCode.ItemField:
                        var items = JsonConvert.DeserializeObject<List<MaterialItemListViewModel>>(data.GetStringExtra(MaterialItemSelectionActivity.IntentExtra.SelectedItems.ToString()));
                        var materialItems = new List<MaterialItem>();
                        foreach (MaterialItemListViewModel item in items)
                        {
                            materialItems.Add(
                                new MaterialItem
                                {
                                    item_full_description = item.FullDescription,
                                    ItemNo = item.No,
                                    UnitNo = item.UnitNo,
                                    Quantity = item.Quantity,
                                    item_description = item.Description,
                                    IsSelected = true
                                });
                        }
                        itemsFormField.Value = JsonConvert.SerializeObject(materialItems);
                        TextItemFill(itemsFormField.Value);
                        break;
                }
            }
        }


        /// <summary>
        /// Fires when warehouse is checked or unchecked, which happens on every switch between the
        /// two buttons. The hint follows the source type. The chosen source and the items are
        /// cleared because they were picked for the other source type; the item picker is told
        /// whether the source is a warehouse.
        /// </summary>
        private void RadioWarehouse_CheckedChange(object sender, RadioButton.CheckedChangeEventArgs e)
        {
            if (radioWarehouse.Checked)
            {
                fromFormField.Hint = GetString(Resource.String.warehouse);
            }
            else
            {
                fromFormField.Hint = GetString(Resource.String.vendor);
            }

            fromFormField.Clear();
            itemsFormField.Clear();
        }

        /// <summary>
        /// Loads the full record by the ID of the passed header and copies it into the fields. Here
        /// the date Text uses the short format, not the long one used by the picker and defaults. A
        /// CategoryNo equal to the warehouse category string selects warehouse; any other value is
        /// treated as vendor.
        /// </summary>
        public async Task SetEditedMaterialAsync(MaterialHeader selectedItem)
        {
            _editMaterial = await _materialService.GetMaterialByIdAsync(selectedItem.ID);
            if (_editMaterial != null)
            {
                if (_editMaterial.MaterialDate != null)
                {
                    dateFormField.Text = _editMaterial.MaterialDate?.ToShortDateString();
                    dateFormField.Value = _editMaterial.MaterialDate?.ToShortDateString();
                }
                else
                {
                    dateFormField.Text = string.Empty;
                    dateFormField.Value = string.Empty;
                }

                if (_editMaterial.CategoryNo.Equals(GetString(Resource.String.category_warehouse)))
                {
                    // The radio is set before the source Text and Value, because changing the
                    // selection raises CheckedChange, which clears the source and item fields.
                    radioWarehouse.Checked = true;
                    fromFormField.Text = _editMaterial.warehouse_full_description;

                    var warehouses = await _maintenanceService.GetWarehousesAsync();
                    var warehouse = warehouses.FirstOrDefault(x => x.warehouse_no == _editMaterial.FromNo);
                    fromFormField.Value = JsonConvert.SerializeObject(warehouse);
                }
                else
                {
                    radioVendor.Checked = true;
                    fromFormField.Text = _editMaterial.vendor_full_description;

                    var vendors = await _maintenanceService.GetVendorsAsync();
                    var vendor = vendors.FirstOrDefault(x => x.vendor_no == _editMaterial.FromNo);
                    fromFormField.Value = JsonConvert.SerializeObject(vendor);
                }

                jobFormField.Text = _editMaterial.job_full_description;
                jobFormField.Value = _editMaterial.JobNo;

                phaseFormField.Text = _editMaterial.phase_full_description;
                phaseFormField.Value = _editMaterial.ToPhaseNo;

                costCodeFormField.Text = _editMaterial.cost_code_full_description;
                costCodeFormField.Value = _editMaterial.ToCostCodeNo;
                // Items are set after the source, so the clearing triggered by the radio change
                // above cannot wipe them.
                itemsFormField.Value = JsonConvert.SerializeObject(_editMaterial.MaterialItems);
                TextItemFill(itemsFormField.Value);

                // The "Update" label marks edit mode; OnSaveInstanceState keeps it, and
                // ResetEditedMaterial sets it back to "Save".
                saveButton.SetText(Resource.String.update);
            }
        }

        /// <summary>
        /// Summarizes the JSON item list: with more than one item it shows a count, for example
        /// "Multiple (3 items)". With one item it shows description, quantity and unit, such as a
        /// description of Cement, 4 and BAG giving "Cement 4 BAG". With zero items the current Text
        /// is left as it is.
        /// </summary>
        public void TextItemFill(string listItems)
        {
            var items = JsonConvert.DeserializeObject<List<MaterialItem>>(listItems);

            if (items.Count > 1)
            {
                itemsFormField.Text = "Multiple (" + items.Count + " items)";
            }
            else if (items.Count == 1)
            {
                var item = items.FirstOrDefault();
                itemsFormField.Text = item.item_full_description + " " + item.Quantity + " " + item.UnitNo;
            }
        }

        /// <summary>
        /// Validation runs over the whole fragment view first; a failure only shows a toast, and
        /// nothing is saved.
        /// </summary>
        private async void BtnSave_CLick(object sender, EventArgs e)
        {
            var hasInvalidFields = HasInvalidFields((ViewGroup)View);
            if (!hasInvalidFields)
            {
                await LoadAsync(async () =>
                {
                    var material = new MaterialHeader();
                    material = CreateMaterialFromFields();

                    if (material != null)
                    {
                        // The flag asks the service to also record the used maintenance items as
                        // recently used.
                        var saved = await _materialService.SaveMaterialAsync(material, saveRecentlyUsedMaintenanceItems: true);
                        if (saved)
                        {
                            // Host listeners are told of the save before the snackbar appears. The
                            // snackbar's action raises OnReviewAndSubmitClick, so the host can
                            // move to review.
                            OnSaveClick?.Invoke(this, EventArgs.Empty);
                            if (View != null)
                            {
                                Snackbar snackbar = Snackbar.Make(View, Resource.String.success_material_saved, Snackbar.LengthLong);
                                    snackbar.SetAction(Resource.String.review_and_submit, args =>
                                    {
                                        OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty);
                                    });
								snackbar.Show();

                                // The form is reset only while the view still exists; without a
                                // view there is no form, so only a toast confirms the save.
                                await ResetFormAsync();
                            }
                            else
                            {
                                Toast.MakeText(Application.Context, Resource.String.success_material_saved, ToastLength.Long).Show();
                            }
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.fail_material_save, ToastLength.Long).Show();
                        }
                    }
                });
            }
            else
            {
                Toast.MakeText(Activity, Resource.String.invalid_fields, ToastLength.Short).Show();
            }

        }

        /// <summary>
        /// Cancel drops any edit in progress and refills the form from the user defaults, the same
        /// path a successful save uses.
        /// </summary>
        private async void BtnCancel_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ResetFormAsync();
            });
        }


        /// <summary>
        /// ResetEditedMaterial runs first so the next save builds a new header and the button reads
        /// "Save". The fields are then cleared before defaults are reapplied, so no value from the
        /// last entry remains where no default exists.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ResetEditedMaterial();
            ClearFields((ViewGroup)View);
            await ReloadUserDefaultsAsync();
        }

        /// <summary>
        /// Writes onto _editMaterial when editing, so the loaded record's identity and unrelated
        /// data carry into the save. The date is only overwritten when Value parses. The source
        /// number comes from the vendor or warehouse JSON held in the source Value, and the
        /// category string follows the radio buttons.
        /// </summary>
        private MaterialHeader CreateMaterialFromFields()
        {
            MaterialHeader material = _editMaterial != null ? _editMaterial : new MaterialHeader();
            material.JobNo = jobFormField.Value != null ? jobFormField.Value : null;
            if (DateTime.TryParse(dateFormField.Value, out var dateTime))
            {
                material.MaterialDate = dateTime;
            }

            if (radioVendor.Checked)
            {
                var vendor = JsonConvert.DeserializeObject<CrossPlatform.Library.DomainModel.Cas.Vendors>(fromFormField.Value);
                material.FromNo = vendor.vendor_no;
                material.CategoryNo = GetString(Resource.String.category_vendor);
            }
            else
            {
                var warehouse = JsonConvert.DeserializeObject<CrossPlatform.Library.DomainModel.Cas.Warehouses>(fromFormField.Value);
                material.FromNo = warehouse.warehouse_no;
                material.CategoryNo = GetString(Resource.String.category_warehouse);
            }

            // Job, phase and cost code become null when their field is hidden or empty. For
            // example, with phases disabled in company settings, ToPhaseNo is null even if the
            // phase field still holds a Value.
            material.JobNo = (jobFormField.IsVisible && !string.IsNullOrEmpty(jobFormField.Value)) ? jobFormField.Value : null;
            material.ToPhaseNo = (phaseFormField.IsVisible && !string.IsNullOrEmpty(phaseFormField.Value)) ? phaseFormField.Value : null;
            material.ToCostCodeNo = (costCodeFormField.IsVisible && !string.IsNullOrEmpty(costCodeFormField.Value)) ? costCodeFormField.Value : null;

            material.MaterialItems = JsonConvert.DeserializeObject<List<MaterialItem>>(itemsFormField.Value);

            return material;
        }
        /// <summary>
        /// Leaves edit mode: later saves create a new header, and the button label returns to
        /// "Save".
        /// </summary>
        private void ResetEditedMaterial()
        {
            _editMaterial = null;
            saveButton.SetText(Resource.String.save);
        }

        /// <summary>
        /// The popup is anchored to the tapped options view; its two entries are handled in
        /// OptionsPopupMenu_MenuItemClick.
        /// </summary>
        private void Options_Click(object sender, EventArgs e)
        {
            var view = sender as View;
            var popupMenu = new PopupMenu(Activity, view);
            popupMenu.MenuInflater.Inflate(Resource.Menu.user_defaults_menu, popupMenu.Menu);
            popupMenu.MenuItemClick += OptionsPopupMenu_MenuItemClick;
            popupMenu.Show();
        }

        private async void OptionsPopupMenu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.deleteDefaults:
                    await DeleteUserDefaultsAsync();
                    break;
                case Resource.Id.saveDefaults:
                    await SaveUserDefaultsAsync();
                    break;
            }
        }

        /// <summary>
        /// Collects one default per form field and saves them all in a single call. LoopFields
        /// calls the local function for each field under the fragment view; the items field is
        /// recognized by its FieldTag matching the material_fi string.
        /// </summary>
        private async Task SaveUserDefaultsAsync()
        {
            var newUserDefaults = new List<UserDefault>();
            var itemFieldTag = Resources.GetString(Resource.String.material_fi);

            // Item lists are converted by the defaults service, while every other field stores its
            // Value unchanged. Hidden fields and empty values are skipped, so only what is visible
            // and filled becomes a default.
            async Task AddUserDefaultForField(IFormField formField)
            {
                var value = string.Empty;
                if (formField.FieldTag == itemFieldTag)
                {
                    value = await CreateMaterialItemsUserDefaultValue(formField.Value);
                }
                else
                {
                    value = formField.Value;
                }

                if (formField.IsVisible && !String.IsNullOrEmpty(value))
                {
                    newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, value));
                }
            }

            await LoadAsync(async () =>
            {
                await LoopFields((ViewGroup)View, AddUserDefaultForField);

                var saved = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);
                if (saved)
                {
                    Toast.MakeText(Application.Context, Resource.String.success_save_material_defaults, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.fail_save_material_defaults, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Wraps the items in a temporary header carrying the current job number and category, so
        /// the defaults service gets that context along with the list when it produces the stored
        /// string.
        /// </summary>
        private async Task<string> CreateMaterialItemsUserDefaultValue(string value)
        {
            var items = JsonConvert.DeserializeObject<List<MaterialItem>>(value);
            MaterialHeader material = new MaterialHeader();
            material.MaterialItems = items;
            material.JobNo = jobFormField.Value;
            if (radioVendor.Checked)
            {
                material.CategoryNo = GetString(Resource.String.category_vendor);
            }
            else
            {
                material.CategoryNo = GetString(Resource.String.category_warehouse);
            }

            return await _userDefaultsService.ConvertMaterialItemsToUserDefaultSerializedString(material);
        }

        /// <summary>
        /// Removes every default stored under this form's UI function; the fields currently on
        /// screen are not changed.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var deleted = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);
                if (deleted)
                {
                    Toast.MakeText(Application.Context, Resource.String.success_delete_material_defaults, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.fail_delete_material_defaults, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Clearing the job invalidates whatever depends on it: the phase when phases are shown,
        /// otherwise the cost code, which is then the next level down. Items are cleared and
        /// disabled as well, because the item picker is filtered by the job number.
        /// </summary>
        private void JobFormField_OnClearClick(object sender, EventArgs e)
        {
            if (phaseFormField.IsVisible)
            {
                phaseFormField.IsEnabled = false;
                phaseFormField.Clear();
            }
            else
            {
                costCodeFormField.IsEnabled = false;
                costCodeFormField.Clear();
            }

            itemsFormField.Clear();
            itemsFormField.IsEnabled = false;
        }

        /// <summary>
        /// A new job re-enables the next level down and clears its old selection, which belonged to
        /// the previous job. Items are cleared too, and they are enabled again only when a source
        /// is also chosen, matching FromFormField_OnValueChanged.
        /// </summary>
        private void JobFormField_OnValueChanged(object sender, string e)
        {
            if (phaseFormField.IsVisible)
            {
                phaseFormField.IsEnabled = true;
                phaseFormField.Clear();
            }
            else
            {
                costCodeFormField.IsEnabled = true;
                costCodeFormField.Clear();
            }

            itemsFormField.Clear();
            if (!string.IsNullOrWhiteSpace(fromFormField.Value))
            {
                itemsFormField.IsEnabled = true;
            }
        }

        /// <summary>
        /// Cost codes are filtered by phase when phases are shown, so clearing the phase disables
        /// and clears the cost code.
        /// </summary>
        private void PhaseFormField_OnClearClick(object sender, EventArgs e)
        {
            costCodeFormField.IsEnabled = false;
            costCodeFormField.Clear();
        }

        /// <summary>
        /// A new phase makes the old cost code stale, so it is cleared and the cost code field is
        /// enabled for a fresh pick.
        /// </summary>
        private void PhaseFormField_OnValueChanged(object sender, string e)
        {
            costCodeFormField.IsEnabled = true;
            costCodeFormField.Clear();
        }

        /// <summary>
        /// Items were picked for the cleared source, so they are dropped, and the field stays
        /// disabled until a source is chosen again.
        /// </summary>
        private void FromFormField_OnClearClick(object sender, EventArgs e)
        {
            itemsFormField.Clear();
            itemsFormField.IsEnabled = false;
        }

        /// <summary>
        /// Items need both a source and a job; a new source enables them only when a job is already
        /// set.
        /// </summary>
        private void FromFormField_OnValueChanged(object sender, string e)
        {
            if (!string.IsNullOrWhiteSpace(jobFormField.Value))
            {
                itemsFormField.IsEnabled = true;
            }
        }
    }
}
