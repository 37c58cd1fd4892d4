using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    /// <summary>
    /// A user's role in one product, synced from the cloud.
    /// </summary>
    public class UserRoles : CloudSyncTable
    {
        public int UserID { get; set; }
        public int ProductID { get; set; }
        public int RoleID { get; set; }
    }
}
