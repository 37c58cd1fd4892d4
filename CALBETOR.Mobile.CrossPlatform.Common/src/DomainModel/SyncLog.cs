/*
 * Sync log record whose ID is set to the string form of Guid.Empty on construction, so new
 * instances share one fixed key unless the caller assigns another.
 */
using SQLite;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class SyncLog : CALBETOR.Mobile.Common.Domain.Library.Sync.SyncLog
    {
        [PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// Constructor for the database
        /// </summary>
        public SyncLog()
            :base()
        {
            ID = DefaultId;
        }

        [Ignore]
        public static string DefaultId
        {
            get
            {
                return System.Guid.Empty.ToString();
            }
        }
    }
}
