/*
 * Sync configuration record stored in SQLite under a string primary key.
 */
using SQLite;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class SyncConfiguration : CALBETOR.Mobile.Common.Domain.Library.Sync.SyncConfiguration
    {
        [PrimaryKey]
        public string ID { get; set; }
    }
}
