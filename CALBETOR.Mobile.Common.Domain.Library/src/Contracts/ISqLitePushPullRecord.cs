/*
 * Contract for a record's deleted, valid and synced flags.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Contracts
{
    public interface ISqLitePushPullRecord
    {
        bool IsDeleted { get; set; }
        bool IsValid { get; set; }
        bool IsSynced { get; set; }
    }
}
