/*
 * Collects the outcome of submitting a batch of records: the submitted IDs, the records that
 * succeeded and the invalid ones with their messages. ResultStatus has no stored value and runs
 * GetStatus on every read, deciding from the counts of the success list and the error list.
 */
using System.Collections.Generic;

namespace CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO
{
    public class MultiTransactionResult<T> where T : class
    {
        public TransactionResultStatus ResultStatus => GetStatus();

        public List<string> SubmittedIDs { get; set; }

        public List<T> SuccessResult { get; set; }
        
        public ErrorResult<T> ErrorResult { get; set; }

        /// <summary>
        /// Lists start empty, so a fresh result reports NoActionPerformed and GetStatus can read
        /// the counts before anything is added.
        /// </summary>
        public MultiTransactionResult()
        {
            SubmittedIDs = new List<string>();
            SuccessResult = new List<T>();
            ErrorResult = new ErrorResult<T>();
        }

        public TransactionResultStatus GetStatus()
        {
            if (ErrorResult.InvalidObjects.Count == 0 && SuccessResult.Count > 0)
                return TransactionResultStatus.Success;

            if (ErrorResult.InvalidObjects.Count > 0 && SuccessResult.Count > 0)
                return TransactionResultStatus.PartialSuccess;

            // Also reached when there are errors but no successes, so a batch where 0 records
            // succeed and 3 are invalid reports NoActionPerformed.
            if (SuccessResult.Count == 0)
                return TransactionResultStatus.NoActionPerformed;

            // If not one of the above options, well something went wrong
            return TransactionResultStatus.InvalidState;
        }
    }
}
