/*
 * Shows a sortable, expandable list of purchase order items held by a view model, with a review
 * mode in which items can be selected, submitted or deleted. OnCreate obtains the view model
 * through a factory carrying the injected service, builds the adapter and subscribes to its click,
 * delete and data-changed events. OnViewCreated binds the views in SetViews and loads data only on
 * a fresh start. Most actions change the view model and then call NotifyDataSetChanged on the
 * adapter. The adapter's IsEditing and IsExpanded flags are shared state that SetIsEditing and
 * SetIsExpanded keep in step with the visibility of the buttons and labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Widget;
using Android.Support.V7.Widget;

using CALBETOR.Mobile.FL.Android.Adapters.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Fragments.PurchaseOrders
{
    public class ViewPurchaseOrderFragment : BaseFragment
    {

        /// <summary>
        /// Read in OnCreate and passed to the view model factory.
        /// </summary>
        [ServiceDependency]
        IPurchaseOrderService _purchaseOrderService;

        Spinner _sortSpinner;

        TextView _expandTextView, _collapseTextView, _selectTextView;
        Button _reviewButton, _submitButton, _cancelButton;

        ExpandableProgressableListView _expandableListView;

        /// <summary>
        /// Labels for the sort spinner; their order has to match the positions 0 to 3 handled in
        /// SortSpinner_ItemSelected.
        /// </summary>
        List<string> _poSortTypes;

        ViewPurchaseOrderExpandableAdapter _expandableAdapter;
        ViewPurchaseOrderViewModel _viewModel;

        /// <summary>
        /// Enum names become bundle keys through ToString, so the key stored is "IsEditing".
        /// </summary>
        enum ArgumentKeys
        {
            IsEditing
        }

        enum SavedInstanceState
        {
            IsEditing,
            IsExpanded
        }

        public event EventHandler<PurchaseOrderHeader> OnPOEditClick;

        /// <summary>
        /// The editing flag goes into the arguments bundle; RetainInstance keeps the fragment, its
        /// adapter and its view model reference across configuration changes.
        /// </summary>
        public static ViewPurchaseOrderFragment NewInstance(bool isEditing = false)
        {
            var fragment = new ViewPurchaseOrderFragment { RetainInstance = true };
            var args = new global::Android.OS.Bundle();
            fragment.Arguments = args;
            args.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);
            return fragment;
        }

        public override async void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _poSortTypes = Resources.GetStringArray(Resource.Array.po_sort)?.ToList();

            // The provider is scoped to this fragment, so a later call for the same owner returns
            // the existing view model rather than building a new one with the factory.
            _viewModel = global::Android.Arch.Lifecycle.ViewModelProviders.Of(this, new ViewPurchaseOrderViewModelFactory(_purchaseOrderService)).Get(Java.Lang.Class.FromType(typeof(ViewPurchaseOrderViewModel))) as ViewPurchaseOrderViewModel;
            // The adapter gets the application context, not the activity, and reads its data from
            // the same view model.
            _expandableAdapter = new ViewPurchaseOrderExpandableAdapter(Context.ApplicationContext, _viewModel);
            _expandableAdapter.OnPOItemClick += ExpandableAdapter_OnPOItemClick;
            _expandableAdapter.OnPOItemDelete += ExpandableAdapter_OnPOItemDelete;
            _expandableAdapter.OnDataSetChanged += ExpandableAdapter_OnDataSetChanged;
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.layout_fragment_view_purchase_order, container, false));
        }

        public override async void OnViewCreated(global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // A null bundle means a fresh start; after a rotation the bundle is non-null and no
            // reload happens, so the list relies on the retained view model data.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await RefreshPOItemsListAsync();
                });
            }
        }

        /// <summary>
        /// Public so other code can trigger a reload; notifying after the await redraws the list
        /// with the refreshed items.
        /// </summary>
        public async Task RefreshPOItemsListAsync()
        {
            await _viewModel.RefreshPOItemsListAsync();
            _expandableAdapter.NotifyDataSetChanged();
        }

        void SetViews(global::Android.Views.View view)
        {
            _sortSpinner = view.FindViewById<Spinner>(Resource.Id.sortSpinner);
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expandableListView);
            
            _reviewButton = view.FindViewById<Button>(Resource.Id.reviewButton);
            _submitButton = view.FindViewById<Button>(Resource.Id.submitButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);

            _expandTextView = view.FindViewById<TextView>(Resource.Id.expandTextView);
            _collapseTextView = view.FindViewById<TextView>(Resource.Id.collapseTextView);
            _selectTextView = view.FindViewById<TextView>(Resource.Id.selectTextView);

            // Review enters edit mode and Cancel leaves it; both go through SetIsEditing so
            // buttons and adapter stay consistent.
            _reviewButton.Click += (sender, args) => { SetIsEditing(true); };
            _cancelButton.Click += (sender, args) => { SetIsEditing(false); };

            _expandTextView.Click += (sender, args) => { SetIsExpanded(true); };
            _collapseTextView.Click += (sender, args) => { SetIsExpanded(false); };

            _submitButton.Click += SubmitButton_Click;

            _selectTextView.Click += SelectTextView_Click;

            // Sort
            var sortSpinnerAdapter = new ArrayAdapter<string>(Context,
            global::Android.Resource.Layout.SimpleSpinnerItem, _poSortTypes);
            sortSpinnerAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            // The handler is attached before the adapter is set, so the spinner's initial
            // selection also reaches SortSpinner_ItemSelected and applies a sort.
            _sortSpinner.ItemSelected += SortSpinner_ItemSelected;
            _sortSpinner.Adapter = sortSpinnerAdapter;

            // Expandable List View
            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.layout_no_items_found);
            emptyView.SetText(Resource.String.content_empty_po_items);

            // ExpandableListView Adapter
            _expandableListView.SetAdapter(_expandableAdapter);

            // ExpandableListView Adapter On Child Click Listener
            _expandableListView.SetOnChildClickListener(_expandableAdapter);

            // On Refresh, Refresh All Data
            _expandableListView.OnRefresh += async (sender, args) => {
                // The refresh indicator is stopped only after the reload finishes.
                await RefreshPOItemsListAsync();
                _expandableListView.StopRefreshing();
            };
        }

        void SubmitButton_Click(object sender, EventArgs e)
        {
            // Submission runs only from the dialog's positive button; cancelling changes nothing.
            var dialogFragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.title_create_rr), Resources.GetString(Resource.String.content_submit_po_items), Resources.GetString(Resource.String.label_button_submit), Resources.GetString(Resource.String.label_button_cancel));

            dialogFragment.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    // On success the list is redrawn and a success toast shown; on failure only an
                    // error toast is shown and the list is left as it was.
                    bool isSucceed = await _viewModel.SubmitPOHeaders();

                    if (isSucceed)
                    {
                        _expandableAdapter.NotifyDataSetChanged();
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, Resource.String.success_submit_po_items, global::Android.Widget.ToastLength.Long).Show();
                    }
                    else
                    {
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_submit_po_items, global::Android.Widget.ToastLength.Long).Show();
                    }
                });
            };
            // Shown under the dialog_generic tag.
            dialogFragment.Show(FragmentManager, GetString(Resource.String.dialog_generic));
        }

        void ExpandableAdapter_OnDataSetChanged(object sender, EventArgs e)
        {
            //Maintain state of expandylistview depending on isExpanded
            if (!_expandableAdapter.IsEditing)
            {
                SetIsExpanded(_expandableAdapter.IsExpanded);
            }

            // The count on the review button is refreshed on every data change, including in edit
            // mode, where expansion is not re-applied.
            UpdateSavedPOItemCount();
        }

        void ExpandableAdapter_OnPOItemDelete(object sender, PurchaseOrderHeader e)
        {
            // The header e is captured by the positive handler, so the confirmed delete acts on
            // the item that raised the event.
            var dialogFragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.label_header_delete_item), Resources.GetString(Resource.String.content_do_you_want_to_delete_item), Resources.GetString(Resource.String.label_button_delete), Resources.GetString(Resource.String.label_button_cancel));
            dialogFragment.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    var isSuceed = await _viewModel.DeletePOItem(e);
                    if (isSuceed)
                    {
                        _expandableAdapter.NotifyDataSetChanged();
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, Resource.String.success_delete_po_item, global::Android.Widget.ToastLength.Long).Show();
                    }
                    else {
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_delete_po_item, global::Android.Widget.ToastLength.Long).Show();
                    }
                });
            };
            // Shown under the dialog_simple tag, not the dialog_generic tag used for submission.
            dialogFragment.Show(FragmentManager, GetString(Resource.String.dialog_simple));
        }

        //Event from Expandable List View Adapter
        void ExpandableAdapter_OnPOItemClick(object sender, PurchaseOrderHeader e)
        {
            // Forwards the tapped header to OnPOEditClick with this fragment as sender.
            OnPOEditClick?.Invoke(this, e);
        }

        void SortSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Spinner position picks the sort key, e.g. position 2 sets SortBy.Job; any other
            // position leaves SortBy unchanged, but the list is still redrawn.
            switch (e.Position)
            {
                case 0: _viewModel.SortBy = SortBy.PONumber; break;
                case 1: _viewModel.SortBy = SortBy.Date; break;
                case 2: _viewModel.SortBy = SortBy.Job; break;
                case 3: _viewModel.SortBy = SortBy.Vendor; break;
            }
            _expandableAdapter.NotifyDataSetChanged();
        }

        void SelectTextView_Click(object sender, EventArgs e)
        {
            // The popup is anchored on the tapped view.
            var popup = new global::Android.Widget.PopupMenu(Context, (sender as global::Android.Views.View));
            popup.MenuInflater.Inflate(Resource.Menu.selectable_menu, popup.Menu);
            popup.MenuItemClick += (s, args) => {
                switch (args.Item.ItemId)
                {
                    case Resource.Id.selectAll:
                        // Selection changes are made on the view model items, and the adapter is
                        // notified once after the switch.
                        _viewModel.POItemList.ForEach(x => { x.IsSelected = true; });
                        break;
                    case Resource.Id.selectNone:
                        _viewModel.POItemList.ForEach(x => { x.IsSelected = false; });
                        break;
                }
                _expandableAdapter.NotifyDataSetChanged();
            };
            popup.Show();
        }

        public void SetIsEditing(bool isEditing)
        {
            //We need to let the user know that, he is in edit state, therefore review button is hidden, until edit is canceled or changes are submitted.
            _selectTextView.Visibility = isEditing ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            // Review is hidden while Select, Cancel and Submit show, and the reverse outside edit
            // mode.
            _reviewButton.Visibility = isEditing ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            _submitButton.Visibility = isEditing ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;

            // Selections are reset only on an actual mode change, so calling SetIsEditing(true)
            // while already editing keeps the user's current selections.
            if (_expandableAdapter.IsEditing != isEditing)
            {
                //We need to make all selected when going into edit mode. Incase user selected all, and deleted in non edit mode
                _viewModel.POItemList.ForEach(x => { x.IsSelected = isEditing; });

                // The flag is set after the selections and before the notify, so the redraw sees
                // both.
                _expandableAdapter.IsEditing = isEditing;
                _expandableAdapter.NotifyDataSetChanged();
            }
        }

        void SetIsExpanded(bool isExpanded)
        {
            // Expand and Collapse are shown one at a time, the one offering the opposite of the
            // current state.
            _expandTextView.Visibility = isExpanded ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
            _collapseTextView.Visibility = isExpanded ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;

            // Stored on the adapter so ExpandableAdapter_OnDataSetChanged can re-apply it after
            // later data changes.
            _expandableAdapter.IsExpanded = isExpanded;
            if (isExpanded)
            {
                _expandableListView.ExpandAllGroups();
            }
            else
            {
                _expandableListView.CollapseAllGroups();
            }

            // Every toggle returns the list to its top.
            _expandableListView.ScrollToTop();
        }

        void UpdateSavedPOItemCount()
        {
            // The label uses the review button's own context, not the fragment's.
            var reviewText = _reviewButton.Context.GetString(Resource.String.label_button_review);
            var countText = _viewModel.GetPOItemCount.ToString();
            // The label followed by a space and the count; with a count of 3 the text ends in "
            // 3".
            _reviewButton.Text = $"{reviewText} {countText}";
        }

    }
}
