/*
 * Synced cloud record for a company under a client, linked by ClientRowID, holding its name,
 * database server, database name, database user, password field, database company number and an
 * integer product value.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    public class Companies : CloudSyncTable
    {
        public int CompanyRowID { get; set; }
        public int ClientRowID { get; set; }
        public string CompanyName { get; set; }
        public string DatabaseServer { get; set; }
        public string DatabaseName { get; set; }
        public string DatabaseUser { get; set; }
        public string DatabaseEncryptedPassword { get; set; }
        public string DatabaseCompanyNo { get; set; }
        public int Products { get; set; }
    }
}
