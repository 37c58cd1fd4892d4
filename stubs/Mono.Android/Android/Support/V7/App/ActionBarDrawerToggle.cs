// Stand-in for Android.Support.V7.App.ActionBarDrawerToggle of the support library binding, written
// from the app's callers: given a toolbar, the toolbar's navigation button opens the start drawer
// when it is closed and closes it when it is open.
using System;
using Android.App;
using Android.Support.V4.Widget;
using Android.Views;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Android.Support.V7.App
{
    public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        private const int StartGravity = 8388611;

        private readonly DrawerLayout _drawerLayout;

        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : this(activity, drawerLayout, null, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
        }

        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawerLayout = drawerLayout;
            if (toolbar != null)
            {
                // This toggles even when DrawerIndicatorEnabled is false, whereas the library's
                // toolbar button then leaves the drawer alone.
                toolbar.NavigationClick += (sender, args) => Toggle();
            }
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        /// <summary>Host-facing: 1 when the indicator shows the drawer open, 0 when closed.</summary>
        public float Position { get; private set; }

        public void SyncState()
        {
            Position = _drawerLayout.IsDrawerOpen(StartGravity) ? 1f : 0f;
        }

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item != null && item.ItemId == Android.Resource.Id.Home && DrawerIndicatorEnabled)
            {
                Toggle();
                return true;
            }

            return false;
        }

        public virtual void OnDrawerOpened(View drawerView) => Position = 1f;

        public virtual void OnDrawerClosed(View drawerView) => Position = 0f;

        public virtual void OnDrawerSlide(View drawerView, float slideOffset) => Position = slideOffset;

        public virtual void OnDrawerStateChanged(int newState)
        {
        }

        private void Toggle()
        {
            if (_drawerLayout.IsDrawerOpen(StartGravity))
            {
                _drawerLayout.CloseDrawer(StartGravity);
            }
            else
            {
                _drawerLayout.OpenDrawer(StartGravity);
            }
        }
    }
}
