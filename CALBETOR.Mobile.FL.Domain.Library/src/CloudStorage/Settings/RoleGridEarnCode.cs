/*
 * Places one earn code in a role's grid list, with Order holding its position among that role's
 * entries.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class RoleGridEarnCode : CloudSyncTable
    {
        public int RoleGridEarnCodeId { get; set; }
        public int Order { get; set; }
        public int RoleId { get; set; }
        public string EarnCodeNumber { get; set; }
        public string Description { get; set; }
    }
}
