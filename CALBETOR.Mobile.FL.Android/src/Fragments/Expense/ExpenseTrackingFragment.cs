/*
 * Shows an add-expense page and a view-expenses page as tabs in a ViewPager, and keeps the two
 * pages in step with each other. The requested MenuAction is stored as a string in the arguments
 * bundle and parsed back in OnCreate. It sets the view page's flag and chooses which tab opens
 * first. OnCreate also builds the adapter and wires the pages' events: saving reloads the list,
 * review-and-submit jumps to the view tab in editing mode, and editing an entry jumps to the add
 * tab with that entry loaded. The pager and tabs are only found in OnViewCreated, and ChangeTab
 * uses the pager.
 */
using System;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ExpenseTrackingFragment : BaseFragment
    {
        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        private MenuAction _menuAction;
        private ViewPagerAdapter _viewPagerAdapter;
        private AddExpenseTrackingFragment _addExpenseTrackingFragment;
        private ViewExpenseTrackingFragment _viewExpenseTrackingFragment;

        /// <summary>
        /// The enum member's name is the bundle key, so NewInstance and OnCreate read and write the
        /// same string.
        /// </summary>
        private enum ArgumentKeys
        {
            MenuAction
        }

        public static ExpenseTrackingFragment NewInstance(MenuAction menuAction)
        {
            // A retained fragment keeps its instance across configuration changes, so the adapter
            // and pages built in OnCreate are not rebuilt on rotation.
            var fragment = new ExpenseTrackingFragment { RetainInstance = true };
            var args = new Bundle();
            args.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing or unrecognised name falls back to Default, which leaves the pager on the
            // page it starts on.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction result))
            {
                _menuAction = result;
            }
            else
            {
                _menuAction = MenuAction.Default;
            }
            // This runs after _menuAction is settled because the view page's constructor flag
            // depends on it.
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
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.FragmentExpenseTracking, container, false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _viewPagerAdapter.Dispose();
                _addExpenseTrackingFragment.Dispose();
                _viewExpenseTrackingFragment.Dispose();
                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }

        private void InitializeAdapter()
        {
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);
            _addExpenseTrackingFragment = AddExpenseTrackingFragment.NewInstance();
            // The flag is true only when the screen was opened with MenuAction.View.
            _viewExpenseTrackingFragment = ViewExpenseTrackingFragment.NewInstance(_menuAction == MenuAction.View ? true : false);

            //Add Tracking OnSave click
            _addExpenseTrackingFragment.OnSaveClick += async (sender, args) =>
            {
                // After a save on the add page, the expense list on the view page is reloaded
                // inside this fragment's LoadAsync wrapper.
                await LoadAsync(async () =>
                     await _viewExpenseTrackingFragment.ReloadExpenses()
                );

            };

            //Add Tracking OnReviewAndSubmitClick
            _addExpenseTrackingFragment.OnReviewAndSubmitClick += (sender, args) =>
            {
                // The tab switches first, and then the view page is put into editing mode.
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewExpenseTrackingFragment));
                _viewExpenseTrackingFragment.SetIsEditing(true);
            };

            //View Tracking OnExpenseEditClick
            _viewExpenseTrackingFragment.OnExpenseEditClick += async (sender, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addExpenseTrackingFragment));
                // The edited expense passed in args is loaded inside the add page's own LoadAsync
                // wrapper, after the tab has switched.
                await _addExpenseTrackingFragment.LoadAsync(async () =>
                    await _addExpenseTrackingFragment.SetEditedExpenseAsync(args)
                );
            };

            _viewPagerAdapter.AddFragment(_addExpenseTrackingFragment, "ADD");
            _viewPagerAdapter.AddFragment(_viewExpenseTrackingFragment, "VIEW");
        }


        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.viewPager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);
        }

         private void SetupViewPager()
         {
            // The adapter must be attached before the tab is changed and before the tabs are
            // linked to the pager.
            _viewPager.Adapter = _viewPagerAdapter;
            switch (_menuAction)
               {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addExpenseTrackingFragment));
                    break;
                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewExpenseTrackingFragment));
                    break;
                default:
                    break;
            }
            _tabLayout.SetupWithViewPager(_viewPager); // make sure to do this after you attach the adapter to the ViewPager
         }


        // change tab
        public void ChangeTab(int position)
        {
            // A negative position is ignored, so the current page stays selected; otherwise the
            // pager scrolls smoothly to the page.
            if (position >= 0)
            {
                _viewPager.SetCurrentItem(position, true);
            }
        }
    }
}
