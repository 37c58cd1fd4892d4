/*
 * Hosts two time card child fragments in a tabbed pager and wires them to each other. OnCreate
 * reads the requested menu action from the arguments and builds the adapter with both child
 * fragments before any view exists. OnViewCreated then finds the pager and tab layout, attaches
 * the adapter, picks the starting tab from the action and links the tabs to the pager. Events from
 * each child move the pager to the other tab and hand it work: review opens the list in editing
 * mode, save reloads the list, and an edit click loads the chosen card into the add tab.
 */
using System;

using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.OS;
using Android.Views;

using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class SingleTimeCardFragment : BaseFragment
    {
        // Views
        private ViewPager _viewPager;
        private TabLayout _tabLayout;

        private MenuAction _menuAction;

        // Fields
        private ViewPagerAdapter _viewPagerAdapter;

        // Fragments
        private AddTimeCardFragment _addTimeCardFragment;
        private ViewTimeCardFragment _viewTimeCardFragment;

        // Keys for navigation
        private enum ArgumentKeys
        {
            MenuAction
        }

        /// <summary>
        /// The action is stored as its enum name string in the arguments bundle; RetainInstance
        /// keeps this instance and its child fragment fields across configuration changes.
        /// </summary>
        public static SingleTimeCardFragment NewInstance(MenuAction menuAction)
        {
            var fragment = new SingleTimeCardFragment { RetainInstance = true };

            var args = new Bundle();
            args.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing or unparsable name falls back to MenuAction.Default, which matches neither
            // case in SetupViewPager, so the pager stays on its first tab.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction parsedAction))
            {
                _menuAction = parsedAction;
            }
            else
            {
                _menuAction = MenuAction.Default;
            }

            // The adapter and both child fragments are created here, once per instance, while
            // OnViewCreated only attaches them to the newly found views.
            InitializeAdapter();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);
            SetupViewPager();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_single_timecard, container, false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _viewPagerAdapter.Dispose();
                _addTimeCardFragment.Dispose();
                _viewTimeCardFragment.Dispose();

                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }

        private void InitializeAdapter()
        {
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);
            _addTimeCardFragment = AddTimeCardFragment.NewInstance();
            // The list fragment starts in editing mode only when the action is View.
            _viewTimeCardFragment = ViewTimeCardFragment.NewInstance(_menuAction == MenuAction.View);

            // Navigate to View TimeCard tab when review and submit is clicked
            _addTimeCardFragment.OnReviewAndSubmitClick += (sender, args) =>
            {    
                // The tab is switched before editing is turned on; ChangeTab skips a negative
                // position, so the tab stays put if the adapter reports none.
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewTimeCardFragment));
                _viewTimeCardFragment.SetIsEditing(true);
            };

            // Refresh the time cards on the ViewTimeCardFragment when Save or Update Time Card is clicked
            _addTimeCardFragment.OnSaveClick += async (sender, args) =>
            {
                // Jump out the UI thread for heavier processes
                await _viewTimeCardFragment.LoadAsync(async() =>
                {
                    await _viewTimeCardFragment.ReloadTimeCardsAsync();
                });
            };

            // Navigate to Add and Edit Time Card tab when a time card is clicked from the list
            _viewTimeCardFragment.OnTimeCardEditClick += async (sender, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addTimeCardFragment));

                // Jump out the UI thread for heavier processes
                await _addTimeCardFragment.LoadAsync(async () =>
                {
                    await _addTimeCardFragment.SetEditedTimeCardAsync(args);
                });
            };

            // The order of these calls sets the tab order: the add tab comes first and the list
            // tab second.
            _viewPagerAdapter.AddFragment(_addTimeCardFragment, GetString(Resource.String.add_time_card_title));
            _viewPagerAdapter.AddFragment(_viewTimeCardFragment, GetString(Resource.String.view_time_cards_title));
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.time_card_view_pager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.time_card_tab_layout);
        }

        private void SetupViewPager()
        {
            _viewPager.Adapter = _viewPagerAdapter;

            switch (_menuAction)
            {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addTimeCardFragment));
                    break;
                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewTimeCardFragment));
                    break;
            }

            // Linking runs after the adapter is attached and the starting tab is chosen, so the
            // tabs are built from the adapter's titles.
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        /// <summary>
        /// Scrolls smoothly to the given page; negative positions are ignored.
        /// </summary>
        public void ChangeTab(int position)
        {
            if (position >= 0)
            {
                _viewPager.SetCurrentItem(position, true);
            }
        }
    }
}
