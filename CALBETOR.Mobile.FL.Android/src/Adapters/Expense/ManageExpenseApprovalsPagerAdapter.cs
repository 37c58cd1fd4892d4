/*
 * Pages through the view model's expense approvals, building a new EditExpenseApprovalFragment for
 * each entry, and tracks which fragment is currently shown.
 */
using Android.Support.V4.App;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Fragments.Expense;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using Java.Lang;
using System;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
    public class ManageExpenseApprovalsPagerAdapter : FragmentPagerAdapter
    {
        ManageExpenseApprovalsViewModel _viewModel;
        public EditExpenseApprovalFragment CurrentFragment { get; private set; }
        private int _baseID;

        public ManageExpenseApprovalsPagerAdapter(FragmentManager fragmentManager, ManageExpenseApprovalsViewModel viewModel) : base(fragmentManager)
        {
            _viewModel = viewModel;
            _baseID = 0;
        }

        /// <summary>
        /// A null list counts as zero pages.
        /// </summary>
        public override int Count => _viewModel.ExpenseApprovalList?.Count ?? 0;

        public override Fragment GetItem(int position)
        {
            return EditExpenseApprovalFragment.NewInstance(_viewModel.ExpenseApprovalList[position]);
        }

        /// <summary>
        /// Returning PositionNone for every object makes the pager drop its attached fragments on
        /// each data change and ask GetItem for them again.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            //prevent reusing of views
            return PositionNone;
        }

        public override long GetItemId(int position)
        {
            return _baseID + position;
        }

        public override void NotifyDataSetChanged()
        {
            // Moves every item id past all ids already in use, so FragmentPagerAdapter finds no
            // cached fragment under the new ids: with 3 items, ids 0-2 become 4-6.
            _baseID += _viewModel.ExpenseApprovalList.Count + 1;
            base.NotifyDataSetChanged();
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // Null when the shown object is not an EditExpenseApprovalFragment.
            CurrentFragment = @object as EditExpenseApprovalFragment;
            base.SetPrimaryItem(container, position, @object);
        }
    }
}
