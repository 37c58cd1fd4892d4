/*
 * Stores inherited job phase data as a SQLite row keyed by a string ID, with ISyncTable members
 * wired to the inherited sync fields.
 */
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class JobPhases : CALBETOR.Mobile.FL.Domain.Library.Cas.JobPhases,
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// Reads and writes go straight to the inherited UpdateDate, so either access path sees the
        /// same timestamp.
        /// </summary>
        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
