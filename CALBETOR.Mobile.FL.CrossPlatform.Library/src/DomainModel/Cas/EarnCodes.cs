/*
 * Earn-code row for the local SQLite table. It makes its own ID the primary key and forwards the
 * ISyncTable update date and sync flag to the base model. RecentlyUsedOrder is held only in
 * memory.
 */
using System;
using CasModels=CALBETOR.Mobile.FL.Domain.Library.Cas;
using SQLite;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class EarnCodes : CasModels.EarnCodes, ISyncTable, IRecentlyUsedItems
    {
        [PrimaryKey]
        public new string ID { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }

        [Ignore]
        public int? RecentlyUsedOrder { get; set; }
    }
}
