/*
 * Stores inherited item price level data as a SQLite row keyed by a string ID. It also exposes the
 * inherited UpdateDate and IsSynced through ISyncTable.
 */
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class ItemPriceLevels : CALBETOR.Mobile.FL.Domain.Library.Cas.ItemPriceLevels,
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// The explicit implementation forwards to the inherited UpdateDate, so sync code using
        /// ISyncTable and model code see one value.
        /// </summary>
        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
