/*
 * Base for synced tables that maps ISyncTable's UpdateDate and IsSynced onto the base properties.
 * It keeps OriginalId out of SQLite, and its ToString renders the object as indented JSON.
 */
using Newtonsoft.Json;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class SyncTable : CALBETOR.Mobile.Common.Domain.Library.Sync.SyncTable, ISyncTable
    {
        [SQLite.Ignore]
        public string OriginalId { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }
        bool ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
