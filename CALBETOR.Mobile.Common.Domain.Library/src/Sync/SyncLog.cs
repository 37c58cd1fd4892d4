/*
 * Sync timestamp record; every new instance takes the same fixed DefaultId, and SyncDate starts at
 * DateTime.MinValue.
 */
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class SyncLog : BaseTable
    {
        public DateTime SyncDate { get; set; } = DateTime.MinValue;

        public SyncLog()
        {
            ID = DefaultId;
        }

        public static string DefaultId => Guid.Empty.ToString();
    }
}
