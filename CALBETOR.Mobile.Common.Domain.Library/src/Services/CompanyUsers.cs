/*
 * Synced cloud record linking a user to a company and client by row IDs and numbers, with the
 * user's technician, employee and role numbers, user name, database user and integer product and
 * flag values.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    public class CompanyUsers : CloudSyncTable
    {
        public int UserID { get; set; }
        public int CompanyRowID { get; set; }
        public int ClientRowID { get; set; }
        public string DatabaseCompanyNo { get; set; }
        public string ClientID { get; set; }
        public string TechnicianNo { get; set; }
        public int RoleID { get; set; }
        public string EmployeeNo { get; set; }
        public string UserName { get; set; }
        public string DatabaseUser { get; set; }
        public int Products { get; set; }
        public int Flags { get; set; }
    }
}
