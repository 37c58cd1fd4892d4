using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    /// <summary>
    /// User record synced from the cloud, with the names and numbers shown for the user.
    /// </summary>
    public class Users : CloudSyncTable
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string TechnicianNo { get; set; }
        public string EmployeeNo { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
