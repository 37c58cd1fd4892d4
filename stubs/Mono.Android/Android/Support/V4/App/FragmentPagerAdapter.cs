// Stand-in for Android.Support.V4.App.FragmentPagerAdapter and FragmentStatePagerAdapter of the
// support library binding, written from the app's callers: pager adapters whose pages are
// fragments, added to the pager (as their container) through the FragmentManager. The plain
// adapter detaches pages that leave the pager and re-attaches them by their item id; the state
// adapter removes them and asks for a new fragment each time.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private FragmentTransaction _curTransaction;
        private Fragment _currentPrimaryItem;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            _fragmentManager = fm;
        }

        /// <summary>
        /// Here the manager field stays null, so an adapter made through this constructor throws
        /// NullReferenceException at its first call that opens a transaction. In the library, the
        /// wrapped Java adapter keeps its own manager.
        /// </summary>
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Fragment GetItem(int position);

        public virtual long GetItemId(int position) => position;

        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == -1)
            {
                throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            _curTransaction ??= _fragmentManager.BeginTransaction();

            var itemId = GetItemId(position);
            var name = MakeFragmentName(container.Id, itemId);
            var fragment = _fragmentManager.FindFragmentByTag(name);
            if (fragment != null)
            {
                _curTransaction.Attach(fragment);
            }
            else
            {
                fragment = GetItem(position);
                _curTransaction.Add(container.Id, fragment, name);
            }

            if (fragment != _currentPrimaryItem)
            {
                // The library also sets SetMenuVisibility(false) here and SetMenuVisibility(true)
                // on the primary page in SetPrimaryItem, while this stub changes only
                // UserVisibleHint.
                fragment.UserVisibleHint = false;
            }

            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            _curTransaction ??= _fragmentManager.BeginTransaction();
            _curTransaction.Detach((Fragment)@object);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment != _currentPrimaryItem)
            {
                if (_currentPrimaryItem != null)
                {
                    _currentPrimaryItem.UserVisibleHint = false;
                }

                if (fragment != null)
                {
                    fragment.UserVisibleHint = true;
                }

                _currentPrimaryItem = fragment;
            }
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (_curTransaction != null)
            {
                var transaction = _curTransaction;
                _curTransaction = null;
                transaction.CommitNowAllowingStateLoss();
            }
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            return ((Fragment)@object).View == view;
        }

        private static string MakeFragmentName(int viewId, long id) => "android:switcher:" + viewId + ":" + id;
    }

    public abstract class FragmentStatePagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private readonly List<Fragment> _fragments = new List<Fragment>();
        private FragmentTransaction _curTransaction;
        private Fragment _currentPrimaryItem;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            _fragmentManager = fm;
        }

        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Fragment GetItem(int position);

        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == -1)
            {
                throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (_fragments.Count > position && _fragments[position] != null)
            {
                return _fragments[position];
            }

            _curTransaction ??= _fragmentManager.BeginTransaction();
            var fragment = GetItem(position);
            while (_fragments.Count <= position)
            {
                _fragments.Add(null);
            }

            // As in the plain adapter, the library also hides the fragment's menu here, which this
            // stub does not do.
            fragment.UserVisibleHint = false;
            _fragments[position] = fragment;
            _curTransaction.Add(container.Id, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            _curTransaction ??= _fragmentManager.BeginTransaction();
            while (_fragments.Count <= position)
            {
                _fragments.Add(null);
            }

            _fragments[position] = null;
            // The library saves the fragment's instance state before removing it and gives that
            // state to the fresh fragment in InstantiateItem. This stub keeps no state, so a page
            // made again comes from GetItem with nothing restored.
            _curTransaction.Remove(fragment);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment != _currentPrimaryItem)
            {
                if (_currentPrimaryItem != null)
                {
                    _currentPrimaryItem.UserVisibleHint = false;
                }

                if (fragment != null)
                {
                    fragment.UserVisibleHint = true;
                }

                _currentPrimaryItem = fragment;
            }
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (_curTransaction != null)
            {
                var transaction = _curTransaction;
                _curTransaction = null;
                transaction.CommitNowAllowingStateLoss();
            }
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            return ((Fragment)@object).View == view;
        }
    }
}
