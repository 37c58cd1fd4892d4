/*
 * Maps the common sync log entry to a local SQLite row keyed by its own ID. The extra items, user
 * details and OriginalId are held in memory only, and the ISyncTable members forward to the
 * inherited date and sync flag.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class LogData : Common.Domain.Library.Sync.LogData, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }
        
        /// <summary>
        /// Not stored, so it is null after loading from the table until code fills it.
        /// </summary>
        [SQLite.Ignore]
        public Dictionary<string, string> AdditionalItems { get; set; }
        
        [SQLite.Ignore]
        public User UserInfo { get; set; }
                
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
