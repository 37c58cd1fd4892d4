/*
 * Groups the sync collections for approval data, namely timecards, timecard locations, approval
 * votes and timecard images, in one object. Each backing field starts as a new SyncCollection, so
 * a getter returns null only after a setter assigns null.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Sync
{
    public class FLTCApprovalSyncCollection
    {
        /// <summary>
        /// A setter replaces the whole collection, so a reference a caller kept to the earlier
        /// collection no longer reflects this object.
        /// </summary>
        SyncCollection<Timecard> timecard = new SyncCollection<Timecard>();
        public SyncCollection<Timecard> Timecard
        {
            get { return timecard; }
            set { timecard = value; }
        }
        SyncCollection<TimecardLocation> timecardlocation = new SyncCollection<TimecardLocation>();
        public SyncCollection<TimecardLocation> TimecardLocation
        {
            get { return timecardlocation; }
            set { timecardlocation = value; }
        }
        SyncCollection<CloudStorage.ApprovalGroupApprovalVote> approvalGroupApprovalVote = new SyncCollection<CloudStorage.ApprovalGroupApprovalVote>();
        public SyncCollection<CloudStorage.ApprovalGroupApprovalVote> ApprovalGroupApprovalVote
        {
            get { return approvalGroupApprovalVote; }
            set { approvalGroupApprovalVote = value; }
        }
        /// <summary>
        /// The field name is plural but the property is singular, and callers reach it only through
        /// TimecardImage.
        /// </summary>
        SyncCollection<CloudStorage.TimecardImage> timecardImages = new SyncCollection<CloudStorage.TimecardImage>();
        public SyncCollection<CloudStorage.TimecardImage> TimecardImage
        {
            get { return timecardImages; }
            set { timecardImages = value; }
        }
    }
}
