using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using Object = Java.Lang.Object;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    /// <summary>
    /// Pager Adapter for managing time card approval.
    /// </summary>
    /// <seealso cref="FragmentPagerAdapter" />
    public class ManageTimeCardApprovalsPagerAdapter : FragmentPagerAdapter
    {
        #region Private Properties

        /// <summary>
        /// One page per vote, indexed by position.
        /// </summary>
        private List<ApprovalGroupApprovalVote> _approvals;
        /// <summary>
        /// Offset added to page ids; raised on every data change so ids never repeat across
        /// refreshes.
        /// </summary>
        private int _baseID;
        /// <summary>
        /// Number of pages when ids were last assigned.
        /// </summary>
        private int _lastCount;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the current fragment.
        /// </summary>
        /// <value>
        /// The current fragment.
        /// </value>
        public EditTimeCardApprovalFragment CurrentFragment { get; private set; }

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageTimeCardApprovalsPagerAdapter"/> class.
        /// </summary>
        /// <param name="fragmentManager">The fragment manager.</param>
        /// <param name="approvals">The approvals.</param>
        public ManageTimeCardApprovalsPagerAdapter(FragmentManager fragmentManager, List<ApprovalGroupApprovalVote> approvals) : base(fragmentManager)
        {
            _approvals = approvals;
            _baseID = 0;
            _lastCount = approvals.Count;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the number of associated pages.
        /// </summary>
        public override int Count => _approvals.Count;

        /// <summary>
        /// Get an approval fragment corresponding to a specified position.
        /// </summary>
        /// <returns>The item.</returns>
        /// <param name="position">Position.</param>
        public override Fragment GetItem(int position)
        {
            // A new fragment is built only when the pager has no fragment cached under the id for
            // this position.
            return EditTimeCardApprovalFragment.NewInstance(_approvals[position]);
        }

        public override int GetItemPosition(Object @object)
        {
            // Reporting every page as gone makes the pager drop and rebuild all pages on each data
            // change instead of keeping stale ones.
            return PositionNone;
        }

        public override long GetItemId(int position)
        {
            // The pager caches fragments by this id, so it must change whenever the data does, or
            // an old fragment would be reused for a new vote.
            return _baseID + position;
        }

        /// <summary>
        /// This method must be called when the data set used by the adapter has been changed; the views displaying the data set will be refreshed.
        /// </summary>
        /// <inherited/>
        public override void NotifyDataSetChanged()
        {
            // Jumping past the largest id already given out, for example from 0 to 4 with three votes, keeps
            // new ids 4 to 6 clear of old ids 0 to 2, so no cached fragment is matched.
            _baseID += System.Math.Max(_lastCount, _approvals.Count) + 1;
            _lastCount = _approvals.Count;
            base.NotifyDataSetChanged();
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Object @object)
        {
            // Records the page now shown; null if the page is not an EditTimeCardApprovalFragment.
            CurrentFragment = @object as EditTimeCardApprovalFragment;
            base.SetPrimaryItem(container, position, @object);
        }

        #endregion
    }
}
