using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Android.Widget.RelativeLayout;
using static CALBETOR.Mobile.FL.Android.Resource;
using static CALBETOR.Mobile.FL.Android.Resource.Layout;
using static CALBETOR.Mobile.FL.Android.Resource.Styleable;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{

    /// <summary>
    /// This is a view containing a progress bar and an expandable list view which contains a list of child lists
    /// The child lists may contain custom options that control how the child list is sorted
    /// </summary>
    public class ExpandableCustomOptionsListView : RelativeLayout
    {

        #region Members Variables

        /// <summary>
        /// The child views are looked up only when the context is non-null, so every member that
        /// touches them assumes the view was built from a real context.
        /// </summary>
        private ExpandableProgressableListView _expandableListView;
        private CheckBox _selectAll;
        private Spinner _sortTypeSpinner;
        private TextView _sortByTextview;
        private TextView _expandTextView;
        private TextView _collapseTextView;
        #endregion

        #region Properties

        private bool _isEditing;

        /// <summary>
        /// Set whether the the control is in editing mode
        /// If in edit mode, sets the visibility of the custom switch buttons to visible
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                _isEditing = value;
                // Entering edit mode shows select-all and checks it, and leaving edit mode hides
                // and unchecks it. Because the handler stays attached, both changes raise
                // OnSelectAll_CheckedChange.
                _selectAll.Visibility = (_isEditing == true) ? (ViewStates.Visible) : (ViewStates.Gone);
                _selectAll.Checked = _isEditing;
            }
        }

        private bool _isExpanded;

        /// <summary>
        /// Set whether the list is expanded or collapsed
        /// Updates the child lists according, and updates the expand/collapse label
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                // Only one of the two labels is visible at a time. Expand shows while collapsed
                // and Collapse shows while expanded, so each click flips to the other label.
                _expandTextView.Visibility = (_isExpanded == false) ? (ViewStates.Visible) : (ViewStates.Gone);
                _collapseTextView.Visibility = (_isExpanded == true) ? (ViewStates.Visible) : (ViewStates.Gone);
                // This only expands or collapses groups the current adapter already reports.
                // Groups added later keep their own state until IsExpanded is set again.
                if (_isExpanded) ExpandAllGroups(); else CollapseAllGroups();
                ScrollToTop();
            }
        }

        #endregion

        #region Events

        public event System.EventHandler OnRefresh;

        public event System.EventHandler<CompoundButton.CheckedChangeEventArgs> OnSelectAll_CheckedChange;

        public event System.EventHandler<AdapterView.ItemSelectedEventArgs> OnSortTypeSpinner_ItemSelected;

        #endregion

        #region Constructor

        public ExpandableCustomOptionsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public ExpandableCustomOptionsListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        private void Initialize(Context context, IAttributeSet attrs)
        {
            InflateLayout(context);
            // Inflation must come first, because StyleWithAttributes writes into the inner list
            // view that inflation finds.
            StyleWithAttributes(context, attrs);
        }

        #endregion

        #region Layout

        private void InflateLayout(Context context)
        {
            if (context != null)
            {
                LayoutInflater inflater = LayoutInflater.FromContext(context);
                inflater.Inflate(Resource.Layout.view_expandable_custom_options_list, this);

                _expandableListView = FindViewById<ExpandableProgressableListView>(Resource.Id.view_expandable_custom_option_list_exlProgressable);

                _selectAll = FindViewById<CheckBox>(Resource.Id.listitem_expandable_custom_option_cb_select_all);
                _expandTextView = FindViewById<TextView>(Resource.Id.listitem_expandable_custom_option_tv_expand);
                _collapseTextView = FindViewById<TextView>(Resource.Id.listitem_expandable_custom_option_tv_collapse);
                _sortByTextview = FindViewById<TextView>(Resource.Id.listitem_expandable_custom_option_tv_sort_type_spinner);
                _sortTypeSpinner = FindViewById<Spinner>(Resource.Id.listitem_expandable_custom_option_spinner_sort_type);

                // Every option starts hidden. The sort label and spinner appear only after
                // SetSpinnerSortTypes, and select-all appears only through IsEditing.
                _selectAll.Visibility = ViewStates.Gone;
                _sortByTextview.Visibility = ViewStates.Gone;
                _sortTypeSpinner.Visibility = ViewStates.Gone;
                _expandTextView.Visibility = ViewStates.Gone;
                _collapseTextView.Visibility = ViewStates.Gone;

                _expandTextView.Click += (object sender, System.EventArgs args) => { IsExpanded = true; };
                _collapseTextView.Click += (object sender, System.EventArgs args) => { IsExpanded = false; };

                
                // The sender passed on is the inner spinner, not this view.
                _sortTypeSpinner.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs args) =>
                {
                    OnSortTypeSpinner_ItemSelected?.Invoke(sender, args);
                };  

                // Refresh is relayed from the inner list, so the sender is whatever that list
                // passes, not this view.
                _expandableListView.OnRefresh += (object sender, System.EventArgs args) => { OnRefresh?.Invoke(sender, args); };

                _selectAll.CheckedChange += SelectAll_CheckedChange;
            }
        }

        #endregion

        #region View Methods

        /// <summary>
        /// A method used to set the view to display when the list is empty
        /// </summary>
        /// <returns>View to be displayed when the list is empty</returns>
        public T SetEmptyView<T>(int resourceID) where T : View
        {
            return _expandableListView.SetEmptyView<T>(resourceID);
        }

        /// <summary>
        /// Stops the refreshing indicator
        /// </summary>
        public void StopRefreshing()
        {
            _expandableListView.StopRefreshing();
        }

        /// <summary>
        /// Expans all the groups within the list
        /// </summary>
        public void ExpandAllGroups()
        {
            _expandableListView.ExpandAllGroups();
        }

        /// <summary>
        /// Collapses all of the groups within the list
        /// </summary>
        public void CollapseAllGroups()
        {
            _expandableListView.CollapseAllGroups();
        }

        /// <summary>
        /// Scrolls the list to the top, if expanded
        /// </summary>
        public void ScrollToTop()
        {
            _expandableListView.ScrollToTop();
        }

        /// <summary>
        /// Sets the sorting option spinner types
        /// </summary>
        /// <param name="sortTypes"></param>
        public void SetSpinnerSortTypes(List<string> sortTypes)
        {
            // Each call replaces the spinner's adapter and makes the sort controls visible. An
            // empty list still shows them, with nothing to choose.
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, sortTypes);
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            _sortTypeSpinner.Adapter = adapter;
            _sortTypeSpinner.Visibility = ViewStates.Visible;
            _sortByTextview.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Clears the select all checkbox to stop it from triggering an event, updates
        /// its state by calling the IsSelected setter, then adds the select all event 
        /// back to it
        /// </summary>
        /// <param name="isSelected">Whether the select all button should be checked or not</param>
        public void UpdateAllSelected(bool isSelected)
        {
            // The handler is detached while Checked is set, so a change made from code does not
            // raise OnSelectAll_CheckedChange. Only user taps, and the IsEditing setter, do.
            _selectAll.CheckedChange -= SelectAll_CheckedChange;
            _selectAll.Checked = isSelected;
            _selectAll.CheckedChange += SelectAll_CheckedChange;
        }

        public void SetAdapter(IListAdapter adapter)
        {
            _expandableListView.SetAdapter(adapter);
        }

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            _expandableListView.SetAdapter(adapter);
        }

        public void SetOnChildClickListener(ExpandableListView.IOnChildClickListener childClickListener )
        {
            _expandableListView.SetOnChildClickListener(childClickListener);
        }

        /// <summary>
        /// Shows the progress bar and disables the list
        /// </summary>
        public void ShowProgressBar()
        {
            _expandableListView.ShowProgressBar();
        }

        /// <summary>
        /// Hides the progress bar and enables the list
        /// </summary>
        public void HideProgressBar()
        {
            _expandableListView.HideProgressBar();
        }

        #endregion

        private void StyleWithAttributes(Context context, IAttributeSet attrs)
        {
            if (context != null && attrs != null)
            {
                global::Android.Content.Res.TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandableCustomOptionsListView);
                // Attributes left unset come back as null or -1, and the inner setters ignore
                // those, so the layout's own defaults stay in place.
                _expandableListView.SetGroupDivider(a.GetDrawable(Resource.Styleable.ExpandableCustomOptionsListView_groupDivider));
                _expandableListView.SetChildDivider(a.GetDrawable(Resource.Styleable.ExpandableCustomOptionsListView_childDivider));
                _expandableListView.SetGroupIndicator(a.GetDrawable(Resource.Styleable.ExpandableCustomOptionsListView_groupIndicator));
                _expandableListView.SetDividerHeight(a.GetDimensionPixelSize(Resource.Styleable.ExpandableCustomOptionsListView_dividerHeight, -1));
                // Pull-to-refresh is off unless the attribute turns it on.
                _expandableListView.SetIsSwipeRefreshEnabled(a.GetBoolean(Resource.Styleable.ExpandableCustomOptionsListView_isSwipeRefreshEnabled, false));
            }
        }

        #region Events

        /// <summary>
        /// Sets the IsSelected for all children
        /// </summary>
        /// <param name="sender">Control which triggered the event</param>
        /// <param name="e">Checked state of the control</param>
        private void SelectAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OnSelectAll_CheckedChange?.Invoke(sender, e);
        }

        #endregion
    }
}
