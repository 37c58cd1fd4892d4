/*
 * Pages through a Timecard list given at construction, one EditExpenseRejectionFragment per entry.
 * The list is kept by reference, so changes to it appear after NotifyDataSetChanged, which also
 * renews the item ids so no stale fragment is reused.
 */
using Android.Support.V4.App;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Fragments.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
    public class ManageExpenseRejectionsPagerAdapter : FragmentPagerAdapter
    {
        List<Timecard> _rejectionList;
        public EditExpenseRejectionFragment CurrentFragment { get; private set; }
        private int _baseID;

        public ManageExpenseRejectionsPagerAdapter(FragmentManager fragmentManager, List<Timecard> rejectionList) : base(fragmentManager)
        {
            _rejectionList = rejectionList;
            _baseID = 0;
        }

        public override long GetItemId(int position)
        {
            // Offset by _baseID so that ids handed out after a NotifyDataSetChanged never match
            // earlier ones.
            return _baseID + position;
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            //prevent reusing of views
            return PositionNone;
        }

        public override Fragment GetItem(int position)
        {
            return EditExpenseRejectionFragment.NewInstance(_rejectionList[position]);
        }

        public override int Count => _rejectionList?.Count ?? 0;

        public override void NotifyDataSetChanged()
        {
            // Adding Count + 1 moves the range past the largest old id, _baseID + Count - 1: with
            // 2 items, ids 0-1 become 3-4.
            _baseID += _rejectionList.Count + 1;
            base.NotifyDataSetChanged();
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // Set on each primary-item change, so it follows the page being shown; null if the
            // object is of another type.
            CurrentFragment = @object as EditExpenseRejectionFragment;
            base.SetPrimaryItem(container, position, @object);
        }
    }
}
