/*
 * Hosts an add page and a view page for quantity-complete entries as two tabs in a swipeable
 * pager, and passes events between them. The menu action stored in the arguments bundle decides
 * which tab opens first and whether the view page starts in editing mode. The adapter and both
 * child pages are built in OnCreate, before any view exists. The pager and tab strip are bound in
 * OnViewCreated. After that, a save on the add page reloads the view page's list,
 * review-and-submit jumps to the view tab, and an entry's edit click jumps back to the add tab
 * with that entry loaded.
 */
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;

namespace CALBETOR.Mobile.FL.Android.Fragments.QuantityComplete
{
    public class QuantityCompleteFragment : BaseFragment
    {
        #region Declarations

        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        private MenuAction _menuAction;
        private enum ArgumentKeys { MenuAction };
        private ViewPagerAdapter _viewPagerAdapter;
        private AddQuantityCompleteFragment _addQuantityCompleteFragment;
        private ViewQuantityCompleteFragment _viewQuantityCompleteFragment;

        #endregion



        #region Create

        public static QuantityCompleteFragment NewInstance( MenuAction menuAction )
        {
            // RetainInstance keeps this instance across configuration changes, so OnCreate, and
            // with it InitializeAdapter, is not run again and the same child pages are reused.
            var fragment = new QuantityCompleteFragment { RetainInstance = true };
            var args = new Bundle();
            // The enum is stored by name, and OnCreate parses it back with Enum.TryParse.
            args.PutString( ArgumentKeys.MenuAction.ToString(), menuAction.ToString() );
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );
            // A missing or unparsable name fails TryParse and falls back to Default, which matches
            // neither case in SetupViewPager, so the pager stays on its first page.
            if ( Enum.TryParse( Arguments.GetString( ArgumentKeys.MenuAction.ToString() ), out MenuAction menuAction ) )
            {
                _menuAction = menuAction;
            }
            else
            {
                _menuAction = MenuAction.Default;
            }
            // The adapter and both children must exist before OnViewCreated, because
            // SetupViewPager attaches this adapter and looks up their positions.
            InitializeAdapter();
        }

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            return inflater.Inflate( Resource.Layout.quantity_complete_fragment, container, false );
        }

        public override void OnViewCreated( View view, Bundle savedInstanceState )
        {
            base.OnViewCreated( view, savedInstanceState );
            SetViews( view );
            SetupViewPager();
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );

            if ( disposing )
            {
                _viewPagerAdapter.Dispose();
                _addQuantityCompleteFragment.Dispose();
                _viewQuantityCompleteFragment.Dispose();
                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }

        #endregion



        #region Methods

        private void InitializeAdapter()
        {
            // Uses ChildFragmentManager so the two pages are nested inside this fragment rather
            // than added to the activity.
            _viewPagerAdapter = new ViewPagerAdapter( ChildFragmentManager );
            _addQuantityCompleteFragment = AddQuantityCompleteFragment.NewInstance();
            // The view page starts in editing mode only when this screen was opened with
            // MenuAction.View.
            _viewQuantityCompleteFragment = ViewQuantityCompleteFragment.NewInstance( _menuAction == MenuAction.View );

            // After the add page saves, the view page's list is fetched again inside its LoadAsync
            // wrapper, so the new entry appears there.
            _addQuantityCompleteFragment.NotifySaveButtonClicked += async ( object sender, EventArgs args ) =>
            {
                await _viewQuantityCompleteFragment.LoadAsync( async () =>
                {
                    await _viewQuantityCompleteFragment.ReloadQuantityCompleteAsync();
                } );
            };

            // Moves to the view tab and turns editing on, which shows Cancel and Submit and
            // selects every entry.
            _addQuantityCompleteFragment.OnReviewAndSubmitClick += ( object sender, EventArgs args ) =>
            {
                ChangeTab( _viewPagerAdapter.GetItemPosition( _viewQuantityCompleteFragment ) );
                _viewQuantityCompleteFragment.SetIsEditing( true );
            };

            // Tapping an entry on the view page moves to the add tab and loads that entry there
            // for editing.
            _viewQuantityCompleteFragment.OnQuantityCompleteEditClick += async ( object sender, CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete args ) =>
            {
                ChangeTab( _viewPagerAdapter.GetItemPosition( _addQuantityCompleteFragment ) );
                await _addQuantityCompleteFragment.LoadAsync( async () =>
                {
                    await _addQuantityCompleteFragment.SetEditedQuantityCompleteAsync( args );
                } );
            };

            // Order of AddFragment fixes the tab order: add first, view second; titles come from
            // string resources.
            _viewPagerAdapter.AddFragment( _addQuantityCompleteFragment, GetString( Resource.String.addButtonTitle ) );
            _viewPagerAdapter.AddFragment( _viewQuantityCompleteFragment, GetString( Resource.String.view_quantity_complete_tab ) );
        }

        private void SetViews( View view )
        {
            _viewPager = view.FindViewById<ViewPager>( Resource.Id.viewPager );
            _tabLayout = view.FindViewById<TabLayout>( Resource.Id.tabLayout );
        }

        private void SetupViewPager()
        {
            _viewPager.Adapter = _viewPagerAdapter;
            switch ( _menuAction )
            {
                case MenuAction.Add:
                    ChangeTab( _viewPagerAdapter.GetItemPosition( _addQuantityCompleteFragment ) );
                    break;
                case MenuAction.View:
                    ChangeTab( _viewPagerAdapter.GetItemPosition( _viewQuantityCompleteFragment ) );
                    break;
            }
            // Called after the current item is chosen; the tab strip takes its tabs from the
            // adapter now attached to the pager.
            _tabLayout.SetupWithViewPager( _viewPager );
        }

        /// <summary>
        /// A negative position is ignored, so a page the adapter does not report leaves the current
        /// tab as it is; otherwise the pager scrolls there with animation.
        /// </summary>
        public void ChangeTab( int position )
        {
            if ( position >= 0 )
            {
                _viewPager.SetCurrentItem( position, true );
            }
        }

        #endregion
    }
}
