/*
 * Sync table type that maps ISyncTable's UpdateDate and IsSynced onto the base properties, and
 * keeps OriginalId out of the SQLite table.
 */
using SQLite;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class CloudSyncTable : CALBETOR.Mobile.Common.Domain.Library.Sync.SyncTable, ISyncTable
    {
        [Ignore]
        public string OriginalId { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }
        bool ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}
