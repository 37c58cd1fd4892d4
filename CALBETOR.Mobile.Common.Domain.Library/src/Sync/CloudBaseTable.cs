/*
 * Adds update and creation timestamps and a submitted flag to BaseTable; CloudSyncTable builds on
 * it.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class CloudBaseTable : BaseTable, IBaseTable
    {
        public DateTime UpdateDate { get; set; }
        public DateTime CreateDate { get; set; }
        public bool IsSubmitted { get; set; }
    }
}
