/*
 * Stores inherited phase data as a SQLite row keyed by ID. It adds three saved strings and an
 * unsaved recently-used position, and routes ISyncTable members to the inherited sync fields.
 */
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using SQLite;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class Phases : CALBETOR.Mobile.FL.Domain.Library.Cas.Phases,
        IRecentlyUsedItems, CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }
        /// <summary>
        /// These three strings have no Ignore, so sqlite-net maps each of them to its own column
        /// next to the inherited ones.
        /// </summary>
        public string job_phase_description { get; set; }
        public string job_phase_full_description { get; set; }
        public string job_cost_code_method { get; set; }

        /// <summary>
        /// This position exists only in memory and is null on loaded rows.
        /// </summary>
        [Ignore]
        public int? RecentlyUsedOrder { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
