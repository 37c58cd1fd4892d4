/*
 * Stores inherited pending timecard data as a SQLite row keyed by ID, with an unsaved location
 * object and ISyncTable forwarding.
 */
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class PendingTimecards : Domain.Library.Cas.PendingTimecards,
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// The type resolves to Cas.TimecardLocation in this namespace; because of Ignore, the
        /// value is null after a read until it is attached.
        /// </summary>
        [SQLite.Ignore]
        public TimecardLocation timecardLocation { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
