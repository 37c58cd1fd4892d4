/*
 * Supplies a ViewPager with fragments and their tab titles, registered in order through
 * AddFragment. The two lists are parallel: AddFragment appends to both, so a page's fragment and
 * its title always share the same index.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Java.Lang;


namespace CALBETOR.Mobile.FL.Android.Adapters
{
    class ViewPagerAdapter : FragmentStatePagerAdapter
    {
        List<global::Android.Support.V4.App.Fragment> fragments = new List<global::Android.Support.V4.App.Fragment>();
        List<string> fragmentTitles = new List<string>();

        public ViewPagerAdapter(global::Android.Support.V4.App.FragmentManager fm) : base(fm)
        {

        }

        public void AddFragment(global::Android.Support.V4.App.Fragment fragment, string title)
        {
            fragments.Add(fragment);
            fragmentTitles.Add(title);
        }

        public override global::Android.Support.V4.App.Fragment GetItem(int position)
        {
            return fragments[position];
        }

        /// <summary>
        /// Looks the fragment up in the list; IndexOf yields -1 when it is absent, and -1 is also
        /// returned for objects that are not fragments.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            var position = -1;
            if (@object is global::Android.Support.V4.App.Fragment)
            {
                position = fragments.IndexOf((global::Android.Support.V4.App.Fragment)@object);
            }
            return position;
        }

        public override int Count
        {
            get { return fragments.Count; }
        }

        /// <summary>
        /// The formatted overload must return a Java ICharSequence, so the managed title is wrapped
        /// in a Java string.
        /// </summary>
        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(fragmentTitles[position]);
        }
    }
}
