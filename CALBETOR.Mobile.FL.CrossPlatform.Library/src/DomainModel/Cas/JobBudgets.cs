/*
 * Stores inherited job budget data as a SQLite row with a string primary key; the ISyncTable
 * members forward to the inherited UpdateDate and IsSynced.
 */
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class JobBudgets : CALBETOR.Mobile.FL.Domain.Library.Cas.JobBudgets,
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// Ignore excludes this from the table, so a value set here is lost once the row is saved
        /// and read back.
        /// </summary>
        [SQLite.Ignore]
        public string record_status { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
