/*
 * Lists saved quantity-complete entries in an expandable list with sorting, pull-to-refresh,
 * select-all, per-entry delete and a review mode for choosing entries to submit. One list instance
 * is created in OnCreate and given to the adapter. Every change edits that list in place and then
 * calls NotifyDataSetChanged, whose OnDataSetChanged handler updates the review-button count and
 * the select-all box. SetIsEditing keeps editing mode in step across the buttons, the list view
 * and the adapter. The editing and expanded flags go into the saved-state bundle. Submit and
 * delete ask for confirmation, call the service, and change the local list only when the service
 * reports success. Tapping an entry raises OnQuantityCompleteEditClick for the hosting fragment.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.QuantityComplete
{
    public class ViewQuantityCompleteFragment : BaseFragment
    {
        #region Declarations

        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;
        private enum ArgumentKeys { IsEditing };
        private enum SavedInstanceState { IsEditing, IsExpanded };
        private ExpandableCustomOptionsListView _expandableListView;
        private ViewQuantityCompleteExpandableAdapter _expandableListAdapter;
        /// <summary>
        /// This instance is handed to the adapter in OnCreate and is never reassigned; reloads
        /// clear and refill it in place.
        /// </summary>
        private List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> _quantityComplete;
        private List<string> _quantityCompleteSortTypes;
        public event EventHandler<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> OnQuantityCompleteEditClick;
        /// <summary>
        /// Filled through the ServiceDependency attribute; this class never assigns it.
        /// </summary>
        [ServiceDependency]
        private IQuantityCompleteService _quantityCompleteService;

        #endregion

        #region Create

        /// <summary>
        /// The editing flag is read only on the first view creation; after re-creation the
        /// saved-state bundle wins.
        /// </summary>
        public static ViewQuantityCompleteFragment NewInstance( bool isEditing = false )
        {
            // Retained, so OnCreate runs once and the entry list and adapter survive configuration
            // changes.
            var fragment = new ViewQuantityCompleteFragment { RetainInstance = true };
            var args = new Bundle();
            args.PutBoolean( ArgumentKeys.IsEditing.ToString(), isEditing );

            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );

            _quantityComplete = new List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete>();
            // Spinner positions match this array: index 0 sorts by job and index 1 by date, as the
            // sort handler expects.
            _quantityCompleteSortTypes = Resources.GetStringArray( Resource.Array.quantity_complete_sort_type_options_list )?.ToList();
            // Built with the application context rather than the activity.
            _expandableListAdapter = new ViewQuantityCompleteExpandableAdapter( Context.ApplicationContext, _quantityComplete );
            _expandableListAdapter.OnItemClicked += ExpandableListAdapter_OnItemClicked;
            _expandableListAdapter.OnItemDeleted += ExpandableListAdapter_OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += ExpandableListAdapter_OnDataSetChanged;
        }

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            base.OnCreateView( inflater, container, savedInstanceState );
            // The inflated layout is wrapped by CreateViewSwitcher from the base fragment, and
            // that wrapper is returned as the view.
            return CreateViewSwitcher( inflater.Inflate( Resource.Layout.view_quantity_complete_fragment, container, false ) );
        }

        public override async void OnViewCreated( View view, Bundle savedInstanceState )
        {
            base.OnViewCreated( view, savedInstanceState );
            InitViews( view );

            // On first creation the data is loaded; after re-creation the retained list is kept,
            // the two view flags are restored from the bundle, and an empty list is loaded.
            if ( savedInstanceState == null )
            {
                // Order matters: the reload selects entries to match the adapter's current editing
                // flag (false at first), then SetIsEditing(true) sees the flag change and selects
                // every loaded entry.
                await LoadAsync( async () =>
                 {
                     await ReloadQuantityCompleteAsync();
                     SetIsExpanded( true );
                     SetIsEditing( Arguments.GetBoolean( ArgumentKeys.IsEditing.ToString(), false ) );
                 } );
            }
            else
            {
                // Editing is restored before the expanded state, mirroring the order written in
                // OnSaveInstanceState.
                SetIsEditing( savedInstanceState.GetBoolean( SavedInstanceState.IsEditing.ToString() ) );
                SetIsExpanded( savedInstanceState.GetBoolean( SavedInstanceState.IsExpanded.ToString() ) );

                if ( _quantityComplete.Count == 0 )
                {
                    await LoadAsync( async () => await ReloadQuantityCompleteAsync() );
                }
            }
        }

        public override void OnSaveInstanceState( Bundle outState )
        {
            base.OnSaveInstanceState( outState );
            // Both flags are read from the list view, which SetIsEditing and SetIsExpanded keep
            // equal to the adapter's flags.
            outState.PutBoolean( SavedInstanceState.IsEditing.ToString(), _expandableListView.IsEditing );
            outState.PutBoolean( SavedInstanceState.IsExpanded.ToString(), _expandableListView.IsExpanded );
        }

        #endregion
        #region Methods

        private void InitViews( View view )
        {
            _expandableListView = view.FindViewById<ExpandableCustomOptionsListView>( Resource.Id.expandableListView );

            _submitButton = view.FindViewById<Button>( Resource.Id.submitButton );
            _cancelButton = view.FindViewById<Button>( Resource.Id.cancelButton );
            _reviewButton = view.FindViewById<Button>( Resource.Id.reviewButton );

            // Review enters editing mode, which hides this button, shows Cancel and Submit, and
            // selects all entries.
            _reviewButton.Click += ( object sender, EventArgs args ) =>
            {
                SetIsEditing( true );
            };

            _cancelButton.Click += ( object sender, EventArgs args ) =>
            {
                // Leaving editing mode clears every entry's selection through SetIsEditing.
                SetIsEditing( false );
            };

            _submitButton.Click += SubmitButton_Click;

            // The empty view shows a no-data message whenever the adapter has no entries.
            var noDataTextView = _expandableListView.SetEmptyView<TextView>( Resource.Layout.empty_view );

            noDataTextView.Text = GetString( Resource.String.viewQuantityCompleteNoDataMessage );
            _expandableListView.SetAdapter( _expandableListAdapter );

            // The adapter also handles child clicks; it raises OnItemClicked and OnItemDeleted,
            // handled below.
            _expandableListView.SetOnChildClickListener( _expandableListAdapter );
            // Spinner positions follow this array's order, which the sort handler's switch depends
            // on.
            _expandableListView.SetSpinnerSortTypes( _quantityCompleteSortTypes );
            _expandableListView.OnRefresh += ExpandableListView_Refresh;
            _expandableListView.OnSelectAll_CheckedChange += ExpandableListView_SelectAll_CheckedChange;
            _expandableListView.OnSortTypeSpinner_ItemSelected += ExpandableListView_SortTypeSpinner_ItemSelected;
        }

        private void SubmitButton_Click( object sender, EventArgs e )
        {
            // The selection is copied into its own list, so removing these entries from the main
            // list later does not disturb the loop over them.
            var selectedQuantityComplete = _quantityComplete.Where( x => x.IsSelected ).ToList();

            if ( selectedQuantityComplete.Any() )
            {
                var dialog = GenericDialogFragment.NewInstance(
                 Resources.GetString( Resource.String.quantityCompleteDialogTitle ),
                 Resources.GetString( Resource.String.quantityCompleteSubmitAlert ),
                 Resources.GetString( Resource.String.quantityCompleteSubmitTitle ),
                 Resources.GetString( Resource.String.cancel_btn ) );

                // The copy taken when Submit was pressed is what gets submitted; selection changes
                // made while the dialog is open are not included.
                dialog.OnPositiveButtonClick += async ( s, args ) =>
                {
                    await LoadAsync( async () =>
                    {
                        bool success = await _quantityCompleteService.SubmitQuantityCompleteAsync( selectedQuantityComplete );
                        if ( success )
                        {
                            // Entries leave the list only after the service reports success; on
                            // failure the list and the selection stay unchanged.
                            selectedQuantityComplete.ForEach( x => _quantityComplete.Remove( x ) );
                            _expandableListAdapter.NotifyDataSetChanged();
                            Toast.MakeText( global::Android.App.Application.Context, Resource.String.sumbitMessage, ToastLength.Long ).Show();
                        }
                        else
                        {
                            Toast.MakeText( global::Android.App.Application.Context, Resource.String.sumbitMessageError, ToastLength.Long ).Show();
                        }
                    } );
                };

                // The dialog is shown with the parent FragmentManager; nothing is sent until its
                // positive button is pressed.
                dialog.Show( FragmentManager, GetString( Resource.String.modal_fragment ) );
            }
            else
            {
                // With nothing selected no dialog opens; only a toast is shown.
                Toast.MakeText( global::Android.App.Application.Context, Resource.String.quantityCompleteNoChecked, ToastLength.Long ).Show();
            }
        }

        private void ExpandableListAdapter_OnDataSetChanged( object sender, EventArgs e )
        {
            // Outside editing mode the list view's expanded flag is copied back onto the adapter,
            // so both agree after each data change.
            if ( !_expandableListView.IsEditing )
            {
                SetIsExpanded( _expandableListView.IsExpanded );
            }

            UpdateSavedQuantityCompleteCount();
            // All() on an empty list is true, so once every entry is removed the select-all box
            // shows checked.
            _expandableListView.UpdateAllSelected( _quantityComplete.All( x => x.IsSelected ) );
        }

        private void ExpandableListAdapter_OnItemDeleted( object sender, CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete e )
        {
            // Deleting one entry also asks for confirmation first; the dialog's title comes from
            // the deleteShipmentTitle resource.
            var dialog = GenericDialogFragment.NewInstance(
                       Resources.GetString( Resource.String.deleteShipmentTitle ),
                       Resources.GetString( Resource.String.deleteQuantityCompleteAlert ),
                       Resources.GetString( Resource.String.deleteQuantityCompleteTitle ),
                       Resources.GetString( Resource.String.cancel_btn ) );

            dialog.OnPositiveButtonClick += async ( s, args ) =>
            {
                await LoadAsync( async () =>
                {
                    bool success = await _quantityCompleteService.DeleteQuantityCompleteAsync( e );
                    if ( success )
                    {
                        // The entry is removed locally only after the service confirms the delete.
                        _quantityComplete.Remove( e );
                        _expandableListAdapter.NotifyDataSetChanged();
                        Toast.MakeText( global::Android.App.Application.Context, Resource.String.deleteQuantityCompleteMessage, ToastLength.Long ).Show();
                    }
                    else
                    {
                        Toast.MakeText( global::Android.App.Application.Context, Resource.String.deleteQuantityCompleteMessageError, ToastLength.Long ).Show();
                    }
                } );
            };

            dialog.Show( FragmentManager, GetString( Resource.String.dialog_fragment ) );
        }

        private void ExpandableListAdapter_OnItemClicked( object sender, CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete e )
        {
            // Forwards the adapter as the sender; the host uses the entry argument to open it on
            // the add tab.
            OnQuantityCompleteEditClick?.Invoke( sender, e );
        }

        /// <summary>
        /// Button visibility and the list view flag are set on every call. Selection is reset only
        /// when the adapter's flag actually changes, so a repeated call with the same value keeps
        /// the user's picks. For example, true then true selects all once and keeps later unchecks.
        /// </summary>
        public void SetIsEditing( bool isEditing )
        {
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;

            _expandableListView.IsEditing = isEditing;

            if ( _expandableListAdapter.IsEditing != isEditing )
            {
                _quantityComplete.ForEach( x => x.IsSelected = isEditing );
                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Sets the same expanded flag on both the list view and the adapter so they cannot
        /// disagree.
        /// </summary>
        private void SetIsExpanded( bool isExpanded )
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        private void UpdateSavedQuantityCompleteCount()
        {
            // Builds "<review text> <count>"; with three entries loaded, the button reads the
            // review string followed by 3.
            string review = _reviewButton.Context.Resources.GetString( Resource.String.reveiw );
            string entryCount = _quantityComplete.Count.ToString();
            _reviewButton.Text = $"{ review } { entryCount }";
        }

        /// <summary>
        /// Pull-to-refresh reloads without the LoadAsync wrapper and ends the refresh spinner once
        /// the reload finishes.
        /// </summary>
        private async void ExpandableListView_Refresh( object sender, EventArgs e )
        {
            await ReloadQuantityCompleteAsync();
            _expandableListView.StopRefreshing();
        }

        private void ExpandableListView_SelectAll_CheckedChange( object sender, CompoundButton.CheckedChangeEventArgs e )
        {
            // Select-all sets every entry to the checkbox state, then the data-change handler
            // updates the count and checkbox.
            _quantityComplete.ForEach( x => x.IsSelected = e.IsChecked );
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void ExpandableListView_SortTypeSpinner_ItemSelected( object sender, AdapterView.ItemSelectedEventArgs e )
        {
            // Position 0 sorts by job and 1 by date; any other position keeps the current sort but
            // still refreshes the list.
            switch ( e.Position )
            {
                case 0:
                    _expandableListAdapter.SortBy = Enumerations.SortBy.Job;
                    break;
                case 1:
                    _expandableListAdapter.SortBy = Enumerations.SortBy.Date;
                    break;
            }
            _expandableListAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Public so the hosting fragment can reload the list after the add page saves.
        /// </summary>
        public async Task ReloadQuantityCompleteAsync()
        {
            // Entries are fetched on a worker thread; the list is cleared and refilled back on the
            // calling thread just before NotifyDataSetChanged runs below.
            var loadedQuantityComplete = await Task.Run( async () => await _quantityCompleteService.GetQuantityCompleteAsync() );
            _quantityComplete.Clear();
            _quantityComplete.AddRange( loadedQuantityComplete );

            // Reloaded entries match the current mode: all selected while editing, none otherwise.
            _quantityComplete.ForEach( x => x.IsSelected = _expandableListAdapter.IsEditing );
            _expandableListAdapter.NotifyDataSetChanged();
        }
        #endregion
    }
}
