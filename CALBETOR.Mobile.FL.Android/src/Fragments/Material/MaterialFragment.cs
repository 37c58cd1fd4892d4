/*
 * Shows two material screens, one for adding and one for viewing, as tabs of a ViewPager, and
 * passes events between them. NewInstance stores the requested MenuAction as a string argument.
 * OnCreate parses it back, builds the pager adapter and both child fragments, and wires their
 * events. OnViewCreated later finds the pager and tabs, attaches the adapter and picks the
 * starting tab. The instance is retained, so OnCreate runs once while the views can be rebuilt,
 * and the adapter and children outlive each layout; the event handlers call ChangeTab, which uses
 * the pager found in OnViewCreated.
 */
using System;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using static Android.Support.Design.Widget.TabLayout;

namespace CALBETOR.Mobile.FL.Android.Fragments.Material
{
    public class MaterialFragment : BaseFragment
    {
        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        private MenuAction _menuAction;
        private ViewPagerAdapter _viewPagerAdapter;

        private AddMaterialFragment _addMaterialFragment;
        private ViewMaterialFragment _viewMaterialFragment;

        public static MaterialFragment NewInstance(MenuAction menuAction)
        {
            var fragment = new MaterialFragment { RetainInstance = true };

            var args = new Bundle();
            args.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());

            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing argument or a string that names no MenuAction falls back to Default, which
            // selects no particular tab in SetupViewPager.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction menuAction))
            {
                _menuAction = menuAction;
            }
            else
            {
                _menuAction = MenuAction.Default;
            }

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
            var view = inflater.Inflate(Resource.Layout.materialLayout, container, false);
            return view;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _viewPagerAdapter.Dispose();
                _addMaterialFragment.Dispose();
                _viewMaterialFragment.Dispose();
                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }

        private void InitializeAdapter()
        {
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);
            _addMaterialFragment = AddMaterialFragment.NewInstance();
            // The view tab starts in editing mode only when the screen was opened with
            // MenuAction.View.
            _viewMaterialFragment = ViewMaterialFragment.NewInstance(isEditing: _menuAction == MenuAction.View);

            // Review and submit moves to the view tab and then switches that tab into editing
            // mode.
            _addMaterialFragment.OnReviewAndSubmitClick += (sender, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewMaterialFragment));
                _viewMaterialFragment.SetIsEditing(true);
            };

            // After a save in the add tab, the view tab reloads its materials inside its own
            // LoadAsync wrapper, and the current tab stays as it is.
            _addMaterialFragment.OnSaveClick += async (sender, args) =>
            {
                await _viewMaterialFragment.LoadAsync(async () =>
                {
                    await _viewMaterialFragment.ReloadMaterialsAsync();
                });
            };

            // Editing a material from the view tab moves to the add tab and hands the event
            // argument to SetEditedMaterialAsync on the add fragment.
            _viewMaterialFragment.OnMaterialEditClick += async (sender, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addMaterialFragment));
                await _addMaterialFragment.LoadAsync(async () =>
                {
                    await _addMaterialFragment.SetEditedMaterialAsync(args);
                });
            };

            // The order of these calls sets the tab order, add first and view second;
            // GetItemPosition later looks these same instances up.
            _viewPagerAdapter.AddFragment(_addMaterialFragment, GetString(Resource.String.Material_Title_NewMaterial));
            _viewPagerAdapter.AddFragment(_viewMaterialFragment, GetString(Resource.String.Material_Title_ViewMaterial));
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.materialViewPager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.materialTabs);
        }

        private void SetupViewPager()
        {
            _viewPager.Adapter = _viewPagerAdapter;

            // Only Add and View choose a tab; Default and any other value leave the pager on
            // whatever item it already shows.
            switch (_menuAction)
            {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addMaterialFragment));
                    break;
                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewMaterialFragment));
                    break;
            }

            // The tab strip is linked to the pager only when the layout has one; without it the
            // pager still works.
            _tabLayout?.SetupWithViewPager(_viewPager);
        }

        public void ChangeTab(int position)
        {
            // A negative position is ignored, so a failed lookup does not move the pager; valid
            // moves are animated.
            if (position >= 0)
            {
                _viewPager.SetCurrentItem(position, true);
            }
        }

        enum ArgumentKeys
        {
            MenuAction
        }
    }
}
