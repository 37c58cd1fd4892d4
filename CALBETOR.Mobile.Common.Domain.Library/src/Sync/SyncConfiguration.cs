/*
 * Per-table sync settings: table name, last sync time, an integer sync type and a hard-delete
 * flag.
 */
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class SyncConfiguration : BaseTable
    {
        public string TableName { get; set; }

        public DateTime LastSynced { get; set; }
        
        public int SyncType { get; set; }
        
        public bool IsHardDelete { get; set; }
    }
}
