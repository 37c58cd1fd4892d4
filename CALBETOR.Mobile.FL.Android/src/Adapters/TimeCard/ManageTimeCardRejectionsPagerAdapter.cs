/*
 * Shows one EditTimeCardRejectionFragment page per timecard in a list the caller owns and keeps
 * changing. GetItemPosition returns PositionNone, so each NotifyDataSetChanged drops every page
 * and rebuilds it from the current list. Each NotifyDataSetChanged also moves item ids to a fresh
 * range, so a new page never gets the id of a fragment made for an older list. SetPrimaryItem
 * records the page on screen in CurrentFragment.
 */
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    public class ManageTimeCardRejectionsPagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// Held by reference, so the caller edits this list and then calls NotifyDataSetChanged.
        /// </summary>
        List<Timecard> _rejections;
        /// <summary>
        /// Offset added to every position to form item ids.
        /// </summary>
        int _baseID;
        /// <summary>
        /// Number of pages when ids were last assigned.
        /// </summary>
        int _lastCount;

        public EditTimeCardRejectionFragment CurrentFragment { get; private set; }

        public ManageTimeCardRejectionsPagerAdapter(FragmentManager fragmentManager, List<Timecard> rejections) : base(fragmentManager)
        {
            _rejections = rejections;
            _baseID = 0;
            _lastCount = rejections.Count;
        }

        public override int Count
        {
            get
            {
                return _rejections.Count;
            }
        }

        public override Fragment GetItem(int position)
        {
            return EditTimeCardRejectionFragment.NewInstance(_rejections[position]);
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            // Treats every page as changed, so pages are rebuilt after each notify rather than
            // kept at their old position.
            return PositionNone;
        }

        public override long GetItemId(int position)
        {
            return _baseID + position;
        }

        public override void NotifyDataSetChanged()
        {
            // avoid collisions
            _baseID += Math.Max(_lastCount, _rejections.Count) + 1;
            _lastCount = _rejections.Count;
            base.NotifyDataSetChanged();
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            this.CurrentFragment = @object as EditTimeCardRejectionFragment;
            base.SetPrimaryItem(container, position, @object);
        }
    }
}
