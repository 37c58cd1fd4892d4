// Stand-in for Android.Support.V4.Widget (SwipeRefreshLayout, DrawerLayout, GravityCompat,
// ImageViewCompat) of the support library binding, written from the app's callers. The host pulls to refresh with
// PerformRefresh; drawers open and close by gravity and tell their listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.Widget
{
    using View = Android.Views.View;

    public class SwipeRefreshLayout : ViewGroup
    {
        private bool _refreshing;

        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler Refresh;

        /// <summary>Setting it shows or hides the spinner; it does not raise Refresh.</summary>
        public bool Refreshing
        {
            get => _refreshing;
            set
            {
                _refreshing = value;
                Android.App.AndroidHost.OnScreenChanged();
            }
        }

        /// <summary>
        /// Host-facing: a pull-to-refresh gesture. The spinner shows and Refresh is raised.
        /// </summary>
        public bool PerformRefresh()
        {
            if (!Enabled || _refreshing)
            {
                return false;
            }

            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public class DrawerLayout : ViewGroup
    {
        private readonly List<IDrawerListener> _listeners = new List<IDrawerListener>();
        private readonly HashSet<int> _openDrawers = new HashSet<int>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(Android.Views.View drawerView);

            void OnDrawerOpened(Android.Views.View drawerView);

            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);

            void OnDrawerStateChanged(int newState);
        }

        public void AddDrawerListener(IDrawerListener listener) => _listeners.Add(listener);

        public void RemoveDrawerListener(IDrawerListener listener) => _listeners.Remove(listener);

        public bool IsDrawerOpen(int gravity) => _openDrawers.Contains(Absolute(gravity));

        /// <summary>
        /// The library animates the drawer, reports OnDrawerStateChanged and throws
        /// IllegalArgumentException when no child has a matching gravity. This stub opens at once,
        /// never calls OnDrawerStateChanged, and passes the last child (or null with fewer than
        /// two) whatever the gravity.
        /// </summary>
        public void OpenDrawer(int gravity)
        {
            if (_openDrawers.Add(Absolute(gravity)))
            {
                var drawer = FindDrawer(gravity);
                foreach (var listener in _listeners.ToList())
                {
                    listener.OnDrawerSlide(drawer, 1f);
                    listener.OnDrawerOpened(drawer);
                }

                Android.App.AndroidHost.OnScreenChanged();
            }
        }

        public void CloseDrawer(int gravity)
        {
            if (_openDrawers.Remove(Absolute(gravity)))
            {
                var drawer = FindDrawer(gravity);
                foreach (var listener in _listeners.ToList())
                {
                    listener.OnDrawerSlide(drawer, 0f);
                    listener.OnDrawerClosed(drawer);
                }

                Android.App.AndroidHost.OnScreenChanged();
            }
        }

        /// <summary>
        /// Host-facing: the drawer view, which is the layout's last child (the first is the content).
        /// </summary>
        public Android.Views.View FindDrawer(int gravity) => ChildCount > 1 ? GetChildAt(ChildCount - 1) : null;

        // Left-to-right layout: start is left (3), end is right (5).
        private static int Absolute(int gravity)
        {
            if ((gravity & 8388611) == 8388611)
            {
                return 3;
            }

            if ((gravity & 8388613) == 8388613)
            {
                return 5;
            }

            return gravity & 7;
        }
    }

    public static class GravityCompat
    {
        public const int Start = 8388611;
        public const int End = 8388613;
        public const int RelativeHorizontalGravityMask = 8388615;
    }

    public static class ImageViewCompat
    {
        public static void SetImageTintList(ImageView view, Android.Content.Res.ColorStateList tintList)
        {
            view.ImageTintList = tintList;
        }
    }
}
