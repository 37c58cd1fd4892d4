/*
 * Plain record of an employee's signature configuration for a client and company, with a nullable
 * CreateDate and no sync base class.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class SignatureEmployeeConfiguration
    {
        public int SignatureEmployeeConfigurationId { get; set; }

        public int ClientRowId { get; set; }

        public int CompanyRowId { get; set; }

        public string EmployeeNo { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime? CreateDate { get; set; }
    }
}
