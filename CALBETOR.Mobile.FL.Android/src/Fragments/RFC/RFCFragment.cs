/*
 * Hosts an add page and an RFC list page as two tabs of a pager, and wires them so that an action
 * on one page drives the other. OnCreate reads the requested menu action from the arguments, then
 * builds the adapter and both child pages before any view exists. OnViewCreated binds the pager
 * and picks the starting tab. Saving on the add page reloads the list page. Review-and-submit
 * switches to the list page in editing mode. Editing an item switches back and loads that item
 * into the add page.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Fragment = Android.Support.V4.App.Fragment;

namespace CALBETOR.Mobile.FL.Android.Fragments.RFC
{
    public class RFCFragment : BaseFragment
    {
        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        private enum ArgumentKeys
        {
             MenuAction
        }
        private MenuAction _menuAction;
        private ViewPagerAdapter _viewPagerAdapter;

        private AddRFCFragment _addRFCFragment;
        private ViewRFCFragment _viewRFCFragment;

        public static RFCFragment NewInstance(MenuAction menuAction)
        {
            var rFCFragment = new RFCFragment { RetainInstance = true };

            var args = new Bundle();
            // The action is stored by its enum name so that OnCreate can parse it back.
            args.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());
            rFCFragment.Arguments = args;

            return rFCFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing argument or an unrecognised name makes TryParse return false, so Default
            // is used.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction menuAction))
            {
                _menuAction = menuAction;
            }
            else
            {
                _menuAction = MenuAction.Default;
            }

            // The children are built here rather than with the view; with RetainInstance set,
            // OnCreate is not rerun on configuration changes, so the same child pages and their
            // event wiring survive view recreation.
            InitializeAdapter();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => inflater.Inflate(Resource.Layout.c_Fragment_RFC, container, false);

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
                _addRFCFragment.Dispose();
                _viewRFCFragment.Dispose();
                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }

        private void InitializeAdapter()
        {
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);

            _addRFCFragment = AddRFCFragment.NewInstance();
            // The list page starts in editing mode only when this screen was opened with
            // MenuAction.View.
            _viewRFCFragment = ViewRFCFragment.NewInstance(_menuAction == MenuAction.View);

            // A successful save does not switch tabs; it only refreshes the list page so the new
            // entry shows there.
            _addRFCFragment.NotifySaveButtonClicked += async (object sender, EventArgs args) =>
            {
                await _viewRFCFragment.LoadAsync(async () =>
                {
                    await _viewRFCFragment.ReloadRFCAsync();
                });
            };

            _addRFCFragment.OnReviewAndSubmitClick += (object sender, EventArgs args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewRFCFragment));
                // Switching tabs happens first, then editing mode turns on, which selects every
                // item when the mode actually changes.
                _viewRFCFragment.SetIsEditing(true);
            };

            _viewRFCFragment.OnRFCEditClick += async (object sender, Rfc args) =>
            {
                // The tab switches before the item is loaded, so the add page is visible while
                // LoadAsync runs.
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addRFCFragment));

                await _addRFCFragment.LoadAsync(async () =>
                {
                    await _addRFCFragment.SetEditedRFCAsync(args);
                });
            };

            // Adding order fixes the tab positions: the add page comes first and the RFC list
            // second.
            _viewPagerAdapter.AddFragment(_addRFCFragment, GetString(Resource.String.add));
            _viewPagerAdapter.AddFragment(_viewRFCFragment, GetString(Resource.String.rfc));
        }


        #region View Methods
        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.container);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);
        }

        private void SetupViewPager()
        {
            _viewPager.Adapter = _viewPagerAdapter;

            // Default and any other action leave the pager on its initial page.
            switch (_menuAction)
            {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addRFCFragment));
                    break;
                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewRFCFragment));
                    break;
            }

            // The tab strip is attached last, after the adapter and the starting page are set, and
            // the null check lets a layout without tabs still work.
            _tabLayout?.SetupWithViewPager(_viewPager);
        }

        public void ChangeTab(int position)
        {
            // A negative position is ignored and the current tab stays.
            if (position >= 0)
            {
                _viewPager.SetCurrentItem(position, true);
            }
        }
        #endregion
    }
}
