// Stand-in for Android.Support.V7.Widget.Toolbar of the support library binding, written from the
// app's callers: keeps its title, subtitle and navigation icon. The host presses its navigation
// button with PerformNavigationClick: its own navigation click handler runs if it has one, else,
// as the activity's action bar, the activity's home item.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        private string _title;
        private string _subtitle;
        private EventHandler<NavigationClickEventArgs> _navigationClick;

        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                Android.App.AndroidHost.OnScreenChanged();
            }
        }

        public string Subtitle
        {
            get => _subtitle;
            set => _subtitle = value;
        }

        public Drawable NavigationIcon { get; set; }

        /// <summary>Host-facing: whether the navigation (home/up) button shows.</summary>
        public bool ShowsNavigationButton { get; internal set; }

        internal Action HomeClickHandler { get; set; }

        internal IOnClickListener NavigationOnClickListener { get; private set; }

        public event EventHandler<NavigationClickEventArgs> NavigationClick
        {
            add
            {
                _navigationClick += value;
                ShowsNavigationButton = true;
            }
            remove => _navigationClick -= value;
        }

        public void SetTitle(int resId) => Title = Context.GetString(resId);

        public void SetNavigationOnClickListener(IOnClickListener listener)
        {
            NavigationOnClickListener = listener;
            ShowsNavigationButton = true;
        }

        /// <summary>
        /// Host-facing: a tap on the navigation button.
        /// </summary>
        public bool PerformNavigationClick()
        {
            if (NavigationOnClickListener != null || _navigationClick != null)
            {
                NavigationOnClickListener?.OnClick(this);
                _navigationClick?.Invoke(this, new NavigationClickEventArgs(this));
                return true;
            }

            if (HomeClickHandler != null)
            {
                HomeClickHandler();
                return true;
            }

            return false;
        }

        public class NavigationClickEventArgs : EventArgs
        {
            public NavigationClickEventArgs(View view)
            {
                View = view;
            }

            public View View { get; }
        }
    }
}
