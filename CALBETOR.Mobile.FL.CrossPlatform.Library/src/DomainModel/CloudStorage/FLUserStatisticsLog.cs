/*
 * Maps the shared user statistics log entry to a local SQLite row keyed by its own ID, with an
 * unstored OriginalId and ISyncTable members that forward to the inherited date and sync flag.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class FLUserStatisticsLog : Domain.Library.CloudStorage.FLUserStatisticsLog, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }

        [SQLite.Ignore]
        public string OriginalId { get; set; }

        /// <summary>
        /// Explicit, so it is reached only through an ISyncTable reference.
        /// </summary>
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
