/*
 * Hosts a two-tab pager for purchase orders, with an add/edit page and a view page, and picks the
 * starting tab from a menu action passed in the fragment arguments. NewInstance stores the action
 * as its enum name, OnCreate parses it back and builds the adapter and both child pages, and
 * OnViewCreated binds the pager and tab strip once the layout exists. The child pages reach each
 * other only through handlers wired here: review-and-submit jumps to the view page in edit mode,
 * save reloads the view page's item list, and editing a listed order jumps back to the add page
 * loaded with that order.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;

namespace CALBETOR.Mobile.FL.Android.Fragments.PurchaseOrders
{
    public class PurchaseOrderFragment : BaseFragment
    {
        #region Enumeration
        /// <summary>
        /// Enum member names serve as Bundle keys, so the writer in NewInstance and the reader in
        /// OnCreate always use the same string.
        /// </summary>
        private enum ArgumentKeys
        {
            MenuAction
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set once in OnCreate; it falls back to MenuAction.Default when the argument cannot be
        /// parsed.
        /// </summary>
        private MenuAction _menuAction;
        private ViewPagerAdapter _viewPagerAdapter;
        private AddPurchaseOrderFragment _addPurchaseOrderFragment;
        private ViewPurchaseOrderFragment _viewPurchaseOrderFragment;
        #endregion

        #region Controls
        private global::Android.Support.V4.View.ViewPager _viewPager;
        private TabLayout _tabLayout;
        #endregion

        #region Constructors

        /// <summary>
        /// RetainInstance keeps this fragment object across configuration changes, so the adapter
        /// and child pages built in OnCreate are kept with it.
        /// </summary>
        public static PurchaseOrderFragment NewInstance(MenuAction menuAction)
        {
            var fragment = new PurchaseOrderFragment { RetainInstance = true };

            var args = new Bundle();
            args.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());
            fragment.Arguments = args;

            return fragment;
        }

        #endregion

        #region Override Methods
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // TryParse fails on a missing, null or unknown name, and any failure selects Default.
            // For example, "View" parses to MenuAction.View, which then opens the view tab.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction result))
                _menuAction = result;
            else
                _menuAction = MenuAction.Default;

            // The adapter is built here, before any view exists, because OnViewCreated attaches it
            // to the pager.
            InitializeAdapter();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_purchase_order, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            SetUpViewPager();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _viewPagerAdapter.Dispose();
                _addPurchaseOrderFragment.Dispose();
                _viewPurchaseOrderFragment.Dispose();
                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }

        #endregion

        #region Private Methods
        private void InitializeAdapter()
        {
            // ChildFragmentManager nests the two pages under this fragment instead of the
            // activity.
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);
            _addPurchaseOrderFragment = AddPurchaseOrderFragment.NewInstance();
            // The view page gets true only when this screen was opened with the View action.
            _viewPurchaseOrderFragment = ViewPurchaseOrderFragment.NewInstance(_menuAction == MenuAction.View);

            // Review-and-submit moves to the view page first and then switches it into editing
            // mode.
            _addPurchaseOrderFragment.OnReviewAndSubmitClick += (o, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewPurchaseOrderFragment));
                _viewPurchaseOrderFragment.SetIsEditing(true);
            };

            // After a save, the view page's item list is reloaded inside the shared LoadAsync
            // wrapper.
            _addPurchaseOrderFragment.OnSaveClick += async (o, args) =>
            {
                await _viewPurchaseOrderFragment.LoadAsync(async () =>
                {
                    await _viewPurchaseOrderFragment.RefreshPOItemsListAsync();
                });
            };

            // args carries the order to edit. The tab switches first, then the add page is filled
            // with that order.
            _viewPurchaseOrderFragment.OnPOEditClick += async (sender, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addPurchaseOrderFragment));
                await _addPurchaseOrderFragment.LoadAsync(async () =>
                {
                    await _addPurchaseOrderFragment.SetEditPurchaseOrder(args);
                });
            };

            // Pages are added in this order, add first and view second, with their tab titles
            // taken from string resources.
            _viewPagerAdapter.AddFragment(_addPurchaseOrderFragment, GetString(Resource.String.screenTitleAddOnSite));
            _viewPagerAdapter.AddFragment(_viewPurchaseOrderFragment, GetString(Resource.String.buttonImport));
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<global::Android.Support.V4.View.ViewPager>(Resource.Id.viewPager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
        }

        private void SetUpViewPager()
        {
            _viewPager.Adapter = _viewPagerAdapter;

            // Default, or any other value, matches no case and leaves the pager on its initial
            // item.
            switch (_menuAction)
            {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addPurchaseOrderFragment));
                    break;
                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewPurchaseOrderFragment));
                    break;
            }

            // The tabs are linked after the starting item is chosen, so the tab strip reflects
            // that page.
            _tabLayout.SetupWithViewPager(_viewPager);

        }

        /// <summary>
        /// Only non-negative positions move the pager. Any negative position from the adapter is
        /// ignored, and the change is animated.
        /// </summary>
        private void ChangeTab(int position)
        {
            if (position >= 0)
            {
                _viewPager.SetCurrentItem(position, true);
            }
        }
        #endregion
    }
}
