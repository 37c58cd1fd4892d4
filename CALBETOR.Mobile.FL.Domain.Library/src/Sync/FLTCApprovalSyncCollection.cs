/*
 * Groups four SyncCollection objects, one each for timecards, timecard locations, approval group
 * votes and timecard images. Each property starts as a new collection, so a fresh instance has no
 * null members, though the public setters can still replace them.
 */
using CALBETOR.Mobile.Common.Domain.Library.Services;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;

namespace CALBETOR.Mobile.FL.Domain.Library.Sync
{
    public class FLTCApprovalSyncCollection
    {
        //Synced Objects
        public SyncCollection<Timecard> Timecard { get; set; } = new SyncCollection<Timecard>();
        public SyncCollection<TimecardLocation> TimecardLocation { get; set; } = new SyncCollection<TimecardLocation>();
        public SyncCollection<ApprovalGroupApprovalVote> ApprovalGroupApprovalVote { get; set; } = new SyncCollection<ApprovalGroupApprovalVote>();
        public SyncCollection<TimecardImage> TimecardImage { get; set; } = new SyncCollection<TimecardImage>();
    }
}
