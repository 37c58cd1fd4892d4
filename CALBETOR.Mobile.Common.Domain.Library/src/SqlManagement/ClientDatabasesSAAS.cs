/*
 * Record giving a client's database location by computer, instance and database name, with an
 * active flag and insertion date.
 */
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.SqlManagement
{
    public class ClientDatabasesSAAS
    {
        public string ComputerName { get; set; }
        public string InstanceName { get; set; }
        public string DatabaseName { get; set; }
        public string ClientNumber { get; set; }
        public bool Active { get; set; }
        public DateTime InsertedDate { get; set; }
    }
}
