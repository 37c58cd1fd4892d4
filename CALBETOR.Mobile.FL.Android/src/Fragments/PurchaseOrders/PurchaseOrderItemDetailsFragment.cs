/*
 * Edits the details of purchase order items picked on an earlier screen, then hands the edited
 * list back through events. NewInstance serializes the picked items to JSON in the arguments. On
 * first view creation they are deserialized and loaded into a view model scoped to this fragment,
 * and a RecyclerView adapter renders that model's rows. Choosing a row's unit of measure starts an
 * item-list activity and stores a callback, which OnActivityResult runs once a choice comes back.
 * Done passes the list on only when the form validates. A dialog can add a free-text item, and
 * deleting a row refreshes the list.
 */
using Android.Arch.Lifecycle;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Adapters.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Dialogs.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Fragments.PurchaseOrders
{
    public class PurchaseOrderItemDetailsFragment : BaseFragment
    {
        #region Enumeration
        /// <summary>
        /// Tags the unit-of-measure pick so OnActivityResult can match its result.
        /// </summary>
        private enum RequestCode
        {
            UomField,
        }
        #endregion

        #region Services
        [ServiceDependency]
        private IPurchaseOrderService _purchaseOrderService;
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;
        [ServiceDependency]
        private ISettingsService _settingsService;
        #endregion

        #region Controls
        private RecyclerView _recyclerView;
        private PurchaseOrderItemDetailAdapter _adapter;
        private Button _doneButton, _cancelButton, _genericItemButton;
        #endregion

        #region Fields
        private PurchaseOrderItemDetailViewModel _viewModel;
        /// <summary>
        /// Holds the write-back for the most recent unit-of-measure request. It is replaced on each
        /// click and runs only when an Ok result arrives.
        /// </summary>
        private Action<ItemListViewModel> _onUnitOfMeasureSelected;

        /// <summary>
        /// Raised only after validation passes, and carries the view model's item list.
        /// </summary>
        public event EventHandler<List<PurchaseOrderItemListModel>> OnDoneClick;
        public event EventHandler OnCancelClick;
        #endregion

        #region Constructor
        /// <summary>
        /// Uses the detail activity's intent-extra name as the argument key, so the same key name
        /// serves the fragment and that activity.
        /// </summary>
        public static PurchaseOrderItemDetailsFragment NewInstance(List<PurchaseOrderItemListModel> selectedPOItems)
        {
            var fragment = new PurchaseOrderItemDetailsFragment { RetainInstance = true };

            var args = new Bundle();
            args.PutString(PurchaseOrderItemDetailsActivity.IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(selectedPOItems));

            fragment.Arguments = args;

            return fragment;
        }
        #endregion

        #region Override Methods 
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The provider returns the same view model for this fragment across recreation. The
            // factory supplies the three injected services.
            _viewModel = ViewModelProviders.Of(this, new PurchaseOrderItemDetailViewModelFactory(_purchaseOrderService, _maintenanceService, _settingsService)).Get(Java.Lang.Class.FromType(typeof(PurchaseOrderItemDetailViewModel))) as PurchaseOrderItemDetailViewModel;

            _adapter = new PurchaseOrderItemDetailAdapter(Context.ApplicationContext, _viewModel);
            _adapter.OnDeleteClick += Adapter_OnDeleteClick;
            _adapter.OnUoMClick += Adapter_OnUomClick;
        }

        /// <summary>
        /// e is the row index reported by the adapter.
        /// </summary>
        private void Adapter_OnUomClick(object sender, int e)
        {
            // The item number filters the unit list to that item. It is null if the row entry is
            // null.
            var itemNo = _viewModel.SelectedPOItems[e]?.No;
            // The write-back is stored rather than run now, because the choice arrives later in
            // OnActivityResult. It captures index e and updates that row's unit number and
            // description, then redraws only that row.
            _onUnitOfMeasureSelected = (unitOfMeasure) =>
            {
                _viewModel.SelectedPOItems[e].UnitNo = unitOfMeasure.No;
                _viewModel.SelectedPOItems[e].UnitOfMeasureFullDescription = unitOfMeasure.FullDescription;

                _adapter.NotifyItemChanged(e);
            };

            StartItemListActivity((int)RequestCode.UomField, MaintenanceItemType.ItemUnitOfMeasure, 
                                  itemNo: itemNo);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_add_purchase_order_item_details, container, false));
        }
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Items are loaded only on first creation. When state is being restored, the view
            // model still holds the edited items, and reloading would overwrite them.
            if (savedInstanceState == null)
            {
                // With a missing or empty argument nothing is loaded, but the list is still
                // refreshed below.
                if (!string.IsNullOrEmpty(Arguments.GetString(PurchaseOrderItemDetailsActivity.IntentExtra.SelectedItems.ToString())))
                {
                    var selectedItems = JsonConvert.DeserializeObject<List<PurchaseOrderItemListModel>>(Arguments.GetString(PurchaseOrderItemDetailsActivity.IntentExtra.SelectedItems.ToString()));

                    await LoadAsync(async () =>
                    {
                        await _viewModel.InitializeDataAsync(selectedItems);
                    });
                }

                _adapter.NotifyDataSetChanged(); // Refresh
            }
        }

        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _doneButton = view.FindViewById<Button>(Resource.Id.addPOItemDetailsDoneButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.addPOItemDetailsCancelButton);
            _genericItemButton = view.FindViewById<Button>(Resource.Id.addPurchaseOrdersGenericItemButton);

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);

            _doneButton.Click += DoneButton_Click;
            _cancelButton.Click += CancelButton_Click;
            _genericItemButton.Click += GenericItemButtonClick;
        }
        
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Both conditions are required. A cancelled or unrelated result is ignored and leaves
            // the stored callback in place.
            if (resultCode == (int)global::Android.App.Result.Ok && requestCode == (int)RequestCode.UomField)
            {
                var selectedItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                _onUnitOfMeasureSelected?.Invoke(selectedItem);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(sender, e);
        }

        private void DoneButton_Click(object sender, EventArgs e)
        {
            // Validation runs over the whole fragment view. If any field is invalid, no event is
            // raised.
            if (!HasInvalidFields(View as ViewGroup))
            {
                OnDoneClick?.Invoke(sender, _viewModel.SelectedPOItems);
            }
        }

        private void GenericItemButtonClick(object sender, EventArgs e)
        {
            // The dialog's input length is capped by an integer resource. Its button labels and
            // prompt come from string resources.
            var inputAlertDialog = GenericInputAlertDialog.NewInstance(Resources.GetString(Resource.String.warningAddPurchaseOrderItemsGenericItem), Resources.GetString(Resource.String.alertDialogCancel), Resources.GetString(Resource.String.alertDialogEnter), Resources.GetInteger(Resource.Integer.addPurchaseOrderItemsGenericItemMaxCharLimit));
            inputAlertDialog.OnPositiveBtnClick += InputAlertDialog_OnPositiveBtnClick;

            inputAlertDialog.Show(FragmentManager, GetString(Resource.String.dialogInputItem));
        }

        private void InputAlertDialog_OnPositiveBtnClick(object sender, string e)
        {
            // The entered text becomes a new item in the view model, and the whole list is
            // redrawn.
            _viewModel.AddCustomItem(e);
            _adapter.NotifyDataSetChanged();
        }
        #endregion

        #region Adapter Event Handler
        private void Adapter_OnDeleteClick(object sender, int e)
        {
            // The list is redrawn only when DeleteItem reports that it removed something.
            if (_viewModel.DeleteItem(e))
            {
                _adapter.NotifyDataSetChanged();
            }
        }
        #endregion


        /// <summary>
        /// Returns the list the view model exposes, the same one OnDoneClick carries.
        /// </summary>
        public List<PurchaseOrderItemListModel> GetSelectedItems()
        {
            return _viewModel.SelectedPOItems;
        }
    }
}
