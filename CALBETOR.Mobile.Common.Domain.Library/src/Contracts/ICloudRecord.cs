/*
 * Contract for a record tied to a client, user and company number, carrying deleted, synced and
 * valid flags plus modification, update and creation timestamps.
 */
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Contracts
{
    public interface ICloudRecord
    {
        string ID { get; set; }
        string ClientNo { get; set; }
        string UserNo { get; set; }
        int CompanyRowID { get; set; }

        bool IsDeleted { get; set; }
        bool IsSynced { get; set; }
        bool IsValid { get; set; }
        DateTime ModifiedOn { get; set; }
        DateTime UpdateDate { get; set; }
        DateTime CreateDate { get; set; }
    }
}
