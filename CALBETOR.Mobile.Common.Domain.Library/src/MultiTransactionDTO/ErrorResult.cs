using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO
{
    public class ErrorResult<T> where T : class
    {
        /// <summary>
        /// Empty when there are no invalid records, otherwise the generic text. Throws if
        /// InvalidObjects was set to null.
        /// </summary>
        public string ToastMessage => InvalidObjects.Count <= 0 ? string.Empty : "An error has occurred. Please try again, and if the problem persists, contact support.";

        public List<InvalidRecord<T>> InvalidObjects { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResult{T}"/> class.
        /// </summary>
        public ErrorResult()
        {
            // Starts as an empty list so Count can be read without a null check.
            InvalidObjects = new List<InvalidRecord<T>>();
        }

    }

    /// <summary>
    /// One failed record together with the reasons it failed.
    /// </summary>
    public class InvalidRecord<T> where T : class
    {
        public T ObjectData { get; set; }

        public List<string> ErrorMessages { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRecord{T}"/> class.
        /// </summary>
        /// <param name="object">Object data.</param>
        public InvalidRecord(T @object, List<string> errorMessages)
        {
            ObjectData = @object;

            // Keeps the caller's list as given, so it may be null.
            ErrorMessages = errorMessages;
        }
    }
}
