using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    /// <summary>
    /// One table's rows in a sync exchange: the rows sent or received, the last sync time, the
    /// extra API parameters for the table and whether the server failed on it.
    /// </summary>
    public class SyncCollection<T>
    {
        public DateTime LastSyncDate { get; set; }

        public List<T> Data { get; set; } = new List<T>();

        /// <summary>
        /// Set by the server when the table could not be synced; the receiver then writes nothing.
        /// </summary>
        public bool SyncError { get; set; }

        public Dictionary<string, List<string>> ApiParameters { get; set; }
    }
}
