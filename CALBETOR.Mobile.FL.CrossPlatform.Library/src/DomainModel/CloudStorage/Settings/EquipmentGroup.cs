/*
 * Equipment-group row keyed by its own ID, with the ISyncTable update date and sync flag forwarded
 * to the base model. The recent-use order and OriginalId are ignored by the table mapping and live
 * only in memory.
 */
using System;
using CasSettings = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class EquipmentGroup : CasSettings.EquipmentGroup, ISyncTable, IRecentlyUsedItems
    {

        [PrimaryKey]
        public new string ID { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }

        [Ignore]
        public int? RecentlyUsedOrder { get; set; }

        [Ignore]
        public string OriginalId { get; set; }
    }
}
