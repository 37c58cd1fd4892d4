// Stand-in for Android.Support.Design.Widget (FloatingActionButton, TabLayout, Snackbar,
// NavigationView, TextInputLayout, TextInputEditText) of the design support library binding,
// written from the app's callers. A tab layout set up with a view pager shows one tab per page
// (titled by the adapter), follows the pager and moves it when a tab is tapped; a snackbar shown
// goes to the device's toasts and stays the current snackbar until dismissed, so the host can press
// its action; a text input layout keeps its error and hint and enables or disables what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Visibility changes at once in this stub, without the scale animation the design library
        /// runs before showing or hiding the button.
        /// </summary>
        public void Show() => Visibility = ViewStates.Visible;

        public void Hide() => Visibility = ViewStates.Gone;
    }

    public class TabLayout : HorizontalScrollView
    {
        private readonly List<Tab> _tabs = new List<Tab>();
        private readonly LinearLayout _strip;
        private ViewPager _viewPager;
        private PagerListener _pagerListener;
        private AdapterObserver _adapterObserver;
        private PagerAdapter _observedAdapter;
        private Tab _selectedTab;

        public TabLayout(Context context) : this(context, null)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _strip = new LinearLayout(context);
            AddView(_strip);
        }

        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public int TabCount => _tabs.Count;

        public int SelectedTabPosition => _selectedTab?.Position ?? -1;

        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab)
        {
            tab.Position = _tabs.Count;
            _tabs.Add(tab);
            _strip.AddView(tab.View);
            if (_selectedTab == null)
            {
                SelectTab(tab);
            }
        }

        public void RemoveAllTabs()
        {
            _tabs.Clear();
            _strip.RemoveAllViews();
            _selectedTab = null;
        }

        public void SetupWithViewPager(ViewPager viewPager)
        {
            if (_viewPager != null && _pagerListener != null)
            {
                _viewPager.RemoveOnPageChangeListener(_pagerListener);
            }

            _viewPager = viewPager;
            if (viewPager == null)
            {
                return;
            }

            _pagerListener ??= new PagerListener(this);
            viewPager.AddOnPageChangeListener(_pagerListener);
            SetPagerAdapter(viewPager.Adapter);
        }

        private void SetPagerAdapter(PagerAdapter adapter)
        {
            if (_observedAdapter != null && _adapterObserver != null)
            {
                _observedAdapter.UnregisterDataSetObserver(_adapterObserver);
            }

            _observedAdapter = adapter;
            if (adapter != null)
            {
                _adapterObserver ??= new AdapterObserver(this);
                adapter.RegisterDataSetObserver(_adapterObserver);
            }

            PopulateFromPagerAdapter();
        }

        private void PopulateFromPagerAdapter()
        {
            RemoveAllTabs();
            if (_observedAdapter == null)
            {
                return;
            }

            for (var i = 0; i < _observedAdapter.Count; i++)
            {
                var tab = NewTab();
                tab.SetText(_observedAdapter.GetPageTitle(i));
                tab.Position = _tabs.Count;
                _tabs.Add(tab);
                _strip.AddView(tab.View);
            }

            if (_viewPager != null && _tabs.Count > 0)
            {
                var current = Math.Min(_viewPager.CurrentItem, _tabs.Count - 1);
                SelectTab(_tabs[current], false);
            }
        }

        internal void SelectTab(Tab tab, bool movePager = true)
        {
            // Selecting the tab already selected does nothing here, whereas the design library
            // reports it as a reselection; this stub also raises no unselect or reselect event.
            if (_selectedTab == tab)
            {
                return;
            }

            _selectedTab = tab;
            foreach (var t in _tabs)
            {
                t.View.Selected = t == tab;
            }

            if (tab != null)
            {
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
                if (movePager && _viewPager != null && _viewPager.CurrentItem != tab.Position)
                {
                    _viewPager.CurrentItem = tab.Position;
                }
            }
        }

        public class Tab : Java.Lang.Object
        {
            private readonly TabLayout _parent;

            internal Tab(TabLayout parent)
            {
                _parent = parent;
                View = new TextView(parent.Context);
                View.Click += (sender, args) => Select();
            }

            /// <summary>Host-facing: the tab's view in the strip; tapping it selects the tab.</summary>
            public TextView View { get; }

            public int Position { get; internal set; }

            public string Text => View.Text;

            public bool IsSelected => _parent._selectedTab == this;

            public Tab SetText(string text)
            {
                View.Text = text;
                return this;
            }

            public void Select() => _parent.SelectTab(this);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        private sealed class PagerListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
        {
            private readonly TabLayout _tabLayout;

            public PagerListener(TabLayout tabLayout)
            {
                _tabLayout = tabLayout;
            }

            /// <summary>
            /// Scrolling moves no indicator in this stub, unlike the design library, which slides
            /// its indicator along with the page.
            /// </summary>
            public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
            }

            public void OnPageSelected(int position)
            {
                var tab = _tabLayout.GetTabAt(position);
                if (tab != null)
                {
                    _tabLayout.SelectTab(tab, false);
                }
            }

            public void OnPageScrollStateChanged(int state)
            {
            }
        }

        private sealed class AdapterObserver : Android.Database.DataSetObserver
        {
            private readonly TabLayout _tabLayout;

            public AdapterObserver(TabLayout tabLayout)
            {
                _tabLayout = tabLayout;
            }

            public override void OnChanged() => _tabLayout.PopulateFromPagerAdapter();

            public override void OnInvalidated() => _tabLayout.PopulateFromPagerAdapter();
        }
    }

    public sealed class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        private static readonly object Gate = new object();
        private static Snackbar _current;

        private Action<View> _action;
        private System.Threading.Timer _timer;

        private Snackbar(View view, string text, int duration)
        {
            View = view;
            Text = text;
            Duration = duration;
        }

        /// <summary>Host-facing: the snackbar on screen, if any.</summary>
        public static Snackbar Current
        {
            get
            {
                lock (Gate)
                {
                    return _current;
                }
            }
        }

        /// <summary>
        /// This is the view passed to Make, so the action handler also receives it; in the design
        /// library View is the snackbar's own layout, and the handler gets the action button.
        /// </summary>
        public View View { get; }

        public string Text { get; private set; }

        public int Duration { get; set; }

        /// <summary>Host-facing: the action's label, or null.</summary>
        public string ActionText { get; private set; }

        public bool IsShown => Current == this;

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

        public static Snackbar Make(View view, int resId, int duration) => new Snackbar(view, view.Context.GetString(resId), duration);

        public Snackbar SetText(string text)
        {
            Text = text;
            return this;
        }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            ActionText = text;
            _action = clickHandler;
            return this;
        }

        public Snackbar SetAction(int resId, Action<View> clickHandler) => SetAction(View.Context.GetString(resId), clickHandler);

        public void Show()
        {
            lock (Gate)
            {
                _current = this;
            }

            Android.App.AndroidHost.Device.AddToast(Text + (ActionText != null ? " [" + ActionText + "]" : ""));
            Android.App.AndroidHost.OnScreenChanged();
            // Any duration other than short, including a positive count of milliseconds, waits
            // 2750 ms here; the design library waits the given time for a custom positive
            // duration.
            if (Duration != LengthIndefinite)
            {
                // Timed snackbars leave after their time on screen, as on a device; the wait is
                // not work the UI thread has queued, so it does not hold up an idle wait.
                _timer = new System.Threading.Timer(_ => Android.App.AndroidHost.Post(Dismiss), null, Duration == LengthShort ? 1500 : 2750, System.Threading.Timeout.Infinite);
            }
        }

        public void Dismiss()
        {
            lock (Gate)
            {
                if (_current == this)
                {
                    _current = null;
                }
            }

            _timer?.Dispose();
            _timer = null;
        }

        /// <summary>Host-facing: a tap on the snackbar's action, which then dismisses it.</summary>
        public bool PerformAction()
        {
            if (_action == null || !IsShown)
            {
                return false;
            }

            Android.App.AndroidHost.Run(() =>
            {
                _action(View);
                Dismiss();
            });
            return true;
        }
    }

    public class NavigationView : FrameLayout
    {
        private readonly List<View> _headers = new List<View>();

        public NavigationView(Context context) : base(context)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected NavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Headers are those inflated with InflateHeaderView, or else the children the layout puts
        /// inside the navigation view (its header layout, e.g. by an include).
        /// </summary>
        public int HeaderCount => _headers.Count > 0 ? _headers.Count : ChildCount;

        public View GetHeaderView(int index)
        {
            if (_headers.Count > 0)
            {
                return index >= 0 && index < _headers.Count ? _headers[index] : null;
            }

            return GetChildAt(index);
        }

        public View InflateHeaderView(int res)
        {
            var view = LayoutInflater.From(Context).Inflate(res, this, false);
            _headers.Add(view);
            AddView(view);
            return view;
        }
    }

    public class TextInputLayout : LinearLayout
    {
        private string _error;

        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// defStyleAttr is dropped in this stub; the design library applies it as the default
        /// style.
        /// </summary>
        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The text field inside the layout.</summary>
        public EditText EditText => Descendants().OfType<EditText>().FirstOrDefault();

        /// <summary>Enabling or disabling the layout does the same to the views inside it.</summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                foreach (var view in Descendants().Where(v => v != this))
                {
                    view.Enabled = value;
                }

                base.Enabled = value;
            }
        }

        public string Error
        {
            get => _error;
            set
            {
                _error = value;
                if (!string.IsNullOrEmpty(value))
                {
                    ErrorEnabled = true;
                }

                Android.App.AndroidHost.OnScreenChanged();
            }
        }

        public bool ErrorEnabled { get; set; }

        public string Hint { get; set; }

        public bool HintEnabled { get; set; } = true;
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
