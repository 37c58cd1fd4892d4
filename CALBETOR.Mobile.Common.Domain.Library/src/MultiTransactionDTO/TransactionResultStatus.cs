/*
 * Outcomes a batch submission can report, as computed by MultiTransactionResult.GetStatus.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO
{
    public enum TransactionResultStatus
    {
        InvalidState = 0,

        Success = 1,

        PartialSuccess = 2,

        NoActionPerformed = 3
    }
}
