/*
 * Hosts an add-weather tab and a view-weather tab in a ViewPager with a TabLayout, and connects
 * the two child fragments. The menu action passed to NewInstance picks the opening tab and whether
 * the view tab starts in review mode. The children, the pager adapter and the event wiring are set
 * up once in OnCreate, and the pager is attached each time a view is created. Saving on the add
 * tab reloads the view tab. Review-and-submit opens the view tab in editing mode, and clicking a
 * record opens the add tab with that record loaded.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using static Android.Support.V4.View.ViewPager;

namespace CALBETOR.Mobile.FL.Android.Fragments.Weather
{
    public class WeatherFragment : global::Android.Support.V4.App.Fragment
    {
        #region Enums

        /// <summary>
        /// The key is the member name from ToString.
        /// </summary>
        private enum ArgumentKeys
        {
            MenuAction
        }

        #endregion

        #region Control Variables

        private global::Android.Support.V4.View.ViewPager _viewPager;
        private TabLayout _tabLayout;

        #endregion

        #region Fields

        private MenuAction _menuAction;

        private ViewPagerAdapter _viewPagerAdapter;
        private AddWeatherFragment _addWeatherFragment;
        private ViewWeatherFragment _viewWeatherFragment;

        #endregion

        #region Instance

        /// <summary>
        /// The action is stored as its name and parsed back in OnCreate.
        /// </summary>
        public static WeatherFragment NewInstance(MenuAction menuAction)
        {
            var fragment = new WeatherFragment { RetainInstance = true };

            var bundle = new Bundle();
            bundle.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());

            fragment.Arguments = bundle;

            return fragment;
        }

        #endregion

        #region Android Override Methods

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing or unknown name fails TryParse and falls back to Default. SetupViewPager
            // has no case for Default, so the pager stays on its first item.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction menuAction))
            {
                _menuAction = menuAction;
            }
            else
            {
                _menuAction = MenuAction.Default;
            }

            // Built here rather than in OnViewCreated, so the children and their handlers are made
            // once per retained instance and reused when the view is rebuilt.
            InitializeAdapter();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.WeatherFragment, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);
            SetupViewPager();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _viewPagerAdapter.Dispose();
                _addWeatherFragment.Dispose();
                _viewWeatherFragment.Dispose();

                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }

        #endregion

        #region Private Methods

        private void InitializeAdapter()
        {
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);
            _addWeatherFragment = AddWeatherFragment.NewInstance();
            // Only the View action opens the view tab in review mode. Add and Default open it in
            // normal mode.
            _viewWeatherFragment = ViewWeatherFragment.NewInstance(_menuAction == MenuAction.View);

            _addWeatherFragment.NotifySaveButtonClicked += async (sender, args) =>
            {
                await _viewWeatherFragment.LoadAsync(async () =>
                {
                    await _viewWeatherFragment.ReloadWeatherAsync();
                });
            };

            _addWeatherFragment.OnReviewAndSubmitClick += (sender, args) =>
            {
                // The tab switch comes first, then editing mode, which selects every record when
                // the view tab was not already editing.
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewWeatherFragment));
                _viewWeatherFragment.SetIsEditing(true);
            };

            _viewWeatherFragment.OnWeatherEditClick += async (sender, args) =>
            {
                // If GetItemPosition returns a negative number, ChangeTab does nothing and only
                // the record load runs.
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addWeatherFragment));

                await _addWeatherFragment.LoadAsync(async () =>
                {
                    await _addWeatherFragment.SetEditedWeatherAsync(args);
                });
            };

            // The order of these calls sets the tab order: add first, then view.
            _viewPagerAdapter.AddFragment(_addWeatherFragment, GetString(Resource.String.addWeather_header));
            _viewPagerAdapter.AddFragment(_viewWeatherFragment, GetString(Resource.String.viewWeather_header));
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<global::Android.Support.V4.View.ViewPager>(Resource.Id.viewPager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
        }

        private void SetupViewPager()
        {
            // The adapter is attached before any tab switch, so the pager has items to move to.
            _viewPager.Adapter = _viewPagerAdapter;

            switch (_menuAction)
            {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addWeatherFragment));
                    break;

                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewWeatherFragment));
                    break;
            }

            // The tabs are linked after the current item is chosen, so they open on the selected
            // page.
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        public void ChangeTab(int position)
        {
            // Negative positions are ignored, and the second argument makes the switch scroll
            // smoothly.
            if (position >= 0)
            {
                _viewPager.SetCurrentItem(position, true);
            }
        }

        #endregion
    }
}
