/*
 * Maps the shared SyncTest record to a local SQLite row keyed by its own ID, with stored selection
 * and phase and cost-code description columns, and forwards ISyncTable's date and sync flag to the
 * inherited properties.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class SyncTest : Domain.Library.CloudStorage.SyncTest, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }

        /// <summary>
        /// Stored as a column, since it has no Ignore attribute.
        /// </summary>
        public bool IsSelected { get; set; }

        public string job_phase_full_description { get; set; }
        public string job_cost_code_full_description { get; set; }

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
