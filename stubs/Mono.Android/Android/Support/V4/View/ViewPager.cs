// Stand-in for Android.Support.V4.View.ViewPager and PagerAdapter of the support library binding,
// written from the app's callers. The pager asks its adapter for the page count and keeps the
// current page and one page each side instantiated (the library's default offscreen limit), going
// through StartUpdate, InstantiateItem, DestroyItem, SetPrimaryItem and FinishUpdate as the
// library does; pages are laid out on the UI thread's next turn after an adapter is set or its
// data changes, and at once when the current item changes afterwards.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        private sealed class ItemInfo
        {
            public Java.Lang.Object Object;
            public int Position;
        }

        private readonly List<ItemInfo> _items = new List<ItemInfo>();
        private readonly List<IOnPageChangeListener> _pageChangeListeners = new List<IOnPageChangeListener>();
        private readonly List<IOnAdapterChangeListener> _adapterChangeListeners = new List<IOnAdapterChangeListener>();
        private readonly PagerObserver _observer;
        private PagerAdapter _adapter;
        private int _currentItem;
        private bool _firstLayout = true;
        private bool _layoutPosted;
        private int _offscreenPageLimit = 1;

        public ViewPager(Context context) : base(context)
        {
            _observer = new PagerObserver(this);
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _observer = new PagerObserver(this);
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _observer = new PagerObserver(this);
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected(int position);

            void OnPageScrollStateChanged(int state);
        }

        public interface IOnAdapterChangeListener
        {
            void OnAdapterChanged(ViewPager viewPager, PagerAdapter oldAdapter, PagerAdapter newAdapter);
        }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                var old = _adapter;
                if (_adapter != null)
                {
                    _adapter.UnregisterPagerObserver(_observer);
                    _adapter.StartUpdate(this);
                    foreach (var item in _items)
                    {
                        _adapter.DestroyItem(this, item.Position, item.Object);
                    }

                    _adapter.FinishUpdate(this);
                    _items.Clear();
                    // The library removes only non-decor children here, while this stub removes
                    // every child view.
                    RemoveAllViews();
                    _currentItem = 0;
                }

                _adapter = value;
                if (_adapter != null)
                {
                    _adapter.RegisterPagerObserver(_observer);
                    if (_firstLayout)
                    {
                        RequestLayout();
                    }
                    else
                    {
                        Populate();
                    }
                }

                foreach (var listener in _adapterChangeListeners.ToList())
                {
                    listener.OnAdapterChanged(this, old, value);
                }
            }
        }

        public int CurrentItem
        {
            get => _currentItem;
            set => SetCurrentItem(value, !_firstLayout);
        }

        public int OffscreenPageLimit
        {
            get => _offscreenPageLimit;
            set
            {
                _offscreenPageLimit = Math.Max(1, value);
                if (!_firstLayout)
                {
                    Populate();
                }
            }
        }

        /// <summary>Host-facing: the view of the page on screen, if its object is a view or a fragment.</summary>
        public Android.Views.View CurrentPageView
        {
            get
            {
                var info = _items.FirstOrDefault(i => i.Position == _currentItem);
                if (info == null)
                {
                    return null;
                }

                return Children.FirstOrDefault(child => _adapter.IsViewFromObject(child, info.Object));
            }
        }

        /// <summary>
        /// smoothScroll is ignored. Once the pager is laid out, the page changes at once and
        /// listeners get OnPageSelected if the page changed and one OnPageScrolled(item, 0, 0), but
        /// never OnPageScrollStateChanged. The library animates a smooth scroll and reports
        /// Settling and then Idle.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count <= 0)
            {
                return;
            }

            item = Math.Max(0, Math.Min(item, _adapter.Count - 1));
            var dispatchSelected = _currentItem != item;
            if (_firstLayout)
            {
                // Before the first layout the item is only remembered.
                _currentItem = item;
                if (dispatchSelected)
                {
                    DispatchOnPageSelected(item);
                }

                RequestLayout();
                return;
            }

            Populate(item);
            if (dispatchSelected)
            {
                DispatchOnPageSelected(item);
            }

            foreach (var listener in _pageChangeListeners.ToList())
            {
                listener.OnPageScrolled(item, 0, 0);
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _pageChangeListeners.Add(listener);

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _pageChangeListeners.Remove(listener);

        public void ClearOnPageChangeListeners() => _pageChangeListeners.Clear();

        public void AddOnAdapterChangeListener(IOnAdapterChangeListener listener) => _adapterChangeListeners.Add(listener);

        public void RemoveOnAdapterChangeListener(IOnAdapterChangeListener listener) => _adapterChangeListeners.Remove(listener);

        public override void RequestLayout()
        {
            base.RequestLayout();
            if (_layoutPosted || _observer == null)
            {
                return;
            }

            _layoutPosted = true;
            Android.App.AndroidHost.Post(() =>
            {
                _layoutPosted = false;
                _firstLayout = false;
                if (_adapter != null)
                {
                    Populate();
                }
            });
        }

        private void DispatchOnPageSelected(int position)
        {
            foreach (var listener in _pageChangeListeners.ToList())
            {
                listener.OnPageSelected(position);
            }
        }

        private void Populate() => Populate(_currentItem);

        private void Populate(int newCurrentItem)
        {
            if (_adapter == null)
            {
                return;
            }

            _currentItem = newCurrentItem;
            // The library throws IllegalStateException when this count differs from the count it
            // recorded at the last NotifyDataSetChanged, while this stub accepts any count.
            var count = _adapter.Count;
            _adapter.StartUpdate(this);
            if (count == 0)
            {
                foreach (var item in _items.ToList())
                {
                    _items.Remove(item);
                    _adapter.DestroyItem(this, item.Position, item.Object);
                }

                _adapter.FinishUpdate(this);
                return;
            }

            _currentItem = Math.Max(0, Math.Min(_currentItem, count - 1));
            var first = Math.Max(0, _currentItem - _offscreenPageLimit);
            var last = Math.Min(count - 1, _currentItem + _offscreenPageLimit);

            foreach (var item in _items.Where(i => i.Position < first || i.Position > last).ToList())
            {
                _items.Remove(item);
                _adapter.DestroyItem(this, item.Position, item.Object);
            }

            for (var position = first; position <= last; position++)
            {
                if (_items.All(i => i.Position != position))
                {
                    _items.Add(new ItemInfo { Position = position, Object = _adapter.InstantiateItem(this, position) });
                }
            }

            _items.Sort((a, b) => a.Position.CompareTo(b.Position));
            var current = _items.FirstOrDefault(i => i.Position == _currentItem);
            _adapter.SetPrimaryItem(this, _currentItem, current?.Object);
            _adapter.FinishUpdate(this);
        }

        private void DataSetChanged()
        {
            if (_adapter == null)
            {
                return;
            }

            var count = _adapter.Count;
            var newCurrentItem = _currentItem;
            var needPopulate = _items.Count < _offscreenPageLimit * 2 + 1 && _items.Count < count;
            var isUpdating = false;

            foreach (var item in _items.ToList())
            {
                var newPosition = _adapter.GetItemPosition(item.Object);
                if (newPosition == PagerAdapter.PositionUnchanged)
                {
                    continue;
                }

                if (newPosition == PagerAdapter.PositionNone)
                {
                    _items.Remove(item);
                    if (!isUpdating)
                    {
                        _adapter.StartUpdate(this);
                        isUpdating = true;
                    }

                    _adapter.DestroyItem(this, item.Position, item.Object);
                    needPopulate = true;
                    if (_currentItem == item.Position)
                    {
                        newCurrentItem = Math.Max(0, Math.Min(_currentItem, count - 1));
                    }

                    continue;
                }

                if (item.Position != newPosition)
                {
                    if (item.Position == _currentItem)
                    {
                        newCurrentItem = newPosition;
                    }

                    item.Position = newPosition;
                    needPopulate = true;
                }
            }

            if (isUpdating)
            {
                _adapter.FinishUpdate(this);
            }

            if (needPopulate || _firstLayout)
            {
                if (_firstLayout)
                {
                    _currentItem = newCurrentItem;
                    RequestLayout();
                }
                else
                {
                    var selectedChanged = newCurrentItem != _currentItem;
                    Populate(newCurrentItem);
                    if (selectedChanged)
                    {
                        DispatchOnPageSelected(newCurrentItem);
                    }
                }
            }
        }

        private sealed class PagerObserver : Android.Database.DataSetObserver
        {
            private readonly ViewPager _pager;

            public PagerObserver(ViewPager pager)
            {
                _pager = pager;
            }

            public override void OnChanged() => _pager.DataSetChanged();

            public override void OnInvalidated() => _pager.DataSetChanged();
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        private readonly List<Android.Database.DataSetObserver> _observers = new List<Android.Database.DataSetObserver>();
        private Android.Database.DataSetObserver _pagerObserver;

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // For a missing InstantiateItem or DestroyItem override the library throws
            // UnsupportedOperationException, while this stub throws IllegalStateException with the
            // same message.
            throw new Java.Lang.IllegalStateException("Required method instantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new Java.Lang.IllegalStateException("Required method destroyItem was not overridden");
        }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public virtual float GetPageWidth(int position) => 1f;

        public virtual void NotifyDataSetChanged()
        {
            _pagerObserver?.OnChanged();
            foreach (var observer in _observers.ToList())
            {
                observer.OnChanged();
            }
        }

        /// <summary>
        /// The library's observer list throws IllegalArgumentException for null and
        /// IllegalStateException for an observer already registered, and it also throws
        /// IllegalStateException on unregistering an observer that was never registered. This stub
        /// adds null and duplicates and ignores an unknown observer.
        /// </summary>
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Add(observer);

        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Remove(observer);

        internal void RegisterPagerObserver(Android.Database.DataSetObserver observer) => _pagerObserver = observer;

        internal void UnregisterPagerObserver(Android.Database.DataSetObserver observer)
        {
            if (_pagerObserver == observer)
            {
                _pagerObserver = null;
            }
        }
    }
}
