/*
 * Maps the shared dashboard setting to a local SQLite row with its own ID key, and exposes the
 * inherited update date and sync flag through ISyncTable.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class DashboardSetting : Domain.Library.CloudStorage.DashboardSetting, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }

        /// <summary>
        /// Marked Ignore, so it is never written to or read from the local table.
        /// </summary>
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
