/*
 * Stores inherited job budget phase cost code data as a SQLite row keyed by ID, with an unsaved
 * modification time and ISyncTable forwarding.
 */
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class JobBudgetPhaseCostCode : CALBETOR.Mobile.FL.Domain.Library.Cas.JobBudgetPhaseCostCode,
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// Ignore keeps this out of the table, so the value is null whenever a row is loaded.
        /// </summary>
        [SQLite.Ignore]
        public DateTime? row_modified_on { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
