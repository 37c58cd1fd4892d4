using SQLite;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    /// <summary>
    /// Log row stored in SQLite and pushed to the server through ISyncTable; rows still unsynced
    /// are merged by LogBusiness when an identical entry is logged again.
    /// </summary>
    public class LogData : CALBETOR.Mobile.Common.Domain.Library.Sync.LogData, ISyncTable
    {
        /// <summary>
        /// Primary key for this model
        /// </summary>
        [PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// Additional items json deserialised from additional items serialised
        /// </summary>
        [Ignore]
        public Dictionary<string, string> AdditionalItems { get; set; }

        /// <summary>
        /// UserInfo json deserialised from user info serialised
        /// </summary>
        [Ignore]
        public User UserInfo { get; set; }

        [Ignore]
        public string OriginalId { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }
        bool ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}
