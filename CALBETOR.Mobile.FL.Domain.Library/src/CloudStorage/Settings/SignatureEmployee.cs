/*
 * Syncable row that names an employee for signatures, by EmployeeNo together with first and last
 * names.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class SignatureEmployee : CloudSyncTable
    {
        public string EmployeeNo { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
