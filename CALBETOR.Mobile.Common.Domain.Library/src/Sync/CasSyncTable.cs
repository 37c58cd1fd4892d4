/*
 * Adds modification and update timestamps to CasBaseTable; IsSynced starts true for new instances.
 */
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class CasSyncTable : CasBaseTable
    {
        public DateTime ModifiedOn { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsSynced { get; set; } = true;
    }
}
