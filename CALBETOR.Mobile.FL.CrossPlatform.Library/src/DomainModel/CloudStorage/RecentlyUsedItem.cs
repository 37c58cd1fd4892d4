/*
 * Maps the shared recently used item to a local SQLite row keyed by its own ID, with an OriginalId
 * kept only in memory and ISyncTable members forwarding to the inherited update date and sync
 * flag.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class RecentlyUsedItem : Domain.Library.CloudStorage.RecentlyUsedItem, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }

        [SQLite.Ignore]
        public string OriginalId { get; set; }

        DateTime ISyncTable.UpdateDate
        {
            get { return base.UpdateDate; }
            set { base.UpdateDate = value; }
        }

        bool ISyncTable.IsSynced
        {
            get { return base.IsSynced; }
            set { base.IsSynced = value; }
        }
    }
}
