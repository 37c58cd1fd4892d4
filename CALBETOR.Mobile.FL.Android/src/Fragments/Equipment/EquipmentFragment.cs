/*
 * Hosts an add page and a view page for equipment as two tabs in a pager, and wires them so each
 * page can send the user to the other. The requested MenuAction travels as a string in the
 * fragment arguments and is parsed back in OnCreate. It then sets both the view page's starting
 * edit mode and the tab shown first. The adapter and both child fragments are built in OnCreate,
 * before any view exists, so SetupViewPager, run from OnViewCreated, only has to attach that
 * adapter and pick a tab.
 */
using System;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;

namespace CALBETOR.Mobile.FL.Android.Fragments.Equipment
{
    public class EquipmentFragment : BaseFragment
    {
        private ViewPager _viewPager;
        private global::Android.Support.Design.Widget.TabLayout _tabLayout;
        private MenuAction _menuAction;
        private ViewPagerAdapter _viewPagerAdapter;
        private AddEquipmentFragment _addEquipmentFragment;
        private ViewEquipmentFragment _viewEquipmentFragment;

        private enum ArgumentKeys
        {
            MenuAction
        }

        public static EquipmentFragment NewInstance(MenuAction menuAction)
        {
            // RetainInstance keeps this instance across configuration changes, so OnCreate and the
            // child wiring in InitializeAdapter run once per instance.
            EquipmentFragment fragment = new EquipmentFragment { RetainInstance = true };

            Bundle args = new Bundle();
            // Stored as the enum's name, which OnCreate turns back into a MenuAction with
            // Enum.TryParse.
            args.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing or unknown name falls back to Default, which matches neither case in
            // SetupViewPager, so the pager stays on its first page, the add page.
            _menuAction = Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction action) ? action : MenuAction.Default;
            InitializeAdapter();
        }
     
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_Equipment, container, false);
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
                _addEquipmentFragment.Dispose();
                _viewEquipmentFragment.Dispose();
                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }
     
        private void InitializeAdapter()
        {
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);
            _addEquipmentFragment = AddEquipmentFragment.NewInstance();
            // The view page starts in editing mode only when this fragment was opened with
            // MenuAction.View.
            _viewEquipmentFragment = ViewEquipmentFragment.NewInstance(isEditing: _menuAction == MenuAction.View);
            
            // After a save on the add page, the view list reloads so the new item shows up there.
            _addEquipmentFragment.NotifySaveButtonClicked += async (sender, args) => await _viewEquipmentFragment.ReloadEquipmentAsync();
                        
            _addEquipmentFragment.OnReviewAndSubmitClick += (sender, args) =>
            {
                // Switches to the view page first, then turns on editing, which selects every item
                // if editing was off.
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewEquipmentFragment));
                _viewEquipmentFragment.SetIsEditing(true);
            };
            
            _viewEquipmentFragment.OnEquipmentEditClick += async (sender, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addEquipmentFragment));
                // Moves to the add page, then fills it with the clicked item inside the add page's
                // LoadAsync.
                await _addEquipmentFragment.LoadAsync(async () => await _addEquipmentFragment.SetEditedEquipmentAsync(args));
            };
            
            // Insertion order sets the tab order: the add page first, the view page second.
            _viewPagerAdapter.AddFragment(_addEquipmentFragment, GetString(Resource.String.add_equipment));
            _viewPagerAdapter.AddFragment(_viewEquipmentFragment, GetString(Resource.String.view_equipment));
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.mViewPager);
            _tabLayout = view.FindViewById<global::Android.Support.Design.Widget.TabLayout>(Resource.Id.mTabLayout);
        }

        private void SetupViewPager()
        {
            // The adapter must be attached before ChangeTab, since SetCurrentItem picks from the
            // adapter's pages.
            _viewPager.Adapter = _viewPagerAdapter;
            
            switch (_menuAction)
            {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addEquipmentFragment));
                    break;
                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewEquipmentFragment));
                    break;
            }
         
            // Links the tabs after the page is chosen, taking tab titles from the names given to
            // AddFragment.
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        public void ChangeTab(int position)
        {
            
            // A negative position leaves the current page unchanged.
            if (position >= 0)
            {
                _viewPager.SetCurrentItem(position, true);
            }
        }
    }
}
