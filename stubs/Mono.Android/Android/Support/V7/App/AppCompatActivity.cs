// Stand-in for Android.Support.V7.App.AppCompatActivity and its ActionBar of the support library
// binding, written from the app's callers. A toolbar set as the support action bar shows the
// action bar's title; its navigation button (or the home item) goes through OnOptionsItemSelected
// and then, when the home button shows as up, OnSupportNavigateUp.
using System;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity
    {
        private ActionBar _supportActionBar;

        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ActionBar SupportActionBar => _supportActionBar;

        /// <summary>The activity's title shows in its support action bar.</summary>
        public override string Title
        {
            get => base.Title;
            set
            {
                base.Title = value;
                if (_supportActionBar != null)
                {
                    _supportActionBar.Title = value;
                }
            }
        }

        public virtual void SetSupportActionBar(Toolbar toolbar)
        {
            _supportActionBar?.Detach();
            _supportActionBar = toolbar == null ? null : new ActionBar(this, toolbar);
        }

        public virtual bool OnSupportNavigateUp()
        {
            // Without a parent activity named in the manifest there is nowhere to go up to.
            return false;
        }

        public virtual void SupportInvalidateOptionsMenu()
        {
            InvalidateOptionsMenu();
        }

        /// <summary>
        /// The action bar's home/up button: the activity sees it as the home menu item first.
        /// </summary>
        internal void PerformHomeClick()
        {
            var home = new MenuImpl(this).Add(0, Android.Resource.Id.Home, 0, (string)null);
            if (!OnOptionsItemSelected(home) && _supportActionBar != null && _supportActionBar.HomeAsUp)
            {
                OnSupportNavigateUp();
            }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly AppCompatActivity _activity;
        private readonly Toolbar _toolbar;

        internal ActionBar(AppCompatActivity activity, Toolbar toolbar)
        {
            _activity = activity;
            _toolbar = toolbar;
            _toolbar.HomeClickHandler = activity.PerformHomeClick;
            Title = toolbar.Title ?? activity.Title;
        }

        internal bool HomeAsUp { get; private set; }

        public bool HomeButtonEnabled { get; private set; }

        public Drawable HomeAsUpIndicator { get; private set; }

        public bool IsShowing => _toolbar.Visibility == ViewStates.Visible;

        public string Title
        {
            get => _toolbar.Title;
            set => _toolbar.Title = value;
        }

        public string Subtitle
        {
            get => _toolbar.Subtitle;
            set => _toolbar.Subtitle = value;
        }

        public void SetTitle(int resId)
        {
            Title = _activity.GetString(resId);
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            HomeAsUp = showHomeAsUp;
            _toolbar.ShowsNavigationButton = showHomeAsUp || HomeButtonEnabled;
        }

        public void SetHomeButtonEnabled(bool enabled)
        {
            HomeButtonEnabled = enabled;
            _toolbar.ShowsNavigationButton = HomeAsUp || enabled;
        }

        public void SetHomeAsUpIndicator(Drawable indicator)
        {
            HomeAsUpIndicator = indicator;
            _toolbar.NavigationIcon = indicator;
        }

        public void Show() => _toolbar.Visibility = ViewStates.Visible;

        public void Hide() => _toolbar.Visibility = ViewStates.Gone;

        internal void Detach()
        {
            if (_toolbar.HomeClickHandler == _activity.PerformHomeClick)
            {
                _toolbar.HomeClickHandler = null;
            }
        }
    }
}
