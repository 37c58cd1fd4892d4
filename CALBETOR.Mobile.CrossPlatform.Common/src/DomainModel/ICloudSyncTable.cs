/*
 * Extends the sync contract for cloud records with an original identifier and submission and
 * validity flags.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public interface ICloudSyncTable : ISyncTable, IBaseTable
    {
        string OriginalId { get; set; }

        bool IsSubmitted { get; set; }
        bool IsValid { get; set; }
    }
}
