/*
 * Stores a cost code filter for a role and job pair, made up of an int method code and the
 * filtered entries held in one string.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class JobCostCodeFilter : CloudSyncTable, IBaseTable
    {
        public string RoleID { get; set; }
        public string JobID { get; set; }
        public int JobCostFilterMethod { get; set; }
        public string JobCostFilterList { get; set; }
    }
}
