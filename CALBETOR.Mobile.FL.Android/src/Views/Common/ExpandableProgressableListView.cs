/*
 * Wraps an ExpandableListView in a swipe-to-refresh layout, with a progress bar overlay and a view
 * stub for an empty view, all inflated from one layout into this RelativeLayout. Construction
 * inflates the layout, applies XML styling attributes, then syncs the progress bar with the
 * loading flag. Saved state holds the base view state, the list's own state and the loading flag
 * in one Bundle; on restore the flag is applied again through RebuildProperties. Callers control
 * the view through the progress, refresh, expand/collapse and adapter methods, and subscribe to
 * OnRefresh to learn of a pull-to-refresh.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Android.Widget.RelativeLayout;
using static CALBETOR.Mobile.FL.Android.Resource.Layout;
using static CALBETOR.Mobile.FL.Android.Resource.Styleable;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{

    /// <summary>
    /// This is a view containing both an expandable list view and a progress bar
    /// </summary>
    public class ExpandableProgressableListView : RelativeLayout, IExpandableProgressableListView
    {

        #region Private Members

        /// <summary>
        /// Child views are found in InflateLayout; they stay null when the constructor gets a null
        /// context, because inflation is then skipped.
        /// </summary>
        private ExpandableListView _expandableListView;
        private global::Android.Support.V4.Widget.SwipeRefreshLayout _swipeRefreshLayout;
        private ProgressBarView _progressBarView;
        /// <summary>
        /// Inflated by SetEmptyView to supply the list's empty view. A ViewStub replaces itself in
        /// its parent when inflated, so it can be inflated only once.
        /// </summary>
        private ViewStub _viewStub;

        #endregion


        #region Members Variables

        /// <summary>
        /// True while the progress bar is showing; written only by ShowProgressBar and
        /// HideProgressBar and carried across orientation changes in the saved Bundle.
        /// </summary>
        private bool _isLoading;

        #endregion

        #region Properties

        /// <summary>
        /// Null when the inner list was never inflated.
        /// </summary>
        public IListAdapter Adapter { get => _expandableListView?.Adapter; }

        #endregion
        #region Events

        /// <summary>
        /// Raised when the user pulls to refresh; the sender passed on is the SwipeRefreshLayout,
        /// not this view.
        /// </summary>
        public event System.EventHandler OnRefresh;

        #endregion

        #region View and data methods

        /// <summary>
        /// A method used to set the view to display when the list is empty
        /// </summary>
        /// <returns>View to be displayed when the list is empty</returns>
        public T SetEmptyView<T>(int resourceID) where T : View
        {
            // The layout resource must be set before Inflate, because it decides which layout
            // replaces the stub.
            _viewStub.LayoutResource = resourceID;
            // If the inflated root is not a T, the cast yields null, so the list gets no empty
            // view and null is returned.
            T emptyView = _viewStub.Inflate() as T;
            _expandableListView.EmptyView = emptyView;
            return emptyView;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Passes null attributes, so StyleWithAttributes is skipped and the list keeps its theme
        /// defaults.
        /// </summary>
        public ExpandableProgressableListView(Context context)
          : this(context, null)
        {
        }

        public ExpandableProgressableListView(Context context, IAttributeSet attrs)
          : this(context, attrs, 0)
        {
        }

        public ExpandableProgressableListView(Context context, IAttributeSet attrs, int defStyle)
          : base(context, attrs, defStyle)
        {
            Initialize(context, attrs, defStyle);
        }


        #endregion

        #region Bundle State

        /// <summary>
        /// This enum is used to save and restore the state of the custom list view between orientation changes
        /// </summary>
        private enum BundleState
        {
            /// <summary>
            /// Each member's ToString() is used as a Bundle key, so renaming a member changes the
            /// key and state saved under the old name is no longer found.
            /// </summary>
            BaseClass,
            ExpandableListView,
            IsLoading
        }

        /// <summary>
        /// Called when the screen is rotated. Saves the state between rotations
        /// </summary>
        /// <returns><c>IParcelable</c>Is the parcelable containing the state</returns>
        protected override IParcelable OnSaveInstanceState()
        {
            Bundle bundle = new Bundle();
            // The base RelativeLayout state is nested under its own key so OnRestoreInstanceState
            // can hand it back to the base class unchanged.
            bundle.PutParcelable(BundleState.BaseClass.ToString(), base.OnSaveInstanceState());
            // The list's state is saved here by hand, because DispatchSaveInstanceState below
            // stops the framework from saving child views itself.
            bundle.PutParcelable(BundleState.ExpandableListView.ToString(), _expandableListView.OnSaveInstanceState());
            bundle.PutBoolean(BundleState.IsLoading.ToString(), _isLoading);
            return bundle;
        }

        /// <summary>
        /// Called when the screen is rotated. Restores the state between rotations
        /// </summary>
        /// <param name="state">Is the parcelable containing the state</param>
        protected override void OnRestoreInstanceState(IParcelable state)
        {
            // Any state that is not this class's Bundle goes straight to the base class.
            if (state is Bundle)
            {
                Bundle bundle = state as Bundle;
                IParcelable viewState = bundle.GetParcelable(BundleState.BaseClass.ToString()) as IParcelable;
                IParcelable listState = bundle.GetParcelable(BundleState.ExpandableListView.ToString()) as IParcelable;

                // A missing entry is skipped rather than passed on as null.
                if (viewState != null)
                {
                    base.OnRestoreInstanceState(viewState);
                }

                if (listState != null)
                {
                    _expandableListView.OnRestoreInstanceState(listState);
                }

                // The current flag is the default, so a Bundle without the key leaves the loading
                // state as it is.
                _isLoading = bundle.GetBoolean(BundleState.IsLoading.ToString(), _isLoading);

                // Without this step the restored flag would change while the progress bar and the
                // list's enabled state kept their old look.
                RebuildProperties();

                return;
            }

            // Stash the super's state if it is not our custom bundle
            base.OnRestoreInstanceState(state);
        }

        protected override void DispatchSaveInstanceState(SparseArray container)
        {
            // Freezes only this view and not its children, whose state is already inside this
            // view's Bundle. This way, two instances of this layout, whose children share IDs,
            // cannot overwrite each other's child state in the container.
            DispatchFreezeSelfOnly(container);
        }

        protected override void DispatchRestoreInstanceState(SparseArray container)
        {
            // Mirrors the save side: children are restored through this view's Bundle and not by
            // ID.
            DispatchThawSelfOnly(container);
        }

        #endregion

        #region Layout
        private void Initialize(Context context, IAttributeSet attrs, int defStyle)
        {
            // Inflation must come first, since styling and RebuildProperties work on the child
            // views; at construction _isLoading is false, so the progress bar ends up hidden and
            // the list enabled.
            InflateLayout(context);
            StyleWithAttributes(context, attrs);
            RebuildProperties();
        }

        private void InflateLayout(Context context)
        {
            if (context != null)
            {
                LayoutInflater inflater = LayoutInflater.FromContext(context);
                inflater.Inflate(Resource.Layout.view_expandable_progressable_list, this);

                _expandableListView = FindViewById<ExpandableListView>(Resource.Id.view_expandable_progressable_list_exl);
                _swipeRefreshLayout = FindViewById<global::Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.view_expandable_progressable_list_swipe_refresh_layout);

                _progressBarView = FindViewById<ProgressBarView>(Resource.Id.view_expandable_progressable_list_pb_view);
                _viewStub = FindViewById<ViewStub>(Resource.Id.view_expandable_progressable_list_viewstub);

                // Forwards the refresh gesture; the spinner keeps turning until StopRefreshing is
                // called.
                _swipeRefreshLayout.Refresh += (object sender, System.EventArgs args) => { OnRefresh?.Invoke(sender, args); };
            }

        }

        #endregion  

        #region Build Properties

        private void RebuildProperties()
        {
            RebuildIsLoading();

        }

        private void RebuildIsLoading()
        {
            // When the progress bar is missing, both methods do nothing and the flag is left
            // unchanged.
            if (_isLoading) ShowProgressBar();
            else HideProgressBar();
        }

        #endregion

        #region View Methods

        /// <summary>
        /// Stops the refreshing indicator
        /// </summary>
        public void StopRefreshing()
        {
            // Clears only the pull-to-refresh spinner; the progress bar is handled apart by
            // HideProgressBar.
            _swipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Expands all of the groups in the list
        /// </summary>
        public void ExpandAllGroups()
        {
            // Without an expandable adapter there are no groups, so nothing happens; this needs
            // the IExpandableListAdapter overload of SetAdapter.
            if (_expandableListView?.ExpandableListAdapter != null)
            {
                // The group count is read from the adapter on every pass; expansion is animated
                // because the second argument is true.
                for (var i = 0; i < _expandableListView.ExpandableListAdapter.GroupCount; i++)
                    _expandableListView.ExpandGroup(i, true);
            }
        }

        /// <summary>
        /// Collapses all of the groups in the list
        /// </summary>
        public void CollapseAllGroups()
        {
            if (_expandableListView?.ExpandableListAdapter != null)
            {
                for (var i = 0; i < _expandableListView.ExpandableListAdapter.GroupCount; i++)
                    _expandableListView.CollapseGroup(i);
            }

        }

        /// <summary>
        /// Scrolls the view to the top
        /// </summary>
        public void ScrollToTop()
        {
            if(_expandableListView != null)
            {
                // Smoothly scrolls to flat position 0, the first row.
                _expandableListView.SmoothScrollToPosition(0);
            }
        }

        #endregion

        #region Getters and Setters

        public void SetGroupDivider(Drawable groupDivider)
        {
            // A null drawable, which an unset XML attribute gives, is ignored so the list keeps
            // its theme default.
            if (groupDivider != null)
            {
                _expandableListView.Divider = groupDivider;
            }
        }

        public void SetChildDivider(Drawable childDivider)
        {
            if (childDivider != null)
            {
                _expandableListView.SetChildDivider(childDivider);
            }
        }

        public void SetGroupIndicator(Drawable groupIndicator)
        {
            if (groupIndicator != null)
            {
                _expandableListView.SetGroupIndicator(groupIndicator);
            }
        }

        public void SetDividerHeight(int dividerHeight)
        {
            // -1 is the default that StyleWithAttributes passes when the attribute is absent, so
            // it means keep the current height; a set 1dp on a 2x screen arrives as 2 and is
            // applied.
            if (dividerHeight != -1)
            {
                _expandableListView.DividerHeight = dividerHeight;
            }
        }

        public void SetIsSwipeRefreshEnabled(bool isSwipeRefreshEnabled)
        {
            // StyleWithAttributes defaults this to false, so pull-to-refresh stays disabled unless
            // the XML attribute turns it on.
            _swipeRefreshLayout.Enabled = isSwipeRefreshEnabled;
        }

        private void StyleWithAttributes(Context context, IAttributeSet attrs)
        {
            if (context != null && attrs != null)
            {
                // Each setter below skips a missing value, so only attributes set in XML change
                // the list.
                global::Android.Content.Res.TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandableProgressableListView);
                SetGroupDivider(a.GetDrawable(Resource.Styleable.ExpandableProgressableListView_groupDivider));
                SetChildDivider(a.GetDrawable(Resource.Styleable.ExpandableProgressableListView_childDivider));
                SetGroupIndicator(a.GetDrawable(Resource.Styleable.ExpandableProgressableListView_groupIndicator));
                SetDividerHeight(a.GetDimensionPixelSize(Resource.Styleable.ExpandableProgressableListView_dividerHeight, -1));
                SetIsSwipeRefreshEnabled(a.GetBoolean(Resource.Styleable.ExpandableProgressableListView_isSwipeRefreshEnabled, false));

            }
        }

        public void SetAdapter(IListAdapter adapter)
        {
            // Assigns the plain Adapter property; ExpandAllGroups and CollapseAllGroups only act
            // on an adapter set through the expandable overload below.
            _expandableListView.Adapter = adapter;
        }

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            _expandableListView.SetAdapter(adapter);
        }

        public void SetOnChildClickListener(ExpandableListView.IOnChildClickListener childClickListener)
        {
            _expandableListView.SetOnChildClickListener(childClickListener);
        }

        /// <summary>
        /// Shows the progress bar and disables the list. 
        /// </summary>
        public void ShowProgressBar()
        {
            if (_progressBarView != null)
            {
                _progressBarView.Visibility = ViewStates.Visible;
                // Disabling the list blocks interaction while loading; HideProgressBar enables it
                // again.
                _expandableListView.Enabled = false;
                _isLoading = true;
            }
        }

        /// <summary>
        /// Hides the progress bar and enables the list
        /// </summary>
        public void HideProgressBar()
        {
            if (_progressBarView != null)
            {
                _progressBarView.Visibility = ViewStates.Gone;
                _expandableListView.Enabled = true;
                _isLoading = false;
            }
        }

        #endregion
    }
}
