/*
 * Holds the outcome of validating a collection: records that passed go in ValidRecords, and
 * records that failed, wrapped as InvalidRecord, go in InvalidRecords.
 */
using System.Collections.Generic;

using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    /// <summary>
    /// Contains valid and invalid records from a collection of FL validator processed results.
    /// </summary>
    public class CollectionValidationResult<T> where T: class
    {
        /// <summary>
        /// Starts both lists empty, so callers can add to them or call Any on them without null
        /// checks.
        /// </summary>
        public CollectionValidationResult() 
        {
            ValidRecords = new List<T>(); 
            InvalidRecords = new List<InvalidRecord<T>>();
        }

        /// <summary>
        /// Keeps the given lists as they are; passing null leaves that property null.
        /// </summary>
        public CollectionValidationResult(List<T> validRecords, List<InvalidRecord<T>> invalidObjects)
        {
            ValidRecords = validRecords;
            InvalidRecords = invalidObjects;
        }

        public List<T> ValidRecords { get; set; }
        public List<InvalidRecord<T>> InvalidRecords { get; set; }
    }
}
