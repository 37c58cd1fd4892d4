/*
 * Hosts the add-note and view-notes fragments as two tabs in a ViewPager and connects their
 * events. The MenuAction argument picks the starting tab and whether the list starts in view mode.
 * A save in the add tab reloads the list, and the snackbar action switches to the list in editing
 * mode. Choosing a note to edit in the list switches to the add tab and loads that note.
 */
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Adapters;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using System;

namespace CALBETOR.Mobile.FL.Android.Fragments.Notes
{
    public class NotesFragment : BaseFragment
    {
        private MenuAction _menuAction;
        private ViewPagerAdapter _viewPagerAdapter;
        private AddNotesFragment _addNotesFragment;
        private ViewNotesFragment _viewNotesFragment;

        ViewPager _viewPager;
        TabLayout _tabLayout;

        enum ArgumentKeys { MenuAction }

        /// <summary>
        /// The action is stored as its enum name; OnCreate parses it back and falls back to
        /// MenuAction.Default if parsing fails.
        /// </summary>
        public static NotesFragment NewInstance(MenuAction menuAction)
        {
            NotesFragment fragment = new NotesFragment { RetainInstance = true };

            Bundle args = new Bundle();
            args.PutString(ArgumentKeys.MenuAction.ToString(), menuAction.ToString());

            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.MenuAction.ToString()), out MenuAction result))
            {
                _menuAction = result;
            }
            else
            {
                _menuAction = MenuAction.Default;
            }
            
            // Built in OnCreate, so the child fragments and their event wiring are made once per
            // retained instance, not each time the view is rebuilt.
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
            View view = inflater.Inflate(Resource.Layout.Fragment_Notes, container, false);

            return view;
        }

        /// <summary>
        /// Besides the base disposal, releases the adapter, both child fragments and the pager
        /// views when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            if (disposing)
            {
                _viewPagerAdapter.Dispose();
                _addNotesFragment.Dispose();
                _viewNotesFragment.Dispose();
                _viewPager.Dispose();
                _tabLayout.Dispose();
            }
        }



        private void InitializeAdapter()
        {
            // Uses the child fragment manager because the pages are fragments nested inside this
            // one.
            _viewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager);
            _addNotesFragment = AddNotesFragment.NewInstance();
            _viewNotesFragment = ViewNotesFragment.NewInstance(_menuAction == MenuAction.View);

            _addNotesFragment.OnReviewAndSubmitClick += (sender, args) =>
            {
                // A negative position from GetItemPosition is ignored by ChangeTab; the list is
                // still put into editing mode.
                ChangeTab(_viewPagerAdapter.GetItemPosition(_viewNotesFragment));
                _viewNotesFragment.SetIsEditing(true);
            };

            // After each successful save in the add tab, the list reloads its notes under its own
            // loading wrapper.
            _addNotesFragment.OnSaveClick += async (sender, args) =>
            {
                await _viewNotesFragment.LoadAsync(async () =>
                {
                    await _viewNotesFragment.ReloadNotesAsync();
                });
            };

            // Switches to the add tab first, then loads the chosen note into the form.
            _viewNotesFragment.OnNoteEditClick += async (sender, args) =>
            {
                ChangeTab(_viewPagerAdapter.GetItemPosition(_addNotesFragment));
                await _addNotesFragment.LoadAsync(async () =>
                {
                    await _addNotesFragment.SetEditedNoteAsync(args);
                });
            };

            // Pages appear in the order added: the add tab first, then the view tab.
            _viewPagerAdapter.AddFragment(_addNotesFragment, GetString(Resource.String.AddNewNote));
            _viewPagerAdapter.AddFragment(_viewNotesFragment, GetString(Resource.String.ViewNotes));
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.viewPager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
        }

        private void SetupViewPager()
        {
            _viewPager.Adapter = _viewPagerAdapter;

            // Only Add and View choose a tab; any other action leaves the pager on its current
            // page.
            switch (_menuAction)
            {
                case MenuAction.Add:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_addNotesFragment));
                    break;
                case MenuAction.View:
                    ChangeTab(_viewPagerAdapter.GetItemPosition(_viewNotesFragment));
                    break;
            }

            // Called after the adapter is set, so the tabs are built from the adapter's pages.
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        /// <summary>
        /// Animates to the page; negative positions, such as a fragment the adapter does not hold,
        /// are ignored.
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
