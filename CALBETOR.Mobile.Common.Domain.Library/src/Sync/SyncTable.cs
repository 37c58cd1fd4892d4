/*
 * Base record combining modification and update timestamps with submitted, synced and valid flags;
 * synced and valid start true, submitted false.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class SyncTable : BaseTable
    {
        public DateTime ModifiedOn { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsSubmitted { get; set; }
        public bool IsSynced { get; set; } = true;
        public bool IsValid { get; set; } = true;
    }
}
