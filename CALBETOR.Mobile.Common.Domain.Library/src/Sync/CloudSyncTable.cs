/*
 * Adds a modification timestamp to CloudBaseTable; new instances start marked both synced and
 * valid.
 */
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class CloudSyncTable : CloudBaseTable
    {
        public DateTime ModifiedOn { get; set; }
        public bool IsSynced { get; set; } = true;
        public bool IsValid { get; set; } = true;
    }
}
